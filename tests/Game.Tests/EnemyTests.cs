/*
 * Builds a small Unity level scene by hand and drives it frame by frame through PlayerHost to
 * check how enemies walk their lanes, fight defenders, buff each other, die into other units and,
 * as bosses, act at waypoints or end the level. Level must run first in each test: it fills the
 * GameGlobals properties, the level session and the template holder, and it resets the shared
 * prefab fields. EnemyPrefab and Soldier read those templates, and Walk and the wave spawner copy
 * the prefabs into the scene. Every prefab is parented under an inactive root, so only the spawned
 * copies run their behaviours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Colorful;
using SplineTool;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class EnemyTests : PlayerTest
{
    /// <summary>
    /// Prefab objects shared by the helpers below, all created again by each Level call. The
    /// healthbar is given to every enemy and soldier, beam is every enemy's default shot, and
    /// bullet is given to the bosses that fire volleys.
    /// </summary>
    static GameObject prefabs, healthbar, beam, bullet;

    #region Level scene
    /// <summary>
    /// Builds an empty named object. Passing false keeps its local position at zero, so a child
    /// sits exactly on its parent. With a null parent it stays at the scene root, which is how Walk
    /// makes free-standing paths.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Looks the property up among public static and instance members and sets it by reflection. A
    /// null target is used for GameGlobals' static properties. A misspelt name makes GetProperty
    /// return null, and the call then throws a NullReferenceException.
    /// </summary>
    static void SetProperty(Type type, object target, string name, object value)
    {
        type.GetProperty(name, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>
    /// Each point becomes one waypoint of the spline, in the given order.
    /// </summary>
    static SplineWindow Path(GameObject parent, params Vector3[] points)
    {
        var path = Child(parent, "Path").AddComponent<SplineWindow>();
        path.spline.waypoints = points.Select(p => new Waypoint { position = p }).ToArray();
        return path;
    }

    // A level scene for enemies, after TowerTests' level: camera, audio, save, templates, profile and session;
    // the waves (else one of 50 not yet called) on two lanes (lane 1 runs from (0,0,0) to (4,0,0), lane 2 from (0,0,10) to (4,0,10)) with
    // warrior and archer prefabs; a running GameController (100 energy, 10 lives) with its texts and end screens.
    protected static GameController Level(params MasterWave[] waves)
    {
        // The root is switched off before anything is added, so the children below it stay
        // inactive in the hierarchy and none of their components start.
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // The camera sits 20 units up and is turned 90 degrees about x, so it looks straight down
        // and the ground's x and z spread over the screen. The healthbar check in the melee test
        // depends on this.
        var cam = new GameObject("Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 20, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        SetProperty(typeof(GameGlobals), null, "MainCamera", cam.AddComponent<Camera>());
        cam.AddComponent<ShakeCamera>();
        var audio = new GameObject("Audio") { tag = "AudioManager" };
        var audioManager = audio.AddComponent<AudioManager>();
        audioManager.myAudio = audio.AddComponent<AudioSource>();
        SetProperty(typeof(GameGlobals), null, "AudioManager", audioManager);
        var save = new GameObject("Save");
        // The save object is made inactive before its component is added, so that component's
        // Awake does not run while the static reference is assigned.
        save.SetActive(false);
        mySave.save = save.AddComponent<mySave>();
        // EnemyPrefab reads this holder's enemy template dictionary, so the holder must exist
        // before any enemy prefab is built.
        new GameObject("Templates").AddComponent<TemplateHolder>();
        // Created without running a constructor. Only the two fields set next are filled; every
        // other field keeps its default.
        var profile = (PlayerProfile)RuntimeHelpers.GetUninitializedObject(typeof(PlayerProfile));
        Set(profile, "uniqueGameData", new PlayerProfileData.UniqueGameData());
        Set(profile, "gameOptions", new PlayerProfileData.GameOptions());
        SetProperty(typeof(GameGlobals), null, "PlayerProfile", profile);
        // The session is also uninitialised. The boss tests later read its wasLastPlayedLevelWon
        // flag.
        SetProperty(typeof(GameGlobals), null, "GameSession", RuntimeHelpers.GetUninitializedObject(typeof(GameSession)));
        healthbar = Child(prefabs, "Healthbar");
        Child(healthbar, "green");
        beam = Child(prefabs, "Beam");
        beam.AddComponent<Beam>();
        bullet = Child(prefabs, "Bullet");
        bullet.AddComponent<bulletShot>();

        var template = ScriptableObject.CreateInstance<WaveTemplate>();
        // With no waves given, the level gets a single master wave of 50 units. In Level(), for
        // example, masterWaves.Count is 1.
        template.masterWaves = waves.Length > 0 ? waves.ToList() : new List<MasterWave> { new MasterWave { subWaves = { new SubWave { number = 50 } } } };
        // A sub-wave's lane numbers are 1-based over this array. A sub-wave with lane = 2 uses the
        // second object, whose path runs along z = 10, as the sub-wave test checks.
        GameObject[] lanes = { new GameObject("Lane1"), new GameObject("Lane2") };
        Path(lanes[0], Vector3.zero, new Vector3(4, 0, 0));
        Path(lanes[1], new Vector3(0, 0, 10), new Vector3(4, 0, 10));
        var settings = Spawn<LevelSettings>("LevelSettings", s =>
        {
            s.waveAsset = new List<WaveTemplate> { template };
            s.lanes = lanes;
            s.levelId = 1;
            // The single difficulty entry's starting credit of 100 is where the controller's
            // opening energy comes from. Its list of allowed towers is empty.
            s.m_difficult = new List<Difficult> { new Difficult { startingCredit = 100, m_towerSettings = new List<TowerAllowedSetting>() } };
        });
        // Building these two prefabs also registers their templates. An archer without a template
        // would fall back to the warrior's template.
        Spawn<Waves>("Waves", w => w.enemyPrefabs = new List<GameObject> {
            EnemyPrefab<EnemyAI>(EnemyType.KreesWarrior).gameObject, EnemyPrefab<EnemyAI>(EnemyType.KreesArcher).gameObject });
        GameController gc = Spawn<GameController>("GameController", c =>
        {
            // Each listed UI text field of the controller gets its own child Text, assigned by
            // name through the base class's Set.
            foreach (string text in new[] { "energyText", "livesText", "waveText", "kills", "enegieLeft", "creditsAccumulated", "totalCredits" })
                Set(c, text, Child(c.gameObject, text).AddComponent<Text>());
            c.reinforcementButton = Child(c.gameObject, "Reinforce").AddComponent<Button>();
            c.speedUpButton = Child(c.gameObject, "SpeedUp").AddComponent<Button>();
            c.menuButton = Child(c.gameObject, "Menu").AddComponent<Button>();
            c.energyTreatPrefab = Child(prefabs, "Treat");
            c.energyTreatPrefab.AddComponent<TreatSymbol>();
            c.m_cameraGlitchEffectMainCamera = cam.AddComponent<Glitch>();
            c.gameWonMenuOne = Child(c.gameObject, "Won");
            c.gameLostMenu = Child(c.gameObject, "Lost");
            // The end screens start hidden. The win and loss tests check that they become active.
            c.gameWonMenuOne.SetActive(false);
            c.gameLostMenu.SetActive(false);
            Set(c.gameObject.AddComponent<WinReward>(), "creditRewardTxt", Child(c.gameObject, "Reward").AddComponent<Text>());
        });
        // The session object is inactive before LevelSession is added, so the component's
        // lifecycle does not run while its properties are injected. It is published to GameGlobals
        // only after the settings and the controller exist.
        var sessionObject = new GameObject("Session");
        sessionObject.SetActive(false);
        var session = sessionObject.AddComponent<LevelSession>();
        SetProperty(typeof(LevelSession), session, "LevelSettings", settings);
        SetProperty(typeof(LevelSession), session, "GameController", gc);
        SetProperty(typeof(LevelSession), session, "GlobalLevelEffects", new GlobalLevelEffects(null));
        GameGlobals.levelSession = session;
        return gc;
    }

    // An enemy prefab (layer 8, tagged "enemy", hit_point, model with its animation events, path follower, a
    // shooting range and muzzle, beams for bullets). Given stats become its type's template; a type without a
    // template fights with the warrior's (80 life, 10 armour, 4-5 damage).
    static T EnemyPrefab<T>(EnemyType type, UnitStats stats = null) where T : EnemyAI
    {
        // Templates are keyed by enemy type and shared by every prefab of that type. Giving stats
        // replaces the type's template with a new one that carries those stats and a 100 energy
        // bounty. Without stats, a type that has no template shares the warrior's template object.
        Dictionary<EnemyType, EnemyTemplate> templates = TemplateHolder.instance.enemyTemplateDict;
        if (stats != null)
        {
            templates[type] = ScriptableObject.CreateInstance<EnemyTemplate>();
            templates[type].stats = stats;
            templates[type].energyBountyWorth = 100;
        }
        else if (!templates.ContainsKey(type))
            templates[type] = templates[EnemyType.KreesWarrior];
        // The enemy takes the type's name and is placed under the inactive prefab root, so only
        // the copies spawned from it act.
        GameObject go = Child(prefabs, type.ToString());
        go.tag = "enemy";
        go.layer = 8;
        go.AddComponent<SphereCollider>();
        GameObject model = Child(go, "model");
        model.AddComponent<Animator>();
        model.AddComponent<AnimationEvents>();
        Child(go, "hit_point");
        go.AddComponent<FollowSpline>();
        go.AddComponent<EnemyMove>().modelObject = model;
        GameObject range = Child(go, "Range");
        // The range collider is a trigger only when the template's stats are ranged. Its radius is
        // always 2, and its UnitRange is always marked Ranged for the enemy side.
        range.AddComponent<SphereCollider>().isTrigger = templates[type].stats.isRanged;
        range.GetComponent<SphereCollider>().radius = 2;
        var unitRange = range.AddComponent<UnitRange>();
        unitRange.type = RangeType.Ranged;
        unitRange.alliance = Alliance.Enemy;
        T ai = go.AddComponent<T>();
        ai.type = type;
        ai.modelObject = model;
        ai.healthbarPrefab = healthbar;
        ai.shootingRangeObject = range;
        // The muzzle is an empty child at the enemy's own origin, so shots start from the enemy's
        // position.
        ai.bulletSpawnPoint = Child(go, "muzzle");
        ai.bulletObject = beam;
        return ai;
    }

    // Boss stats: 2000 life, 10 damage, fast shots.
    static UnitStats Boss() => new UnitStats { maxHealth = 2000, moveSpeed = 2, projectileSpeed = 20, alliance = Alliance.Enemy,
        damage = new Damage { damageLow = 10, damageHigh = 11, alliance = Alliance.Enemy } };

    // An enemy spawned at the first point, walking the path of the others.
    static T Walk<T>(T prefab, params Vector3[] path) where T : EnemyAI
    {
        // The pool places the copy at the first point. Only with two or more points does it get a
        // new root spline through all of them, the first included. For example, Walk(p, (0,0,5),
        // (0,0,-20)) starts at z = 5 and heads toward z = -20. A single point leaves the copy with
        // whatever path its prefab had.
        T enemy = PoolingManager.spawn(prefab.gameObject, path[0], Quaternion.identity).GetComponent<T>();
        if (path.Length > 1) enemy.GetComponent<FollowSpline>().SetSpline(Path(null, path));
        return enemy;
    }

    // A level-3 barracks soldier (90 life, 20% armour) holding the point, with its melee range.
    static BarrackUnit Soldier(Vector3 at)
    {
        // The rally point carries a melee and a ranged trigger range, each 2.5 wide, for the
        // defender side. SetReady ties the soldier to this point.
        var rally = new GameObject("Rally");
        rally.transform.position = at;
        foreach (RangeType type in new[] { RangeType.Melee, RangeType.Ranged })
        {
            GameObject range = Child(rally, type.ToString());
            range.AddComponent<SphereCollider>().isTrigger = true;
            range.GetComponent<SphereCollider>().radius = 2.5f;
            var unitRange = range.AddComponent<UnitRange>();
            unitRange.type = type;
            unitRange.alliance = Alliance.Defender;
        }
        // unitLevels[2] is the third entry of the loaded barrack template. The damage figures in
        // the tests assume its 90 life and 20% armour.
        UnitStats stats = Resources.Load<BarrackUnitTemplate>("Templates/Units/template_barrack_unit").unitLevels[2];
        return Spawn<BarrackUnit>("Soldier", s =>
        {
            s.tag = "defender";
            // Soldiers use layer 10 and the tag defender, while enemies use layer 8 and the tag
            // enemy.
            s.gameObject.layer = 10;
            s.transform.position = at;
            s.gameObject.AddComponent<SphereCollider>();
            s.modelObject = Child(s.gameObject, "model");
            s.modelObject.AddComponent<Animator>();
            s.Stats = s.BarrackSoldierStats = stats;
            s.healthbarPrefab = healthbar;
            s.SetReady(rally, null);
        });
    }
    #endregion

    /// <summary>
    /// Two master waves: first two warriors spawned 1 s apart, then one warrior. A stuck check at
    /// the lane start removes any enemy that stays longer than 3 s.
    /// </summary>
    [Fact]
    public void WavesSendEnemiesDownTheirLaneWhereEachCostsALifeAndKillsPayTheBounty()
    {
        GameController gc = Level(new MasterWave { subWaves = { new SubWave { type = EnemyType.KreesWarrior, number = 2, unitTimer = 1 } } },
            new MasterWave { subWaves = { new SubWave { type = EnemyType.KreesWarrior, number = 1 } } });
        Spawn<EnemyStuckCheck>("LaneStart", s => { s.gameObject.AddComponent<SphereCollider>().isTrigger = true; Set(s, "maxStayTime", 3f); });
        // One frame passes before the wave text is read, so the controller has shown 0 of 2.
        PlayerHost.Frame();
        Assert.Equal("0 / 2", gc.waveText.text);

        Waves.instance.StartNextWaveButton();
        PlayerHost.Frames(2);
        Assert.Equal("1 / 2", gc.waveText.text);
        EnemyAI first = Waves.instance.currentAliveEnemies.Single();
        PlayerHost.Seconds(1f);
        EnemyAI second = Waves.instance.currentAliveEnemies.Single(e => e != first);
        // The second warrior spawned 1 s after the first. A gap of 1.1 to 1.3 units means both
        // walked at about 1.2 units a second.
        Assert.InRange(first.transform.position.x - second.transform.position.x, 1.1f, 1.3f);

        first.TakeHitAndCheckIfKilled(1000);
        PlayerHost.Frame();
        // Killing the first warrior raises energy from 100 to 110 and leaves the lives at 10.
        Assert.Equal(("110", 1, "10"), (gc.energyText.text, gc.killCount, gc.livesText.text));
        Assert.True(PlayerHost.RunUntil(() => !second.gameObject.activeSelf, 60 * 5));
        // The second warrior leaks off the lane end. It costs one life and still counts toward the
        // kill count, which becomes 2.
        Assert.Equal(("9", 2), (gc.livesText.text, gc.killCount));
        Assert.Equal("2 / 2", gc.waveText.text); // wave 1 is over: the next comes at once

        PlayerHost.Frame();
        EnemyAI third = Waves.instance.currentAliveEnemies.Single();
        // A 60 s stun keeps the third warrior inside the stuck check's trigger. Past its 3 s
        // limit, the warrior is destroyed, and Unity's overloaded == then reports the reference as
        // null.
        third.Stun(60f);
        PlayerHost.Seconds(3.2f);
        Assert.True(third == null, "an enemy stuck at the lane start is removed");
    }

    /// <summary>
    /// Three soldiers stand 30 apart along x. A warrior, an archer and an Angelus, which uses the
    /// archer's stats and has two beam sources, walk down z toward them. Each must stop to fight,
    /// hit only its own soldier, and stand still while the beams fade.
    /// </summary>
    [Fact]
    public void EnemiesHitDefendersInMeleeAndAtRangeThroughTheirArmour()
    {
        Level();
        BarrackUnit guard = Soldier(Vector3.zero), sentry = Soldier(new Vector3(30, 0, 0)), target = Soldier(new Vector3(60, 0, 0));
        EnemyAI warrior = Walk(EnemyPrefab<EnemyAI>(EnemyType.KreesWarrior), new Vector3(0, 0, 5), new Vector3(0, 0, -20));
        EnemyAI archer = Walk(EnemyPrefab<EnemyAI>(EnemyType.KreesArcher), new Vector3(30, 0, 12), new Vector3(30, 0, -20));
        Angelus_AI angelus = EnemyPrefab<Angelus_AI>(EnemyType.ElysianAngelus, TemplateHolder.instance.enemyTemplateDict[EnemyType.KreesArcher].stats);
        Set(angelus, "BeamSources", new[] { Child(angelus.gameObject, "eye1"), Child(angelus.gameObject, "eye2") });
        angelus = Walk(angelus, new Vector3(60, 0, 12), new Vector3(60, 0, -20));
        var bar = Spawn<UnitHealthbar>("Bar");
        bar.SetReady(warrior.gameObject);

        EnemyAI[] enemies = { warrior, archer, angelus };
        Assert.True(PlayerHost.RunUntil(() => warrior.state == UnitState.EngagedInMelee && archer.state == UnitState.Shooting && angelus.state == UnitState.Shooting, 60 * 10));
        // With the camera looking straight down, the bar is drawn 3 units below the warrior in
        // world z.
        Assert.Equal(GameGlobals.MainCamera.WorldToScreenPoint(warrior.transform.position - new Vector3(0, 0, 3)), bar.transform.position);
        float[] standing = enemies.Select(e => e.transform.position.z).ToArray();
        Assert.All(new[] { guard, sentry, target }, s => Assert.Equal(90, s.life));
        // Calling the hit-frame event directly makes all three attack in the same frame, whatever
        // their attack timers.
        foreach (EnemyAI enemy in enemies)
            enemy.modelObject.GetComponent<AnimationEvents>().DoesDamage(); // the attack animations' hit frame
        PlayerHost.Frame();
        Assert.Equal(3, Object.FindObjectsOfType<Beam>().Length);
        Assert.InRange(guard.life, 90 - 4, 90 - 3); // 4-5 damage less 20% armour
        Assert.InRange(sentry.life, 90 - 3, 90 - 2); // 3-4 damage less armour
        Assert.InRange(target.life, 90 - 3, 90 - 2); // only Angelus' first beam carries damage
        PlayerHost.Seconds(0.5f);
        // Half a second after attacking, every enemy is still at the z where it stood to fight,
        // and the beams have disappeared.
        Assert.Equal(standing, enemies.Select(e => e.transform.position.z));
        Assert.Empty(Object.FindObjectsOfType<Beam>());
    }

    // A support enemy of the type standing at x whose cast spawns the given effect, and a warrior beside it.
    static EnemyAI Supported(EnemyType type, float x, Action<GameObject> effect)
    {
        // The caster uses its type's template, or the warrior's if there is none. Its buff effect
        // prefab sits under the inactive root. The caster stands still at x, and the warrior it
        // returns stands 1 unit further along x.
        EnemyAI caster = EnemyPrefab<EnemyAI>(type);
        caster.BuffVFX = Child(prefabs, type + "Effect");
        effect(caster.BuffVFX);
        Walk(caster, new Vector3(x, 0, 0));
        return Walk(EnemyPrefab<EnemyAI>(EnemyType.KreesWarrior), new Vector3(x + 1, 0, 0));
    }

    static void ShieldEffect(GameObject effect)
    {
        // The shield effect carries three sized children, looked up by these names.
        var shield = effect.AddComponent<Shield_Buff>();
        foreach (string size in new[] { "SmallShield", "MediumShield", "LargeShield" })
            Set(shield, size, Child(effect, size));
    }

    /// <summary>
    /// Three casters stand 20 apart, each next to a warrior: a priest heals, a shaman hastes by 50%
    /// for walking and 20% for attacking, and a shield relay gives a shield.
    /// </summary>
    [Fact]
    public void PriestsHealShamansHasteAndShieldRelaysShieldTheirNeighbours()
    {
        // The scene's ground asks for its layer before anything asks for the enemies'.
        new GameObject("Ground") { layer = LayerMask.NameToLayer("ground") }.AddComponent<BoxCollider>().size = new Vector3(60, 0.1f, 60);
        Level();
        EnemyAI healed = Supported(EnemyType.KreesPriest, 0, e => e.AddComponent<AOEBuff_Priest>());
        EnemyAI hasted = Supported(EnemyType.KreesShaman, 20, e =>
        {
            var haste = e.AddComponent<AOEBuff_Shaman>();
            haste.attackSpeedUpgrade = 20;
            haste.WalkingSpeedUpgrade = 50;
        });
        EnemyAI shielded = Supported(EnemyType.ElysianShieldRelay, 40, ShieldEffect);
        PlayerHost.Frames(2);
        // 80 life less 50 leaves the healed warrior at 30.
        healed.TakeHitAndCheckIfKilled(50);
        PlayerHost.Seconds(8.8f);
        // Just before the 9 s mark, there is no healing and the walking speed is still the base
        // 1.2.
        Assert.Equal((30, 1.2f), (healed.life, hasted.EffectiveSpeed)); // the first casts come 9 s after spawning

        PlayerHost.Seconds(1.2f);
        Assert.NotNull(healed.GetComponentInChildren<AOEBuff_Priest>());
        Assert.InRange(healed.life, 30 + 20, 30 + 40); // 30 a second
        // Walking at 1.8 is 1.2 raised by 50%.
        Assert.Equal((1.8, 0.96), (Math.Round(hasted.EffectiveSpeed, 3), Math.Round(hasted.effectiveAttackFrequency, 3)));
        Assert.True(shielded.GetComponentInChildren<Shield_Buff>().transform.Find("MediumShield").gameObject.activeSelf);
        shielded.TakeHitAndCheckIfKilled(60);
        // Life stays at 80 because the shield takes all 60. The next 60 finds 40 of the shield
        // left, so 20 reaches the warrior.
        Assert.Equal(80, shielded.life);
        shielded.TakeHitAndCheckIfKilled(60);
        Assert.Equal(80 - 20, shielded.life); // the shield held 100
        PlayerHost.Seconds(3f);
        // Three more seconds of healing bring the warrior back to its 80 maximum, not beyond it.
        Assert.Equal(80, healed.life);
    }

    /// <summary>
    /// A queen whose death releases a swarm of three bugs, and a big fleye whose poison cloud
    /// appears after a delay. Each is set up next to a soldier standing 0.8 units from where it
    /// acts.
    /// </summary>
    [Fact]
    public void ABiterQueenDiesIntoASwarmThatBitesDefendersAndABigFleyeLeavesAPoisonCloud()
    {
        Level();
        BiterQueen_AI queen = EnemyPrefab<BiterQueen_AI>(EnemyType.ThorkBiterBig);
        GameObject swarm = Child(prefabs, "Swarm");
        swarm.AddComponent<SphereCollider>().isTrigger = true;
        swarm.AddComponent<FollowSpline>();
        var biters = swarm.AddComponent<BiterSwarm_AI>();
        Set(biters, "speed", 4f);
        biters.modelObject = Child(swarm, "model");
        biters.bugs = Enumerable.Range(0, 3).Select(i => Child(swarm, "bug" + i)).ToList();
        biters.bugs.ForEach(bug => bug.AddComponent<Animator>());
        Set(queen, "Swarm", swarm);
        BigFleye_AI fleye = EnemyPrefab<BigFleye_AI>(EnemyType.FleyesBig);
        GameObject cloud = Child(prefabs, "Cloud");
        var zone = Child(cloud, "zone").AddComponent<SphereCollider>();
        zone.radius = 2;
        Set(cloud.AddComponent<PoisonCloud_AOE>(), "AOEZone", zone);
        // The cloud comes 0.5 s after each 1 s cooldown, deals 10 a second, and reaches 2 units,
        // which covers the soldier 0.8 away.
        foreach ((string field, object value) in new (string, object)[] { ("cooldown", 1f), ("timebeforefart", 0.5f), ("PoisonCloud", cloud), ("DamagePerSecond", 10) })
            Set(fleye, field, value);
        BarrackUnit bitten = Soldier(new Vector3(0.8f, 0, 0)), poisoned = Soldier(new Vector3(20, 0, 0.8f));
        fleye = Walk(fleye, new Vector3(20, 0, 0));
        PlayerHost.Seconds(1.4f);
        // At 1.4 s no cloud exists yet. It appears shortly after.
        Assert.Null(Object.FindObjectOfType<PoisonCloud_AOE>());
        Assert.True(PlayerHost.RunUntil(() => Object.FindObjectOfType<PoisonCloud_AOE>() != null, 30));
        Assert.Equal(90, poisoned.life);
        PlayerHost.Seconds(1.05f);
        // The soldier loses exactly 10 in a little over a second, so its 20% armour takes nothing
        // off.
        Assert.Equal(90 - 10, poisoned.life); // void damage: armour does not help

        queen = Walk(queen, new Vector3(0, 0, 10), new Vector3(0, 0, -20));
        PlayerHost.Frames(2);
        Vector3 fell = queen.transform.position;
        // The queen dies after two frames on its path, and the swarm must appear exactly where it
        // fell.
        queen.TakeHitAndCheckIfKilled(1000);
        BiterSwarm_AI released = Object.FindObjectOfType<BiterSwarm_AI>();
        Assert.Equal(fell, released.transform.position);
        Assert.True(PlayerHost.RunUntil(() => released.bugs.Count == 0, 60 * 5));
        // Each bug bites once before leaving the list: 20 less 20% is 16, and three bites make 48.
        Assert.Equal(90 - 3 * 16, bitten.life); // three bugs, 20 damage each less armour
    }

    /// <summary>
    /// A spider bot with 30 area damage over a radius of 2 walks onto a soldier and explodes. A
    /// hunter starts 4.6 units from a soldier and stays cloaked, slow and faded until it comes
    /// close enough.
    /// </summary>
    [Fact]
    public void ASpiderBotBlowsItselfUpOnItsFoeAndAHunterStaysCloakedAndSlowUntilDefendersAreNear()
    {
        GameController gc = Level();
        var blast = new UnitStats { maxHealth = 30, moveSpeed = 2, alliance = Alliance.Enemy,
            damage = new Damage { damageAOELow = 30, damageAOEHigh = 31, AOERadius = 2, alliance = Alliance.Enemy } };
        SpiderBot_AI spider = EnemyPrefab<SpiderBot_AI>(EnemyType.ElysianSpiderBot, blast);
        Set(spider, "ExplosionEffect", Child(prefabs, "Explosion"));
        KreesHunter_AI hunter = EnemyPrefab<KreesHunter_AI>(EnemyType.KreesHunter);
        Set(hunter, "Meshes", new Renderer[] { Child(hunter.gameObject, "mesh").AddComponent<MeshRenderer>() });
        BarrackUnit guard = Soldier(Vector3.zero);
        Soldier(new Vector3(40, 0, 0)); // in the hunter's way
        spider = Walk(spider, new Vector3(0, 0, 6), new Vector3(0, 0, -20));
        hunter = Walk(hunter, new Vector3(40, 0, 4.6f), new Vector3(40, 0, -20));
        PlayerHost.Frames(2);
        Material skin = hunter.GetComponentInChildren<MeshRenderer>().material;
        // While cloaked, the hunter walks at 0.36, which is 30% of the base 1.2, and its
        // material's _Level is 1.2.
        Assert.Equal((true, 0.36, 1.2f), (hunter.IsStealthed, Math.Round(hunter.EffectiveSpeed, 3), skin.GetFloat("_Level")));

        Assert.True(PlayerHost.RunUntil(() => !spider.gameObject.activeSelf, 60 * 5));
        // 30 area damage less 20% armour is 24. Exactly one explosion effect is made.
        Assert.Equal(90 - 24, guard.life); // 30 splash damage less 20% armour
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Explosion");
        Assert.Equal((100, 1), (gc.energy, gc.killCount)); // no bounty, but one enemy fewer to beat

        Assert.True(PlayerHost.RunUntil(() => !hunter.IsStealthed, 60 * 6));
        // Once uncloaked, the hunter walks at the full 1.2 and _Level drops to -0.1.
        Assert.Equal((1.2, -0.1f), (Math.Round(hunter.EffectiveSpeed, 3), skin.GetFloat("_Level")));
    }

    /// <summary>
    /// Numbers the actions from 1 in the order given. Actions(One, Two) puts One at point 1 and Two
    /// at point 2.
    /// </summary>
    static List<BossSpecialPoint> Actions(params BossAction[] actions) =>
        actions.Select((action, i) => new BossSpecialPoint { pointNr = i + 1, action = action }).ToList();

    /// <summary>
    /// The warlord boss walks through points (2,0,0) and (4,0,0), warcries at the first and stomps
    /// at the second. A soldier stands 8 units from the stomp, and a lone warrior far away receives
    /// the warcry buff.
    /// </summary>
    [Fact]
    public void KressBossWarcriesAndStompsAtItsWaypointsAndItsDeathWinsTheLevel()
    {
        GameController gc = Level();
        KressBoss prefab = EnemyPrefab<KressBoss>(EnemyType.KreesBossWarlord, Boss());
        prefab.stunDuration = 2;
        prefab.specialActionPoints = Actions(BossAction.One, BossAction.Two);
        prefab.Dust = Child(prefab.gameObject, "Dust");
        prefab.Dust.SetActive(false);
        GameObject warcry = Child(prefabs, "Warcry");
        warcry.AddComponent<AOEBuff_Warlord>().WalkingSpeedUpgrade = 50;
        Set(prefab, "WarcryBuff", warcry);
        var model = prefab.modelObject.AddComponent<KressBossModel>();
        model.kressBoss = prefab;
        model.warcryVFX = new List<GameObject> { Child(prefabs, "WarcryVfx") };
        model.warcryVFX[0].AddComponent<ParticleSystem>();
        EnemyAI follower = Walk(EnemyPrefab<EnemyAI>(EnemyType.KreesWarrior), new Vector3(0, 0, -30));
        BarrackUnit soldier = Soldier(new Vector3(4, 0, 8));
        KressBoss boss = Walk(prefab, Vector3.zero, new Vector3(2, 0, 0), new Vector3(4, 0, 0), new Vector3(30, 0, 0));

        // The warcry's 50% lifts the distant warrior from 1.2 to 1.8, although it stands 30 units
        // from the boss.
        Assert.True(PlayerHost.RunUntil(() => follower.EffectiveSpeed > 1.2f, 90));
        Assert.Equal(1.8, Math.Round(follower.EffectiveSpeed, 3)); // every other enemy is spurred on
        Vector3 standing = boss.transform.position;
        boss.modelObject.GetComponent<KressBossModel>().WarcryVFX(); // the warcry animation's event
        Assert.True(Object.FindObjectsOfType<ParticleSystem>().Single().isPlaying);
        PlayerHost.Seconds(1.5f);
        Assert.Equal(standing, boss.transform.position); // it holds while it roars
        Assert.True(PlayerHost.RunUntil(() => soldier.life < 90, 60 * 3));
        Assert.Equal((90 - 8, true), (soldier.life, boss.Dust.activeSelf)); // stomped from 8 away: 10 less armour

        var stomp = ScriptableObject.CreateInstance<KressBossStomp>();
        stomp.stompVFX = Child(prefabs, "StompVfx");
        stomp.stompVFX.AddComponent<ParticleSystem>();
        // Leaving the stomp animation state spawns its effect, so two particle systems play. The
        // stomp effect is pooled away again within 2.1 s.
        stomp.OnStateExit(boss.modelObject.GetComponent<Animator>(), default, 0);
        Assert.Equal(2, Object.FindObjectsOfType<ParticleSystem>().Count(p => p.isPlaying));
        PlayerHost.Seconds(2.1f);
        Assert.Single(Object.FindObjectsOfType<ParticleSystem>()); // the stomp's effect went back to the pool

        // Death alone does not win the level. The win, the won screen and the session flag all
        // follow about 2 s later.
        boss.TakeHitAndCheckIfKilled(100000);
        Assert.False(gc.won);
        PlayerHost.Seconds(2.1f);
        Assert.True(gc.won && gc.gameWonMenuOne.activeSelf && GameGlobals.GameSession.wasLastPlayedLevelWon);
    }

    /// <summary>
    /// A spider boss hidden in the scrap heap crawls out and fires two shots 0.5 s apart at the
    /// soldier near its waypoint, standing still for 2 s. Its death wins the level.
    /// </summary>
    [Fact]
    public void SpiderBossCrawlsOutFiresAVolleyAtItsWaypointAndItsDeathWinsTheLevel()
    {
        GameController gc = Level();
        var scrap = new GameObject("Scrap") { tag = "Scrap" };
        EnemyBossSpider prefab = EnemyPrefab<EnemyBossSpider>(EnemyType.ThorkBossWalker, Boss());
        prefab.bulletObject = bullet;
        prefab.Dust = Child(prefab.gameObject, "Dust");
        prefab.Dust.SetActive(false);
        (prefab.numberOfShots, prefab.timeBetweenShots, prefab.longShotActionDuration) = (2, 0.5f, 2f);
        prefab.specialActionPoints = Actions(BossAction.Two);
        prefab.modelObject.AddComponent<EnemyBossSpiderAnimationController>().spider = prefab;
        BarrackUnit soldier = Soldier(new Vector3(5, 0, 8));
        EnemyBossSpider spider = Walk(prefab, Vector3.zero, new Vector3(5, 0, 0), new Vector3(30, 0, 0));
        PlayerHost.Frame();
        // The scrap object is switched off on the first frame.
        Assert.False(scrap.activeSelf); // it crawls out of the scrap heap
        PlayerHost.Seconds(1.7f);
        Assert.True(spider.Dust.activeSelf);
        Assert.True(PlayerHost.RunUntil(() => soldier.life < 90, 60 * 2));
        Vector3 standing = spider.transform.position;
        PlayerHost.Seconds(1f);
        // Both shots land within a second while the spider stays on the same spot: 10 less 20% is
        // 8 each.
        Assert.Equal((90 - 2 * 8, standing), (soldier.life, spider.transform.position)); // two shots of 10 less armour, fired standing
        PlayerHost.Seconds(2f);
        Assert.NotEqual(standing, spider.transform.position);

        var stunAnimation = ScriptableObject.CreateInstance<BossSpiderSpecialAttackAnim>();
        stunAnimation.dustVFX = Child(prefabs, "DustVfx");
        stunAnimation.dustVFX.AddComponent<ParticleSystem>();
        // Leaving the special attack state plays the dust effect.
        stunAnimation.OnStateExit(spider.modelObject.GetComponent<Animator>(), default, 0);
        Assert.True(Object.FindObjectOfType<ParticleSystem>().isPlaying);

        var orb = new GameObject("Orb");
        var keeper = Spawn<AlariAttacking>("Keeper", k => Set(k, "m_Orb", orb));
        // Switching the orb off twice leaves it off, and OrbOn turns it back on.
        keeper.OrbOff();
        keeper.OrbOff();
        Assert.False(orb.activeSelf);
        keeper.OrbOn();
        Assert.True(orb.activeSelf);

        spider.TakeHitAndCheckIfKilled(100000);
        PlayerHost.Seconds(2.1f);
        Assert.True(gc.won);
    }

    /// <summary>
    /// The level has one wave of two warriors spawned 100 s apart. Calling it makes it the last
    /// wave, which sends the Askarian boss away through its portal. The test then checks portal
    /// path removal, the copy's light volley, and a second copy leaking.
    /// </summary>
    [Fact]
    public void AskarianTorrentsDefendersTeleportsAwayAtTheLastWaveAndLeakingTakesEveryLife()
    {
        GameController gc = Level(new MasterWave { subWaves = { new SubWave { type = EnemyType.KreesWarrior, number = 2, unitTimer = 100 } } });
        AskarianBoss prefab = EnemyPrefab<AskarianBoss>(EnemyType.BossAskarian, Boss());
        prefab.tag = "askarian_original";
        prefab.bulletObject = bullet;
        prefab.numberOfShots = 2;
        prefab.volleyDamage = new Damage { damageLow = 10, damageHigh = 11 };
        prefab.specialActionPoints = Actions(BossAction.One);
        prefab.gameObject.AddComponent<AskarianWave>();
        prefab.AskarianMesh = Child(prefab.gameObject, "mesh").transform;
        prefab.AskarianMesh.gameObject.AddComponent<AskarianDissolve>().skinny = prefab.AskarianMesh.gameObject.AddComponent<SkinnedMeshRenderer>();
        GameObject portal = prefab.StaticPortal = new GameObject("Portal");
        BarrackUnit soldier = Soldier(new Vector3(4, 0, 8));
        AskarianBoss askarian = Walk(prefab, Vector3.zero, new Vector3(1, 0, 0), new Vector3(30, 0, 0));
        // The volley of two shots at the defender 8 units from its waypoint costs 16.
        Assert.True(PlayerHost.RunUntil(() => soldier.life == 90 - 2 * 8, 60 * 3)); // two shots at the nearest defender

        Waves.instance.StartNextWaveButton(); // the last wave
        PlayerHost.Seconds(1.1f);
        var dissolve = askarian.AskarianMesh.GetComponent<AskarianDissolve>();
        Assert.True(dissolve.IsDissolving && portal.activeSelf);
        PlayerHost.Seconds(1f);
        Assert.False(portal.activeSelf);
        // The dissolve starts at 0.1 and gains 0.6 a second, so after about a second it is between
        // 0.6 and 0.8. The material's _Level follows it exactly.
        Assert.InRange(dissolve.disolve, 0.6f, 0.8f); // 0.6 a second from 0.1
        Assert.Equal(dissolve.disolve, dissolve.skinny.material.GetFloat("_Level"));
        PlayerHost.Seconds(2f);
        Assert.False(askarian.gameObject.activeSelf);

        EnemyAI walker = Walk(EnemyPrefab<EnemyAI>(EnemyType.KreesWarrior), new Vector3(0, 0, 20), new Vector3(10, 0, 20));
        var portals = new GameObject("Portals").AddComponent<DestroySplines>();
        // Part 1 is the walker's own spline. After DestroyPortalOne, parts 0 to 3 (Portal1 and SP1
        // to SP3) are destroyed and parts 4 to 7 remain.
        GameObject[] parts = Enumerable.Range(0, 8).Select(i => new GameObject("Part" + i)).ToArray();
        (portals.Portal1, portals.SP2, portals.SP3, portals.Portal2, portals.SP4, portals.SP5, portals.SP6) = (parts[0], parts[2], parts[3], parts[4], parts[5], parts[6], parts[7]);
        portals.SP1 = parts[1] = walker.GetComponent<FollowSpline>().splineWindow.gameObject;
        portals.DestroyPortalOne();
        PlayerHost.Frame();
        Assert.Equal(new[] { true, true, true, true, false, false, false, false }, parts.Select(p => p == null));
        float x = walker.transform.position.x;
        PlayerHost.Seconds(0.5f);
        // The walker keeps moving along x after its spline object is destroyed.
        Assert.True(walker.transform.position.x > x, "an enemy on a removed path walks on");

        AskarianCopy copy = EnemyPrefab<AskarianCopy>(EnemyType.BossAskarianCopy, Boss());
        copy.bulletObject = bullet;
        copy.lightVolleyDamage = new Damage { damageLow = 5, damageHigh = 6 };
        BarrackUnit guard = Soldier(new Vector3(20, 0, 3));
        Walk(copy, new Vector3(20, 0, 0));
        // No shot lands in the first 4.9 s. After that, one shot a second at 5 less 20% costs 4
        // each, 8 in two seconds.
        PlayerHost.Seconds(4.9f);
        Assert.Equal(90, guard.life);
        PlayerHost.Seconds(2f);
        Assert.Equal(90 - 2 * 4, guard.life); // a shot a second, 5 less armour

        // The second copy walks off its short path at z = -5, which ends the game with no lives
        // left and shows the loss screen.
        Walk(EnemyPrefab<AskarianBoss>(EnemyType.BossAskarianCopyTwo, Boss()), new Vector3(0, 0, -5), new Vector3(1, 0, -5));
        Assert.True(PlayerHost.RunUntil(() => gc.gameOver, 60 * 2));
        Assert.Equal(("0", true), (gc.livesText.text, gc.gameLostMenu.activeSelf));
    }

    /// <summary>
    /// The first wave holds three warriors 1 s apart and, after a 2 s timer, one archer on lane 2.
    /// The next-wave button fills over 2 s, and calling early pays for the unfilled time.
    /// </summary>
    [Fact]
    public void SubWavesSpawnOnTheirTimersAndLanesAndCallingAWaveEarlyPaysForTheTimeLeft()
    {
        GameController gc = Level(new MasterWave { subWaves = {
                new SubWave { type = EnemyType.KreesWarrior, number = 3, unitTimer = 1 },
                new SubWave { type = EnemyType.KreesArcher, timer = 2, number = 1, lane = 2 } } },
            new MasterWave { subWaves = { new SubWave { type = EnemyType.KreesWarrior, number = 2 } } });
        gc.nextWaveButtonTime = 2;
        var next = Spawn<WaveCircleLoader>("NextWave", b => b.gameObject.AddComponent<Button>());
        PlayerHost.Frame();
        // Six enemies in all (3 + 1 + 2). None is owed before a wave starts.
        Assert.Equal((6, 0, true), (Waves.instance.GetTotalNumberOfEnemies(), Waves.instance.GetEnemiesToWinWave(), next.gameObject.activeSelf));
        PlayerHost.Seconds(1f); // half its 2 s
        next.GetComponent<Button>().OnPointerClick(null);
        Assert.Equal(("1 / 2", "110", false), (gc.waveText.text, gc.energyText.text, next.gameObject.activeSelf)); // half of 20
        // The called wave now needs its four enemies beaten.
        Assert.Equal(4, Waves.instance.GetEnemiesToWinWave());

        (int, int) OnTheirLanes() => (Waves.instance.currentAliveEnemies.Count(e => e.type == EnemyType.KreesWarrior && e.transform.position.z == 0),
            Waves.instance.currentAliveEnemies.Count(e => e.type == EnemyType.KreesArcher && e.transform.position.z == 10));
        // Warriors must spawn on the lane at z = 0 and archers on the lane at z = 10. At 0.5 s one
        // warrior is out, and at 1.5 s two are out.
        PlayerHost.Seconds(0.5f);
        Assert.Equal((1, 0), OnTheirLanes());
        PlayerHost.Seconds(1f);
        Assert.Equal((2, 0), OnTheirLanes());
        Assert.True(PlayerHost.RunUntil(() => next.gameObject.activeSelf, 60)); // all spawned: the button fills toward the next wave
        PlayerHost.Frame();
        Assert.Equal((3, 1), OnTheirLanes());
        // The refilled button takes its full 2 s before the second wave starts by itself. That
        // start pays nothing, so energy stays at 110.
        PlayerHost.Seconds(1.9f);
        Assert.Equal("1 / 2", gc.waveText.text);
        PlayerHost.Seconds(0.2f);
        Assert.Equal(("2 / 2", "110"), (gc.waveText.text, gc.energyText.text)); // full: it comes by itself, unpaid
        Waves.instance.StartNextWaveButton();
        // Asking for a wave when none is left keeps the wave number at 2.
        Assert.Equal(2, Waves.instance.currentWaveNumber); // no waves left
    }

    /// <summary>
    /// Two copies of one shaman prefab stand 1 unit on either side of a warrior. Both reach it, but
    /// only one haste buff may stay.
    /// </summary>
    [Fact]
    public void TwoShamansHasteANeighbourOnceAndTheHasteLiftsWhenItLeavesTheirReach()
    {
        Level();
        EnemyAI shaman = EnemyPrefab<EnemyAI>(EnemyType.KreesShaman);
        shaman.BuffVFX = Child(prefabs, "Haste");
        shaman.BuffVFX.AddComponent<AOEBuff_Shaman>().WalkingSpeedUpgrade = 50;
        Walk(shaman, new Vector3(-1, 0, 0));
        Walk(shaman, new Vector3(1, 0, 0));
        EnemyAI hasted = Walk(EnemyPrefab<EnemyAI>(EnemyType.KreesWarrior), Vector3.zero);
        PlayerHost.Seconds(9.5f);
        Assert.Single(hasted.GetComponentsInChildren<AOEBuff_Shaman>());
        Assert.Equal(1.8, Math.Round(hasted.EffectiveSpeed, 3)); // +50%, not +100%

        // Moving the warrior 5 units away in z takes it out of both shamans' reach, and its buff
        // and extra speed are gone within two frames.
        hasted.transform.position = new Vector3(0, 0, 5);
        PlayerHost.Frames(2);
        Assert.Empty(hasted.GetComponentsInChildren<AOEBuff_Shaman>());
        Assert.Equal(1.2, Math.Round(hasted.EffectiveSpeed, 3));
    }

    /// <summary>
    /// Stomp bookkeeping and stun replacement on one walking warrior, then a shield that runs out
    /// and is later renewed on another.
    /// </summary>
    [Fact]
    public void AShieldSoaksBlowsUntilSpentAndStunsAndStompsHoldAnEnemyOnce()
    {
        Level();
        EnemyAI shielded = Supported(EnemyType.ElysianShieldRelay, 0, ShieldEffect);
        EnemyAI walker = Walk(EnemyPrefab<EnemyAI>(EnemyType.KreesWarrior), new Vector3(10, 0, 0), new Vector3(40, 0, 0));
        PlayerHost.Frames(2);
        // The first ask records the stomp and returns true. A second ask while it runs returns
        // false.
        Assert.True(walker.buffManager.CheckIfAlreadyAppliedAndAdd(Buff.Stomp)); // as Ragnar's stomp asks before it lands
        Assert.False(walker.buffManager.CheckIfAlreadyAppliedAndAdd(Buff.Stomp));
        new GameObject("Stomp").AddComponent<BuffStomp>().SetReady(walker, 1f);
        float x = walker.transform.position.x;
        PlayerHost.Seconds(0.5f);
        // The new 1.5 s stun starts at 0.5 s and replaces the 1 s stomp, so the warrior is held
        // until about 2 s. It has not moved at 1.7 s and is moving by 2.2 s.
        walker.Stun(1.5f); // a later stun replaces the running one
        PlayerHost.Seconds(1.2f);
        Assert.Equal(x, walker.transform.position.x);
        Assert.True(walker.buffManager.CheckIfAlreadyAppliedAndAdd(Buff.Stomp)); // the stomp wore off
        PlayerHost.Seconds(0.5f);
        Assert.True(walker.transform.position.x > x);

        PlayerHost.Seconds(7.5f);
        // About 9.7 s after spawning, the relay has cast its shield. The shield soaks 100 of the
        // 150, so 50 reaches the 80 life, leaving 30.
        shielded.TakeHitAndCheckIfKilled(150);
        Assert.Equal(80 - 50, shielded.life); // the shield held 100
        PlayerHost.Frame();
        shielded.TakeHitAndCheckIfKilled(10);
        Assert.Equal(30 - 10, shielded.life); // a spent shield holds nothing
        PlayerHost.Seconds(10f);
        // Ten seconds later a new shield soaks all 60, and life stays at 20.
        shielded.TakeHitAndCheckIfKilled(60);
        Assert.Equal(20, shielded.life); // the relay's next cast is a fresh shield
    }
}
