/*
 * Computes and saves the credit reward for winning a level: currentInt times rewardMultiplyer,
 * plus up to about 20% random extra, scaled by star count, then added to ImperialCredits, saved
 * and shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WinReward : MonoBehaviour
{

    [SerializeField] private Text creditRewardTxt;
    LevelSettings ls;
    
    [SerializeField]private int rewardMultiplyer = 200;
    private void Start()
    {
        ls = GameObject.Find("LevelSettings").GetComponent<LevelSettings>();
    }

    public void SetReward()
    {
       
        int reward = 0;
        int rewardWithoutRand=0;

        float multiLplyer = UnityEngine.Random.Range(0f, 0.20001f);
            
           
            rewardWithoutRand = mySave.save.currentInt;
            reward = Mathf.FloorToInt(rewardWithoutRand * (rewardMultiplyer) +  rewardWithoutRand * rewardMultiplyer * multiLplyer);
       

        // Zero stars keep 5%; otherwise a third per star, e.g. 660 with 2 stars gives
        // floor(219.78) = 219, times 2 = 438.
        if (mySave.save.StarCountForWinReward == 0)
        {
            
            reward = Mathf.FloorToInt(reward * 0.05f);
        }
        else
        {
            reward = Mathf.FloorToInt(reward * 0.333f);
            reward *= mySave.save.StarCountForWinReward;
        }

        mySave.save.ImperialCredits += reward;
        mySave.save.Save();
        var adjustedFontSize = creditRewardTxt.fontSize * 0.75f;

        // Making the multiplyer text smaller x 
        creditRewardTxt.text = $"<size={adjustedFontSize}>x</size>" + reward;
    }
}
