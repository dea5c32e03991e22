/*
 * Drives the whole game player through boot, sign-in, profile saving, save slots, the legacy menu
 * save, progress reset and quit, and checks what each leaves on disk and in memory. Each test
 * starts the player with StartGame, waits with WaitForMainMenu until the profile is loaded, signed
 * in and saved, then acts on GameGlobals.PlayerProfile or on a mySave built by MakeSave.
 * RestartGame and the reset-then-StartGame sequences reboot on the same data folder, so the files
 * written in one run are read back in the next. The constructor clears GSBackend's state for each
 * test, and Dispose quits any game a test left running.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Difficulty = PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty;
using Method = PlayerProfileData.AuthenticationData.AuthenticationMethod;

public class BootAndSaveTests : PlayerTest
{
    public BootAndSaveTests()
    {
        // The data path is cleared before Reset, so each test's backend starts without the
        // previous test's setting.
        GSBackend.DataFilePath = null;
        GSBackend.Reset();
    }

    public override void Dispose()
    {
        // A quit clears GameGlobals.GlobalMonoBehaviour, so a test that already quit is not quit a
        // second time.
        if (GameGlobals.GlobalMonoBehaviour != null) QuitGame();
        base.Dispose();
    }

    static void SceneBasics(string cameraName)
    {
        // The camera's MainCamera tag lets tests find it later through GameGlobals.MainCamera.
        new GameObject(cameraName, typeof(Camera)) { tag = "MainCamera" };
        new GameObject("AudioManager", typeof(AudioSource), typeof(AudioManager)) { tag = "AudioManager" };
    }

    // Starts the player as a device does: GameGlobals' services, then the PreLoader scene (plus the caller's objects), which loads MainMenu.
    protected static void StartGame(Action preLoaderScene = null)
    {
        // PreLoader is the first build scene and so the one Boot opens; MainMenu is listed so
        // PreLoader can load it.
        PlayerHost.SetBuildScenes("PreLoader", "MainMenu");
        PlayerHost.RegisterScene("PreLoader", () =>
        {
            SceneBasics("PreLoaderCamera");
            preLoaderScene?.Invoke();
            // The PreLoader is made after the caller's objects, so the callback runs before the
            // loading starts.
            new GameObject("PreLoader").AddComponent<PreLoader>().m_preloadText = new GameObject("LoadingText").AddComponent<Text>();
        });
        PlayerHost.RegisterScene("MainMenu", () => SceneBasics("MenuCamera"));
        PlayerHost.RealTime = true;
        // Boot is given the game assembly, where it looks for the game's start-up code such as
        // GameGlobals.
        PlayerHost.Boot(typeof(GameGlobals).Assembly);
    }

    // Runs until the main menu shows, the profile has loaded and the device sign-in has saved it.
    protected static PlayerProfile WaitForMainMenu()
    {
        // All three conditions must hold together within a limit of 1200; reaching the menu alone
        // does not mean the sign-in has finished.
        Assert.True(PlayerHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu" && GameGlobals.PlayerProfile.IsPlayerProfileDataLoaded
                                              && GameGlobals.Platform.authentication.IsAuthenticated, 1200), "the game starts and signs in");
        // A few more frames let the save started by the sign-in get under way, so WaitForSave does
        // not pass before that save has begun.
        PlayerHost.Frames(3);
        return WaitForSave(GameGlobals.PlayerProfile);
    }

    protected static PlayerProfile WaitForSave(PlayerProfile profile)
    {
        // A save counts as finished only when neither saving nor loading of the unique game data
        // is still running.
        Assert.True(PlayerHost.RunUntil(() => !profile.IsPlayerProfileSaving && !profile.IsLoadingUniqueGameData), "the profile is saved");
        return profile;
    }

    protected static void QuitGame()
    {
        // Quit returns true when the player stops at once. It returns false when it must wait for
        // the backend to shut down, and then frames run until HasQuit, within a limit of 600.
        if (!PlayerHost.Quit()) Assert.True(PlayerHost.RunUntil(() => PlayerHost.HasQuit, 600), "the game quits");
    }

    // Quits, then starts the player again on the same device (same data folder).
    protected static PlayerProfile RestartGame()
    {
        QuitGame();
        // Reset clears the host between runs, but the data folder stays, so the new start reads
        // the files the last run wrote.
        PlayerHost.Reset();
        StartGame();
        return WaitForMainMenu();
    }

    // The menu's legacy save object as the scene holds it: its skin unlocker (a lock sign per skin) and the currency texts.
    protected static mySave MakeSave(out PlayerProfileGuiUpdater texts, out GameObject[] lockSigns)
    {
        // Twenty lock signs, one for each skin; UnlockedSkins elsewhere in this file is a 20-entry
        // array.
        GameObject[] signs = Enumerable.Range(0, 20).Select(i => new GameObject("Lock" + i)).ToArray();
        SkinUnlocker skins = Spawn<SkinUnlocker>("Skins", s => Set(s, "lockedSigns", signs));
        var updaterObject = new GameObject("Currencies");
        // The updater stays inactive until its four texts are set and the save references it.
        // Unity holds back an inactive object's Awake, so the updater wakes only with its texts in
        // place.
        updaterObject.SetActive(false);
        PlayerProfileGuiUpdater updater = updaterObject.AddComponent<PlayerProfileGuiUpdater>();
        updater.reinforceText = new GameObject("Rein").AddComponent<Text>();
        updater.energyText = new GameObject("Energy").AddComponent<Text>();
        updater.creditsText = new GameObject("Credits").AddComponent<Text>();
        updater.pirateCoinsText = new GameObject("Coins").AddComponent<Text>();
        mySave save = Spawn<mySave>("SaveManager", s => { s.skinUnlocker = skins; s.Updater = updater; });
        updaterObject.SetActive(true);
        texts = updater;
        lockSigns = signs;
        return save;
    }

    /// <summary>
    /// The legacy save's file, next to the profile file in the player's persistent data folder.
    /// </summary>
    static string LegacyFile => Path.Combine(Application.persistentDataPath, "playerinfo.dat");

    [Fact]
    public void StartBootsTheServicesCreatesTheProfileSignsInThenLoadsTheProfileOnTheNextStart()
    {
        bool servicesReady = false;
        PlayerProfile bootProfile = null;
        // The callback runs inside the PreLoader scene, so it sees GameGlobals as it is at the
        // first scene's start.
        StartGame(() =>
        {
            // The first scene wakes after GameGlobals has made and initialized every service.
            bootProfile = GameGlobals.PlayerProfile;
            servicesReady = GameGlobals.GlobalMonoBehaviour != null && GameGlobals.AsyncTaskQueue != null && GameGlobals.LocalizedTextFormatter != null
                            && GameGlobals.SpriteAtlasResourceDatabase != null && GameGlobals.GameSession != null
                            && UnityEngine.Object.FindObjectOfType<GameSparksUnity>() != null && bootProfile != null;
        });
        Assert.True(servicesReady);
        // Right when the profile is ready, before the sign-in answer comes: a new profile, no method yet.
        Assert.True(PlayerHost.RunUntil(() => bootProfile.IsPlayerProfileDataLoaded));
        // Method.Unset shows that the sign-in has not yet answered when the profile first reports
        // loaded.
        Assert.Equal(Method.Unset, bootProfile.authenticationData.ActiveAuthenticationMethod);

        PlayerProfile profile = WaitForMainMenu();
        Assert.True(File.Exists(LocalStorage.FilePath), "the first start creates the profile file");
        Assert.Same(bootProfile, profile);
        Assert.True(GameGlobals.GlobalMonoBehaviour != null);
        Assert.Equal("MenuCamera", GameGlobals.MainCamera.name);
        Assert.Equal(Method.Device, profile.authenticationData.ActiveAuthenticationMethod);
        string deviceId = profile.authenticationData.GetAuthenticationId(Method.Device);
        // The device sign-in uses the Android instance id as the id it stores.
        Assert.Equal(AndroidSdk.GetInstanceId(), deviceId);

        // The next start reads the saved sign-in back from the file before signing in again.
        QuitGame();
        PlayerHost.Reset();
        StartGame();
        profile = GameGlobals.PlayerProfile;
        Assert.True(PlayerHost.RunUntil(() => profile.IsPlayerProfileDataLoaded));
        Assert.Equal(Method.Device, profile.authenticationData.ActiveAuthenticationMethod);
        Assert.Equal(deviceId, profile.authenticationData.GetAuthenticationId(Method.Device));
        WaitForMainMenu();
    }

    [Fact]
    public void SaveProfileWritesOnlyChangedEntriesThroughATemporaryFileAndTheNextStartReadsThemBack()
    {
        StartGame();
        PlayerProfile profile = WaitForMainMenu();
        // The temporary file is removed so that its reappearance can show whether a save ran.
        File.Delete(LocalStorage.TmpFilePath);
        byte[] before = File.ReadAllBytes(LocalStorage.FilePath);

        // Nothing changed: no save runs.
        Assert.False(profile.SaveProfile().keepWaiting);
        PlayerHost.Frames(5);
        Assert.False(File.Exists(LocalStorage.TmpFilePath));

        profile.uniqueGameData.StandardCurrency = 123;
        profile.uniqueGameData.PremiumCurrency = 7;
        // The setter is skipped, so the new volume is never marked changed and never written;
        // after the restart the volume reads 100 again.
        profile.gameOptions.internal_volumeSetting = 42; // past the setter: the options stay unchanged as far as saving knows
        new GameObject("SaveButton").AddComponent<PlayerProfileActions>().SaveProfile();
        WaitForSave(profile);
        // A finished save clears the dirty mark on the unique game data.
        Assert.False(profile.uniqueGameData.IsDirty());
        byte[] after = File.ReadAllBytes(LocalStorage.FilePath);
        Assert.NotEqual(before, after);
        // The finished save leaves the temporary file with the same bytes as the profile file,
        // since the new data goes to the temporary file first.
        Assert.Equal(after, File.ReadAllBytes(LocalStorage.TmpFilePath));

        profile = RestartGame();
        Assert.Equal((123u, 7u), (profile.uniqueGameData.StandardCurrency, profile.uniqueGameData.PremiumCurrency));
        Assert.Equal(100, profile.gameOptions.VolumeSetting);
    }

    [Fact]
    public void SwitchingSlotResetsANewSlotLoadsAnOccupiedOneAndKeepsTheChoice()
    {
        StartGame();
        PlayerProfile profile = WaitForMainMenu();
        var selection = profile.gameOptions.uniqueGameDataSelection;
        Assert.Equal(0, selection.ActiveUniqueGameData);

        var slots = new GameObject("Slots").AddComponent<PlayerProfileActions>();
        // Switches through the slot button, waits for the save that follows, then reads the
        // currency of the slot now active. Slots given here start at 1, while ActiveUniqueGameData
        // counts from 0.
        Func<int, uint> switchTo = slot => { slots.LoadUniqueGameData(slot); return WaitForSave(profile).uniqueGameData.StandardCurrency; };
        profile.uniqueGameData.StandardCurrency = 123;
        var ragnar = profile.uniqueGameData.heroesProgress.GetProgressForHero(PlayerProfileData.UniqueGameData.HeroesProgress.Hero.Ragnar);
        ragnar.internal_experience = ragnar.internal_spentSkillPoints = 40;
        // Slot 1 is index 0, the active one, so the currency and Ragnar's progress stay as set.
        Assert.Equal(123u, switchTo(1)); // the slot already chosen: nothing happens

        // Slot 2 had never been used, so it starts fresh: no currency, and Ragnar back at level 1
        // with no experience or spent points.
        Assert.Equal(0u, switchTo(2));
        Assert.Equal((1, 0, 0), (ragnar.Level, ragnar.internal_experience, ragnar.internal_spentSkillPoints));
        Assert.Equal(1, selection.ActiveUniqueGameData);
        // Index 1 counts as occupied once it has been switched to.
        Assert.True(selection.IsUniqueGameDataIndexOccupied(1));
        profile.uniqueGameData.StandardCurrency = 55;
        // Going back to slot 1 restores its 123, and slot 2 keeps the 55 set while it was active.
        Assert.Equal(123u, switchTo(1));
        Assert.Equal(55u, switchTo(2));

        profile = RestartGame();
        Assert.Equal(1, profile.gameOptions.uniqueGameDataSelection.ActiveUniqueGameData);
        Assert.Equal(55u, profile.uniqueGameData.StandardCurrency);
    }

    [Fact]
    public void LegacySaveIsWrittenOnChangesAndOnQuitAndTheNextStartLoadsIt()
    {
        mySave save = MakeSave(out _, out _);
        // No file yet: Load keeps the defaults.
        Assert.Same(save, mySave.save);
        Assert.False(File.Exists(LegacyFile));
        // The defaults with no file: level 1, 15 energy, 0 credits.
        Assert.Equal((1, 15, 0), (save.currentLevel, save.currentEnergyNumber, save.ImperialCredits));

        save.currentLevel = 16;
        save.UnlockHeroes();
        save.UnlockTowers();
        // UnlockHeroes opens the first four of the five heroes.
        Assert.Equal(new[] { true, true, true, true, false }, save.UnlockedHeroes);
        Assert.True(save.UnlockedTowers[(int)TowerName.BarrackTower] && save.UnlockedTowers[(int)TowerName.DeathRayTower]);

        // Stars: the reward counts only stars beyond the level's best on that difficulty.
        var rewards = new[] { (2, DifficultEnum.Easy), (3, DifficultEnum.Easy), (1, DifficultEnum.Easy), (2, DifficultEnum.Hard) }
            .Select(r => { save.ApplyDictionary(3, r.Item1, r.Item2); return save.StarCountForWinReward; });
        Assert.Equal(new[] { 2, 1, 0, 2 }, rewards.ToArray());
        // The star changes have already written the file, before any quit.
        Assert.True(File.Exists(LegacyFile));

        save.DevSave(5, 6, 7, 8, 9);
        save.skinUnlocker.UnlockSkin(4);
        save.ScarlettLevel = 5;
        save.ScarlettCardsNeeded = 12;
        save.ResetLevel();
        // ResetLevel sets Scarlett back to level 1 with 8 cards needed and leaves the cards
        // DevSave gave untouched.
        Assert.Equal((1, 8, 6), (save.ScarlettLevel, save.ScarlettCardsNeeded, save.RagnarCardsOwned));
        save.ImperialCredits = 77; // written only by the quit
        // A quit with no backend running ends at once and writes the last change.
        Assert.True(PlayerHost.Quit());

        PlayerHost.Reset();
        mySave loaded = MakeSave(out PlayerProfileGuiUpdater texts, out GameObject[] signs);
        Assert.Same(loaded, mySave.save);
        Assert.Equal((77, 16, 6, 9), (loaded.ImperialCredits, loaded.currentLevel, loaded.RagnarCardsOwned, loaded.LarryCardsOwned));
        // The best of 3 Easy stars is kept even though a later Easy win gave 1.
        Assert.Equal((3, 2), (loaded.starsForLevelDictEasy[3], loaded.starsForLevelDictHard[3]));
        Assert.Equal("77", texts.creditsText.text);
        // Only skin 4's lock sign is hidden; the others stay shown.
        Assert.True(loaded.UnlockedSkins[4] && !signs[4].activeSelf && signs[3].activeSelf);
        Assert.Equal(new[] { true, true, true, true, false }, loaded.UnlockedHeroes);
        Assert.True(loaded.UnlockedTowers[(int)TowerName.BarrackTower]);
    }

    [Fact]
    public void LegacyLoadGivesDefaultTowerLevelsAndCardsWhereAnOlderFileHasNone()
    {
        // A save written before tower levels existed: TowerLevel is null and the card counts are
        // all zero.
        var older = new PlayerData
        {
            currentLevel = 4, ImperialCredits = 12, TowerLevel = null, TowerCardsNeeded = new int[20], TowerCardsOwned = new int[20],
            UnlockedSkins = new bool[20], UnlockedHeroes = new bool[5], UnlockedTowers = new bool[20]
        };
        // Written with BinaryFormatter, the format the legacy save reads.
        using (FileStream file = File.Create(LegacyFile)) new BinaryFormatter().Serialize(file, older);

        mySave save = MakeSave(out PlayerProfileGuiUpdater texts, out _);
        // Load fills every missing tower level with 1 and every card need with 8.
        Assert.Equal(Enumerable.Repeat(1, 20), save.TowerLevel);
        Assert.Equal(Enumerable.Repeat(8, 20), save.TowerCardsNeeded);
        // Some towers are opened by default while others, such as the mine, stay locked.
        Assert.True(save.UnlockedTowers[(int)TowerName.DeathRayTower] && !save.UnlockedTowers[(int)TowerName.MineTower]);
        Assert.Equal("12", texts.creditsText.text);
    }

    [Fact]
    public void ResetProgressClearsTheSaveTheCampaignTheProfileFileAndPlayerPrefsThenTheGameSavesAndRestartsAsTheSameDevice()
    {
        StartGame();
        PlayerProfile profile = WaitForMainMenu();
        var campaign = profile.uniqueGameData.campaignProgress;
        // Three stars on level 1 and level 2 unlocked give the reset something to undo.
        campaign.SetLevelProgress(1, Difficulty.One, 3);
        campaign.UnlockLevel(2);
        profile.SaveProfile();
        WaitForSave(profile);
        PlayerPrefs.SetInt("Muted", 1);
        mySave save = MakeSave(out PlayerProfileGuiUpdater texts, out GameObject[] signs);
        save.currentLevel = 12;
        save.ImperialCredits = 50;
        save.TowerLevel[3] = 7;
        save.ApplyDictionary(1, 3, DifficultEnum.Easy);
        save.skinUnlocker.UnlockSkin(2);
        (string device, string player) = (AndroidSdk.GetInstanceId(), GS.Instance.UserId);

        // GetRef is the reset button's component; Invoke runs the reset at once.
        new GameObject("ResetButton").AddComponent<GetRef>().Invoke();

        // All read right after the call: the reset acts without waiting for frames.
        Assert.Equal((1, 0, 1, 10, 5), (save.currentLevel, save.ImperialCredits, save.TowerLevel[3], save.ScarlettCardsNeeded, save.CurrentBombardmentAmmo));
        Assert.Empty(save.starsForLevelDictEasy);
        Assert.Equal(new[] { true, false, false, false, false }, save.UnlockedHeroes);
        Assert.True(!save.UnlockedSkins[2] && signs[2].activeSelf);
        Assert.Equal("0", texts.creditsText.text);
        Assert.Equal(1u, campaign.GetLatestUnlockedLevel());
        Assert.Equal(0u, campaign.GetLevelProgressForLevel(1).difficultyOneStarCount);
        // The reset deletes the profile file instead of writing an empty one.
        Assert.False(File.Exists(LocalStorage.FilePath));
        Assert.False(PlayerPrefs.HasKey("Muted"));
        // The reset save is on disk: a later start of the menu reads it.
        var written = (PlayerData)new BinaryFormatter().Deserialize(new MemoryStream(File.ReadAllBytes(LegacyFile)));
        Assert.Equal((1, 0, 0), (written.currentLevel, written.ImperialCredits, written.starsForLevelDictEasy.Count));

        // The game goes on: the next save writes a fresh profile file, the next start loads it and signs in as the same device.
        profile.uniqueGameData.StandardCurrency = 9;
        profile.SaveProfile();
        WaitForSave(profile);
        Assert.True(File.Exists(LocalStorage.FilePath));
        profile = RestartGame();
        Assert.Equal((9u, 1u), (profile.uniqueGameData.StandardCurrency, profile.uniqueGameData.campaignProgress.GetLatestUnlockedLevel()));
        // Both the device id and the backend user id are unchanged, so the reset does not make a
        // new player.
        Assert.Equal((device, player), (AndroidSdk.GetInstanceId(), GS.Instance.UserId));
    }

    [Fact]
    public void QuitSavesTheLegacySaveTearsTheServicesDownAndWaitsForTheBackendToShutDown()
    {
        StartGame();
        WaitForMainMenu();
        mySave save = MakeSave(out _, out _);
        save.PirateCoins = 31;
        GlobalMonoBehaviour global = GameGlobals.GlobalMonoBehaviour;
        GameSparksUnity backend = UnityEngine.Object.FindObjectOfType<GameSparksUnity>();
        // The queue's private worker thread is taken through reflection so its end can be checked
        // after the quit.
        var worker = (Thread)typeof(AsyncTaskQueue).GetField("thread", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameGlobals.AsyncTaskQueue);

        // With the backend running, the first Quit tears the services down but returns false while
        // the backend finishes.
        Assert.False(PlayerHost.Quit(), "the first quit waits for the backend");
        Assert.True(GameGlobals.PlayerProfile == null && GameGlobals.Platform == null && GameGlobals.GameSession == null && GameGlobals.AsyncTaskQueue == null
                    && GameGlobals.LocalizedTextFormatter == null && GameGlobals.SpriteAtlasResourceDatabase == null && GameGlobals.GlobalMonoBehaviour == null);
        // The unity object compares equal to null once destroyed.
        Assert.True(global == null && !worker.IsAlive);
        Assert.False(GS.Available);
        // Ten frames pass and the player still has not quit, so the quit really waits on the
        // backend.
        PlayerHost.Frames(10);
        Assert.False(PlayerHost.HasQuit);
        Assert.True(backend != null);
        Assert.True(PlayerHost.RunUntil(() => PlayerHost.HasQuit, 600));
        // The backend object is destroyed only when the quit completes.
        Assert.True(backend == null);

        PlayerHost.Reset();
        // The pirate coins set before the quit come back, so the quit wrote the legacy save.
        Assert.Equal(31, MakeSave(out _, out _).PirateCoins);
    }
}
