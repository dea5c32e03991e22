/*
 * Static glue between the upgrade templates, the saved player profile and the upgrade menu. Tier
 * reads and writes go through the profile via UpgradeEnumExtensions, per-tier data comes from
 * UpgradeTemplateHolder, and affordability subtracts the menu's pending spend from the profile
 * currency. Saved tiers are counts from 0 to 5, while template arrays are indexed from 0, so most
 * methods convert between the two.
 */
using System;
using UnityEngine;

public static class UpgradeFunctions
{
    public static int GetUpgradeTier(UpgradeType type)
    {
        // Returns the saved count: 0 when nothing is bought, 3 when three tiers are owned.
        return GameGlobals.PlayerProfile.uniqueGameData.upgrades.GetTierForUpgrade(UpgradeEnumExtensions.ToUpgrade(type)).ToInt32();
    }

    public static int GetUpgradeTierZeroIndexed(UpgradeType type)
    {
        // Converts the count to an array index, so an unbought upgrade yields -1.
        return GetUpgradeTier(type) - 1;
    }

    public static UpgradeBase GetUpgradeBase(UpgradeType type)
    {
        return UpgradeTemplateHolder.instance.GetUpgrade(type);
    }

    public static float GetUpgradeFloatAmount(UpgradeType type)
    {
		// The cast throws InvalidCastException if the template is not an UpgradeWithFloat. Callers
		// need a bought upgrade: a saved tier of 3 reads amountPrTier[2], while an unbought one
		// would index -1 and throw.
		UpgradeWithFloat upgrade = ((UpgradeWithFloat)GetUpgradeBase(type));
		int tier = GetUpgradeTierZeroIndexed(type);
		return upgrade.amountPrTier[tier];
    }

    public static int GetUpgradeIntAmount(UpgradeType type)
    {
		UpgradeWithInt upgrade = ((UpgradeWithInt)GetUpgradeBase(type));
		int tier = GetUpgradeTierZeroIndexed(type);
        return upgrade.amountPrTier[tier];
    }

    public static bool CheckIfBought(UpgradeType type)
    {
        int lvlIndex = GetUpgradeTier(type);

        if (lvlIndex > 0)
            return true;

        return false;
    }

    public static int GetPriceForUpgrade(UpgradeType type, int tier)
    {
        UpgradeBase upgrade = GetUpgradeBase(type);
        return upgrade.GetUpgradePrice(tier);
    }

    public static bool CanBuyUpgrade(UpgradeType type, int tier)
    {
        UpgradeBase upgrade = GetUpgradeBase(type);

        // Here tier is the zero-based index of the tier to buy, so with maxTier 5 only 0 to 4
        // pass.
        if (tier >= upgrade.maxTier)
            return false;

        int price = GetPriceForUpgrade(type, tier);

        // Available credit is the profile currency minus what the menu has already committed.
        // Example: 500 held and 300 committed leave 200, so a price of 250 fails the check.
        int currency = Convert.ToInt32(GameGlobals.PlayerProfile.uniqueGameData.StandardCurrency) - UpgradeMenu.Instance.CreditSpendSoFar;
        if (price <= currency)
            return true;
        return false;

    }
    public static void SaveTierForUpgrade(UpgradeType type, int tier)
    {
        // tier is a count here, one above the highest owned index; UpgradeButton passes points
        // plus unlockedPoints.
        GameGlobals.PlayerProfile.uniqueGameData.upgrades.SetTierForUpgrade(type.ToUpgrade(), tier.ToTier());
    }

    public static bool CanUnlockButton(UpgradeButton button)
    {
        // Compares the campaign's total stars with the button's requirement; an equal count is
        // enough to unlock.
        if(Convert.ToInt32(GameGlobals.PlayerProfile.uniqueGameData.campaignProgress.TotalStarCount) >= button.starsRequiredToUnlock)
        {
            return true;
        }

        return false;
    }

    public static void ApplyTowerUpgrade(UpgradeType type, TowerBase tower)
    {
        UpgradeBase upgradeBase = GetUpgradeBase(type);
        // The index is computed even when nothing is bought, but it is only passed on after
        // CheckIfBought confirms a saved tier of at least 1, so Apply never receives -1. The cast
        // requires the template to implement TowerUpgrade.
        int tier = GetUpgradeTierZeroIndexed(type);

        if (CheckIfBought(type))
            ((TowerUpgrade)upgradeBase).Apply(tower, tier);
    }

    //---------------------------------------------UI---------------------------------------------//
    public static void SetupUpgradeTooltip(UpgradeMenuTooltip tooltip, UpgradeType type)
    {
        UpgradeBase upgrade = GetUpgradeBase(type);

        tooltip.tooltipName.text = upgrade.name;
        // Uses the raw tooltip key without localization or value substitution, unlike GetTooltip.
        tooltip.tooltip.text = upgrade.tooltip;
    }

