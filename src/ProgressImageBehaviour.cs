/*
 * Builds per-tower tables of credit and card costs by level, writes each tower's current card
 * requirement into the shared save object, then saves and reloads it. SetTower reads the save to
 * fill a progress bar and show either owned/needed cards or an upgrade prompt. LevelUpTower checks
 * credits, cards and that a next level exists, spends both, advances the level, refreshes the
 * requirement, persists, then redraws the credits, this tower and the upgrade menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressImageBehaviour : MonoBehaviour {
    [SerializeField] PlayerProfileGuiUpdater ppgu;
    [SerializeField] TowerUpgradeMenu tUM;
    public Dictionary<int, int>[] TowerUpgradeCost;
    Dictionary<int, int>[] TowerCardCost;

    /// <summary>
    /// Index j holds the cost for level j + 1, so level 1 costs 400 credits and level 2 costs 960.
    /// </summary>
    int[] UpgradeCosts = {400, 960, 1600, 2320, 3120, 4000, 4960, 6000, 7120, 8320, 
        9600, 10960, 12400, 13920, 15520, 17200, 18960, 20800, 22720, 24720};

    int[] CardsForUpgrade = {8, 18, 29, 41,
        54, 68, 83, 99, 110, 122, 135,
        149, 164, 180, 201, 223, 246,
        270, 295, 321 };

    private void Start()
    {
        TowerUpgradeCost = new Dictionary<int, int>[UpgradeCosts.Length];
        TowerCardCost = new Dictionary<int, int>[UpgradeCosts.Length];

        for (int i = 0; i < UpgradeCosts.Length; i++)
        {
            TowerUpgradeCost[i] = new Dictionary<int, int>();
            TowerCardCost[i] = new Dictionary<int, int>();

            // Every table gets keys 1 to 20, built from the same two arrays.
            for (int j = 0; j < UpgradeCosts.Length; j++)
            {
                TowerUpgradeCost[i].Add(j + 1, UpgradeCosts[j]);
                TowerCardCost[i].Add(j + 1, CardsForUpgrade[j]);
            }

            int lvl;

            lvl = mySave.save.TowerLevel[i];

            // The saved level must be between 1 and 20, or this lookup throws; at level 3 the
            // requirement becomes 29 cards.
            mySave.save.TowerCardsNeeded[i] = TowerCardCost[i][lvl];
        }
        
        mySave.save.Save();
        mySave.save.Load();
    }

    public Image BarComponent;

    public Image BGRComponent;

    float fillAmmount;
    public Sprite[] progressBarSprite;
    public Sprite[] progressBGRSprite;

    public int spriteIndex;

    public float cardsNeeded;
    public float cardsOwned;

    [SerializeField] Text upgradeTxt;
    [SerializeField] Text lvlTxt;

    public void SetTower(int index)
    {
        // Fill is owned divided by needed, so 9 of 18 cards gives a half-filled bar.
        fillAmmount = ((1f / mySave.save.TowerCardsNeeded[index]) * mySave.save.TowerCardsOwned[index]);

        BarComponent.fillAmount = fillAmmount;

        lvlTxt.text = mySave.save.TowerLevel[index].ToString();

        if (mySave.save.TowerCardsOwned[index] >= mySave.save.TowerCardsNeeded[index])
        {
            upgradeTxt.text = "Upgrade";
        }
        else
        {
            upgradeTxt.text = string.Format("{0}/{1}", mySave.save.TowerCardsOwned[index], mySave.save.TowerCardsNeeded[index]);
        }
    }

    public void LevelUpTower(int index)
    {
        // The credit price comes from the current level, not the next one, so a level 2 tower
        // costs 960 credits.
        if (mySave.save.ImperialCredits >= TowerUpgradeCost[index][mySave.save.TowerLevel[index]]
            && mySave.save.TowerCardsOwned[index] >= mySave.save.TowerCardsNeeded[index]
            && TowerCardCost[index].ContainsKey(mySave.save.TowerLevel[index] + 1))
        {
            mySave.save.ImperialCredits -= TowerUpgradeCost[index][mySave.save.TowerLevel[index]];
            mySave.save.TowerLevel[index] += 1;
            // Surplus cards carry over, so 20 owned against 18 needed leaves 2.
            mySave.save.TowerCardsOwned[index] -= mySave.save.TowerCardsNeeded[index];
            // Dictionary keys run from 1 to 20, so a tower already at level 20 is not
            // upgraded past it.
            mySave.save.TowerCardsNeeded[index] = TowerCardCost[index][mySave.save.TowerLevel[index]];

            mySave.save.Save();
            mySave.save.Load();

            ppgu.UpdateCreditsText();

            // Redrawn only after the save and reload so the bar shows the new level.
            SetTower(index);

            tUM.SetThemAllUp();
        }
    }
}
