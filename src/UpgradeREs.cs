/*
 * Defines the ResearchLab upgrades as data only, with no TowerUpgrade and no Apply. Five of them
 * carry five zero-filled float amounts plus prices; Third Unit and Fourth Unit derive from
 * UpgradeBase, have one tier and hold only a price.
 */
using UnityEngine;
using System;

/// <summary>
/// List of ResearchLab upgrade.
/// 
/// </summary>

[Serializable]
public class REUp_Life : UpgradeWithFloat
{
    public REUp_Life()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        // amountPrTier and pricePrTier are parallel: index i is tier i, from 0 to 4.
        pricePrTier = new int[maxTier];
        name = "Life Increase";
        tooltip = "REUp_Life";
        type = UpgradeType.REUp_Life;
    }
}
[Serializable]
public class REUp_FastRecall : UpgradeWithFloat
{
    public REUp_FastRecall()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Reduced spawn time";
        tooltip = "REUp_FastRecall";
        type = UpgradeType.REUp_FastRecall;

    }

}
[Serializable]
public class REUp_ThirdUnit : UpgradeBase
{
    /// <summary>
    /// A one-off purchase: maxTier 1 gives pricePrTier a single entry at index 0, and there is no
    /// amount array.
    /// </summary>
    public REUp_ThirdUnit()
    {
        maxTier = 1;
        pricePrTier = new int[maxTier];
        name = "Third Unit";
        tooltip = "REUp_ThirdUnit";
        type = UpgradeType.REUp_ThirdUnit;

    }

}
[Serializable]
public class REUp_Damage : UpgradeWithFloat
{
    public REUp_Damage()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Damage";
        tooltip = "REUp_Damage";
        type = UpgradeType.REUp_Damage;

    }

}
[Serializable]
public class REUp_Armor : UpgradeWithFloat
{
    public REUp_Armor()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Armor";
        tooltip = "REUp_Armor";
        type = UpgradeType.REUp_Armor;

    }

}
[Serializable]
public class REUp_ExtendedTime : UpgradeWithFloat
{
    public REUp_ExtendedTime()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Increased deployment";
        tooltip = "REUp_ExtendedTime";
        type = UpgradeType.REUp_ExtendedTime;

    }

}
[Serializable]
public class REUp_FourthUnit : UpgradeBase
{
    /// <summary>
    /// Same one-tier, price-only shape as the third-unit upgrade.
    /// </summary>
    public REUp_FourthUnit()
    {
        maxTier = 1;
        pricePrTier = new int[maxTier];
        name = "Fourth unit";
        tooltip = "REUp_FourthUnit";
        type = UpgradeType.REUp_FourthUnit;

    }

}
