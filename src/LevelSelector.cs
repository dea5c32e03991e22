/*
 * Lets the player step through campaign levels spread over several planets, keeping one level
 * selection focused at a time and moving an orbit camera to it. Awake builds an array that maps
 * each level id, offset by firstLevelId, to its planet and GUI selection, and every lookup indexes
 * that array. Focusing a level on the current planet sets the arrow buttons and zooms the camera
 * in directly. A level on another planet first disables the arrows and runs a coroutine that
 * glides the camera over, which then re-enters the focus routine. Playing stores the level id and
 * difficulty in the game session and asks LoadingManager to load the level's scene.
 */
using System;
using System.Collections.Generic;
using static PlayerProfileData.UniqueGameData;
using UnityEngine;
using UnityEngine.UI;

public sealed class LevelSelector : MonoBehaviour
{
    /// <summary>
    /// Pairs a level's GUI selection with the planet that holds it, one entry per level id in the
    /// firstLevelId..lastLevelId range.
    /// </summary>
    private struct LevelSelectionDetails
    {
        public LevelSelectionPlanet levelSelectionPlanet;
        public GuiLevelSelection guiLevelSelection;
    }


    [Header("References")]
    public OrbitCamera orbitCamera;
    public List<LevelSelectionPlanet> levelSelectionPlanets = new List<LevelSelectionPlanet>();

    [Header("Gui Elements")]
    public Button selectNextLevelButton;
    public Button selectPreviousLevelButton;
    public Button playSelectedLevelButton;

    [Header("Settings")]
    public uint firstLevelId;
    public uint lastLevelId;


    /// <summary>
    /// Indexed by levelId - firstLevelId and filled once in Awake; with firstLevelId 1, level 5
    /// sits at index 4.
    /// </summary>
    private LevelSelectionDetails[] levelSelectionDetailsList;

    private GuiLevelSelection currentFocusedLevelSelection;
    /// <summary>
    /// Planet the camera is at, compared by PlanetId to decide whether a focus change must move the
    /// camera. It starts as the first level's planet and is updated when a planet move begins, not
    /// when it ends.
    /// </summary>
    private LevelSelectionPlanet currentFocusedLevelSelectionPlanet;

    private Coroutine runningFocusOnLevelSelectionPlanetCoroutine;

    private CampaignProgress campaignProgress;


    public void LookAtLastPlayedLevelSelection()
    {
        GuiLevelSelection lastPlayedLevelSelection = GetLevelSelectionForLastPlayedLevel();
        Transform levelSelectionPlanetTransform = GetLevelSelectionPlanetForLevelId(lastPlayedLevelSelection.levelId).PlanetTransform;
        // The camera faces from this transform toward the planet, so the first view matches the
        // level's unfocused view.
        Transform unselectedFocusTransform = lastPlayedLevelSelection.unselectedFocusTransform;

        //---------------------------

        // Set camera general position (nearby the last played / latest unlocked level selection).
        orbitCamera.transform.position = levelSelectionPlanetTransform.position;

        // Look slightly upwards (use the starting 'normal' direction of the last played level selection).
        orbitCamera.transform.rotation = Quaternion.LookRotation((levelSelectionPlanetTransform.position - unselectedFocusTransform.position), unselectedFocusTransform.up);
    }

    /// <summary>
    /// Picks the level to return to after a level ends; a session level id of 0 means there is
    /// nothing to focus.
    /// </summary>
    public void FocusLastPlayedOrNewUnlockedLevelSelection()
    {
        // Don't do anything if there is no valid selected level ID
        if (GameGlobals.GameSession.selectedLevelId == 0)
            return;

        // A win on the level just before the latest unlocked one moves focus to the newly unlocked
        // level; any other case refocuses the played level. For example, with level 5 as latest
        // unlocked, winning level 4 focuses 5, while losing level 4 or winning level 2 focuses the
        // played level.
        uint levelIdToFocus = GameGlobals.GameSession.wasLastPlayedLevelWon && GameGlobals.GameSession.selectedLevelId == campaignProgress.GetLatestUnlockedLevel() - 1 ? campaignProgress.GetLatestUnlockedLevel() : GameGlobals.GameSession.selectedLevelId;
        GuiLevelSelection levelSelectionToFocus = GetLevelSelectionForLevelId(levelIdToFocus);
        FocusOnLevelSelection(levelSelectionToFocus);
    }


    //******************
    // Event Callback Methods
    //******************
    public void OnGuiLevelSelectionClicked(GuiLevelSelection levelSelection)
    {
        FocusOnLevelSelection(levelSelection);
    }

