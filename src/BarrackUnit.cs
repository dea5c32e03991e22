/*
 * A barracks soldier that walks to its rally point and fights as a Defender. SetReady binds it to
 * a rally point and barracks, taking its melee and shooting ranges from the rally point's first
 * two children. SetStats picks a stat block from the template by tower level or level-4 branch.
 * CalculateAllEffectiveStats turns base stats plus percent modifiers into effective values, and
 * Killed reports the death to the barracks unit manager before base death handling.
 */
using UnityEngine;
using UnityEngine.AI;
using GlobalFunctions.Units;

public class BarrackUnit : Defender
{
    public BarrackUnitTemplate statTemplate;
    public GameObject rallyPoint;

    // current stats
    public float myRegen;
    public float myLife;
    public float myRange;

    /// <summary>
    /// Supplies the damage values and max health in CalculateAllEffectiveStats, so it must be set
    /// before that runs; the other values come from stats.
    /// </summary>
    [HideInInspector]
    public UnitStats BarrackSoldierStats;
    [HideInInspector]
    public Barracks barracks;
    public bool useBase;

    /// <summary>
    /// Read by FrequenzyUpgrade and RegenerationUpgrade, where states outside 1–3 leave stats
    /// unchanged.
    /// </summary>
    public int life_upgrade_state = 0;
    public int frequenzy_upgrade_state = 0;
    public int regeneration_upgrade_state = 0;


    protected override void OnSpawn()
    {
        base.OnSpawn();

        SetStateMovingToDestination();
    }

    /// <summary>
    /// Copies the effective values as they stand before base.Start runs, so later recalculation
    /// doesn't update myLife, myRegen or myRange.
    /// </summary>
    protected override void Start()
    {
        myLife = effectiveMaxHealth;
        myRegen = effectiveRegen;
        myRange = effectiveRange;
        attackSpeedFrequency = Stats.attackFrequency;

        //use this if you want to set a unit stat by hand
        LifeUpgrade();
        base.Start();
    }

    public override void CalculateAllEffectiveStats()
    {
        effectiveDamage.damageLow = CalculateEffectiveIntStat(BarrackSoldierStats.damage.damageLow, modifierDamage);
        effectiveDamage.damageHigh = CalculateEffectiveIntStat(BarrackSoldierStats.damage.damageHigh, modifierDamage);
        effectiveDamage.damageAOELow = CalculateEffectiveIntStat(BarrackSoldierStats.damage.damageAOELow, modifierDamage);
        effectiveDamage.damageAOEHigh = CalculateEffectiveIntStat(BarrackSoldierStats.damage.damageAOEHigh, modifierDamage);
        effectiveDamage.AOERadius = CalculateEffectiveFloatStat(stats.damage.AOERadius, modifierDamage);
        effectiveDamage.critChance = CalculateEffectiveFloatStat(stats.damage.critChance, modifierCritChance);
        effectiveDamage.critDamage = CalculateEffectiveIntStat(stats.damage.critDamage, modifierCritDamage);
        // The percent modifier is subtracted: attackFrequency 2 with modifier 25 gives 2 - 2/100 ×
        // 25 = 1.5.
        effectiveAttackFrequency = stats.attackFrequency - stats.attackFrequency / 100f * modifierAttackFrequency;
        effectiveMaxHealth = CalculateEffectiveIntStat(BarrackSoldierStats.maxHealth, modifierMaxHealth);
        effectiveArmor = CalculateEffectiveIntStat(stats.armor, modifierArmor);
        EffectiveVoidRes = CalculateEffectiveIntStat(stats.voidResistance, modifierVoidRes);
        // The percent modifier is added: moveSpeed 4 with modifierSpeed 50 gives 4 + 0.04 × 50 =
        // 6.
        EffectiveSpeed = stats.moveSpeed + (stats.moveSpeed / 100f) * modifierSpeed;
        // Animator speed combines the game time scale, the time modifier and speedMod plus the
        // speed modifier as a fraction, so 50 adds 0.5.
        animator.speed = Singleton<TimeManager>.instance.GetSet_ScaleTimeGame * timeModifier * (speedMod + modifierSpeed / 100f);
        effectiveRegen = stats.regenTime - (stats.regenTime / 100f) * modifierRegen;
        effectiveRegenCooldown = regenCoolDownAfterHitTime - (regenCoolDownAfterHitTime / 100f) * modifierRegenCooldown;

        // ranged
        if (stats.isRanged)
        {
            effectiveRange = CalculateEffectiveFloatStat(stats.range, modifierRange);
            SetRange();
        }
    }

