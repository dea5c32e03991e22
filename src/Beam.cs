using JetBrains.Annotations;
using UnityEngine;

/// <summary>
/// Ray projectile: it strikes its target the moment it is fired, then stays drawn from where it
/// was spawned to the target for displayTime seconds of game time before going back to the pool.
/// </summary>
public class Beam : MonoBehaviour
{
    public float displayTime = 0.3f;

    public GameObject onHitVFX;

    private LineRenderer m_line;
    private UnitBase m_target;
    private Vector3 m_targetPosition;
    private float m_timeLeft;

    private void Awake()
    {
        m_line = GetComponentInChildren<LineRenderer>();
    }

    private void OnDisable()
    {
        m_target = null;
    }

    /// <summary>
    /// A missing or dead target sends the beam straight back to the pool. With instaDeath the hit
    /// takes all of the target's life; otherwise the damage is dealt as the origin's attack.
    /// </summary>
    public void SetReady([CanBeNull] UnitBase target, [NotNull] Damage damage, [NotNull] GameObject origin, bool instaDeath = false)
    {
        if (target == null || !target.IsAlive)
        {
            PoolingManager.despawn(gameObject, false);
            return;
        }

        m_target = target;
        m_timeLeft = displayTime;
        Aim();

        if (onHitVFX != null)
        {
            PoolingManager.spawn(onHitVFX, m_targetPosition, Quaternion.identity);
        }

        if (instaDeath)
        {
            target.TakeHitAndCheckIfKilled(target.GetLife(), null);
        }
        else
        {
            DamageCalculator damageCalculator = new DamageCalculator(damage, target, origin);
            damageCalculator.CalculateAndGiveDamage();
        }
    }

    private void Update()
    {
        m_timeLeft -= Time.deltaTime * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame;
        if (m_timeLeft <= 0)
        {
            PoolingManager.despawn(gameObject, false);
            return;
        }
        Aim();
    }

    /// <summary>
    /// The beam runs from where it was spawned to the target's hit_point child, or the target
    /// itself; a target that has gone keeps the last end point.
    /// </summary>
    private void Aim()
    {
        if (m_target != null && m_target.IsAlive)
        {
            Transform hitPoint = m_target.transform.Find("hit_point");
            m_targetPosition = hitPoint != null ? hitPoint.position : m_target.transform.position;
        }

        if (m_targetPosition != transform.position)
        {
            transform.rotation = Quaternion.LookRotation(m_targetPosition - transform.position);
        }

        if (m_line != null)
        {
            m_line.positionCount = 2;
            m_line.SetPosition(0, transform.position);
            m_line.SetPosition(1, m_targetPosition);
        }
    }
}
