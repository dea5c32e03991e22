/*
 * Builds a level scene by hand, fills GameGlobals' statics through reflection, spawns hero prefabs
 * at their slots, then drives the heroes with taps, buttons and frame-by-frame time. Level makes
 * the scene and the HeroIngameManager; HeroPrefab and SkillPrefab make inactive templates under
 * one inactive root; Heroes spawns them; Enemy pools a Krees warrior; Tap, Hits and Special play
 * the player's input and measure the damage. Tests must call Level first, since the other helpers
 * use the prefab root and the mySave it made. Hero stats follow mySave's card levels, and each
 * test checks numbers traced from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class HeroTests : PlayerTest
{
    /// <summary>
    /// Set by Level and read by every helper after it: the inactive root holding all templates and
    /// the enemy template.
    /// </summary>
    static GameObject prefabs, enemyPrefab;
    public override void Dispose()
    {
        // Level put the event hub into a GameGlobals static, so Dispose clears it again; the base
        // Dispose runs after.
        SetProperty(null, "GlobalMonoBehaviour", null);
        base.Dispose();
    }

    #region Level scene
    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject Prefab(string name) { return Child(prefabs, name); }

    static T Inactive<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        // The object is made inactive before the component is added, so Unity holds back Awake
        // until the test has filled its fields; one never activated never wakes.
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    static void SetProperty(object target, string name, object value)
    {
        // A null target means a static property of GameGlobals; otherwise the property is looked
        // up on the target's own type.
        Type type = target == null ? typeof(GameGlobals) : target.GetType();
        // Non-public members are included so that properties with private setters can be set.
        type.GetProperty(name, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    // A level scene for heroes: camera, audio, the event hub, profile, save, templates, rules, waves, the
    // game controller with its reinforcement button, the path (ground layer), a Krees warrior prefab (layer
    // 8, tagged "enemy", with a hit_point), and the hero UI: info panel, a portrait button per slot (with its
    // dead overlay and slider) and a special-skill bar per slot whose first child is the cooldown picture.
    protected static HeroIngameManager Level()
    {
        prefabs = new GameObject("Prefabs");
        // Templates sit under this inactive root so they never run; only copies made from them do.
        prefabs.SetActive(false);
        var cam = new GameObject("Camera") { tag = "MainCamera" };
        // Twenty up and looking straight down, so Tap can map a ground point to a screen point.
        cam.transform.position = new Vector3(0, 20, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        SetProperty(null, "MainCamera", cam.AddComponent<Camera>());
        cam.AddComponent<CameraMovement>();
        var audio = new GameObject("Audio") { tag = "AudioManager" };
        var audioManager = audio.AddComponent<AudioManager>();
        audioManager.myAudio = audio.AddComponent<AudioSource>();
        SetProperty(null, "AudioManager", audioManager);
        var hub = new GameObject("GlobalMonoBehaviour").AddComponent<GlobalMonoBehaviour>();
        ((IGameGlobalsMemeber)hub).Initialize();
        SetProperty(null, "GlobalMonoBehaviour", hub);
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // The profile's constructor is skipped; only its unique game data is set, the one part
        // heroes read.
        var profile = (PlayerProfile)RuntimeHelpers.GetUninitializedObject(typeof(PlayerProfile));
        Set(profile, "uniqueGameData", new PlayerProfileData.UniqueGameData());
        SetProperty(null, "PlayerProfile", profile);

        // Left inactive, the save never wakes and loads no file, so only the values set by the
        // tests count.
        mySave.save = Inactive<mySave>("Save");
        // Twenty towers at level 1.
        mySave.save.TowerLevel = Enumerable.Repeat(1, 20).ToArray();
        new GameObject("Templates").AddComponent<TemplateHolder>();
        var settings = Inactive<LevelSettings>("LevelSettings");
        // One difficulty starting with 100 credits and no tower rules.
        settings.m_difficult = new List<Difficult> { new Difficult { startingCredit = 100, m_towerSettings = new List<TowerAllowedSetting>() } };
        settings.lanes = new GameObject[0];
        Waves.instance = Inactive<Waves>("Waves");
        // One master wave with a single sub-wave of 50.
        Set(Waves.instance, "m_masterWaves", new List<MasterWave> { new MasterWave { subWaves = new List<SubWave> { new SubWave { number = 50 } } } });
        GameController gc = GameController.instance = Inactive<GameController>("GameController");
        gc.energyText = Child(gc.gameObject, "EnergyText").AddComponent<Text>();
        gc.reinforcementButton = new GameObject("ReinforceButton").AddComponent<Button>();
        gc.waves = Waves.instance;
        gc.energyTreatPrefab = Prefab("Treat");
        gc.energyTreatPrefab.AddComponent<TreatSymbol>();
        var session = Inactive<LevelSession>("Session");
        SetProperty(session, "LevelSettings", settings);
        SetProperty(session, "GameController", gc);
        GameGlobals.levelSession = session;
        // A 100 by 100 flat collider on the ground layer: the surface taps land on and heroes walk
        // to.
        var path = new GameObject("Path") { tag = "path_collider", layer = LayerMask.NameToLayer("ground") };
        path.AddComponent<BoxCollider>().size = new Vector3(100, 0.1f, 100);

        enemyPrefab = Prefab("Enemy");
        enemyPrefab.tag = "enemy";
        // Layer 8 and the enemy tag are what the heroes' ranges pick foes by in this setup.
        enemyPrefab.layer = 8;
        enemyPrefab.AddComponent<SphereCollider>();
        GameObject model = Child(enemyPrefab, "model");
        model.AddComponent<Animator>();
        Child(enemyPrefab, "hit_point");
        enemyPrefab.AddComponent<SplineTool.FollowSpline>();
        enemyPrefab.AddComponent<EnemyMove>().modelObject = model;
        var ai = enemyPrefab.AddComponent<EnemyAI>();
        ai.type = EnemyType.KreesWarrior;
        ai.modelObject = model;
        ai.healthbarPrefab = Prefab("Healthbar");
        Child(ai.healthbarPrefab, "green");

        // A fresh scene has no manager yet (one asked for while the last scene was torn down may linger).
        typeof(Singleton<HeroIngameManager>).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        var ui = Inactive<HeroIngameManager>("HeroIngameManager");
        ui.m_towerInfo = Child(ui.gameObject, "TowerInfo");
        ui.m_heroInfo = Child(ui.gameObject, "HeroInfo");
        ui.m_heroGuiValueElements = Enumerable.Range(0, 4).Select(i => Child(ui.m_heroInfo, "Value" + i).AddComponent<Text>()).ToList();
        ui.m_deadHeroTexture = new List<GameObject>();
        // Slot 1 fills the first portrait and skill bar, slot 2 the second; each dead overlay is
        // stored in slot order.
        for (int slot = 1; slot <= 2; slot++)
        {
            GameObject frame = Child(Child(ui.gameObject, "Portrait" + slot).AddComponent<Animator>().gameObject, "Frame");
            Button portrait = Child(frame, "Hero").AddComponent<Button>();
            Child(frame, "CoolDownPic" + slot);
            GameObject dead = Child(frame, "Dead");
            dead.AddComponent<Slider>();
            dead.SetActive(false);
            ui.m_deadHeroTexture.Add(dead);
            Transform skillBar = Child(ui.gameObject, slot == 1 ? "HeroSkillSet" : "HeroSkillSetTwo").transform;
            // The skill bar's first child is the cooldown picture, made before any button is added
            // to the bar.
            Child(skillBar.gameObject, "CoolDown").AddComponent<Image>();
            if (slot == 1) { ui.m_heroFirst = portrait; ui.m_heroSkillSetPosition = skillBar; }
            else { ui.m_heroSec = portrait; ui.m_heroSkillSetPositionTwo = skillBar; }
        }
        // Activated last, so the manager wakes with every reference set.
        ui.gameObject.SetActive(true);
        return ui;
    }

    // A hero prefab: collider, agent, model, health bar, selection circle, destination marker, rally point,
    // a melee range (or, for ranged heroes, a shooting range and a bullet of the hero's kind), level 3 and
    // 6 skills (plain passives unless set), the special skill as a child and the special-skill button prefab.
    protected static T HeroPrefab<T>(HeroName name, Action<T> setup = null) where T : HeroBase
    {
        GameObject root = Prefab(name.ToString());
        root.tag = "defender";
        // Layer 10 and the defender tag mark heroes; enemies use 8.
        root.layer = 10;
        root.AddComponent<SphereCollider>();
        root.AddComponent<NavMeshAgent>();
        T hero = root.AddComponent<T>();
        hero.hero = name;
        hero.modelObject = Child(root, "model");
        hero.modelObject.AddComponent<Animator>();
        hero.healthbarPrefab = Prefab("Healthbar");
        Child(hero.healthbarPrefab, "green");
        foreach (string marker in new[] { "selectionCircle", "destinationPointObject", "heroRally" })
            Set(hero, marker, Child(root, marker));
        hero.selectionCircle.SetActive(false);
        hero.destinationPointObject.SetActive(false);
        hero.bulletSpawnPoint = Child(root, "spawn");
        GameObject range = Child(root, "range");
        range.AddComponent<SphereCollider>().isTrigger = true;
        var unitRange = range.AddComponent<UnitRange>();
        // Every hero but Ragnar shoots: its range is the shooting range and its bullet is Larry's
        // shot for Larry, a plain shot for the rest.
        if (name != HeroName.Ragnar)
        {
            hero.shootingRangeObject = range;
            hero.bulletObject = Prefab("Shot");
            if (name == HeroName.Larry) hero.bulletObject.AddComponent<LarryShot>();
            else hero.bulletObject.AddComponent<bulletShot>();
        }
        else
        {
            // Ragnar alone fights in melee, within 2.5, and throws an axe.
            range.GetComponent<SphereCollider>().radius = 2.5f;
            unitRange.type = RangeType.Melee;
            hero.meleeRange = unitRange;
            hero.bulletObject = Prefab("Axe");
            Set(hero.bulletObject.AddComponent<Axe_Throw>(), "AxeModel", Child(hero.bulletObject, "axe"));
        }
        // A plain passive by default, so a hero that unlocks a skill has one that does nothing.
        hero.Level3Skill = SkillPrefab<SkillBase>(s => s.type = SkillTriggerType.Passive).gameObject;
        // Both levels share one template unless the setup changes them.
        hero.Level6Skill = hero.Level3Skill;
        hero.specialSkill = Child(root, "special");
        hero.specialSkill.AddComponent<SkillBase>();
        hero.m_spezialSkillInterfacePrefab = Prefab("SkillButton");
        hero.m_spezialSkillInterfacePrefab.AddComponent<SkillInterface>();
        Child(hero.m_spezialSkillInterfacePrefab, "Special").AddComponent<Button>();
        // The setup runs last, so it can replace any default above.
        setup?.Invoke(hero);
        return hero;
    }

    // The level session's hero spawn: the heroes stand at their slots' points (tagged HeroOne, HeroTwo).
    protected static HeroBase[] Heroes(params HeroBase[] heroPrefabs)
    {
        var points = new[] { new GameObject("HeroPoint1") { tag = "HeroOne" }, new GameObject("HeroPoint2") { tag = "HeroTwo" } };
        // Slot 1 stands at (-2, 0, 2) and slot 2 at (2, 0, -2); tests check heroes against these
        // points.
        points[0].transform.position = new Vector3(-2, 0, 2);
        points[1].transform.position = new Vector3(2, 0, -2);
        var byName = heroPrefabs.ToDictionary(h => h.hero, h => h.gameObject);
        // Heroes not given are passed as null, so the spawner gets one argument per hero name.
        GameObject Of(HeroName n) => byName.TryGetValue(n, out GameObject p) ? p : null;
        HeroSpawner.SpawnHeros(heroPrefabs.Select(h => h.hero).ToList(), Of(HeroName.Scarlett), Of(HeroName.Ragnar), Of(HeroName.Alari),
            Of(HeroName.XTerminate), Of(HeroName.Larry), points.Select(p => p.transform).ToArray());
        // One frame lets the spawned heroes wake.
        PlayerHost.Frame();
        // Read from the points, so the result is in slot order and skips any empty slot.
        return points.Select(p => p.GetComponentInChildren<HeroBase>()).Where(h => h != null).ToArray();
    }

    protected static SkillBase SkillPrefab<T>(Action<T> setup = null) where T : SkillBase
    {
        T skill = Prefab(typeof(T).Name).AddComponent<T>();
        setup?.Invoke(skill);
        return skill;
    }

    // A Krees warrior (80 life, 10 armour) standing at the point.
    protected static EnemyAI Enemy(Vector3 at)
    {
        return PoolingManager.spawn(enemyPrefab, at, Quaternion.identity).GetComponent<EnemyAI>();
    }

    static void Tap(Vector3 world)
    {
        Vector2 screen = GameGlobals.MainCamera.WorldToScreenPoint(world);
        foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
        {
            // The touch begins in one frame and ends in the next, like a real tap.
            Input.SetTouches(new Touch { phase = phase, position = screen });
            PlayerHost.Frame();
        }
        // Touches are cleared afterwards, so no touch carries over to later frames.
        Input.SetTouches();
    }
    #endregion

    [Fact]
    public void AHeroPickedByItsButtonWalksToATappedPointFightsThereAndRespawnsAfterItsPeriod()
    {
        HeroIngameManager ui = Level();
        mySave.save.RagnarLevel = 3;
        mySave.save.LarryLevel = 1;
        HeroBase[] heroes = Heroes(HeroPrefab<HeroRagnar>(HeroName.Ragnar), HeroPrefab<HeroLarry>(HeroName.Larry));
        HeroBase ragnar = heroes[0], larry = heroes[1];

        // Selected, a hero shows its stats (Ragnar at card level 3: 400 health and 14-20 damage, 10% more twice).
        ragnar.Clicked(); // a tap on the hero
        Assert.True(ragnar.selectionCircle.activeSelf && ui.m_heroInfo.activeSelf);
        // Ragnar's 400 health grows by 10% per level past the first: 440 at level 2, 484 at level
        // 3.
        Assert.Equal(new[] { "484", "30", "19", "3" }, ui.m_heroGuiValueElements.Select(t => t.text));
        ui.Button_SecHeroSelect();
        Assert.True(larry.selectionCircle.activeSelf && ui.m_heroInfo.activeSelf && !ragnar.selectionCircle.activeSelf);
        Assert.Equal(new[] { "260", "10", "12", "3" }, ui.m_heroGuiValueElements.Select(t => t.text));
        ui.Button_FirstHeroSelect();
        Assert.True(ragnar.selectionCircle.activeSelf && !larry.selectionCircle.activeSelf);

        // A tap on the path sends the selected hero there; the other stays.
        Vector3 target = new Vector3(5, 0, 0);
        Tap(target);
        // The tap sends Ragnar, ends the selection and hides the info panel.
        Assert.True(ragnar.destinationPointObject.activeSelf && !ragnar.selectionCircle.activeSelf && !ui.m_heroInfo.activeSelf);
        // The marker hides on arrival; 60 * 5 frames allow five seconds at 60 a second.
        Assert.True(PlayerHost.RunUntil(() => !ragnar.destinationPointObject.activeSelf, 60 * 5));
        Assert.True(Vector3.Distance(target, ragnar.transform.position) < 0.1f);
        // Larry never left his slot's point.
        Assert.True(Vector3.Distance(new Vector3(2, 0, -2), larry.transform.position) < 0.1f);

        // Ragnar fights a foe that comes near, Larry shoots it.
        EnemyAI foe = Enemy(new Vector3(6.5f, 0, 0));
        Assert.True(PlayerHost.RunUntil(() => Object.FindObjectsOfType<LarryShot>().Any(), 60 * 3));
        Assert.True(PlayerHost.RunUntil(() => ragnar.state == UnitState.EngagedInMelee, 60 * 3));
        PlayerHost.Seconds(1f);
        // The Krees warrior starts with 80 life.
        Assert.True(foe.life < 80);

        // Killed, he is gone under the dead overlay until the manager's respawn period ends, then back whole.
        ragnar.TakeHitAndCheckIfKilled(100000);
        PlayerHost.Frame();
        Assert.False(ragnar.gameObject.activeSelf);
        Assert.True(ui.m_deadHeroTexture[0].activeSelf);
        PlayerHost.Seconds(ui.heroRespawnTime / 2);
        // Halfway through the period the overlay's slider reads 0.5, to one decimal.
        Assert.Equal(0.5f, ui.m_deadHeroTexture[0].GetComponent<Slider>().value, 1);
        PlayerHost.Seconds(ui.heroRespawnTime / 2 + 0.1f);
        Assert.True(ragnar.gameObject.activeSelf && ragnar.isAlive && !ui.m_deadHeroTexture[0].activeSelf);
        // He comes back whole at his level-3 health of 484.
        Assert.Equal(484, ragnar.life);
    }

    // The damage each hit takes off the foe over the given time.
    static List<int> Hits(UnitBase foe, float seconds)
    {
        var hits = new List<int>();
        int last = foe.life;
        // Each step runs one frame and counts 1/60 s, so the list holds the drops seen across
        // seconds * 60 frames.
        for (float t = 0; t < seconds; t += 1 / 60f)
        {
            PlayerHost.Frame();
            // Only drops are kept; frames with no change or with healing add nothing.
            if (foe.life < last) hits.Add(last - foe.life);
            last = foe.life;
        }
        return hits;
    }

    [Fact]
    public void QueuedAndPassiveSkillsStrikeHealAndFreezeForTheirCooldowns()
    {
        Level();
        mySave.save.RagnarLevel = 6;
        mySave.save.AlariLevel = 3;
        HeroBase[] heroes = Heroes(HeroPrefab<HeroRagnar>(HeroName.Ragnar, h =>
            {
                h.Level3Skill = SkillPrefab<SkillCleaver>().gameObject;
                h.Level6Skill = SkillPrefab<SkillFuriousOnslaught>(s => s.type = SkillTriggerType.Passive).gameObject;
            }),
            HeroPrefab<HeroBase>(HeroName.Alari, h => h.Level3Skill = SkillPrefab<IceMist>(s =>
            {
                // A 20 s cooldown outlasts the 12 s slow, so the mist is still shown and not ready
                // after the slow ends.
                s.skillCoolDownDuration = 20;
                Set(s, "m_skillLevelVFX", Child(s.gameObject, "mist"));
            }).gameObject));
        HeroBase ragnar = heroes[0], alari = heroes[1];
        EnemyAI Foe(Vector3 at) // a foe with 31 times the life, stunned so it does not hit back
        {
            EnemyAI foe = Enemy(at);
            // One frame lets the new foe start before its health and life are raised.
            PlayerHost.Frame();
            foe.AddToModifierHealth(3000);
            foe.SetLife(2400);
            // A 100 s stun keeps the foe from hitting back for the whole test.
            foe.Stun(100);
            return foe;
        }
        // At (-3.5, 0, 2) the foe is 1.5 from Ragnar's slot.
        EnemyAI axed = Foe(new Vector3(-3.5f, 0, 2)); // out of Alari's reach

        // Ragnar's fourth action is his cleave, three times his damage (22 to 31, 10% off for armour).
        List<int> hits = Hits(axed, 6);
        // Plain hits are 22 to 31 less 10%, which is 19.8 to 27.9, whole values from 20 to 27.
        Assert.All(hits.Take(3), h => Assert.InRange(h, 20, 27));
        // The cleave triples it: 3 * 22 * 0.9 = 59.4 to 3 * 31 * 0.9 = 83.7.
        Assert.InRange(hits[3], 59, 83);
        Assert.False(ragnar.GetComponentInChildren<SkillCleaver>().isReady);

        // Each melee hit heals him by 2% of his 644 health (rounded down to whole percents).
        ragnar.TakeHitAndCheckIfKilled(300);
        Assert.True(PlayerHost.RunUntil(() => ragnar.life != 344, 60 * 2));
        // 644 - 300 = 344, then 2% of 644 is 12.88, taken as 12.
        Assert.Equal(344 + 12, ragnar.life);

        // Alari's fourth shot raises the ice mist: enemies move at half speed for 12 s, the mist shows for its cooldown.
        var mist = alari.GetComponentInChildren<IceMist>();
        Foe(new Vector3(4, 0, -2));
        // The slow shows as the shared EnemyMove.AlariFreeze factor, 0.5 while the mist lasts.
        Assert.True(PlayerHost.RunUntil(() => EnemyMove.AlariFreeze == 0.5f, 60 * 8));
        Assert.True(mist.m_skillLevelVFX.activeSelf && !mist.isReady);
        // 11.8 s is still inside the 12 s slow, and 0.4 s more passes its end.
        PlayerHost.Seconds(11.8f);
        Assert.Equal(0.5f, EnemyMove.AlariFreeze);
        PlayerHost.Seconds(0.4f);
        Assert.Equal(1f, EnemyMove.AlariFreeze);
        Assert.True(mist.m_skillLevelVFX.activeSelf && !mist.isReady);
    }

    // The hero's special-skill button as the player presses it.
    static void Special(Transform skillBar)
    {
        var button = skillBar.GetComponentInChildren<SkillInterface>();
        // SpezialSkill then ActivateHeroButton, as the button does when pressed.
        button.SpezialSkill();
        button.ActivateHeroButton();
    }

    [Fact]
    public void SpecialSkillsCallRagnarsAncestorsAndRaiseScarlettsCommandAuraForTheirTime()
    {
        HeroIngameManager ui = Level();
        mySave.save.RagnarLevel = mySave.save.ScarlettLevel = 1;
        HeroBase[] heroes = Heroes(HeroPrefab<HeroRagnar>(HeroName.Ragnar, h =>
            {
                // The plain skill is replaced so the hero uses only the special skill under test.
                Object.DestroyImmediate(h.specialSkill.GetComponent<SkillBase>());
                GameObject clone = Prefab("RagnarClone");
                clone.AddComponent<SphereCollider>();
                var unit = clone.AddComponent<RagnarClone>();
                unit.modelObject = Child(clone, "model");
                unit.modelObject.AddComponent<Animator>();
                unit.healthbarPrefab = h.healthbarPrefab;
                h.specialSkill.AddComponent<SkillSpecialAncestors>().ragnarClonePrefab = clone;
            }),
            HeroPrefab<HeroBase>(HeroName.Scarlett, h =>
            {
                Object.DestroyImmediate(h.specialSkill.GetComponent<SkillBase>());
                var aura = h.specialSkill.AddComponent<SkillSpecialCommandAura>();
                aura.range = 8;
                aura.m_skillLevelVFX = new List<GameObject> { Child(h.specialSkill, "auraVfx") };
                aura.m_skillLevelVFX[0].SetActive(false);
                var buff = Prefab("AuraBuff").AddComponent<AOEBuffCommandAura>();
                buff.TowerFX = Child(buff.gameObject, "tower");
                buff.UnitFX = Child(buff.gameObject, "unit");
                aura.AOEBuff = buff.gameObject;
            }));
        HeroBase ragnar = heroes[0], scarlett = heroes[1];

        // Two clones with half his health stand beside Ragnar.
        Special(ui.m_heroSkillSetPosition);
        PlayerHost.Frame();
        RagnarClone[] clones = Object.FindObjectsOfType<RagnarClone>();
        Assert.Equal(2, clones.Length);
        // Each clone has half of Ragnar's effective health and stands within 2.5 of him.
        Assert.All(clones, c => Assert.True(c.life == ragnar.effectiveMaxHealth / 2 && Vector3.Distance(c.transform.position, ragnar.transform.position) < 2.5f));

        // The aura speeds up every defender within its range by 20% for 12 s.
        float ragnarPace = ragnar.effectiveAttackFrequency, scarlettPace = scarlett.effectiveAttackFrequency;
        Special(ui.m_heroSkillSetPositionTwo);
        PlayerHost.Frame();
        var aura = scarlett.specialSkill.GetComponent<SkillSpecialCommandAura>();
        Assert.True(aura.isOn && aura.m_skillLevelVFX[0].activeSelf);
        // The attack frequency is the time between attacks, so 20% faster means 0.8 times it.
        Assert.Equal(ragnarPace * 0.8f, ragnar.effectiveAttackFrequency, 3);
        Assert.Equal(scarlettPace * 0.8f, scarlett.effectiveAttackFrequency, 3);
        // The clones are defenders within the aura's 8, so each carries the buff with its unit
        // effect shown.
        Assert.All(clones, c => Assert.True(c.GetComponentInChildren<AOEBuffCommandAura>().UnitFX.activeSelf));
        // 12.2 s passes the 12 s aura.
        PlayerHost.Seconds(12.2f);
        Assert.False(aura.isOn || aura.m_skillLevelVFX[0].activeSelf);
        Assert.Equal(ragnarPace, ragnar.effectiveAttackFrequency, 3);
        // The buff object is removed from Ragnar when the aura ends.
        Assert.Null(ragnar.GetComponentInChildren<AOEBuffCommandAura>());

        // The clones leave with Ragnar.
        ragnar.TakeHitAndCheckIfKilled(100000);
        PlayerHost.Frame();
        // The clones are deactivated in the same frame as Ragnar's death.
        Assert.All(clones, c => Assert.False(c.gameObject.activeSelf));
    }

    [Fact]
    public void AHeroThatDiesWithItsDisintegrationShieldOffKeepsItsArmour()
    {
        Level();
        mySave.save.XterminateLevel = 1;
        HeroBase xterminate = Heroes(HeroPrefab<HeroBase>(HeroName.XTerminate, h =>
        {
            Object.DestroyImmediate(h.specialSkill.GetComponent<SkillBase>());
            h.specialSkill.AddComponent<SkillSpecialDisentegrationShield>();
        }))[0];
        xterminate.TakeHitAndCheckIfKilled(100000);
        PlayerHost.Frame();
        // X-Terminate's armour stays 20 after his death.
        Assert.Equal(20, xterminate.Stats.armor);
    }

    [Fact]
    public void TheReinforcementButtonThenATapOnThePathCallsUpgradedUnitsThatLiveTheirTime()
    {
        Level();
        // Bought upgrades: a third unit, faster recall, more life, more damage and longer time.
        foreach (var (type, tier) in new[] { (UpgradeType.REUp_ThirdUnit, 1), (UpgradeType.REUp_FastRecall, 4), (UpgradeType.REUp_Life, 2),
                     (UpgradeType.REUp_Damage, 2), (UpgradeType.REUp_ExtendedTime, 1) })
            UpgradeFunctions.SaveTierForUpgrade(type, tier);
        // Two calls are left; each call takes one.
        mySave.save.currentReinforceNumber = 2;
        var template = ScriptableObject.CreateInstance<ReForceUnitTemplate>();
        template.stats = new UnitStats { maxHealth = 100, armor = 10, moveSpeed = 2, attackFrequency = 1, damage = new Damage { damageLow = 10, damageHigh = 14 } };
        template.duration = 20;
        var manager = Inactive<ReinforcementsManager>("Reinforcements");
        manager.tag = "Reinforce";
        manager.reinforceCountText = Child(manager.gameObject, "Count").AddComponent<Text>();
        manager.cooldownImage = Child(manager.gameObject, "CoolDown").AddComponent<Image>();
        manager.reinforcementPrefab = Prefab("Reinforcement");
        manager.reinforcementPrefab.AddComponent<SphereCollider>();
        var unitPrefab = manager.reinforcementPrefab.AddComponent<Reinforcement>();
        unitPrefab.template = template;
        unitPrefab.modelObject = Child(unitPrefab.gameObject, "model");
        unitPrefab.modelObject.AddComponent<Animator>();
        unitPrefab.healthbarPrefab = Prefab("Healthbar");
        Child(unitPrefab.healthbarPrefab, "green");
        unitPrefab.goreVFX = Prefab("Gore");
        // Gore and blood templates are set so the units can die without missing references.
        unitPrefab.bloodDecal = Prefab("Blood");
        manager.gameObject.SetActive(true);
        // One frame lets the manager wake with its templates.
        PlayerHost.Frame();
        Button button = GameController.instance.reinforcementButton;
        Reinforcement[] Call(Vector3 at)
        {
            // The button is clicked with no event data, then the tap places the units.
            button.OnPointerClick(null);
            Tap(at);
            PlayerHost.Frame();
            return Object.FindObjectsOfType<Reinforcement>().Where(u => u.gameObject.activeInHierarchy).ToArray();
        }

        // Three units (third unit bought) stand round the tapped point with 10% more life and damage, for 20 + 5 s.
        Vector3 point = new Vector3(3, 0, 1);
        Reinforcement[] units = Call(point);
        Assert.Equal(3, units.Length);
        // Each unit stands unitSpacing from the tapped point, to one decimal.
        Assert.All(units, u => Assert.Equal(manager.unitSpacing, Vector3.Distance(point, u.transform.position), 1));
        // 100 health and 10 low damage, each 10% more: 110 and 11.
        Assert.All(units, u => Assert.Equal((110, 110, 11), (u.life, u.effectiveMaxHealth, u.effectiveDamage.damageLow)));
        Assert.Equal(("1", 1), (manager.reinforceCountText.text, mySave.save.currentReinforceNumber));

        // While the call cools down (30 s less 20%) the button does nothing; the units die when their time is up.
        Assert.Equal(3, Call(new Vector3(-3, 0, 0)).Length);
        Assert.Equal(1, mySave.save.currentReinforceNumber);
        // The cooldown is 30 s less 20%, 24 s; at 23.9 s the cooldown picture still shows some
        // fill.
        PlayerHost.Seconds(23.9f);
        Assert.True(manager.cooldownImage.fillAmount > 0);
        // Still cooling down, so the units stay near the first point.
        Assert.True(Call(new Vector3(-3, 0, 0)).All(u => Vector3.Distance(point, u.transform.position) < 1));
        // 25.2 s have now passed, beyond the 20 + 5 s lifetime.
        PlayerHost.Seconds(1.3f);
        Assert.All(units, u => Assert.False(u.gameObject.activeSelf));

        // The next call brings the same units back, whole and with their upgrades counted once.
        Assert.Equal(units.OrderBy(u => u.GetInstanceID()), Call(new Vector3(-3, 0, 0)).OrderBy(u => u.GetInstanceID()));
        // Health is still 110, not 121, and the timer restarts at 25 s.
        Assert.All(units, u => Assert.True(u.life == 110 && u.effectiveMaxHealth == 110 && u.timeTillDeathCurrent > 24.9f));
        Assert.Equal("0", manager.reinforceCountText.text);
    }

    [Fact]
    public void StatsGrowWithTheCardLevelAndSkillsUnlockAtLevelsThreeAndSix()
    {
        Level();
        mySave.save.RagnarLevel = 6;
        mySave.save.LarryLevel = 2;
        HeroBase[] heroes = Heroes(HeroPrefab<HeroRagnar>(HeroName.Ragnar, h =>
            {
                h.Level3Skill = SkillPrefab<SkillCleaver>(s => s.name = "prefab_skill_cleaver").gameObject;
                h.Level6Skill = SkillPrefab<SkillFieryCleaver>(s => s.idle = true).gameObject;
            }),
            HeroPrefab<HeroLarry>(HeroName.Larry));
        HeroBase ragnar = heroes[0], larry = heroes[1];

        // Each level past the first adds 10% damage and health (rounded each time); level 3 slows the attack
        // by 20%, level 6 the regeneration too. The high damage is 1.4 times the low one.
        UnitStats stats = ragnar.Stats;
        // From 14 low damage and 400 health at level 1, five 10% steps give 22 and 644; the high
        // damage is 22 * 1.4 = 30.8, which is 31.
        Assert.Equal((22, 31, 644, 30), (stats.damage.damageLow, stats.damage.damageHigh, stats.maxHealth, stats.armor));
        Assert.Equal(1.44f, stats.attackFrequency, 4);
        Assert.Equal(1.44f, ragnar.attackSpeedFrequency, 4);
        Assert.Equal(6f, stats.regenTime, 4);
        Assert.Equal((644, 22), (ragnar.life, ragnar.effectiveDamage.damageLow));
        stats = larry.Stats;
        // Larry at level 2: 260 * 1.1 = 286 health; 11 * 1.4 = 15.4 gives 15 high damage.
        Assert.Equal((11, 15, 286, 1f, 5f), (stats.damage.damageLow, stats.damage.damageHigh, stats.maxHealth, stats.attackFrequency, stats.regenTime));

        // Level 6 brings both skills, the level 6 one first, and Fiery Cleaver upgrades the cleaver; below level 3 none.
        Assert.Equal(new[] { "SkillFieryCleaver", "prefab_skill_cleaver" }, ragnar.actionQueueSkills.Select(k => k.name));
        Assert.Equal(new[] { "SkillFieryCleaver" }, ragnar.idleActionSkills.Select(k => k.name));
        // The Fiery Cleaver shares the cleaver's damage object, so both deal the same damage.
        Assert.Same(Get<Damage>(ragnar.actionQueueSkills[0], "damage"), Get<Damage>(ragnar.actionQueueSkills[1], "damage"));
        Assert.Empty(larry.actionQueueSkills.Concat(larry.passiveSkills).Concat(larry.idleActionSkills));
        // Larry's only skill object is his special; no level skills were added under him.
        Assert.DoesNotContain(larry.GetComponentsInChildren<SkillBase>(), k => k.gameObject != larry.specialSkill);
    }

    [Fact]
    public void TheSpecialButtonWaitsOutItsCooldownAndADeadHeroIgnoresTapsUntilTheRespawnPeriodEnds()
    {
        HeroIngameManager ui = Level();
        // A 3 s respawn period, as long as the special's cooldown, keeps the timings short.
        ui.heroRespawnTime = 3;
        mySave.save.RagnarLevel = 1;
        HeroBase ragnar = Heroes(HeroPrefab<HeroRagnar>(HeroName.Ragnar, h =>
        {
            h.specialSkill.GetComponent<SkillBase>().skillCoolDownDuration = 3;
            h.specialSkillVFX = Prefab("SpecialVfx");
        }))[0];
        SkillBase special = ragnar.specialSkill.GetComponent<SkillBase>();
        // Counts the special's effect copies, one for each time the special fired.
        int Fired() => Object.FindObjectsOfType<Transform>().Count(t => t.name == "SpecialVfx(Clone)");

        Special(ui.m_heroSkillSetPosition);
        Assert.Equal(1, Fired());
        Assert.False(special.isReady);
        PlayerHost.Seconds(2.8f);
        // At 2.8 s the 3 s cooldown still runs, so the press fires nothing.
        Special(ui.m_heroSkillSetPosition);
        Assert.Equal(1, Fired());
        PlayerHost.Seconds(0.4f);
        Assert.True(special.isReady);
        Special(ui.m_heroSkillSetPosition);
        Assert.Equal(2, Fired());

        // Death readies the special again; the portrait ignores taps while the dead overlay shows.
        ragnar.TakeHitAndCheckIfKilled(100000);
        // The special is ready again at once and stays off.
        Assert.True(special.isReady && !special.isOn);
        PlayerHost.Frame();
        // While he is dead, a tap on his portrait opens no info panel.
        ui.Button_FirstHeroSelect();
        Assert.False(ui.m_heroInfo.activeSelf);
        PlayerHost.Seconds(2.8f);
        Assert.False(ragnar.gameObject.activeSelf);
        // 3.1 s after death he is back, and the portrait selects him again.
        PlayerHost.Seconds(0.3f);
        Assert.True(ragnar.gameObject.activeSelf);
        ui.Button_FirstHeroSelect();
        Assert.True(ui.m_heroInfo.activeSelf && ragnar.selectionCircle.activeSelf);
    }
}
