/*
 * Drives one pooled enemy along its spline path and through a small state machine of walking,
 * waiting, melee, shooting and special phases. OnSpawn adds the enemy to the Waves alive list,
 * starts a periodic support coroutine for healer, buffer and shield types, and sets it walking.
 * Each Update first prunes the engaged-attacker list, kills the unit once life reaches zero, and
 * then acts on the current state. Defenders and towers report to it through OnUnitEngaged,
 * OnUnitDisengaged, AcquiredAsMeleeTarget and OnTowerTargeted, and RemoveAsTarget releases them on
 * death. Killed pays the bounty once per life, guarded by IsDead, and OnDisable resets the
 * per-life counters when the object returns to the pool.
 */
using JetBrains.Annotations;
using UnityEngine;
using GlobalFunctions.Units;
using System.Collections.Generic;
using System.Collections;

public class EnemyAI : UnitBase
{
    /// <summary>
    /// Key into TemplateHolder.enemyTemplateDict for stats, bounty and life-loss values; it also
    /// selects which support action OnSpawn and FindAllies use.
    /// </summary>
    public EnemyType type;
    /// <summary>
    /// Zero makes SetStateJumpIn start the spline from index 0, and any other value resumes it;
    /// OnDisable resets it to zero so a reused instance starts fresh.
    /// </summary>
    protected int m_jumpStartIndex = 0;

    [HideInInspector]
    public EnemyMove enemyMove;
    [HideInInspector]
    public int numberOfUnitsEngaged;
    [HideInInspector]
    public bool engaged;
    [HideInInspector]
    public bool slowed;
    [HideInInspector]
    public bool IsDead = false;

    /// <summary>
    /// Attackers currently in melee with this enemy. Update attacks the one at index 0, and
    /// duplicates can occur because OnUnitEngaged adds without checking.
    /// </summary>
    [HideInInspector]
    public List<UnitBase> unitsEngaged = new List<UnitBase>(8);
    /// <summary>
    /// Scratch list that AssertUnitsEngagedListIsValid fills and swaps with unitsEngaged, so
    /// dropping dead units allocates no new list.
    /// </summary>
    private List<UnitBase> unitsEngagedTmp = new List<UnitBase>(8);
    /// <summary>
    /// Towers that reported targeting this enemy; on death each one is told EnemyOutOfRange.
    /// </summary>
    private readonly List<TowerTargetting> targettingTowers = new List<TowerTargetting>();
    /// <summary>
    /// Defender that announced it is coming; while in MeleeTargetAcquired, WaitForMeleeTarget
    /// watches whether it is still alive.
    /// </summary>
    Defender incomingMeleeAttacker;

    /// <summary>
    /// Heroes that have damaged this unit, each added only once by TakeHitAndCheckIfKilled.
    /// </summary>
    private List<UnitBase> heroesWhichHaveHitUnit = new List<UnitBase>();
    public AudioClip enemySoundDeath;

    public delegate void StateChanged(UnitState state);

    /// <summary>
    /// Raised by the state setters. The value passed is not always the new state:
    /// SetStateTargetAcquired and SetStateWaiting report Idle, and SetStateJump and SetStateLanding
    /// report MovingToDestination.
    /// </summary>
    public event StateChanged stateChanged;

    protected override void Awake()
    {
        base.Awake();

        // enable the spline follow
        GetComponent<SplineTool.FollowSpline>().enabled = true;
        targettingTowers.Clear();
        // Cached here and fetched again in SetStateMovingToDestination.
        enemyMove = this.gameObject.GetComponent<EnemyMove>();
    }

    protected override void Start()
    {
        // Stats is taken from this type's template before base.Start runs, so the base start logic
        // already sees these values.
        Stats = TemplateHolder.instance.enemyTemplateDict[type].stats;

        base.Start();
    }

