/*
 * Drives one level icon on a level-selection map and the info popup attached to it. LevelSelector
 * or GuiLevelSelectionGroup calls LockLevel, UnlockLevel or UpdateLevelProgress to set the icon
 * state, the path sprites, the star displays and which difficulty toggles can be used. Clicks on
 * the icon, the play or close button and the difficulty toggles are wired in Awake and sent back
 * to LevelSelector. Two statics are shared by every instance: the cached maximum star text and the
 * one instance that currently shows the latest-unlocked marker. Awake must run before any of the
 * public calls, because they use the language manager, the Animator and the stored click event.
 */
using System;
using System.Diagnostics;
using System.Text;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
/// The Animator plays the info popup, the EventTrigger receives the click entry added in
/// InitializeEvents, and Unity's physics raycasting needs a Collider to deliver pointer events to a
/// non-UI object.
/// </summary>
[
    RequireComponent(typeof(Animator)),
    RequireComponent(typeof(Collider)),
    RequireComponent(typeof(EventTrigger))
]
public sealed class GuiLevelSelection : MonoBehaviour
{
    // "Public" Variables
    #region Public Variables
    //references
    public static GuiLevelSelection guilevelselection;
    [Header("References")]
    public LevelSelector levelSelector;
    [Header("Level Selection Settings")]
    // access modifier: public, because the setup of the levels has to be in design
    public uint levelId;
    // access modifier: public, because the setup of the levels has to be in design
    [Scene]
    public string sceneToLoad;

    [Header("Selection Gui Targets")]
    public Transform selectedFocusTransform;
    public Transform unselectedFocusTransform;

    [Header("Preview Gui Elements")]
    public GameObject levelLocked;
    public GameObject levelUnlocked;
    public GameObject levelUnlockedSelected;
    public TextMesh levelIndex;
    public TextMesh starProgress;
    public GameObject latestUnlockedLevelMarker;
    /// <summary>
    /// Optional: when null, SetLevelPathUnlocked does nothing.
    /// </summary>
    public GameObject levelPathGroup;
    public Sprite levelPathLocked;
    public Sprite levelPathUnlocked;
    public GameObject newLevelUnlockedVfx;
    
    [Header("Level Info Popup Gui Elements")]
    public TextMesh levelName;
    public TextMesh levelDescription;
    public SpriteRendererButton playButton;
    public SpriteRendererButton closeButton;

    [Header("Additional Click Events")]
    public Toggle.ToggleEvent onDifficultyOneToggleClicked = new Toggle.ToggleEvent();
    public Toggle.ToggleEvent onDifficultyTwoToggleClicked = new Toggle.ToggleEvent();
    public Toggle.ToggleEvent onDifficultyThreeToggleClicked = new Toggle.ToggleEvent();
    public Button.ButtonClickedEvent onPlayButtonClicked = new Button.ButtonClickedEvent();
    public Button.ButtonClickedEvent onCloseButtonClicked = new Button.ButtonClickedEvent();

    public LocalizationTextKeys textKeys = new LocalizationTextKeys();
    public LevelPopupDifficultyGuiElements difficultyOne = new LevelPopupDifficultyGuiElements();
    public LevelPopupDifficultyGuiElements difficultyTwo = new LevelPopupDifficultyGuiElements();
    public LevelPopupDifficultyGuiElements difficultyThree = new LevelPopupDifficultyGuiElements();

    [Serializable]
    public sealed class LocalizationTextKeys
    {
        public HashedIdentifier levelName;
        public HashedIdentifier levelDifficultyOneDescription;
        public HashedIdentifier levelDifficultyTwoDescription;
        public HashedIdentifier levelDifficultyThreeDescription;
    }

    [Serializable]
    public sealed class LevelPopupDifficultyGuiElements
    {
        public SpriteRendererToggle difficultyToggle;
        public GameObject starOneLocked;
        public GameObject starOneNotEarned;
        public GameObject starOneEarned;
        public GameObject starTwoLocked;
        public GameObject starTwoNotEarned;
        public GameObject starTwoEarned;
        public GameObject starThreeLocked;
        public GameObject starThreeNotEarned;
        public GameObject starThreeEarned;
    }
    #endregion

