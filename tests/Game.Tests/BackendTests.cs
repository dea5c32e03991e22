/*
 * Tests the game's backend use by booting the whole game in PlayerHost and talking to GSBackend,
 * or by building a level's score board by hand. BootGame registers a PreLoader scene with the
 * camera and AudioManager that GameGlobals looks for, and RestartGame simulates a quit and a new
 * start on the same device; its whileClosed step is where the backend's data can be changed
 * between runs. The tests check device sign-in and the profile events it raises, shop catalogue
 * caching by version, quitting while offline, leaderboard and achievement posting, cloud save and
 * load of mySave, and loot events. Dispose quits any running game and clears the static state left
 * behind, so the next test starts from a default backend.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameSparks.Core;
using PlayerProfileData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Method = PlayerProfileData.AuthenticationData.AuthenticationMethod;

public class BackendTests : PlayerTest
{
    public BackendTests()
    {
        // With no data file, Reset gives the backend's default data; UseChangedCatalogue is the
        // only place in these tests that sets a file.
        GSBackend.DataFilePath = null;
        GSBackend.Reset();
    }

    public override void Dispose()
    {
        // The game is only quit if one was booted; the score-board tests never boot one and only
        // set levelSession, which is cleared just below.
        if (GameGlobals.GlobalMonoBehaviour != null) QuitGame();
        GameGlobals.levelSession = null;
        GSBackend.DataFilePath = null;
        base.Dispose();
    }

    // Boots the game as the player does; the first scene holds what GameGlobals looks up, plus the caller's objects.
    protected static void BootGame(Action firstScene = null)
    {
        PlayerHost.SetBuildScenes("PreLoader", "MainMenu");
        PlayerHost.RegisterScene("PreLoader", () =>
        {
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            new GameObject("AudioManager", typeof(AudioSource), typeof(AudioManager)) { tag = "AudioManager" };
            firstScene?.Invoke();
        });
        // Booted games run in real time, which is why the waits below use large limits such as
        // 1200.
        PlayerHost.RealTime = true;
        PlayerHost.Boot(typeof(GameGlobals).Assembly);
    }

    protected static void QuitGame()
    {
        // Quit returning false means the quit is still in progress, and it then has to finish
        // within a limit of 600.
        if (!PlayerHost.Quit()) Assert.True(PlayerHost.RunUntil(() => PlayerHost.HasQuit, 600), "the game quits");
    }

    // Quits, then starts the player again on the same device (same data folder and PlayerPrefs).
    protected static void RestartGame(Action firstScene = null, Action whileClosed = null)
    {
        QuitGame();
        PlayerHost.Reset();
        // whileClosed runs after the reset and before the boot, so backend or device changes made
        // there are in place when the game starts again.
        whileClosed?.Invoke();
        BootGame(firstScene);
    }

    [Fact]
    public void DeviceSignInAtBootKeepsMethodAndIdInProfileAndRaisesEvents()
    {
        var started = new List<Method>();
        var finished = new List<Method>();
        // The profile's event object, kept across scenes; it is there before the profile loads.
        Action listen = () =>
        {
            // Tagged PlayerProfile and kept across scene loads, so it exists before the profile
            // loads and the listeners see the first sign-in.
            var events = new GameObject("PlayerProfile") { tag = "PlayerProfile" }.AddComponent<PlayerProfileEvents>();
            UnityEngine.Object.DontDestroyOnLoad(events.gameObject);
            events.platformEvents.onAuthenticatePlayerStart.AddListener(started.Add);
            events.platformEvents.onAuthenticatePlayerFinish.AddListener(finished.Add);
        };
        // The listeners are attached before booting; attaching them afterwards could miss the
        // start event.
        listen();
        BootGame();

        Assert.True(PlayerHost.RunUntil(() => finished.Count > 0, 1200), "device sign-in finishes");
        // With no saved profile, the first start reports Unset as the method it starts with and
        // Device as the one it finishes with.
        Assert.Equal(new[] { Method.Unset }, started);
        Assert.Equal(new[] { Method.Device }, finished);
        AuthenticationData auth = GameGlobals.PlayerProfile.authenticationData;
        Assert.Equal(Method.Device, auth.ActiveAuthenticationMethod);
        Assert.Equal(AndroidSdk.GetInstanceId(), auth.GetAuthenticationId(Method.Device));
        Assert.True(GameGlobals.Platform.authentication.IsAuthenticated);
        string player = GS.Instance.UserId;
        // Waiting for the save matters because the restart reads the saved method and id, and
        // quitting mid-save could leave neither.
        Assert.True(PlayerHost.RunUntil(() => !GameGlobals.PlayerProfile.IsPlayerProfileSaving), "the profile is saved");

        // The next start signs in with the saved method and id, as the same backend player.
        started.Clear();
        finished.Clear();
        // listen is passed as whileClosed because Reset removes the old events object; the new one
        // has to exist before the second boot.
        RestartGame(null, listen);
        Assert.True(PlayerHost.RunUntil(() => finished.Count > 0, 1200), "device sign-in finishes after a restart");
        Assert.Equal(new[] { Method.Device }, started);
        Assert.Equal(Method.Device, GameGlobals.PlayerProfile.authenticationData.ActiveAuthenticationMethod);
        Assert.Equal(player, GS.Instance.UserId);
    }

    // A backend whose catalogue has the Time Stop renamed, at the given catalogue version.
    void UseChangedCatalogue(int version)
    {
        string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameSparks", "backend.json"));
        GSBackend.DataFilePath = Path.Combine(DataPath, "backend.json");
        // Both replacements are plain text, so the copied file must contain "Time Stop" in quotes
        // and exactly "version": 1; for example, version 2 turns that into "version": 2.
        File.WriteAllText(GSBackend.DataFilePath, json.Replace("\"Time Stop\"", "\"Time Freeze\"").Replace("\"version\": 1", "\"version\": " + version));
        // Reset reloads the backend from the new DataFilePath; without it, the earlier data would
        // stay in use.
        GSBackend.Reset();
    }

    /// <summary>
    /// Single throws unless exactly one items entry has the id VG_TIME_STOP.
    /// </summary>
    static ShopEntry TimeStop() => GameGlobals.Platform.shop.CategorisedShopEntries[new HashedIdentifier("SHOP_CAT_ITEMS")].Single(e => e.id == "VG_TIME_STOP");

    [Fact]
    public void ShopLoadsTheCatalogueCachesItAndReusesTheCacheWhileTheVersionIsUnchanged()
    {
        int loads = 0;
        // The handler is attached in the first scene, before the shop has loaded anything, and it
        // counts every load event.
        Action listen = () => GameGlobals.Platform.shop.onShopEntriesLoaded += _ => loads++;
        BootGame(listen);
        Assert.True(PlayerHost.RunUntil(() => loads == 1, 1200), "catalogue loaded");
        // Loading and caching are separate steps, so the test also waits for the cache file to
        // exist with some content.
        Assert.True(PlayerHost.RunUntil(() => new FileInfo(ShopCache.FilePath) is { Exists: true, Length: > 4 }), "catalogue cached");
        var shop = GameGlobals.Platform.shop;
        Assert.Equal("$", shop.RealMoneyCurrencySymbol);
        Assert.Equal(new[] { "VG_PIRATE_COINS_100", "VG_PIRATE_COINS_320" }, shop.CategorisedShopEntries[new HashedIdentifier("SHOP_CAT_PREMIUM_CURRENCY")].Select(e => e.id));
        Assert.Equal(new[] { "VG_RESOURCE_PACK", "VG_LIFE_PACK", "VG_TIME_STOP" }, shop.CategorisedShopEntries[new HashedIdentifier("SHOP_CAT_ITEMS")].Select(e => e.id));
        ShopEntry coins = shop.CategorisedShopEntries[new HashedIdentifier("SHOP_CAT_PREMIUM_CURRENCY")][0];
        // The first premium currency entry costs 99 in real money under product id
        // pirate_coins_100 and bundles 100 CUR_PIRATE_COINS.
        Assert.Equal((99u, ShopEntry.CurrencyCost.CurrencyType.RealMoney, "pirate_coins_100"), (coins.currencyCost.amount, coins.currencyCost.currencyType, coins.realMoneyPurchaseProductId));
        Assert.Equal(("CUR_PIRATE_COINS", 100u), (coins.bundledGoods[0].goodId, coins.bundledGoods[0].amount));
        Assert.Equal(("ShopAtlas", "PirateCoins100"), (coins.spriteAtlas, coins.spriteName));

        // Same version on the backend: the cached catalogue stays, though the backend's has changed.
        loads = 0;
        RestartGame(listen, () => UseChangedCatalogue(1));
        Assert.True(PlayerHost.RunUntil(() => GameGlobals.Platform.authentication.IsAuthenticated && loads == 1, 1200));
        PlayerHost.Frames(60);
        // Sixty more frames give the shop time to load a second time; it must not, because the
        // catalogue version is still 1.
        Assert.Equal(1, loads);
        Assert.Equal("Time Stop", TimeStop().name);

        // A new version: the backend's catalogue replaces the cached one and is cached in its place.
        loads = 0;
        RestartGame(listen, () => UseChangedCatalogue(2));
        // With version 2, the event fires twice, once for the cached catalogue and once for the
        // backend's, and the new name then shows.
        Assert.True(PlayerHost.RunUntil(() => loads == 2, 1200), "new catalogue loaded");
        Assert.Equal("Time Freeze", TimeStop().name);
    }

    [Fact]
    public void QuittingWhileTheBackendIsOfflineStillQuits()
    {
        BootGame();
        Assert.True(PlayerHost.RunUntil(() => GameGlobals.Platform.authentication.IsAuthenticated, 1200));
        // The backend connection is cut before the quit, so quitting cannot wait on any backend
        // answer.
        GS.Disconnect();
        PlayerHost.Quit();
        Assert.True(PlayerHost.RunUntil(() => PlayerHost.HasQuit, 120), "the quit goes ahead");
        // After the quit, GameGlobals no longer holds a platform.
        Assert.Null(GameGlobals.Platform);
    }

    // The level scene's score manager with its UI, the level's GameController (one wave of 40 enemies) and
    // the GameSparks platform object; runs until GameSparks is connected.
    static createScores MakeScoreBoard(out GameController gc)
    {
        var template = ScriptableObject.CreateInstance<WaveTemplate>();
        // One master wave with one sub-wave of 40 enemies; wavesToWin = 1 below makes that single
        // wave the whole level.
        template.masterWaves = new List<MasterWave> { new MasterWave { subWaves = { new SubWave { number = 40 } } } };
        Spawn<LevelSettings>("LevelSettings", s => s.waveAsset = new List<WaveTemplate> { template });
        var level = new GameObject("Level");
        // The level object is kept inactive so its components are added and filled in without
        // waking.
        level.SetActive(false);
        GameController controller = gc = level.AddComponent<GameController>();
        controller.energyText = new GameObject("Energy").AddComponent<Text>();
        controller.waves = level.AddComponent<Waves>();
        controller.waves.wavesToWin = 1;
        LevelSession session = level.AddComponent<LevelSession>();
        // LevelSession gets the controller by writing its auto-property's backing field by name.
        Set(session, "<GameController>k__BackingField", controller);
        // levelSession is static, which is why Dispose sets it back to null.
        GameGlobals.levelSession = session;

        Spawn<GameSparksUnity>("GameSparksUnity");
        createScores scores = Spawn<createScores>("Scores", c =>
        {
            c.board = new GameObject("Board");
            c.entryPrefab = new GameObject("Row");
            var row = c.entryPrefab.AddComponent<leaderboardAccess>();
            Text Cell(string name) { var t = new GameObject(name).AddComponent<Text>(); t.transform.SetParent(c.entryPrefab.transform); return t; }
            (row.username, row.score, row.death, row.credits) = (Cell("Name"), Cell("Kills"), Cell("FirstBlood"), Cell("Bounty"));
            c.userNameField = new GameObject("UserName").AddComponent<Text>();
            c.connectionInfoField = new GameObject("Connection").AddComponent<Text>();
            c.userNameInput = new GameObject("UserNameInput").AddComponent<InputField>();
            c.passwordInput = new GameObject("PasswordInput").AddComponent<InputField>();
            c.myText = new GameObject("Title").AddComponent<Text>();
            c.achievementPanel = new GameObject("Achievement", typeof(Image));
            c.achievementAnimator = c.achievementPanel.AddComponent<Animator>();
            c.firstBloodSprite = new Sprite { name = "FirstBlood" };
            c.rookieEngineerSprite = new Sprite { name = "RookieEngineer" };
        });
        // The score board reports the connection in its text field, and that text is what the wait
        // checks, with a limit of 10.
        Assert.True(PlayerHost.RunUntil(() => scores.connectionInfoField.text == "GameSparks Connected...", 10));
        return scores;
    }

    static void Login(createScores scores, string user, string password)
    {
        scores.userNameInput.text = user;
        scores.passwordInput.text = password;
        scores.UserLogin();
        // Four frames let the sign-in (or the registration, when the name is new) round trip
        // finish and update the fields.
        PlayerHost.Frames(4);
    }

    // A first score, as the game's Highscores event sends it (createScores only posts over existing entries).
    static void PostKills(int kills)
    {
        // The Highscores event is sent with the Kills attribute set, and the callback fails the
        // test on any error.
        new GameSparks.Api.Requests.LogEventRequest().SetEventKey("Highscores").SetEventAttribute("Kills", kills).Send(r => Assert.False(r.HasErrors));
        PlayerHost.Frames(2);
    }

    /// <summary>
    /// Each row joins name, kills, first blood and bounty with spaces, for example "Bob 30 0 0".
    /// </summary>
    static string[] Rows(createScores scores) =>
        scores.board.GetComponentsInChildren<leaderboardAccess>().Select(r => string.Join(" ", r.username.text, r.score.text, r.death.text, r.credits.text)).ToArray();

    [Fact]
    public void LeaderboardSignsInOrRegistersPostsTheKillsAndShowsTheRows()
    {
        createScores scores = MakeScoreBoard(out GameController gc);
        Login(scores, "Bob", "bob-pw");
        Assert.Equal("Bob", scores.userNameField.text);
        PostKills(30);
        Login(scores, "Alice", "alice-pw");
        Assert.Equal(("Alice", "GameSparks Authenticated..."), (scores.userNameField.text, scores.connectionInfoField.text));
        PostKills(5);

        // GetLeaderboard only reads the board, so Alice's row still shows 5 even though killCount
        // is now 12.
        gc.killCount = 12;
        scores.GetLeaderboard();
        PlayerHost.Frames(3);
        Assert.Equal(new[] { "Bob 30 0 0", "Alice 5 0 0" }, Rows(scores));

        // ShowLeaderboard first posts the current killCount of 12 over Alice's entry, so her row
        // changes to 12 while Bob's stays at 30.
        scores.ShowLeaderboard();
        PlayerHost.Frames(3);
        Assert.Equal(new[] { "Bob 30 0 0", "Alice 12 0 0" }, Rows(scores));
    }

    [Fact]
    public void AchievementsRewardOnceAndPostFirstBloodBountyAndTowersBuilt()
    {
        createScores scores = MakeScoreBoard(out GameController gc);
        Login(scores, "Alice", "alice-pw");
        PostKills(5);
        var icon = scores.achievementPanel.GetComponent<Image>();

        scores.SetFirstBlood();
        PlayerHost.Frames(3);
        // First blood gives 25 energy, sets killCount to 1, shows its sprite and sets the
        // animator's SlideIn flag.
        Assert.Equal((25, 1, scores.firstBloodSprite), (gc.energy, gc.killCount, icon.sprite));
        Assert.True(scores.achievementAnimator.GetBool("SlideIn"));
        // Asking for first blood a second time gives no more energy; the reward is paid once.
        scores.SetFirstBlood();
        PlayerHost.Frames(3);
        Assert.Equal(25, gc.energy);

        scores.SetRookieEngineer();
        PlayerHost.Frames(3);
        // Rookie engineer adds 500 energy, taking the total from 25 to 525, and swaps the icon.
        Assert.Equal((525, scores.rookieEngineerSprite), (gc.energy, icon.sprite));
        scores.SetBounty();
        PlayerHost.Frames(3);
        scores.ShowLeaderboard();
        PlayerHost.Frames(3);
        // The columns read kills 5, first blood 1 and bounty 525, which matches the energy after
        // both rewards.
        Assert.Equal(new[] { "Alice 5 1 525" }, Rows(scores));

        var towers = Spawn<towerAchievements>("Towers");
        // Three frames after each tower let its backend call finish; 24 towers leave the energy
        // text at 525.
        for (int i = 0; i < 24; i++) { towers.AddTower(); PlayerHost.Frames(3); }
        Assert.Equal("525", gc.energyText.text);
        for (int i = 0; i < 2; i++) { towers.AddTower(); PlayerHost.Frames(3); }
        // By the 26th tower the energy text shows 925, a reward of 400 on top of the 525.
        Assert.Equal((26, "925"), (towers.towerCount, gc.energyText.text));
    }

    [Fact]
    public void FirstBloodRewardsOnlyThePlayerOnceAmongOtherPlayers()
    {
        createScores scores = MakeScoreBoard(out GameController gc);
        Login(scores, "Bob", "bob-pw");
        PostKills(30);
        Login(scores, "Alice", "alice-pw");
        PostKills(5);
        // Bob already has a score on the board, yet Alice's first blood still pays out exactly
        // once across two calls.
        for (int i = 0; i < 2; i++) { scores.SetFirstBlood(); PlayerHost.Frames(3); }
        Assert.Equal(25, gc.energy);
    }

    [Fact]
    public void WrongPasswordIsRefusedAndLeavesTheSignedInPlayer()
    {
        var warnings = new List<string>();
        Action<string, LogType> onLog = (text, type) => { if (type == LogType.Warning) warnings.Add(text); };
        // Debug.logged is static, so the handler is removed in finally even if an assertion fails.
        Debug.logged += onLog;
        try
        {
            createScores scores = MakeScoreBoard(out _);
            Login(scores, "Bob", "bob-pw");
            Login(scores, "Alice", "alice-pw");
            // myPlayer holds the signed-in player's id, which the failed login must leave
            // unchanged.
            string alice = scores.myPlayer;

            Login(scores, "Bob", "wrong");
            // The wrong password is refused as UNRECOGNISED, and the fallback registration is
            // refused as TAKEN because Bob already exists.
            Assert.Contains(warnings, w => w.Contains("UNRECOGNISED"));
            Assert.Contains(warnings, w => w.Contains("TAKEN"));
            // After both refusals, the name field and myPlayer still show Alice.
            Assert.Equal(("Alice", alice), (scores.userNameField.text, scores.myPlayer));

            // The session is still Alice's: her score goes on the board under her name.
            PostKills(7);
            scores.ShowLeaderboard();
            PlayerHost.Frames(3);
            Assert.Contains("Alice 7 0 0", Rows(scores));
            Assert.DoesNotContain(Rows(scores), r => r.StartsWith("Bob 7"));
        }
        finally { Debug.logged -= onLog; }
    }

    [Fact]
    public void CloudSaveUploadsProgressAndLoadWritesItBackIntoMySave()
    {
        mySave save = null;
        // mySave is created in the first scene; its gS member does the saving and loading.
        BootGame(() => save = new GameObject("mySave").AddComponent<mySave>());
        Assert.True(PlayerHost.RunUntil(() => GameGlobals.Platform.authentication.IsAuthenticated, 1200));
        save.PirateCoins = 120;
        save.ScarlettLevel = 3;
        save.heroNameOne = HeroName.Ragnar;
        save.starsForLevelDictEasy = new Dictionary<int, int> { [1] = 3, [2] = 2 };

        // Nothing saved yet: the backend answers with an error and mySave keeps what it holds.
        save.gS.LoadPlayerData();
        PlayerHost.Frames(2);
        Assert.Equal(120, save.PirateCoins);

        save.gS.SavePlayerData();
        PlayerHost.Frames(2);
        // The upload is stored under the device's instance id, the same id the device sign-in
        // uses.
        GSData uploaded = GSBackend.GetSavedData(AndroidSdk.GetInstanceId());
        // The dictionary is uploaded as key:value pairs joined by semicolons; {1:3, 2:2} becomes
        // "1:3;2:2".
        Assert.Equal((120, 3, "1:3;2:2"), (uploaded.GetInt("PirateCoins"), uploaded.GetInt("ScarlettLevel"), uploaded.GetString("starsForLevelDictEasy")));

        save.PirateCoins = 0;
        save.ScarlettLevel = 1;
        save.heroNameOne = HeroName.None;
        save.starsForLevelDictEasy = new Dictionary<int, int>();
        // The local values are cleared first so the load can only pass if it writes the uploaded
        // values back.
        save.gS.LoadPlayerData();
        PlayerHost.Frames(2);
        Assert.Equal((120, 3, HeroName.Ragnar), (save.PirateCoins, save.ScarlettLevel, save.heroNameOne));
        Assert.Equal(new Dictionary<int, int> { [1] = 3, [2] = 2 }, save.starsForLevelDictEasy);
        // The hard-mode dictionary was never filled, so it loads as empty and not as null.
        Assert.Empty(save.starsForLevelDictHard);
    }

    [Fact]
    public void LootDropEventReachesTheBackend()
    {
        LootpackManager loot = null;
        BootGame(() => loot = new GameObject("Lootpacks").AddComponent<LootpackManager>());
        Assert.True(PlayerHost.RunUntil(() => GameGlobals.Platform.authentication.IsAuthenticated, 1200));

        loot.getLoot();
        PlayerHost.Frames(2);
        // Exactly one handled event has the key lootDrop; a second one, or none, fails
        // Assert.Single.
        GSData lootDrop = Assert.Single(GSBackend.HandledEvents, e => e.GetString("eventKey") == "lootDrop");
        // The amount is read back as a long, 1L.
        Assert.Equal(1L, lootDrop.GetLong("amount"));
    }
}