    public void OnGuiLevelSelectionPlayButtonClicked(GuiLevelSelection levelSelection)
    {
        // As the play-selected button does, the session learns the level and difficulty first.
        GameGlobals.GameSession.selectedLevelId = levelSelection.levelId;
        GameGlobals.GameSession.selectedLevelDifficulty = levelSelection.SelectedLevelDifficulty;
        GameGlobals.AudioManager.PlaySoundOnce(GameGlobals.AudioManager.audioClips.levelSelectionPlayButtonClicked);

        // LoadingManager only records the request here and starts loading from its own Update, so
        // the selector keeps running until the scene changes.
        LoadingManager.LoadScene(levelSelection.sceneToLoad);
    }

    public void OnGuiLevelSelectionCloseButtonClicked(GuiLevelSelection levelSelection)
    {
        GameGlobals.AudioManager.PlaySoundOnce(GameGlobals.AudioManager.audioClips.levelSelectionCloseButtonClicked);

        // Unfocusing re-enables both arrows, even at either end of the range.
        UnfocusFromLevelSelection(levelSelection);
    }

    /// <summary>
    /// With nothing focused, the first press only focuses the latest unlocked level and returns
    /// before the arrow sound; later presses step up one id at a time.
    /// </summary>
    private void OnGuiSelectNextLevelButtonClicked()
    {
        // First start with the latest unlocked level selection.
        if (!IsFocusedOnLevelSelection())
        {
            GuiLevelSelection levelSelectionToFocus = GetLevelSelectionForLevelId(campaignProgress.GetLatestUnlockedLevel());
            FocusOnLevelSelection(levelSelectionToFocus);

            return;
        }

        // Do nothing if the currently focused level selection is the last level in the list.
        uint levelIdToFocus = currentFocusedLevelSelection.levelId;
        // Stopping at lastLevelId keeps levelIdToFocus + 1 inside the array.
        if (levelIdToFocus >= lastLevelId)
            return;

        //---------------------------

        GuiLevelSelection nextLevelSelection = GetLevelSelectionForLevelId(levelIdToFocus + 1);
        FocusOnLevelSelection(nextLevelSelection);

        GameGlobals.AudioManager.PlaySoundOnce(GameGlobals.AudioManager.audioClips.levelSelectionArrowButtonClicked);
    }

    private void OnGuiSelectPreviousLevelButtonClicked()
    {
        // First start with the latest unlocked level selection.
        if (!IsFocusedOnLevelSelection())
        {
            // Math.Max keeps the target at level 1 when the latest unlocked level is 1, instead of
            // 1 - 1 = 0.
            GuiLevelSelection levelSelectionToFocus = GetLevelSelectionForLevelId(Math.Max(1, campaignProgress.GetLatestUnlockedLevel() - 1));
            FocusOnLevelSelection(levelSelectionToFocus);

            return;
        }

        // Do nothing if the currently focused level selection is the first level in the list.
        uint levelIdToFocus = currentFocusedLevelSelection.levelId;
        // Stopping at firstLevelId keeps levelIdToFocus - 1 from going below the first array slot.
        if (levelIdToFocus <= firstLevelId)
            return;

        //---------------------------

        GuiLevelSelection previousLevelSelection = GetLevelSelectionForLevelId(levelIdToFocus - 1);
        FocusOnLevelSelection(previousLevelSelection);

        GameGlobals.AudioManager.PlaySoundOnce(GameGlobals.AudioManager.audioClips.levelSelectionArrowButtonClicked);
    }

    /// <summary>
    /// Reads the focused selection for its id, difficulty and scene, so a selection must be focused
    /// when this button is pressed.
    /// </summary>
    private void OnGuiPlaySelectedLevelButtonClicked()
    {
        GameGlobals.GameSession.selectedLevelId = currentFocusedLevelSelection.levelId;
        GameGlobals.GameSession.selectedLevelDifficulty = currentFocusedLevelSelection.SelectedLevelDifficulty;
        GameGlobals.AudioManager.PlaySoundOnce(GameGlobals.AudioManager.audioClips.levelSelectedPlayButtonClicked);

        LoadingManager.LoadScene(currentFocusedLevelSelection.sceneToLoad);
    }

    //***************

    private bool IsFocusedOnLevelSelection()
    {
        return currentFocusedLevelSelection != null;
    }
    private bool IsSwitchingPlanetFocus()
    {
        return (runningFocusOnLevelSelectionPlanetCoroutine != null);
    }