    public static string GetParsedTooltip(string tooltip, string value)
    {
        // Looks the text up under "Tooltip." plus the key, so the key TMUp_DeepIgnition reads the
        // entry Tooltip.TMUp_DeepIgnition.
        string tooltipBase = "Tooltip." + tooltip;
        string t = SmartLocalization.LanguageManager.Instance.GetTextValue(tooltipBase);
        string processedValue = "<color=#00FF0CFF>" + value + "</color>";
        // Every % in the localized text becomes the value wrapped in a rich-text color tag; text
        // without % comes back unchanged.
        t = t.Replace("%", processedValue);
        return t;
    }

    public static UpgradeType[] GetUpgradeTypesPrGroup(UpgradeGroupType group)
    {
        // A group without a case, if there is one, leaves this null, so callers must check. Each
        // array keeps its upgrades in the order they are listed.
        UpgradeType[] list = null;

        switch (group)
        {
            case UpgradeGroupType.GunTower:
                list = new UpgradeType[] {
                    UpgradeType.GTUp_Damage,
                    UpgradeType.GTUp_Range,
                    UpgradeType.GTUp_PirateDeal,
                    UpgradeType.GTUp_CritChance,
                    UpgradeType.GTUp_CritDamage,
                    UpgradeType.GTUp_AttackSpeed,
                    UpgradeType.GTUp_MassascreMadness,
                    UpgradeType.GTUp_ImprovedPowerCoils,
                    UpgradeType.GTUp_GaussTermination
                };
                break;

            case UpgradeGroupType.RocketTower:

                list = new UpgradeType[] {
                    UpgradeType.RTUp_Damage,
                    UpgradeType.RTUp_Range,
                    UpgradeType.RTUp_StunChance,
                    UpgradeType.RTUp_StunVulnerability,
                    UpgradeType.RTUp_PirateDeal,
                    UpgradeType.RTUp_HellfireMissiles,
                    UpgradeType.RTUp_JudgementDay,
                    UpgradeType.RTUp_PlasmaAgony,
                    UpgradeType.RTUp_PlasmaExlosion
                };
                break;

            case UpgradeGroupType.Technomancer:

                list = new UpgradeType[] {
                    UpgradeType.TMUp_Damage,
                    UpgradeType.TMUp_Range,
                    UpgradeType.TMUp_AttackSpeed,
                    UpgradeType.TMUp_SlowChance,
                    UpgradeType.TMUp_SlowTimeIncrease,
                    UpgradeType.TMUp_ArmorDegeneration,
                    UpgradeType.TMUp_VoidStormRange,
					UpgradeType.TMUp_VoidBeamDamage,
					UpgradeType.TMUp_CoreCremation,
					UpgradeType.TMUp_DeepIgnition,
				};
                break;

            case UpgradeGroupType.Barracks:

                list = new UpgradeType[] {
                    UpgradeType.BKUp_Life,
                    UpgradeType.BKUp_DeploymentRange,
                    UpgradeType.BKUp_QuickRespawn,
                    UpgradeType.BKUp_RegenerationPacks,
                    UpgradeType.BKUp_QuickInjection,
                    UpgradeType.BKUp_AttackSpeed,
                    UpgradeType.BKUp_AutomaticScavenger,
                    UpgradeType.BKUp_ExplosiveDesign,
                    UpgradeType.BKUp_StrongerBrew,
                };
                break;

            case UpgradeGroupType.GamePlay:

                list = new UpgradeType[]{
                    UpgradeType.GPUp_EnergyHoarders,
                    UpgradeType.GPUp_EnergyThieves,
                    UpgradeType.GPUp_BountyHunters,
                    UpgradeType.GPUp_TimeStormDuration,
                    UpgradeType.GPUp_TimeStormForce,
                    UpgradeType.GPUp_MegaBombCooldown,
                    UpgradeType.GPUp_MegaBombEnergyChain
                };
                break;

            case UpgradeGroupType.Reinforcements:
                list = new UpgradeType[] {
                    UpgradeType.REUp_Life,
                    UpgradeType.REUp_FastRecall,
                    UpgradeType.REUp_ThirdUnit,
                    UpgradeType.REUp_Damage,
                    UpgradeType.REUp_Armor,
                    UpgradeType.REUp_ExtendedTime,
                    UpgradeType.REUp_FourthUnit
                };

                break;
            
            case UpgradeGroupType.Laser:
                list = new UpgradeType[] {
                    UpgradeType.LAUp_Damage,
                    UpgradeType.LAUp_ImprovedEmitters,
                    UpgradeType.LAUp_ImprovedCoolingSystems,
                    UpgradeType.LAUp_OverCharged,
                    UpgradeType.LAUp_OverPowered,
                    UpgradeType.LAUp_DevestatorTargettingSystem
                };

                break;
        }

        return list;
    }
}
