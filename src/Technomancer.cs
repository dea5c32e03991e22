/*
 * Runs a tower that turns a minion model toward its current target and fires a projectile. The
 * projectile carries slow, armor degeneration, ignite and void chain flags, which purchased
 * upgrades and the saved per-level progress switch on. Setup runs in this order: Awake finds the
 * TowerTargetting component, Start copies the base stats, and SetReady applies the bought
 * upgrades. After a shot, a cooldown coroutine keeps readyToShoot false for
 * effectiveAttackFrequency. On each model change, AdjustDamage recomputes effectiveDamage from
 * stats, the saved level count and modifierDamage.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

public class Technomancer : TowerBase
{
    [Header("Tower Minion")]
    public Animator m_minionOnTower;

    [Header("Technomancer")]
    public GameObject objectBullet;
    public GameObject bulletSpawnPoint;
    public GameObject objectRange;
    public TowerTargetting towerTargetting;
    bool hasVoidChain;
    bool hasMelt;
    Melt melt;
    /// <summary>
    /// Default slow strength and duration that Shoot passes to each projectile while hasSlowChance
    /// is set; the level-4 A branches overwrite slowAmount with 25.
    /// </summary>
    float slowAmount = 40.0f;
    float slowTime = 3.0f;
    float slowChance;
    bool hasSlowChance;
    bool hasArmorDegeneration;
    float armorDegenerationAmount;
    bool hasIgnite;
    private int dmgLow;
    private int dmgHigh;
    private int dmgLowAOE;
    private int dmgHighAOE;
    public float myRange;
    public int myHighDamage;
    public int myLowDamage;
    public float myAttackSpeed;
    /// <summary>
    /// These select the percentage step that RangeUpgrade and FrequencyUpgrade apply; any value
    /// other than 1 to 3 leaves the stat unchanged.
    /// </summary>
    public int range_upgrade_state;
    public int frequency_upgrade_state;

    /// <summary>
    /// Handles to the running coroutines, kept so that a new shot or OnDisable can stop them; each
    /// coroutine sets its own handle back to null when it finishes.
    /// </summary>
    Coroutine currentDoShotAnimationCoroutine;
    Coroutine currentShootCooldownCoroutine;

    public void ActivateVoidChain([NotNull] VoidChain _voidChain)
    {
        // Only the flag is stored; the passed VoidChain object is not kept.
        hasVoidChain = true;
    }

    public void ActivateMelt([NotNull] Melt melt)
    {
        hasMelt = true;
        this.melt = melt;
    }

    public void ActivateIgnite([NotNull] Ignite _ignite)
    {
        hasIgnite = true;
    }

    protected override void Awake()
    {
        // Type is assigned first so that it is already set when base.Awake runs.
        Type = TowerType.Technomancer;

        base.Awake();

        towerTargetting = gameObject.GetComponent<TowerTargetting>();
    }

    public void Start()
    {
        // Copies the base stats into the public my* fields, which RangeUpgrade and
        // FrequencyUpgrade then scale.
        myRange = stats.range;
        myHighDamage = stats.damage.damageHigh;
        myLowDamage = stats.damage.damageLow;
        myAttackSpeed = stats.attackFrequency;
        storedProjectileSpeed = stats.projectileSpeed;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Every effect flag is cleared and both coroutines are stopped, so a re-enabled tower
        // starts with no effects and the null checks in Shoot stay accurate.
        hasVoidChain = false;
        hasMelt = false;
        melt = null;
        hasIgnite = false;
        hasSlowChance = false;
        hasArmorDegeneration = false;
        slowChance = 0.0f;

        if (currentShootCooldownCoroutine != null)
        {
            StopCoroutine(currentShootCooldownCoroutine);
            currentShootCooldownCoroutine = null;
        }

        if(currentDoShotAnimationCoroutine != null)
        {
            StopCoroutine(currentDoShotAnimationCoroutine);
            currentDoShotAnimationCoroutine = null;
        }
    }

    public override void SetReady(TowerPlacement _towerSpot, float _interfaceX, float _interfaceY, bool _descriptionBoxRight)
    {
        base.SetReady(_towerSpot, _interfaceX, _interfaceY, _descriptionBoxRight);

        // Upgrades are applied only after base setup, so ApplyTowerUpgrade works on a tower that
        // is already placed.
        ApplyUpgrades();
    }



    void ApplyUpgrades()
    {

        // The slow and armor checks read their amounts directly; after that, every upgrade type in
        // the Technomancer group is handed to ApplyTowerUpgrade.
        CheckForSlowChance();
        CheckForArmorDegeneration();

        foreach (UpgradeType upgrade in UpgradeFunctions.GetUpgradeTypesPrGroup(UpgradeGroupType.Technomancer))
        {
            UpgradeFunctions.ApplyTowerUpgrade(upgrade, this);
        }
    }


    void CheckForSlowChance()
    {
        if (UpgradeFunctions.CheckIfBought(UpgradeType.TMUp_SlowChance))
        {
            hasSlowChance = true;
            // slowChance holds the bought amount, but Shoot adds the slow on whether hasSlowChance
            // is set, not on this value.
            slowChance = UpgradeFunctions.GetUpgradeFloatAmount(UpgradeType.TMUp_SlowChance);
        }
    }


    public void RangeUpgrade()
    {
        // Each call grows the current range by a percentage, so repeated calls compound; for
        // example, with myRange 10 and state 1, the range becomes 10 + 1 = 11.
        switch (range_upgrade_state)
        {
            case 1:
                myRange += (myRange / 100) * 10;
                break;
            case 2:
                myRange += (myRange / 100) * 15;
                break;
            case 3:
                myRange += (myRange / 100) * 20;
                break;

        }
    }

    public void FrequencyUpgrade()
    {
        // Works like RangeUpgrade with steps of 2, 6 and 10 percent; for example, with
        // myAttackSpeed 5 and state 3, the value becomes 5.5.
        switch (frequency_upgrade_state)
        {
            case 1:
                myAttackSpeed += (myAttackSpeed / 100) * 2;
                break;
            case 2:
                myAttackSpeed += (myAttackSpeed / 100) * 6;
                break;
            case 3:
                myAttackSpeed += (myAttackSpeed / 100) * 10;
                break;

        }
    }


    void CheckForArmorDegeneration()
    {
        if (UpgradeFunctions.CheckIfBought(UpgradeType.TMUp_ArmorDegeneration))
        {
            hasArmorDegeneration = true;
            armorDegenerationAmount = UpgradeFunctions.GetUpgradeFloatAmount(UpgradeType.TMUp_ArmorDegeneration);
        }
    }


    void Update()
    {
        // The tower turns and acts only while it has a target and is not stunned.
        if (towerTargetting.target != null)
        {
            if (!m_towerStuned)
            {
                RotateTowardsTarget();
                DoAction();
            }
        }
    }

    private void RotateTowardsTarget()
    {
        if (m_minionOnTower == null) return;
        Quaternion targetRotation;
        Vector3 targetPosition = towerTargetting.target.transform.position;
        // Both positions are flattened to y = 0, so the minion turns only around the vertical
        // axis.
        targetPosition.y = 0;

        Vector3 minionPosition = m_minionOnTower.transform.position;
        minionPosition.y = 0;

        targetRotation = Quaternion.LookRotation(targetPosition - minionPosition, Vector3.up);
        targetRotation.x = 0;

        // The turn rate is deltaTime times 16, scaled by the game time scale from TimeManager.
        m_minionOnTower.transform.rotation = Quaternion.Slerp(
            m_minionOnTower.transform.rotation,
            targetRotation,
            Time.deltaTime * 16 * TimeManager.instance.GetSet_ScaleTimeGame);
    }

    public override void Shoot()
    {
        // Restarting the cooldown drops any earlier wait, so readyToShoot turns true only
        // effectiveAttackFrequency after this shot.
        if (currentShootCooldownCoroutine != null)
        {
            StopCoroutine(currentShootCooldownCoroutine);
        }

        currentShootCooldownCoroutine = StartCoroutine(coolDown());

        // The projectile spawns at the spawn point's position and rotation and gets
        // storedProjectileSpeed, which ChangeModel keeps in step with stats.projectileSpeed.
        TechnomancerShot currentProjectile = Instantiate(currentTowerProjectile, bulletSpawnPoint.transform.position, bulletSpawnPoint.transform.rotation).GetComponent<TechnomancerShot>();
        currentProjectile.speed = storedProjectileSpeed;
        GameGlobals.AudioManager.PlaySoundOnce(currentTowerShot);

        if (hasSlowChance)
        {
            currentProjectile.SetSlow(slowTime, slowAmount);
        }
        if (hasArmorDegeneration)
        {
            
            currentProjectile.SetArmorDegeneration(armorDegenerationAmount);
            
        }

        // Ignite and void chain are always set, true or false; slow and armor degeneration are set
        // only when active.
        currentProjectile.SetIgnite(hasIgnite);

        currentProjectile.SetVoidChain(hasVoidChain);
        // The projectile receives the current target and a snapshot of effectiveDamage taken at
        // the moment of firing.
        currentProjectile.SetReady(towerTargetting.target, effectiveDamage);

        if (currentDoShotAnimationCoroutine != null)
        {
            StopCoroutine(currentDoShotAnimationCoroutine);
        }

        currentDoShotAnimationCoroutine = StartCoroutine(DoShotAnimation());
    }

    private System.Collections.IEnumerator DoShotAnimation()
    {
        // With no minion animator there is nothing to play, so the handle is cleared at once.
        if(m_minionOnTower == null)
        {
            currentDoShotAnimationCoroutine = null;
            yield break;
        }

        // IsAttacking stays true only until the end of the frame, which acts as a one-shot trigger
        // for the animator.
        m_minionOnTower.SetBool("IsAttacking", true);
        yield return new WaitForEndOfFrame();
        m_minionOnTower.SetBool("IsAttacking", false);
        currentDoShotAnimationCoroutine = null;
    }



    private System.Collections.IEnumerator coolDown()
    {
        readyToShoot = false;

        // readyToShoot stays false for the whole wait; Shoot restarts this coroutine after each
        // shot.
        yield return new WaitForSecondsTimeManager(effectiveAttackFrequency);

        readyToShoot = true;
        currentShootCooldownCoroutine = null;
    }

    protected override void ChangeModel()
    {
        // Damage is recomputed before base.ChangeModel, so effectiveDamage already matches the new
        // level.
        AdjustDamage();

        base.ChangeModel();
        TechnomancerModel getModel = currentTowerObject.GetComponent<TechnomancerModel>();
        // Without a TechnomancerModel on the new object, the old animator is kept and the
        // projectile speed is not re-synced.
        if (getModel == null) return;

        m_minionOnTower = getModel.m_minionOnTower.GetComponent<Animator>();

        if (storedProjectileSpeed != stats.projectileSpeed)
        {
            storedProjectileSpeed = stats.projectileSpeed;
        }
    }

    public override void CheckTowerLevelAndUpgrade()
    {
        // Saved progress for tower levels 1, 2 and 3 is read from TowerLevel[10], [11] and [12],
        // and for level 4 from [13] for type A and [14] for type B. A count of 6 or more adds 10
        // crit chance and 20 attack frequency modifier; a count of 3 to 5 adds only the frequency
        // bonus.
        switch (lvl)
        {
            case 1:
                if (mySave.save.TowerLevel[10] >= 6)
                {
                    AddToEffectiveCritChance(10.0f);
                    AddToModifierAttackFrequency(20);
                }
                else if (mySave.save.TowerLevel[10] >= 3)
                {
                    AddToModifierAttackFrequency(20);

                }
                break;
            case 2:
                if (mySave.save.TowerLevel[11] >= 6)
                {
                    AddToEffectiveCritChance(10.0f);
                    AddToModifierAttackFrequency(20);
                }
                else if (mySave.save.TowerLevel[11] >= 3)
                {
                    AddToModifierAttackFrequency(20);

                }
                break;
            case 3:
                if (mySave.save.TowerLevel[12] >= 6)
                {
                    AddToEffectiveCritChance(10.0f);
                    AddToModifierAttackFrequency(20);
                }
                else if (mySave.save.TowerLevel[12] >= 3)
                {
                    AddToModifierAttackFrequency(20);

                }
                break;
            case 4:
                switch (lvl4Type)
                {
                    case Lvl4Type.A:
                        if (mySave.save.TowerLevel[13] >= 6)
                        {
                            hasVoidChain = true;
                            hasSlowChance = true;
                            slowAmount = 25.0f;
                        }
                        else if (mySave.save.TowerLevel[13] >= 3)
                        {
                            hasSlowChance = true;
                            slowAmount = 25.0f;

                        }
                        break;
                    case Lvl4Type.B:
                        if (mySave.save.TowerLevel[14] >= 6)
                        {
                            hasIgnite = true;
                            hasArmorDegeneration = true;
                            armorDegenerationAmount = 10.0f;
                        }
                        else if (mySave.save.TowerLevel[14] >= 3)
                        {
                            hasArmorDegeneration = true;
                            armorDegenerationAmount = 10.0f;

                        }
                        break;
                }
                break;
        }
    }

    public override void RemoveTowerUpgrades()
    {
        // Uses the same index and threshold checks as CheckTowerLevelAndUpgrade, with negated crit
        // and frequency values for levels 1 to 3. For level 4, it clears the flags that were set.
        switch (lvl)
        {
            case 1:
                if (mySave.save.TowerLevel[10] >= 6)
                {
                    AddToEffectiveCritChance(-10.0f);
                    AddToModifierAttackFrequency(-20);
                }
                else if (mySave.save.TowerLevel[10] >= 3)
                {
                    AddToModifierAttackFrequency(-20);

                }
                break;
            case 2:
                if (mySave.save.TowerLevel[11] >= 6)
                {
                    AddToEffectiveCritChance(-10.0f);
                    AddToModifierAttackFrequency(-20);
                }
                else if (mySave.save.TowerLevel[11] >= 3)
                {
                    AddToModifierAttackFrequency(-20);

                }
                break;
            case 3:
                if (mySave.save.TowerLevel[12] >= 6)
                {
                    AddToEffectiveCritChance(-10.0f);
                    AddToModifierAttackFrequency(-20);
                }
                else if (mySave.save.TowerLevel[12] >= 3)
                {
                    AddToModifierAttackFrequency(-20);

                }
                break;
            case 4:
                switch (lvl4Type)
                {
                    case Lvl4Type.A:
                        if (mySave.save.TowerLevel[13] >= 6)
                        {
                            hasVoidChain = false;
                            hasSlowChance = false;
                            slowAmount = 25.0f;
                        }
                        else if (mySave.save.TowerLevel[13] >= 3)
                        {
                            hasSlowChance = false;
                            slowAmount = 25.0f;

                        }
                        break;
                    case Lvl4Type.B:
                        if (mySave.save.TowerLevel[14] >= 6)
                        {
                            hasIgnite = false;
                            hasArmorDegeneration = false;
                            armorDegenerationAmount = 10.0f;
                        }
                        else if (mySave.save.TowerLevel[14] >= 3)
                        {
                            hasArmorDegeneration = false;
                            armorDegenerationAmount = 10.0f;

                        }
                        break;
                }
                break;
        }
    }

    public override void ChangeModel(Lvl4Type lvl4Type)
    {
        // Same steps as the parameterless overload, for a level-4 branch change.
        AdjustDamage();

        base.ChangeModel(lvl4Type);
        TechnomancerModel getModel = currentTowerObject.GetComponent<TechnomancerModel>();
        if (getModel == null) return;

        m_minionOnTower = getModel.m_minionOnTower.GetComponent<Animator>();

        if (storedProjectileSpeed != stats.projectileSpeed)
        {
            storedProjectileSpeed = stats.projectileSpeed;
        }
    }

    void AdjustDamage()
    {
        dmgLow = stats.damage.damageLow;
        dmgHigh = stats.damage.damageHigh;

        dmgLowAOE = stats.damage.damageAOELow;
        dmgHighAOE = stats.damage.damageAOEHigh;

        // check stays at 1 for any level or type that is not matched, which returns early with the
        // unscaled stats copied.
        int check = 1;
        if (lvl == 1)
        {
            check = mySave.save.TowerLevel[10];
        }
        if (lvl == 2)
        {
            check = mySave.save.TowerLevel[11];
        }
        if (lvl == 3)
        {
            check = mySave.save.TowerLevel[12];
        }
        if (lvl == 4 && lvl4Type == Lvl4Type.A)
        {
            check = mySave.save.TowerLevel[13];
        }
        if (lvl == 4 && lvl4Type == Lvl4Type.B)
        {
            check = mySave.save.TowerLevel[14];
        }

        if (check <= 1)
        {
            return; //no need to change anything
        }




        // The loop runs check - 1 times and multiplies each value by TowerLevelUpMultiplyer on
        // every pass. For example, with dmgLow 10, a multiplier of 1.2 and check 3, high goes 10
        // to 12 to 14.4, and CeilToInt gives 15.
        float high = dmgLow;
        float low = dmgHigh;

        float highAOE = dmgLowAOE;
        float lowAOE = dmgHighAOE;

        for (int i = 1; i < check; i++)
        {
            float newLow = high * mySave.save.TowerLevelUpMultiplyer;
            float newHigh = low * mySave.save.TowerLevelUpMultiplyer;

            float newLowAOE = highAOE * mySave.save.TowerLevelUpMultiplyer;
            float newHighAOE = lowAOE * mySave.save.TowerLevelUpMultiplyer;

            high = newLow;
            low = newHigh;

            highAOE = newLowAOE;
            lowAOE = newHighAOE;
        }

        dmgLow = Mathf.CeilToInt(high);
        dmgHigh = Mathf.CeilToInt(low);

        dmgLowAOE = Mathf.CeilToInt(highAOE);
        dmgHighAOE = Mathf.CeilToInt(lowAOE);

        // modifierDamage is a percentage added on top. For example, dmgLow 15 with modifierDamage
        // 10 gives 15 + Round(1.5) = 15 + 2 = 17, since Math.Round rounds half to even.
        effectiveDamage.damageLow = dmgLow + (int)System.Math.Round((dmgLow / 100f) * modifierDamage);
        effectiveDamage.damageHigh = dmgHigh + (int)System.Math.Round((dmgHigh / 100f) * modifierDamage);

        effectiveDamage.damageAOELow = dmgLowAOE + (int)System.Math.Round((dmgLowAOE / 100f) * modifierDamage);
        effectiveDamage.damageAOEHigh = dmgHighAOE + (int)System.Math.Round((dmgHighAOE / 100f) * modifierDamage);
    }

}
