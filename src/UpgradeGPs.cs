/*
 * Defines the General Powers upgrades as pure data: none implements TowerUpgrade or has an Apply
 * method, so nothing here changes a tower. Every constructor uses five tiers, allocating
 * zero-filled float amounts and int prices of that length, and records a display name, a tooltip
 * key and its UpgradeType.
 */
using UnityEngine;
using System;
/// <summary>
/// List of General Powers upgrade.
/// 
/// </summary>
/// 
[Serializable]
public class GPUp_EnergyHoarders : UpgradeWithFloat
{
    public GPUp_EnergyHoarders()
    {
        maxTier = 5;
        // Index i of amountPrTier and pricePrTier describes the same tier, with i running from 0
        // to 4.
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Energy Hoarders";
        tooltip = "GPUp_EnergyHoarders";
        type = UpgradeType.GPUp_EnergyHoarders;
    }

}
[Serializable]
public class GPUp_EnergyThieves : UpgradeWithFloat
{
    public GPUp_EnergyThieves()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Energy Thieves";
        tooltip = "GPUp_EnergyThieves";
        type = UpgradeType.GPUp_EnergyThieves;
    }

}
[Serializable]
public class GPUp_BountyHunters : UpgradeWithFloat
{
    public GPUp_BountyHunters()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Bounty Hunters";
        tooltip = "GPUp_BountyHunters";
        type = UpgradeType.GPUp_BountyHunters;
    }

}
[Serializable]
public class GPUp_TimeStormDuration : UpgradeWithFloat
{
    public GPUp_TimeStormDuration()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Stop time increase";
        tooltip = "GPUp_TimeStormDuration";
        // The display name and the tooltip key differ; the key matches the class name, not the
        // text shown.
        type = UpgradeType.GPUp_TimeStormDuration;
    }

}
[Serializable]
public class GPUp_TimeStormForce : UpgradeWithFloat
{
    public GPUp_TimeStormForce()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Time storm Slow increase";
        tooltip = "GPUp_TimeStormForce";
        type = UpgradeType.GPUp_TimeStormForce;
    }

}
[Serializable]
public class GPUp_MegaBombCooldown : UpgradeWithFloat
{
    public GPUp_MegaBombCooldown()
    {
        // Like every class in this file, this uses five tiers; a sixth tier index would fall
        // outside both arrays.
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Megabomb Cooldown reduction";
        tooltip = "GPUp_MegaBombCooldown";
        type = UpgradeType.GPUp_MegaBombCooldown;
    }

}
[Serializable]
public class GPUp_MegaBombEnergyChain : UpgradeWithFloat
{
    public GPUp_MegaBombEnergyChain()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Megabomb energy gain";
        tooltip = "GPUp_MegaBombEnergyChain";
        type = UpgradeType.GPUp_MegaBombEnergyChain;
    }

}
