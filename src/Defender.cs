using System.Collections;
using GlobalFunctions.Units;
using UnityEngine;
using UnityEngine.AI;

/// <summary>A unit fighting for the player; each frame it acts by state, one attack per action cooldown.</summary>
public abstract class Defender : UnitBase
{
    /// <summary>The enemy this unit walks to or fights.</summary>
    public EnemyAI meleeTarget;
    /// <summary>Trigger that reports enemies this unit may walk out to fight.</summary>
    public UnitRange meleeRange;
    /// <summary>Distance on the ground at which the walk to the melee target ends and the fight starts.</summary>
    public float meleeDistance = 1f;

    [HideInInspector] public float speed;
    [HideInInspector] public float attackSpeedFrequency;
    [HideInInspector] public bool m_unitStunned;
    [HideInInspector] public bool actionReady = true;
    private bool attackReadied;

    private Coroutine currentStunCoroutine;

    protected override void OnDisable()
    {
        // A unit that dies or is despawned mid-fight lets its enemy walk on.
        ReleaseMeleeTarget();
        base.OnDisable();
        actionReady = true;
        attackReadied = false;
        m_unitStunned = false;
        currentStunCoroutine = null;
    }

    protected override void Update()
    {
        base.Update();
        speed = EffectiveSpeed;

        if (!IsAlive || m_unitStunned)
        {
            return;
        }

        // The attack readied last frame lands now: its ready flag stayed up through every other
        // component's Update (Alari_Elemental reads it).
        if (attackReadied)
        {
            attackReadied = false;
            if (state == UnitState.EngagedInMelee && meleeTarget != null && meleeTarget.IsAlive)
            {
                AttackMelee(meleeTarget);
            }
            else if (state == UnitState.Shooting)
            {
                AttackShoot();
            }
        }

        switch (state)
        {
            case UnitState.Idle:
                DoIdleAction();
                break;
            case UnitState.MovingToDestination:
                Reposition();
                break;
            case UnitState.MeleeTargetAcquired:
                MoveToMeleeTarget();
                break;
            case UnitState.EngagedInMelee:
                if (meleeTarget == null || !meleeTarget.IsAlive)
                {
                    TargetKilled();
                }
                else if (actionReady)
                {
                    DoAction();
                }
                break;
            case UnitState.Shooting:
                if (actionReady)
                {
                    DoAction();
                }
                break;
        }
    }

    /// <summary>Readies one normal attack, which lands next frame, then effectiveAttackFrequency seconds of game time before the next action.</summary>
    protected virtual void DoAction()
    {
        switch (state)
        {
            case UnitState.EngagedInMelee:
                readyToHitMelee = true;
                break;
            case UnitState.Shooting:
                readyToShoot = true;
                break;
        }
        attackReadied = true;
        StartCoroutine(ActionCooldown(effectiveAttackFrequency));
    }

    protected virtual void DoIdleAction()
    {
    }

    /// <summary>Walks back to the unit's destination; without one it has arrived.</summary>
    protected virtual void Reposition()
    {
        ArrivedAtDestination();
    }

    /// <summary>Actions wait until it ends; only one runs at a time, as actions start only while ready.</summary>
    protected IEnumerator ActionCooldown(float time)
    {
        actionReady = false;
        yield return new WaitForSecondsTimeManager(time);
        actionReady = true;
    }

    public void ArrivedAtDestination()
    {
        meleeTarget = null;
        SetStateIdle();
    }

