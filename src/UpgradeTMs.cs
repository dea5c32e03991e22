/*
 * Defines the Time Manipulator upgrades, each with per-tier data and an Apply that takes any
 * TowerBase without casting. Damage, Range and AttackSpeed forward amountPrTier[tier] to the
 * matching TowerBase modifier method; Slow Chance, Slow Time Increase, Armor Degeneration and Void
 * Storm Range have empty Apply bodies. Tier is a zero-based index below maxTier, which is five for
 * all but Void Storm Range, which has three.
 */
using UnityEngine;
using System;

/// <summary>
/// List of Time Manipulator upgrade.
/// 
/// </summary>
[Serializable]
public class TMUp_Damage : UpgradeWithFloat, TowerUpgrade
{
    public TMUp_Damage()
    {
        maxTier = 5;
        // The array is zero-filled until assigned, so an unset tier applies 0.
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Damage";
        tooltip = "TMUp_Damage";
        type = UpgradeType.TMUp_Damage;
    }
    public void Apply(TowerBase tower, int tier)
    {
        // Example: amountPrTier[1] = 0.2 makes Apply(tower, 1) pass 0.2 to AddToModifierDamage.
        tower.AddToModifierDamage(amountPrTier[tier]);
    }
}
[Serializable]
public class TMUp_Range : UpgradeWithFloat, TowerUpgrade
{
    public TMUp_Range()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Range";
        tooltip = "TMUp_Range";
        type = UpgradeType.TMUp_Range;
    }

    public void Apply(TowerBase tower, int tier)
    {
        tower.AddToModifierRange(amountPrTier[tier]);
    }

}
[Serializable]
public class TMUp_AttackSpeed : UpgradeWithFloat, TowerUpgrade
{
    public TMUp_AttackSpeed()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Attack Speed";
        tooltip = "TMUp_AttackSpeed";
        type = UpgradeType.TMUp_AttackSpeed;
    }
    public void Apply(TowerBase tower, int tier)
    {
        // Attack speed is passed on as an attack frequency modifier, as in the other tower files.
        tower.AddToModifierAttackFrequency(amountPrTier[tier]);
    }

}
[Serializable]
public class TMUp_SlowChance : UpgradeWithFloat, TowerUpgrade
{
    public TMUp_SlowChance()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Slow Chance";
        tooltip = "TMUp_SlowChance";
        type = UpgradeType.TMUp_SlowChance;
    }
    /// <summary>
    /// Empty: the slow chance amount is stored but not applied.
    /// </summary>
    public void Apply(TowerBase tower, int tier)
    {
    }
}
[Serializable]
public class TMUp_SlowTimeIncrease : UpgradeWithFloat, TowerUpgrade
{
    public TMUp_SlowTimeIncrease()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Slow Time Increase";
        tooltip = "TMUp_SlowTimeIncrease";
        type = UpgradeType.TMUp_SlowTimeIncrease;
    }

    public void Apply(TowerBase tower, int tier)
    {
    }



}
[Serializable]
public class TMUp_ArmorDegeneration : UpgradeWithFloat, TowerUpgrade
{
    public TMUp_ArmorDegeneration()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Armor degeneration";
        tooltip = "TMUp_ArmorDegeneration";
        type = UpgradeType.TMUp_ArmorDegeneration;
    }

    public void Apply(TowerBase tower, int tier)
    {
    }


}
[Serializable]
public class TMUp_VoidStormRange : UpgradeWithFloat, TowerUpgrade
{
    public TMUp_VoidStormRange()
    {
        // Three tiers: Apply would index 0 to 2, but does nothing with them.
        maxTier = 3;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Void Storm Range";
        tooltip = "TMUp_VoidStormRange";
        type = UpgradeType.TMUp_VoidStormRange;
    }
    public void Apply(TowerBase tower, int tier)
    {
    }

}
