/*
 * Runs a reinforcement unit that lives for a limited time. Start copies stats from the template,
 * sets health, applies any bought upgrades and then runs the base setup. Each spawn hands the unit
 * to its melee and shooting range components and starts a countdown, which Update lowers by scaled
 * game time until Killed fires. Killed spawns gore and blood, goes idle and deactivates, then
 * restores life and the countdown so the object is ready if enabled again.
 */
using UnityEngine;

public class Reinforcement : Defender
{
    [Header("SETUP")]
    public ReForceUnitTemplate template;
    public float myHealth;

    [Header("STATUS")]
    [SerializeField]
    float _timeTillDeathDelta;
    public float timeTillDeathDelta
    {
        get { return _timeTillDeathDelta; }
        set { _timeTillDeathDelta = value; }
    }

    [SerializeField]
    public float timeTillDeathCurrent;

    public Vector3 rallyPoint;

    public UnitBase ub;

    protected override void Start()
    {
        // Stats come from the template first, so myHealth starts at the template's maxHealth.
        Stats = template.stats;
        myHealth = Stats.maxHealth;
        // The extended-time upgrade raises timeTillDeathDelta, which every countdown reset adds to
        // template.duration.
        CheckForUpgrades();
        base.Start();
    }

    protected override void OnSpawn()
    {
        base.OnSpawn();
        if (meleeRange != null)
        {
            meleeRange.SetUnit(this);
        }

        if (shootingRange != null)
        {
            shootingRange.SetUnit(this);
        }

        // With a duration of 20 and a delta of 5, the unit lives for 25 seconds of scaled game
        // time.
        timeTillDeathCurrent = template.duration + _timeTillDeathDelta;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        timeTillDeathCurrent = 0;
    }

    protected override void Update()
    {
        DieSlowly();
        base.Update();
    }

    public void DieSlowly()
    {
        // Scaling by the game time scale means a scale of 0 halts the countdown and a scale of 2
        // doubles its speed.
        timeTillDeathCurrent -= Time.deltaTime * TimeManager.instance.GetSet_ScaleTimeGame;

        // The test is strictly below zero, so a value of exactly 0 survives one more frame.
        if (timeTillDeathCurrent < 0)
        {
            Killed();
        }
    }

    protected override void Reposition()
    {
        // Instead of moving, the unit reports arrival at once.
        ArrivedAtDestination();
    }

    public override void Killed()
    {
        // Gore appears at height 0.5 and the decal at 0.1, both at the unit's x and z.
        GlobalFunctions.Sortfunktions.MakeObjParentToSortingObj(PoolingManager.spawn(goreVFX, new Vector3(gameObject.transform.position.x, 0.5f, transform.position.z), Quaternion.identity));
        GlobalFunctions.Sortfunktions.MakeObjParentToSortingObj(PoolingManager.spawn(bloodDecal, new Vector3(gameObject.transform.position.x, 0.1f, gameObject.transform.position.z), Quaternion.identity));

        SetStateIdle();
        gameObject.SetActive(false);

        transform.Translate(Vector3.up * 40);

        // Life and countdown are reset after deactivation, so a re-enabled unit starts with
        // effectiveMaxHealth and a full duration.
        SetLife(effectiveMaxHealth);
        timeTillDeathCurrent = template.duration + _timeTillDeathDelta;
    }

    #region Upgrade
    private void CheckForUpgrades()
    {
        CheckForLifeUpgrade();
        CheckForDamageUpgrade();
        CheckForArmorUpgrade();
        CheckForExtendedTimeUpgrade();
    }

    private void CheckForLifeUpgrade()
    {
        if (UpgradeFunctions.CheckIfBought(UpgradeType.REUp_Life))
        {
            float hpValue = UpgradeFunctions.GetUpgradeFloatAmount(UpgradeType.REUp_Life);
            AddToModifierHealth(hpValue);
        }
    }

    private void CheckForDamageUpgrade()
    {
        if (UpgradeFunctions.CheckIfBought(UpgradeType.REUp_Damage))
        {
            float dmgValue = UpgradeFunctions.GetUpgradeFloatAmount(UpgradeType.REUp_Damage);
            AddToModifierDamage(dmgValue);
        }
    }

    private void CheckForArmorUpgrade()
    {
        if (UpgradeFunctions.CheckIfBought(UpgradeType.REUp_Armor))
        {
            float armorValue = UpgradeFunctions.GetUpgradeFloatAmount(UpgradeType.REUp_Armor);
            AddToModifierArmor(armorValue);
        }
    }

    private void CheckForExtendedTimeUpgrade()
    {
        if (UpgradeFunctions.CheckIfBought(UpgradeType.REUp_ExtendedTime))
        {
            float timeValue = UpgradeFunctions.GetUpgradeFloatAmount(UpgradeType.REUp_ExtendedTime);
            // The amount is added to the current delta, so each call adds it again.
            timeTillDeathDelta += timeValue;
        }
    }
    #endregion
}
