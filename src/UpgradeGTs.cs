/*
 * Defines the Gun Tower upgrades, each pairing per-tier data with an Apply that acts on a
 * TowerBase without casting it. Apply reads amountPrTier[tier], so tier is a zero-based index
 * below maxTier, and forwards that value to one TowerBase method: damage, range and attack
 * frequency go to AddToModifier methods, and crit chance and crit damage go to AddToEffective
 * methods. The other five upgrades keep their data, but their Apply does nothing. Arrays are
 * created zero-filled at the tier count.
 */
using UnityEngine;
using System;
/// <summary>
/// List of Gun Tower upgrade.
/// 
/// </summary>
[Serializable]
public class GTUp_Damage : UpgradeWithFloat, TowerUpgrade
{
    public GTUp_Damage()
    {
        maxTier = 5;
        // Amounts and prices are parallel arrays; tier 2 means amountPrTier[2] and pricePrTier[2].
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Guntower Damage";
        tooltip = "GTUp_Damage";
        type = UpgradeType.GTUp_Damage;
    }
    public void Apply(TowerBase tower, int tier)
    {
        // Example: with amountPrTier = {5, 10, 15, 20, 25}, Apply(tower, 3) passes 20 to
        // AddToModifierDamage.
        tower.AddToModifierDamage(amountPrTier[tier]);
    }

}
[Serializable]
public class GTUp_Range : UpgradeWithFloat, TowerUpgrade
{
    public GTUp_Range()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Guntower Range";
        tooltip = "GTUp_Range";
        type = UpgradeType.GTUp_Range;
    }

    public void Apply(TowerBase tower, int tier)
    {
        tower.AddToModifierRange(amountPrTier[tier]);
    }


}
[Serializable]
public class GTUp_PirateDeal : UpgradeWithFloat, TowerUpgrade
{
    public int[] pirateDiscountPrTier;
    public GTUp_PirateDeal()
    {
        // Three tiers, so Apply may be called only with tier 0, 1 or 2.
        maxTier = 3;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Guntower Pirate Deal";
        tooltip = "GTUp_PirateDeal";
        type = UpgradeType.GTUp_PirateDeal;

    }

    public void Apply(TowerBase tower, int tier)
    {
    }

}
[Serializable]
public class GTUp_CritChance : UpgradeWithFloat, TowerUpgrade
{
    public int[] critChancePrTier;
    public GTUp_CritChance()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Guntower Crit Hit Change";
        tooltip = "GTUp_CritChance";
        type = UpgradeType.GTUp_CritChance;
    }

    public void Apply(TowerBase tower, int tier)
    {
        // Passes the tier's float amount to the effective crit chance.
        tower.AddToEffectiveCritChance(amountPrTier[tier]);
    }
}
[Serializable]
public class GTUp_CritDamage : UpgradeWithInt, TowerUpgrade
{
    public GTUp_CritDamage()
    {
        maxTier = 5;
        // Integer amounts come from UpgradeWithInt, so crit damage receives a whole number per
        // tier.
        amountPrTier = new int[maxTier];
        pricePrTier = new int[maxTier];
        name = "Guntower Crit Damage";
        tooltip = "GTUp_CritDamage";
        type = UpgradeType.GTUp_CritDamage;

    }

    public void Apply(TowerBase tower, int tier)
    {
        tower.AddToEffectiveCritDamage(amountPrTier[tier]);
    }


}
[Serializable]
public class GTUp_AttackSpeed : UpgradeWithFloat, TowerUpgrade
{
    public GTUp_AttackSpeed()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Guntower Attack Speed";
        tooltip = "GTUp_AttackSpeed";
        type = UpgradeType.GTUp_AttackSpeed;
    }


    public void Apply(TowerBase tower, int tier)
    {
        // Attack speed is handed over as a change to attack frequency.
        tower.AddToModifierAttackFrequency(amountPrTier[tier]);
    }

}
[Serializable]
public class GTUp_MoreMassacre : UpgradeWithFloat, TowerUpgrade
{
    public GTUp_MoreMassacre()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "More Massacre";
        type = UpgradeType.GTUp_MoreMassacre;
        tooltip = "GTUp_MoreMassacre";
    }
    /// <summary>
    /// Empty: buying this tier changes nothing on the tower through Apply.
    /// </summary>
    public void Apply(TowerBase tower, int tier)
    {
    }

}
[Serializable]
public class GTUp_MassacreMadness : UpgradeWithFloat, TowerUpgrade
{
    public GTUp_MassacreMadness()
    {
        // Three tiers, so valid indexes are 0 to 2.
        maxTier = 3;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Massacre Madness";
        tooltip = "GTUp_MassacreMadness";
        type = UpgradeType.GTUp_MassascreMadness;
    }
    public void Apply(TowerBase tower, int tier)
    {
    }

}
[Serializable]
public class GTUp_ImprovedPowerCoils : UpgradeWithFloat, TowerUpgrade
{
    public GTUp_ImprovedPowerCoils()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Improved Power Coils";
        tooltip = "GTUp_ImprovedPowerCoils";
        type = UpgradeType.GTUp_ImprovedPowerCoils;
    }
    public void Apply(TowerBase tower, int tier)
    {
     //No effect
    }

}
[Serializable]
public class GTUp_GaussTermination : UpgradeWithFloat, TowerUpgrade
{
    public GTUp_GaussTermination()
    {
        // Three tiers, so valid indexes are 0 to 2.
        maxTier = 3;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Gauss Termination";
        tooltip = "GTUp_GaussTermination";
        type = UpgradeType.GTUp_GaussTermination;
    }
    public void Apply(TowerBase tower, int tier)
    {
     //No effect
    }

}
