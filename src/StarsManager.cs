/*
 * Computes the stars for a finished level from the lives left, measured against two thresholds in
 * the general stats template. It also computes how many of them beat the best count recorded for
 * this level and difficulty.
 */
using System;
using UnityEngine;

[Serializable]
public class StarsManager
{
    private int newStarsEarnedThisGame;
    private int totalStarCountEarnedThisGame;

    public void CalculateStars()
    {
        var levelProgress = GameGlobals.PlayerProfile.uniqueGameData.campaignProgress;
        var levelSettings = GameGlobals.levelSession.LevelSettings;
        totalStarCountEarnedThisGame = GetStarsEarnedThisGame();
        var maxStarCountEarnedPreviously = levelProgress.GetStarCountForLevelDifficultyForLevel(Convert.ToUInt32(levelSettings.levelId), levelSettings.m_currentDifficult.ToLevelDifficulty());
        // Example: 3 stars now after 2 before gives 1 new star; 1 now after 2 before clamps to 0.
        newStarsEarnedThisGame = Math.Max(0, totalStarCountEarnedThisGame - Convert.ToInt32(maxStarCountEarnedPreviously));
    }

    public int GetNewStarsEarned() { return newStarsEarnedThisGame; }
    public int TotalStarCountEarned { get { return totalStarCountEarnedThisGame; } }

    private static int GetStarsEarnedThisGame()
    {
        // lifeLeftToWin[1] is the bar for 3 stars and [0] the bar for 2; every other case, even
        // zero lives, still gets 1.
        if (GameController.instance.life >= TemplateHolder.instance.generalStatsTemplate.generalValues.lifeLeftToWin[1])
        {
            return 3;
        }

        if (GameController.instance.life >= TemplateHolder.instance.generalStatsTemplate.generalValues.lifeLeftToWin[0])
        {
            return 2;
        }

        return 1;
    }
}