    /// <summary>
    /// Reached from clicks, the arrow buttons, FocusLastPlayedOrNewUnlockedLevelSelection and the
    /// end of the planet move coroutine. The old selection is unfocused first so it gets
    /// OnLevelDeselected and the camera's unfocus move before the new one becomes current.
    /// </summary>
    private void FocusOnLevelSelection(GuiLevelSelection levelSelection)
    {
        // First unfocus the current focused level selection (if any).
        if (IsFocusedOnLevelSelection())
            UnfocusFromLevelSelection(currentFocusedLevelSelection);


        // Set the the given level selection as new focused level selection.
        currentFocusedLevelSelection = levelSelection;

        //---------------------------

        // Change planet if necessary (as well as handling the corresponding gui buttons).
        LevelSelectionPlanet levelSelectionPlanet = GetLevelSelectionPlanetForLevelId(levelSelection.levelId);

        // On a planet switch the arrows stay disabled until the coroutine calls back here. That
        // second call unfocuses and refocuses the same selection, since it is already current,
        // then takes the same-planet branch because the planet field was updated when the move
        // began.
        if (currentFocusedLevelSelectionPlanet.PlanetId != levelSelectionPlanet.PlanetId)
        {
            SetSelectNextLevelButtonInteractable(false);
            SetSelectPreviousLevelButtonInteractable(false);

            StartFocusOnLevelSelectionOnDifferentPlanet(levelSelection, levelSelectionPlanet);
        }
        else
        {
            // Each arrow is enabled unless the selection sits at that end; with range 1..10, level
            // 10 disables only the next button.
            SetSelectNextLevelButtonInteractable(!(levelSelection.levelId == lastLevelId));
            SetSelectPreviousLevelButtonInteractable(!(levelSelection.levelId == firstLevelId));

            //---------------------------

            // Notify it being selected.
            levelSelection.OnLevelSelected();

            // Focus the camera of the OrbitCamera by smoothly changing its values.
            orbitCamera.FocusOnLevel(levelSelection.selectedFocusTransform);
        }
    }

    /// <summary>
    /// Both arrows are re-enabled here regardless of position; a following focus call sets them
    /// again.
    /// </summary>
    private void UnfocusFromLevelSelection(GuiLevelSelection levelSelection)
    {
        // Forget the currently focused level selection.
        currentFocusedLevelSelection = null;

        //---------------------------

        SetSelectNextLevelButtonInteractable(true);
        SetSelectPreviousLevelButtonInteractable(true);

        // Notify it being deselected.
        levelSelection.OnLevelDeselected();

        // Unfocus the camera of the OrbitCamera by smoothly changing its values.
        orbitCamera.UnfocusFromLevel(levelSelection.unselectedFocusTransform);
    }


    /// <summary>
    /// Stopping the running move first means only one camera move runs, and the stopped one never
    /// reaches its refocus, so only the newest target gets focused.
    /// </summary>
    private void StartFocusOnLevelSelectionOnDifferentPlanet(GuiLevelSelection levelSelectionToFocus, LevelSelectionPlanet levelSelectionPlanetToFocus)
    {
        // Stop current running FocusOn coroutine if any.
        if (IsSwitchingPlanetFocus())
        {
            StopCoroutine(runningFocusOnLevelSelectionPlanetCoroutine);
        }

        // Start new running FocusOn coroutine.
        runningFocusOnLevelSelectionPlanetCoroutine = StartCoroutine(FocusOnLevelSelectionOnDifferentPlanet(levelSelectionToFocus, levelSelectionPlanetToFocus));
    }

    private System.Collections.IEnumerator FocusOnLevelSelectionOnDifferentPlanet(GuiLevelSelection levelSelection, LevelSelectionPlanet levelSelectionPlanet)
    {
        currentFocusedLevelSelectionPlanet = levelSelectionPlanet;
        var planetToFocusTransform = currentFocusedLevelSelectionPlanet.PlanetTransform;
        // Each fixed step closes a fraction of the remaining gap; with a fraction of 0.04 a 30
        // unit gap becomes 28.8. The loop ends within 3 units and the position is then snapped.
        // Vector3.Lerp clamps the fraction at 1, so a large step lands on the planet at once.
        while (Vector3.Distance(planetToFocusTransform.position, orbitCamera.transform.position) > 3.0f)
        {
            orbitCamera.transform.position = Vector3.Lerp(orbitCamera.transform.position, planetToFocusTransform.position, Time.deltaTime * 2 * TimeManager.instance.GetSet_ScaleTimeGui);

            yield return new WaitForFixedUpdate();
        }
        orbitCamera.transform.position = planetToFocusTransform.position;

        yield return new WaitForFixedUpdate();

        // Cleared before the refocus so the re-entered FocusOnLevelSelection sees no move running.
        runningFocusOnLevelSelectionPlanetCoroutine = null;
        FocusOnLevelSelection(levelSelection);
    }