    // "Private" Variables
    #region Private Variables
    private static string maxTotalStarCount;
    /// <summary>
    /// Only one instance at a time keeps its latest-unlocked marker visible; UnlockLevel hides the
    /// marker on the previous holder before it takes over this slot.
    /// </summary>
    private static GuiLevelSelection lastLatestUnlockedLevelSelection;

    /// <summary>
    /// Reused for every star text update, so no new builder is allocated each time;
    /// SetTotalStarProgress clears it by setting Length to 0.
    /// </summary>
    private readonly StringBuilder totalStarProgressTextStringBuilder = new StringBuilder(8);

    private LanguageManager languageManager;
    private string currentLanguage;
    /// <summary>
    /// Guards against subscribing to OnChangeLanguage twice, and tells OnDestroy whether an
    /// unsubscribe is needed.
    /// </summary>
    private bool registeredToOnLanguageChanged;

    private Animator levelInfoPopupAnimator;
    private static class LevelInfoPopupAnimatorParameters
    {
        public static readonly int PopupActive = Animator.StringToHash("Active");
        public static readonly int NewLevelUnlocked = Animator.StringToHash("NewLevel");
    }

    // Event that is called on a OnClick event since the Inspector doesn't allow a ToggleEvent to be a parameter
    // Used so that we can simulate a Pointer Click event. This event will be passed to the ToggleEvent
    private PointerEventData onPointerClickFakeEvent;

    /// <summary>
    /// Written only by SetLevelIconLockState; IsLevelUnlocked treats both Unlocked and
    /// UnlockedSelected as unlocked.
    /// </summary>
    private LevelIconLockState currentLevelIconLockState;
    private enum LevelIconLockState : byte
    {
        Locked,
        Unlocked,
        UnlockedSelected
    }

    // Stores all the children that have a SpriteRenderer attached. Used for setting paths locked style
    private SpriteRenderer[] levelPathSpriteRenderers;

    /// <summary>
    /// Set by an unlock event and cleared on the next popup open, so the NewLevel animator flag is
    /// raised only on that first open.
    /// </summary>
    private bool displayOnNewLevelUnlockedOnFirstLevelInfoPopup;
    #endregion

    // Public Properties
    #region Public Properties
    [HideInInspector]
    public PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty SelectedLevelDifficulty { get; private set; }
    #endregion

    // Public Functions
    #region Public Functions
    //Functions from outside
    // access modifier: public, because this function has to be seen from outside
    public void SetItUp()
    {
        // GetComponent returns a GuiLevelSelection on this GameObject, so the static ends up
        // holding this component.
        guilevelselection = this.gameObject.GetComponent<GuiLevelSelection>();
    }

    public void LockLevel()
    {
        print("Lock" + levelId);

        // Locking is a full reset to the default look, including the closed popup and the
        // difficulty One texts; SelectedLevelDifficulty itself is not changed.
        InitializeDefault();
    }

    public void UnlockLevel(PlayerProfileData.UniqueGameData.CampaignProgress.LevelProgress levelProgress, bool isLatestUnlockedLevel, bool onNewLevelUnlockedEvent = false)
    {
        print("Unlock" + levelId);

        // The order sets the visuals first, then the progress, which may overwrite the selected
        // difficulty and the toggles, and then the latest-level marker.
        SetLevelIndexActive(true);
        SetLevelIconLockState(LevelIconLockState.Unlocked);
        SetLevelPathUnlocked(true);
        SetPlayButtonInteractable(true);

        UpdateLevelProgress(levelProgress);

        if(isLatestUnlockedLevel == true)
        {
            // This must run before the static is reassigned; after the assignment it would act on
            // this instance instead of the previous holder.
            HideLastLatestUnlockedLevelMarker();
            lastLatestUnlockedLevelSelection = this;
            SetLatestUnlockedLevelMarkerActive(true);
        }

        if(onNewLevelUnlockedEvent == true)
        {
            // The flag is only read when the popup next opens, which plays the new-level animation
            // once.
            displayOnNewLevelUnlockedOnFirstLevelInfoPopup = true;
            DisplayOnNewLevelUnlockedVfx();
        }
    }

