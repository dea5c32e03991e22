using System;
using System.Collections;
using UnityEngine;

#region Player Profile Data
/// <summary>
/// Stores all of the player's data including progressive stats, collectible unlocks, and settings.
/// </summary>
public sealed class PlayerProfile : SimpleSingleton<PlayerProfile>, IOnSceneLoadedSubscriber, IEventSubscriber
{
    public static PlayerProfile pp;
    #region Properties
    public bool IsPlayerProfileDataLoaded { get; private set; } = false;

    private CustomYieldInstruction currentSaveEntriesTask = null;
    // Create a property to determine if there's a current Save Player Profile Task running.
    public bool IsPlayerProfileSaving
    {
        get
        {
            return currentSaveEntriesTask != null && currentSaveEntriesTask.keepWaiting;
        }
    }

    public bool IsLoadingUniqueGameData { get; private set; } = false;
    #endregion

    #region Variables
    public readonly PlayerProfileData.GameOptions gameOptions = new PlayerProfileData.GameOptions();
    public readonly PlayerProfileData.AuthenticationData authenticationData = new PlayerProfileData.AuthenticationData();
    public readonly PlayerProfileData.SharedGameData sharedGameData = new PlayerProfileData.SharedGameData();
    public readonly PlayerProfileData.UniqueGameData uniqueGameData = new PlayerProfileData.UniqueGameData();

    private readonly LocalStorage localStorage = new LocalStorage();
    #endregion

    #region Public Methods
    /// <summary>
    /// Saves any loaded and changed player profile data to the player's local storage.
    /// </summary>
    /// <returns></returns>
    public CustomYieldInstruction SaveProfile()
    {
        // If there's a current Save Profile task running already, then don't allow another task to be run.
        if (IsPlayerProfileSaving)
        {
            Debug.LogWarning("A current Save Profile task is running, wait for it to complete!");
            // The running task is handed back so callers can still yield on it; changes made after
            // that save began are written only by a later SaveProfile call.
            return currentSaveEntriesTask;
        }

        return SaveUpdatedPlayerProfileAsync();
    }

    /// <summary>
    /// Loads the selected Uniquely Named Game data by index.
    /// </summary>
    /// <param name="uniqueGameDataIndex"></param>
    public void LoadUniqueGameData(byte uniqueGameDataIndex)
    {
        // Switching slots before the initial load has finished would save and compare against
        // default options, so the call is refused until LoadPlayerProfile sets the flag.
        if (IsPlayerProfileDataLoaded == false)
        {
            Debug.LogError("The Player Profile's intial data load hasn't been run yet. Wait for PlayerProfileEvents.OnLoadLocalStorageFinish() to be called for example.");
            return;
        }

        // Quit early if the user just selected the same Uniquely Named Game data 
        if (uniqueGameDataIndex == gameOptions.uniqueGameDataSelection.ActiveUniqueGameData)
        {
            return;
        }

        // If there's a current Load UniquelyNamedGameData task running already, then don't allow another task to be run.
        if (IsLoadingUniqueGameData)
        {
            Debug.LogWarning("A current Load Unique Game Data task is running, wait for it to complete!");
            return;
        }

        StartCoroutine(StartLoadUniqueGameData(uniqueGameDataIndex));
    }