    private GuiLevelSelection GetLevelSelectionForLastPlayedLevel()
    {
        // A last played id of 0 is treated as level 1.
        uint levelIdToGet = campaignProgress.LastPlayedLevelId == 0 ? 1 : campaignProgress.LastPlayedLevelId;
        return GetLevelSelectionForLevelId(levelIdToGet);
    }
    /// <summary>
    /// The subtraction is done in uint, so an id below firstLevelId wraps to a large value and
    /// Convert.ToInt32 throws OverflowException; an id above lastLevelId indexes past the array.
    /// </summary>
    private GuiLevelSelection GetLevelSelectionForLevelId(uint levelId)
    {
        int levelSelectionDetailIndex = Convert.ToInt32((levelId - firstLevelId));
        return levelSelectionDetailsList[levelSelectionDetailIndex].guiLevelSelection;
    }



    public void TutorialMenuInit()
    {
        TutorialBase.instance.EvaluateTutorial(TutorialStep.Menu_Options);
    }

    /// <summary>
    /// Same index rule as GetLevelSelectionForLevelId, returning the planet half of the entry.
    /// </summary>
    private LevelSelectionPlanet GetLevelSelectionPlanetForLevelId(uint levelId)
    {
        int levelSelectionDetailIndex = Convert.ToInt32((levelId - firstLevelId));

        return levelSelectionDetailsList[levelSelectionDetailIndex].levelSelectionPlanet;
    }



    private void SetSelectNextLevelButtonInteractable(bool setActive)
    {
        selectNextLevelButton.interactable = setActive;
    }

    private void SetSelectPreviousLevelButtonInteractable(bool setActive)
    {
        selectPreviousLevelButton.interactable = setActive;
    }


    //****************
    // Initialization
    //****************
    private void Awake()
    {
        // CampaignProgress is part of the permanent PlayerProfile.uniqueGameData, so it can be safely assumed, that it is not null.
        campaignProgress = GameGlobals.PlayerProfile.uniqueGameData.campaignProgress;

        selectNextLevelButton.onClick.AddListener(OnGuiSelectNextLevelButtonClicked);
        selectPreviousLevelButton.onClick.AddListener(OnGuiSelectPreviousLevelButtonClicked);
        playSelectedLevelButton.onClick.AddListener(OnGuiPlaySelectedLevelButtonClicked);

        // Both arrows start enabled. The array must be built before the first planet lookup below,
        // which reads it.
        SetSelectNextLevelButtonInteractable(true);
        SetSelectPreviousLevelButtonInteractable(true);

        //---------------------------

        // Restructure the LevelSelection list based on the firstLevelId and lastLevelId to support an unordered arrangement too (Unity Inspector support) and a much quicker access for level retrieval.
        CreateSortedLevelSelectionDetailsList();

        // Set base value for internal planet change comparison.
        currentFocusedLevelSelectionPlanet = GetLevelSelectionPlanetForLevelId(firstLevelId);
    }

    /// <summary>
    /// For each id in range, planets are scanned in list order and the first planet whose group has
    /// that id supplies the entry, so a level on two planets goes to the earlier one. Entries fill
    /// consecutive slots, so every id in range must be found on some planet for slot index to equal
    /// levelId - firstLevelId.
    /// </summary>
    private void CreateSortedLevelSelectionDetailsList()
    {

        int numPlanets = levelSelectionPlanets.Count;
        // For example, firstLevelId 1 and lastLevelId 12 give 12 slots.
        uint numLevels = (lastLevelId - firstLevelId) + 1;
        levelSelectionDetailsList = new LevelSelectionDetails[Convert.ToInt32(numLevels)];


        int detailInputIndex = 0;
        for (uint levelIndex = firstLevelId; levelIndex <= lastLevelId; levelIndex++)
        {
            for (int planetIndex = 0; planetIndex < numPlanets; planetIndex++)
            {
                GuiLevelSelection levelSelection;

                if (levelSelectionPlanets[planetIndex].GuiLevelSelectionGroup.TryGetGuiLevelSelectionForLevelId(levelIndex, out levelSelection))
                {
                    levelSelectionDetailsList[detailInputIndex].levelSelectionPlanet = levelSelectionPlanets[planetIndex];
                    levelSelectionDetailsList[detailInputIndex].guiLevelSelection = levelSelection;
                    detailInputIndex++;

                    break;
                }
            }
        }
    }
}