    protected override void OnSpawn()
    {
        base.OnSpawn();

        // Pooled instances are reused, so IsDead must be cleared here; if it stayed true, Killed
        // would skip the bounty and despawn on the next life.
        IsDead = false;
        // Added here and removed in OnDisable, so the list tracks enemies between spawn and
        // despawn.
        Waves.instance.currentAliveEnemies.Add(this);

        // All three type groups start the same BuffPeriod coroutine; FindAllies picks heal, buff
        // or shield later from type.
        if (type == EnemyType.KreesPriest || type == EnemyType.EpicKreesPriest  || type == EnemyType.ElysianOverseer || type == EnemyType.EpicElysianOverseer)
        {
            StartCoroutine(BuffPeriod());
        }

        if (type == EnemyType.KreesShaman || type ==  EnemyType.EpicKreesShaman || type == EnemyType.ElysianEmperorDrone || type == EnemyType.EpicElysianEmperorDrone)
        {
            StartCoroutine(BuffPeriod());
        }

        if (type == EnemyType.ElysianShieldRelay || type == EnemyType.EpicElysianShieldRelay)
        {
            StartCoroutine(BuffPeriod());
        }

        // Only ranged enemies that have a shooting range attached register with it.
        if (shootingRange != null && Stats.isRanged)
        {
            shootingRange.SetUnit(this);
        }
        
        SetStateMovingToDestination();
    }

    public IEnumerator BuffPeriod()
    {
        // Waits 9 seconds of TimeManager time, then sets readyToHeal. If still alive, it calls
        // FindAllies at once and every 10 seconds after that through InvokeRepeating.
        yield return new WaitForSecondsTimeManager(9);
        readyToHeal = true;
        if (IsAlive)
        {
            InvokeRepeating("FindAllies", 0, 10f);
        }
    }

    /// <summary>
    /// Disables spline following for the given time, then re-enables it and returns to walking.
    /// Nothing happens if the unit is dead when the coroutine starts.
    /// </summary>
    public IEnumerator StopMovement(float time)
    {
        if (IsAlive)
        {
            GetComponent<SplineTool.FollowSpline>().enabled = false;
            yield return new WaitForSecondsTimeManager(time);
            GetComponent<SplineTool.FollowSpline>().enabled = true;
            SetStateMovingToDestination();
        }
    }