    public void UpdateLevelProgress(PlayerProfileData.UniqueGameData.CampaignProgress.LevelProgress levelProgress)
    {
        SetDifficultySelectionInteractable(levelProgress.difficultyOneUnlocked, difficultyOne);
        SetDifficultySelectionInteractable(levelProgress.difficultyTwoUnlocked, difficultyTwo);
        SetDifficultySelectionInteractable(levelProgress.difficultyThreeUnlocked, difficultyThree);

        // The counts of all four difficulties are added, including the fourth, which has no star
        // row of its own; for example 3 + 2 + 0 + 0 shows "5 / 9".
        SetTotalStarProgress(levelProgress.difficultyOneStarCount +
                             levelProgress.difficultyTwoStarCount +
                             levelProgress.difficultyThreeStarCount +
                             levelProgress.difficultyFourStarCount);
        
        SetStarProgressForDifficulty(levelProgress.difficultyOneStarCount, levelProgress.difficultyOneUnlocked,
                                     difficultyOne);
        SetStarProgressForDifficulty(levelProgress.difficultyTwoStarCount, levelProgress.difficultyTwoUnlocked,
                                     difficultyTwo);
        SetStarProgressForDifficulty(levelProgress.difficultyThreeStarCount, levelProgress.difficultyThreeUnlocked,
                                     difficultyThree);

        // Runs last so the toggles and texts match the saved difficulty; a
        // lastPlayedLevelDifficulty of Four throws from the text and toggle switches.
        OverrideSelectedDifficulty(levelProgress.lastPlayedLevelDifficulty);
    }

    public void OnLevelSelected()
    {
        // Locked levels still open the popup but keep the locked icon.
        if (IsLevelUnlocked())
        {
            SetLevelIconLockState(LevelIconLockState.UnlockedSelected);
            
            // The marker is hidden while the popup is open and brought back by OnLevelDeselected.
            if (IsLatestUnlockedLevel())
                SetLatestUnlockedLevelMarkerActive(false);
        }

        SetLevelInfoPopupActive(true);

        // Re-applies the stored difficulty to the toggles each time the popup opens, so the
        // toggles show the current selection.
        ToggleSelectedDifficulty();
    }
    
    public void OnLevelDeselected()
    {
        if (IsLevelUnlocked())
        {
            SetLevelIconLockState(LevelIconLockState.Unlocked);

            if (IsLatestUnlockedLevel())
                SetLatestUnlockedLevelMarkerActive(true);
        }

        SetLevelInfoPopupActive(false);
    }

    private void OnLevelDifficultySelected(PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty selectedLevelDifficulty)
    {
        // Reached from a toggle listener only when the difficulty differs from the stored one, so
        // the text is reloaded only on a real change.
        SelectedLevelDifficulty = selectedLevelDifficulty;
        SetLevelNameAndDescriptionForDifficulty(selectedLevelDifficulty);
    }
    #endregion

    // Private Functions
    #region Private Functions

    #region Helpers
    #region Boolean Checks
    private bool IsLatestUnlockedLevel()
    {
        // Reads the shared static, so this compares against the instance that UnlockLevel last
        // marked as latest.
        return (lastLatestUnlockedLevelSelection.levelId == this.levelId);
    }

    private bool IsLevelUnlocked()
    {
        return (currentLevelIconLockState != LevelIconLockState.Locked);
    }
    #endregion

    #region Visual This
    private void SetLevelIndex()
    {
        levelIndex.text = levelId.ToString();
    }

