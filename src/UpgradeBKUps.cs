/*
 * Defines the Barracks Keeper upgrade types as data plus an Apply step. Each constructor fixes
 * maxTier, allocates zero-filled per-tier arrays of exactly that length, and sets the display
 * name, the tooltip key and the UpgradeType value. Apply(tower, tier) reads index tier, so tier is
 * zero-based and must be below maxTier or an IndexOutOfRangeException is thrown. Six of them cast
 * tower to Barracks, so handing them any other TowerBase throws InvalidCastException;
 * DeploymentRange works on any tower, and ExplosiveDesign, StrongerBrew and MolotovMadness change
 * nothing when applied.
 */
using UnityEngine;
using System;
/// <summary>
/// List of Barracks Keepers upgrade.
/// 
/// </summary>
[Serializable]
public class BKUp_Life : UpgradeWithFloat, TowerUpgrade
{
    public BKUp_Life()
    {
        maxTier = 5;
        // Both arrays start as all zeros until values are assigned; with maxTier 5 the valid tiers
        // are 0 to 4.
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Life";
        tooltip = "BKUp_Life";
        type = UpgradeType.BKUp_Life;
    }
    /// <summary>
    /// Increase life of deployed units
    /// </summary>
    public void Apply(TowerBase tower, int tier)
    {
        ((Barracks)tower).UpgradeUnitLife(amountPrTier[tier]);       
    }

}
[Serializable]
public class BKUp_DeploymentRange : UpgradeWithFloat, TowerUpgrade
{
    public BKUp_DeploymentRange()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Deployment Range";
        tooltip = "BKUp_DeploymentRange";
        type = UpgradeType.BKUp_DeploymentRange;

    }
    /// <summary>
    /// Increase range of deployment of units
    /// </summary>
    public void Apply(TowerBase tower, int tier)
    {
        // No cast here: AddToModifierRange is called on the TowerBase itself, so this upgrade is
        // not limited to barracks.
        tower.AddToModifierRange(amountPrTier[tier]);
    }

}
[Serializable]
public class BKUp_QuickRespawn : UpgradeWithFloat, TowerUpgrade
{
    public BKUp_QuickRespawn()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Quick Respawn";
        tooltip = "BKUp_QuickRespawn";
        type = UpgradeType.BKUp_QuickRespawn;

    }
    /// <summary>
    /// A tower that is not a Barracks makes this cast throw InvalidCastException before
    /// ReduceRespawnTime runs.
    /// </summary>
    public void Apply(TowerBase tower, int tier)
    {
        ((Barracks)tower).ReduceRespawnTime(amountPrTier[tier]);
    }

}
[Serializable]
public class BKUp_RegenerationPacks : UpgradeWithFloat, TowerUpgrade
{
    public BKUp_RegenerationPacks()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Unit Regeneration";
        tooltip = "BKUp_RegenerationPacks";
        type = UpgradeType.BKUp_RegenerationPacks;

    }

    public void Apply(TowerBase tower, int tier)
    {
        ((Barracks)tower).RegnenerationPacks(amountPrTier[tier]);
    }

}
[Serializable]
public class BKUp_QuickInjection : UpgradeWithFloat, TowerUpgrade
{
    public BKUp_QuickInjection()
    {
        // Three tiers only: Apply accepts tier 0 to 2, and tier 3 throws IndexOutOfRangeException
        // even though most sibling upgrades allow it.
        maxTier = 3;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Regeneration start time";
        tooltip = "BKUp_QuickInjection";
        type = UpgradeType.BKUp_QuickInjection;

    }

    public void Apply(TowerBase tower,int tier)
    {
        ((Barracks)tower).QuickInjection(amountPrTier[tier]);
    }

}
[Serializable]
public class BKUp_AttackSpeed : UpgradeWithFloat, TowerUpgrade
{
    public BKUp_AttackSpeed()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Attack Speed";
        tooltip = "BKUp_AttackSpeed";
        type = UpgradeType.BKUp_AttackSpeed;

    }
    public void Apply(TowerBase tower, int tier)
    {
        ((Barracks)tower).AttackSpeedUpgrade(amountPrTier[tier]);
    }

}
[Serializable]
public class BKUp_AutomaticScavanger : UpgradeWithInt, TowerUpgrade
{
    public BKUp_AutomaticScavanger()
    {
        maxTier = 3;
        // Integer amounts come from UpgradeWithInt, so AutomaticScavanger receives an int rather
        // than a float.
        amountPrTier = new int[maxTier];
        pricePrTier = new int[maxTier];
        name = "Scavengin Improved by";
        tooltip = "BKUp_AutomaticScavanger";
        type = UpgradeType.BKUp_AutomaticScavenger;

    }

