using SplineTool;
using UnityEngine;

/// <summary>
/// One of XTerminate's obliterate drones. It flies back along its path towards the lane's start,
/// against the coming enemies, and blows up at the first living enemy within triggerRadius, dealing
/// its hero's damage times damageFactor to every enemy within explosionRadius. At the path's start
/// it goes back to the pool unexploded.
/// </summary>
public class Xterminater_Drone : MonoBehaviour
{
    public float triggerRadius = 1f;
    public float explosionRadius = 2f;
    public float damageFactor = 1f;
    /// <summary>
    /// Used when the skill does not sit under a hero.
    /// </summary>
    public Damage damage = new Damage();
    public GameObject explosionVFX;

    private float m_speed;
    private bool m_flying;
    private GameObject m_attacker;
    private Damage m_damage;

    public void SetReady(float speed, SkillSpecialObliterate owner)
    {
        m_speed = speed;
        m_flying = true;
        GetComponent<FollowSpline>().reverse = true;

        HeroBase hero = owner.GetComponentInParent<HeroBase>();
        m_damage = Damage.CreateCopyOfDamage(damage);
        m_attacker = null;
        if (hero != null)
        {
            m_attacker = hero.gameObject;
            m_damage.damageAOELow = Mathf.RoundToInt(hero.effectiveDamage.damageLow * damageFactor);
            m_damage.damageAOEHigh = Mathf.RoundToInt(hero.effectiveDamage.damageHigh * damageFactor);
        }
        m_damage.alliance = Alliance.Defender;
        m_damage.AOERadius = explosionRadius;
    }

    private void OnDisable()
    {
        m_flying = false;
    }

    /// <summary>
    /// Called by the FollowSpline each frame with the next waypoint.
    /// </summary>
    public void Move(Vector3 pos)
    {
        if (!m_flying)
        {
            return;
        }

        transform.position = Vector3.MoveTowards(transform.position, pos,
            m_speed * Time.deltaTime * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame);
        if (pos != transform.position)
        {
            transform.rotation = Quaternion.LookRotation(pos - transform.position);
        }
    }

    private void Update()
    {
        if (!m_flying)
        {
            return;
        }

        EnemyAI enemy = GlobalFunctions.Calc.GetClosestEnemy(gameObject, triggerRadius);
        if (enemy != null && enemy.IsAlive)
        {
            Explode();
        }
    }

    private void Explode()
    {
        if (explosionVFX != null)
        {
            PoolingManager.spawn(explosionVFX, transform.position, Quaternion.identity);
        }

        DamageCalculator damageCalculator = new DamageCalculator(m_damage, transform.position, m_attacker);
        damageCalculator.CalculateAndGiveDamage();
        OnFinish();
    }

    /// <summary>
    /// Sent by the FollowSpline at the end of the path.
    /// </summary>
    public void OnFinish()
    {
        m_flying = false;
        PoolingManager.despawn(gameObject);
    }
}