    /// <summary>
    /// Exactly one of the three icon objects is left active, and the state field is updated only
    /// after a valid case.
    /// </summary>
    private void SetLevelIconLockState(LevelIconLockState levelIconLockState)
    {
        switch (levelIconLockState)
        {
            case LevelIconLockState.Locked:
                levelLocked.SetActive(true);
                levelUnlocked.SetActive(false);
                levelUnlockedSelected.SetActive(false);
                break;
            case LevelIconLockState.Unlocked:
                levelLocked.SetActive(false);
                levelUnlocked.SetActive(true);
                levelUnlockedSelected.SetActive(false);
                break;
            case LevelIconLockState.UnlockedSelected:
                levelLocked.SetActive(false);
                levelUnlocked.SetActive(false);
                levelUnlockedSelected.SetActive(true);
                break;
            default:
                throw new System.ComponentModel.InvalidEnumArgumentException();
        }
        
        currentLevelIconLockState = levelIconLockState;
    }

    private void SetLevelPathUnlocked(bool isUnlocked)
    {
        if (levelPathGroup == null)
            return;

        // The child renderers are looked up once and cached; children added under the group
        // afterwards are not picked up.
        if (levelPathSpriteRenderers == null)
            levelPathSpriteRenderers = levelPathGroup.GetComponentsInChildren<SpriteRenderer>();
        
        Sprite toSetSprite = (isUnlocked == true) ? levelPathUnlocked : levelPathLocked;

        for (int i = 0, count = levelPathSpriteRenderers.Length; i < count; i++)
        {
            levelPathSpriteRenderers[i].sprite = toSetSprite;
        }
    }

    private void SetTotalStarProgress(uint starCount)
    {
        // Clearing Length empties the reused builder; the text is then the count, " / ", and 9, so
        // a count of 0 shows "0 / 9".
        totalStarProgressTextStringBuilder.Length = 0;
        totalStarProgressTextStringBuilder.Append(starCount.ToString());
        totalStarProgressTextStringBuilder.Append(" / ");
        totalStarProgressTextStringBuilder.Append(9);
        
        starProgress.text = totalStarProgressTextStringBuilder.ToString();
    }

    private static void SetStarProgressForDifficulty(uint starCount, bool isDifficultyUnlocked, LevelPopupDifficultyGuiElements difficultyGuiElements)
    {
        // A locked difficulty shows three locked stars whatever its count, and every earned and
        // not-earned object is turned off.
        if (isDifficultyUnlocked == false)
        {
            difficultyGuiElements.starOneLocked.SetActive(true);
            difficultyGuiElements.starTwoLocked.SetActive(true);
            difficultyGuiElements.starThreeLocked.SetActive(true);
            
            difficultyGuiElements.starOneNotEarned.SetActive(false);
            difficultyGuiElements.starOneEarned.SetActive(false);
            difficultyGuiElements.starTwoNotEarned.SetActive(false);
            difficultyGuiElements.starTwoEarned.SetActive(false);
            difficultyGuiElements.starThreeNotEarned.SetActive(false);
            difficultyGuiElements.starThreeEarned.SetActive(false);
        
            return;
        }

        // Each star is earned once the count reaches its position and otherwise not earned. For
        // example, a count of 2 gives stars one and two earned and star three not earned. In every
        // branch exactly one of the three objects per star stays active.
        if (starCount >= 1)
        {
            difficultyGuiElements.starOneEarned.SetActive(true);
            difficultyGuiElements.starOneLocked.SetActive(false);
            difficultyGuiElements.starOneNotEarned.SetActive(false);
        }
        else
        {
            difficultyGuiElements.starOneNotEarned.SetActive(true);
            difficultyGuiElements.starOneLocked.SetActive(false);
            difficultyGuiElements.starOneEarned.SetActive(false);
        }

        if (starCount >= 2)
        {
            difficultyGuiElements.starTwoEarned.SetActive(true);
            difficultyGuiElements.starTwoLocked.SetActive(false);
            difficultyGuiElements.starTwoNotEarned.SetActive(false);
        }
        else
        {
            difficultyGuiElements.starTwoNotEarned.SetActive(true);
            difficultyGuiElements.starTwoLocked.SetActive(false);
            difficultyGuiElements.starTwoEarned.SetActive(false);
        }

        if (starCount >= 3)
        {
            difficultyGuiElements.starThreeEarned.SetActive(true);
            difficultyGuiElements.starThreeLocked.SetActive(false);
            difficultyGuiElements.starThreeNotEarned.SetActive(false);
        }
        else
        {
            difficultyGuiElements.starThreeNotEarned.SetActive(true);
            difficultyGuiElements.starThreeLocked.SetActive(false);
            difficultyGuiElements.starThreeEarned.SetActive(false);
        }
    }

