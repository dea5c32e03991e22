/*
 * Shows one hero's card progress bar and level, and levels heroes up against the save data. Start
 * builds credit-cost and card-cost tables for each hero, keyed by levels 1 to 20. It refreshes
 * every hero's cards-needed in the save from its current level and saves, then picks this bar's
 * hero by the GameObject's tag and draws the bar. The level-up methods spend credits and cards,
 * raise the level, save and redraw, and GetCardStats rereads the save. A tag outside the five
 * handled values leaves the hero fields at their inspector values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Fillbar : MonoBehaviour
{
    [SerializeField]
    PlayerProfileGuiUpdater ppgu;

    public float cardsNeeded;
    public float cardsOwned;
    public Text CardsCount;
    public float myFill;

    public GameObject Filling;
    public Text HeroLevelCount;
    public int HeroLevel;



    /// <summary>
    /// Entry i is the credit cost of leaving level i+1. Start stores it under key i+1, so leveling
    /// up from level 1 costs 600.
    /// </summary>
    [HideInInspector]
    public int[] UpgradeCosts = { 600, 1320, 2160, 3120, 4200, 5400, 6720, 8160, 9720, 11400, 13200, 15120, 17160, 19320, 21600, 24000, 26520, 29160, 31920, 34800 };
    /// <summary>
    /// Entry i is the number of cards needed at level i+1: a hero at level 2 needs 22 cards to
    /// reach level 3.
    /// </summary>
    [HideInInspector]
    public int[] CardsForUpgrade = { 10, 22, 35, 49, 65, 82, 100, 119, 132, 146, 162, 179, 197, 216, 241, 268, 295, 324, 354, 385 };

    /// <summary>
    /// Start fills all five credit tables with the same values, so any of them gives the same cost
    /// for a level.
    /// </summary>
    Dictionary<int, int> UpgradeCostsScarlett = new Dictionary<int, int>();
    Dictionary<int, int> UpgradeCostsRagnar = new Dictionary<int, int>();
    Dictionary<int, int> UpgradeCostsAlari = new Dictionary<int, int>();
    Dictionary<int, int> UpgradeCostsXterminate = new Dictionary<int, int>();
    Dictionary<int, int> UpgradeCostsLarry = new Dictionary<int, int>();

    Dictionary<int, int> CardCostsScarlett = new Dictionary<int, int>();
    Dictionary<int, int> CardCostsRagnar = new Dictionary<int, int>();
    Dictionary<int, int> CardCostsAlari = new Dictionary<int, int>();
    Dictionary<int, int> CardCostsXterminate = new Dictionary<int, int>();
    Dictionary<int, int> CardCostsLarry = new Dictionary<int, int>();

    [HideInInspector]
    public string Tag = "";

    private void Start()
    {
        // CardsForUpgrade is read with the same index, so it must be at least as long as
        // UpgradeCosts.
        for (int i = 0; i < UpgradeCosts.Length; i++)
        {
            UpgradeCostsScarlett.Add(i + 1, UpgradeCosts[i]);
            UpgradeCostsRagnar.Add(i + 1, UpgradeCosts[i]);
            UpgradeCostsAlari.Add(i + 1, UpgradeCosts[i]);
            UpgradeCostsXterminate.Add(i + 1, UpgradeCosts[i]);
            UpgradeCostsLarry.Add(i + 1, UpgradeCosts[i]);

            CardCostsScarlett.Add(i + 1, CardsForUpgrade[i]);
            CardCostsRagnar.Add(i + 1, CardsForUpgrade[i]);
            CardCostsAlari.Add(i + 1, CardsForUpgrade[i]);
            CardCostsXterminate.Add(i + 1, CardsForUpgrade[i]);
            CardCostsLarry.Add(i + 1, CardsForUpgrade[i]);
        }


        // Each saved level must be a key from 1 to 20, or the lookup throws KeyNotFoundException.
        // These writes keep cards-needed in step with the table every time this component starts.
        mySave.save.ScarlettCardsNeeded = CardCostsScarlett[mySave.save.ScarlettLevel];
        mySave.save.RagnarCardsNeeded = CardCostsRagnar[mySave.save.RagnarLevel];
        mySave.save.AlariCardsNeeded = CardCostsAlari[mySave.save.AlariLevel];
        mySave.save.XterminateCardsNeeded = CardCostsXterminate[mySave.save.XterminateLevel];
        mySave.save.LarryCardsNeeded = CardCostsLarry[mySave.save.LarryLevel];

        mySave.save.Save();

        Tag = gameObject.tag;

        // Tags must match exactly, case included, for example "scarlet".
        switch (Tag)
        {
            case "scarlet":
                cardsNeeded = mySave.save.ScarlettCardsNeeded;
                cardsOwned = mySave.save.ScarlettCardsOwned;
                HeroLevel = mySave.save.ScarlettLevel;
                break;

            case "ragnar":
                cardsNeeded = mySave.save.RagnarCardsNeeded;
                cardsOwned = mySave.save.RagnarCardsOwned;
                HeroLevel = mySave.save.RagnarLevel;
                break;

            case "alari":
                cardsNeeded = mySave.save.AlariCardsNeeded;
                cardsOwned = mySave.save.AlariCardsOwned;
                HeroLevel = mySave.save.AlariLevel;
                break;

            case "xterminate":
                cardsNeeded = mySave.save.XterminateCardsNeeded;
                cardsOwned = mySave.save.XterminateCardsOwned;
                HeroLevel = mySave.save.XterminateLevel;
                break;

            case "larry":
                cardsNeeded = mySave.save.LarryCardsNeeded;
                cardsOwned = mySave.save.LarryCardsOwned;
                HeroLevel = mySave.save.LarryLevel;
                break;
        }

        AdjustHeroBar();

        part = GetComponentInChildren<ParticleSystem>();
    }

    /// <summary>
    /// Repeats Start's tag selection from the save without rebuilding the tables or saving. Call it
    /// after the save changes elsewhere so the bar shows the new values.
    /// </summary>
    public void GetCardStats()
    {
        Tag = gameObject.tag;

        switch (Tag)
        {
            case "scarlet":
                cardsNeeded = mySave.save.ScarlettCardsNeeded;
                cardsOwned = mySave.save.ScarlettCardsOwned;
                HeroLevel = mySave.save.ScarlettLevel;
                break;

            case "ragnar":
                cardsNeeded = mySave.save.RagnarCardsNeeded;
                cardsOwned = mySave.save.RagnarCardsOwned;
                HeroLevel = mySave.save.RagnarLevel;
                break;

            case "alari":
                cardsNeeded = mySave.save.AlariCardsNeeded;
                cardsOwned = mySave.save.AlariCardsOwned;
                HeroLevel = mySave.save.AlariLevel;
                break;

            case "xterminate":
                cardsNeeded = mySave.save.XterminateCardsNeeded;
                cardsOwned = mySave.save.XterminateCardsOwned;
                HeroLevel = mySave.save.XterminateLevel;
                break;

            case "larry":
                cardsNeeded = mySave.save.LarryCardsNeeded;
                cardsOwned = mySave.save.LarryCardsOwned;
                HeroLevel = mySave.save.LarryLevel;
                break;
        }

        AdjustHeroBar();
    }

    public void AdjustHeroBar()
    {
        // Both values are floats, so 11 owned of 22 needed gives 0.5 with no integer truncation.
        myFill = 1 / cardsNeeded * cardsOwned;
        Filling.GetComponent<Image>().fillAmount = myFill;

        // That example shows as "11/22".
        CardsCount.text = cardsOwned + "/" + cardsNeeded;
        HeroLevelCount.text = HeroLevel.ToString();
    }


    /// <summary>
    /// These button handlers rely on Start having filled the tables and set HeroLevel from this
    /// object's tag, because every level-up uses that HeroLevel.
    /// </summary>
    public void Level_Up_Button_Scarlett()
    {
        LevelingUpScarlett();
    }

    public void Level_Up_Button_Ragnar()
    {
        LevelingUpRagnar();
    }

    public void Level_Up_Button_Alari()
    {
        LevelingUpAlari();
    }

    public void Level_Up_Button_Xterminate()
    {
        LevelingUpXterminate();
    }

    public void Level_Up_Button_Larry()
    {
        LevelingUpLarry();
    }

    public void LevelingUpScarlett()
    {
        // Credits and cards owned are both checked here, and the top level cannot be raised further.
        if (mySave.save.ImperialCredits >= UpgradeCostsScarlett[HeroLevel]
            && mySave.save.ScarlettCardsOwned >= mySave.save.ScarlettCardsNeeded
            && CardCostsScarlett.ContainsKey(HeroLevel + 1))
        {
            // The cost is taken from the current level's entry before HeroLevel++, so going from
            // level 2 to 3 costs 1320.
            mySave.save.ImperialCredits = mySave.save.ImperialCredits - UpgradeCostsScarlett[HeroLevel];

            HeroLevel++;
            mySave.save.ScarlettLevel = HeroLevel;
            // Surplus cards carry over: 30 owned against 22 needed leaves 8, and the new need at
            // level 3 is 35.
            mySave.save.ScarlettCardsOwned = mySave.save.ScarlettCardsOwned - mySave.save.ScarlettCardsNeeded;
            mySave.save.ScarlettCardsNeeded = CardCostsScarlett[HeroLevel];

            // Saving here makes the spent credits and the new level persist together.
            mySave.save.Save();
            ppgu.UpdateCreditsText();

            AdjustHeroBar();
        }
        else
        {
            // Nothing in the save changes on this branch.
            print("Not enough Imperial Credits to upgrade!");
        }

    }


    public void LevelingUpRagnar()
    {
        // This follows the same steps as Scarlett. At level 20 the key 21 is missing, so nothing
        // is spent.
        if (mySave.save.ImperialCredits >= UpgradeCostsRagnar[HeroLevel]
            && mySave.save.RagnarCardsOwned >= mySave.save.RagnarCardsNeeded
            && CardCostsRagnar.ContainsKey(HeroLevel + 1))
        {
            mySave.save.ImperialCredits = mySave.save.ImperialCredits - UpgradeCostsRagnar[HeroLevel];

            HeroLevel++;
            mySave.save.RagnarLevel = HeroLevel;
            mySave.save.RagnarCardsOwned = mySave.save.RagnarCardsOwned - mySave.save.RagnarCardsNeeded;
            mySave.save.RagnarCardsNeeded = CardCostsRagnar[HeroLevel];

            ppgu.UpdateCreditsText();
            mySave.save.Save();
            AdjustHeroBar();
        }
        else
        {
            print("Not enough Imperial Credits to upgrade!");
        }

    }

    public void LevelingUpAlari()
    {
        if (mySave.save.ImperialCredits >= UpgradeCostsRagnar[HeroLevel]
            && mySave.save.AlariCardsOwned >= mySave.save.AlariCardsNeeded
            && CardCostsAlari.ContainsKey(HeroLevel + 1))
        {
            mySave.save.ImperialCredits = mySave.save.ImperialCredits - UpgradeCostsAlari[HeroLevel];

            HeroLevel++;
            mySave.save.AlariLevel = HeroLevel;
            mySave.save.AlariCardsOwned = mySave.save.AlariCardsOwned - mySave.save.AlariCardsNeeded;
            mySave.save.AlariCardsNeeded = CardCostsAlari[HeroLevel];

            ppgu.UpdateCreditsText();
            mySave.save.Save();
            AdjustHeroBar();
        }
        else
        {
            print("Not enough Imperial Credits to upgrade!");
        }

    }

    public void LevelingUpXterminate()
    {
        if (mySave.save.ImperialCredits >= UpgradeCostsRagnar[HeroLevel]
            && mySave.save.XterminateCardsOwned >= mySave.save.XterminateCardsNeeded
            && CardCostsXterminate.ContainsKey(HeroLevel + 1))
        {
            mySave.save.ImperialCredits = mySave.save.ImperialCredits - UpgradeCostsXterminate[HeroLevel];

            HeroLevel++;
            mySave.save.XterminateLevel = HeroLevel;
            mySave.save.XterminateCardsOwned = mySave.save.XterminateCardsOwned - mySave.save.XterminateCardsNeeded;
            mySave.save.XterminateCardsNeeded = CardCostsXterminate[HeroLevel];

            ppgu.UpdateCreditsText();
            mySave.save.Save();
            AdjustHeroBar();
        }
        else
        {
            print("Not enough Imperial Credits to upgrade!");
        }

    }

    public void LevelingUpLarry()
    {
        // At the top level the ContainsKey check fails before any credits or cards are taken.
        if (mySave.save.ImperialCredits >= UpgradeCostsLarry[HeroLevel]
            && mySave.save.LarryCardsOwned >= mySave.save.LarryCardsNeeded
            && CardCostsLarry.ContainsKey(HeroLevel + 1))
        {
            mySave.save.ImperialCredits = mySave.save.ImperialCredits - UpgradeCostsLarry[HeroLevel];

            HeroLevel++;
            mySave.save.LarryLevel = HeroLevel;
            mySave.save.LarryCardsOwned = mySave.save.LarryCardsOwned - mySave.save.LarryCardsNeeded;
            mySave.save.LarryCardsNeeded = CardCostsLarry[HeroLevel];

            ppgu.UpdateCreditsText();
            mySave.save.Save();
            AdjustHeroBar();
        }
        else
        {
            print("Not enough Imperial Credits to upgrade!");
        }

    }


    [SerializeField]
    private ParticleSystem part;
}
