/*
 * Drives a level-select panel. SetLevel stores the chosen level and greys out the play button when
 * that level is beyond the saved level, SetWindow shows the preview and localized texts, and
 * LoadLevel records the level in the session and loads it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.Scripts.Localization.SimpleLocalization;
using UnityEngine.Events;

public class NewMenuScript : MonoBehaviour
{
    [SerializeField]
    private Button playButton;
    public int currentWindow = 0;

    public int currentLevel = 1;

    public Text NameText;
    public Image PreviewPic;
    public Sprite[] Previews;
    public Text DescriptionText;

    public void SetLevel(int newCurrentLevel)
    {
        currentLevel = newCurrentLevel;

        // Example: with saved level 3, choosing level 4 disables the button and choosing 3 keeps
        // it usable. The label Text is expected on the button's first child.
        if (currentLevel > mySave.save.currentLevel)
        {
            playButton.interactable = false;
            playButton.gameObject.GetComponent<Image>().color = Color.grey;
            playButton.transform.GetChild(0).GetComponent<Text>().color = Color.grey;
        }
        else
        {
            playButton.interactable = true;
            playButton.gameObject.GetComponent<Image>().color = Color.white;
            playButton.transform.GetChild(0).GetComponent<Text>().color = Color.white;
        }
    }

    public void SetWindow(int currentNumber)
    {
        // The preview is indexed by the passed number, while the texts use currentLevel, as in
        // keys LevelName2 and Description2; the texts stay unchanged when currentLevel is 0 or
        // below.
        PreviewPic.sprite = Previews[currentNumber];

        if (currentLevel > 0)
        {
            NameText.text = LocalizationManager.Localize("LevelName" + currentLevel.ToString());
            DescriptionText.text = LocalizationManager.Localize("Description" + currentLevel.ToString());
        }
    }

    public void LoadLevel()
    {
        GameGlobals.GameSession.selectedLevelId = (uint)currentLevel;

        LoadingManager.LoadScene(currentLevel);
    }
}
