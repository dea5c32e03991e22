/*
 * Builds a playable level from bare GameObjects and drives towers, enemies and barracks soldiers
 * through it, checking prices, upgrades, targeting, damage and skills. Level must run first: it
 * fills the static prefab root and enemy template that TowerPrefab, Spot, Soldier and Enemy then
 * use, and it sets the globals, save, game controller and level rules the towers read. Placed
 * chains TowerPrefab, Spot and Buy to get a built tower. The tests then tap its menu or call its
 * upgrade methods, advance time through PlayerHost, and assert on energy, lives and state. The
 * energy passed to Level is both the starting credit and the controller's current energy, so every
 * expected energy traces from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class TowerTests : PlayerTest
{
    /// <summary>
    /// Static and shared by every helper: prefabs is the inactive root that Prefab parents
    /// templates under, and enemyPrefab is the template Enemy spawns. Each call to Level replaces
    /// both.
    /// </summary>
    static GameObject prefabs, enemyPrefab;

    #region Level scene
    /// <summary>
    /// The object is parented without keeping its world position, so its local transform starts at
    /// the identity under the parent.
    /// </summary>
    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Adds T to a fresh child and returns the component rather than the object.
    /// </summary>
    static T Child<T>(GameObject parent, string name) where T : Component { return Child(parent, name).AddComponent<T>(); }

    /// <summary>
    /// Templates made here sit under the inactive root, so they are inactive in the hierarchy and
    /// their components do not run while they are only templates.
    /// </summary>
    static GameObject Prefab(string name, params Type[] components) { return Child(prefabs, name, components); }

    /// <summary>
    /// Unity defers Awake and OnEnable of a component added to an inactive object until that object
    /// is activated, so the caller can fill fields first. Objects built this way and never
    /// activated never run those callbacks.
    /// </summary>
    static T Inactive<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Reaches public or non-public, static or instance properties; pass null as target for a
    /// static one. If no property has that name, GetProperty returns null and the call throws.
    /// </summary>
    static void SetProperty(Type type, object target, string name, object value)
    {
        type.GetProperty(name, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    // What a level scene holds for its towers: camera, audio, the research save, templates, the level's
    // rules (returned, by TowerType) and session, waves, the game controller with the level's energy, and
    // an enemy prefab (layer 8, tagged "enemy", with a hit_point). Prefabs live under an inactive root.
    protected static List<TowerAllowedSetting> Level(int energy)
    {
        // A new root on each call; templates from an earlier Level stay under the old root.
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // The camera sits 20 units up looking straight down, so the x/z ground plane is in view.
        // The rally test maps world points to screen points through it.
        var cam = new GameObject("Camera", typeof(Camera), typeof(CameraMovement), typeof(ShakeCamera)) { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 20, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        SetProperty(typeof(GameGlobals), null, "MainCamera", cam.GetComponent<Camera>());
        var audio = new GameObject("Audio", typeof(AudioSource), typeof(AudioManager)) { tag = "AudioManager" };
        audio.GetComponent<AudioManager>().myAudio = audio.GetComponent<AudioSource>();
        SetProperty(typeof(GameGlobals), null, "AudioManager", audio.GetComponent<AudioManager>());

        mySave.save = Inactive<mySave>("Save");
        // Research level 1 in each of 20 slots, with a 1.1 level-up multiplier.
        // ResearchedTechnomancer later overwrites single slots.
        mySave.save.TowerLevel = Enumerable.Repeat(1, 20).ToArray();
        mySave.save.TowerLevelUpMultiplyer = 1.1f;
        new GameObject("Templates", typeof(TemplateHolder));
        // Made without running any constructor, so only the unique game data set next is filled
        // in.
        var profile = (PlayerProfile)RuntimeHelpers.GetUninitializedObject(typeof(PlayerProfile));
        Set(profile, "uniqueGameData", new PlayerProfileData.UniqueGameData());
        SetProperty(typeof(GameGlobals), null, "PlayerProfile", profile);

        // One rule per TowerType, in the order Enum.GetValues gives, which is sorted by value;
        // tests index this list with (int)TowerType. The difficulty holds this same list, so edits
        // a test makes after Level still reach the towers.
        var rules = Enum.GetValues(typeof(TowerType)).Cast<TowerType>().Select(t => new TowerAllowedSetting { m_tower = t }).ToList();
        var settings = Inactive<LevelSettings>("LevelSettings");
        // A single difficulty whose starting credit equals the energy argument.
        settings.m_difficult = new List<Difficult> { new Difficult { startingCredit = energy, m_towerSettings = rules } };
        settings.m_currentDifficult = DifficultEnum.Easy;
        Waves.instance = Inactive<Waves>("Waves");
        // One master wave holding one sub-wave of 50, with one wave to win.
        Set(Waves.instance, "m_masterWaves", new List<MasterWave> { new MasterWave { subWaves = new List<SubWave> { new SubWave { number = 50 } } } });
        Waves.instance.wavesToWin = 1;
        // The controller's energy, text, waves and energy treat template are assigned directly.
        // With Level(100), a 70 gun tower leaves 30, and both the energy and the text show that.
        GameController gc = GameController.instance = Inactive<GameController>("GameController");
        gc.energy = energy;
        gc.energyText = new GameObject("EnergyText").AddComponent<Text>();
        gc.waves = Waves.instance;
        gc.energyTreatPrefab = Prefab("Treat", typeof(TreatSymbol));
        var session = Inactive<LevelSession>("Session");
        // The session's LevelSettings and GameController properties are set by reflection, and the
        // session is published as GameGlobals.levelSession.
        SetProperty(typeof(LevelSession), session, "LevelSettings", settings);
        SetProperty(typeof(LevelSession), session, "GameController", gc);
        GameGlobals.levelSession = session;

        // Enemy template: a sphere collider and spline follower, tagged enemy on layer 8.
        // EnemyMove and EnemyAI share one model child carrying the Animator, and a hit_point child
        // sits beside it.
        enemyPrefab = Prefab("Enemy", typeof(SphereCollider), typeof(SplineTool.FollowSpline));
        enemyPrefab.tag = "enemy";
        enemyPrefab.layer = 8;
        GameObject model = Child(enemyPrefab, "model", typeof(Animator));
        Child(enemyPrefab, "hit_point");
        enemyPrefab.AddComponent<EnemyMove>().modelObject = model;
        var ai = enemyPrefab.AddComponent<EnemyAI>();
        ai.type = EnemyType.KreesWarrior;
        ai.modelObject = model;
        // The health bar is another template under the inactive root, with a green child.
        ai.healthbarPrefab = Prefab("Healthbar");
        Child(ai.healthbarPrefab, "green");
        // This is the same list the difficulty holds, not a copy.
        return rules;
    }

    // A Krees warrior (80 life, 10 armour, bounty 10) standing at the point, or walking the path given.
    protected static EnemyAI Enemy(Vector3 at, params Vector3[] path)
    {
        // Spawned through PoolingManager from the template under the inactive root.
        var enemy = PoolingManager.spawn(enemyPrefab, at, Quaternion.identity).GetComponent<EnemyAI>();
        // With a path, the waypoints are the spawn point followed by the given points, so Enemy(a,
        // b) walks from a to b.
        if (path.Length > 0)
        {
            var spline = new GameObject("Path").AddComponent<SplineTool.SplineWindow>();
            spline.spline.waypoints = new[] { at }.Concat(path).Select(p => new SplineTool.Waypoint { position = p }).ToArray();
            enemy.GetComponent<SplineTool.FollowSpline>().SetSpline(spline);
        }
        return enemy;
    }

    /// <summary>
    /// A menu icon is a tappable button with a sphere collider holding the icon, a hidden active
    /// highlight, a price background and cost text. Its locked marker is a sibling under the
    /// parent, not a child of the button.
    /// </summary>
    static UpgradeIcon Icon(GameObject parent, string name)
    {
        GameObject button = Child(parent, name, typeof(SphereCollider));
        var icon = new UpgradeIcon { baseObject = button, icon = Child(button, "icon", typeof(SpriteRenderer)), locked = Child(parent, name + "Locked") };
        icon.active = Child(button, "active", typeof(SpriteRenderer));
        icon.active.SetActive(false);
        icon.priceBackground = Child(button, "price", typeof(SpriteRenderer));
        icon.upgradeCost = Child<Text>(button, "cost");
        return icon;
    }

    // A tower prefab as the level holds it: range trigger, targeting, its tap menu, a model per level and
    // the projectile of its kind (barracks: rally point with three soldier spots and a soldier prefab).
    protected static T TowerPrefab<T>() where T : TowerBase
    {
        // The root is named after the tower type and carries a collider for taps and the targeting
        // component.
        GameObject root = Prefab(typeof(T).Name, typeof(SphereCollider), typeof(TowerTargetting));
        GameObject range = Child(root, "Range", typeof(SphereCollider), typeof(TowerRange));
        // The range collider is a trigger and is linked back to the tower through towerObject.
        range.GetComponent<SphereCollider>().isTrigger = true;
        GameObject radius = Child(root, "Radius");
        Child(root, "Base");
        Child(root, "Stand");
        // Only barracks get a unit manager, and it is added before the tower component.
        if (typeof(T) == typeof(Barracks))
            root.AddComponent<BarracksUnitManager>();
        T tower = root.AddComponent<T>();
        range.GetComponent<TowerRange>().towerObject = tower;
        tower.visibleRadiusObject = radius;

        GameObject ui = Child(root, "Interface");
        TowerInterface ti = tower.towerInterface = ui.AddComponent<TowerInterface>();
        ti.towerInterfaceBasic = Child(ui, "basic");
        ti.lvl4Interface = Child(ui, "lvl4");
        ti.lvl4SkillInterface = Child(ui, "skills");
        ti.upgradeIcon = Icon(ti.towerInterfaceBasic, "upgrade");
        // The menu's cost texts are the icons' own Text objects, so upgradeCostText and
        // upgradeIcon.upgradeCost are one object.
        ti.upgradeCostText = ti.upgradeIcon.upgradeCost;
        ti.sellIcon = Icon(ui, "sell");
        ti.sellCostText = ti.sellIcon.upgradeCost;
        ti.lvl4A = Icon(ti.lvl4Interface, "4A");
        ti.lvl4B = Icon(ti.lvl4Interface, "4B");
        ti.skill1 = Icon(ti.lvl4SkillInterface, "s1");
        ti.skill2 = Icon(ti.lvl4SkillInterface, "s2");
        ti.skill3 = Icon(ti.lvl4SkillInterface, "s3");
        // Six point images, assigned by field name through Set.
        foreach (string point in new[] { "point1A", "point2A", "point3A", "point1B", "point2B", "point3B" })
            Set(ti, point, Child<Image>(ui, point));
        // One list of two null sprites is shared by all eight skill-icon lists, so a change to one
        // shows in all.
        var sprites = new List<Sprite> { null, null };
        ti.gunTowerASkillIcons = ti.gunTowerBSkillIcons = ti.rocketTowerASkillIcons = ti.rocketTowerBSkillIcons = sprites;
        ti.technomancerASkillIcons = ti.technomancerBSkillIcons = ti.barracksASkillIcons = ti.barracksBSkillIcons = sprites;
        ti.barracksRally = Child(ui, "rally", typeof(SphereCollider));
        ti.towerDescriptionBox = Child(ui, "description");
        ti.descriptionText = Child<Text>(ti.towerDescriptionBox, "text");
        ti.towerAttackText = Child<Text>(Child(ti.towerDescriptionBox, "attack"), "text");
        ti.vfxTowerSell = Prefab("SellVfx");

        // One projectile template per tower, and every level setup below uses it. Its component
        // depends on T: bulletShot for guns, Rocket with a mesh and explosion for rockets,
        // TechnomancerShot with an impact for technomancers, and none for barracks.
        GameObject projectile = Prefab("Projectile");
        if (typeof(T) == typeof(GunTower))
            projectile.AddComponent<bulletShot>();
        if (typeof(T) == typeof(RocketTower))
        {
            var rocket = projectile.AddComponent<Rocket>();
            rocket.rocketObject = Child(projectile, "mesh");
            rocket.explosionVFX = Prefab("Explosion");
        }
        if (tower is Technomancer technomancer)
        {
            technomancer.bulletSpawnPoint = Child(root, "spawn");
            projectile.AddComponent<TechnomancerShot>().hitImpactObject = Prefab("Impact");
        }
        if (tower is Barracks barracks)
        {
            // One array of six empty clip slots serves the select, reposition and spawn sounds.
            barracks.barrackSelect = barracks.barrackReposition = barracks.barrackSpawn = new AudioClip[6];
            barracks.objectRallyFlag = Child(root, "flag");
            barracks.objectRallypoint = Child(root, "rallypoint");
            var units = root.GetComponent<BarracksUnitManager>();
            units.barracksUnitSpawnpoint = Child(root, "spawnpoint");
            // Three soldier spots around the rally point: half a unit to either side along x and
            // half a unit forward along z.
            units.objectSoldierPoint1 = SoldierSpot(barracks.objectRallypoint, new Vector3(0.5f, 0, 0));
            units.objectSoldierPoint2 = SoldierSpot(barracks.objectRallypoint, new Vector3(-0.5f, 0, 0));
            units.objectSoldierPoint3 = SoldierSpot(barracks.objectRallypoint, new Vector3(0, 0, 0.5f));
            GameObject soldier = Soldier<BarrackUnit>();
            // Slot 0 is null; slots 1 to 3 all hold the same soldier template.
            units.barracksUnitPrefab = new List<GameObject> { null, soldier, soldier, soldier };
            // A wide, thin box tagged path_collider at the origin. The rally test's tap on the
            // ground at (2, 0, 2) lands on it.
            new GameObject("Path", typeof(BoxCollider)) { tag = "path_collider" }.GetComponent<BoxCollider>().size = new Vector3(100, 0.1f, 100);
        }
        // Five level setups, each with its own model but the same projectile. Whatever T is, every
        // model gets a head with a spawn point 1 up and 0.5 forward, and a TechnomancerModel with
        // an animated minion.
        tower.levelSetups = new TowerBase.LevelSetup[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject model = Prefab("Model" + i);
            var towerModel = model.AddComponent<TowerModel>();
            towerModel.towerHead = Child(model, "head");
            towerModel.bulletSpawnPoint = Child(towerModel.towerHead, "spawn");
            towerModel.bulletSpawnPoint.transform.localPosition = new Vector3(0, 1, 0.5f);
            model.AddComponent<TechnomancerModel>().m_minionOnTower = Child(model, "minion", typeof(Animator));
            tower.levelSetups[i] = new TowerBase.LevelSetup { model = model, projectile = projectile, vfx = Prefab("Muzzle") };
        }
        return tower;
    }

    /// <summary>
    /// Each spot holds a melee and a ranged trigger sphere of radius 2.5 for the defending side,
    /// each named after its RangeType.
    /// </summary>
    static GameObject SoldierSpot(GameObject rally, Vector3 offset)
    {
        GameObject spot = Child(rally, "soldierSpot");
        spot.transform.localPosition = offset;
        foreach (RangeType type in new[] { RangeType.Melee, RangeType.Ranged })
        {
            var range = Child(spot, type.ToString(), typeof(SphereCollider)).AddComponent<UnitRange>();
            range.GetComponent<SphereCollider>().isTrigger = true;
            range.GetComponent<SphereCollider>().radius = 2.5f;
            range.type = type;
            range.alliance = Alliance.Defender;
        }
        return spot;
    }

    /// <summary>
    /// A soldier template of type T, tagged defender on layer 10. Its stats come from a Resources
    /// template, which Resources.Load returns as null if absent.
    /// </summary>
    protected static GameObject Soldier<T>() where T : BarrackUnit
    {
        GameObject soldier = Prefab("Soldier", typeof(SphereCollider));
        soldier.tag = "defender";
        soldier.layer = 10;
        var unit = soldier.AddComponent<T>();
        unit.modelObject = Child(soldier, "model", typeof(Animator));
        unit.statTemplate = Resources.Load<BarrackUnitTemplate>("Templates/Units/template_barrack_unit");
        unit.healthbarPrefab = Prefab("Healthbar");
        Child(unit.healthbarPrefab, "green");
        return soldier;
    }

    // A build spot with its placement menu; the given prefab is the tower it builds of that kind.
    protected static TowerPlacement Spot(Vector3 at, TowerBase towerPrefab)
    {
        // Built inactive so every field is in place before its callbacks run at the activation at
        // the end.
        var spot = Inactive<TowerPlacement>("Spot");
        GameObject go = spot.gameObject;
        go.transform.position = at;
        go.AddComponent<SphereCollider>();
        spot.hasTower = false;
        spot.towerInterface = Child(go, "placementUI");
        spot.stickWithHead = Child(go, "stick");
        spot.initialRallypoint = Child(go, "initialRally");
        // The initial rally point is 3 units along x, so a barracks bought at the origin rallies
        // to (3, 0, 0).
        spot.initialRallypoint.transform.position = at + new Vector3(3, 0, 0);
        spot.m_unlockInterfaceObject = Child(go, "unlockUI");
        // Only the kind matching towerPrefab gets the real tower; the other three are bare
        // placeholder templates.
        spot.prefabGuntower = towerPrefab is GunTower ? towerPrefab.gameObject : Prefab("g");
        spot.prefabRockettower = towerPrefab is RocketTower ? towerPrefab.gameObject : Prefab("r");
        spot.prefabTechnomancer = towerPrefab is Technomancer ? towerPrefab.gameObject : Prefab("t");
        spot.prefabBarracks = towerPrefab is Barracks ? towerPrefab.gameObject : Prefab("b");
        // Preview templates and menu icons are private or plain fields, so they are set by name.
        foreach (string name in new[] { "prefabBarracksPreView", "prefabGuntowerPreView", "prefabRockettowerPreView", "prefabTechnomancerPreView" })
            Set(spot, name, Prefab(name));
        foreach (string name in new[] { "barrackIcon", "guntowerIcon", "rockettowerIcon", "technomancerIcon", "lockedBarrackIcon", "lockedGuntowerIcon", "lockedRockettowerIcon", "lockedTechnomancerIcon" })
            Set(spot, name, Child(spot.towerInterface, name));
        foreach (string name in new[] { "activeBarracks", "activeGuntower", "activeRockettower", "activeTechnomancer", "activeBarracksPrice", "activeGuntowerPrice", "activeRockettowerPrice", "activeTechnomancerPrice" })
            Set(spot, name, Child(spot.towerInterface, name, typeof(SpriteRenderer)));
        spot.towerDescriptionBox = Child(spot.towerInterface, "description");
        spot.towerDescriptionText = Child<Text>(spot.towerDescriptionBox, "text");
        foreach (string name in new[] { "m_gunTowerPrice", "m_rocketTowerPrice", "m_technomancerTowerPrice", "m_barrackTowerPrice", "m_towerAttack" })
            Set(spot, name, Child<Text>(spot.towerInterface, name));
        spot.m_towerCooldown = Child<Text>(Child(spot.towerDescriptionBox, "cooldown"), "text");
        go.SetActive(true);
        return spot;
    }

    /// <summary>
    /// Maps each tower kind to the name of the spot field holding its build icon. Buy throws
    /// KeyNotFoundException for any other T.
    /// </summary>
    static readonly Dictionary<Type, string> iconOf = new Dictionary<Type, string> {
        { typeof(GunTower), "guntowerIcon" }, { typeof(RocketTower), "rockettowerIcon" },
        { typeof(Technomancer), "technomancerIcon" }, { typeof(Barracks), "barrackIcon" } };

    // Taps the spot, then its tower icon twice (select, confirm); the tower standing on the spot, or null.
    protected static T Buy<T>(TowerPlacement spot) where T : TowerBase
    {
        // The spot's menu is opened first; the two icon taps then select and confirm.
        spot.Clicked();
        var button = Get<GameObject>(spot, iconOf[typeof(T)]).GetComponent<TowerPlacement.TowerPlacementInterfaceButton>();
        button.Clicked();
        button.Clicked();
        // One frame lets the built tower start. The search needs the exact spot position and a
        // valid target, so null means nothing was built. FindObjectsOfType returns only active
        // objects, so templates under the inactive root are never found.
        PlayerHost.Frame();
        return Object.FindObjectsOfType<T>().FirstOrDefault(t => t.IsValidTarget && t.transform.position == spot.transform.position);
    }

    /// <summary>
    /// The caller can adjust the tower template before the spot gets it. The energy given to Level
    /// must cover the price, or this returns null.
    /// </summary>
    protected static T Placed<T>(Vector3 at, Action<T> prefab = null) where T : TowerBase
    {
        T towerPrefab = TowerPrefab<T>();
        prefab?.Invoke(towerPrefab);
        TowerPlacement spot = Spot(at, towerPrefab);
        // One frame so the newly activated spot has started before it is tapped.
        PlayerHost.Frame();
        return Buy<T>(spot);
    }

    /// <summary>
    /// Two taps by default, select then confirm; a single tap only selects and previews.
    /// </summary>
    static void Tap(UpgradeIcon icon, int times = 2)
    {
        for (int i = 0; i < times; i++)
            icon.baseObject.GetComponent<TowerInterfaceButton>().Clicked();
    }

    /// <summary>
    /// The game controller's current energy.
    /// </summary>
    static int Energy => GameController.instance.energy;
    #endregion

    [Fact]
    public void BuyingATowerSpendsItsPriceAndRaisesItOnTheSpot()
    {
        // 70 of the 100 goes to the gun tower.
        Level(100);
        TowerPlacement spot = Spot(new Vector3(5, 0, 0), TowerPrefab<GunTower>());
        PlayerHost.Frame();
        spot.Clicked();
        var button = Get<GameObject>(spot, "guntowerIcon").GetComponent<TowerPlacement.TowerPlacementInterfaceButton>();
        // After the first icon tap only the price is shown: the text reads 70, and the energy and
        // spot are unchanged.
        button.Clicked();

        Assert.Equal("70", Get<Text>(spot, "m_gunTowerPrice").text);
        Assert.Equal(100, Energy);
        Assert.False(spot.hasTower);

        // The second tap on the same icon buys the tower: 100 - 70 = 30. The spot's menu and stick
        // are then hidden.
        button.Clicked();
        PlayerHost.Frame();
        var tower = Object.FindObjectsOfType<GunTower>().Single(t => t.IsValidTarget);
        Assert.Equal(spot.transform.position, tower.transform.position);
        Assert.Equal(30, Energy);
        Assert.Equal("30", GameController.instance.energyText.text);
        Assert.True(spot.hasTower);
        Assert.False(spot.towerInterface.activeSelf);
        Assert.False(spot.stickWithHead.activeSelf);
    }

    [Fact]
    public void ALockedSpotIgnoresTapsUntilItsPriceIsPaid()
    {
        // Level(10) cannot pay the unlock price of 20, so UnlockTower leaves the spot locked and
        // the energy unchanged.
        Level(10);
        var spot = Spot(Vector3.zero, TowerPrefab<GunTower>());
        spot.m_lockedTowerSpot = true;
        spot.m_unlockPrice = 20;
        PlayerHost.Frame();

        spot.UnlockTower();
        Assert.True(spot.m_lockedTowerSpot);
        Assert.Equal(10, Energy);

        GameController.instance.energy = 100;
        // While the spot is locked, Buy gets nothing even with 100 energy.
        Assert.Null(Buy<GunTower>(spot));
        Assert.Equal(100, Energy);

        // 100 - 20 = 80 after unlocking, then 80 - 70 = 10 for the gun tower.
        spot.UnlockTower();
        Assert.False(spot.m_lockedTowerSpot);
        Assert.False(spot.m_unlockInterfaceObject.activeSelf);
        Assert.Equal(80, Energy);
        Assert.NotNull(Buy<GunTower>(spot));
        Assert.Equal(10, Energy);
    }

    [Fact]
    public void WithoutEnoughEnergyNothingIsBoughtAndThePriceIconShowsIt()
    {
        // 69 is one short of the gun tower's 70.
        Level(69);
        var spot = Spot(Vector3.zero, TowerPrefab<GunTower>());
        spot.moneySpriteIcon = new Sprite();
        spot.noMoneySpriteIcon = new Sprite();
        PlayerHost.Frame();

        Assert.Null(Buy<GunTower>(spot));
        Assert.False(spot.hasTower);
        Assert.Equal(69, Energy);
        // The build icon's price sprite shows the no-money sprite.
        Assert.Same(spot.noMoneySpriteIcon, Get<GameObject>(spot, "activeGuntower").GetComponent<SpriteRenderer>().sprite);

        // Exactly 70 buys the tower and leaves 0, so the upgrade tap that follows cannot pay 110
        // and the tower stays at level 1. Its sell value is 60% of 70 = 42.
        GameController.instance.energy = 70;
        GunTower tower = Buy<GunTower>(spot);
        tower.Clicked();
        Tap(tower.towerInterface.upgradeIcon);
        Assert.Equal(1, tower.lvl);
        Assert.Equal(0, Energy);
        Assert.Equal("42", tower.towerInterface.sellCostText.text);
    }

    [Fact]
    public void TheMenuUpgradesChoosesABranchAndSkillAndSellsForAShareOfWhatWasPaid()
    {
        // Energies trace from 2000: minus 70 = 1930, minus 110 = 1820, minus 160 = 1660, minus 230
        // = 1430, minus 150 = 1280.
        Level(2000);
        // The A branch's first skill template carries Massacre, so skill 1 adds one to the tower.
        var tower = Placed<GunTower>(new Vector3(5, 0, 0), prefab =>
        {
            prefab.lvl4ASkillPrefabs = new[] { Prefab("MassacreSkill"), null, null };
            prefab.lvl4ASkillPrefabs[0].AddComponent<Massacre>();
        });
        TowerInterface menu = tower.towerInterface;
        tower.Clicked();
        // Level 1 to 2 costs 110.
        Assert.Equal("110", menu.upgradeCostText.text);

        Tap(menu.upgradeIcon);
        Assert.Equal(2, tower.lvl);
        Assert.Equal(1930 - 110, Energy);
        Assert.Equal("160", menu.upgradeCostText.text);
        Tap(menu.upgradeIcon);
        Assert.Equal(3, tower.lvl);
        // At level 3 the lvl4 menu opens, with branch A at 230 and branch B at 250.
        Assert.True(menu.lvl4Interface.activeSelf);
        Assert.Equal("230", menu.lvl4A.upgradeCost.text);
        Assert.Equal("250", menu.lvl4B.upgradeCost.text);

        Tap(menu.lvl4A);
        Assert.Equal(4, tower.lvl);
        Assert.Equal(Lvl4Type.A, tower.lvl4Type);
        Assert.True(menu.lvl4SkillInterface.activeSelf);
        Assert.Equal(1660 - 230, Energy);
        // The first skill point costs 150, and the next one is shown at 200.
        Tap(menu.skill1);
        Assert.Equal(1, tower.currentSkillpoints);
        Assert.Equal(Lvl4SkillType.Massacre, tower.skillType);
        Assert.NotNull(tower.GetComponentInChildren<Massacre>());
        Assert.Equal(1430 - 150, Energy);
        Assert.Equal("200", menu.skill1.upgradeCost.text);
        Assert.Equal("432", menu.sellCostText.text); // 60% of 70 + 110 + 160 + 230 + 150

        // Selling pays back the 432: 1280 + 432. The tower is deactivated and its spot shows the
        // stick again.
        Tap(menu.sellIcon);
        PlayerHost.Frame();
        Assert.Equal(1280 + 432, Energy);
        Assert.False(tower.gameObject.activeSelf);
        TowerPlacement spot = Object.FindObjectOfType<TowerPlacement>();
        Assert.False(spot.hasTower);
        Assert.True(spot.stickWithHead.activeSelf);
    }

    [Fact]
    public void AMenuActionNeedsTwoTapsOnTheSameIcon()
    {
        Level(1000);
        // 1000 - 70 = 930 after placing.
        var tower = Placed<GunTower>(Vector3.zero);
        TowerInterface menu = tower.towerInterface;
        tower.Clicked();

        // A single tap only previews. Nothing is spent; the highlight and description show; the
        // next model is prepared while the current one is hidden; the range ring is scaled to 13.
        Tap(menu.upgradeIcon, 1);
        Assert.Equal(1, tower.lvl);
        Assert.Equal(930, Energy);
        Assert.True(menu.upgradeIcon.active.activeSelf);
        Assert.True(menu.towerDescriptionBox.activeSelf);
        Assert.NotNull(tower.towerObjectAfterUpdate);
        Assert.False(tower.currentTowerObject.activeSelf);
        Assert.Equal(6.5f * 2, tower.visibleRadiusObject.transform.localScale.x, 3);

        // A tap on another icon drops the preview: the tower stays, the highlight goes off and the
        // prepared model is cleared. One tap on upgrade after that is just a new preview.
        Tap(menu.sellIcon, 1);
        Assert.True(tower.IsValidTarget);
        Assert.False(menu.upgradeIcon.active.activeSelf);
        Assert.Null(tower.towerObjectAfterUpdate);
        Tap(menu.upgradeIcon, 1);
        Assert.Equal(1, tower.lvl);

        // Deselecting closes the menu, so after reopening an upgrade still takes two taps: 930 -
        // 110 = 820.
        tower.Deselect();
        Assert.False(menu.gameObject.activeSelf);
        tower.Clicked();
        Tap(menu.upgradeIcon, 1);
        Assert.Equal(1, tower.lvl);
        Tap(menu.upgradeIcon, 1);
        Assert.Equal(2, tower.lvl);
        Assert.Equal(820, Energy);
    }

    [Fact]
    public void UpgradesFollowTheLevelRulesAndSkillPointsCostMoreEachTime()
    {
        // The rules list from Level is edited before any tower is placed: rockets may take only
        // branch B and not skill 2, and guns stop at level 2.
        List<TowerAllowedSetting> rules = Level(5000);
        rules[(int)TowerType.RocketTower].TowerSpec = Lvl4Type.B;
        rules[(int)TowerType.RocketTower].TowerSkills.Skill2 = false;
        rules[(int)TowerType.GunTower].MaxTowerLevel = 2;

        var gun = Placed<GunTower>(new Vector3(-10, 0, 0));
        gun.Clicked();
        // The upgrade stops at 2 and its icon shows the locked marker; a direct TryToUpgradeBasic
        // does nothing either.
        Tap(gun.towerInterface.upgradeIcon);
        Assert.Equal(2, gun.lvl);
        Assert.True(gun.towerInterface.upgradeIcon.locked.activeSelf);
        gun.TryToUpgradeBasic();
        Assert.Equal(2, gun.lvl);

        // Rocket upgrades cost 180, 250 and 320 for branch B; the refused branch A attempt spends
        // nothing.
        var rocket = Placed<RocketTower>(new Vector3(10, 0, 0));
        int energy = Energy;
        rocket.TryToUpgradeBasic();
        rocket.TryToUpgradeBasic();
        rocket.TryToUpgradeLvl4(Lvl4Type.A);
        Assert.Equal(Lvl4Type.None, rocket.lvl4Type);
        rocket.TryToUpgradeLvl4(Lvl4Type.B);
        Assert.Equal(Lvl4Type.B, rocket.lvl4Type);
        Assert.Equal(energy - 180 - 250 - 320, Energy);

        energy = Energy;
        // Skill 1 is tried four times but only three points go in, at 150, 200 and 250; skills 2
        // and 3 add nothing.
        for (int i = 0; i < 4; i++)
            rocket.TryToUpgradeSkill(TowerSkillNumber.Skill1);
        rocket.TryToUpgradeSkill(TowerSkillNumber.Skill2);
        rocket.TryToUpgradeSkill(TowerSkillNumber.Skill3);
        Assert.Equal(3, rocket.currentSkillpoints);
        Assert.Equal(0, rocket.currentSkillpoints2);
        Assert.Equal(energy - 150 - 200 - 250, Energy);
        // The tower value sums the 125 placement, the three upgrades and 600 in skills, 1475 in
        // all; 60% of that is 885.
        Assert.Equal(125 + 180 + 250 + 320 + 600, rocket.currentTowerValue);
        Assert.Equal("885", rocket.towerInterface.sellCostText.text);
    }

    [Fact]
    public void AGunTowerShootsAnEnemyInRangeAndItsDeathPaysTheBounty()
    {
        // 70 pays for the tower and leaves 0, so the 10 afterwards is the kill bounty alone.
        Level(70);
        var tower = Placed<GunTower>(Vector3.zero);
        // One enemy is 3 units away; the other, at 20, is out of range.
        EnemyAI enemy = Enemy(new Vector3(3, 0, 0));
        EnemyAI farAway = Enemy(new Vector3(20, 0, 0));
        // A few frames let the range trigger report the near enemy.
        PlayerHost.Frames(3);
        Assert.Same(enemy, tower.GetComponent<TowerTargetting>().target);

        // After 1.5 s the near enemy is hurt but alive; it then has up to 1200 frames to die.
        PlayerHost.Seconds(1.5f);
        Assert.InRange(enemy.life, 1, 79);
        Assert.True(PlayerHost.RunUntil(() => !enemy.IsAlive, 60 * 20));
        PlayerHost.Frame();
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Equal(10, Energy);
        Assert.Equal(1, GameController.instance.killCount);
        // The far enemy is untouched, and the target is cleared after the kill.
        Assert.Equal(80, farAway.life);
        Assert.Null(tower.GetComponent<TowerTargetting>().target);
    }

    [Fact]
    public void ARocketHurtsEveryEnemyAroundItsTargetAndItsNuclearBlastShakesTheCamera()
    {
        // 125 pays for the rocket tower.
        Level(125);
        // The blast carries the It's Nuclear impact, as the skill's explosion does.
        var tower = Placed<RocketTower>(Vector3.zero, prefab => prefab.levelSetups[0].projectile.GetComponent<Rocket>()
            .explosionVFX.AddComponent<RocketExplosion>().gameObject.AddComponent<ItsNuclear_Impact>());
        Transform camera = GameGlobals.MainCamera.transform;
        // The camera's start position is kept to check both the shake and the return.
        Vector3 cameraHome = camera.position;
        EnemyAI first = Enemy(new Vector3(4, 0, 0));
        EnemyAI second = Enemy(new Vector3(4, 0, 1));

        // Runs until a RocketExplosion exists, for up to 300 frames.
        Assert.True(PlayerHost.RunUntil(() => Object.FindObjectOfType<RocketExplosion>() != null, 60 * 5));
        // The tower is stunned as soon as the first explosion exists. Both enemies, one unit
        // apart, are expected to have lost 5 to 9 life, and the camera has moved.
        tower.StunTower(10f);
        Assert.InRange(first.life, 80 - 9, 80 - 5);
        Assert.InRange(second.life, 80 - 9, 80 - 5);
        Assert.NotEqual(cameraHome, camera.position);

        // Ending the explosion's animation removes it within 0.6 s, and the camera is back where
        // it started.
        var blast = Object.FindObjectOfType<RocketExplosion>();
        blast.RemoveAfterAnimation();
        PlayerHost.Seconds(0.6f);
        Assert.False(blast.gameObject.activeSelf);
        Assert.True(Vector3.Distance(cameraHome, camera.position) < 1e-4f);
    }

    [Fact]
    public void DamageTakesArmourOffAddsCritsAndSplashesAroundTheHitPoint()
    {
        // No tower here: DamageCalculator hits enemies with 10 armour directly, and armour takes
        // 10% off. 50 becomes 45, leaving 35.
        Level(0);
        EnemyAI[] enemies = { Enemy(new Vector3(0, 0, 0)), Enemy(new Vector3(0, 0, 1.5f)), Enemy(new Vector3(0, 0, 4)) };
        PlayerHost.Frame();

        new DamageCalculator(new Damage { damageLow = 50, damageHigh = 50 }, enemies[0]).CalculateAndGiveDamage();
        Assert.Equal(80 - 45, enemies[0].life);
        // A certain crit lifts 20 to 30, and 10% off makes 27, leaving 53. Void damage skips
        // armour, so the full 20 goes off, leaving 60.
        new DamageCalculator(new Damage { damageLow = 20, damageHigh = 20, critChance = 100, critDamage = 10 }, enemies[1]).CalculateAndGiveDamage();
        Assert.Equal(80 - 27, enemies[1].life);
        new DamageCalculator(new Damage { damageLow = 20, damageHigh = 20, isVoid = true }, enemies[2]).CalculateAndGiveDamage();
        Assert.Equal(80 - 20, enemies[2].life);

        // The splash centred at z 0.5 with radius 2 reaches the enemies 0.5 and 1 away but not the
        // one 3.5 away. The expected 9 holds for a roll of either 10 or 11.
        var splash = new Damage { damageAOELow = 10, damageAOEHigh = 11, AOERadius = 2, alliance = Alliance.Defender };
        new DamageCalculator(splash, new Vector3(0, 0, 0.5f)).CalculateAndGiveDamage();
        Assert.Equal(new[] { 35 - 9, 53 - 9, 60 }, enemies.Select(e => e.life));

        // The kill pays the bounty of 10 onto Level(0).
        new DamageCalculator(new Damage { damageLow = 100, damageHigh = 100 }, enemies[0]).CalculateAndGiveDamage();
        PlayerHost.Frame();
        Assert.False(enemies[0].gameObject.activeSelf);
        Assert.Equal(10, Energy);
    }

    [Fact]
    public void ATowerAimsAtTheEnemyFurthestAlongAndLetsGoOfThoseThatLeave()
    {
        Level(70);
        // The tower is stunned for 60 s; the test looks only at which enemy is targeted.
        var tower = Placed<GunTower>(Vector3.zero);
        tower.StunTower(60f);
        TowerTargetting targetting = tower.GetComponent<TowerTargetting>();
        // Both walk away from the tower: the one further along is never the closest one.
        EnemyAI leader = Enemy(new Vector3(0, 0, 3), new Vector3(30, 0, 3));
        // Both enemies walk the same path half a second apart, so the leader is ahead and further
        // from the tower.
        PlayerHost.Seconds(0.5f);
        EnemyAI follower = Enemy(new Vector3(0, 0, 3), new Vector3(30, 0, 3));
        PlayerHost.Frames(5);
        Assert.Equal(2, targetting.enemiesInRange.Count);
        Assert.Same(leader, targetting.target);

        // Stopping the leader lets the follower pass it, and the target switches to the follower.
        leader.GetComponent<SplineTool.FollowSpline>().enabled = false;
        PlayerHost.Seconds(1f);
        Assert.True(follower.transform.position.x > leader.transform.position.x);
        Assert.Same(follower, targetting.target);

        // Killing the leader removes it from the in-range list. The follower then walks out of
        // effective range and is dropped as well.
        leader.TakeHitAndCheckIfKilled(1000);
        PlayerHost.Frame();
        Assert.Equal(new[] { follower }, targetting.enemiesInRange);
        Assert.True(PlayerHost.RunUntil(() => targetting.target == null, 60 * 15));
        Assert.True(Vector3.Distance(follower.transform.position, tower.transform.position) > tower.effectiveRange);
        Assert.Empty(targetting.enemiesInRange);
    }

    [Theory, InlineData(1), InlineData(2)]
    public void MassacreFiresABarrageThatSplashesEnemiesInItsCone(int skillPoints)
    {
        // The tower goes up twice, takes branch A, then gets one or two points of skill 1. Two
        // enemies stand close together about 4 units in front of it.
        Level(5000);
        var tower = Placed<GunTower>(Vector3.zero, prefab =>
        {
            Child(prefab.gameObject, "Cone").AddComponent<MassacreConeDetection>();
            prefab.lvl4ASkillPrefabs = new[] { Prefab("MassacreSkill"), null, null };
            prefab.lvl4ASkillPrefabs[0].AddComponent<Massacre>();
        });
        tower.TryToUpgradeBasic();
        tower.TryToUpgradeBasic();
        tower.TryToUpgradeLvl4(Lvl4Type.A);
        for (int i = 0; i < skillPoints; i++) tower.TryToUpgradeSkill(TowerSkillNumber.Skill1);
        EnemyAI[] enemies = { Enemy(new Vector3(0, 0, 4)), Enemy(new Vector3(0.5f, 0, 4.5f)) };
        PlayerHost.Frames(3);
        // Massacre is active within three frames, and after one more second each enemy is hurt or
        // dead.
        Assert.True(tower.massacreSkillActive);

        PlayerHost.Seconds(1f);
        Assert.All(enemies, e => Assert.True(e.life < 80 || !e.IsAlive));
    }

    [Fact]
    public void ItBurnsSetsTheRocketsTargetOnFire()
    {
        // The B branch's first skill template carries ItBurns, whose burn is a
        // DamageOverTimeDebuff template.
        Level(5000);
        var tower = Placed<RocketTower>(Vector3.zero, prefab =>
        {
            GameObject skill = Prefab("ItBurns");
            skill.AddComponent<ItBurns>().burnDOT = Prefab("Burn");
            skill.GetComponent<ItBurns>().burnDOT.AddComponent<DamageOverTimeDebuff>();
            prefab.lvl4BSkillPrefabs = new[] { skill, null, null };
        });
        tower.TryToUpgradeBasic();
        tower.TryToUpgradeBasic();
        tower.TryToUpgradeLvl4(Lvl4Type.B);
        tower.TryToUpgradeSkill(TowerSkillNumber.Skill1);
        Assert.True(tower.ItBurns);

        EnemyAI enemy = Enemy(new Vector3(4, 0, 0));
        // A burn debuff appears on the target within 180 frames, and the target loses life over
        // the next 1.1 s.
        Assert.True(PlayerHost.RunUntil(() => enemy.GetComponentInChildren<DamageOverTimeDebuff>() != null, 60 * 3));
        Assert.Equal(Buff.ItBurns, enemy.GetComponentInChildren<DamageOverTimeDebuff>().buff);
        int life = enemy.life;
        PlayerHost.Seconds(1.1f);
        Assert.True(enemy.life < life || !enemy.IsAlive);
    }

    // A technomancer raised to level 4 of the branch with its research at the given level there.
    static Technomancer ResearchedTechnomancer(Lvl4Type branch, Action<TechnomancerShot> shot, int research = 6)
    {
        Level(5000);
        // Research level for the chosen branch's slot: 13 for A, 14 for B.
        mySave.save.TowerLevel[branch == Lvl4Type.A ? 13 : 14] = research;
        mySave.save.TowerLevel[10] = 3; // level-1 research only: its bonus goes with the upgrade
        // The caller gets the shot on level setup 3. All setups share one projectile, so it is the
        // shot at every level.
        var tower = Placed<Technomancer>(Vector3.zero, prefab => shot(prefab.levelSetups[3].projectile.GetComponent<TechnomancerShot>()));
        tower.TryToUpgradeBasic();
        Assert.Equal(0, Get<int>(tower, "modifierAttackFrequency"));
        tower.TryToUpgradeBasic();
        tower.TryToUpgradeLvl4(branch);
        Assert.Equal(branch, tower.lvl4Type);
        return tower;
    }

    [Fact]
    public void AVoidChainShotJumpsFromItsTargetToTheClosestEnemy()
    {
        // Without the research, the skill bought in the tower menu turns void chain on.
        Technomancer tower = ResearchedTechnomancer(Lvl4Type.A, shot => Set(shot, "voidChain", shot.gameObject.AddComponent<VoidChain>()), 0);
        // The skill templates are set on the placed tower itself, not the template, before skill 2
        // is bought.
        tower.lvl4ASkillPrefabs = new[] { null, Prefab("VoidChain"), null };
        tower.lvl4ASkillPrefabs[1].AddComponent<VoidChain>();
        tower.TryToUpgradeSkill(TowerSkillNumber.Skill2);
        // The second enemy is 3 units past the target along the same line.
        EnemyAI target = Enemy(new Vector3(6, 0, 0));
        EnemyAI beyondRange = Enemy(new Vector3(9, 0, 0));
        PlayerHost.Seconds(1f);

        Assert.True(target.life < 80 || !target.IsAlive);
        Assert.InRange(beyondRange.life, 80 - 2 * 13, 79); // each jump deals 15% of the shot's damage
    }

    [Fact]
    public void AnIgnitedShotLeavesItsTargetBurning()
    {
        // Branch B at research level 6, with an Ignite on the shot whose flames are a debuff
        // template.
        ResearchedTechnomancer(Lvl4Type.B, shot =>
        {
            var ignite = shot.gameObject.AddComponent<Ignite>();
            ignite.igniteDOT = Prefab("Flames");
            ignite.igniteDOT.AddComponent<DamageOverTimeDebuff>();
            Set(shot, "ignite", ignite);
        });
        EnemyAI enemy = Enemy(new Vector3(4, 0, 0));
        PlayerHost.Frame();
        enemy.AddToModifierHealth(500); // a foe with six times the life outlives the first shot
        enemy.SetLife(400);
        // An Incinerate debuff shows within 120 frames.
        Assert.True(PlayerHost.RunUntil(() => enemy.GetComponentInChildren<DamageOverTimeDebuff>() != null, 60 * 2));
        Assert.Equal(Buff.Incinerate, enemy.GetComponentInChildren<DamageOverTimeDebuff>().buff);
    }

    [Fact]
    public void BarracksSoldiersHoldTheRallyPointAndComeBackAfterDying()
    {
        // 70 pays for the barracks. Three seconds let the soldiers appear and gather at the rally
        // point taken from the spot's initial rally, 3 units along x.
        Level(70);
        var barracks = Placed<Barracks>(Vector3.zero);
        PlayerHost.Seconds(3f);
        BarracksUnitManager units = barracks.barracksUnitManager;
        BarrackUnit[] soldiers = { units.objectSoldier1, units.objectSoldier2, units.objectSoldier3 };
        Vector3 rally = barracks.objectRallypoint.transform.position;
        Assert.Equal(new Vector3(3, 0, 0), rally);
        Assert.All(soldiers, s => Assert.True(s.gameObject.activeSelf && s.state == UnitState.Idle));
        Assert.All(soldiers, s => Assert.True(Vector3.Distance(s.transform.position, rally) < 1f));

        // The enemy walks from 8 beyond the rally towards -20. After 8 s it is held short of the
        // rally, it is hurt, and a soldier is in melee.
        EnemyAI enemy = Enemy(rally + new Vector3(0, 0, 8), rally + new Vector3(0, 0, -20));
        PlayerHost.Seconds(8f);
        Assert.True(enemy.transform.position.z > rally.z);
        Assert.True(enemy.life < 80);
        Assert.Contains(soldiers, s => s.state == UnitState.EngagedInMelee);

        // A lethal hit deactivates the soldier. After respawnTime plus a second it is back at full
        // effective health.
        soldiers[0].TakeHitAndCheckIfKilled(100000);
        PlayerHost.Frame();
        Assert.False(soldiers[0].gameObject.activeSelf);
        PlayerHost.Seconds(barracks.respawnTime + 1f);
        Assert.True(soldiers[0].gameObject.activeSelf);
        Assert.Equal(soldiers[0].effectiveMaxHealth, soldiers[0].life);

        // With a droid ready (set by reflection) and a respawn effect template, the next death is
        // undone at once; the death after that waits for the normal respawn.
        units.droidRespawnVFX = Prefab("DroidVfx");
        Set(barracks, "droidsReady", 1);
        soldiers[0].TakeHitAndCheckIfKilled(100000); // a ready droid brings it back at once
        Assert.True(soldiers[0].gameObject.activeSelf);
        soldiers[0].TakeHitAndCheckIfKilled(100000);
        PlayerHost.Seconds(barracks.respawnTime + 1f);
        Assert.True(soldiers[0].gameObject.activeSelf);
    }

    [Fact]
    public void TheRallyButtonThenATapOnThePathMovesTheSoldiers()
    {
        Level(70);
        var barracks = Placed<Barracks>(Vector3.zero);
        PlayerHost.Seconds(3f);
        // The rally button shows the flag and closes the menu.
        barracks.Clicked();
        barracks.towerInterface.barracksRally.GetComponent<BarrackRallyButton>().Clicked();
        Assert.True(barracks.objectRallyFlag.activeSelf);
        Assert.False(barracks.towerInterface.gameObject.activeSelf);

        Vector3 target = new Vector3(2, 0, 2);
        // The target is turned into a screen point through the top-down camera and fed as a touch
        // that begins, moves and ends, one frame per phase. SetTouches() with no arguments clears
        // the touches.
        Vector2 screen = GameGlobals.MainCamera.WorldToScreenPoint(target);
        foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
        {
            Input.SetTouches(new Touch { phase = phase, position = screen });
            PlayerHost.Frame();
        }
        Input.SetTouches();
        // The rally point lands within 0.1 of the tap and the flag hides. Three seconds later all
        // three soldiers are idle within a unit of it.
        Assert.True(Vector3.Distance(target, barracks.objectRallypoint.transform.position) < 0.1f);
        Assert.False(barracks.objectRallyFlag.activeSelf);

        PlayerHost.Seconds(3f);
        BarracksUnitManager units = barracks.barracksUnitManager;
        Assert.All(new[] { units.objectSoldier1, units.objectSoldier2, units.objectSoldier3 },
            s => Assert.True(Vector3.Distance(s.transform.position, target) < 1f && s.state == UnitState.Idle));
    }

    [Fact]
    public void BouncersThrowAMolotovThatSetsTheirFoeBurning()
    {
        Level(5000);
        // The barracks' branch B unit is a BouncerUnit. Its molotov template flies at speed 10 and
        // carries a flame debuff template.
        var barracks = Placed<Barracks>(Vector3.zero, prefab =>
        {
            var units = prefab.GetComponent<BarracksUnitManager>();
            units.lvl4BUnitPrefab = Soldier<BouncerUnit>();
            var molotov = Prefab("Molotov").AddComponent<BouncerMolotov>();
            molotov.speed = 10;
            molotov.molotovObject = Child(molotov.gameObject, "bottle");
            molotov.explosionVFX = Prefab("Fire");
            molotov.flameDOT = Prefab("Flames");
            molotov.flameDOT.AddComponent<DamageOverTimeDebuff>();
            units.lvl4BUnitPrefab.GetComponent<BouncerUnit>().molotovObject = molotov.gameObject;
        });
        // The skill point is bought after three seconds, and soldier 1 is then a BouncerUnit.
        barracks.TryToUpgradeBasic();
        barracks.TryToUpgradeBasic();
        barracks.TryToUpgradeLvl4(Lvl4Type.B);
        PlayerHost.Seconds(3f);
        barracks.TryToUpgradeSkill(TowerSkillNumber.Skill1);
        Assert.IsType<BouncerUnit>(barracks.barracksUnitManager.objectSoldier1);

        Vector3 rally = barracks.objectRallypoint.transform.position;
        EnemyAI enemy = Enemy(rally + new Vector3(0, 0, 6), rally + new Vector3(0, 0, -20));
        // Within 600 frames the foe walking in carries a MolotovFire debuff.
        Assert.True(PlayerHost.RunUntil(() => enemy.GetComponentInChildren<DamageOverTimeDebuff>() != null, 60 * 10));
        Assert.Equal(Buff.MolotovFire, enemy.GetComponentInChildren<DamageOverTimeDebuff>().buff);
    }
}