    private void SetLevelIndexActive(bool setActive)
    {
        levelIndex.gameObject.SetActive(setActive);
    }

    private void SetLatestUnlockedLevelMarkerActive(bool setActive)
    {
        latestUnlockedLevelMarker.SetActive(setActive);
    }

    private void HideLastLatestUnlockedLevelMarker()
    {
        if (lastLatestUnlockedLevelSelection == null)
            return;

        // Animator parameters are written only once the Animator is initialized; the marker is
        // hidden in either case.
        if (lastLatestUnlockedLevelSelection.levelInfoPopupAnimator.isInitialized == true)
        {
            lastLatestUnlockedLevelSelection.levelInfoPopupAnimator.SetBool(LevelInfoPopupAnimatorParameters.PopupActive, false);
            lastLatestUnlockedLevelSelection.levelInfoPopupAnimator.SetBool(LevelInfoPopupAnimatorParameters.NewLevelUnlocked, false);
        }
        
        lastLatestUnlockedLevelSelection.latestUnlockedLevelMarker.SetActive(false);
    }

    private void DisplayOnNewLevelUnlockedVfx()
    {
        if (newLevelUnlockedVfx == null)
            return;

        newLevelUnlockedVfx.SetActive(true);
    }
    
    private void SetLevelInfoPopupActive(bool setActive)
    {
        // NewLevel is raised only when the popup opens while the unlock flag is set. Closing
        // lowers both flags.
        if (levelInfoPopupAnimator.isInitialized == true)
        {
            levelInfoPopupAnimator.SetBool(LevelInfoPopupAnimatorParameters.PopupActive, setActive);
            levelInfoPopupAnimator.SetBool(LevelInfoPopupAnimatorParameters.NewLevelUnlocked,
                                           setActive == true && displayOnNewLevelUnlockedOnFirstLevelInfoPopup == true);
        }

        // The flag is cleared on any open, even if the Animator was not yet initialized and no
        // animation played.
        if (setActive == true)
        {
            displayOnNewLevelUnlockedOnFirstLevelInfoPopup = false;
        }
    }

