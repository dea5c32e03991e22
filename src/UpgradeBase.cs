/*
 * Holds the per-tier data shared by all upgrades: price and amount arrays indexed by a zero-based
 * tier, and a tooltip key that the two subclasses expand with that tier's amount.
 */
using System;

[Serializable]
public abstract class UpgradeBase
{
    public int maxTier;
    public string name;
    public UpgradeType type;
    public int[] pricePrTier;
    public bool bought;
    public string tooltip;

    /// <summary>
    /// tier is a zero-based index, so it must lie between 0 and maxTier - 1 or the array access
    /// throws.
    /// </summary>
    public int GetUpgradePrice(int tier)
    {
        return pricePrTier[tier];
    }

    public virtual string GetTooltip(int tier)
    {
        return tooltip;
    }
}

public class UpgradeWithFloat : UpgradeBase
{
    public float[] amountPrTier;
    
    public override string GetTooltip(int tier)
    {
        return UpgradeFunctions.GetParsedTooltip(tooltip,amountPrTier[tier].ToString());
    }
}

public class UpgradeWithInt : UpgradeBase
{
    public int[] amountPrTier;
    public override string GetTooltip(int tier)
    {
        return UpgradeFunctions.GetParsedTooltip(tooltip, amountPrTier[tier].ToString());
    }
}
