/*
 * Builds a test copy of the main menu and the first level out of bare GameObjects and components,
 * boots the game through PlayerHost into that menu, then loads the level and drives it with
 * simulated touches, key presses, frames and game-time seconds. Level is the entry every test goes
 * through: it registers the two scene builders, waits in real time until the profile is loaded,
 * signed in and saved, lets the test change the profile or legacy save, then switches to stepped
 * time and loads Level1. LevelScene reassigns the static prefabs, enemyPrefab and settings fields
 * on every load, and helpers and assertions read them afterwards, so they refer to the level that
 * is currently loaded. Private fields of game scripts are wired by name through Set and read
 * through Get. Each test then checks one area of play: start-up, input, camera, menu, orbital
 * strike, items, winning, losing, the debug overlay, and the star and speed rules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Colorful;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Difficulty = PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty;
using Upgrades = PlayerProfileData.UniqueGameData.Upgrades;

public class LevelTests : PlayerTest
{
    /// <summary>
    /// Static because the scene builders are handed to PlayerHost as plain delegates with no
    /// instance; a restart runs LevelScene again and replaces all three.
    /// </summary>
    static GameObject prefabs, enemyPrefab;
    static LevelSettings settings;
    /// <summary>
    /// xUnit creates a new instance for every test, so this backend reset runs before each one.
    /// </summary>
    public LevelTests()
    {
        GSBackend.DataFilePath = null;
        GSBackend.Reset();
    }

    #region Level scene
    /// <summary>
    /// With a null parent the object stays at the scene root; the false argument keeps the local
    /// transform rather than the world position when parenting.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Shorthand used throughout the builders: a new named child object carrying one component,
    /// returning that component.
    /// </summary>
    static T Make<T>(GameObject parent, string name) where T : Component { return Child(parent, name).AddComponent<T>(); }

    /// <summary>
    /// Components added under an inactive object do not get Awake until it is activated, so menus
    /// and holders can be filled in before their scripts start.
    /// </summary>
    static GameObject Off(GameObject go) { go.SetActive(false); return go; }

    /// <summary>
    /// Both scenes need the MainCamera tag and a tagged AudioManager with its AudioSource; the
    /// camera is returned so LevelScene can place it and add its scripts.
    /// </summary>
    static GameObject Basics(GameObject parent, string camera)
    {
        GameObject cam = Make<Camera>(parent, camera).gameObject;
        cam.tag = "MainCamera";
        var audio = Make<AudioManager>(parent, "AudioManager");
        audio.gameObject.tag = "AudioManager";
        audio.myAudio = audio.gameObject.AddComponent<AudioSource>();
        return cam;
    }

    // The menu keeps the legacy save, the ad manager and the loading screen across scenes.
    static void MenuScene()
    {
        Basics(null, "MenuCamera");
        Make<mySave>(null, "SaveManager");
        Make<ShowAd>(null, "AdManager");
        // Built inactive so the LoadingManager only wakes after its fade image, six screens and
        // camera are set, when the last line activates it.
        GameObject loading = Off(Child(null, "LoadingManager"));
        var manager = loading.AddComponent<LoadingManager>();
        Set(manager, "m_fadeOverlay", Make<Image>(loading, "Fade"));
        Set(manager, "LoadingScreen", Enumerable.Range(0, 6).Select(i => Child(loading, "Screen" + i)).ToArray());
        Set(manager, "cam", Make<Camera>(loading, "LoadingCamera"));
        loading.SetActive(true);
    }

    // Level1 as its scene holds it, under one inactive "SceneFolder" root that wakes at the end: camera (pan, pinch, 4:3
    // box, glitch), ground path, controller with its texts, buttons and menus (in-game, won with stars and cards, lost),
    // settings (100/150/200 energy on Easy/Med/Hard, a lane and one wave of 3 Krees warriors, two hero spots), session,
    // heroes' manager, input, orbital laser, energy packs, item tray and active-effect icons, debug overlays.
    static void LevelScene()
    {
        // The Prefabs holder stays inactive, so everything under it is a template that never runs;
        // copies are spawned from it.
        prefabs = Off(Child(null, "Prefabs"));
        // The whole level is built under one inactive root so that no script wakes with empty
        // references; activating it at the end starts them together.
        GameObject scene = Off(Child(null, "Level"));
        scene.tag = "SceneFolder";
        GameObject cam = Basics(scene, "Main Camera");
        // 20 units up and turned 90° about x, the camera looks straight down, so Tap can turn a
        // ground point into a screen point with WorldToScreenPoint.
        cam.transform.position = new Vector3(0, 20, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        foreach (Type t in new[] { typeof(CameraMovement), typeof(ShakeCamera), typeof(CameraAspectForcer), typeof(SwipeScript), typeof(SwipeScriptV2), typeof(PinchScript) })
            cam.AddComponent(t);
        // Starts disabled; the lives test expects it switched on at two lives left and off again
        // about two seconds later.
        Glitch glitch = cam.AddComponent<Glitch>();
        glitch.enabled = false;
        Make<EventSystem>(scene, "EventSystem");
        Make<TemplateHolder>(scene, "Templates");
        // A flat 60 by 60 collider tagged and layered as ground covers the lane and spawn points,
        // so taps on the path have something to hit.
        var ground = Make<BoxCollider>(scene, "Path");
        ground.size = new Vector3(60, 0.1f, 60);
        ground.gameObject.tag = "path_collider";
        ground.gameObject.layer = LayerMask.NameToLayer("ground");

        // The controller's own object serves as the UI root, so every text, button and menu below
        // is its child.
        GameController gc = Make<GameController>(scene, "GameController");
        GameObject ui = gc.gameObject;
        gc.m_cameraGlitchEffectMainCamera = glitch;
        gc.energyTreatPrefab = Make<TreatSymbol>(prefabs, "Treat").gameObject;
        gc.energyText = Make<Text>(ui, "Energy");
        gc.livesText = Make<Text>(ui, "Lives");
        gc.waveText = Make<Text>(ui, "Waves");
        gc.reinforcementButton = Make<Button>(ui, "Reinforce");
        gc.menuButton = Make<Button>(ui, "MenuButton");
        gc.speedUpButton = Make<Button>(ui, "SpeedUp");
        // The speed button needs an Image because its sprite is swapped between blue and gold.
        gc.speedUpButton.gameObject.AddComponent<Image>();
        // Two separate sprite instances so the star and speed test can tell with Assert.Same which
        // one the button shows.
        gc.blue = new Sprite();
        gc.gold = new Sprite();
        gc.inGameMenu = Off(Child(ui, "Menu"));
        var loca = gc.inGameMenu.AddComponent<LevelLocaManager>();
        loca.Resume = Make<Text>(gc.inGameMenu, "Resume");
        loca.Restart = Make<Text>(gc.inGameMenu, "Restart");
        loca.Quit = Make<Text>(gc.inGameMenu, "Quit");
        gc.reportMenu = Off(Child(ui, "Report"));
        gc.gameWonMenuOne = Off(Child(ui, "Won"));
        GameObject won = gc.gameWonMenuOne;
        gc.kills = Make<Text>(won, "Kills");
        gc.enegieLeft = Make<Text>(won, "EnergyLeft");
        gc.creditsAccumulated = Make<Text>(won, "Credits");
        gc.totalCredits = Make<Text>(won, "TotalCredits");
        // The win test expects this reward text to end with the legacy save's ImperialCredits
        // after a closing size tag.
        Set(ui.AddComponent<WinReward>(), "creditRewardTxt", Make<Text>(won, "Reward"));
        var stars = won.AddComponent<StarsShower>();
        // The field names double as child names, so the star test can find each star by name under
        // the won menu.
        foreach (string star in new[] { "StarOne", "StarsTwo", "StarsThree" })
            Set(stars, star, Child(won, star));
        Set(stars, "starmanager", new StarsManager());
        var cards = won.AddComponent<VictoryCardReward>();
        // Continue and WatchAd start hidden; the win test expects Continue shown once the count-up
        // has finished.
        Set(cards, "button", Off(Child(won, "Continue")).AddComponent<Button>());
        Set(cards, "adWatchButton", Off(Child(won, "WatchAd")).AddComponent<Button>());
        gc.gameLostMenu = Off(Child(ui, "Lost"));
        var lost = gc.gameLostMenu.AddComponent<LostMenu>();
        Set(lost, "gameController", gc);
        Set(lost, "speechBubbleTxt", Make<Text>(gc.gameLostMenu, "Speech"));
        Set(lost, "buttonTxt", Make<Text>(gc.gameLostMenu, "Bonus"));

        settings = Make<LevelSettings>(scene, "LevelSettings");
        var waves = ScriptableObject.CreateInstance<WaveTemplate>();
        // One master wave with a single sub-wave of three Krees warriors, matching the three
        // bounties the win test collects before the level is won.
        waves.masterWaves = new List<MasterWave> { new MasterWave { subWaves = { new SubWave { type = EnemyType.KreesWarrior, number = 3 } } } };
        settings.waveAsset = new List<WaveTemplate> { waves };
        // Entries 0, 1 and 2 give Easy, Med and Hard; Difficulty.Two selects 150 in the start-up
        // test, and Easy's 100 is the energy the other tests check after a restart.
        settings.m_difficult = new[] { 100, 150, 200 }.Select(e => new Difficult { startingCredit = e }).ToList();
        // Each spawn point carries its name as its tag too; the start-up test expects the one
        // chosen hero under the first point and nothing under the second.
        settings.heroSpawnPoints = new[] { "HeroOne", "HeroTwo" }.Select(tag => { GameObject p = Child(scene, tag); p.tag = tag; return p.transform; }).ToArray();
        var path = Make<SplineTool.SplineWindow>(Child(scene, "Lane"), "Path1");
        // A straight lane from (25, 0, -25) to (25, 0, 25), both ends on the ground collider.
        path.spline.waypoints = new[] { new Vector3(25, 0, -25), new Vector3(25, 0, 25) }.Select(p => new SplineTool.Waypoint { position = p }).ToArray();
        settings.lanes = new[] { path.transform.parent.gameObject };
        settings.Comic = Child(scene, "Comic");
        settings.gameObject.AddComponent<ComicOnOff>();
        settings.gameObject.AddComponent<NavMeshSurface>();
        settings.gameObject.AddComponent<NavMeshBuilder>();
        // The enemy template is made here, under the freshly created Prefabs holder, so Enemy
        // spawns from the current level's copy.
        enemyPrefab = EnemyPrefab();
        Make<Waves>(scene, "Waves").enemyPrefabs = new List<GameObject> { enemyPrefab };

        var heroes = Make<HeroIngameManager>(scene, "HeroManager");
        heroes.m_towerInfo = Child(heroes.gameObject, "TowerInfo");
        heroes.m_heroInfo = Child(heroes.gameObject, "HeroInfo");
        GameObject heroButtons = Child(heroes.gameObject, "HeroButtons");
        heroes.m_heroFirst = Make<Button>(heroButtons, "First");
        heroes.m_heroSec = Make<Button>(heroButtons, "Second");
        Child(heroButtons, "Top");
        // The hero template sits under the inactive Prefabs holder and reaches LevelSession as
        // scarlettPrefab.
        GameObject scarlett = Child(prefabs, "Scarlett");
        var hero = scarlett.AddComponent<HeroBase>();
        hero.modelObject = Make<Animator>(scarlett, "model").gameObject;
        hero.enabled = false; // the hero's own start-up belongs to the heroes' tests

        var session = Make<LevelSession>(scene, "LevelSession");
        var effects = Make<HorizontalLayoutGroup>(scene, "ActiveEffects").gameObject.AddComponent<GuiActiveItemEffects>();
        Set(effects, "activeItemEffectPrefab", Make<Image>(prefabs, "EffectIcon").gameObject);
        // LevelSession's references are private, so each is set by field name from this list.
        foreach ((string field, object value) in new (string, object)[] { ("levelSettings", settings), ("gameController", gc), ("guiActiveItemEffects", effects), ("scarlettPrefab", scarlett) })
            Set(session, field, value);

        Make<InputHandler>(scene, "Input");
        // The strike manager is tagged Bombard; its ralyPoint starts hidden and the strike test
        // expects it visible while a barrage runs.
        var bombard = Make<BombardmentManager>(scene, "Bombard");
        bombard.gameObject.tag = "Bombard";
        bombard.laserCountText = Make<Text>(bombard.gameObject, "Count");
        bombard.ralyPoint = Off(Child(bombard.gameObject, "Target"));
        // Shell template: a trigger sphere of radius 1.5, starting height 15 and 40 damage,
        // collecting hit enemies in victims; against 80-life enemies the strike test only expects
        // the near one to lose life.
        var shell = Make<BombardmentShell>(prefabs, "Shell");
        var trigger = shell.gameObject.AddComponent<SphereCollider>();
        (trigger.isTrigger, trigger.radius) = (true, 1.5f);
        (shell.myPartSys, shell.myTrail, shell.startheight, shell.damage, shell.victims) =
            (shell.gameObject.AddComponent<ParticleSystem>(), shell.gameObject.AddComponent<TrailRenderer>(), 15f, 40, new List<EnemyAI>());
        shell.myTrail.time = 0.2f;
        bombard.BarrageProjectile = shell.gameObject;
        // The input test aims a touch at this tower's screen position, so it needs the collider to
        // be hit under the finger.
        var laser = Make<LaserTower>(scene, "LaserTower");
        laser.gameObject.layer = 9;
        laser.gameObject.AddComponent<SphereCollider>();
        laser.transform.position = new Vector3(-10, 1, -6);
        // The pointer child starts hidden.
        laser.pointer = Off(Child(laser.gameObject, "Pointer"));
        var pack = Make<EnergyButton>(scene, "EnergyPacks");
        pack.countText = Make<Text>(pack.gameObject, "Count");

        GameObject tray = Child(scene, "ItemTray");
        // allowSwitchOff lets every toggle in the group be off at once.
        tray.AddComponent<ToggleGroup>().allowSwitchOff = true;
        GameObject items = Make<HorizontalLayoutGroup>(tray, "Items").gameObject;
        // Template for each tray button; Use finds the spawned buttons by name, and the items test
        // reads the count from the first Text below one, which is Count since Icon and Cooldown
        // are Images.
        var usable = Make<GuiUsableItem>(prefabs, "UsableItem");
        foreach ((string field, object value) in new (string, object)[] { ("iconImage", Make<Image>(usable.gameObject, "Icon")),
                     ("itemCount", Make<Text>(usable.gameObject, "Count")), ("toggle", usable.gameObject.AddComponent<Toggle>()), ("cooldownImage", Make<Image>(usable.gameObject, "Cooldown")) })
            Set(usable, field, value);
        var trayToggle = Make<Toggle>(tray, "Open");
        var trayScript = tray.AddComponent<GuiItemTray>();
        // GuiItemTray's fields are private, so each is set by name; the tray fills the Items
        // layout group from the button template.
        foreach ((string field, object value) in new (string, object)[] { ("levelSession", session), ("itemTrayToggleMainRectTransform", trayToggle.gameObject.AddComponent<Image>().rectTransform),
                     ("itemTrayToggle", trayToggle), ("layoutGroupToPopulate", items.GetComponent<HorizontalLayoutGroup>()), ("guiUsableItemPrefab", usable.gameObject), ("rectTransformToAnimate", items.transform) })
            Set(trayScript, field, value);
        Make<PlayerProfileEvents>(scene, "PlayerProfile").gameObject.tag = "PlayerProfile";
        var updater = Make<PlayerProfileGuiUpdater>(scene, "ProfileTexts");
        // Each text child is named after the field it fills.
        foreach (string text in new[] { "reinforceText", "energyText", "creditsText", "pirateCoinsText" })
            Set(updater, text, Make<Text>(updater.gameObject, text));
        Set(updater, "guiInventoryUpdateListeners", new List<GameObject> { tray });
        // Big bomb template with its placement and impact effect templates, all under the inactive
        // Prefabs holder.
        var bomb = Make<BigBombPlacement>(prefabs, "BigBomb");
        Set(bomb, "placementVFXPrefab", Child(prefabs, "Placed"));
        Set(bomb, "impactVFXPrefab", Child(prefabs, "Boom"));
        Set(ItemSettings.BigBomb, "placementPrefab", bomb.gameObject); // the item settings asset names the bomb's prefab

        // The debug test clicks this overlay's Lose Level and Win Level labels and reads its frame
        // rate text.
        GameObject debug = Child(scene, "Debug");
        debug.AddComponent<IngameDebugScript>().m_gameController = gc;
        debug.AddComponent<PersistantDebug>();
        debug.AddComponent<FrameRate>().frameRate = Make<Text>(debug, "Fps");
        // Activating the root now wakes every level script with its references filled in.
        scene.SetActive(true);
    }

    // A Krees warrior (80 life) on the enemy layer.
    static GameObject EnemyPrefab()
    {
        // Tagged and layered as an enemy, with a collider, so it can be found and hit like one.
        GameObject enemy = Child(prefabs, "Enemy");
        enemy.tag = "enemy";
        enemy.layer = LayerMask.NameToLayer("enemy");
        enemy.AddComponent<SphereCollider>();
        // The same model child is handed to both EnemyMove and EnemyAI.
        GameObject model = Make<Animator>(enemy, "model").gameObject;
        Child(enemy, "hit_point");
        enemy.AddComponent<SplineTool.FollowSpline>();
        enemy.AddComponent<EnemyMove>().modelObject = model;
        var ai = enemy.AddComponent<EnemyAI>();
        (ai.type, ai.modelObject, ai.healthbarPrefab) = (EnemyType.KreesWarrior, model, Child(prefabs, "Healthbar"));
        // The healthbar template is given a child named green.
        Child(ai.healthbarPrefab, "green");
        return enemy;
    }

    // Boots the game to the menu (profile loaded, signed in, saved), lets `before` change the profile or legacy save,
    // then picks level 1 on the difficulty with the heroes and loads it.
    protected static GameController Level(Difficulty difficulty = Difficulty.One, Action<PlayerProfile> before = null, params HeroName[] heroes)
    {
        // Both scene names are listed for the build, each bound to the method that builds it;
        // loading Level1 again on restart runs LevelScene again.
        PlayerHost.SetBuildScenes("MainMenu", "Level1");
        PlayerHost.RegisterScene("MainMenu", MenuScene);
        PlayerHost.RegisterScene("Level1", LevelScene);
        // Real time lets sign-in and saving finish; RunUntil fails the test if its condition is
        // not met within 1200.
        PlayerHost.RealTime = true;
        PlayerHost.Boot(typeof(GameGlobals).Assembly);
        PlayerProfile profile = GameGlobals.PlayerProfile;
        Assert.True(PlayerHost.RunUntil(() => profile.IsPlayerProfileDataLoaded && GameGlobals.Platform.authentication.IsAuthenticated
                                              && !profile.IsPlayerProfileSaving, 1200), "the game starts and signs in");
        // The hook runs only once the profile is loaded, signed in and not saving, and before any
        // level is chosen.
        before?.Invoke(profile);
        // From here the level only advances when the test calls Frame, Frames, Seconds or
        // RunUntil.
        PlayerHost.RealTime = false;
        GameSession session = GameGlobals.GameSession;
        (session.selectedLevelId, session.selectedLevelDifficulty, session.selectedHeroes) = (1, difficulty, heroes.ToList());
        // The legacy save's current level is set to 1 alongside the profile's selection.
        mySave.save.currentInt = 1;
        SceneManager.LoadScene("Level1");
        // Two frames let the loaded scene build and its scripts wake before
        // GameController.instance is read.
        PlayerHost.Frames(2);
        return GameController.instance;
    }
    #endregion

    static void Touch(Vector2 at, TouchPhase phase)
    {
        // A single touch is set and one frame is stepped so input scripts read it in that frame.
        Input.SetTouches(new Touch { phase = phase, position = at });
        PlayerHost.Frame();
    }

    static void Tap(Vector3 world)
    {
        // The world point goes through the main camera to screen pixels, then one Began frame and
        // one Ended frame follow.
        Vector2 at = GameGlobals.MainCamera.WorldToScreenPoint(world);
        Touch(at, TouchPhase.Began);
        Touch(at, TouchPhase.Ended);
    }

    /// <summary>
    /// Spawns a pooled copy of the current enemy template at the given point.
    /// </summary>
    static EnemyAI Enemy(Vector3 at) { return PoolingManager.spawn(enemyPrefab, at, Quaternion.identity).GetComponent<EnemyAI>(); }

    /// <summary>
    /// Counts the item in the profile's inventory, not in the tray.
    /// </summary>
    static uint Stock(HashedIdentifier item) { return GameGlobals.PlayerProfile.uniqueGameData.inventory.GetItemCount(item); }

    // Opens the item tray, waits for it to slide open, and taps the item's button.
    static void Use(HashedIdentifier item)
    {
        Get<Toggle>(Object.FindObjectOfType<GuiItemTray>(), "itemTrayToggle").OnPointerClick(null);
        // 1.1 seconds lets the tray slide open before its buttons are searched.
        PlayerHost.Seconds(1.1f);
        // Single throws if no button or more than one carries the item's name, so each item must
        // appear once in the tray.
        GuiUsableItem button = Object.FindObjectsOfType<GuiUsableItem>().Single(b => b.name == item.ToString());
        Get<Toggle>(button, "toggle").OnPointerClick(null);
        PlayerHost.Frame();
    }

    [Fact]
    public void StartingALevelSpawnsTheChosenHeroSavesTheProfileAndShowsEnergyLivesAndWaves()
    {
        DateTime saved = default;
        GameController gc = Level(Difficulty.Two, profile =>
        {
            // Tier 2 of Energy Hoarders gives the +10%: 150 × 1.1 = 165.
            UpgradeFunctions.SaveTierForUpgrade(UpgradeType.GPUp_EnergyHoarders, 2);
            // The file time is taken before the level loads, so the later wait shows the level
            // start wrote the profile again.
            saved = File.GetLastWriteTimeUtc(LocalStorage.FilePath);
        }, HeroName.Scarlett);

        Assert.Equal(("165", "10", "0 / 1"), (gc.energyText.text, gc.livesText.text, gc.waveText.text)); // 150 on Med, +10% hoarders
        Assert.Equal(DifficultEnum.Med, settings.m_currentDifficult);
        Assert.False(settings.Comic.activeSelf); // the comic shows on Easy only
        HeroBase hero = settings.heroSpawnPoints[0].GetComponentInChildren<HeroBase>(true);
        // The hero at the first spawn point is in slot 0 and is the manager's first hero.
        Assert.Equal(0, hero.m_heroIngameSlot);
        Assert.Same(hero, Singleton<HeroIngameManager>.instance.m_firstHero.heroClass);
        Assert.Empty(settings.heroSpawnPoints[1].GetComponentsInChildren<HeroBase>(true));
        PlayerHost.RealTime = true;
        // Saving runs on real time, so the clock is switched back before waiting for a newer file.
        Assert.True(PlayerHost.RunUntil(() => !GameGlobals.PlayerProfile.IsPlayerProfileSaving && File.GetLastWriteTimeUtc(LocalStorage.FilePath) > saved));
        Assert.Equal(1u, GameGlobals.PlayerProfile.uniqueGameData.campaignProgress.LastPlayedLevelId);
    }

    [Fact]
    public void ATapReachesTheClickableUnderTheFingerButNotThroughTheUiAndEscapeTogglesTheMenu()
    {
        GameController gc = Level();
        var tower = Object.FindObjectOfType<LaserTower>();
        var camera = Object.FindObjectOfType<CameraMovement>();
        Vector2 onTower = GameGlobals.MainCamera.WorldToScreenPoint(tower.transform.position);
        // A 100 by 100 UI panel centred on the tower's screen point; while active it must take the
        // touch.
        Image panel = Make<Image>(Make<Canvas>(null, "Hud").gameObject, "Panel");
        (panel.rectTransform.position, panel.rectTransform.sizeDelta) = (onTower, new Vector2(100, 100));
        Touch(onTower, TouchPhase.Began);
        // The camera may still move and nothing is selected, so the touch stopped at the UI.
        Assert.True(camera.m_canCameraMove);
        Assert.Null(Singleton<InputHandler>.instance.selectedClickable);

        // With the panel hidden, the same touch must reach the tower.
        panel.gameObject.SetActive(false);
        Touch(onTower, TouchPhase.Began);
        Assert.Same(tower, Singleton<InputHandler>.instance.selectedClickable);
        Assert.False(camera.m_canCameraMove); // the strike now waits for its target on the path

        // Two frames after each Escape press, the menu state and Time.timeScale are checked.
        Input.PressKey(KeyCode.Escape);
        PlayerHost.Frames(2);
        Assert.True(gc.inGameMenu.activeSelf && gc.isPaused && !gc.speedUpButton.interactable);
        Assert.Equal(0f, Time.timeScale);
        Input.PressKey(KeyCode.Escape);
        PlayerHost.Frames(2);
        Assert.False(gc.inGameMenu.activeSelf || gc.isPaused);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void OneFingerPansTheCameraTwoFingersZoomItAndTheViewIsBoxedToFourByThree()
    {
        Level();
        Camera cam = GameGlobals.MainCamera;
        // Trace: 4:3 on 16:9 needs 12/16 = 0.75 of the width, leaving 0.25 split into two 0.125
        // bars.
        Assert.Equal(new[] { 0.125f, 0f, 0.75f, 1f }, new[] { cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height }.Select(v => (float)Math.Round(v, 4))); // 16:9 screen
        float x = cam.transform.position.x;
        Touch(new Vector2(500, 500), TouchPhase.Began);
        Touch(new Vector2(540, 500), TouchPhase.Moved);
        // A 40 px drag right moves the camera 40 × 0.02 = 0.8 units left.
        Assert.Equal(x - 40 * 0.02f, cam.transform.position.x, 3);
        Touch(new Vector2(542, 500), TouchPhase.Moved); // inside the dead zone
        Assert.Equal(x - 40 * 0.02f, cam.transform.position.x, 3);
        Touch(new Vector2(544, 500), TouchPhase.Moved); // small steps add up
        // Trace: the 2 px step did not move it, and the next brought 4 px since the last move, so
        // the total is 44 × 0.02 = 0.88.
        Assert.Equal(x - 44 * 0.02f, cam.transform.position.x, 3);

        // The touches are now 280 px apart; their previous positions, position minus delta, were
        // 280 + 2 × step apart.
        Touch[] Pinch(float step) => new[] { new Touch { position = new Vector2(110, 500), deltaPosition = new Vector2(step, 0), phase = TouchPhase.Moved },
                                              new Touch { position = new Vector2(390, 500), deltaPosition = new Vector2(-step, 0), phase = TouchPhase.Moved } };
        Input.SetTouches(Pinch(10)); // 300 px apart, now 280
        PlayerHost.Frame();
        Assert.Equal(60.5f, cam.fieldOfView, 3);
        Input.SetTouches(Pinch(-1000)); // from 1720 px apart
        PlayerHost.Frame();
        // The second pinch must leave the field of view at 80.
        Assert.Equal(80f, cam.fieldOfView, 3);

        // A separate orthographic camera with CameraController, checked on its own pan and pinch.
        var other = Make<Camera>(null, "Overview");
        other.orthographic = true;
        other.gameObject.AddComponent<CameraController>();
        Input.SetTouches(new Touch { deltaPosition = new Vector2(60, 0), phase = TouchPhase.Moved });
        PlayerHost.Frame();
        // The test expects a 60 px one-finger drag to move this camera to x = -1.
        Assert.Equal(-1f, other.transform.position.x, 3);
        Input.SetTouches(Pinch(-1000));
        PlayerHost.Frame();
        // The same pinch must set its orthographic size to 16.
        Assert.Equal(16f, other.orthographicSize);
    }

    [Fact]
    public void TheMenuPausesResumesAtTheSameSpeedRestartsTheLevelAndGoesBackToTheCampaign()
    {
        GameController gc = Level();
        // Speeding up first lets the resume check show the 2× game speed coming back.
        gc.Button_SpeedUp();
        gc.ActivateMenu();
        PlayerHost.Frame();
        Assert.True(gc.inGameMenu.activeSelf && Singleton<InputHandler>.instance.menuOn);
        // Both the game's own scale and Unity's timeScale are 0 while the menu is open.
        Assert.Equal((0f, 0f), (Singleton<TimeManager>.instance.GetSet_ScaleTimeGame, Time.timeScale));
        Assert.False(gc.reinforcementButton.interactable || gc.speedUpButton.interactable);
        var loca = gc.inGameMenu.GetComponent<LevelLocaManager>();
        loca.SetPopupOptionsMenu();
        Assert.Equal(("Resume", "Restart", "Quit"), (loca.Resume.text, loca.Restart.text, loca.Quit.text));
        var volume = Make<Slider>(gc.inGameMenu, "Volume");
        volume.value = 0.25f;
        gc.SetAudioVolume(volume);
        Assert.Equal(0.25f, AudioListener.volume);
        // AudioListener.volume is global, so it is put back for the rest of the test.
        AudioListener.volume = 1f;

        gc.DeActivateMenu();
        PlayerHost.Frame();
        // The game scale returns to 2 while Time.timeScale reads 1.
        Assert.Equal((2f, 1f), (Singleton<TimeManager>.instance.GetSet_ScaleTimeGame, Time.timeScale));
        Assert.True(gc.reinforcementButton.interactable && gc.speedUpButton.interactable && !gc.inGameMenu.activeSelf);

        // Changes the energy, so the 100 after the restart shows the level was rebuilt.
        gc.CollectBounty(40, 0, false);
        gc.restart();
        PlayerHost.Frames(2);
        GameController again = GameController.instance;
        // Restarting reloads Level1, giving a new controller at normal speed.
        Assert.NotSame(gc, again);
        Assert.Equal(("100", 1f), (again.energyText.text, Singleton<TimeManager>.instance.GetSet_ScaleTimeGame));
        again.GoToCampaignMenu();
        Assert.True(PlayerHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu"));
        // Leaving for the menu must clear the level session.
        Assert.Null(GameGlobals.levelSession);
    }

    [Fact]
    public void TheOrbitalStrikeHitsEnemiesAroundTheTappedSpotSpendsAChargeThenCoolsDown()
    {
        Level(before: profile =>
        {
            profile.uniqueGameData.upgrades.SetTierForUpgrade(Upgrades.Upgrade.Bombardment_ImprovedEmitters, Upgrades.Tier.One);
            mySave.save.CurrentBombardmentAmmo = 1;
            // Ticks divided by TicksPerMinute gives whole minutes, so this dates the last strike
            // 45 minutes back.
            mySave.save.LastBombardmentTimeStamp = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMinute - 45;
        });
        var strike = Object.FindObjectOfType<BombardmentManager>();
        var camera = Object.FindObjectOfType<CameraMovement>();
        Assert.Equal("3", strike.laserCountText.text); // 45 minutes refilled two charges
        // The range allows a minute boundary to pass between the stamp and this check.
        Assert.InRange(DateTime.UtcNow.Ticks / TimeSpan.TicksPerMinute - mySave.save.LastBombardmentTimeStamp, 0, 1); // and the next start counts from now
        // One enemy under the tapped spot, the other 20 units away on each axis.
        EnemyAI near = Enemy(new Vector3(5, 0, 5)), far = Enemy(new Vector3(-15, 0, -15));

        strike.Bombard();
        Tap(new Vector3(5, 0, 5));
        // The tap spends one charge, in both the text and the legacy save.
        Assert.Equal(("2", 2), (strike.laserCountText.text, mySave.save.CurrentBombardmentAmmo));
        // Once the target is chosen the camera is free again, and the rally point marks the
        // target.
        Assert.True(strike.ralyPoint.activeSelf && camera.m_canCameraMove);
        PlayerHost.Seconds(2f);
        Assert.True(near.life < 80 && far.life == 80);
        Assert.True(strike.ralyPoint.activeSelf); // Improved Emitters' first tier doubles the barrage: 10 shells 0.3 s apart
        PlayerHost.Seconds(1.5f);
        Assert.False(strike.ralyPoint.activeSelf);

        // Straight after the barrage, Bombard must not take over the camera.
        strike.Bombard();
        Assert.True(camera.m_canCameraMove); // still cooling down
        // After 40 seconds of cooldown it does.
        PlayerHost.Seconds(40f);
        strike.Bombard();
        Assert.False(camera.m_canCameraMove);
        // Aborting frees the camera without spending a charge, so the count stays 2.
        strike.Abort();
        Assert.True(camera.m_canCameraMove);
        Assert.Equal("2", strike.laserCountText.text);
    }

    [Fact]
    public void EnergyPacksAndTrayItemsTakeEffectAndAreTakenFromTheProfile()
    {
        HashedIdentifier lifePack = ItemSettings.LifePack.ItemId, resourcePack = ItemSettings.ResourcePack.ItemId;
        GameController gc = Level(before: profile =>
        {
            profile.uniqueGameData.inventory.AddItem(lifePack, 2);
            profile.uniqueGameData.inventory.AddItem(resourcePack, 1);
        });
        var pack = Object.FindObjectOfType<EnergyButton>();
        // Using the packs must raise energy from 100 to 400, and both the button and the legacy
        // save must then read 14.
        pack.EnergyButtons();
        Assert.Equal(("400", "14", 14), (gc.energyText.text, pack.countText.text, mySave.save.currentEnergyNumber));

        Use(lifePack);
        // The life pack raises lives from 10 to 30 and leaves one in stock.
        Assert.Equal(("30", 1u), (gc.livesText.text, Stock(lifePack)));
        Use(resourcePack);
        // The resource pack adds 20 energy, 400 to 420, and empties its stock.
        Assert.Equal(("420", 0u), (gc.energyText.text, Stock(resourcePack)));
        // The tray button's count text follows the inventory down to 0.
        Assert.Equal("0", Object.FindObjectsOfType<GuiUsableItem>().Single(b => b.name == resourcePack.ToString()).GetComponentInChildren<Text>().text);
        Use(resourcePack);
        Assert.Equal("420", gc.energyText.text); // none left
    }

    [Fact]
    public void ATimeStopFreezesTheEnemiesAndABigBombOnThePathKillsThoseAroundIt()
    {
        HashedIdentifier timeStop = ItemSettings.TimeStop.ItemId, bigBomb = ItemSettings.BigBomb.ItemId;
        GameController gc = Level(before: profile =>
        {
            profile.uniqueGameData.inventory.AddItem(timeStop, 1);
            profile.uniqueGameData.inventory.AddItem(bigBomb, 1);
        });
        EnemyAI near = Enemy(new Vector3(5, 0, 5)), far = Enemy(new Vector3(-15, 0, -15));
        // One frame lets the spawned enemies start before the time stop.
        PlayerHost.Frame();
        Use(timeStop);
        // Both the near enemy's AI and the far enemy's movement drop to speed 0, and the item is
        // used up.
        Assert.Equal((0f, 0f, 0u), (near.speedMod, far.GetComponent<EnemyMove>().speedMod, Stock(timeStop)));
        // Just over 5 seconds later the speed is back to 1.
        PlayerHost.Seconds(5.1f);
        Assert.Equal(1f, near.speedMod);

        Object.FindObjectOfType<BombardmentManager>().Bombard(); // two wait for the same tap
        Use(bigBomb);
        // This one tap, on the near enemy, places the big bomb.
        Tap(new Vector3(5, 0, 5));
        Assert.Equal(0u, Stock(bigBomb));
        // After 3.1 seconds only the near enemy is dead, and it is the only kill.
        PlayerHost.Seconds(3.1f);
        Assert.False(near.IsAlive);
        Assert.Equal(80, far.life);
        Assert.Equal(1, gc.killCount);
    }

    [Fact]
    public void WinningPaysForKillsStarsLivesAndEnergyCountsItUpAndUnlocksTheNextLevelInTheMenu()
    {
        GameController gc = Level();
        PlayerProfileData.UniqueGameData data = GameGlobals.PlayerProfile.uniqueGameData;
        uint before = data.StandardCurrency;
        for (int i = 0; i < 3; i++)
            gc.CollectBounty(10, 4, true); // what each dying enemy pays
        // Not yet won at 1.9 seconds; RunUntil then waits, up to its limit of 10.
        PlayerHost.Seconds(1.9f);
        Assert.False(gc.won);
        Assert.True(PlayerHost.RunUntil(() => gc.won, 10));

        const int earned = 3 * 4 + 3 * 100 + 10 * 5 + 33; // kills, new stars (10 lives), lives, a quarter of 130 energy
        Assert.Equal(before + earned, data.StandardCurrency);
        Assert.Equal(3u, data.campaignProgress.GetStarCountForLevelDifficultyForLevel(1, Difficulty.One));
        // The legacy save advances to level 2 and keeps 3 stars for level 1 on Easy.
        Assert.Equal((2, 3), (mySave.save.currentLevel, mySave.save.starsForLevelDictEasy[1]));
        Assert.True(gc.gameWonMenuOne.activeSelf && gc.gameWonMenuOne.transform.Find("StarsThree").gameObject.activeSelf && !gc.menuButton.interactable);
        Assert.InRange(mySave.save.ImperialCredits, 198, 237); // level 1: 200 plus up to a fifth, a third per star
        Assert.EndsWith("</size>" + mySave.save.ImperialCredits, gc.gameWonMenuOne.transform.Find("Reward").GetComponent<Text>().text);
        PlayerHost.Seconds(3.1f);
        // After the 3.1 second count-up: 12 = 3 × 4 kill credits, 33 energy credits, and 395 = 12
        // + 300 + 50 + 33.
        Assert.Equal(new[] { "12", "33", "395", (before + earned).ToString() }, new[] { gc.kills, gc.enegieLeft, gc.creditsAccumulated, gc.totalCredits }.Select(t => t.text));
        Assert.True(mySave.save.unlockedLevels[0] && gc.gameWonMenuOne.transform.Find("Continue").gameObject.activeSelf);

        gc.GoToCampaignMenu();
        Assert.True(PlayerHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu"));
        // Back in the menu, the profile has level 2 unlocked.
        Assert.Equal(2u, data.campaignProgress.GetLatestUnlockedLevel());
    }

    [Fact]
    public void LostLivesGlitchTheScreenAtTwoLeftEndTheGameAtNoneAndAWatchedAdRetriesWithBonusEnergy()
    {
        GameController gc = Level();
        Glitch glitch = gc.m_cameraGlitchEffectMainCamera;
        // The vibration counter is read first so only the vibrations from these hits are counted.
        int vibrations = Handheld.VibrateCount;
        // 10 lives minus 7 leaves 3: no glitch yet.
        gc.destroyLife(7);
        Assert.False(glitch.enabled);
        // Down to 2 lives: the glitch turns on and the device vibrates once.
        gc.destroyLife(1);
        Assert.True(glitch.enabled);
        Assert.Equal(vibrations + 1, Handheld.VibrateCount);
        PlayerHost.Seconds(2.1f);
        Assert.False(glitch.enabled);

        // The last 2 lives end the game.
        gc.destroyLife(2);
        Assert.Equal(("0", 2), (gc.livesText.text, gc.killCount)); // the losing hit is not counted as a kill
        Assert.True(gc.gameOver && gc.isPaused && gc.gameLostMenu.activeSelf && !glitch.enabled);
        PlayerHost.Frame();
        var lost = gc.gameLostMenu.GetComponent<LostMenu>();
        // The lost menu offers 25 bonus energy.
        Assert.Equal("+25", Get<Text>(lost, "buttonTxt").text);
        lost.WatchAd();
        // Watching the ad reloads the level, so a new controller instance shows it.
        Assert.True(PlayerHost.RunUntil(() => GameController.instance != gc, 5));
        PlayerHost.Frame();
        GameController retry = GameController.instance;
        // The retry starts with 100 + 25 = 125 energy and a full 10 lives, and the legacy restart
        // flag is cleared.
        Assert.Equal(("125", "10", false), (retry.energyText.text, retry.livesText.text, mySave.save.restart));
        retry.gameLostMenu.GetComponent<LostMenu>().Restart();
        PlayerHost.Frames(2);
        Assert.Equal("100", GameController.instance.energyText.text); // the bonus is for one retry only
    }

    [Fact]
    public void TheDebugOverlayLosesAndWinsTheLevelAndShowsTheSaveFolderAndFrameRate()
    {
        GameController gc = Level();
        PlayerHost.Seconds(1f);
        // The overlay lists the save folder among its labels.
        Assert.Contains(Application.persistentDataPath, GUILayout.Labels);
        // After one second of stepped frames the frame rate text must read between 55 and 65.
        Assert.InRange(float.Parse(Object.FindObjectOfType<FrameRate>().frameRate.text), 55f, 65f);
        GUILayout.Click("Lose Level");
        PlayerHost.Frame();
        Assert.True(gc.gameOver && gc.gameLostMenu.activeSelf);

        // A fresh controller is needed before the win button can be checked.
        gc.restart();
        PlayerHost.Frames(2);
        gc = GameController.instance;
        GUILayout.Click("Win Level");
        // The win shows within 2.1 seconds and leaves the game not over.
        PlayerHost.Seconds(2.1f);
        Assert.True(gc.won && gc.gameWonMenuOne.activeSelf && !gc.gameOver);
    }

    [Fact]
    public void StarsFollowTheLivesLeftAndTheSpeedButtonOnlySwitchesBetweenNormalAndFast()
    {
        GameController gc = Level();
        GameObject won = gc.gameWonMenuOne;
        // From these cases: 9 or 10 lives give three stars, 5 to 8 give two, and 1 to 4 give one,
        // with exactly one star object showing.
        foreach ((int lives, string stars) in new[] { (10, "StarsThree"), (9, "StarsThree"), (8, "StarsTwo"), (5, "StarsTwo"), (4, "StarOne"), (1, "StarOne") })
        {
            // Lives are set before the menu is activated, and the active star is then read.
            gc.life = lives;
            won.SetActive(true);
            Assert.Equal(new[] { stars }, new[] { "StarOne", "StarsTwo", "StarsThree" }.Where(s => won.transform.Find(s).gameObject.activeSelf));
            won.SetActive(false);
        }

        TimeManager time = Singleton<TimeManager>.instance;
        Image button = gc.speedUpButton.GetComponent<Image>();
        // Expected: 1 and 0.3 go to 2, 2 and 3 go to 1, and 1.5 and 0.2 stay as they are.
        foreach ((float from, float to) in new[] { (1f, 2f), (2f, 1f), (0.3f, 2f), (3f, 1f), (1.5f, 1.5f), (0.2f, 0.2f) })
        {
            time.GetSet_ScaleTimeGame = from;
            gc.Button_SpeedUp();
            Assert.Equal(to, time.GetSet_ScaleTimeGame);
            // The sprite is only checked when the speed changed: blue for fast, gold for normal.
            if (from != to) Assert.Same(to == 2f ? gc.blue : gc.gold, button.sprite);
        }
    }

    [Fact]
    public void AReplayPaysNoStarCreditsABoosterAddsAFifthAndALevelIsWonOnlyOnce()
    {
        // Level 1 on Easy already holds 3 stars before this run.
        GameController gc = Level(before: profile => profile.uniqueGameData.campaignProgress.SetLevelProgress(1, Difficulty.One, 3));
        PlayerProfileData.UniqueGameData data = GameGlobals.PlayerProfile.uniqueGameData;
        uint before = data.StandardCurrency;
        // Starting the booster must put one icon in the active effects row.
        GameGlobals.levelSession.GlobalLevelEffects.StartItemEffect(ItemSettings.StandardCurrencyBooster.ItemId);
        Assert.Single(Object.FindObjectOfType<GuiActiveItemEffects>().GetComponentsInChildren<Image>());
        // 6 lives gives two stars, below the 3 already held, so no star credits are due.
        gc.life = 6;
        for (int i = 0; i < 4; i++)
            gc.CollectBounty(10, 4, true); // the fourth dies while the win is pending
        PlayerHost.Seconds(2.5f);
        // This bounty comes after the win, and no kill credits are added for it.
        gc.CollectBounty(10, 4, true);
        PlayerHost.Seconds(2.5f);

        // Trace: 4 kills × 4 = 16, no stars, 6 lives × 5 = 30, and a quarter of 140 energy = 35;
        // 81 × 1.2 = 97.2, rounded to 97.
        Assert.Equal(before + (uint)Mathf.RoundToInt((4 * 4 + 0 + 6 * 5 + 35) * 1.2f), data.StandardCurrency);
        // The level counts as won once, so the legacy save only moves on to level 2.
        Assert.Equal(2, mySave.save.currentLevel);
        Assert.Equal(3u, data.campaignProgress.GetStarCountForLevelDifficultyForLevel(1, Difficulty.One));
    }
}