    public void Apply(TowerBase tower, int tier)
    {
        ((Barracks)tower).AutomaticScavanger(amountPrTier[tier]);
    }

}
[Serializable]
public class BKUp_ExplosiveDesign : UpgradeBase, TowerUpgrade
{
    public float[] damageIncrease;
    public float []lifeDecrease;
    // Drawn and edited by ExplosiveDesignEditor; nothing in play reads them.
    public int[] maxCountPrTier;
    public float[] resetTimePrTier;
    public float[] damagePrTier;
    public float[] dotDamagePrTier;
    public int[] dotAmountPrTier;

    /// <summary>
    /// Every per-tier array, including the price array, gets length maxTier, so one tier index
    /// addresses the same row in all of them.
    /// </summary>
    public BKUp_ExplosiveDesign()
    {
        maxTier = 5;
        damageIncrease = new float[maxTier];
        lifeDecrease = new float[maxTier];
        maxCountPrTier = new int[maxTier];
        resetTimePrTier = new float[maxTier];
        damagePrTier = new float[maxTier];
        dotDamagePrTier = new float[maxTier];
        dotAmountPrTier = new int[maxTier];
        pricePrTier = new int[maxTier];
        name = "Increased Damage";
        tooltip = "BKUp_ExplosiveDesign";
        type = UpgradeType.BKUp_ExplosiveDesign;
    }

  
    /// <summary>
    /// Applying leaves the tower untouched; of this class's arrays, only damageIncrease and
    /// lifeDecrease are read here, in GetTooltip.
    /// </summary>
    public void Apply(TowerBase tower, int tier)
    {
       //No Changes In Upgrade
    }
    /// <summary>
    /// Fills the placeholder %1 of the localized tooltip with the damage increase and %2 with the
    /// life decrease for the given tier.
    /// </summary>
    public override string GetTooltip(int tier)
    {
        // The localized text is looked up under "Tooltip." plus the key, giving
        // "Tooltip.BKUp_ExplosiveDesign"; a tier outside 0 to 4 throws before any replacing.
        string result = SmartLocalization.LanguageManager.Instance.GetTextValue("Tooltip." + tooltip).Replace("%1", damageIncrease[tier].ToString());
        // Example: with damageIncrease[1] = 20 and lifeDecrease[1] = 5, "+%1 damage, -%2 life"
        // becomes "+20 damage, -5 life"; text without the placeholders comes back unchanged.
        return result.Replace("%2",lifeDecrease[tier].ToString());
    }

}
[Serializable]
public class BKUp_StrongerBrew : UpgradeWithFloat, TowerUpgrade
{
    public BKUp_StrongerBrew()
    {
        maxTier = 5;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Molotov Damage";
        tooltip = "BKUp_StrongerBrew";
        type = UpgradeType.BKUp_StrongerBrew;
    }

    /// <summary>
    /// Stores tier data, but applying it has no effect on the tower.
    /// </summary>
    public void Apply(TowerBase tower, int tier)
    {
        //No Changes In Upgrade
    }

}
[Serializable]
public class BKUp_MolotovMadness : UpgradeWithFloat, TowerUpgrade
{
    public BKUp_MolotovMadness()
    {
        // Three tiers, so only tier indexes 0 to 2 are valid.
        maxTier = 3;
        amountPrTier = new float[maxTier];
        pricePrTier = new int[maxTier];
        name = "Molotov Cooldown Decrease";
        tooltip = "BKUp_MolotovMadness";
        type = UpgradeType.BKUp_MolotovMadness;

    }

    public void Apply(TowerBase tower, int tier)
    {
        //No Changes In Upgrade
    }

}
