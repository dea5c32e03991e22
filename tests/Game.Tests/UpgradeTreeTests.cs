/*
 * Tests that drive the upgrade menu through a booted game host, then check that bought upgrade
 * tiers change a hand-built level's energy, gun tower and reinforcement. OpenUpgradeMenu boots the
 * scenes, sets the profile's credits and stars, and loads the Upgrades scene. That scene's
 * builder, MenuScene, refills the static nodes and tabs maps and the button fields that Click,
 * Points and Open read, so OpenUpgradeMenu must run before those helpers. The level tests instead
 * wire objects by reflection through Level, GunTowerPrefab and Spot. Those share the inactive
 * prefabs root, and BuyGunTower needs a spot returned by Level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Difficulty = PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty;
using Tier = PlayerProfileData.UniqueGameData.Upgrades.Tier;
using Upgrade = PlayerProfileData.UniqueGameData.Upgrades.Upgrade;
using Object = UnityEngine.Object;

/// <summary>
/// Its static fields are shared by all tests and are refilled or overwritten each time a scene or
/// level is built.
/// </summary>
public class UpgradeTreeTests : PlayerTest
{
    // What the upgrade menu scene holds, filled each time it loads.
    static readonly Dictionary<UpgradeType, UpgradeButton> nodes = new Dictionary<UpgradeType, UpgradeButton>();
    /// <summary>
    /// Keyed by tree, so a test can click a tree's tab or check which tree is shown.
    /// </summary>
    static readonly Dictionary<UpgradeGroupType, UpgradeGroupButton> tabs = new Dictionary<UpgradeGroupType, UpgradeGroupButton>();
    static UpgradeMenuTooltip tooltip;
    static Button back, undo, confirm;
    static GameObject highlight;
    /// <summary>
    /// One sprite is given to every node as its bought-point image, so Assert.Same can tell whether
    /// a point image was switched to it.
    /// </summary>
    static readonly Sprite bought = new Sprite();

    /// <summary>
    /// Inactive root for template objects; anything parented under it stays inactive in the
    /// hierarchy, so its components don't start on their own.
    /// </summary>
    static GameObject prefabs;
    public UpgradeTreeTests()
    {
        // xUnit builds a new instance for every test, so GSBackend is reset once before each test.
        GSBackend.Reset();
    }

    // Boots the game (services, PreLoader, MainMenu), gives the profile its credits and stars, then opens the
    // upgrade menu scene: back, undo and confirm buttons, the tooltip, a tab per tree (gun tower tree shown,
    // laser tree hidden). Gun tower tree: Damage (open) leading to Range (needs rangeStars), and Pirate Deal
    // (open); laser tree: Improved Emitters (open).
    protected static PlayerProfile OpenUpgradeMenu(uint credits, uint stars, int rangeStars)
    {
        // Scenes are listed in the order the game loads them: PreLoader first, then MainMenu, then
        // Upgrades when the test asks for it.
        PlayerHost.SetBuildScenes("PreLoader", "MainMenu", "Upgrades");
        PlayerHost.RegisterScene("PreLoader", () =>
        {
            SceneBasics();
            new GameObject("PreLoader").AddComponent<PreLoader>().m_preloadText = new GameObject("LoadingText").AddComponent<Text>();
        });
        PlayerHost.RegisterScene("MainMenu", SceneBasics);
        PlayerHost.RegisterScene("Upgrades", () => MenuScene(rangeStars));
        // Real time is on only while booting; afterwards the test moves time forward itself with
        // Frames and Frame.
        PlayerHost.RealTime = true;
        PlayerHost.Boot(typeof(GameGlobals).Assembly);
        // Waits, up to the limit of 1200, until the main menu is active and the profile reports
        // its data loaded.
        Assert.True(PlayerHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu" && GameGlobals.PlayerProfile != null
                                              && GameGlobals.PlayerProfile.IsPlayerProfileDataLoaded, 1200), "the game boots");
        PlayerHost.RealTime = false;
        PlayerProfile profile = GameGlobals.PlayerProfile;
        // Credits and stars are written only after the profile data is loaded, so they go onto the
        // data the menu will read.
        profile.uniqueGameData.StandardCurrency = credits;
        // These stars are recorded as progress on level 1 at difficulty One; Range opens only when
        // the player's stars reach rangeStars, e.g. 3 stars against 3 in the first test, but 2
        // against 3 in the second.
        profile.uniqueGameData.campaignProgress.SetLevelProgress(1, Difficulty.One, stars);
        SceneManager.LoadScene("Upgrades");
        // Ten frames let the scene load and the menu set up its nodes before the test clicks
        // anything.
        PlayerHost.Frames(10);
        return profile;
    }

    static void SceneBasics()
    {
        // Tagged so code that looks the camera up by tag finds it.
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        new GameObject("AudioManager", typeof(AudioSource), typeof(AudioManager)) { tag = "AudioManager" };
    }

    /// <summary>
    /// Creates a named child under parent without moving it to world space. GetComponent is tried
    /// first because every object already has a Transform, so Make&lt;Transform&gt; returns that
    /// one instead of adding a second.
    /// </summary>
    static T Make<T>(string name, GameObject parent) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static void MenuScene(int rangeStars)
    {
        SceneBasics();
        nodes.Clear();
        tabs.Clear();
        var root = new GameObject("UpgradeMenu");
        // The root stays inactive while it is built, so the menu and node components start only at
        // the SetActive(true) at the end, once every field below is set.
        root.SetActive(false);
        var vfx = new GameObject("BuyVfx");
        // The buy effect object is handed to every node and starts hidden.
        vfx.SetActive(false);
        back = Make<Button>("Back", root);
        undo = Make<Button>("Undo", root);
        confirm = Make<Button>("Confirm", root);
        highlight = Make<Transform>("Highlight", root).gameObject;
        tooltip = Make<UpgradeMenuTooltip>("Tooltip", root);
        tooltip.tooltipName = Make<Text>("Name", tooltip.gameObject);
        tooltip.tooltip = Make<Text>("Text", tooltip.gameObject);
        UpgradeMenu menu = root.AddComponent<UpgradeMenu>();
        // Only Back gets a listener here; Undo and Confirm are only handed to the menu.
        back.onClick.AddListener(menu.BackButton);
        // Set writes the named fields on the menu by name.
        Set(menu, "backButton", back);
        Set(menu, "undoButton", undo);
        Set(menu, "confirmButton", confirm);
        Set(menu, "menuHighlight", highlight);
        Set(menu, "tooltip", tooltip);

        var groups = new List<UpgradeGroupButton>();
        foreach (UpgradeGroupType group in new[] { UpgradeGroupType.GunTower, UpgradeGroupType.Laser })
        {
            Button tabButton = Make<Button>(group + "Tab", root);
            // Tabs sit 100 apart on x, GunTower at 0 and Laser at 100, so the highlight's position
            // shows which tab it moved to.
            tabButton.transform.position = new Vector3(groups.Count * 100, 0, 0);
            UpgradeGroupButton tab = tabs[group] = tabButton.gameObject.AddComponent<UpgradeGroupButton>();
            tab.upgradeMenu = menu;
            tab.groupType = group;
            tab.menu = Make<Transform>(group + "Tree", root).gameObject;
            // Only the gun tower tree starts visible; a tab click has to switch the trees.
            tab.menu.SetActive(group == UpgradeGroupType.GunTower);
            groups.Add(tab);
        }
        Set(menu, "menuGroupButtons", groups);

        // Builds one node under its tree's object and records it in nodes under its upgrade type.
        UpgradeButton Node(UpgradeType type, UpgradeGroupType group, bool open, int starsNeeded)
        {
            Button button = Make<Button>(type.ToString(), tabs[group].menu);
            button.tag = "smiley";
            Make<SpriteRenderer>("Frame", button.gameObject);
            Make<SpriteRenderer>("PriceTag", button.gameObject);
            UpgradeButton node = nodes[type] = button.gameObject.AddComponent<UpgradeButton>();
            node.upgradeMenu = menu;
            node.type = type;
            node.startUnlocked = open;
            node.starsRequiredToUnlock = starsNeeded;
            // No follow-on nodes by default; Damage gets Range after it is built.
            node.leadsTo = new UpgradeButton[0];
            node.pointBought = bought;
            node.buyUpgradeVFX = vfx;
            int tiers = UpgradeFunctions.GetUpgradeBase(type).maxTier;
            // One point image per tier up to the upgrade's maxTier, so Points returns how many of
            // those images are active.
            node.pointObjects = Enumerable.Range(0, tiers).Select(i => Make<Image>("Point" + i, button.gameObject).gameObject).ToList();
            return node;
        }
        UpgradeButton damage = Node(UpgradeType.GTUp_Damage, UpgradeGroupType.GunTower, true, 0);
        // Range can only be reached through Damage, and it also needs rangeStars.
        damage.leadsTo = new[] { Node(UpgradeType.GTUp_Range, UpgradeGroupType.GunTower, false, rangeStars) };
        damage.visibleLine = Make<Image>("Line", damage.gameObject).gameObject;
        Node(UpgradeType.GTUp_PirateDeal, UpgradeGroupType.GunTower, true, 0);
        Node(UpgradeType.LAUp_ImprovedEmitters, UpgradeGroupType.Laser, true, 0);
        root.SetActive(true);
    }

    /// <summary>
    /// The button's pointer-click handler is called directly with no event data, without any event
    /// system.
    /// </summary>
    static void Click(Component target) { target.GetComponent<Button>().OnPointerClick(null); }
    static void Click(UpgradeType node) { Click(nodes[node]); }
    /// <summary>
    /// Counts active point images: tiers picked in the menu or already owned.
    /// </summary>
    static int Points(UpgradeType node) { return nodes[node].pointObjects.Count(p => p.activeSelf); }
    /// <summary>
    /// A node is open when its button is interactable.
    /// </summary>
    static bool Open(UpgradeType node) { return nodes[node].GetComponent<Button>().interactable; }

    [Fact]
    public void PointsPickedInTheTreeArePaidOnConfirmAndKeptInTheProfileWhileUndoDropsThem()
    {
        // 1000 credits and 3 stars, with Range needing 3 stars, so Range opens once Damage has a
        // point.
        PlayerProfile profile = OpenUpgradeMenu(1000, 3, 3);
        // Range is closed until Damage gets a point.
        Assert.False(Open(UpgradeType.GTUp_Range));
        Click(UpgradeType.GTUp_Damage);
        Click(UpgradeType.GTUp_Damage);
        Assert.Equal("Guntower Damage", tooltip.tooltipName.text);
        Assert.Equal("Guntower Damage: <color=#00FF0CFF>10</color>", tooltip.tooltip.text);
        // The tooltip can also be filled directly for any upgrade and tier, here an upgrade with
        // no node in this scene.
        tooltip.ChangeText(UpgradeType.BKUp_ExplosiveDesign, 1);
        Assert.Equal("Increased Damage: 10, Decreased Life: 10", tooltip.tooltip.text);
        // Range opens only after some frames pass, not on the click itself.
        PlayerHost.Frames(5);
        Assert.True(Open(UpgradeType.GTUp_Range));
        Click(UpgradeType.GTUp_Range);
        // Damage tiers cost 100 and then 200, and Range's first tier costs 100, so 300 + 100 = 400
        // is pending.
        Assert.Equal((2, 1, 400), (Points(UpgradeType.GTUp_Damage), Points(UpgradeType.GTUp_Range), UpgradeMenu.Instance.CreditSpendSoFar));

        Click(undo);
        // Undo drops all pending picks: both nodes lose their points, Range closes again, and
        // Confirm turns off with nothing to pay.
        Assert.Equal((0, 0, false, false), (Points(UpgradeType.GTUp_Damage), Points(UpgradeType.GTUp_Range), Open(UpgradeType.GTUp_Range), confirm.interactable));
        Click(UpgradeType.GTUp_Damage);
        Click(confirm);
        PlayerHost.Frames(30);
        // Confirming pays for the one Damage tier: 1000 − 100 = 900.
        Assert.Equal(900u, profile.uniqueGameData.StandardCurrency);
        Assert.Equal(Tier.One, profile.uniqueGameData.upgrades.GetTierForUpgrade(Upgrade.GunTower_Damage));
        // A confirmed point shows the bought sprite.
        Assert.Same(bought, nodes[UpgradeType.GTUp_Damage].pointObjects[0].GetComponent<Image>().sprite);

        // Another tree: its tab shows it; undo there drops its point too, so the next pick is its first tier again.
        Click(tabs[UpgradeGroupType.Laser]);
        // The tab click shows the laser tree and hides the gun tower tree.
        Assert.True(tabs[UpgradeGroupType.Laser].menu.activeSelf && !tabs[UpgradeGroupType.GunTower].menu.activeSelf);
        // The highlight moved to the laser tab's position, x 100.
        Assert.Equal(tabs[UpgradeGroupType.Laser].transform.position, highlight.transform.position);
        Click(UpgradeType.LAUp_ImprovedEmitters);
        Click(undo);
        Click(UpgradeType.LAUp_ImprovedEmitters);
        // CreditSpendSoFar counts only the pending pick, 150; the 100 already confirmed for Damage
        // is not included.
        Assert.Equal((1, 150), (Points(UpgradeType.LAUp_ImprovedEmitters), UpgradeMenu.Instance.CreditSpendSoFar));
        Click(confirm);
        // 900 − 150 = 750.
        Assert.Equal(750u, profile.uniqueGameData.StandardCurrency);
        // The profile stores the laser node's tier under Bombardment_ImprovedEmitters.
        Assert.Equal(Tier.One, profile.uniqueGameData.upgrades.GetTierForUpgrade(Upgrade.Bombardment_ImprovedEmitters));

        // Back in the main menu; opened again, the tree shows the bought point and the way on to Range.
        Click(back);
        PlayerHost.Frame();
        // One frame is enough for Back to reach the main menu.
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        SceneManager.LoadScene("Upgrades");
        PlayerHost.Frames(10);
        // The reopened menu reads the confirmed tier from the profile: one Damage point, and Range
        // open since 3 stars meet its 3.
        Assert.Equal((1, true), (Points(UpgradeType.GTUp_Damage), Open(UpgradeType.GTUp_Range)));
    }

    [Fact]
    public void APointNeedsTheNodesStarsAndTheCreditsLeftAndNoneIsSoldPastTheTopTier()
    {
        // 650 credits and 2 stars, with Range needing 3, so Range stays shut whatever Damage
        // holds.
        PlayerProfile profile = OpenUpgradeMenu(650, 2, 3);
        // Pirate Deal is given tier 3 in the profile, and the scene is reloaded so the nodes read
        // it.
        UpgradeFunctions.SaveTierForUpgrade(UpgradeType.GTUp_PirateDeal, 3);
        SceneManager.LoadScene("Upgrades");
        PlayerHost.Frames(10);

        Click(UpgradeType.GTUp_PirateDeal);
        // Pirate Deal shows three points and the click adds nothing, not even a cost.
        Assert.Equal((3, 0), (Points(UpgradeType.GTUp_PirateDeal), UpgradeMenu.Instance.CreditSpendSoFar));
        Assert.Equal("Guntower Pirate Deal: <color=#00FF0CFF>30</color>", tooltip.tooltip.text);

        Click(UpgradeType.GTUp_Damage);
        PlayerHost.Frames(5);
        // With only 2 stars, Range stays closed even after Damage is picked.
        Assert.False(Open(UpgradeType.GTUp_Range));
        Click(UpgradeType.GTUp_Range);
        // A click on the closed Range adds no point; only Damage's first tier, 100, is pending.
        Assert.Equal((0, 100), (Points(UpgradeType.GTUp_Range), UpgradeMenu.Instance.CreditSpendSoFar));
        // A tap on a node's collider and the button's click it gives pick one tier.
        Transform node = nodes[UpgradeType.GTUp_Damage].transform;
        (node.gameObject.AddComponent<BoxCollider>().size, node.position) = (Vector3.one, new Vector3(0, 0, 5));
        // A touch begins at the node's screen position.
        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = Camera.main.WorldToScreenPoint(node.position) });
        // One frame lets the game handle the touch before the button click follows.
        PlayerHost.Frame();
        Click(UpgradeType.GTUp_Damage);
        // Touch and click together add only one tier: 100 + 200 = 300 pending.
        Assert.Equal((2, 300), (Points(UpgradeType.GTUp_Damage), UpgradeMenu.Instance.CreditSpendSoFar));

        Click(UpgradeType.GTUp_Damage);
        Click(UpgradeType.GTUp_Damage);
        Click(UpgradeType.GTUp_Damage);
        // Only the third tier is added, for 600 in all; with 50 of the 650 left, the next two
        // clicks add nothing.
        Assert.Equal((3, 600), (Points(UpgradeType.GTUp_Damage), UpgradeMenu.Instance.CreditSpendSoFar));
        // At three tiers the tooltip value is 15, where two tiers showed 10 in the other test.
        Assert.Equal("Guntower Damage: <color=#00FF0CFF>15</color>", tooltip.tooltip.text);
        Click(confirm);
        // 650 − 600 = 50.
        Assert.Equal(50u, profile.uniqueGameData.StandardCurrency);
        Assert.Equal(Tier.Three, profile.uniqueGameData.upgrades.GetTierForUpgrade(Upgrade.GunTower_Damage));
    }

    #region Level scene
    /// <summary>
    /// Finds the property whether it is public or not and static or not; target is null for a
    /// static property.
    /// </summary>
    static void SetProperty(Type type, object target, string name, object value)
    {
        type.GetProperty(name, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Creates the component on an inactive object, so it starts only when a test activates it.
    /// </summary>
    static T Inactive<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Template objects go under the inactive prefabs root, so they never start by themselves.
    /// </summary>
    static GameObject Prefab(string name) { return Make<Transform>(name, prefabs).gameObject; }

    // A level as its scene holds it once the player has bought the given upgrade tiers: camera, audio, the
    // profile, research save, templates, the level's rules and session, waves, the game controller (level
    // energy given), and a build spot whose gun tower is ready to be bought.
    protected static TowerPlacement Level(int energy, params (UpgradeType type, int tier)[] bought)
    {
        // A fresh prefabs root for each level built.
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var cam = new GameObject("Camera") { tag = "MainCamera" };
        // The camera, and the audio manager below, are put into GameGlobals through its
        // properties, not found by tag.
        SetProperty(typeof(GameGlobals), null, "MainCamera", cam.AddComponent<Camera>());
        cam.AddComponent<CameraMovement>();
        var audio = new GameObject("Audio") { tag = "AudioManager" };
        var audioManager = audio.AddComponent<AudioManager>();
        audioManager.myAudio = audio.AddComponent<AudioSource>();
        SetProperty(typeof(GameGlobals), null, "AudioManager", audioManager);
        // The profile is created without running its constructor; only its game data is set, a
        // fresh UniqueGameData.
        var profile = (PlayerProfile)RuntimeHelpers.GetUninitializedObject(typeof(PlayerProfile));
        Set(profile, "uniqueGameData", new PlayerProfileData.UniqueGameData());
        SetProperty(typeof(GameGlobals), null, "PlayerProfile", profile);
        // The session is also created without running its constructor.
        SetProperty(typeof(GameGlobals), null, "GameSession", RuntimeHelpers.GetUninitializedObject(typeof(GameSession)));
        // Tiers are saved only after the blank profile is installed, so the level starts from
        // exactly the listed tiers.
        foreach (var upgrade in bought)
            UpgradeFunctions.SaveTierForUpgrade(upgrade.type, upgrade.tier);

        mySave.save = Inactive<mySave>("Save");
        // Twenty entries, each 1.
        mySave.save.TowerLevel = Enumerable.Repeat(1, 20).ToArray();
        new GameObject("Templates").AddComponent<TemplateHolder>();
        // One rule per tower type, each naming only its tower.
        var rules = Enum.GetValues(typeof(TowerType)).Cast<TowerType>().Select(t => new TowerAllowedSetting { m_tower = t }).ToList();
        var settings = Inactive<LevelSettings>("LevelSettings");
        // A single difficulty whose starting credit is the energy argument; Easy selects it.
        settings.m_difficult = new List<Difficult> { new Difficult { startingCredit = energy, m_towerSettings = rules } };
        settings.m_currentDifficult = DifficultEnum.Easy;
        Waves.instance = Inactive<Waves>("Waves");
        // One master wave made of a single subwave of 5.
        Set(Waves.instance, "m_masterWaves", new List<MasterWave> { new MasterWave { subWaves = new List<SubWave> { new SubWave { number = 5 } } } });
        GameController gc = Inactive<GameController>("GameController");
        foreach (string text in new[] { "energyText", "livesText", "waveText" })
            Set(gc, text, Make<Text>(text, gc.gameObject));
        gc.reinforcementButton = Make<Button>("Reinforce", gc.gameObject);
        gc.speedUpButton = Make<Button>("SpeedUp", gc.gameObject);
        var session = Inactive<LevelSession>("Session");
        SetProperty(typeof(LevelSession), session, "LevelSettings", settings);
        SetProperty(typeof(LevelSession), session, "GameController", gc);
        GameGlobals.levelSession = session;
        // The controller starts only now, after the session holds the settings and the controller.
        gc.gameObject.SetActive(true);
        return Spot(GunTowerPrefab());
    }

    // A gun tower prefab: range trigger, targeting and a model per level.
    static GunTower GunTowerPrefab()
    {
        GameObject root = Prefab("GunTower");
        root.AddComponent<SphereCollider>();
        root.AddComponent<TowerTargetting>();
        var range = Make<SphereCollider>("Range", root);
        range.isTrigger = true;
        // The range trigger is linked back to the tower it serves.
        var towerRange = range.gameObject.AddComponent<TowerRange>();
        GunTower tower = root.AddComponent<GunTower>();
        towerRange.towerObject = tower;
        GameObject projectile = Prefab("Bullet");
        projectile.AddComponent<bulletShot>();
        // Five levels, each with its own model, head and spawn point, plus a new muzzle object,
        // all sharing one bullet prefab.
        tower.levelSetups = new TowerBase.LevelSetup[5];
        for (int i = 0; i < 5; i++)
        {
            var model = Prefab("Model" + i).AddComponent<TowerModel>();
            model.towerHead = Make<Transform>("head", model.gameObject).gameObject;
            model.bulletSpawnPoint = Make<Transform>("spawn", model.towerHead).gameObject;
            tower.levelSetups[i] = new TowerBase.LevelSetup { model = model.gameObject, projectile = projectile, vfx = Prefab("Muzzle") };
        }
        return tower;
    }

    // A build spot with its placement menu, building the given tower.
    static TowerPlacement Spot(TowerBase towerPrefab)
    {
        // The spot stays inactive until every field is set at the end.
        var spot = Inactive<TowerPlacement>("Spot");
        GameObject go = spot.gameObject;
        go.AddComponent<SphereCollider>();
        GameObject ui = spot.towerInterface = Make<Transform>("placementUI", go).gameObject;
        spot.stickWithHead = Make<Transform>("stick", go).gameObject;
        spot.initialRallypoint = Make<Transform>("initialRally", go).gameObject;
        spot.m_unlockInterfaceObject = Make<Transform>("unlockUI", go).gameObject;
        spot.prefabGuntower = towerPrefab.gameObject;
        // The other three tower kinds share one empty prefab; only the gun tower is real here.
        spot.prefabRockettower = spot.prefabTechnomancer = spot.prefabBarracks = Prefab("other");
        foreach (string name in new[] { "prefabBarracksPreView", "prefabGuntowerPreView", "prefabRockettowerPreView", "prefabTechnomancerPreView" })
            Set(spot, name, Prefab(name));
        // The icons are children of the placement UI, and BuyGunTower finds the gun tower icon
        // there later.
        foreach (string name in new[] { "barrackIcon", "guntowerIcon", "rockettowerIcon", "technomancerIcon", "lockedBarrackIcon", "lockedGuntowerIcon", "lockedRockettowerIcon", "lockedTechnomancerIcon" })
            Set(spot, name, Make<Transform>(name, ui).gameObject);
        foreach (string name in new[] { "activeBarracks", "activeGuntower", "activeRockettower", "activeTechnomancer", "activeBarracksPrice", "activeGuntowerPrice", "activeRockettowerPrice", "activeTechnomancerPrice" })
            Set(spot, name, Make<SpriteRenderer>(name, ui).gameObject);
        spot.towerDescriptionBox = Make<Transform>("description", ui).gameObject;
        spot.towerDescriptionText = Make<Text>("text", spot.towerDescriptionBox);
        foreach (string name in new[] { "m_gunTowerPrice", "m_rocketTowerPrice", "m_technomancerTowerPrice", "m_barrackTowerPrice", "m_towerAttack" })
            Set(spot, name, Make<Text>(name, ui));
        spot.m_towerCooldown = Make<Text>("cooldown", spot.towerDescriptionBox);
        go.SetActive(true);
        return spot;
    }

    // Taps the spot, then the gun tower icon twice (select, confirm): the tower that stands there.
    static GunTower BuyGunTower(TowerPlacement spot)
    {
        // Opening the spot's menu comes first; the first icon click selects the gun tower and the
        // second confirms the purchase.
        spot.Clicked();
        var icon = Get<GameObject>(spot, "guntowerIcon").GetComponent<TowerPlacement.TowerPlacementInterfaceButton>();
        icon.Clicked();
        icon.Clicked();
        PlayerHost.Frame();
        // Single fails the test unless exactly one gun tower found here is a valid target.
        return Object.FindObjectsOfType<GunTower>().Single(t => t.IsValidTarget);
    }
    #endregion

    [Fact]
    public void BoughtUpgradesGiveTheLevelItsBonusesAndEveryTowerBuiltOrUpgradedItsOwn()
    {
        // Energy 100, with tiers bought across the level, gun tower, reinforcement and laser
        // trees.
        TowerPlacement spot = Level(100, (UpgradeType.GPUp_EnergyHoarders, 4), (UpgradeType.GPUp_EnergyThieves, 3), (UpgradeType.GTUp_Damage, 5),
            (UpgradeType.GTUp_Range, 5), (UpgradeType.GTUp_CritDamage, 3), (UpgradeType.GTUp_AttackSpeed, 2),
            (UpgradeType.REUp_Life, 2), (UpgradeType.REUp_ExtendedTime, 1), (UpgradeType.LAUp_DevestatorTargettingSystem, 1));
        PlayerHost.Frame();
        GameController level = GameController.instance;
        Assert.Equal("120", level.energyText.text); // 100 and 20%
        level.CollectBounty(10, 0, false);
        Assert.Equal(132, level.energy); // a bounty of 10 and 15%, rounded

        GunTower tower = BuyGunTower(spot);
        // The level 1 stats come from the template, which the tower's effective values are
        // compared against.
        TowerStats stats = TemplateHolder.instance.towerTemplateDict[TowerType.GunTower].level1Stats;
        Assert.Equal((4, 6, 6f), (stats.damage.damageLow, stats.damage.damageHigh, stats.range));
        // 25% more damage (rounded per value), 3 more crit damage, 25% more range, 10% faster.
        Assert.Equal((5, 7, stats.damage.critDamage + 3), (tower.effectiveDamage.damageLow, tower.effectiveDamage.damageHigh, tower.effectiveDamage.critDamage));
        // Range: 6 × 1.25 = 7.5 on the tower's range trigger.
        Assert.Equal(7.5f, tower.GetComponentInChildren<TowerRange>().GetComponent<SphereCollider>().radius, 3);
        Assert.Equal(stats.attackFrequency * 0.9f, tower.effectiveAttackFrequency, 3);
        tower.DoBasicUpgrade();
        // After one basic upgrade, the new level's base range of 6.5 still gets the same 25%.
        Assert.Equal(6.5f * 1.25f, tower.GetComponentInChildren<TowerRange>().GetComponent<SphereCollider>().radius, 3);

        // A reinforcement placed on the path, and the orbital laser.
        var template = ScriptableObject.CreateInstance<ReForceUnitTemplate>();
        // Base health 100 and duration 20, so the bonuses show as plain differences.
        template.stats = new UnitStats { maxHealth = 100, armor = 10, moveSpeed = 2, attackFrequency = 1 };
        template.duration = 20;
        GameObject unitPrefab = Prefab("Reinforcement");
        unitPrefab.AddComponent<SphereCollider>();
        var unit = unitPrefab.AddComponent<Reinforcement>();
        unit.template = template;
        unit.modelObject = Make<Animator>("model", unitPrefab).gameObject;
        unit.healthbarPrefab = Prefab("Healthbar");
        Make<Transform>("green", unit.healthbarPrefab);
        // The placed copy, not the template object, is the one checked below.
        unit = Object.Instantiate(unitPrefab, new Vector3(3, 0, 3), Quaternion.identity).GetComponent<Reinforcement>();
        var laser = Inactive<BombardmentManager>("Bombardment");
        // The laser manager is activated only after its LaserTower is linked.
        laser.gameObject.AddComponent<LaserTower>().bombardmentManager = laser;
        laser.gameObject.SetActive(true);
        PlayerHost.Frame();
        Assert.True(laser.additionalRandomLaser);
        // The duration of 20 becomes 25 with the bought ExtendedTime tier.
        Assert.Equal(25f, unit.timeTillDeathCurrent, 1);
        // Health of 100 becomes 110 for both current life and effective maximum with the bought
        // Life tiers.
        Assert.Equal((110, 110), (unit.life, unit.effectiveMaxHealth));
    }
}
