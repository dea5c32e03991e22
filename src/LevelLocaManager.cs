/*
 * Fills three popup menu labels with LocalizationManager strings for the Resume, Restart and Quit
 * keys when SetPopupOptionsMenu is called.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Localization.SimpleLocalization;

public class LevelLocaManager : MonoBehaviour
{
    public Text Resume;
    public Text Restart;
    public Text Quit;

    public void SetPopupOptionsMenu()
    {
        Resume.text = LocalizationManager.Localize("Resume");
        Restart.text = LocalizationManager.Localize("Restart");
        Quit.text = LocalizationManager.Localize("Quit");
    }
}
