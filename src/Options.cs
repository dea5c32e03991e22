/*
 * Runs an options screen: graphics quality through a dropdown, audio volume through a slider, and
 * a row of save-game slots whose texts show star totals and whose marker images show the active
 * slot. OnEnable refreshes the slots and subscribes once to the profile's slot-load start and
 * finish events. Between those two events every control is non-interactable, and on finish the
 * marker moves to the newly loaded profile's active slot. OnDisable drops the subscriptions, so
 * re-enabling does not stack them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;
using UnityEngine.Events;

public class Options : MonoBehaviour
{
    /// <summary>
    /// The values match dropdown indices 0, 1 and 2 through the cast in ChangeGrafikSettings.
    /// </summary>
    public enum GrafikSettings
    {
        Bad,
        Medium,
        Good
    }

    [Header("References")]
    [SerializeField] private Slider volumeSlider;
    [SerializeField] private Dropdown graficDropDown;
    [SerializeField] private List<Button> saveGameButtons;
    [SerializeField] private List<Text> saveGameTexts;
    [SerializeField] private List<Image> saveGameSelectedImages;
    [SerializeField] private Button facebookLoginButton;
    [SerializeField] private Button googleLoginButton;
    [SerializeField] private Button appleLoginButton;
    [SerializeField] private Button backButton;


    /// <summary>
    /// Tracks whether the two profile listeners are attached, so OnEnable adds them once and
    /// OnDisable removes them only if they were added.
    /// </summary>
    private bool registeredToOnLoadUniqueGameDataSelectionEvents = false;
    /// <summary>
    /// Maps the three choices to quality levels 1, 3 and 5; any other index matches no case and
    /// leaves quality as it is.
    /// </summary>
    public void ChangeGrafikSettings(int target)
    {
        switch ((GrafikSettings)target)
        {
            case GrafikSettings.Bad:
                QualitySettings.SetQualityLevel(1);
                break;
            case GrafikSettings.Medium:
                QualitySettings.SetQualityLevel(3);
                break;
            case GrafikSettings.Good:
                QualitySettings.SetQualityLevel(5);
                break;
        }
    }
    public void AudioVolumeChange()
    {
        AudioListener.volume = volumeSlider.value;
    }
    private void Awake()
    {
    }

    private void Start()
    {
        // The initial values are set before the listener is added, so this assignment does not
        // call ChangeGrafikSettings.
        graficDropDown.value = QualitySettings.GetQualityLevel();
        graficDropDown.onValueChanged.AddListener(ChangeGrafikSettings);

        volumeSlider.value = AudioListener.volume;
    }

    private void OnEnable()
    {
        SetSelectedSaveGame(GameGlobals.PlayerProfile.gameOptions.uniqueGameDataSelection.ActiveUniqueGameData);

        PlayerProfileData.GameOptions.UniqueGameDataSelection uniqueGameDataSelection = GameGlobals.PlayerProfile.gameOptions.uniqueGameDataSelection;
        for(int i = 0; i < saveGameTexts.Count; i++)
        {
            // Convert.ToByte throws OverflowException if there are more than 256 slot texts.
            uint totalStarsForUniqueGameSession = uniqueGameDataSelection.GetTotalStarCountForUniqueGameDataIndex(Convert.ToByte(i));
            // Slot labels count from 1, so index 0 reads Save Game 1.
            saveGameTexts[i].text = "Save Game " + (i + 1) + "\nName: PlaceH"
                                    + "  Level: 0" + "\nStars: " + totalStarsForUniqueGameSession + "\n";
        }

        if (!registeredToOnLoadUniqueGameDataSelectionEvents)
        {
            PlayerProfileEvents.Instance.gameOptionEvents.onLoadUniqueGameDataSelectionStart.AddListener(OnLoadPlayerProfileStart);
            PlayerProfileEvents.Instance.gameOptionEvents.onLoadUniqueGameDataSelectionFinish.AddListener(OnLoadPlayerProfileFinish);
            registeredToOnLoadUniqueGameDataSelectionEvents = true;
        }
    }

    private void OnDisable()
    {

        if (registeredToOnLoadUniqueGameDataSelectionEvents)
        {
            // Guarded so teardown skips the removal when no events instance exists; the flag is
            // cleared either way.
            if (PlayerProfileEvents.HasInstance())
            {
                PlayerProfileEvents.Instance.gameOptionEvents.onLoadUniqueGameDataSelectionStart.RemoveListener(OnLoadPlayerProfileStart);
                PlayerProfileEvents.Instance.gameOptionEvents.onLoadUniqueGameDataSelectionFinish.RemoveListener(OnLoadPlayerProfileFinish);
            }
            registeredToOnLoadUniqueGameDataSelectionEvents = false;
        }
    }

    private void OnLoadPlayerProfileStart(PlayerProfile playerProfile)
    {
        SetOptionsMenuInteractable(false);
    }

    private void OnLoadPlayerProfileFinish(PlayerProfile playerProfile)
    {
        SetOptionsMenuInteractable(true);
        // Uses the loaded profile passed by the event rather than reading GameGlobals again.
        SetSelectedSaveGame(playerProfile.gameOptions.uniqueGameDataSelection.ActiveUniqueGameData);
    }

    private void SetOptionsMenuInteractable(bool interactable)
    {
        volumeSlider.interactable = interactable;
        graficDropDown.interactable = interactable;

        int saveGameCount = saveGameButtons.Count;
        for (int i = 0; i < saveGameCount; i++)
            saveGameButtons[i].interactable = interactable;

        facebookLoginButton.interactable = interactable;
        googleLoginButton.interactable = interactable;
        appleLoginButton.interactable = interactable;

        backButton.interactable = interactable;
    }

    /// <summary>
    /// Shows only the marker at the given index and hides the rest. For example, index 1 with three
    /// images shows only the second, and an index past the end of the list hides all of them.
    /// </summary>
    private void SetSelectedSaveGame(byte uniqueGameDataIndex)
    {
        int uniqueGameDataIndexInt = Convert.ToInt32(uniqueGameDataIndex);

        int saveGameSelectedImageCount = saveGameSelectedImages.Count;
        for (int i = 0; i < saveGameSelectedImageCount; i++)
        {
            if (i == uniqueGameDataIndexInt)
            {
                saveGameSelectedImages[i].gameObject.SetActive(true);
            }
            else
            {
                saveGameSelectedImages[i].gameObject.SetActive(false);
            }
        }
    }
}