    public void RallyPointPlaced()
    {
        if (meleeTarget != null && meleeTarget.IsAlive) // the check is needed in case this unit was a melee unit and was engaged with something
        {
            // Only a unit that is engaged or has acquired its target releases it before walking
            // off, so the target stops counting it as engaged.
            if (state == UnitState.EngagedInMelee || state == UnitState.MeleeTargetAcquired)
            {
                meleeTarget.OnUnitDisengaged(this);
            }
        }

        SetStateMovingToDestination();
    }

    public override void Killed()
    {
        // A unit without a barracks skips the report and goes straight to base death handling.
        if (barracks != null)
        {
            barracks.barracksUnitManager.MinionIsDead(this);
        }
        base.Killed();
    }

    protected override void Reposition()
    {
        // The arrival check uses the rally point lowered to the unit's own height, so only
        // horizontal distance counts; stopping happens within 0.05 units.
        Vector3 posBelowRallyPoint = new Vector3(rallyPoint.transform.position.x, transform.position.y, rallyPoint.transform.position.z);
        if (Vector3.Distance(transform.position, posBelowRallyPoint) < 0.05f) //if we have arrived, stop moving
        {
            ArrivedAtDestination();
            return;
        }

        transform.position = UnitFunctions.MoveUnit(transform.position, rallyPoint.transform.position, speed, TimeModifier);
        modelObject.transform.rotation = UnitFunctions.RotateUnit(transform.position, rallyPoint.transform.position);
    }

    public void SetReady(GameObject rallyPoint, Barracks barracks)
    {
        this.rallyPoint = rallyPoint;
        Transform rallyPointTransform = rallyPoint.transform;
        // A rally point with children must have at least two: child 0 gives the melee range and
        // child 1 the shooting range, each bound to this unit. Without children the existing
        // ranges are kept.
        if (rallyPointTransform.childCount > 0)
        {
            meleeRange = rallyPointTransform.GetChild(0).GetComponent<UnitRange>();
            shootingRange = rallyPointTransform.GetChild(1).GetComponent<UnitRange>();
            meleeRange.SetUnit(this);
            shootingRange.SetUnit(this);
        }
        this.barracks = barracks;
    }

    //used for lvl4
    public void SetStats(Lvl4Type lvl4Type)
    {
        if (lvl4Type == Lvl4Type.A)
        {
            Stats = statTemplate.level4aStats;      
        }
        else if (lvl4Type == Lvl4Type.B)
        {
            Stats = statTemplate.level4bStats;
        }
        else
        {
            Debug.LogWarning("Failed to set unit stats for lvl4, wrong lvl4 type used");
        }
    }

    //used for level1-3
    public void SetStats(int towerLvl)
    {
        // towerLvl is 1-based: level 1 reads unitLevels[0].
        Stats = statTemplate.unitLevels[towerLvl-1];
    }

    public virtual void UpgradeLvl4Skill(TowerSkillNumber skillNumber)    {    }
    

    public void LifeUpgrade()
    {

    }

    public void FrequenzyUpgrade()
    {
        switch (frequenzy_upgrade_state)
        {
            case 1:
                // Each state adds a percentage of the current value: state 2 on 2.0 gives 2.0 +
                // 0.02 × 15 = 2.3. Repeated calls compound.
                attackSpeedFrequency += ((attackSpeedFrequency / 100) * 10);
                break;
            case 2:
                attackSpeedFrequency += ((attackSpeedFrequency / 100) * 15);
                break;
            case 3:
                attackSpeedFrequency += ((attackSpeedFrequency / 100) * 20);
                break;
        }
    }

    public void RegenerationUpgrade()
    {
        switch (regeneration_upgrade_state)
        {
            case 1:
                // At state 3 the value doubles: myRegen 3 becomes 3 + 0.03 × 100 = 6.
                myRegen += ((myRegen / 100) * 33); 
                break;
            case 2:
                myRegen += ((myRegen / 100) * 66);
                break;
            case 3:
                myRegen += ((myRegen / 100) * 100);
                break;

        }
    }
}