    /// <summary>A later stun replaces the running one.</summary>
    public void StunHero(float time)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (currentStunCoroutine != null)
        {
            StopCoroutine(currentStunCoroutine);
        }
        currentStunCoroutine = StartCoroutine(StunPeriod(time));
    }

    private IEnumerator StunPeriod(float time)
    {
        m_unitStunned = true;
        yield return new WaitForSecondsTimeManager(time);
        m_unitStunned = false;
        currentStunCoroutine = null;
    }

    /// <summary>The melee target died: take the next enemy in melee range, or go back to the destination.</summary>
    public void TargetKilled()
    {
        meleeTarget = null;
        if (!CheckForMeleeTargets())
        {
            SetStateMovingToDestination();
        }
    }

    #region States
    public override void SetStateIdle()
    {
        if (state != UnitState.Idle)
        {
            TriggerAnimation("Idle");
        }
        state = UnitState.Idle;
    }

    public override void SetStateMovingToDestination()
    {
        if (state != UnitState.MovingToDestination)
        {
            TriggerAnimation("Walk");
        }
        state = UnitState.MovingToDestination;
    }

    public void SetStateMoveToMeleeTarget()
    {
        if (state != UnitState.MeleeTargetAcquired)
        {
            TriggerAnimation("Walk");
        }
        state = UnitState.MeleeTargetAcquired;
    }

    public override void SetStateShooting()
    {
        if (state != UnitState.Shooting)
        {
            TriggerAnimation("AttackRange");
        }
        state = UnitState.Shooting;
    }

    private void SetStateEngagedInMelee()
    {
        TriggerAnimation("AttackMelee");
        state = UnitState.EngagedInMelee;
        meleeTarget.OnUnitEngaged(this);
    }
    #endregion

    #region Targets
    /// <summary>Keeps its current target, else walks to the closest living enemy in its melee range (which stops to wait).</summary>
    public override bool CheckForMeleeTargets()
    {
        if (meleeTarget != null && meleeTarget.IsAlive &&
            (state == UnitState.MeleeTargetAcquired || state == UnitState.EngagedInMelee))
        {
            return true;
        }

        meleeTarget = null;
        if (meleeRange == null)
        {
            return false;
        }

        SphereCollider rangeCollider = meleeRange.GetComponent<SphereCollider>();
        float radius = rangeCollider != null ? rangeCollider.radius : 0f;
        Collider[] colliders = Physics.OverlapSphere(meleeRange.transform.position, radius, UnitFunctions.GetAllianceLayer(stats.alliance));
        EnemyAI closest = null;
        float closestDistance = float.MaxValue;
        for (int i = 0; i < colliders.Length; i++)
        {
            EnemyAI unit = colliders[i].GetComponent<EnemyAI>();
            // A unit at exactly 0 life still counts as alive while its death is being handled.
            if (unit == null || !unit.IsAlive || unit.life <= 0)
            {
                continue;
            }
            float distance = Vector3.Distance(unit.transform.position, transform.position);
            if (distance < closestDistance)
            {
                closest = unit;
                closestDistance = distance;
            }
        }

        if (closest == null)
        {
            return false;
        }
        AcquireMeleeTarget(closest);
        return true;
    }

    private void AcquireMeleeTarget(EnemyAI target)
    {
        meleeTarget = target;
        target.AcquiredAsMeleeTarget(this);
        SetStateMoveToMeleeTarget();
    }

    /// <summary>Only an idle or shooting unit takes up a fight, so a unit sent somewhere walks on.</summary>
    public override void OnNewTargetInMeleeRange(UnitBase target)
    {
        EnemyAI enemy = target as EnemyAI;
        if (enemy == null || m_unitStunned || !IsAlive || !enemy.IsAlive)
        {
            return;
        }
        if (state != UnitState.Idle && state != UnitState.Shooting)
        {
            return;
        }
        AcquireMeleeTarget(enemy);
    }

    public override void OnNewTargetInShootingRange(UnitBase target)
    {
        if (!stats.isRanged || m_unitStunned || !IsAlive || !target.IsAlive)
        {
            return;
        }
        if (state == UnitState.Idle)
        {
            GetShootingTarget(target);
        }
    }

    public override void OnTargetOutOfShootingRange(UnitBase target)
    {
        if (target != shootingTarget)
        {
            return;
        }
        shootingTarget = null;
        if (state == UnitState.Shooting)
        {
            // Finds another target or walks back to the destination.
            CheckForShootingTargets();
        }
    }

    public override void OnUnitDisengaged(UnitBase attacker)
    {
        if (attacker == null || attacker != meleeTarget)
        {
            return;
        }
        meleeTarget = null;
        if (state == UnitState.MeleeTargetAcquired || state == UnitState.EngagedInMelee)
        {
            if (!CheckForMeleeTargets())
            {
                SetStateMovingToDestination();
            }
        }
    }

    protected override void RemoveAsTarget()
    {
        ReleaseMeleeTarget();
        shootingTarget = null;
    }

    private void ReleaseMeleeTarget()
    {
        if (meleeTarget != null && meleeTarget.IsAlive &&
            (state == UnitState.MeleeTargetAcquired || state == UnitState.EngagedInMelee))
        {
            meleeTarget.OnUnitDisengaged(this);
        }
        meleeTarget = null;
    }

    /// <summary>Walks (by NavMeshAgent if the unit has one) to within meleeDistance, then starts the fight.</summary>
    private void MoveToMeleeTarget()
    {
        if (meleeTarget == null || !meleeTarget.IsAlive)
        {
            TargetKilled();
            return;
        }

        Vector3 targetPosition = meleeTarget.transform.position;
        Vector3 flatTarget = new Vector3(targetPosition.x, transform.position.y, targetPosition.z);
        NavMeshAgent agent = GetComponent<NavMeshAgent>();
        bool useAgent = agent != null && agent.enabled;

        if (Vector3.Distance(transform.position, flatTarget) <= meleeDistance)
        {
            if (useAgent)
            {
                agent.SetDestination(transform.position);
            }
            modelObject.transform.rotation = UnitFunctions.RotateUnit(transform.position, targetPosition);
            SetStateEngagedInMelee();
            return;
        }

        if (useAgent)
        {
            agent.speed = speed * TimeManager.instance.GetSet_ScaleTimeGame;
            agent.SetDestination(flatTarget);
        }
        else
        {
            transform.position = UnitFunctions.MoveUnit(transform.position, flatTarget, speed, TimeModifier);
        }
        modelObject.transform.rotation = UnitFunctions.RotateUnit(transform.position, targetPosition);
    }
    #endregion
}
