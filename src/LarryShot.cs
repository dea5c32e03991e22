/*
 * A pooled projectile that flies in a straight line to its target's "hit_point" child, or to the
 * target's origin if none exists. SetReady must be called after spawning: it despawns at once for
 * a null or dead target, otherwise it fixes start, end, facing, distance and start time. Update
 * interpolates the position by elapsed time and, on arrival, deals damage through
 * DamageCalculator, or the target's full life when instaDeath is set, then despawns. Trigger
 * contact with an EnemyAI also deals random damage from the damage range.
 */
using UnityEngine;
using JetBrains.Annotations;

public class LarryShot : MonoBehaviour
{
    public UnitBase target;
    public GameObject attacker;
    public GameObject onHitVFX;
    public bool massacreBullet;

    /// <summary>
    /// SetAttacker overwrites this with the attacker's projectileSpeed; 10 remains only if the
    /// attacker has neither UnitBase nor TowerBase.
    /// </summary>
    [HideInInspector]
    public float speed = 10f;

    public Vector3 direction;
    private Transform thisTransform;
    private Damage damage;
    private Vector3 startPosition;
    /// <summary>
    /// Fixed at SetReady, so later target movement is not followed.
    /// </summary>
    private Vector3 targetPosition;
    private float distance;
    private float startTime;
    private bool instaDeath = false;

    private int trailRenderersCount;
    /// <summary>
    /// Cached in Awake so OnDisable can clear trails on despawn, keeping a reused shot from drawing
    /// a streak from its old position.
    /// </summary>
    private TrailRenderer[] trailRenderers;

    private void Awake()
    {
        thisTransform = transform;
        trailRenderers = GetComponentsInChildren<TrailRenderer>();
        trailRenderersCount = trailRenderers.Length;
    }

    private void OnDisable()
    {
        for (int i = 0; i < trailRenderersCount; ++i)
        {
            trailRenderers[i].Clear();
        }
        target = null;
        damage = null;
        attacker = null;
        instaDeath = false;
    }

    public void SetReady([CanBeNull] UnitBase _target, [NotNull]Damage _damage, 
        [NotNull] GameObject _attacker, bool _instaDeath = false)
    {
        // Rejects a null target, a dead target, or one with negative life, and returns to the pool
        // without setting anything.
        if (_target == null || !_target.IsAlive || _target.life < 0)
        {
            PoolingManager.despawn(gameObject);
            return;
        }
        instaDeath = _instaDeath;

        // Order matters: SetTargetPosition needs target, and SetRotation and SetDistance need both
        // endpoints.
        SetTarget(_target);
        SetDamage(_damage);
        SetAttacker(_attacker);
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

    void SetAttacker(GameObject _attacker)
    {
        attacker = _attacker;
        if (attacker.GetComponent<UnitBase>() != null)
        {
            speed = attacker.GetComponent<UnitBase>().stats.projectileSpeed;
        }
        else if (attacker.GetComponent<TowerBase>() != null)
        {
            speed = attacker.GetComponent<TowerBase>().stats.projectileSpeed;
        }
    }

    void SetStartPosition()
    {
        startPosition = thisTransform.position;
    }

    void SetTargetPosition()
    {
        Transform t = target.transform.Find("hit_point");
        if (t != null)
        {
            targetPosition = t.position;
        }
        else
        {
            targetPosition = target.transform.position;
        }
    }

    void SetRotation()
    {
        // Faces along the flight line, with the main camera's up as the up vector.
        Quaternion lookRotation = Quaternion.LookRotation(targetPosition - gameObject.transform.position, GameGlobals.MainCamera.transform.up);
        gameObject.transform.rotation = lookRotation;
    }

    void SetDistance()
    {
        distance = Vector3.Distance(startPosition, targetPosition);
    }

    void SetStartTime()
    {
        startTime = Time.time;
    }

    private void Update()
    {
        if (target == null)
        {
            return;
        }

        // Exact equality is reached because Lerp clamps its factor at 1 and returns targetPosition
        // exactly.
        if(thisTransform.position == targetPosition)
        {
            if (target.IsAlive)
            {
                // Massacre bullets fired by a GunTower notify the tower when they hit.
                if (massacreBullet && attacker != null && attacker.GetComponent<GunTower>() != null)
                {
                    attacker.GetComponent<GunTower>().BulletHitTrigger();
                }

                Hit();
            }
            // Despawns on arrival even if the target died in flight.
            PoolingManager.despawn(gameObject);
            return;
        }
        MoveBulletTowardsTarget();
    }

    private void Hit()
    {
        if (instaDeath)
        {
            // Deals damage equal to the target's current life.
            target.TakeHitAndCheckIfKilled(target.GetLife());
        }
        else if (attacker != null)
        {
            DamageCalculator damageCalculator = new DamageCalculator(damage, target, attacker);
            damageCalculator.CalculateAndGiveDamage();
        }

        // spawn hit VFX
        if (onHitVFX != null)
        {
            PoolingManager.spawn(onHitVFX, target.transform.position, Quaternion.identity);
        }
    }

    void MoveBulletTowardsTarget()
    {
        // Holds elapsed seconds, not distance. Example: distance 20 and speed 10 give a factor of
        // 0.5 after 1 s and arrival after 2 s.
        float distCovered = (Time.time - startTime);
        thisTransform.position = Vector3.Lerp(startPosition, targetPosition, (distCovered * speed) / distance);
    }

    void OnTriggerEnter(Collider other)
    {
        // Any trigger contact with an EnemyAI deals random damage straight to it, without
        // DamageCalculator.
        EnemyAI enemy = other.gameObject.GetComponent<EnemyAI>();
        if (enemy != null)
        {
            enemy.TakeHitAndCheckIfKilled(UnityEngine.Random.Range(damage.damageLow, damage.damageHigh));
        }
        return;
    }
}