    private IEnumerator StartLoadUniqueGameData(byte index)
    {
        IsLoadingUniqueGameData = true;
        // Events are raised only if a PlayerProfileEvents instance has already set itself in
        // Awake; HasInstance never triggers the tag lookup in Instance.
        if (PlayerProfileEvents.HasInstance()) PlayerProfileEvents.Instance.gameOptionEvents.onLoadUniqueGameDataSelectionStart.Invoke(this);

        // Unsaved changes belong to the slot being left: they are written there before the active
        // index changes, as a later save would write them into the chosen slot.
        yield return SaveUpdatedPlayerProfileAsync();

        // Determine if the selected Uniquely Named Game data has never been created before
        if (gameOptions.uniqueGameDataSelection.IsUniqueGameDataIndexOccupied(index) == false)
        {
            // Set the new Uniquely Named Game data as the active one.
            gameOptions.uniqueGameDataSelection.ActiveUniqueGameData = index;
            gameOptions.uniqueGameDataSelection.SetUniqueGameDataIndexOccupied(index);

            // Reset the active Uniquely Named Game data and save it to persistent storage
            uniqueGameData.Reset(false);
            // A new slot is never loaded from storage: its reset data and the occupied flag are
            // written out instead, so the next selection of this index takes the load branch.
            yield return SaveUpdatedPlayerProfileAsync();
        }
        else
        {
            // Set the active Uniquely Named Game data.
            gameOptions.uniqueGameDataSelection.ActiveUniqueGameData = index;

            // Save the changed Uniquely Named Game data option so that it stays the same after quiting the game.
            yield return SaveUpdatedPlayerProfileAsync();

            // Load and apply the selected Unique Game Data to the current player profile
            LocalStorageTasks.LoadEntriesTask getEntriesTask = localStorage.LoadEntries(LocalStorageUtilities.Entries.UniqueGameData);
            yield return getEntriesTask;

            // Assign the loaded game data to the player profile
            PlayerProfileData.UniqueGameData.Clone(uniqueGameData, getEntriesTask.GetLoadedEntries().uniqueGameData);
        }

        // The flag is cleared only at the end of the coroutine; if the coroutine stops early,
        // IsLoadingUniqueGameData stays true and every later LoadUniqueGameData call is rejected.
        IsLoadingUniqueGameData = false;
        if (PlayerProfileEvents.HasInstance()) PlayerProfileEvents.Instance.gameOptionEvents.onLoadUniqueGameDataSelectionFinish.Invoke(this);
    }
    #endregion

    #region Setup
    protected override void Awake()
    {
        StartCoroutine(LoadPlayerProfile());
    }

    private IEnumerator LoadPlayerProfile()
    {
        if (PlayerProfileEvents.HasInstance()) PlayerProfileEvents.Instance.profileLoadEvents.onLoadPlayerProfileStart.Invoke(this);

        if (localStorage.DoesStorageExist() == false)
        {
            // Create a new player profile file and save it.
            yield return CreateNewPlayerProfileFile();
        }
        else
        {
            // Load the player profile from storage and deserialize it into the containers
            LocalStorageTasks.LoadEntriesTask getEntriesTask = localStorage.LoadEntries(LocalStorageUtilities.Entries.All);
            yield return getEntriesTask;

            // Assign the new values to the current player profile
            LocalStorageUtilities.EntriesContainer loadedContainer = getEntriesTask.GetLoadedEntries();
            // The order of these clones does not matter; each copies into its own readonly field.
            PlayerProfileData.GameOptions.Clone(gameOptions, loadedContainer.gameOptions);
            PlayerProfileData.AuthenticationData.Clone(authenticationData, loadedContainer.authenticationData);
            PlayerProfileData.SharedGameData.Clone(sharedGameData, loadedContainer.sharedGameData);
            PlayerProfileData.UniqueGameData.Clone(uniqueGameData, loadedContainer.uniqueGameData);
        }

        // Set before the finish event fires, so finish listeners can already call
        // LoadUniqueGameData.
        IsPlayerProfileDataLoaded = true;

        if (PlayerProfileEvents.HasInstance()) PlayerProfileEvents.Instance.profileLoadEvents.onLoadPlayerProfileFinish.Invoke(this);

        // Automatically authenticate the player after this initial player profile load is finished.
        GameGlobals.Platform.authentication.AuthenticatePlayer(authenticationData.ActiveAuthenticationMethod);
    }

    /// <summary>
    /// Asynchronously saves all changed player profile data that's loaded in the Player Profile Manager.
    /// </summary>
    /// <returns></returns>
    private CustomYieldInstruction SaveUpdatedPlayerProfileAsync()
    {
        // Return early if no player profile data was changed
        if (gameOptions.IsDirty() == false
            && authenticationData.IsDirty() == false
            && sharedGameData.IsDirty() == false
            && uniqueGameData.IsDirty() == false)
        {
            // With nothing dirty, a completed instruction is returned and currentSaveEntriesTask
            // is left as it was, so IsPlayerProfileSaving does not report a save.
            return DoneYieldInstruction.Default;
        }

        // With no profile file (a reset of all progress deletes it), every entry goes to a new one, as on a first start.
        if (localStorage.DoesStorageExist() == false)
        {
            currentSaveEntriesTask = CreateNewPlayerProfileFile();
            return currentSaveEntriesTask;
        }

        // Construct an entry container object
        LocalStorageUtilities.EntriesContainer containerToSave = new LocalStorageUtilities.EntriesContainer
        {
            gameOptions = gameOptions.IsDirty() ? gameOptions : null,
            authenticationData = authenticationData.IsDirty() ? authenticationData : null,
            sharedGameData = sharedGameData.IsDirty() ? sharedGameData : null,
            uniqueGameData = uniqueGameData.IsDirty() ? uniqueGameData : null
        };

        currentSaveEntriesTask = localStorage.SaveEntries(containerToSave);
        return currentSaveEntriesTask;
    }

