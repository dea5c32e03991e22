/*
 * Translates the game's UpgradeType values and integer tiers into the enums stored in the player
 * profile, and back again. Each conversion is a plain switch whose default throws
 * ArgumentOutOfRangeException, so a value without a case fails at once instead of mapping
 * silently. UpgradeFunctions goes through these methods for every profile read and write.
 */
using System;

public static class UpgradeEnumExtensions
{
    /// <summary>
    /// Maps each upgrade kind to its profile slot, one case per kind. The prefix picks the family:
    /// GTUp goes to GunTower, RTUp to RocketTower, BKUp to Barracks, TMUp to Technomancer, GPUp to
    /// Gameplay, REUp to Reinforcements and LAUp to Bombardment. The rest of the name carries over
    /// unchanged except in the gameplay cases noted below.
    /// </summary>
    public static PlayerProfileData.UniqueGameData.Upgrades.Upgrade ToUpgrade(this UpgradeType upgradeType)
    {
        switch (upgradeType)
        {
            // Every return value in this switch is distinct, so no two upgrade kinds share a saved
            // tier. A new UpgradeType needs its own case and profile value here, or reading or
            // saving its tier throws.
            case UpgradeType.GTUp_Damage:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.GunTower_Damage;

            case UpgradeType.GTUp_Range:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.GunTower_Range;

            case UpgradeType.GTUp_PirateDeal:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.GunTower_PirateDeal;

            case UpgradeType.GTUp_CritChance:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.GunTower_CritChance;

            case UpgradeType.GTUp_CritDamage:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.GunTower_CritDamage;

            case UpgradeType.GTUp_AttackSpeed:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.GunTower_AttackSpeed;

            case UpgradeType.GTUp_MoreMassacre:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.GunTower_MoreMassacre;

            case UpgradeType.GTUp_MassascreMadness:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.GunTower_MassascreMadness;

            case UpgradeType.GTUp_ImprovedPowerCoils:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.GunTower_ImprovedPowerCoils;

            case UpgradeType.GTUp_GaussTermination:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.GunTower_GaussTermination;

            case UpgradeType.RTUp_Damage:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.RocketTower_Damage;

            case UpgradeType.RTUp_Range:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.RocketTower_Range;

            case UpgradeType.RTUp_StunChance:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.RocketTower_StunChance;

            case UpgradeType.RTUp_StunVulnerability:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.RocketTower_StunVulnerability;

            case UpgradeType.RTUp_PirateDeal:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.RocketTower_PirateDeal;

            case UpgradeType.RTUp_HellfireMissiles:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.RocketTower_HellfireMissiles;

            case UpgradeType.RTUp_JudgementDay:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.RocketTower_JudgementDay;

            case UpgradeType.RTUp_PlasmaAgony:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.RocketTower_PlasmaAgony;

            case UpgradeType.RTUp_PlasmaExlosion:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.RocketTower_PlasmaExlosion;

            case UpgradeType.BKUp_Life:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Barracks_Life;

            case UpgradeType.BKUp_DeploymentRange:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Barracks_DeploymentRange;

            case UpgradeType.BKUp_QuickRespawn:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Barracks_QuickRespawn;

            case UpgradeType.BKUp_RegenerationPacks:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Barracks_RegenerationPacks;

            case UpgradeType.BKUp_QuickInjection:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Barracks_QuickInjection;

            case UpgradeType.BKUp_AttackSpeed:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Barracks_AttackSpeed;

            case UpgradeType.BKUp_AutomaticScavenger:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Barracks_AutomaticScavenger;

            case UpgradeType.BKUp_ExplosiveDesign:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Barracks_ExplosiveDesign;

            case UpgradeType.BKUp_StrongerBrew:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Barracks_StrongerBrew;

            case UpgradeType.BKUp_MolotovMadness:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Barracks_MolotovMadness;

            // The Technomancer upgrade classes set their type field to these values in their
            // constructors, and that value is how their saved tiers are found.
            case UpgradeType.TMUp_Damage:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Technomancer_Damage;

            case UpgradeType.TMUp_Range:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Technomancer_Range;

            case UpgradeType.TMUp_AttackSpeed:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Technomancer_AttackSpeed;

            case UpgradeType.TMUp_SlowChance:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Technomancer_SlowChance;

            case UpgradeType.TMUp_SlowTimeIncrease:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Technomancer_SlowTimeIncrease;

            case UpgradeType.TMUp_ArmorDegeneration:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Technomancer_ArmorDegeneration;

            case UpgradeType.TMUp_VoidStormRange:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Technomancer_VoidStormRange;

            case UpgradeType.TMUp_VoidBeamDamage:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Technomancer_VoidBeamDamage;

            case UpgradeType.TMUp_CoreCremation:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Technomancer_CoreCremation;
            case UpgradeType.TMUp_DeepIgnition:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Technomancer_DeepIgnition;
            
            case UpgradeType.GPUp_EnergyHoarders:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Gameplay_EnergyHoarders;
            
            case UpgradeType.GPUp_EnergyThieves:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Gameplay_EnergyThieves;
            
            case UpgradeType.GPUp_BountyHunters:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Gameplay_BountyHunters;
            
            case UpgradeType.GPUp_TimeStormDuration:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Gameplay_TimeStormDuration;
            
            // From here on the profile names differ from the UpgradeType names: TimeStormForce
            // pairs with TimeStormSlow, MegaBombCooldown with BigBombRadius and
            // MegaBombEnergyChain with BigBombResourceBoost. Search for both names when changing
            // these cases.
            case UpgradeType.GPUp_TimeStormForce:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Gameplay_TimeStormSlow;
            
            case UpgradeType.GPUp_MegaBombCooldown:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Gameplay_BigBombRadius;
            
            case UpgradeType.GPUp_MegaBombEnergyChain:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Gameplay_BigBombResourceBoost;
            
            case UpgradeType.REUp_Life:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Reinforcements_Life;

            case UpgradeType.REUp_FastRecall:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Reinforcements_FastRecall;

            case UpgradeType.REUp_ThirdUnit:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Reinforcements_ThirdUnit;

            case UpgradeType.REUp_Damage:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Reinforcements_Damage;

            case UpgradeType.REUp_Armor:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Reinforcements_Armor;

            case UpgradeType.REUp_ExtendedTime:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Reinforcements_ExtendedTime;

            case UpgradeType.REUp_FourthUnit:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Reinforcements_FourthUnit;
            
            // These kinds map to Bombardment profile slots, while GetUpgradeTypesPrGroup lists
            // them under UpgradeGroupType.Laser.
            case UpgradeType.LAUp_Damage:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Bombardment_Damage;
            
            case UpgradeType.LAUp_EffectArea:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Bombardment_EffectArea;
            
            case UpgradeType.LAUp_ImprovedEmitters:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Bombardment_ImprovedEmitters;
            
            case UpgradeType.LAUp_ImprovedCoolingSystems:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Bombardment_ImprovedCoolingSystems;
            
            case UpgradeType.LAUp_OverCharged:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Bombardment_OverCharged;
            
            case UpgradeType.LAUp_OverPowered:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Bombardment_OverPowered;
            
            case UpgradeType.LAUp_DevestatorTargettingSystem:
                return PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Bombardment_DevestatorTargettingSystem;

            // Reached by any UpgradeType without a case. GetUpgradeTier and SaveTierForUpgrade
            // both call ToUpgrade, so the exception surfaces when a button of that kind is enabled
            // or its points are bought.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Converts a tier count, not a zero-based index: 0 means nothing is bought (Tier.Default) and
    /// 5 is the top tier. UpgradeButton saves points plus unlockedPoints through this method;
    /// CanBuyUpgrade keeps that sum at or below maxTier, so with maxTier 5 it stays in range.
    /// </summary>
    public static PlayerProfileData.UniqueGameData.Upgrades.Tier ToTier(this int tier)
    {
        switch (tier)
        {
            case 0:
                return PlayerProfileData.UniqueGameData.Upgrades.Tier.Default;

            case 1:
                return PlayerProfileData.UniqueGameData.Upgrades.Tier.One;

            case 2:
                return PlayerProfileData.UniqueGameData.Upgrades.Tier.Two;

            case 3:
                return PlayerProfileData.UniqueGameData.Upgrades.Tier.Three;

            case 4:
                return PlayerProfileData.UniqueGameData.Upgrades.Tier.Four;

            case 5:
                return PlayerProfileData.UniqueGameData.Upgrades.Tier.Five;

            // Negative values and values above five throw; for example, a sum of 6 would throw
            // before anything reaches the profile.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Inverse of ToTier: ToTier(3) gives Tier.Three, and ToInt32 turns it back into 3.
    /// </summary>
    public static int ToInt32(this PlayerProfileData.UniqueGameData.Upgrades.Tier tier)
    {
        switch (tier)
        {
            // Default reads as 0, which CheckIfBought treats as not bought and
            // GetUpgradeTierZeroIndexed turns into -1.
            case PlayerProfileData.UniqueGameData.Upgrades.Tier.Default:
                return 0;

            case PlayerProfileData.UniqueGameData.Upgrades.Tier.One:
                return 1;

            case PlayerProfileData.UniqueGameData.Upgrades.Tier.Two:
                return 2;

            case PlayerProfileData.UniqueGameData.Upgrades.Tier.Three:
                return 3;

            case PlayerProfileData.UniqueGameData.Upgrades.Tier.Four:
                return 4;

            case PlayerProfileData.UniqueGameData.Upgrades.Tier.Five:
                return 5;

            // Only reached by a Tier value outside the six named members, such as one cast from an
            // unlisted integer.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
