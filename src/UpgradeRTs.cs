/*
 * Defines the RocketTower upgrades, each with per-tier data and an Apply that takes any TowerBase
 * without a cast. Only Damage and Range act: Apply forwards amountPrTier[tier] to
 * AddToModifierDamage or AddToModifierRange, so tier must be a zero-based index below maxTier. The
 * other seven keep their data, but their Apply bodies are empty. Pirate Deal has three tiers,
 * Hellfire Missile Storm uses int amounts, and the rest use five float tiers.
 */
using UnityEngine;

using System;

/// <summary>
/// List of RocketTower upgrade.
/// 
/// </summary>

[Serializable]
public class RTUp_Damage : UpgradeWithFloat, TowerUpgrade
{
    public RTUp_Damage()
    {
        maxTier = 5;
        // The amount and price arrays share the tier index and start zero-filled.
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Damage";
        tooltip = "RTUp_Damage";
        type = UpgradeType.RTUp_Damage;
    }
    public void Apply(TowerBase tower, int tier)
    {
        // Example: Apply(tower, 0) passes amountPrTier[0], the first tier's value, while
        // Apply(tower, 5) throws IndexOutOfRangeException.
        tower.AddToModifierDamage(amountPrTier[tier]);
    }

}
[Serializable]
public class RTUp_Range : UpgradeWithFloat, TowerUpgrade
{
    public RTUp_Range()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Range";
        tooltip = "RTUp_Range";
        type = UpgradeType.RTUp_Range;
    }

    public void Apply(TowerBase tower, int tier)
    {
        // Range goes through the same TowerBase modifier call as the barracks deployment range
        // upgrade.
        tower.AddToModifierRange(amountPrTier[tier]);
    }

}
[Serializable]
public class RTUp_StunChance : UpgradeWithFloat, TowerUpgrade
{
    public RTUp_StunChance()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Stun Chance";
        tooltip = "RTUp_StunChance";
        type = UpgradeType.RTUp_StunChance;
    }

    /// <summary>
    /// Empty: applying this upgrade leaves the tower as it was.
    /// </summary>
    public void Apply(TowerBase tower, int tier)
    {
    }

}
[Serializable]
public class RTUp_StunVulnerability : UpgradeWithFloat, TowerUpgrade
{
    public RTUp_StunVulnerability()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Stun Vulnerability";
        tooltip = "RTUp_StunVulnerability";
        type = UpgradeType.RTUp_StunVulnerability;
    }

    public void Apply(TowerBase tower, int tier)
    {
    }
}
[Serializable]
public class RTUp_PirateDeal : UpgradeWithFloat, TowerUpgrade
{
    public RTUp_PirateDeal()
    {
        // Three tiers, so only indexes 0 to 2 exist in both arrays.
        maxTier = 3;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Pirate Deal";
        tooltip = "RTUp_PirateDeal";
        type = UpgradeType.RTUp_PirateDeal;
    }
    public void Apply(TowerBase tower, int tier)
    {
    }

}
[Serializable]
public class RTUp_HellfireMissileStorm : UpgradeWithInt, TowerUpgrade
{
    public RTUp_HellfireMissileStorm()
    {
        maxTier = 5;
        // Integer amounts come from UpgradeWithInt instead of floats.
        amountPrTier = new int[maxTier];
        pricePrTier = new int[maxTier];
        name = "Hellfire Missile Storm";
        tooltip = "RTUp_HellfireMissileStorm";
        type = UpgradeType.RTUp_HellfireMissiles;
    }

    public void Apply(TowerBase tower, int tier)
    {
    }


}
[Serializable]
public class RTUp_JudgementDay : UpgradeWithFloat, TowerUpgrade
{
    public RTUp_JudgementDay()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Judgement day";
        tooltip = "RTUp_JudgementDay";
        type = UpgradeType.RTUp_JudgementDay;
    }

    /// <summary>
    /// Empty like the other effect upgrades here; the amounts are stored but not applied.
    /// </summary>
    public void Apply(TowerBase tower, int tier)
    {
    }


}
[Serializable]
public class RTUp_PlasmaAgony : UpgradeWithFloat, TowerUpgrade
{
    public RTUp_PlasmaAgony()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Plasma Agony";
        tooltip = "RTUp_PlasmaAgony";
        type = UpgradeType.RTUp_PlasmaAgony;
    }

    public void Apply(TowerBase tower, int tier)
    {
    }


}
[Serializable]
public class RTUp_PlasmaExplosion : UpgradeWithFloat, TowerUpgrade
{
    public RTUp_PlasmaExplosion()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Plasma Explosion";
        tooltip = "RTUp_PlasmaExplosion";
        type = UpgradeType.RTUp_PlasmaExlosion;
    }

    public void Apply(TowerBase tower, int tier)
    {
    }
}
