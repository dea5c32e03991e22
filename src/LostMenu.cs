using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This function gose on the canvas
/// watch an ad, if wanted, to have x% as much as ressource to play again
/// If don't wanted or add not available, the player can come back or have equal ressources in next game
/// </summary>
public class LostMenu : MonoBehaviour
{
    /// <summary>
    /// Found by name in Start, so the scene needs a GameObject called "AdManager" with a ShowAd
    /// component.
    /// </summary>
    private ShowAd showAd; 
    [SerializeField]
    private GameController gameController;
    public float bonusPercentage = 1.25f;

    [SerializeField]
    private Text speechBubbleTxt, buttonTxt;

    // Start is called before the first frame update
    void Start()
    {
        // money ammount
        int startingCredit = GameGlobals.levelSession.LevelSettings.m_difficult[(int)GameGlobals.levelSession.LevelSettings.m_currentDifficult].startingCredit;

        //Find Gameobject
        showAd = GameObject.Find("AdManager").GetComponent<ShowAd>();

        //Ui text
        speechBubbleTxt.text = string.Format("Watch a video to play again with <color=#52FF00>{0}</color> Bonus <color=#52FF00>Energy</color>!", Mathf.CeilToInt(startingCredit * (bonusPercentage - 1)));
        // The bonus shown is the extra fraction of starting credit, rounded up. 100 credits at
        // 1.25 gives +25.
        buttonTxt.text = string.Format("+{0}", Mathf.CeilToInt(startingCredit * (bonusPercentage - 1)));

    }


    // call ad manager if add wanted
    public void WatchAd()
    {
        // Passes this menu to the ad manager.
        showAd.DisplyAdLost(this);
    }

    // Set start again
    public void Restart()
    {
        gameController.restart();
    }
}
