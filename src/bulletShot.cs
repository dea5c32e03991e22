/*
 * A pooled projectile that flies in a straight line to a point on its target. SetReady stores the
 * target, damage and attacker, takes the start and aim points, turns the bullet to face the aim
 * point, and records the distance and start time. Each Update then places the bullet along that
 * line by elapsed time, and on arrival it applies the hit and returns to the pool. OnDisable
 * clears trails and references so a reused instance starts with no old state.
 */
using JetBrains.Annotations;
using UnityEngine;


//по сути просто полетевший снаряд
public class bulletShot : MonoBehaviour
{
    public UnitBase target;
    public GameObject attacker;

    public GameObject onHitVFX;

    public bool massacreBullet;

    public Vector3 direction;
    
    /// <summary>
    /// Overwritten in SetAttacker only when the attacker has a UnitBase or TowerBase; otherwise it
    /// keeps its current value, which OnDisable does not reset.
    /// </summary>
    [HideInInspector] public float speed = 10f;

    private Transform thisTransform;
    private Damage damage;

    private Vector3 startPosition;
    private Vector3 targetPosition;

    private float distance;
    private float startTime;

    private bool instaDeath;
    
    private int trailRenderersCount;
    private TrailRenderer[] trailRenderers;

    private void Awake()
    {
        thisTransform = transform;
        trailRenderers = GetComponentsInChildren<TrailRenderer>();
        trailRenderersCount = trailRenderers.Length;
    }
    
    private void OnDisable ()
    {
        // Clearing trails keeps a reused bullet from drawing a streak from where it last
        // despawned.
        for (var i = 0; i < trailRenderersCount; i++)
        {
            trailRenderers[i].Clear();
        }
            
        target = null;
        damage = null;
        attacker = null;    
        instaDeath = false;
    }
    
    public void SetReady([CanBeNull] UnitBase _target, [NotNull] Damage _damage, [NotNull] GameObject _attacker, bool _instaDeath = false)
    {
        // A missing, dead or negative-life target sends the bullet straight back to the pool with
        // none of its fields set.
        if (_target == null || !_target.IsAlive || _target.life < 0)
        {
            PoolingManager.despawn(gameObject, false);
            return;
        }
        instaDeath = _instaDeath;
        
        SetTarget(_target);
        SetDamage(_damage);
        SetAttacker(_attacker);

        // The order matters: rotation and distance both read the two positions, and the start time
        // is taken last.
        SetStartPosition();
        SetTargetPosition();

        SetRotation();

        SetDistance();
        SetStartTime();
    }
    
    private void SetTarget(UnitBase _target)
    {
        target = _target;
    }
    
    private void SetDamage(Damage _damage)
    {
        damage = _damage;
    }
    
    
    private void SetAttacker(GameObject _attacker)
    {
        attacker = _attacker;
        
        if (attacker.GetComponent<UnitBase>() != null)
        {
            speed = attacker.GetComponent<UnitBase>().stats.projectileSpeed;
        } else if (attacker.GetComponent<TowerBase>() != null)
        {
            speed = attacker.GetComponent<TowerBase>().stats.projectileSpeed;
        }
    }
    
    private void SetStartPosition()
    {
        startPosition = thisTransform.position;
    }
    
    private void SetTargetPosition()
    {
        // The aim point is fixed when the shot is fired, so a target that moves afterwards is not
        // followed.
        Transform hitPoint = target.transform.Find("hit_point");

        if (hitPoint != null)
        {
            targetPosition = hitPoint.position;
        }
        else
        {
            targetPosition = target.transform.position;
        }
    }
    
    private void SetRotation()
    {
        Quaternion targetRotation = Quaternion.LookRotation(targetPosition - startPosition, Vector3.up);
        thisTransform.rotation = targetRotation;
    }
    
    private void SetDistance()
    {
        distance = Vector3.Distance(startPosition, targetPosition);
    }
    
    private void SetStartTime()
    {
        startTime = Time.time;
    }
    
    public virtual void Update()
    {
        if (target == null)
        {
            PoolingManager.despawn(gameObject, false);
            return;
        }

        // Exact equality works because Lerp clamps its factor at 1. If the start already equals
        // the target point, this branch runs before any division by a zero distance.
        if (thisTransform.position == targetPosition)
        {
            // If the target has died in flight, the bullet despawns without dealing damage.
            if (target.IsAlive)
            {
                if (massacreBullet && attacker != null && attacker.GetComponent<GunTower>() != null)
                {
                    attacker.GetComponent<GunTower>().BulletHitTrigger();
                }
                Hit();
            }
            
            PoolingManager.despawn(gameObject, false);
            
            return;
        }
        MoveBulletTowardsTarget();
    }

    private void Hit()
    {
        if (instaDeath)
        {
            // Insta-death deals damage equal to the target's full remaining life.
            target.TakeHitAndCheckIfKilled(target.GetLife(), null);
        }
        else if (attacker != null)
        {
            // Without an attacker and without insta-death, no damage is dealt, but the VFX below
            // still spawns.
            DamageCalculator damageCalculator = new DamageCalculator(this.damage, this.target, this.attacker);
            damageCalculator.CalculateAndGiveDamage();
        }

        if (onHitVFX != null)
        {
            PoolingManager.spawn(onHitVFX, target.transform.position, Quaternion.identity);
        }
    }

    private void MoveBulletTowardsTarget()
    {
        // Example: with a distance of 20 and a speed of 10, the factor reaches 1 two seconds after
        // firing.
        float lerpRate = (Time.time - startTime) * speed / distance;
        thisTransform.position = Vector3.Lerp(startPosition, targetPosition, lerpRate);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Any EnemyAI the bullet passes through takes a random amount within the damage range,
        // separately from the hit on arrival.
        if (other.gameObject.GetComponent<EnemyAI>() != null)
            other.gameObject.GetComponent<EnemyAI>().TakeHitAndCheckIfKilled(Random.Range(damage.damageLow, damage.damageHigh), null);
    }
}