    private void SetLevelNameAndDescriptionForDifficulty(PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty levelDifficulty)
    {
        // The HashedIdentifier's string form is used as the localization key, and in the
        // descriptions "<br>" is turned into a line break.
        levelName.text = languageManager.GetTextValue(textKeys.levelName.ToString());

        switch (levelDifficulty)
        {
            case PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.One:
                levelDescription.text = languageManager.GetTextValue(textKeys.levelDifficultyOneDescription.ToString()).Replace("<br>","\n");
                break;
            case PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.Two:
                levelDescription.text = languageManager.GetTextValue(textKeys.levelDifficultyTwoDescription.ToString()).Replace("<br>","\n");
                break;
            case PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.Three:
                levelDescription.text = languageManager.GetTextValue(textKeys.levelDifficultyThreeDescription.ToString()).Replace("<br>","\n");
                break;
            // There is no description key for the fourth difficulty, so it throws just like an
            // unknown value.
            case PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.Four:
                throw new ArgumentOutOfRangeException();

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void SetPlayButtonInteractable(bool setInteractable)
    {
        playButton.interactable = setInteractable;
    }

    private static void SetDifficultySelectionInteractable(bool setInteractable, LevelPopupDifficultyGuiElements difficultyGuiElements)
    {
        difficultyGuiElements.difficultyToggle.interactable = setInteractable;
    }

    public void OverrideSelectedDifficulty(PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty levelDifficulty)
    {
        // Stores the difficulty first, because ToggleSelectedDifficulty reads it to choose which
        // toggle to switch on.
        SelectedLevelDifficulty = levelDifficulty;
        SetLevelNameAndDescriptionForDifficulty(levelDifficulty);
        ToggleSelectedDifficulty();
    }
    
    private void ToggleSelectedDifficulty()
    {
        // The chosen toggle is turned on and the other two are turned off. The toggle listeners
        // fire but skip OnLevelDifficultySelected, because the stored difficulty already matches.
        switch (SelectedLevelDifficulty)
        {
            case PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.One:
                SetToggleActive(difficultyOne.difficultyToggle, true);
                SetToggleActive(difficultyTwo.difficultyToggle, false);
                SetToggleActive(difficultyThree.difficultyToggle, false);
                break;
            case PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.Two:
                SetToggleActive(difficultyTwo.difficultyToggle, true);
                SetToggleActive(difficultyOne.difficultyToggle, false);
                SetToggleActive(difficultyThree.difficultyToggle, false);
                break;
            case PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.Three:
                SetToggleActive(difficultyThree.difficultyToggle, true);
                SetToggleActive(difficultyOne.difficultyToggle, false);
                SetToggleActive(difficultyTwo.difficultyToggle, false);
                break;
            case PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.Four:
                throw new ArgumentOutOfRangeException();
                
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    private void SetToggleActive(Toggle toggle, bool setActive)
    {
        // Returning early when the toggle already has the wanted state avoids a simulated click
        // that would flip it the wrong way.
        if (toggle.isOn == setActive)
            return;

        // The simulated click goes through the toggle's own click handling with a stored event,
        // since the Inspector cannot pass a ToggleEvent.
        // Functions should check if they need to update or keep it the same since there is no event
        toggle.OnPointerClick(onPointerClickFakeEvent);
        // Whatever the click handler did, this assignment leaves isOn equal to setActive.
        toggle.isOn = setActive;
    }
    #endregion

    #region Events
    private void OnLanguageChanged(LanguageManager currentLanguageManager)
    {
        // Texts are reloaded only when the culture differs from the last one applied;
        // currentLanguage is updated here to the newly loaded culture.
        if (currentLanguage.Equals(currentLanguageManager.CurrentlyLoadedCulture.languageCode,
                                   StringComparison.Ordinal) == true)
        {
            return;
        }

        currentLanguage = currentLanguageManager.CurrentlyLoadedCulture.languageCode;
        // Reloads the texts for the stored difficulty, so the popup keeps its selection after a
        // language switch.
        SetLevelNameAndDescriptionForDifficulty(SelectedLevelDifficulty);
    }
    #endregion

    #region Init
    // Initialize the events dynamically
    private void InitializeEvents()
    {
        // A new PointerClick entry is appended on every call; this runs only from Awake, so each
        // icon gets one entry.
        EventTrigger.Entry entryLevelSelectionClickEvent = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerClick
        };                                   
        entryLevelSelectionClickEvent.callback.AddListener((eventData) => { levelSelector.OnGuiLevelSelectionClicked(this); });
        GetComponent<EventTrigger>().triggers.Add(entryLevelSelectionClickEvent);

        if (registeredToOnLanguageChanged == false)
        {
            // languageManager must already be set by Awake before this subscription.
            languageManager.OnChangeLanguage += OnLanguageChanged;
            registeredToOnLanguageChanged = true;
        }

        // Replacing the event objects and then adding listeners means the code listeners sit on
        // the public event fields together with any Inspector listeners.
        playButton.onClick = onPlayButtonClicked;
        playButton.onClick.AddListener(() => { levelSelector.OnGuiLevelSelectionPlayButtonClicked(this); });

        closeButton.onClick = onCloseButtonClicked;
        closeButton.onClick.AddListener(() => { levelSelector.OnGuiLevelSelectionCloseButtonClicked(this); });

        difficultyOne.difficultyToggle.onValueChanged = onDifficultyOneToggleClicked;
        difficultyOne.difficultyToggle.onValueChanged.AddListener((toggleValue) =>
        {
            // Ignores the toggle being turned off, and ignores a turn-on that matches the stored
            // difficulty, as happens during ToggleSelectedDifficulty.
            if (toggleValue == true && SelectedLevelDifficulty != PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.One)
            {
                OnLevelDifficultySelected(PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.One);
            }
        });

        difficultyTwo.difficultyToggle.onValueChanged = onDifficultyTwoToggleClicked;
        difficultyTwo.difficultyToggle.onValueChanged.AddListener((toggleValue) =>
        {
            if (toggleValue == true && SelectedLevelDifficulty != PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.Two)
            {
                OnLevelDifficultySelected(PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.Two);
            }
        });

        difficultyThree.difficultyToggle.onValueChanged = onDifficultyThreeToggleClicked;
        difficultyThree.difficultyToggle.onValueChanged.AddListener((toggleValue) =>
        {
            if (toggleValue == true && SelectedLevelDifficulty != PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.Three)
            {
                OnLevelDifficultySelected(PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.Three);
            }
        });
    }

    private void InitializeDefault()
    {
        // Depends on the language manager and the Animator set in Awake, so LockLevel must not be
        // called before Awake.
        SetLevelIndex();
        SetLevelIndexActive(false);
        SetTotalStarProgress(0);
        
        SetLevelIconLockState(LevelIconLockState.Locked);
        SetLevelPathUnlocked(false);
        SetLatestUnlockedLevelMarkerActive(false);
        // Closing the popup here also clears any pending new-level animation flag.
        SetLevelInfoPopupActive(false);
        // The description is loaded for difficulty One without changing SelectedLevelDifficulty.
        SetLevelNameAndDescriptionForDifficulty(PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.One);
        SetStarProgressForDifficulty(0, false, difficultyOne);
        SetStarProgressForDifficulty(0, false, difficultyTwo);
        SetStarProgressForDifficulty(0, false, difficultyThree);
        
        SetPlayButtonInteractable(false);
        SetDifficultySelectionInteractable(false, difficultyOne);
        SetDifficultySelectionInteractable(false, difficultyTwo);
        SetDifficultySelectionInteractable(false, difficultyThree);
    }
    #endregion

    #region Asserts
    [Conditional("UNITY_ASSERTIONS")]
    private void AssertInspectorFieldsAreSet()
    {
        if (levelPathGroup != null)
            levelPathSpriteRenderers = levelPathGroup.GetComponentsInChildren<SpriteRenderer>();
    }
    #endregion
    #endregion
    #endregion

    #region Unity Functions
    /// <summary>
    /// The order matters: the language manager, the Animator and the stored click event must exist
    /// before InitializeEvents and before any lock or unlock call.
    /// </summary>
    private void Awake()
    {
        SetItUp();

        languageManager = LanguageManager.Instance;
        currentLanguage = languageManager.CurrentlyLoadedCulture.languageCode;
        levelInfoPopupAnimator = GetComponent<Animator>();

        onPointerClickFakeEvent = new PointerEventData(EventSystem.current);

        // This value will not change during play mode
        if (maxTotalStarCount == null)
        {
            uint difficultyCount = GameSettings.LevelDifficultyCount;
            uint starPerDifficultyCount = GameSettings.StarPerLevelDifficultyCount;
            
            // The product is computed as a uint and cached as text once for all instances, until
            // OnApplicationQuit clears it.
            maxTotalStarCount = (difficultyCount * starPerDifficultyCount).ToString();
        }

        InitializeEvents();
    }

    // Maintain Static Variables throughout Reload of the Application
    // Otherwise we'll have an error and the app will crash
    private void OnApplicationQuit()
    {
        // Clearing the statics lets the next Awake recompute the cached text, and drops the
        // reference to an instance from the finished run.
        maxTotalStarCount = null;
        lastLatestUnlockedLevelSelection = null;
    }

    private void OnDestroy()
    {
        // The null check covers a manager that is already gone during teardown.
        if (registeredToOnLanguageChanged == true && languageManager != null)
        {
            languageManager.OnChangeLanguage -= OnLanguageChanged;
            registeredToOnLanguageChanged = false;
        }
    }
    #endregion
}
