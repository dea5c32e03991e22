/*
 * Drives the main menu's components inside a simulated player and checks what the player would see
 * and what the session records. Some tests boot the whole game through PlayerHost, which gives
 * GameGlobals a loaded profile and session. Others spawn only the components they need. Static
 * helpers build the scene pieces: the save object, the loading manager, the map menu, the
 * difficulty buttons, the planet icons and the hero selection. Tests then drive them with clicks,
 * key presses and frame or time steps, and assert on active flags, sprites, texts, the active
 * scene and the session's level, difficulty and heroes. Tests that read GameGlobals call BootGame
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Difficulty = PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty;

/// <summary>
/// Each test builds its scene from scratch. Dispose shuts down a booted game before the base class
/// cleans up.
/// </summary>
public class MainMenuTests : PlayerTest
{
    // Boots the game as Unity does (services, PreLoader, MainMenu) and waits for the profile. Build index n is level n.
    protected static void BootGame()
    {
        // PreLoader takes build index 0, so Level1 to Level3 land on indices 1 to 3 and MainMenu
        // comes last at 4.
        PlayerHost.SetBuildScenes("PreLoader", "Level1", "Level2", "Level3", "MainMenu");
        // The PreLoader scene gets the shared camera and audio objects, plus a PreLoader whose
        // m_preloadText points at a new Text.
        PlayerHost.RegisterScene("PreLoader", () =>
        {
            SceneBasics();
            new GameObject("PreLoader").AddComponent<PreLoader>().m_preloadText = new GameObject("LoadingText").AddComponent<Text>();
        });
        // The menu and level scenes get only the shared camera and audio objects when they load.
        foreach (string scene in new[] { "MainMenu", "Level1", "Level2", "Level3" }) PlayerHost.RegisterScene(scene, SceneBasics);
        // Boot runs in real time. RealTime is switched off again afterwards, so each test body
        // steps time itself through Frame, Frames and Seconds.
        PlayerHost.RealTime = true;
        PlayerHost.Boot(typeof(GameGlobals).Assembly);
        // Booting counts as finished only when three things hold together: MainMenu is the active
        // scene, the profile exists and its data has loaded. The 1200 is passed as RunUntil's
        // limit, and the message names the failure if that limit passes first.
        Assert.True(PlayerHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu" && GameGlobals.PlayerProfile != null
                                              && GameGlobals.PlayerProfile.IsPlayerProfileDataLoaded, 1200), "the game did not boot");
        PlayerHost.RealTime = false;
        // One extra frame runs before the test body starts, so MainMenu's objects get their first
        // update.
        PlayerHost.Frame();
    }

    /// <summary>
    /// Both objects are tagged on creation, MainCamera and AudioManager, so any lookup by those
    /// tags finds them in every registered scene.
    /// </summary>
    static void SceneBasics()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        new GameObject("AudioManager", typeof(AudioSource), typeof(AudioManager)) { tag = "AudioManager" };
    }

    public override void Dispose()
    {
        // Only a booted test has a profile to shut down. If Quit returns false, the host keeps
        // running until HasQuit reports true, and only then does the base cleanup run.
        if (GameGlobals.PlayerProfile != null && !PlayerHost.Quit()) PlayerHost.RunUntil(() => PlayerHost.HasQuit);
        base.Dispose();
    }

    // The menu's save object, with the skin unlocker and currency texts mySave.Load fills.
    static mySave MakeSave(int reachedLevel = 1)
    {
        // The skin unlocker is assigned inside the Spawn setup, so mySave has it from the moment
        // the component exists.
        mySave save = Spawn<mySave>("SaveManager", s => s.skinUnlocker = Make<SkinUnlocker>("Skins"));
        // All four currency texts are assigned, so none of the updater's text fields is empty.
        Spawn<PlayerProfileGuiUpdater>("Currencies", u =>
        {
            u.reinforceText = Make<Text>("Rein"); u.energyText = Make<Text>("Energy");
            u.creditsText = Make<Text>("Credits"); u.pirateCoinsText = Make<Text>("Coins");
        });
        // currentLevel is set before UnlockHeroes because the unlocked heroes follow the reached
        // level. Later tests show this: hero 1 is locked at level 5 and open at 6, and heroes 3
        // and 4 are still locked at 11.
        save.currentLevel = reachedLevel;
        save.UnlockHeroes();
        return save;
    }

    /// <summary>
    /// Creates a new object with a single added component. With a parent, the object is nested
    /// under the parent's transform, which is what lets GetComponentInChildren and
    /// GetComponentInParent find it later.
    /// </summary>
    static T Make<T>(string name, Component parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Returns an object that starts inactive, so a test can see the code under test switch it on.
    /// </summary>
    static GameObject Hidden(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Makes a bare child object under parent. Tests use these as markers and read only their
    /// active flags.
    /// </summary>
    static GameObject Node(string name, Component parent) { return Make<Transform>(name, parent).gameObject; }

    /// <summary>
    /// Sends a synthetic pointer click. The event data uses EventSystem.current, which is null in
    /// tests that never create an EventSystem.
    /// </summary>
    static void Click(Component target)
    {
        var data = new PointerEventData(EventSystem.current);
        // A Selectable that handles clicks, such as a Button or Toggle, gets the click directly.
        // Anything else must carry an EventTrigger, or the GetComponent call returns null and the
        // click throws.
        if (target is Selectable && target is IPointerClickHandler handler) handler.OnPointerClick(data);
        else target.GetComponent<EventTrigger>().OnPointerClick(data);
    }

    static LoadingManager MakeLoadingManager()
    {
        // Six loading screens are built and handed over, together with a fade image and a camera,
        // through Set by field name. Tests that expect a level scene to load create this before
        // pressing Play.
        var screens = Enumerable.Range(0, 6).Select(i => new GameObject("Screen" + i)).ToArray();
        return Spawn<LoadingManager>("LoadingManager", lm =>
        {
            Set(lm, "m_fadeOverlay", Make<Image>("Fade"));
            Set(lm, "LoadingScreen", screens);
            Set(lm, "cam", Make<Camera>("LoadingCamera"));
        });
    }

    /// <summary>
    /// Runs the host until the named scene is active and returns whether that happened within
    /// RunUntil's default limit.
    /// </summary>
    static bool SceneBecomes(string name) { return PlayerHost.RunUntil(() => SceneManager.GetActiveScene().name == name); }

    [Fact]
    public void PanelsPopUpBlockTheButtonsBehindAndFollowTheKeyboard()
    {
        var info = Hidden("Info");
        // Calling PopDown with a hidden panel is expected to make that panel active.
        Make<ButtonPopUp>("InfoButton").PopDown(info);
        Assert.True(info.activeSelf);

        var levelButton = Make<Button>("LevelButton");
        var alpha = Hidden("Alpha");
        var alphaToggle = alpha.AddComponent<Toggle>();
        // Spawning the hero panel with a button to disable and an alpha object should show alpha
        // and disable the button at once.
        var panel = Spawn<DisableUILevelSelection>("HeroPanel", p => { Set(p, "uiToBeDisabled", new[] { levelButton }); Set(p, "alpha", alpha); });
        Assert.True(alpha.activeSelf);
        Assert.False(levelButton.enabled);
        // Clicking the toggle on alpha closes everything. The panel and alpha are deactivated and
        // the level button is enabled again.
        Click(alphaToggle);
        Assert.False(panel.gameObject.activeSelf);
        Assert.False(alpha.activeSelf);
        Assert.True(levelButton.enabled);

        var spells = new[] { new GameObject("ScarlettSpell"), new GameObject("RagnarSpell") };
        // ButtonUnlocker gets two child Images in order: white for the first spell and grey for
        // the second.
        var unlocker = Spawn<ButtonUnlocker>("Spells", u =>
        {
            Set(u, "Buttons", spells);
            Make<Image>("Scarlett", u).color = new Color(1, 1, 1);
            Make<Image>("Ragnar", u).color = Color.grey;
        });
        // Right after spawning, both spell buttons are still active. After the deactivate and
        // activate pair re-runs the enable logic, the grey second image hides the second button.
        Assert.Equal(new[] { true, true }, spells.Select(s => s.activeSelf));
        unlocker.gameObject.SetActive(false);
        unlocker.gameObject.SetActive(true);
        Assert.Equal(new[] { true, false }, spells.Select(s => s.activeSelf));

        // The selection check below reads EventSystem.current, so an EventSystem is created first.
        Make<EventSystem>("EventSystem");
        var hero1 = Make<Button>("Hero1");
        var scoreBoard = new GameObject("ScoreBoard");
        Spawn<HeroMenuController>("HeroMenu", h => h.hero1Button = hero1);
        Spawn<WindowManager>("Windows", w => w.scoreBoard = scoreBoard);
        // After one frame, hero1 is expected to be the selected object.
        PlayerHost.Frame();
        Assert.Same(hero1.gameObject, EventSystem.current.currentSelectedGameObject);
        // Each Tab press flips the scoreboard. It starts active, is hidden after the first press
        // and two frames, and is shown again after the second press.
        Input.PressKey(KeyCode.Tab);
        PlayerHost.Frames(2);
        Assert.False(scoreBoard.activeSelf);
        Input.PressKey(KeyCode.Tab);
        PlayerHost.Frame();
        Assert.True(scoreBoard.activeSelf);
    }

    [Fact]
    public void MenuEnemyTurnsToTheViewerThenPatrolsInsideItsBounds()
    {
        // A box centred at (10, 5) with size 4 by 2 covers x from 8 to 12 and y from 4 to 6. These
        // are exactly the ranges asserted below.
        var area = new GameObject("PatrolArea");
        area.transform.position = new Vector3(10, 5, 0);
        var bounds = area.AddComponent<BoxCollider2D>();
        bounds.size = new Vector2(4, 2);
        var model = new GameObject("Model");
        // The model starts at z 3. The patrol is expected to move it only in x and y, so every
        // visited position keeps z at 3.
        model.transform.position = new Vector3(10, 5, 3);
        Spawn<MainMenu_Enemy_Patrol>("Enemy", e => { Set(e, "bounds", bounds); Set(e, "ModelObject", model); });

        PlayerHost.Frame();
        // After the first frame the model faces the viewer, with a y angle of 180 degrees checked
        // to one decimal place.
        Assert.Equal(180f, model.transform.localEulerAngles.y, 1);
        var visited = new HashSet<Vector3>();
        // Three hundred frames are sampled into a set of distinct positions. More than 20 distinct
        // positions proves the enemy moved, and each one must stay inside the box.
        for (int i = 0; i < 300; i++) { PlayerHost.Frame(); visited.Add(model.transform.position); }

        Assert.True(visited.Count > 20, "the enemy did not patrol");
        Assert.All(visited, p => { Assert.InRange(p.x, 8f, 12f); Assert.InRange(p.y, 4f, 6f); Assert.Equal(3f, p.z); });
    }

    [Fact]
    public void MapArrowsCycleTheWorldsAndTheChoiceIsSaved()
    {
        mySave save = MakeSave();
        // World index 1 is the second world, and it is the one shown after the first frame.
        save.CurrentWorld = 1;
        var worlds = new[] { new GameObject("World1"), new GameObject("World2"), new GameObject("World3") };
        var map = Spawn<MapManager>("Map", m => { m.FirstWorld = worlds[0]; m.SecondWorld = worlds[1]; m.ThirdWorld = worlds[2]; });
        PlayerHost.Frame();
        Assert.Equal(new[] { false, true, false }, worlds.Select(w => w.activeSelf));

        // The arrows wrap around. Starting at 1, two right presses go to 2 and then 0, and one
        // left press from 0 wraps back to 2.
        map.OnButtonRightDown();
        map.OnButtonRightDown();
        Assert.Equal(new[] { true, false, false }, worlds.Select(w => w.activeSelf));
        map.OnButtonLeftDown();
        Assert.Equal(new[] { false, false, true }, worlds.Select(w => w.activeSelf));

        // CurrentWorld is cleared before Load, so reading back 2 proves the arrow change was saved
        // and not just held in memory.
        save.CurrentWorld = 0;
        save.Load();
        Assert.Equal(2, save.CurrentWorld);
    }

    static NewMenuScript MakeMapMenu(out Button play)
    {
        // Play needs an Image and a child Text, because the test reads that child text's colour to
        // see whether Play is locked.
        var button = Make<Image>("Play").gameObject.AddComponent<Button>();
        Make<Text>("PlayText", button);
        play = button;
        return Spawn<NewMenuScript>("MapMenu", m =>
        {
            // LoadLevel is hooked to onClick inside the setup, so a click on Play calls the menu.
            button.onClick.AddListener(m.LoadLevel);
            Set(m, "playButton", button);
            m.NameText = Make<Text>("Name");
            m.DescriptionText = Make<Text>("Description");
            m.PreviewPic = Make<Image>("Preview");
            // Two preview sprites are provided so that SetWindow(1) can show Previews[1].
            m.Previews = new[] { new Sprite(), new Sprite() };
        });
    }

    // The difficulty buttons of the map menu, sharing one set of sprites.
    static DifficultyDisplayButton[] MakeDifficultyButtons(NewMenuScript menu, params DifficultEnum[] difficulties)
    {
        // There are six shared sprites, one per state: locked, unlocked, selected and three star
        // states. Because all buttons share them, Assert.Same on a sprite identifies the state
        // exactly.
        Sprite[] art = Enumerable.Range(0, 6).Select(_ => new Sprite()).ToArray();
        return difficulties.Select(difficulty => Spawn<DifficultyDisplayButton>(difficulty.ToString(), d =>
        {
            d.gameObject.AddComponent<Image>();
            d.gameObject.AddComponent<Button>();
            // Three child star Images are added, and the tests expect the button's stars to hold
            // three entries.
            for (int i = 0; i < 3; i++) Make<Image>("Star" + i, d);
            d.myDifficulty = difficulty;
            d.locked = art[0]; d.unlocked = art[1]; d.selected = art[2];
            d.starLocked = art[3]; d.starIncompleteActive = art[4]; d.starCompleteActive = art[5];
            Set(d, "newMenu", menu);
        })).ToArray();
    }

    [Fact]
    public void MapMenuLocksPlayAboveTheReachedLevelShowsItsTextsAndStartsItWithTheChosenDifficulty()
    {
        BootGame();
        // Level 1 gets two stars on difficulty One before the menus exist. The Easy button later
        // shows this as two complete stars and one incomplete star.
        GameGlobals.PlayerProfile.uniqueGameData.campaignProgress.SetLevelProgress(1, Difficulty.One, 2);
        MakeSave(reachedLevel: 1);
        NewMenuScript menu = MakeMapMenu(out Button play);

        MakeLoadingManager();
        // With only level 1 reached, SetLevel(2) locks Play. The button is not interactable, its
        // text is grey, and a click still leaves MainMenu active a second later.
        menu.SetLevel(2);
        Assert.False(play.interactable);
        Assert.Equal(Color.grey, play.GetComponentInChildren<Text>().color);
        Click(play);
        PlayerHost.Seconds(1f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        menu.SetLevel(1);
        // Back on level 1, SetWindow(1) enables Play and fills in the name, the description and
        // Previews[1].
        menu.SetWindow(1);
        Assert.True(play.interactable);
        Assert.Equal("Level 1", menu.NameText.text);
        Assert.Equal("Hold the line against the enemy waves of level 1.", menu.DescriptionText.text);
        Assert.Same(menu.Previews[1], menu.PreviewPic.sprite);

        DifficultyDisplayButton[] buttons = MakeDifficultyButtons(menu, DifficultEnum.Easy, DifficultEnum.Hard);
        DifficultyDisplayButton easy = buttons[0], hard = buttons[1];
        Assert.Equal(new[] { easy.starCompleteActive, easy.starCompleteActive, easy.starIncompleteActive }, easy.stars.Select(s => s.sprite));
        // Clicking Easy gives it the selected sprite while Hard keeps its unlocked sprite. Hard is
        // then chosen, so Play starts level 1 on Difficulty.Three.
        Click(easy.GetComponent<Button>());
        Assert.Same(easy.selected, easy.thisDifficultyImage.sprite);
        Assert.Same(hard.unlocked, hard.thisDifficultyImage.sprite);
        Click(hard.GetComponent<Button>());

        Click(play);
        Assert.True(SceneBecomes("Level1"));
        // selectedLevelId is unsigned, hence the 1u.
        Assert.Equal(1u, GameGlobals.GameSession.selectedLevelId);
        Assert.Equal(Difficulty.Three, GameGlobals.GameSession.selectedLevelDifficulty);
    }

    [Fact]
    public void HigherDifficultiesStayLockedUntilTheFirstStarOnTheEasiest()
    {
        BootGame();
        MakeSave(reachedLevel: 1);
        NewMenuScript menu = MakeMapMenu(out _);
        DifficultyDisplayButton[] buttons = MakeDifficultyButtons(menu, DifficultEnum.Easy, DifficultEnum.Med);
        DifficultyDisplayButton easy = buttons[0], med = buttons[1];
        // With no stars on level 1, Med is locked. It shows the locked sprite, and each of its
        // stars shows the locked star sprite.
        Assert.False(med.DifficultyUnlocked);
        Assert.Same(med.locked, med.thisDifficultyImage.sprite);
        Assert.All(med.stars, s => Assert.Same(med.starLocked, s.sprite));

        // Clicking a locked button makes its image flicker away from white within 20 frames while
        // Easy stays white. Within a second it is white again, and the session keeps difficulty
        // One.
        Click(med.GetComponent<Button>());
        bool flickered = false;
        for (int i = 0; i < 20; i++) { PlayerHost.Frame(); flickered |= med.thisDifficultyImage.color != Color.white; }
        Assert.True(flickered, "the locked button did not flicker");
        Assert.Equal(Color.white, easy.thisDifficultyImage.color);
        PlayerHost.Seconds(1f);
        Assert.Equal(Color.white, med.thisDifficultyImage.color);
        Assert.Equal(Difficulty.One, GameGlobals.GameSession.selectedLevelDifficulty);

        var campaign = GameGlobals.PlayerProfile.uniqueGameData.campaignProgress;
        campaign.SetLevelProgress(1, Difficulty.Two, 1);
        // While difficulty One has no stars, setting one star on Two reads back as 0.
        Assert.Equal(0u, campaign.GetStarCountForLevelDifficultyForLevel(1, Difficulty.Two));
        campaign.SetLevelProgress(1, Difficulty.One, 1);
        // After a star on One, Med is re-enabled by the deactivate and activate pair, and the test
        // expects it to be unlocked then.
        med.gameObject.SetActive(false);
        med.gameObject.SetActive(true);
        Assert.True(med.DifficultyUnlocked);
        // Easy is clicked first and Med second, so Med ends up selected and Easy drops back to its
        // unlocked sprite.
        Click(easy.GetComponent<Button>());
        Click(med.GetComponent<Button>());
        Assert.Equal(Difficulty.Two, GameGlobals.GameSession.selectedLevelDifficulty);
        Assert.Same(easy.unlocked, easy.thisDifficultyImage.sprite);
        Assert.Same(med.selected, med.thisDifficultyImage.sprite);
    }

    // One planet with an icon per level, as the planet selector's scene holds it; the profile's campaign events reach its group.
    static GuiLevelSelection[] MakePlanet(uint levels, out LevelSelector selector, out OrbitCamera orbit)
    {
        var group = Make<GuiLevelSelectionGroup>("Levels");
        // The PlayerProfile tag is set inside the setup, so the object already carries it when the
        // component starts.
        var events = Spawn<PlayerProfileEvents>("PlayerProfile", e => e.gameObject.tag = "PlayerProfile");
        events.uniqueGameDataEvents.campaignProgressEvents.onLevelUnlocked.AddListener(group.OnLevelUnlocked);
        events.uniqueGameDataEvents.campaignProgressEvents.onLevelProgress.AddListener(group.OnLevelProgress);
        var camera = Make<OrbitCamera>("OrbitCamera");
        // The orbit camera's moving part is a child camera. A later test expects that child's
        // local z to equal minus its distance to the focus point.
        camera.m_cameraTransform = Make<Camera>("MenuCamera", camera).transform;
        orbit = camera;
        var icons = new GuiLevelSelection[levels];
        selector = Spawn<LevelSelector>("LevelSelector", s =>
        {
            s.orbitCamera = camera;
            s.selectNextLevelButton = Make<Button>("Next"); s.selectPreviousLevelButton = Make<Button>("Previous");
            s.playSelectedLevelButton = Make<Button>("PlaySelected");
            // Level ids run from 1 to levels. At level 1 the Previous button is expected to be
            // non-interactable.
            s.firstLevelId = 1; s.lastLevelId = levels;
            // There is a single planet with id 1 holding the icon group. The field is unsigned,
            // hence 1u.
            s.levelSelectionPlanets.Add(Spawn<LevelSelectionPlanet>("Planet", p => { Set(p, "planetId", 1u); Set(p, "planetTransform", p.transform); Set(p, "guiLevelSelectionGroup", group); }));
            // icons[id - 1] holds the icon for level id.
            for (uint id = 1; id <= levels; id++) icons[id - 1] = MakeIcon(group, s, id);
        });
        return icons;
    }

    static GuiLevelSelection MakeIcon(GuiLevelSelectionGroup group, LevelSelector selector, uint id)
    {
        // The icon object stays inactive while every reference is filled and is switched on at the
        // end. This way the icon's enable-time code sees a complete setup.
        var go = new GameObject("Level" + id, typeof(SphereCollider));
        go.SetActive(false);
        go.transform.SetParent(group.transform);
        var icon = go.AddComponent<GuiLevelSelection>();
        {
            icon.levelSelector = selector; icon.levelId = id; icon.sceneToLoad = "Level" + id;
            // Level id sits at (id, 10, 0) with its selected focus 5 units toward negative z. The
            // unselected focus is one shared far point at (0, 0, -20).
            icon.transform.position = new Vector3(id, 10, 0);
            icon.selectedFocusTransform = Node("SelectedFocus", icon).transform;
            icon.selectedFocusTransform.position = new Vector3(id, 10, -5);
            icon.unselectedFocusTransform = Node("UnselectedFocus", icon).transform;
            icon.unselectedFocusTransform.position = new Vector3(0, 0, -20);
            icon.levelLocked = Node("Locked", icon); icon.levelUnlocked = Node("Unlocked", icon);
            icon.levelUnlockedSelected = Node("Selected", icon); icon.latestUnlockedLevelMarker = Node("Latest", icon);
            icon.levelIndex = Make<TextMesh>("Index", icon); icon.starProgress = Make<TextMesh>("Stars", icon);
            icon.levelName = Make<TextMesh>("Name", icon); icon.levelDescription = Make<TextMesh>("Description", icon);
            icon.playButton = Make<SpriteRendererButton>("Play", icon); icon.closeButton = Make<SpriteRendererButton>("Close", icon);
            // The level name key is per level, and the three difficulty description keys are
            // shared. The tests expect texts such as "Level 3" from the localized data.
            icon.textKeys.levelName = "LevelName" + id;
            icon.textKeys.levelDifficultyOneDescription = "Description1";
            icon.textKeys.levelDifficultyTwoDescription = "Description2";
            icon.textKeys.levelDifficultyThreeDescription = "Description3";
            // All three difficulty toggles share one ToggleGroup. A later test relies on this:
            // choosing difficulty Two turns difficulty One off.
            var toggles = Make<ToggleGroup>("Difficulties", icon);
            foreach (var difficulty in new[] { icon.difficultyOne, icon.difficultyTwo, icon.difficultyThree })
            {
                difficulty.difficultyToggle = Make<SpriteRendererToggle>("Toggle", toggles);
                difficulty.difficultyToggle.group = toggles;
                // Each GameObject field of the difficulty elements, such as starOneEarned,
                // starOneNotEarned and starOneLocked, is filled by reflection with a child node
                // named after that field.
                foreach (var star in typeof(GuiLevelSelection.LevelPopupDifficultyGuiElements).GetFields().Where(f => f.FieldType == typeof(GameObject)))
                    star.SetValue(difficulty, Node(star.Name, toggles));
            }
        }
        go.SetActive(true);
        return icon;
    }

    // What the profile's level-selection GUI sets up once the profile has loaded.
    // The menu's profile updater sets each planet icon from the loaded campaign.
    static void ShowCampaign(GuiLevelSelection[] icons)
    {
        // mySave.save is the static save instance. A new one is made only when none exists yet.
        if (mySave.save == null) MakeSave();
        Spawn<PlayerProfileGuiUpdater>("LevelSelections", u =>
        {
            // The updater is pointed at the first icon's parent group and at the same selector the
            // icons use.
            Set(u, "guiLevelSelectionGroups", new List<GuiLevelSelectionGroup> { icons[0].GetComponentInParent<GuiLevelSelectionGroup>() });
            Set(u, "levelSelector", icons[0].levelSelector);
            u.reinforceText = Make<Text>("Rein"); u.energyText = Make<Text>("Energy");
            u.creditsText = Make<Text>("Credits"); u.pirateCoinsText = Make<Text>("Coins");
        });
    }

    [Fact]
    public void PlanetIconsShowLocksAndStarsFromTheCampaignProgress()
    {
        BootGame();
        GuiLevelSelection[] icons = MakePlanet(3, out _, out _);
        ShowCampaign(icons);
        // Before any progress, level 1 carries the latest-unlocked marker and level 2 is not yet
        // unlocked.
        Assert.True(icons[0].latestUnlockedLevelMarker.activeSelf);
        Assert.False(icons[1].levelUnlocked.activeSelf);

        var campaign = GameGlobals.PlayerProfile.uniqueGameData.campaignProgress;
        campaign.SetLevelProgress(1, Difficulty.One, 2);
        // Only icon 2 gets this effect object, and it starts hidden, so the unlock below can be
        // seen switching it on.
        icons[1].newLevelUnlockedVfx = Hidden("NewLevelVfx");
        // Unlocking level 2 after two stars on level 1 is expected to update all three icons.
        campaign.UnlockLevel(2);

        Assert.True(icons[1].newLevelUnlockedVfx.activeSelf);
        Assert.True(icons[0].levelUnlocked.activeSelf);
        // Level 1 shows 2 earned stars against a total of 9. On difficulty One its first two
        // earned markers are on. Its difficulty Two is open, with the toggle interactable and the
        // not-earned star shown, and the latest marker has moved away from it.
        Assert.Equal("2 / 9", icons[0].starProgress.text);
        var one = icons[0].difficultyOne;
        Assert.Equal(new[] { true, true, false }, new[] { one.starOneEarned.activeSelf, one.starTwoEarned.activeSelf, one.starThreeEarned.activeSelf });
        Assert.True(icons[0].difficultyTwo.difficultyToggle.interactable);
        Assert.True(icons[0].difficultyTwo.starOneNotEarned.activeSelf);
        Assert.False(icons[0].latestUnlockedLevelMarker.activeSelf);

        // Level 2 is now unlocked and carries the latest marker. It has no stars yet, so its
        // difficulty Two stays locked.
        Assert.True(icons[1].levelUnlocked.activeSelf);
        Assert.True(icons[1].latestUnlockedLevelMarker.activeSelf);
        Assert.False(icons[1].difficultyTwo.difficultyToggle.interactable);
        Assert.True(icons[1].difficultyTwo.starOneLocked.activeSelf);

        // Level 3 is still locked and its Play cannot be pressed, yet its name is already shown.
        Assert.True(icons[2].levelLocked.activeSelf);
        Assert.False(icons[2].playButton.interactable);
        Assert.Equal("Level 3", icons[2].levelName.text);

        // Clicking the freshly unlocked icon sets the NewLevel flag on its Animator.
        Click(icons[1]);
        Assert.True(icons[1].GetComponent<Animator>().GetBool("NewLevel"));

        // A group that no selector has looked into yet still shows an unlock.
        var later = Make<GuiLevelSelectionGroup>("LaterLevels");
        GuiLevelSelection icon = MakeIcon(later, icons[0].levelSelector, 3);
        // OnLevelUnlocked is called by hand with level 3's progress read from the campaign.
        later.OnLevelUnlocked(3, campaign.GetLevelProgressForLevel(3));
        Assert.True(icon.levelUnlocked.activeSelf);
    }

    [Fact]
    public void PickingAPlanetLevelFocusesTheCameraAndPlayStartsItWithTheChosenDifficulty()
    {
        BootGame();
        var campaign = GameGlobals.PlayerProfile.uniqueGameData.campaignProgress;
        // Level 2 is unlocked and given a star on difficulty One, so its difficulty Two can be
        // chosen.
        campaign.SetLevelProgress(1, Difficulty.One, 1);
        campaign.UnlockLevel(2);
        campaign.SetLevelProgress(2, Difficulty.One, 1);
        GuiLevelSelection[] icons = MakePlanet(3, out LevelSelector selector, out OrbitCamera orbit);
        ShowCampaign(icons);
        MakeLoadingManager();

        // Next selects level 2, turning on its selected marker and Active flag. Previous moves
        // back to level 1, which clears level 2's Active flag and disables Previous.
        Click(selector.selectNextLevelButton);
        Assert.True(icons[1].levelUnlockedSelected.activeSelf);
        Assert.True(icons[1].GetComponent<Animator>().GetBool("Active"));
        Click(selector.selectPreviousLevelButton);
        Assert.False(icons[1].GetComponent<Animator>().GetBool("Active"));
        Assert.True(icons[0].GetComponent<Animator>().GetBool("Active"));
        Assert.False(selector.selectPreviousLevelButton.interactable);
        // After three seconds, the orbit faces level 1's focus to within half a degree. Its child
        // camera sits back along local z by the full distance to that focus, checked to two
        // decimals.
        PlayerHost.Seconds(3f);
        Transform focus = icons[0].selectedFocusTransform;
        Assert.True(Quaternion.Angle(orbit.transform.rotation, Quaternion.LookRotation(orbit.transform.position - focus.position, focus.up)) < 0.5f);
        Assert.Equal(-Vector3.Distance(orbit.transform.position, focus.position), orbit.m_cameraTransform.localPosition.z, 2);
        // Closing the popup clears Active and makes Previous interactable again.
        Click(icons[0].closeButton);
        Assert.False(icons[0].GetComponent<Animator>().GetBool("Active"));
        Assert.True(selector.selectPreviousLevelButton.interactable);

        // Choosing level 2's difficulty Two switches difficulty One off through the shared group.
        // The popup shows level 2's name and description.
        Click(icons[1]);
        Click(icons[1].difficultyTwo.difficultyToggle);
        Assert.Equal("Level 2", icons[1].levelName.text);
        Assert.Equal("Hold the line against the enemy waves of level 2.", icons[1].levelDescription.text);
        Assert.False(icons[1].difficultyOne.difficultyToggle.isOn);
        // Play on the selector loads Level2 with difficulty Two.
        Click(selector.playSelectedLevelButton);
        Assert.True(SceneBecomes("Level2"));
        Assert.Equal(2u, GameGlobals.GameSession.selectedLevelId);
        Assert.Equal(Difficulty.Two, GameGlobals.GameSession.selectedLevelDifficulty);
    }

    [Fact]
    public void ALockedPlanetLevelRefusesPlayAndAnUnlockedOneStartsFromItsPopup()
    {
        BootGame();
        GuiLevelSelection[] icons = MakePlanet(2, out _, out _);
        ShowCampaign(icons);
        MakeLoadingManager();
        // The session is preset to Three, so reading One afterwards shows that Play in the level 1
        // popup set the difficulty itself.
        GameGlobals.GameSession.selectedLevelDifficulty = Difficulty.Three;

        // Level 2 is locked. Its popup still opens, but Play leaves MainMenu active two seconds
        // later.
        Click(icons[1]);
        Assert.True(icons[1].GetComponent<Animator>().GetBool("Active"));
        Click(icons[1].playButton);
        PlayerHost.Seconds(2f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        Click(icons[0]);
        Click(icons[0].playButton);
        Assert.True(SceneBecomes("Level1"));
        Assert.Equal(1u, GameGlobals.GameSession.selectedLevelId);
        Assert.Equal(Difficulty.One, GameGlobals.GameSession.selectedLevelDifficulty);
    }

    static GuiHeroSelection MakeHeroSelection(NewMenuScript menu, out Toggle[] toggles, out GameObject[] lockSigns)
    {
        var heroToggles = new Toggle[5];
        var signs = new GameObject[5];
        var selection = Spawn<GuiHeroSelection>("HeroSelection", h =>
        {
            h.newMenuScript = menu;
            for (int i = 0; i < 5; i++)
            {
                // hero copies i for the lambda, which would otherwise capture the loop variable
                // shared by every pass.
                int hero = i;
                heroToggles[i] = Spawn<HeroSelectionLock>("Hero" + i, l =>
                {
                    l.gameObject.AddComponent<Toggle>();
                    signs[hero] = Node("Locked", l);
                    // Each lock gets its hero number and a Locked child node, which the test reads
                    // as that hero's lock sign.
                    Set(l, "heroNumber", hero); Set(l, "locked", signs[hero]);
                }).GetComponent<Toggle>();
                h.heroToggles.heroTogglesInfo[i].toggle = heroToggles[i];
            }
            // Two big slots are set up, each with an image and a level text, along with five hero
            // sprites and noSprite.
            Set(h, "selectedBigImage", new[] { Make<Image>("Slot1"), Make<Image>("Slot2") });
            Set(h, "heroLevelTextBigImage", new[] { Make<Text>("Slot1Level"), Make<Text>("Slot2Level") });
            Set(h, "bigSprites", Enumerable.Range(0, 5).Select(_ => new Sprite()).ToArray());
            Set(h, "noSprite", new Sprite());
        });
        toggles = heroToggles;
        lockSigns = signs;
        return selection;
    }

    [Fact]
    public void TwoUnlockedHeroesFillTheSlotsAndPlayStartsTheLevelWithThem()
    {
        BootGame();
        // Reaching level 11 opens heroes 0 to 2, while heroes 3 and 4 keep their lock signs.
        mySave save = MakeSave(reachedLevel: 11);
        // Ragnar is saved as hero one at level 4. His toggle, index 1, therefore starts on and
        // slot one shows 4.
        save.heroNameOne = HeroName.Ragnar;
        save.RagnarLevel = 4;
        NewMenuScript menu = MakeMapMenu(out _);
        GuiHeroSelection selection = MakeHeroSelection(menu, out Toggle[] toggles, out GameObject[] lockSigns);
        PlayerHost.Frame();
        var slotLevels = Get<Text[]>(selection, "heroLevelTextBigImage");
        Assert.True(toggles[1].isOn);
        Assert.Equal("4", slotLevels[0].text);
        Assert.Equal(new[] { false, false, false, true, true }, lockSigns.Select(s => s.activeSelf));

        // A locked hero's toggle does not turn on. Once Scarlett (toggle 0) joins Ragnar, both
        // slots are full and a third hero is refused. Slot two then shows Scarlett's level, 1.
        Click(toggles[4]);
        Assert.False(toggles[4].isOn);
        Click(toggles[0]);
        PlayerHost.Frame();
        Click(toggles[2]);
        Assert.False(toggles[2].isOn);
        Assert.Equal("1", slotLevels[1].text);

        MakeLoadingManager();
        // Play starts level 1 with the heroes in slot order. After Load, Scarlett reads back as
        // hero two.
        selection.OnGuiPlayButtonClicked();
        Assert.True(SceneBecomes("Level1"));
        Assert.Equal(new[] { HeroName.Ragnar, HeroName.Scarlett }, GameGlobals.GameSession.selectedHeroes);
        save.Load();
        Assert.Equal(HeroName.Scarlett, save.heroNameTwo);
    }

    [Fact]
    public void LockedHeroesAreRefusedUntilTheirLevelIsReached()
    {
        BootGame();
        // At level 5 Ragnar, hero number 1, is locked. His info button is not interactable and the
        // lock text is shown.
        mySave save = MakeSave(reachedLevel: 5);
        GameObject infos = new GameObject("Infos"), lockText = new GameObject("LockText");
        var ragnarInfo = Spawn<HeroLock>("RagnarInfo", l =>
        {
            l.gameObject.AddComponent<Button>();
            Set(l, "heroNumber", 1); Set(l, "infos", infos); Set(l, "lockTxt", lockText);
        }).GetComponent<Button>();
        var heroes = Spawn<NewHeroSelection>("Heroes", h =>
        {
            h.scarlettToggle = Make<Toggle>("Scarlett"); h.ragnarToggle = Make<Toggle>("Ragnar"); h.alariToggle = Make<Toggle>("Alari");
        });
        PlayerHost.Frame();
        Assert.False(ragnarInfo.interactable);
        Assert.True(lockText.activeSelf);

        // Raising currentLevel to 6 and calling UnlockHeroes again opens Ragnar on the next frame,
        // and his infos become active.
        save.currentLevel = 6;
        save.UnlockHeroes();
        PlayerHost.Frame();
        Assert.True(ragnarInfo.interactable);
        Assert.True(infos.activeSelf);

        // With Scarlett and Ragnar on, turning Alari on as a third is undone at once. Play then
        // passes Scarlett and Ragnar in that order.
        heroes.scarlettToggle.isOn = true;
        heroes.ragnarToggle.isOn = true;
        heroes.alariToggle.isOn = true;
        Assert.False(heroes.alariToggle.isOn);
        heroes.PlayButtonClicked();
        Assert.Equal(new[] { HeroName.Scarlett, HeroName.Ragnar }, GameGlobals.GameSession.selectedHeroes);
    }

    [Fact]
    public void OptionsSetQualityAndVolumeAndLabelTheSaveSlots()
    {
        BootGame();
        // Three stars on level 1 are what the first slot's label reports as "Stars: 3".
        GameGlobals.PlayerProfile.uniqueGameData.campaignProgress.SetLevelProgress(1, Difficulty.One, 3);
        Spawn<PlayerProfileEvents>("PlayerProfile", e => e.gameObject.tag = "PlayerProfile");
        var actions = Make<PlayerProfileActions>("PlayerProfileActions");
        var slots = Enumerable.Range(1, 3).Select(i => Make<Button>("Slot" + i)).ToList();
        // Only the second slot's button is wired, and it loads save data 2.
        slots[1].onClick.AddListener(() => actions.LoadUniqueGameData(2));
        var dropdown = Make<Dropdown>("Quality");
        dropdown.options = new List<Dropdown.OptionData> { new Dropdown.OptionData("Low"), new Dropdown.OptionData("Medium"), new Dropdown.OptionData("High") };
        var slider = Make<Slider>("Volume");
        var options = Spawn<Options>("Options", o =>
        {
            Set(o, "volumeSlider", slider); Set(o, "graficDropDown", dropdown); Set(o, "saveGameButtons", slots);
            Set(o, "saveGameTexts", Enumerable.Range(1, 3).Select(i => Make<Text>("SlotText" + i)).ToList());
            Set(o, "saveGameSelectedImages", Enumerable.Range(1, 3).Select(i => Make<Image>("SlotSelected" + i)).ToList());
            foreach (string b in new[] { "facebookLoginButton", "googleLoginButton", "appleLoginButton", "backButton" }) Set(o, b, Make<Button>(b));
        });
        // Slider changes reach Options through this listener, which sets the global listener
        // volume.
        slider.onValueChanged.AddListener(_ => options.AudioVolumeChange());
        PlayerHost.Frame();

        // The first slot's label is built from the loaded profile's name, its level and its star
        // count.
        Assert.Equal("Save Game 1\nName: PlaceH  Level: 0\nStars: 3\n", Get<List<Text>>(options, "saveGameTexts")[0].text);
        // Dropdown index 0 is expected to give quality level 1, and index 2 to give level 5.
        dropdown.value = 0;
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        dropdown.value = 2;
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        slider.value = 0.25f;
        Assert.Equal(0.25f, AudioListener.volume);

        // Loading slot 2 disables the volume slider until the load completes, which needs real
        // time. Afterwards only slot 2 shows its selected image.
        Click(slots[1]);
        Assert.False(slider.interactable);
        PlayerHost.RealTime = true;
        Assert.True(PlayerHost.RunUntil(() => slider.interactable));
        var selected = Get<List<Image>>(options, "saveGameSelectedImages");
        Assert.Equal(new[] { false, true, false }, selected.Select(i => i.gameObject.activeSelf));
        // AudioListener.volume is global, so it is put back to full volume for the tests that
        // follow.
        AudioListener.volume = 1f;
    }

    [Fact]
    public void MuteIsSavedAndAChosenLanguageClosesTheScreen()
    {
        mySave save = MakeSave();
        // A saved volume of 1 gives full listener volume after Mute's first frame.
        save.volume = 1;
        var mute = Spawn<Mute>("Mute", m => { Set(m, "image", Make<Image>("MuteImage")); Set(m, "mute", new Sprite()); Set(m, "unMute", new Sprite()); });
        PlayerHost.Frame();
        Assert.Equal(1f, AudioListener.volume);
        // SetMuteState toggles. The first call mutes, shows the mute sprite and saves volume 0,
        // which Load reads back even though the in-memory value was set to 1 just before. The
        // second call restores full volume.
        mute.SetMuteState();
        Assert.Equal(0f, AudioListener.volume);
        Assert.Same(Get<Sprite>(mute, "mute"), Get<Image>(mute, "image").sprite);
        save.volume = 1;
        save.Load();
        Assert.Equal(0f, save.volume);
        mute.SetMuteState();
        Assert.Equal(1f, AudioListener.volume);

        var screen = new GameObject("LanguageScreen");
        var back = Make<Button>("Back");
        back.onClick.AddListener(() => screen.SetActive(false));
        var flags = new[] { new Sprite(), new Sprite() };
        // The selector starts on flag 0.
        var language = Spawn<SelectLanguage>("Languages", l => { l.transform.SetParent(screen.transform); Set(l, "selectedLanguage", Make<Image>("Flag")); Set(l, "backButton", back); Set(l, "languages", flags); });
        Assert.Same(flags[0], Get<Image>(language, "selectedLanguage").sprite);
        // ChangeLanguage(1) shows flag 1, stores ChosenLanguage 1 and closes the screen through
        // the Back button's listener.
        language.ChangeLanguage(1);
        Assert.Same(flags[1], Get<Image>(language, "selectedLanguage").sprite);
        Assert.Equal(1, save.ChosenLanguage);
        Assert.False(screen.activeSelf);
    }

    static string MeshText(string key)
    {
        // Returns the text the localized key produced on the TextMesh of the spawned object.
        return Spawn<LocalizedMeshText>("Title", t => t.localizedKey = key).GetComponent<TextMesh>().text;
    }

    [Fact]
    public void ItemTextsAreFilledWithLiveValuesAndMeshTextsLocalized()
    {
        BootGame();
        LocalizedTextFormatter formatter = GameGlobals.LocalizedTextFormatter;
        // The descriptions embed current ItemSettings values, so the expected strings are built
        // from the same settings rather than from fixed numbers.
        Assert.Equal("Restores " + ItemSettings.LifePack.Lives + " lives.", formatter.GetFormattedTextKeyValue(LifePackDescriptionFormatter.TextKey));
        Assert.Equal("Earn " + ItemSettings.StandardCurrencyBooster.BoostPercentage + "% more Imperial Credits.",
                     formatter.GetFormattedTextKeyValue(StandardCurrencyBoosterDescriptionFormatter.TextKey));
        Assert.Equal("Big Bomb", formatter.GetFormattedTextKeyValue("Item.BigBomb.Name"));

        Assert.Equal("Pirate Coins", MeshText("Currency.Premium"));
    }

    [Fact]
    public void AKeyMissingFromTheLanguageDataShowsTheKeyItself()
    {
        BootGame();
        // An unknown key falls back to the key text itself, both through the formatter and on a
        // mesh text.
        Assert.Equal("Item.Unknown.Description", GameGlobals.LocalizedTextFormatter.GetFormattedTextKeyValue("Item.Unknown.Description"));
        Assert.Equal("Menu.NoSuchTitle", MeshText("Menu.NoSuchTitle"));
    }

    [Fact]
    public void HeroTowerChestAndPausePopupsShowLocalizedTexts()
    {
        mySave save = MakeSave();
        // Ragnar at level 4 is past skill one's level 3 but not skill two's level 6. The second
        // description therefore shows the unlock level instead, with a maximum text size of 80.
        save.RagnarLevel = 4;
        var hero = Make<HeroLocaManager>("HeroPopup");
        foreach (string f in new[] { "heroDescription", "heroSkillDescription", "heroName", "skill1Description", "skill2Description", "skill1Name", "skill2Name" })
            Set(hero, f, Make<Text>(f));
        hero.SetPopup(2);
        Assert.Equal("Ragnar", hero.heroName.text);
        Assert.Equal("Ragnar's first skill, unlocked at level 3.", hero.skill1Description.text);
        Assert.Equal("Unlocked at Level 6", hero.skill2Description.text);
        Assert.Equal(80, hero.skill2Description.resizeTextMaxSize);

        var tower = Spawn<SetTowerSkillDescription>("TowerPopup", t => { Set(t, "skill1Description", Make<Text>("A")); Set(t, "skill2Description", Make<Text>("B")); });
        // Tower popup 3 shows Alari's second skill text.
        tower.SetPopup(3);
        Assert.Equal("Alari's second skill, unlocked at level 6.", Get<Text>(tower, "skill2Description").text);

        var pause = Make<LevelLocaManager>("PauseMenu");
        pause.Resume = Make<Text>("Resume"); pause.Restart = Make<Text>("Restart"); pause.Quit = Make<Text>("Quit");
        // Each pause option text is filled from its key.
        pause.SetPopupOptionsMenu();
        Assert.Equal(new[] { "Resume", "Restart", "Quit" }, new[] { pause.Resume.text, pause.Restart.text, pause.Quit.text });

        var chest = Make<chestPopUp>("ChestPopup");
        chest.chestTitleText = Make<Text>("Title"); chest.chestListText = Make<Text>("List");
        // Chest index 1 is expected to be the epic chest, with a three-line contents list.
        chest.ChestPopup(1);
        Assert.Equal("Epic Chest", chest.chestTitleText.text);
        Assert.Equal("Imperial Credits\nHero and tower cards\nAt least one epic card", chest.chestListText.text);

        var source = Make<Text>("Source");
        var copy = Spawn<TextApplyer>("Copy", t => { t.gameObject.AddComponent<Text>(); Set(t, "txt", source); });
        // A source text changed after spawning shows up in the copy after one frame.
        source.text = "1200";
        PlayerHost.Frame();
        Assert.Equal("1200", copy.GetComponent<Text>().text);
    }

    [Fact]
    public void ComicTextTypesOutThenTheLastBoxTurnsToTheFinishedPage()
    {
        var finished = Hidden("FinishedPage");
        // Both the continue button and the finished page start hidden.
        var page = Spawn<ComicButton>("Page1", c => { c.FinishedPage = finished; c.ContinueButton = Node("Continue", c); c.ContinueButton.SetActive(false); });
        var bubble = Hidden("Bubble");
        var writer = Spawn<TypeWriter>("Speech", t =>
        {
            t.gameObject.AddComponent<Text>().text = "Hi!";
            // With a delay of 0.5, nothing is typed on the first frame. By 0.6 seconds the bubble
            // is shown, and by 0.8 seconds the full text is written.
            t.delay = 0.5f; t.bubble = bubble; t.m_animator = Make<Animator>("Panel");
            Set(t, "FinalTextOfPage", true); Set(t, "test", page);
        });
        PlayerHost.Frame();
        Assert.Equal("", writer.GetComponent<Text>().text);
        PlayerHost.Seconds(0.6f);
        Assert.True(bubble.activeSelf);
        PlayerHost.Seconds(0.2f);
        Assert.Equal("Hi!", writer.GetComponent<Text>().text);
        // Because this is the page's final text, TextActivated shows Continue. About 0.6 seconds
        // later the finished page is shown and the page object is destroyed, which Unity reports
        // as equal to null.
        page.TextActivated();
        Assert.True(page.ContinueButton.activeSelf);
        PlayerHost.Seconds(0.6f);
        Assert.True(finished.activeSelf);
        Assert.True(page == null);

        var page2 = Hidden("Page2");
        var first = Make<ComicButton>("PageA");
        first.Page2 = page2;
        // NextPage shows Page2 and destroys the current page within one frame.
        first.NextPage();
        PlayerHost.Frame();
        Assert.True(page2.activeSelf);
        Assert.True(first == null);
    }

    [Fact]
    public void ComicPicksItsAspectShowsOnEasyAndEndsIntoTheTutorialOrMenu()
    {
        Make<Camera>("Camera");
        var aspects = Enumerable.Range(0, 6).Select(i => Hidden("Aspect" + i)).ToArray();
        Spawn<Comic_Aspect_Picker>("Comic", c => Set(c, "DifferentAspects", aspects));
        // With the camera made above, only aspect 4 is expected to be active.
        Assert.Equal(new[] { 4 }, Enumerable.Range(0, 6).Where(i => aspects[i].activeSelf));

        var comic = Hidden("LevelComic");
        // One ComicOnOff per difficulty shares the same comic object. It is shown for Easy and
        // hidden for Hard.
        foreach (var difficulty in new[] { DifficultEnum.Easy, DifficultEnum.Hard })
        {
            Spawn<ComicOnOff>("Level", c => { var s = c.gameObject.AddComponent<LevelSettings>(); s.Comic = comic; s.m_currentDifficult = difficulty; });
            PlayerHost.Frame();
            Assert.Equal(difficulty == DifficultEnum.Easy, comic.activeSelf);
        }

        var more = Spawn<MoreComic>("MoreComic", m => m.mySprites = new[] { new GameObject("Sprite") });
        var blocker = new GameObject("Blocker") { tag = "ComicBlocker" };
        var last = Make<ComicButton>("LastPage");
        var flux = Make<FluxMenuStateManager>("Menu");
        flux.enabled = false;
        var toMenu = Spawn<ComicButton>("MenuPage", c => { c.FluxMenu = flux.gameObject; c.FinishedPage = new GameObject("Done"); });
        PlayerHost.Frame();
        // After one frame, MoreComic still exists but its sprite object has been destroyed.
        Assert.True(more != null && more.mySprites[0] == null);
        // SwitchToMenu is expected to mark the menu's GUI as ready, even though the state manager
        // is disabled.
        toMenu.SwitchToMenu();
        Assert.True(flux.IsGuiRdy());
        // Just over a second after EndComic, the ComicBlocker-tagged object and the last page are
        // destroyed and the tutorial is started.
        last.EndComic();
        PlayerHost.Seconds(1.1f);
        Assert.True(blocker == null);
        Assert.True(last == null);
        Assert.True(TutorialBase.instance.startTut);
    }

    [Fact]
    public void SocialButtonsOpenTheGamesPages()
    {
        var links = Make<SocialMediaLinks>("Social");
        // A known platform name is expected to open the game's page there, which the test reads
        // back from Application.lastOpenedURL.
        links.OpenURL("Twitter");
        Assert.Equal("https://twitter.com/ExampleTowerGame", Application.lastOpenedURL);
        links.OpenURL("Instagram");
        Assert.Equal("https://twitter.com/ExampleTowerGame", Application.lastOpenedURL);
    }
}