    public void FindAllies()
    {
        if (IsAlive)
        {
            // Each support pulse halts the caster for 1.5 seconds.
            StartCoroutine(StopMovement(1.5f));

            SphereCollider healingArea = GetComponent<SphereCollider>();
            // Mask selects the enemy layer only.
            var neighbours = Physics.OverlapSphere(transform.position, stats.healRange, GlobalConstants.enemyLayerMask);
            // The caster itself is skipped. A continue inside the switch moves straight to the
            // next neighbour, and types not listed do nothing.
            foreach (Collider neighbour in neighbours)
            {
                EnemyAI ally = neighbour.GetComponent<EnemyAI>();
                if (ally != this)
                {
                    switch (type)
                    {
                        case EnemyType.KreesPriest:
                            HealAllies(ally);
                            continue;
                        case EnemyType.EpicKreesPriest:
                            HealAllies(ally);
                            continue;
                        case EnemyType.EpicKreesShaman:
                            BuffAllies(ally);
                            continue;
                        case EnemyType.KreesShaman:
                            BuffAllies(ally);
                            continue;
                        case EnemyType.EpicElysianOverseer:
                            HealAllies(ally);
                            continue;
                        case EnemyType.ElysianOverseer:
                            HealAllies(ally);
                            continue;
                        case EnemyType.ElysianEmperorDrone:
                            BuffAllies(ally);
                            continue;
                        case EnemyType.EpicElysianEmperorDrone:
                            BuffAllies(ally);
                            continue;
                        case EnemyType.ElysianShieldRelay:
                            ShieldAllies(ally);
                            continue;
                        case EnemyType.EpicElysianShieldRelay:
                            ShieldAllies(ally);
                            continue;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Any AOEBuff_Priest already under the target is despawned before a new one is spawned, so
    /// effects do not stack. Life is then capped at effectiveMaxHealth.
    /// </summary>
    void HealAllies(EnemyAI healingTarget)
    {
        animator.SetTrigger("heal");
        if (healingTarget.GetComponentInChildren<AOEBuff_Priest>() == null)
        {
            DoHealFX(healingTarget);
        }
        else
        {
            PoolingManager.despawn(healingTarget.GetComponentInChildren<AOEBuff_Priest>().gameObject);
            DoHealFX(healingTarget);
        }
        
        if (healingTarget.life > healingTarget.effectiveMaxHealth)
        {
            healingTarget.SetLife(healingTarget.effectiveMaxHealth);
        }
        
       readyToHeal = false;
    }

    /// <summary>
    /// Uses the same replace-then-spawn pattern as HealAllies, with AOEBuff_Shaman and the buff
    /// trigger.
    /// </summary>
    void BuffAllies(EnemyAI buffTarget)
    {
        animator.SetTrigger("buff");
        if (buffTarget.GetComponentInChildren<AOEBuff_Shaman>() == null)
        {
            DoBuffFX(buffTarget);
            
        }
        else
        {
            PoolingManager.despawn(buffTarget.GetComponentInChildren<AOEBuff_Shaman>().gameObject);
            DoBuffFX(buffTarget);
        }
        
        readyToHeal = false;
    }

    /// <summary>
    /// Uses the same replace-then-spawn pattern with Shield_Buff and the Special trigger.
    /// </summary>
    void ShieldAllies(EnemyAI shieldTarget)
    {
        animator.SetTrigger("Special");
        if (shieldTarget.GetComponentInChildren<Shield_Buff>() == null)
        {
            DoShieldFX(shieldTarget);
        }
        else
        {
            PoolingManager.despawn(shieldTarget.GetComponentInChildren<Shield_Buff>().gameObject);
            DoShieldFX(shieldTarget);
        }

        readyToHeal = false;
    }

    /// <summary>
    /// Does nothing without BuffVFX. Otherwise it spawns the effect at the target and parents it
    /// there so it follows the target, then hands any AOEBuff_Priest the caster, the target and
    /// healRange.
    /// </summary>
    void DoHealFX(EnemyAI healingtarget)
    {
        if(BuffVFX != null)
       {
            GameObject healingObject = PoolingManager.spawn(BuffVFX, healingtarget.transform.position, Quaternion.identity);
            healingObject.transform.parent = healingtarget.transform;

            if(healingObject.GetComponent<AOEBuff_Priest>() != null)
            {
                healingObject.GetComponent<AOEBuff_Priest>().SetReady(this, healingtarget, stats.healRange);
            }
       }
    }

    void DoBuffFX(EnemyAI BuffTarget)
    {
        if (BuffVFX != null)
        {
            GameObject buffObject = PoolingManager.spawn(BuffVFX, BuffTarget.transform.position, Quaternion.identity);
            buffObject.transform.parent = BuffTarget.transform;

            if (buffObject.GetComponent<AOEBuff_Shaman>() != null)
            {
                buffObject.GetComponent<AOEBuff_Shaman>().SetReady(this, BuffTarget, stats.healRange);
            }
        }
    }

    void DoShieldFX(EnemyAI ShieldTarget)
    {
        if (BuffVFX != null)
        {
            GameObject buffObject = PoolingManager.spawn(BuffVFX, ShieldTarget.transform.position, Quaternion.identity);
            buffObject.transform.parent = ShieldTarget.transform;

            if (buffObject.GetComponent<Shield_Buff>() != null) 
            {
                // The Shield_Buff is stored on the target's own shieldBuff field and set up with
                // the target's type, not the caster's.
                ShieldTarget.shieldBuff = buffObject.GetComponent<Shield_Buff>();
                ShieldTarget.shieldBuff.SetReady(ShieldTarget.type);
            }
        }
    }

    /// <summary>
    /// Runs when the object is despawned to the pool. It clears all engagement state so the next
    /// spawn starts unengaged.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        m_jumpStartIndex = 0;
        numberOfUnitsEngaged = 0;
        engaged = false;
        unitsEngaged.Clear();
        unitsEngagedTmp.Clear();
        Waves.instance.currentAliveEnemies.Remove(this);
    }

    protected override void Update()
    {
        // Pruning first ensures that unitsEngaged[0], read in the melee branch, is neither null
        // nor dead.
        AssertUnitsEngagedListIsValid();

        // check in the main update cycle that the unit is still valid
        // this sometimes happens if a bomb explodes and destroys the unit
        if (life <= 0)
        {
            // After Killed, the rest of Update and base.Update are skipped for this frame.
            Killed();
            return;
        }

        // attack depending on state
        switch (state)
        {
            case UnitState.EngagedInMelee:
                // Attacks the first engaged unit, or passes null when the list is empty.
                AttackMelee(unitsEngaged.Count > 0 ? unitsEngaged[0] : null);
                break;
            case UnitState.Shooting:
                AttackShoot();
                break;
            case UnitState.MeleeTargetAcquired:
                WaitForMeleeTarget();
                break;
            case UnitState.SpecialAttackPhase:
                break;
        }

        base.Update();
    }

    /// <summary>
    /// Runs in two passes. The first walks backward and removes nulls in place, so RemoveAt does
    /// not skip entries; it only flags dead units. If any were flagged, live units are copied into
    /// the scratch list and the two lists are swapped. Example: [A, null, deadB] becomes [A, deadB]
    /// with the flag set, then tmp [A] is swapped in.
    /// </summary>
    private void AssertUnitsEngagedListIsValid()
    {
        bool needsRemoveNullsAndDeadUnits = false;

        int count = unitsEngaged.Count;
        for (int i = count - 1; i >= 0; i--)
        {
            if (unitsEngaged[i] == null)
            {
                unitsEngaged.RemoveAt(i);
            }
            else if (!unitsEngaged[i].IsAlive)
            {
                needsRemoveNullsAndDeadUnits = true;
            }
        }

        if (!needsRemoveNullsAndDeadUnits)
        {
            return;
        }

        unitsEngagedTmp.Clear();

        count = unitsEngaged.Count;
        for (int i = 0; i < count; i++)
        {
            if (unitsEngaged[i].IsAlive)
            {
                unitsEngagedTmp.Add(unitsEngaged[i]);
            }
        }

        // The old list becomes the scratch list and is cleared on the next pass.
        Swap(ref unitsEngaged, ref unitsEngagedTmp);
    }

    private static void Swap<T>(ref T lhs, ref T rhs)
    {
        T tmp = lhs;
        lhs = rhs;
        rhs = tmp;
    }

    /// <summary>
    /// Only notifies listeners; state, animator and flags are left unchanged. SetStateLanding does
    /// the same.
    /// </summary>
    public override void SetStateJump()
    {
        if (stateChanged != null)
        {
            stateChanged(UnitState.MovingToDestination);
        }
    }
    public override void SetStateLanding()
    {
        if (stateChanged != null)
        {
            stateChanged(UnitState.MovingToDestination);
        }
    }

    public override void SetStateIdle()
    {
        // The Idle animation is only triggered when the state actually changes.
        animator.speed = 1;
        if (state != UnitState.Idle)
        {
            TriggerAnimation("Idle");
        }

        state = UnitState.Idle;
        engaged = false;

        // call the delegate for the state change
        if (stateChanged != null)
        {
            stateChanged(UnitState.Idle);
        }
    }

    public override void SetStateWaiting()
    {
        // Slows the animator to 0.2 and records the state as Idle. If the unit is already Idle,
        // the Waiting trigger is skipped and only the speed changes.
        animator.speed = 0.2f;
        if (state != UnitState.Idle)
        {
            TriggerAnimation("Waiting");
        }

        state = UnitState.Idle;
        engaged = false;

        // call the delegate for the state change
        if (stateChanged != null)
        {
            stateChanged(UnitState.Idle);
        }
    }

    public void SetStateJumpIn()
    {
        animator.speed = 1;
        // With index 0 the spline starts from the beginning; otherwise it resumes. engaged becomes
        // true while enemyMove.engaged stays false.
        if (m_jumpStartIndex == 0)
        {
            GetComponent<SplineTool.FollowSpline>().StartMoving(m_jumpStartIndex);
        }
        else
        {
            GetComponent<SplineTool.FollowSpline>().Resume();
        }
        state = UnitState.MovingToDestination;
        engaged = true;
        enemyMove.engaged = false;

        // call the delegate for the state change
        if (stateChanged != null)
        {
            stateChanged(UnitState.MovingToDestination);
        }
    }

    public void SetStateJumpOut()
    {
        animator.speed = 1;
        // Clears both jump animator flags before returning to walking.
        animator.SetBool("JumpIn", false);
        animator.SetBool("JumpOut", false);
        state = UnitState.MovingToDestination;
        engaged = false;
        enemyMove.engaged = false;

        // call the delegate for the state change
        if (stateChanged != null)
        {
            stateChanged(UnitState.MovingToDestination);
        }
    }

    public override void SetStateMovingToDestination()
    {
        // Speed is game time scale × timeModifier × (speedMod + modifierSpeed/100). Example: 1 × 1
        // × (1 + (−30)/100) = 0.7.
        animator.speed = TimeManager.instance.GetSet_ScaleTimeGame * timeModifier * (speedMod + (modifierSpeed / 100f));
        TriggerAnimation("Walk");
        state = UnitState.MovingToDestination;
        engaged = false;
        enemyMove = this.gameObject.GetComponent<EnemyMove>();
        enemyMove.engaged = false;

        // call the delegate for the state change
        if (stateChanged != null)
        {
            stateChanged(UnitState.MovingToDestination);
        }
    }

    /// <summary>
    /// Sets enemyMove.engaged so the enemy waits for an incoming defender. engaged stays false, so
    /// OnUnitEngaged still switches to melee when the defender arrives.
    /// </summary>
    void SetStateTargetAcquired()
    {
        animator.speed = 1.0f;
        if (state != UnitState.MeleeTargetAcquired)
        {
            TriggerAnimation("Idle");
        }
        state = UnitState.MeleeTargetAcquired;
        enemyMove.engaged = true;

        // call the delegate for the state change
        if (stateChanged != null)
        {
            stateChanged(UnitState.Idle);
        }
    }

    public void SetStateEngagedInMelee()
    {
        // The attack animation runs at effectiveAttackFrequency.
        animator.speed = effectiveAttackFrequency;
        TriggerAnimation("AttackMelee");
        state = UnitState.EngagedInMelee;
        engaged = true;

        // call the delegate for the state change
        if (stateChanged != null)
        {
            stateChanged(UnitState.EngagedInMelee);
        }
    }

    public override void SetStateShooting()
    {
        animator.speed = effectiveAttackFrequency;
        if (state != UnitState.Shooting)           	// prevent reseting the animator if it is already shooting (it stops attack if you reset!)
        {
            TriggerAnimation("AttackRange");
        }
        state = UnitState.Shooting;
        enemyMove.engaged = true;

        // call the delegate for the state change
        if (stateChanged != null)
        {
            stateChanged(UnitState.Shooting);
        }
    }

    /// <summary>
    /// Update does nothing in this state, so whatever enters it must leave it. The method is
    /// virtual for subclasses.
    /// </summary>
    public virtual void SetStateSpecialAttackPhase()
    {
        animator.speed = 1.0f;
        state = UnitState.SpecialAttackPhase;
    }

    /// <summary>
    /// Records the hero once, then passes damage on to the base with hero set to null.
    /// </summary>
    public override void TakeHitAndCheckIfKilled(int damage, HeroBase hero = null)
    {
        if (hero != null)
        {
            if (!heroesWhichHaveHitUnit.Contains(hero))
            {
                heroesWhichHaveHitUnit.Add(hero);
            }
        }
        base.TakeHitAndCheckIfKilled(damage, null);
    }

    /// <summary>
    /// Ignored while already engaged.
    /// </summary>
    public void AcquiredAsMeleeTarget(Defender incommingAttacker)
    {
        if (!engaged)
        {
            incomingMeleeAttacker = incommingAttacker;
            SetStateTargetAcquired();
        }
    }

    /// <summary>
    /// Recounts after removing nulls. Only the first engagement switches to melee and turns the
    /// model toward the attacker.
    /// </summary>
    public override void OnUnitEngaged(UnitBase attacker)
    {
        unitsEngaged.Add(attacker);
        numberOfUnitsEngaged = GetNumberOfEngagedUnits();
        if (!engaged)
        {
            SetStateEngagedInMelee();
            modelObject.transform.rotation = UnitFunctions.RotateUnit(modelObject.transform.position, attacker.transform.position);
        }
    }

    public override void OnUnitDisengaged(UnitBase attacker)
    {
        unitsEngaged.Remove(attacker);
        // The counter is decremented directly, not recounted. CheckForMeleeTargets then chooses
        // melee or walking from the remaining list.
        numberOfUnitsEngaged--;
        CheckForMeleeTargets();
    }

    public int GetNumberOfEngagedUnits()
    {
        unitsEngaged.RemoveAll(delegate(UnitBase item)
        {
            return item == null;
        });
        numberOfUnitsEngaged = unitsEngaged.Count;
        return unitsEngaged.Count;
    }

    /// <summary>
    /// Dead targets are ignored. Only ranged units start shooting, and only while walking or
    /// waiting for a melee target.
    /// </summary>
    public override void OnNewTargetInShootingRange(UnitBase target)
    {
        if (!target.IsAlive)
            return;

        //if ranged attack, start shooting at any target coming in our shooting range
        if (Stats.isRanged)
        {
            if (state == UnitState.MovingToDestination || state == UnitState.MeleeTargetAcquired)
            {
                GetShootingTarget(target);
            }
        }
    }

    public override void OnTargetOutOfShootingRange(UnitBase target)
    {
        if (target == shootingTarget)
        {
            shootingTarget = null;
        }
    }

    /// <summary>
    /// Walks when no attackers remain, otherwise stays in melee; it returns true in both cases.
    /// </summary>
    public override bool CheckForMeleeTargets()
    {
        if (unitsEngaged.Count == 0)
        {
            SetStateMovingToDestination();
            return true;
        }
        SetStateEngagedInMelee();
        return true;
    }

    void WaitForMeleeTarget()
    {
        // Stops waiting if the announced defender is gone or dead.
        if (incomingMeleeAttacker == null || !incomingMeleeAttacker.IsAlive)
        {
            CheckForMeleeTargets();
        }
    }

    public UnitState GetState()
    {
        return state;
    }

    public override void Killed()
    {
        // base.Killed always runs. The IsDead guard makes bounty, untargeting, the event and
        // despawn happen once per life, even when Killed is reached both from Update and from
        // damage.
        base.Killed();

        if (!IsDead)
        {
            GetBountyFromEnemy();
            RemoveAsTarget();
            EventManager.CallOnEnemyKilled(this);
            
            // Integer Random.Range excludes its upper bound, so values are 1 to 3 and the value 2
            // gives a one-in-three chance of a treat drop and death sound.
            int trea_chance = UnityEngine.Random.Range(1,4);
            if (trea_chance == 2)
            {
                TreatAction();
                GameGlobals.AudioManager.PlaySoundOnce(GameGlobals.AudioManager.audioClips.genericEnemyDeath);
            }

            IsDead = true;
            PoolingManager.despawn(gameObject);
        }
    }

    void TreatAction ()
    {
        // The treat receives the enemy's viewport position, computed from the main camera.
        Vector2 viewportPosition = Camera.main.WorldToViewportPoint(transform.position);
        PoolingManager.spawn(GameGlobals.levelSession.GameController.energyTreatPrefab, transform.position, transform.rotation).GetComponent<TreatSymbol>().SetReady(viewportPosition);
    }

    protected override void RemoveAsTarget()
    {
        // remove all attackers
        for (int i = 0, count = unitsEngaged.Count; i < count; ++i)
        {
            Defender unit = unitsEngaged[i].GetComponent<Defender>();
            if (unit != null && unit.IsAlive)
                unit.TargetKilled();
        }
        unitsEngaged.Clear();

        // remove from targeting towers
        for (int i = 0; i < targettingTowers.Count; i++)
        {
            if (targettingTowers[i] != null)
            {
                targettingTowers[i].EnemyOutOfRange(this);
            }
        }
        targettingTowers.Clear();
    }

    public void OnTowerTargeted([NotNull] TowerTargetting towerTargetting)
    {
        targettingTowers.Add(towerTargetting);
    }

    public void OnTowerUntargeted([NotNull] TowerTargetting towerTargetting)
    {
        targettingTowers.Remove(towerTargetting);
    }

    private void GetBountyFromEnemy()
    {
        var template = TemplateHolder.instance.enemyTemplateDict[type];
        // Pays out the template's energy and credit bounty.
        GameController.instance.CollectBounty(template.energyBountyWorth, template.creditBountyWorth, true);
    }

    public virtual void reachedEndPoint()
    {
        if (!IsAlive) // Note: This happens when a dead enemy that was killed of screen, reaches the end. There is no reason to call remove as target on an already dead unit.
        {
            PoolingManager.despawn(gameObject);
            return;
        }

        // A living enemy that reaches the end costs the player the template's lifeDestructionValue
        // and raises the endpoint event before despawning.
        var template = TemplateHolder.instance.enemyTemplateDict[type];
        GameController.instance.destroyLife(template.lifeDestructionValue);

        EventManager.CallOnEnemyReachedEndpoint(this);

        PoolingManager.despawn(gameObject);
    }
}