    /// <summary>
    /// Writes every entry of the player profile to a new file.
    /// </summary>
    private LocalStorageTasks.CreateNewStorageTask CreateNewPlayerProfileFile()
    {
        // Construct an entry container object
        LocalStorageUtilities.EntriesContainer containerToSave = new LocalStorageUtilities.EntriesContainer
        {
            gameOptions = gameOptions,
            authenticationData = authenticationData,
            sharedGameData = sharedGameData,
            uniqueGameData = uniqueGameData
        };

        return localStorage.CreateNewStorage(containerToSave);
    }

    protected override void OnDestroy()
    {
        localStorage.Dispose();
    }
    #endregion

    #region Events
    public void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode loadSceneMode)
    {
        // Progress is unlocked only when the main menu loads, meaning once after returning from a
        // level.
        if (!GameGlobals.IsMainMenu) return;

        UnlockLatestLevelIfWonAndSave();
    }
    #endregion

    #region Match2 specific
    private void UnlockLatestLevelIfWonAndSave()
    {
        if (!GameGlobals.GameSession.wasLastPlayedLevelWon) return;

        uint latestUnlocked = uniqueGameData.campaignProgress.GetLatestUnlockedLevel();

        // Only a win on the newest unlocked level unlocks another; replaying and winning an
        // earlier level changes nothing. For example, latest 5 and selected 5 unlocks 6, while
        // selected 3 returns here.
        if (GameGlobals.GameSession.selectedLevelId != latestUnlocked) return;

        uniqueGameData.campaignProgress.UnlockLevel(latestUnlocked + 1);

        // The returned instruction is not awaited; if a save is already running, this unlock is
        // not written until a later save.
        SaveProfile();
    }
    #endregion
}

/// <summary>
/// Thin wrappers with plain parameters so UnityEvents configured in scenes can call into the
/// profile.
/// </summary>
public sealed class PlayerProfileActions : MonoBehaviour
{
    /// <summary>
    /// Call to save any and all player profile information asynchronously in the Player Profile Manager through the Unity events.
    /// </summary>
    public void SaveProfile()
    {
        GameGlobals.PlayerProfile.SaveProfile();
    }

    /// <summary>
    /// Call to load a new Uniquely Named Game Data into the Player Profile Manager so that the game can be played independently
    /// </summary>
    /// <param name="uniqueGameDataSlot"></param> A 1 based index a value from 1 to 256.
    public void LoadUniqueGameData(int uniqueGameDataSlot)
    {
        // The slot number is 1-based and the stored index 0-based, so slot 1 maps to index 0 and
        // slot 256 to index 255; Convert.ToByte throws OverflowException for 0 or anything above
        // 256 instead of wrapping.
        GameGlobals.PlayerProfile.LoadUniqueGameData(Convert.ToByte(uniqueGameDataSlot - 1));
    }
}

public sealed class PlayerProfileEvents : MonoBehaviour
{
    public ProfileLoadEvents profileLoadEvents = new ProfileLoadEvents();
    [Serializable] public sealed class LoadEvent : UnityEngine.Events.UnityEvent<PlayerProfile> { }

