/*
 * Drives the tutorial code through PlayerHost, which builds registered scenes from code, steps
 * frames and seconds, and can boot the game assembly. Level tests call BootGame with callbacks
 * that run inside the "Level1" and "Level1_Tutorial" scene builders, then call LoadLevel to enter
 * the level. The other tests spawn a TutorialManager, TipManager or TutorialDisplay straight into
 * the current scene. Windows start hidden, and each action is followed by stepping time before the
 * asserts. The asserts read visibility, button interactability, pointer positions and
 * TimeManager's game time scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using LevelDifficulty = PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty;

/// <summary>
/// Dispose shuts the game down only when GameGlobals.PlayerProfile is set, which BootGame waits for
/// before it returns.
/// </summary>
public class TutorialTests : PlayerTest
{
    // A booted game tears its services down on quit, so the next test starts without them.
    public override void Dispose()
    {
        if (GameGlobals.PlayerProfile != null)
        {
            // BootGame turns RealTime off once the profile is loaded, so it is switched back on
            // for the shutdown, as it was for the boot.
            PlayerHost.RealTime = true;
            // Quit returning false means the shutdown is still running; RunUntil then steps the
            // host until HasQuit reports that it has finished.
            if (!PlayerHost.Quit()) PlayerHost.RunUntil(() => PlayerHost.HasQuit);
        }
        // The base cleanup runs after the quit, whichever branch was taken.
        base.Dispose();
    }

    // Boots the game as the player does (services, PreLoader, MainMenu, profile loaded). "Level1" then holds a
    // level (settings, waves, controller, level session) plus levelContent; "Level1_Tutorial" holds tutorialScene.
    protected static void BootGame(Action levelContent = null, Action tutorialScene = null)
    {
        // These are the names the later by-name loads use, such as LoadLevel's "Level1" and the
        // added "Level1_Tutorial".
        PlayerHost.SetBuildScenes("PreLoader", "MainMenu", "Level1", "Level1_Tutorial");
        PlayerHost.RegisterScene("PreLoader", () =>
        {
            SceneBasics();
            // The PreLoader gets a Text for m_preloadText here; this builder is the only place one
            // is supplied.
            new GameObject("PreLoader").AddComponent<PreLoader>().m_preloadText = new GameObject("LoadingText").AddComponent<Text>();
        });
        PlayerHost.RegisterScene("MainMenu", SceneBasics);
        // The builder invokes levelContent on every load, so a test that loads "Level1" twice gets
        // fresh objects and its captured locals are reassigned, as in
        // WaveTipsAndLevelOneTipGroupsRunOnlyOnEasy.
        PlayerHost.RegisterScene("Level1", () => Level(levelContent));
        // A null tutorialScene leaves "Level1_Tutorial" empty.
        PlayerHost.RegisterScene("Level1_Tutorial", () => tutorialScene?.Invoke());
        PlayerHost.RealTime = true;
        PlayerHost.Boot(typeof(GameGlobals).Assembly);
        // Boot counts as done only once MainMenu is active and the profile data is loaded; the
        // assert fails if that takes past the limit of 1200.
        Assert.True(PlayerHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu"
            && GameGlobals.PlayerProfile != null && GameGlobals.PlayerProfile.IsPlayerProfileDataLoaded, 1200));
        // From here the tests move time themselves with Frame, Frames and Seconds.
        PlayerHost.RealTime = false;
    }

    static void SceneBasics()
    {
        // The tag is set once the object exists, so lookups by tag find this camera and audio
        // manager in every scene these builders make.
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        new GameObject("AudioManager", typeof(AudioSource), typeof(AudioManager)) { tag = "AudioManager" };
    }

    // Three empty master waves; barracks are not allowed until the tutorial allows them.
    static void Level(Action content)
    {
        SceneBasics();
        Spawn<TemplateHolder>("TemplateHolder");
        var waves = ScriptableObject.CreateInstance<WaveTemplate>();
        waves.masterWaves = new List<MasterWave> { new MasterWave(), new MasterWave(), new MasterWave() };
        LevelSettings settings = Spawn<LevelSettings>("LevelSettings", s =>
        {
            s.waveAsset = new List<WaveTemplate> { waves };
            s.heroSpawnPoints = new Transform[0];
            // Four Difficult entries, for indexes 0 to 3, each start with 100 credit and list
            // tower types 0 to 3. Only the setting whose type equals TowerType.Barracks gets
            // m_towerAllowed false, and the level test expects lockedBarrackIcon shown until the
            // barrack trigger fires.
            s.m_difficult = Enumerable.Range(0, 4).Select(d => new Difficult
            {
                startingCredit = 100,
                m_towerSettings = Enumerable.Range(0, 4).Select(t => new TowerAllowedSetting { m_tower = (TowerType)t, m_towerAllowed = t != (int)TowerType.Barracks }).ToList()
            }).ToList();
        });
        Spawn<Waves>("Waves");
        GameController controller = Spawn<GameController>("GameController", c =>
        {
            c.reinforcementButton = NewButton("Reinforcement");
            c.speedUpButton = NewButton("SpeedUp");
            c.energyText = new GameObject("Energy").AddComponent<Text>();
            c.livesText = new GameObject("Lives").AddComponent<Text>();
            c.waveText = new GameObject("Wave").AddComponent<Text>();
        });
        // Level content is built before LevelSession is spawned, so the tutorial objects and tower
        // spots already exist when the session object appears.
        content?.Invoke();
        // Set writes the session's levelSettings and gameController fields by name, from the
        // objects built above.
        Spawn<LevelSession>("LevelSession", l => { Set(l, "levelSettings", settings); Set(l, "gameController", controller); });
    }

    static void LoadLevel(LevelDifficulty difficulty)
    {
        // The level id and difficulty go on the game session before the load, so the loaded level
        // can read them.
        GameGlobals.GameSession.selectedLevelId = 1;
        GameGlobals.GameSession.selectedLevelDifficulty = difficulty;
        SceneManager.LoadScene("Level1");
        // Two frames let the scene swap and the new objects start; tests assert start-of-level
        // state right after this, such as the first tip group being shown.
        PlayerHost.Frames(2);
    }

    static Button NewButton(string name) { return new GameObject(name).AddComponent<Button>(); }
    static void Press(Button button) { button.OnPointerClick(null); }
    /// <summary>
    /// The press and the release each get their own frame, so input polled per frame sees both a
    /// down frame and an up frame.
    /// </summary>
    static void Tap() { Input.PressMouseButton(0); PlayerHost.Frame(); Input.ReleaseMouseButton(0); PlayerHost.Frame(); }

    // A hidden info window with its text line.
    static GameObject Window(string name)
    {
        var window = new GameObject(name);
        // This child Text is what GetComponentInChildren<Text> reads when a test checks the
        // window's text.
        new GameObject("Text").AddComponent<Text>().transform.SetParent(window.transform);
        // Windows start hidden, so a later activeSelf of true shows that the tutorial opened them.
        window.SetActive(false);
        return window;
    }

    // A tutorial panel under a display, closed by its own close button unless it is closed from a menu control.
    static GameObject Panel(Transform display, TutorialStep step, bool freeze, TutorialStep next = TutorialStep.None, EnemyType enemy = EnemyType.ThorkWarrior, bool closeButton = true)
    {
        // The name joins the step and the enemy type, so two panels for TutorialStep.None differ
        // only by enemy, as in the enemy tip test.
        var steps = new GameObject(step + "Panel" + enemy).AddComponent<TutorialSteps>();
        steps.transform.SetParent(display);
        steps.m_currentTutorialStep = step;
        steps.m_nextTutorialStep = next;
        steps.m_enemyType = enemy;
        steps.TimeFreeze = freeze;
        // The close button becomes the panel's private m_CloseTrigger. Panels built with
        // closeButton false, like the menu panel, are moved on by their menu control instead.
        if (closeButton) { Button close = NewButton("Close"); close.transform.SetParent(steps.transform); Set(steps, "m_CloseTrigger", close.gameObject); }
        return steps.gameObject;
    }

    /// <summary>
    /// Inactive children are included, and Panel adds exactly one button, so index 0 is the close
    /// button.
    /// </summary>
    static Button CloseButton(GameObject panel) { return panel.GetComponentsInChildren<Button>(true)[0]; }

    // An empty build spot with every icon, price text and prefab slot its scene object holds.
    static TowerPlacement TowerSpot()
    {
        return Spawn<TowerPlacement>("TowerSpot", spot =>
        {
            // Every public GameObject field gets a new object named after the field, and every
            // Text field gets a new Text, so the asserts can read icons such as lockedBarrackIcon
            // and barrackIcon.
            foreach (FieldInfo f in typeof(TowerPlacement).GetFields())
            {
                if (f.FieldType == typeof(GameObject)) f.SetValue(spot, new GameObject(f.Name));
                else if (f.FieldType == typeof(Text)) f.SetValue(spot, new GameObject(f.Name).AddComponent<Text>());
            }
            // hasTower false keeps the spot empty for the click and allowed-tower checks.
            spot.hasTower = false;
        });
    }

    // An enemy body walking in; its own AI stays off, since only its type and tag matter to the tutorial.
    static EnemyAI Enemy(EnemyType type, Vector3 at)
    {
        // The health bar template is inactive and carries a "green" child.
        var bar = new GameObject("Healthbar");
        new GameObject("green").transform.SetParent(bar.transform);
        bar.SetActive(false);
        return Spawn<EnemyAI>(type.ToString(), e =>
        {
            // A disabled component gets no Update from Unity, so the body stays where it is
            // placed; its type, tag and collider are what the tests hand to triggers.
            e.enabled = false;
            e.type = type;
            e.tag = "enemy";
            e.modelObject = new GameObject("Model");
            e.healthbarPrefab = bar;
            // This SphereCollider has Unity's default radius of 0.5, which the enemy trigger test
            // relies on to place one archer out of reach.
            e.gameObject.AddComponent<SphereCollider>();
            e.gameObject.AddComponent<SplineTool.FollowSpline>();
            e.transform.position = at;
        });
    }

    [Fact]
    public void GuidedTutorialAsksThenPointsLocksAndFreezesStepByStep()
    {
        Spawn<TemplateHolder>("TemplateHolder");
        Button play = NewButton("Play"), shop = NewButton("Shop"), yes = NewButton("Yes");
        GameObject question = Window("Question"), menuInfo = Window("MenuInfo"), unitInfo = Window("UnitInfo");
        var stats = unitInfo.AddComponent<PopupUnitDisplay>();
        stats.m_costs = new GameObject("Costs").AddComponent<TextMesh>();
        stats.m_numberOfUnits = new GameObject("Units").AddComponent<TextMesh>();
        stats.m_damage = new GameObject("Damage").AddComponent<TextMesh>();
        Transform finger = new GameObject("Finger").transform, playAnchor = new GameObject("PlayAnchor").transform;
        playAnchor.position = new Vector3(3, -2, 0);
        TutorialManager tutorial = Spawn<TutorialManager>("TutorialManager", t =>
        {
            t.m_tutorialFirstCheckWindow = question;
            t.m_yesButton = yes;
            t.m_fingörs = finger;
            // Entries 1 and 2 are the steps under test. Entry 2 freezes time, closes on any touch,
            // and shows Barracks stats in its second window.
            t.m_events = new List<TTPReferences>
            {
                new TTPReferences(),
                new TTPReferences { infoWindow1 = menuInfo, targetButton = play, fingörsTarget = playAnchor, locoKey = "Tutorial.Welcome" },
                new TTPReferences { infoWindow2 = unitInfo, overAllTouch = true, timeFreeze = true, generalType = TypeDefinition.Tower, towerType = TowerType.Barracks },
                new TTPReferences()
            };
        });
        // The wait of 1.1 seconds is past the delay before the first-check question appears.
        PlayerHost.Seconds(1.1f);
        Assert.True(question.activeSelf);
        Assert.False(menuInfo.activeSelf);

        // Yes starts entry 1: its window shows the localized text for "Tutorial.Welcome", the
        // finger moves to the anchor, and buttons other than the target and Yes, such as Shop,
        // stop being interactable.
        tutorial.Button_Yes();
        PlayerHost.Seconds(0.5f);
        Assert.False(question.activeSelf);
        Assert.True(menuInfo.activeSelf);
        Assert.Equal("Welcome, Commander!\nTap Play to pick your first mission.", menuInfo.GetComponentInChildren<Text>().text);
        Assert.Equal(playAnchor.position, finger.position);
        Assert.False(shop.interactable);
        Assert.True(play.interactable && yes.interactable);

        // Pressing the step's target closes its window, lifts the button lock, and entry 2's
        // timeFreeze sets the game time scale to 0.
        Press(play);
        PlayerHost.Seconds(1f);
        Assert.False(menuInfo.activeSelf);
        Assert.True(shop.interactable);
        Assert.True(unitInfo.activeSelf);
        Assert.Equal(0f, TimeManager.instance.GetSet_ScaleTimeGame);
        // The second window's PopupUnitDisplay holds the Barracks values 70, 3 and 2 for cost,
        // units and damage.
        Assert.Equal(new[] { "70", "3", "2" }, new[] { stats.m_costs.text, stats.m_numberOfUnits.text, stats.m_damage.text });

        // overAllTouch lets one tap anywhere close the step, and the time scale returns to 1.
        Tap();
        Assert.False(unitInfo.activeSelf);
        Assert.Equal(1f, TimeManager.instance.GetSet_ScaleTimeGame);
    }

    [Fact]
    public void DecliningSkipsToStepNineWhereOnlyATipManagerLetsTheNextPartStart()
    {
        Spawn<TemplateHolder>("TemplateHolder");
        GameObject question = Window("Question");
        // Eleven windows, one per event index; index 0 gets no window.
        GameObject[] windows = Enumerable.Range(0, 11).Select(i => Window("Step" + i)).ToArray();
        var archerStats = windows[10].AddComponent<PopupUnitDisplay>();
        archerStats.m_health = new GameObject("Health").AddComponent<TextMesh>();
        archerStats.m_defense = new GameObject("Defense").AddComponent<TextMesh>();
        archerStats.m_range = new GameObject("Range").AddComponent<TextMesh>();
        TutorialManager tutorial = Spawn<TutorialManager>("TutorialManager", t =>
        {
            t.m_tutorialFirstCheckWindow = question;
            t.m_events = windows.Select((w, i) => new TTPReferences { infoWindow1 = i == 0 ? null : w }).ToList();
            t.m_events[10].generalType = TypeDefinition.Enemy;
            t.m_events[10].enemyType = EnemyType.KreesArcher;
        });
        PlayerHost.Seconds(1.1f);
        Assert.True(question.activeSelf);

        // No jumps to event 9 within one frame, past the intro steps, whose window 1 stays hidden.
        tutorial.Button_No();
        PlayerHost.Frame();
        Assert.False(question.activeSelf);
        Assert.True(windows[9].activeSelf);
        Assert.False(windows[1].activeSelf);

        // Without a TipManager in the scene, these calls leave step 9 showing and window 10
        // hidden, even after half a second.
        tutorial.WaveButtonAktive();
        tutorial.WaveButtonAktiveAgain();
        tutorial.Button_InitNewTutorialPart();
        PlayerHost.Seconds(0.5f);
        Assert.True(windows[9].activeSelf);
        Assert.False(windows[10].activeSelf);

        // Once a TipManager exists, the same call starts event 10 in one frame and fills in the
        // KreesArcher stats: health 50, defense 0, range 6.
        Spawn<TipManager>("TipManager");
        tutorial.Button_InitNewTutorialPart();
        PlayerHost.Frame();
        Assert.False(windows[9].activeSelf);
        Assert.True(windows[10].activeSelf);
        Assert.Equal(new[] { "50", "0", "6" }, new[] { archerStats.m_health.text, archerStats.m_defense.text, archerStats.m_range.text });
    }

    [Fact]
    public void LevelOneTutorialFollowsWaveButtonsThenTheBarrackTriggerAllowsBarracks()
    {
        TutorialManager tutorial = null;
        GameObject[] windows = null;
        TowerPlacement spot = null;
        BootGame(() =>
        {
            // Only Step0 closes on a tap; the later steps wait for the wave calls, ButtonListener
            // or the barrack trigger.
            windows = Enumerable.Range(0, 7).Select(i => Window("Step" + i)).ToArray();
            Collider barrackTrigger = new GameObject("BarrackTrigger").AddComponent<BoxCollider>();
            tutorial = Spawn<TutorialManager>("TutorialManager", t =>
            {
                t.tag = "TutorialManager";
                t.m_barrackTrigger = barrackTrigger;
                t.m_events = windows.Select(w => new TTPReferences { infoWindow1 = w, overAllTouch = w.name == "Step0" }).ToList();
            });
            spot = TowerSpot();
        });
        LoadLevel(LevelDifficulty.Two);
        // After 1.5 seconds, step 0 is up and the spot shows the barracks as locked, matching the
        // level settings that disallow them.
        PlayerHost.Seconds(1.5f);
        Assert.True(windows[0].activeSelf);
        Assert.True(spot.lockedBarrackIcon.activeSelf);

        // The tap closes step 0. Two WaveButtonAktive calls and one WaveButtonAktiveAgain then
        // leave window 2 up and window 3 still hidden.
        Tap();
        tutorial.WaveButtonAktive();
        tutorial.WaveButtonAktive();
        tutorial.WaveButtonAktiveAgain();
        PlayerHost.Frame();
        Assert.True(windows[2].activeSelf);
        Assert.False(windows[3].activeSelf);

        // ButtonListener followed by WaveButtonAktiveAgain moves on to window 4.
        tutorial.ButtonListener();
        tutorial.WaveButtonAktiveAgain();
        PlayerHost.Frame();
        Assert.True(windows[4].activeSelf);

        // A collider that is not an enemy leaves the barrack trigger active.
        tutorial.TriggerFired(new GameObject("Tower").AddComponent<BoxCollider>());
        Assert.True(tutorial.m_barrackTrigger.gameObject.activeSelf);
        EnemyAI enemy = Enemy(EnemyType.KreesArcher, Vector3.zero);
        // The enemy collider is passed in twice, yet the tutorial stops at window 5 with window 6
        // hidden, so a repeated trigger advances only one step.
        tutorial.TriggerFired(enemy.GetComponent<Collider>());
        tutorial.TriggerFired(enemy.GetComponent<Collider>());
        PlayerHost.Frame();
        Assert.False(tutorial.m_barrackTrigger.gameObject.activeSelf);
        Assert.True(windows[5].activeSelf);
        Assert.False(windows[6].activeSelf);
        // After the trigger, CheckAllowedTowers shows the open barrack icon, and the level's
        // current difficulty is DifficultEnum.Tutorial.
        spot.CheckAllowedTowers();
        Assert.True(spot.barrackIcon.activeSelf);
        Assert.Equal(DifficultEnum.Tutorial, GameGlobals.levelSession.LevelSettings.m_currentDifficult);
    }

    [Fact]
    public void ABeforeTipComesFirstAndAnAfterTipFollowsItsStep()
    {
        Button build = NewButton("Build"), wave = NewButton("Wave"), shop = NewButton("Shop");
        GameObject question = Window("Question"), buyTip = Window("BuyGunTowerTip"), waveTip = Window("WaveTip");
        Transform finger = new GameObject("Finger").transform, buildAnchor = new GameObject("BuildAnchor").transform;
        buildAnchor.position = new Vector3(5, 1, 0);
        TutorialManager tutorial = Spawn<TutorialManager>("TutorialManager", t =>
        {
            t.m_tutorialFirstCheckWindow = question;
            t.m_fingörs = finger;
            // Entry 1 asks for tip 0 before its step, and entry 2 asks for tip 2 after its step.
            t.m_events = new List<TTPReferences>
            {
                new TTPReferences(),
                new TTPReferences { targetButton = build, fingörsTarget = buildAnchor, tipOrder = TipOrder.Before, tipIndex = 0 },
                new TTPReferences { targetButton = wave, tipOrder = TipOrder.After, tipIndex = 2 },
                new TTPReferences()
            };
        });
        // Tip 0 waits for a GunTower purchase; tip 2 closes on any touch.
        TipManager tips = Spawn<TipManager>("TipManager", t => t.m_events = new List<TTPReferences>
        {
            new TTPReferences { infoWindow1 = buyTip, generalType = TypeDefinition.Tower, towerType = TowerType.GunTower },
            new TTPReferences(),
            new TTPReferences { infoWindow1 = waveTip, overAllTouch = true },
            new TTPReferences()
        });
        PlayerHost.Seconds(1.1f);
        tutorial.Button_Yes();
        PlayerHost.Seconds(1f);
        // With a Before tip, tip 0 shows first, and entry 1 has not yet moved the finger or locked
        // Shop.
        Assert.True(buyTip.activeSelf);
        Assert.NotEqual(buildAnchor.position, finger.position);
        Assert.True(shop.interactable);

        // Buying a RocketTower leaves the GunTower tip open; buying the GunTower closes it, and
        // only then does entry 1 take effect.
        tips.TowerWasBought(TowerType.RocketTower);
        PlayerHost.Seconds(1f);
        Assert.True(buyTip.activeSelf);
        tips.TowerWasBought(TowerType.GunTower);
        PlayerHost.Seconds(1f);
        Assert.False(buyTip.activeSelf);
        Assert.Equal(buildAnchor.position, finger.position);
        Assert.False(shop.interactable);

        // Pressing Build moves to entry 2, whose After tip waits until its own target, Wave, is
        // pressed.
        Press(build);
        PlayerHost.Seconds(1f);
        Assert.False(waveTip.activeSelf);
        Press(wave);
        PlayerHost.Frame();
        Assert.True(waveTip.activeSelf);
        Tap();
        Assert.False(waveTip.activeSelf);
    }

    [Fact]
    public void LevelPanelsOpenOnceInTheirOrderAndPauseTheGameWhenAsked()
    {
        GameObject buildHere = null, callWave = null;
        TowerPlacement spot = null;
        BootGame(() =>
        {
            Spawn<TutorialBase>("TutorialBase");
            Transform display = new GameObject("TutorialDisplay").transform;
            // The build panel does not pause the game; the wave panel is built with freeze on.
            buildHere = Panel(display, TutorialStep.Ingame_BuildTowerHere, false);
            callWave = Panel(display, TutorialStep.Ingame_CallWaveHere, true);
            display.gameObject.AddComponent<TutorialDisplay>();
            // The wave trigger opens Ingame_BuildTowerHere about a second into the level, with no
            // wave started.
            Spawn<TutorialTriggerOnWave>("WaveTrigger", t => Set(t, "TutorialToTrigger", TutorialStep.Ingame_BuildTowerHere));
            spot = TowerSpot();
        });
        LoadLevel(LevelDifficulty.One);
        Assert.False(buildHere.activeSelf);
        PlayerHost.Seconds(1.1f);
        Assert.True(buildHere.activeSelf);
        Assert.Equal(1f, TimeManager.instance.GetSet_ScaleTimeGame);

        // Clicking the spot closes the build panel and opens the wave panel, though neither panel
        // names a next step. The wave panel's freeze sets the time scale to 0 and turns the
        // reinforcement button off.
        spot.Clicked();
        PlayerHost.Frame();
        Assert.False(buildHere.activeSelf);
        Assert.True(callWave.activeSelf);
        Assert.Equal(0f, TimeManager.instance.GetSet_ScaleTimeGame);
        Assert.False(GameController.instance.reinforcementButton.interactable);

        // Its own close button restores the time scale to 1 and re-enables the reinforcement
        // button.
        Press(CloseButton(callWave));
        PlayerHost.Frame();
        Assert.False(callWave.activeSelf);
        Assert.Equal(1f, TimeManager.instance.GetSet_ScaleTimeGame);
        Assert.True(GameController.instance.reinforcementButton.interactable);

        // A second click opens neither panel again.
        spot.Clicked();
        PlayerHost.Frame();
        Assert.False(buildHere.activeSelf);
        Assert.False(callWave.activeSelf);
    }

    [Fact]
    public void WaveTipsAndLevelOneTipGroupsRunOnlyOnEasy()
    {
        GameObject callWave = null;
        GameObject[] tipGroups = null;
        BootGame(() =>
        {
            Spawn<TutorialBase>("TutorialBase");
            Transform display = new GameObject("TutorialDisplay").transform;
            callWave = Panel(display, TutorialStep.Ingame_CallWaveHere, false);
            display.gameObject.AddComponent<TutorialDisplay>();
            // This trigger opens Ingame_CallWaveHere when wave 1 starts.
            Spawn<TutorialTriggerOnWave>("WaveTrigger", t => { Set(t, "TutorialToTrigger", TutorialStep.Ingame_CallWaveHere); Set(t, "waveToTriggerOn", 1); });
            tipGroups = new[] { Window("Tips0"), Window("Tips1") };
            Spawn<LevelOne_Tutorial_Manager>("LevelOneTips", m => Set(m, "Tips", tipGroups));
        });
        // On difficulty Two, starting a wave shows neither the panel nor the second tip group.
        LoadLevel(LevelDifficulty.Two);
        Waves.instance.StartNextWaveButton();
        PlayerHost.Seconds(1.1f);
        Assert.False(callWave.activeSelf);
        Assert.False(tipGroups[1].activeSelf);

        // Reloading rebuilds the level, and the builder points callWave and tipGroups at the new
        // scene's objects, which is why the same locals are checked again.
        LoadLevel(LevelDifficulty.One);
        // On difficulty One, the first tip group is up at load; starting wave 1 opens the panel
        // and swaps to the second group.
        Assert.True(tipGroups[0].activeSelf);
        Assert.False(callWave.activeSelf);
        Waves.instance.StartNextWaveButton();
        PlayerHost.Frame();
        Assert.True(callWave.activeSelf);
        Assert.False(tipGroups[0].activeSelf);
        Assert.True(tipGroups[1].activeSelf);
    }

    [Fact]
    public void NewlyMetEnemiesAndTowerTipsGetOneTipButtonEach()
    {
        Spawn<TemplateHolder>("TemplateHolder");
        Transform display = new GameObject("TutorialDisplay").transform;
        GameObject enemyMenu = Panel(display, TutorialStep.EnemyMenu, false);
        // This panel differs from other None-step panels only by its KreesArcher enemy type.
        GameObject archerInfo = Panel(display, TutorialStep.None, false, enemy: EnemyType.KreesArcher);
        GameObject gunTowerTip = Panel(display, TutorialStep.TipMenu1, false);
        display.gameObject.AddComponent<TutorialDisplay>();
        var bar = new GameObject("TipButtons");
        Button[] tipButtons = { NewButton("Tip1"), NewButton("Tip2"), NewButton("Tip3") };
        foreach (Button b in tipButtons) b.transform.SetParent(bar.transform);
        bar.AddComponent<TutorialTipButtons>();
        // The trigger is a sphere at the origin with Unity's default radius of 0.5.
        Spawn<EnemyTrigger>("EnemyTrigger", t => t.gameObject.AddComponent<SphereCollider>().isTrigger = true);
        PlayerHost.Frame();
        Assert.All(tipButtons, b => Assert.False(b.gameObject.activeSelf));

        // The archer at z 20 is out of reach and the other two overlap the trigger, yet only tip
        // button 0 turns on, giving one button per enemy type.
        Enemy(EnemyType.KreesArcher, new Vector3(0, 0, 20));
        Enemy(EnemyType.KreesArcher, new Vector3(0, 0, 0.5f));
        Enemy(EnemyType.KreesArcher, new Vector3(0.5f, 0, 0));
        PlayerHost.Frame();
        Assert.True(tipButtons[0].gameObject.activeSelf);
        Assert.False(tipButtons[1].gameObject.activeSelf);

        // A step that is not a tip adds no button, and TipMenu1 given twice still takes only
        // button 1.
        TutorialBase.instance.EvaluateTips(TutorialStep.Ingame_BuildTowerHere);
        Assert.False(tipButtons[1].gameObject.activeSelf);
        TutorialBase.instance.EvaluateTips(TutorialStep.TipMenu1);
        TutorialBase.instance.EvaluateTips(TutorialStep.TipMenu1);
        Assert.True(tipButtons[1].gameObject.activeSelf);
        Assert.False(tipButtons[2].gameObject.activeSelf);

        // Tip buttons fill in order, and each opens its own panels: button 0 hides itself and
        // opens the enemy menu with the archer panel, while button 1 opens the TipMenu1 panel.
        Press(tipButtons[0]);
        Assert.False(tipButtons[0].gameObject.activeSelf);
        Assert.True(enemyMenu.activeSelf && archerInfo.activeSelf);
        Assert.False(gunTowerTip.activeSelf);
        Press(tipButtons[1]);
        Assert.True(gunTowerTip.activeSelf);
    }

    [Fact]
    public void AfterTheComicTheTutorialSceneIsAddedAndShowsTheAskedStepOnTop()
    {
        ComicButton lastPage = null;
        GameObject buildHere = null;
        Canvas tutorialCanvas = null;
        BootGame(() =>
        {
            var comic = new GameObject("Comic") { tag = "Comic" };
            lastPage = new GameObject("LastPage").AddComponent<ComicButton>();
            lastPage.transform.SetParent(comic.transform);
            new GameObject("GuiCam").AddComponent<Camera>();
            Spawn<TutorialBase>("TutorialBase");
            // WaitForComicToEnd holds the tutorial back while the comic runs.
            Spawn<TutorialTriggerOnWave>("WaveTrigger", t => { Set(t, "TutorialToTrigger", TutorialStep.Ingame_BuildTowerHere); Set(t, "WaitForComicToEnd", true); });
        }, () =>
        {
            tutorialCanvas = new GameObject("TutorialCanvas").AddComponent<Canvas>();
            buildHere = Panel(tutorialCanvas.transform, TutorialStep.Ingame_BuildTowerHere, false);
            tutorialCanvas.gameObject.AddComponent<TutorialDisplay>();
        });
        LoadLevel(LevelDifficulty.One);
        PlayerHost.Seconds(2f);
        // buildHere is still null after two seconds, because the tutorial scene builder that
        // assigns it has not run yet.
        Assert.Null(buildHere);

        // Ending the comic loads "Level1_Tutorial" alongside the level, which stays the active
        // scene. The tutorial canvas gets sorting order 1000 and GuiCam as its camera, and the
        // step panel opens within the limit of 300.
        lastPage.EndComic();
        Assert.True(PlayerHost.RunUntil(() => buildHere != null && buildHere.activeSelf, 300));
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.True(SceneManager.GetSceneByName("Level1_Tutorial").isLoaded);
        Assert.Equal(1000, tutorialCanvas.sortingOrder);
        Assert.Equal("GuiCam", tutorialCanvas.worldCamera.name);

        Press(CloseButton(buildHere));
        PlayerHost.Frame();
        Assert.False(buildHere.activeSelf);
    }

    [Fact]
    public void MenuPanelPointsAtItsControlWhichThenLeadsToTheNextStep()
    {
        // Only the boot is needed; the menu objects go straight into MainMenu, the active scene
        // after BootGame.
        BootGame();
        Spawn<TutorialBase>("TutorialBase");
        Transform display = new GameObject("TutorialDisplay").transform, arrow = new GameObject("Arrow").transform;
        // The options panel has no close button and names TipMenu1 as its next step, so only the
        // Options control moves it on.
        GameObject options = Panel(display, TutorialStep.Menu_Options, false, TutorialStep.TipMenu1, closeButton: false);
        Set(options.GetComponent<TutorialSteps>(), "m_menuButtonArrowGameobject", arrow);
        GameObject next = Panel(display, TutorialStep.TipMenu1, false);
        display.gameObject.AddComponent<TutorialDisplay>();
        Transform anchor = new GameObject("ArrowAnchor").transform;
        anchor.position = new Vector3(2, 3, 0);
        Button optionsButton = NewButton("Options");
        TutorialMenuSteps marker = optionsButton.gameObject.AddComponent<TutorialMenuSteps>();
        marker.m_tutorialStep = TutorialStep.Menu_Options;
        marker.m_tutorialArrowAnker = anchor;
        // DeactivateTillExecute keeps the Options button non-interactable until its step runs.
        marker.DeactivateTillExecute = true;
        LevelSelector selector = Spawn<LevelSelector>("LevelSelector", s =>
        {
            s.selectNextLevelButton = NewButton("Next");
            s.selectPreviousLevelButton = NewButton("Previous");
            s.playSelectedLevelButton = NewButton("PlayLevel");
        });
        PlayerHost.Frames(2);
        Assert.False(optionsButton.interactable);

        // TutorialMenuInit starts the menu tutorial: the Options panel shows, its button becomes
        // usable, and the panel's arrow moves to the marker's anchor.
        selector.TutorialMenuInit();
        PlayerHost.Frames(3);
        Assert.True(options.activeSelf);
        Assert.True(optionsButton.interactable);
        Assert.Equal(anchor.position, arrow.position);

        // Pressing the marked control closes the Options panel and opens its next step, TipMenu1.
        Press(optionsButton);
        PlayerHost.Frame();
        Assert.False(options.activeSelf);
        Assert.True(next.activeSelf);
    }
}
