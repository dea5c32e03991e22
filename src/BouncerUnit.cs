/*
 * A barracks unit that can throw molotovs in place of its normal attack and gain attack speed from
 * a second skill. Start copies both skills' tier values from the shared template into local
 * arrays, and each level-4 upgrade raises the points of one skill. Once the molotov skill has a
 * point, DoAction throws whenever the cooldown flag is set and a target exists. It passes
 * per-second damage and a duration to the projectile, and a coroutine clears the flag and later
 * restores it.
 */
using System.Collections;
using UnityEngine;

public class BouncerUnit : BarrackUnit
{
    #region Variables and Declarations
    public GameObject molotovObject;
    /// <summary>
    /// Starts at -1 so the first upgrade increments it to 0 and reads the first array entry.
    /// </summary>
    public int pointsInDrunkenFrenzy = -1;
    private DrunkenFrenzyStats drunkenFrenzyStats;
    private MolotovCoctailsStats molotovCoctailStats;
    private int[] drunkenFrenzyAmount;
    private int[] molotovCoctailDamage;
    private int pointsInMolotovCoctail = 0;
    private float molotovCooldownTime;
    private bool molotovReady = true;
    #endregion

    #region Setup.
    protected override void Start()
    {
        base.Start();
        SetupStats();
    }

    private void SetupStats()
    {
        drunkenFrenzyStats = TemplateHolder.instance.towerSkillsTemplate.drunkenFrenzyStats;
        molotovCoctailStats = TemplateHolder.instance.towerSkillsTemplate.molotovCoctailsStats;
        // Entries 0 and 1 both hold the first tier value, and entries 2 and 3 hold the step
        // between consecutive tiers. With tiers 10, 25 and 40, four upgrades add 10, 10, 15 and
        // 15.
        drunkenFrenzyAmount = new int[4] { drunkenFrenzyStats.attackSpeedIncrease1, drunkenFrenzyStats.attackSpeedIncrease1, drunkenFrenzyStats.attackSpeedIncrease2 - drunkenFrenzyStats.attackSpeedIncrease1, drunkenFrenzyStats.attackSpeedIncrease3 - drunkenFrenzyStats.attackSpeedIncrease2 };
        // Indexed by points in the molotov skill minus one, 0 to 2.
        molotovCoctailDamage = new int[3] { molotovCoctailStats.totalDamage1, molotovCoctailStats.totalDamage2, molotovCoctailStats.totalDamage3 };
        molotovCooldownTime = molotovCoctailStats.cooldownTime;
    }
    #endregion
    #region Upgrading
    public override void UpgradeLvl4Skill(TowerSkillNumber skillNumber)
    {
        switch (skillNumber)
        {
            case TowerSkillNumber.Skill1:
                UpgradeTowerSkill1();
                break;
            case TowerSkillNumber.Skill2:
                UpgradeTowerSkill2();
                break;
            default:
                break;
        }
    }
    protected override void DoIdleAction()
    {
    }
    private void UpgradeTowerSkill1()
    {
        // Capped at 3 so the damage array index stays in range.
        if (pointsInMolotovCoctail < 3)
        {
            pointsInMolotovCoctail++;
            // Both checks run on every molotov upgrade, so bought percentages are applied again
            // each time to the already changed values.
            CheckForStrongerBrew();
            CheckForMolotovMadness();
        }
    }

    private void UpgradeTowerSkill2()
    {
        // Allows increments from -1 up to 3, four upgrades in all, which keeps the index inside
        // the four-entry array.
        if (pointsInDrunkenFrenzy <= 2)
        {
            pointsInDrunkenFrenzy++;
            AddToModifierAttackFrequency(drunkenFrenzyAmount[pointsInDrunkenFrenzy]);
        }

    }
    #endregion

    #region Normal Attack
    protected override void DoAction()
    {
        // A molotov replaces the normal attack for this action only when the skill has a point and
        // the cooldown is over; otherwise the base attack runs.
        if (pointsInMolotovCoctail > 0 && molotovReady)
        {
            if (shootingTarget != null || meleeTarget != null)
            {
                ThrowMolotov();
                return;
            }
        }
        base.DoAction();
    }
    #endregion

    #region Upgrades
    private void CheckForStrongerBrew()
    {
        if (UpgradeFunctions.CheckIfBought(UpgradeType.BKUp_StrongerBrew))
        {
            var amount = UpgradeFunctions.GetUpgradeFloatAmount(UpgradeType.BKUp_StrongerBrew);
            for (int i = 0; i < molotovCoctailDamage.Length; i++)
            {
                // Raises each tier by the bought percentage and rounds it: 100 with an amount of
                // 10 becomes 110, then 121 on the next upgrade.
                molotovCoctailDamage[i] += Mathf.RoundToInt(molotovCoctailDamage[i] / 100f * amount);
            }
        }

    }

    private void CheckForMolotovMadness()
    {
        if (UpgradeFunctions.CheckIfBought(UpgradeType.BKUp_MolotovMadness))
        {
            var amount = UpgradeFunctions.GetUpgradeFloatAmount(UpgradeType.BKUp_MolotovMadness);
            // Cuts the cooldown by a percentage: 10 seconds with an amount of 20 becomes 8.
            molotovCooldownTime -= molotovCooldownTime / 100f * amount;
        }
    }
    #endregion

    #region Molotov Cocktail.
    private void ThrowMolotov()
    {
        var spawnedMolotov = PoolingManager.spawn(molotovObject, transform.position, Quaternion.identity).GetComponent<BouncerMolotov>();
        // If neither the melee branch nor the shooting branch matches the current state, the
        // target stays at the zero vector.
        var target = new Vector3();
        if (meleeTarget != null && state == UnitState.EngagedInMelee)
        {
            target = meleeTarget.transform.position;
        }
        else if (shootingTarget != null && state == UnitState.Shooting)
        {
            target = shootingTarget.transform.position;
        }
        spawnedMolotov.SetReady(target, GetDamagePrSec(), molotovCoctailStats.amountOfSeconds);
        StartCoroutine(MolotovCooldown());
    }

    private IEnumerator MolotovCooldown()
    {
        molotovReady = false;
        var cooldowntime = molotovCooldownTime;
        if (mySave.save.TowerLevel[4] >= 6)
        {
            // A saved level of 6 or more at index 4 shortens this one wait by 15 percent, so 10
            // seconds becomes 8.5. The stored cooldown is not changed.
            cooldowntime = molotovCooldownTime - molotovCooldownTime / 100f * 15f;
        }
        yield return new WaitForSecondsTimeManager(cooldowntime);
        molotovReady = true;
    }

    private int GetDamagePrSec()
    {
        // Spreads the tier's total damage over the burn duration: 100 over 3 seconds gives 33 per
        // second. The index needs at least one point, which DoAction ensures.
        return (int)Mathf.Round((float)molotovCoctailDamage[pointsInMolotovCoctail - 1] / molotovCoctailStats.amountOfSeconds);
    }

    #endregion

}
