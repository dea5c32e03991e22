/*
 * Defines three Technomancer upgrades as plain serializable data. Each constructor fixes five
 * tiers, allocates per-tier amount and price arrays, and sets a display name, a tooltip key and
 * the UpgradeType that links the upgrade to its saved profile tier.
 */
using System;
using UnityEngine;

#region DAMAGE
[Serializable]
public class TMUp_VoidBeamDamage : UpgradeWithFloat, TowerUpgrade
{
    public TMUp_VoidBeamDamage()
    {
        // maxTier has to be set before the arrays because both are sized from it, which makes tier
        // indices 0 to 4 valid.
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Void Beam Damage";
        tooltip = "TMUp_VoidBeamDamage";
        type = UpgradeType.TMUp_VoidBeamDamage;
    }
    public void Apply(TowerBase tower, int tier)
    {
    }
}
#endregion

#region SPEED
#endregion

#region RANGE
#endregion


#region OTHER
[Serializable]
public class TMUp_CoreCremation : UpgradeWithInt, TowerUpgrade
{
    public TMUp_CoreCremation()
    {
        maxTier = 5;
        amountPrTier = new int[maxTier];
        pricePrTier = new int[maxTier];
        name = "Core Cremation";
        tooltip = "TMUp_CoreCremation";
        type = UpgradeType.TMUp_CoreCremation;
    }
    public void Apply(TowerBase tower, int tier)
    {
    }
}

[Serializable]
public class TMUp_DeepIgnition : UpgradeWithFloat, TowerUpgrade
{
    public TMUp_DeepIgnition()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Deep Ignition";
        tooltip = "TMUp_DeepIgnition";
        type = UpgradeType.TMUp_DeepIgnition;
    }
    public void Apply(TowerBase tower, int tier)
    {
    }
}
#endregion
