/*
 * Defines the LaserArray upgrades as data only: none implements TowerUpgrade, so there is no Apply
 * here and nothing in this file changes a tower. Most use five float tiers; Improved Emitters uses
 * three integer tiers, and Devestator Targetting System is a single purchasable tier with a price
 * but no amount.
 */
using UnityEngine;
using System;
/// <summary>
/// List of LaserArray upgrade.
/// 
/// </summary>
[Serializable]
public class LAUp_damage : UpgradeWithFloat
{
    public LAUp_damage()
    {
        // Five tiers: amountPrTier and pricePrTier both get length 5 and start at zero.
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Damage";
        tooltip = "LAUp_Damage";
        type = UpgradeType.LAUp_Damage;
    }
}
[Serializable]
public class LAUp_EffectArea : UpgradeWithFloat
{
    public LAUp_EffectArea()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Effect Area";
        tooltip = "LAUp_EffectArea";
        type = UpgradeType.LAUp_EffectArea;
    }

}
[Serializable]
public class LAUp_ImprovedEmitters : UpgradeWithInt
{
    public LAUp_ImprovedEmitters()
    {
        // Three tiers with int amounts, so valid indexes are 0 to 2.
        maxTier = 3;
        amountPrTier = new int[maxTier];
        pricePrTier = new int[maxTier];
        name = "Improved Emitters";
        tooltip = "LAUp_ImprovedEmitters";
        type = UpgradeType.LAUp_ImprovedEmitters;
    }

}
[Serializable]
public class LAUp_ImprovedCoolingSystem : UpgradeWithFloat
{
    public LAUp_ImprovedCoolingSystem()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Improved Cooling System";
        tooltip = "LAUp_ImprovedCoolingSystem";
        type = UpgradeType.LAUp_ImprovedCoolingSystems;
    }

}
[Serializable]
public class LAUp_OverCharge : UpgradeWithFloat
{
    public LAUp_OverCharge()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Overcharged";
        tooltip = "LAUp_OverCharge";
        type = UpgradeType.LAUp_OverCharged;
    }

}
[Serializable]
public class LAUp_Overpowered : UpgradeWithFloat
{
    public LAUp_Overpowered()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Overpowered";
        tooltip = "LAUp_Overpowered";
        type = UpgradeType.LAUp_OverPowered;
    }

}
[Serializable]
public class LAUp_DevestatorTargettingSystem : UpgradeBase
{
    /// <summary>
    /// Derives from UpgradeBase directly, so it has no amountPrTier at all, only a price.
    /// </summary>
    public LAUp_DevestatorTargettingSystem()
    {
        // One tier: pricePrTier holds a single price at index 0.
        maxTier = 1;
        pricePrTier = new int[maxTier];
        name = "Devestator Targetting System";
        tooltip = "LAUp_DevestatorTargettingSystem";
        type = UpgradeType.LAUp_DevestatorTargettingSystem;
    }

}
