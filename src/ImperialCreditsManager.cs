/*
 * Tallies a currency award for a finished level. Stars and kills are added as they are reported.
 * CalculateTotalEarnedICredits then adds lives and energy left, followed by the bounty hunter
 * percentage and then the booster percentage. Each of the last two steps scales the sum so far, so
 * their order changes the total. GetICreditsEarned returns the individual category amounts.
 */
using System;
using UnityEngine;

public class ImperialCreditsManager
{
    private int iCreditsPrLife = 5;
    private int iCreditsPrNewStar = 100;
    private int iCreditsForKills;
    private int iCreditsForStars;
    private int iCreditsForEnergyLeft;
    private int iCreditsAccumulated;
    private int iCreditsForBountyHunters;

    private bool hasBountyHunters = false;
    private float bountyHuntersAmount;

    public void AddICreditsForNewStars(int stars)
    {
        // This is an assignment, so iCreditsForStars holds only the latest call, while the
        // accumulated total still grows on each call. Example: 3 stars give 300.
        iCreditsForStars = stars * iCreditsPrNewStar;
        iCreditsAccumulated += iCreditsForStars;
    }

    public void AddICreditsForKill(int amount)
    {
        iCreditsForKills += amount;
        iCreditsAccumulated += amount;
    }

    public void CalculateTotalEarnedICredits()
    {
        GetICreditsForLivesLeft();
        GetICreditsForEnergyLeft();
        AddBountyHuntersCredit();
        ApplyStandardCurrencyBooster();
    }

    private void GetICreditsForLivesLeft()
    {
        iCreditsAccumulated += GameController.instance.life * iCreditsPrLife;
    }

    private void GetICreditsForEnergyLeft()
    {
        // A quarter of the leftover energy, rounded up. For example, 10 energy gives ceil(2.5) =
        // 3.
        iCreditsForEnergyLeft = (int)Math.Ceiling(GameController.instance.energy * 0.25f);
        iCreditsAccumulated += iCreditsForEnergyLeft;
    }

    private void AddBountyHuntersCredit()
    {
        if (!hasBountyHunters)
            return;

        // bountyHuntersAmount acts as a percentage of everything accumulated so far. For example,
        // 400 credits at 10 give 40.
        iCreditsForBountyHunters = Mathf.RoundToInt(iCreditsAccumulated / 100f * bountyHuntersAmount);
        iCreditsAccumulated += iCreditsForBountyHunters;
    }

    private void ApplyStandardCurrencyBooster()
    {
        ItemSettings.StandardCurrencyBoosterSettings boosterSettings = ItemSettings.StandardCurrencyBooster;
        if (!GameGlobals.levelSession.GlobalLevelEffects.IsItemEffectActive(boosterSettings.ItemId))
            return;

        float boostFactor = Convert.ToSingle(boosterSettings.BoostPercentage) / 100f;
        float boostedAmount = Convert.ToSingle(iCreditsAccumulated) * boostFactor;
        // Example: a 20% boost on 440 adds 88. Because it runs last, the boost also applies to the
        // bounty bonus.
        iCreditsAccumulated += Mathf.RoundToInt(boostedAmount);
    }

    public int GetICreditsAccumulated()
    {
        return iCreditsAccumulated;
    }

    public int GetICreditsEarned(WonState _state)
    {
        int returnVal = 0;
        switch (_state)
        {
            case WonState.kills: returnVal = iCreditsForKills; break;
            case WonState.energieLeft: returnVal = iCreditsForEnergyLeft; break;
            case WonState.creditsAccumulated: returnVal = iCreditsAccumulated; break;
            // This returns the profile's stored currency, not this manager's tally.
            case WonState.creditsTotal: returnVal = Convert.ToInt32(GameGlobals.PlayerProfile.uniqueGameData.StandardCurrency);break;
            case WonState.stars: returnVal = iCreditsForStars; break;
        }
        return returnVal;
    }

    public void ActivateBountyHuntersUpgrade() {
        hasBountyHunters = true;
        bountyHuntersAmount = UpgradeFunctions.GetUpgradeFloatAmount(UpgradeType.GPUp_BountyHunters);
    }
}
