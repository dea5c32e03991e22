/*
 * Single persistent object that plays the Unity Ads rewardedVideo placement and grants a reward
 * when it finishes. Each Disply method stores the object to reward, then shows the ad with a
 * matching callback, but only if Advertisement.IsReady; otherwise nothing happens and no callback
 * runs. On Finished, the callbacks grant bonus victory loot, a currency reward with credit and
 * coin text updates, a chest button click, or a saved restart flag followed by a restart. Skipped
 * and Failed give nothing.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class ShowAd : MonoBehaviour
{
    [SerializeField]
	private int adWatchReward;
    [SerializeField] PlayerProfileGuiUpdater ppGU;

    public Button ChestButton;


    public GameObject gs;

    public Text bountyText;

    [HideInInspector]
    public GameController myController;

    VictoryCardReward victoryCardReward;

    LostMenu lM;

    Coin_Credit_Cooldown currencyC;

    void Awake()
    {
    // Only the object named AdManager survives scene loads. Checker != this compares a GameObject
    // with this component, which are never the same object, so every other copy destroys itself,
    // even when no AdManager is found.
    GameObject Checker = GameObject.Find("AdManager");
        //avoid Doubling
        if (Checker == this.gameObject)
        {
            DontDestroyOnLoad(gameObject);
        }
        else if (Checker != this)
            Destroy(gameObject);
    }

    // Use this for initialization
    public void Start ()
    {
        myController = GameController.instance;
	}

    public void DisplyAd(VictoryCardReward vR)
    {
        // The callback reads this reference later; a second call before the first ad ends replaces
        // it.
        victoryCardReward = vR;

        if (Advertisement.IsReady())
        {
            Advertisement.Show("rewardedVideo", new ShowOptions()
            { resultCallback = HandleAdResult });
        }
    }
    public void DisplyAdCurrency(Coin_Credit_Cooldown ccc)
    {
        // As in DisplyAd, HandleAdResultCurrency reads whichever reference was stored last.
        currencyC = ccc;

        if (Advertisement.IsReady())
        {
            Advertisement.Show("rewardedVideo", new ShowOptions()
            { resultCallback = HandleAdResultCurrency });
        }
    }

    public void DisplyAdMenu()
    {

        if (Advertisement.IsReady())
        {
            Advertisement.Show("rewardedVideo", new ShowOptions()
            { resultCallback = HandleAdResultMenu });
        }
    }

    public void DisplyAdLost(LostMenu lostMenu)
    {
        lM = lostMenu;

        if (Advertisement.IsReady())
        {
            Advertisement.Show("rewardedVideo", new ShowOptions()
            { resultCallback = HandleAdResultLost });
        }
    }


    void HandleAdResult(ShowResult result)
    {
        switch (result)
        {
            case (ShowResult.Finished):

                victoryCardReward.GetBonusLoot();
                break;

            case (ShowResult.Skipped):
                break;
            case (ShowResult.Failed):
                break;
        }
    }

    void HandleAdResultCurrency(ShowResult result)
	{
		switch (result)
		{
			case (ShowResult.Finished):

                currencyC.GetReward();
                ppGU.UpdateCreditsText();
                ppGU.UpdatePirateCoinsText();

				break;
			case (ShowResult.Skipped):
				break;
			case (ShowResult.Failed):
				break;
		}
	}

    void HandleAdResultMenu(ShowResult result)
    {
        switch (result)
        {
            case (ShowResult.Finished):

                ChestButton.onClick.Invoke();

                break;

            case (ShowResult.Skipped):
                break;
            case (ShowResult.Failed):
                break;
        }
    }

    void HandleAdResultLost(ShowResult result)
    {
        switch (result)
        {
            case (ShowResult.Finished):

                // The restart flag is set and saved before LostMenu.Restart runs.
                mySave.save.restart = true;
                mySave.save.Save();
                lM.Restart();
                break;

            case (ShowResult.Skipped):
                break;
            case (ShowResult.Failed):
                break;
        }

    }
}