    public PlatformEvents platformEvents = new PlatformEvents();
    [Serializable] public sealed class AuthenticationEvent : UnityEngine.Events.UnityEvent<PlayerProfileData.AuthenticationData.AuthenticationMethod> { }
    [Serializable] public sealed class CurrencyUpdateEvent : UnityEngine.Events.UnityEvent<uint> { }
    [Serializable] public sealed class StarsUpdateEvent : UnityEngine.Events.UnityEvent<uint> { }
    [Serializable] public sealed class LevelUnlockedEvent : UnityEngine.Events.UnityEvent<uint, PlayerProfileData.UniqueGameData.CampaignProgress.LevelProgress> { }
    [Serializable] public sealed class LevelProgressEvent : UnityEngine.Events.UnityEvent<uint, PlayerProfileData.UniqueGameData.CampaignProgress.LevelProgress> { }
    [Serializable] public sealed class InventoryUpdateEvent : UnityEngine.Events.UnityEvent<HashedIdentifier, uint> { }

    public GameOptionEvents gameOptionEvents = new GameOptionEvents();
    [Serializable] public sealed class AuthenticationMethodChangedEvent : UnityEngine.Events.UnityEvent<PlayerProfileData.AuthenticationData.AuthenticationMethod, string> { }
    [Serializable] public sealed class VolumeSettingChangedEvent : UnityEngine.Events.UnityEvent<byte> { }
    [Serializable] public sealed class GraphicsSettingChangedEvent : UnityEngine.Events.UnityEvent<PlayerProfileData.GameOptions.GraphicsQuality> { }

    public AuthenticationDataEvents authenticationDataEvents = new AuthenticationDataEvents();
    public UniqueGameDataEvents uniqueGameDataEvents = new UniqueGameDataEvents();

    [Serializable] public sealed class ProfileLoadEvents
    {
        public LoadEvent onLoadPlayerProfileStart = new LoadEvent();
        public LoadEvent onLoadPlayerProfileFinish = new LoadEvent();
    }

    [Serializable] public sealed class PlatformEvents
    {
        public AuthenticationEvent onAuthenticatePlayerStart = new AuthenticationEvent();
        public AuthenticationEvent onAuthenticatePlayerFinish = new AuthenticationEvent();
    }

    [Serializable] public sealed class GameOptionEvents
    {
        public LoadEvent onLoadUniqueGameDataSelectionStart = new LoadEvent();
        public LoadEvent onLoadUniqueGameDataSelectionFinish = new LoadEvent();
        public VolumeSettingChangedEvent onVolumeSettingChanged = new VolumeSettingChangedEvent();
        public GraphicsSettingChangedEvent onGraphicsSettingChanged = new GraphicsSettingChangedEvent();
    }

    [Serializable] public sealed class AuthenticationDataEvents
    {
        public AuthenticationMethodChangedEvent onAuthenticationMethodChanged = new AuthenticationMethodChangedEvent();
    }

    [Serializable] public sealed class UniqueGameDataEvents
    {
        public CurrencyEvents currencyUpdateEvents = new CurrencyEvents();
        public CampaignProgressEvents campaignProgressEvents = new CampaignProgressEvents();
        public InventoryEvents inventoryEvents = new InventoryEvents();

        [Serializable] public sealed class CurrencyEvents
        {
            public CurrencyUpdateEvent onStandardCurrencyUpdate = new CurrencyUpdateEvent();
            public CurrencyUpdateEvent onPremiumCurrencyUpdate = new CurrencyUpdateEvent();
        }

        [Serializable] public sealed class CampaignProgressEvents
        {
            public StarsUpdateEvent onStarsUpdate = new StarsUpdateEvent();
            public LevelUnlockedEvent onLevelUnlocked = new LevelUnlockedEvent();
            public LevelProgressEvent onLevelProgress = new LevelProgressEvent();
        }

        [Serializable] public sealed class InventoryEvents
        {
            public InventoryUpdateEvent onInventoryUpdate = new InventoryUpdateEvent();
        }
    }

    private static PlayerProfileEvents instance;

    private void Awake()
    {
        // The most recently awakened component wins, and OnDestroy clears the field even if
        // another instance replaced it.
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Falls back to finding the object tagged PlayerProfile when no instance has registered yet;
    /// GetComponent on a missing object throws NullReferenceException.
    /// </summary>
    public static PlayerProfileEvents Instance { get
        {
            if (instance != null) return instance;

            instance = GameObject.FindGameObjectWithTag("PlayerProfile").GetComponent<PlayerProfileEvents>();
            return instance;
        }
    }

    public static bool HasInstance()
    {
        return instance != null;
    }
}
#endregion
