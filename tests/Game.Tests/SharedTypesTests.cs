using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SharedTypesTests : PlayerTest
{
    // A service that listens to every hub event the game forwards, writing "<name>:<event>" to a shared log.
    sealed class Recorder : IStartSubscriber, IUpdateSubscriber, ILateUpdateSubscriber, IOnSceneLoadedSubscriber,
        IOnSceneUnloadedSubscriber, IOnApplicationPauseSubscriber, IOnApplicationFocusSubscriber,
        IOnApplicationQuitSubscriber, IOnInputTouchSubscriber
    {
        readonly string m_name;
        readonly List<string> m_log;
        public Recorder(string name, List<string> log) { m_name = name; m_log = log; }
        void Log(string e) { m_log.Add(m_name + ":" + e); }
        public int GetCachedHashCode() { return m_name.GetHashCode(); }
        public void Start() { Log("Start"); }
        public void Update() { Log("Update"); }
        public void LateUpdate() { Log("LateUpdate"); }
        public void OnSceneLoaded(Scene scene, LoadSceneMode mode) { Log("Loaded " + scene.name); }
        public void OnSceneUnloaded(Scene scene) { Log("Unloaded " + scene.name); }
        public void OnApplicationPause(bool paused) { Log("Pause " + paused); }
        public void OnApplicationFocus(bool focus) { Log("Focus " + focus); }
        public void OnApplicationQuit() { Log("Quit"); }
        public void OnInputTouch(Touch touch) { Log("Touch " + touch.position.x); }
    }

    // The hub as GameGlobals makes it: a kept object with the component, then Initialize.
    static GlobalMonoBehaviour MakeHub()
    {
        var go = new GameObject("GlobalMonoBehaviour");
        Object.DontDestroyOnLoad(go);
        var hub = go.AddComponent<GlobalMonoBehaviour>();
        ((IGameGlobalsMemeber)hub).Initialize();
        return hub;
    }

    static string[] Take(List<string> log) { string[] all = log.ToArray(); log.Clear(); return all; }

    [Fact]
    public void HubForwardsEveryEngineEventOnceToSubscribersInTheirOrder()
    {
        PlayerHost.SetBuildScenes("Boot", "Level");
        var log = new List<string>();
        GlobalMonoBehaviour hub = MakeHub();
        hub.Subscribe(new Recorder("A", log));
        hub.Subscribe(new Recorder("B", log));

        PlayerHost.Frame();
        Assert.Equal(new[] { "A:Start", "B:Start", "A:Update", "B:Update", "A:LateUpdate", "B:LateUpdate" }, Take(log));

        Input.SetTouches(new Touch { position = new Vector2(7f, 3f), phase = TouchPhase.Began }, new Touch { position = new Vector2(9f, 1f) });
        PlayerHost.Frame();
        Assert.Equal(new[] { "A:Update", "B:Update", "A:Touch 7", "B:Touch 7", "A:LateUpdate", "B:LateUpdate" }, Take(log));

        SceneManager.LoadScene("Boot");
        PlayerHost.Frame();
        log.Clear();
        SceneManager.LoadScene("Level");
        PlayerHost.Frame();
        Assert.Equal(new[] { "A:Unloaded Boot", "B:Unloaded Boot", "A:Loaded Level", "B:Loaded Level" },
            Take(log).Where(e => e.Contains("oaded")).ToArray());

        hub.gameObject.SendMessage("OnApplicationPause", true);
        hub.gameObject.SendMessage("OnApplicationFocus", false);
        PlayerHost.Quit();
        Assert.Equal(new[] { "A:Pause True", "B:Pause True", "A:Focus False", "B:Focus False", "A:Quit", "B:Quit" }, Take(log));
    }

    [Fact]
    public void HubDropsRepeatsAndLateComersAndStopsSceneEventsAfterQuit()
    {
        PlayerHost.SetBuildScenes("Boot", "Level");
        var log = new List<string>();
        GlobalMonoBehaviour hub = MakeHub();
        var a = new Recorder("A", log);
        hub.Subscribe(a);
        hub.Subscribe(a);
        hub.Subscribe(new Recorder("A", log)); // same cached hash: counts as the same subscriber
        PlayerHost.Frame();
        hub.Subscribe(new Recorder("Late", log));
        PlayerHost.Frame();
        Assert.Equal(new[] { "A:Start", "A:Update", "A:LateUpdate", "A:Update", "Late:Update", "A:LateUpdate", "Late:LateUpdate" }, Take(log));

        hub.Unsubscribe(a);
        hub.Unsubscribe(a);
        hub.gameObject.SendMessage("OnApplicationFocus", true);  // already focused at start
        hub.gameObject.SendMessage("OnApplicationPause", false); // already running at start
        hub.gameObject.SendMessage("OnApplicationPause", true);
        hub.gameObject.SendMessage("OnApplicationPause", true);
        PlayerHost.Frame();
        Assert.Equal(new[] { "Late:Pause True", "Late:Update", "Late:LateUpdate" }, Take(log));

        hub.gameObject.SendMessage("OnApplicationQuit");
        hub.gameObject.SendMessage("OnApplicationQuit");
        SceneManager.LoadScene("Level");
        PlayerHost.Frame();
        Assert.Equal(new[] { "Late:Quit", "Late:Update", "Late:LateUpdate" }, Take(log));
    }

    [Fact]
    public void GameTimeScaleStretchesTimedWaitsWhileGuiTimeRunsOnItsOwnScale()
    {
        TimeManager time = Spawn<TimeManager>("TimeManager", t => { t.m_gameTimeScale = 0f; t.m_guiTimeScale = 1f; });
        AutoDestruct effect = Spawn<AutoDestruct>("Effect", d => { d.destructTime = 1f; d.onStart = true; d.m_onlySetActiveToFalse = true; });
        var focus = new GameObject("Focus").transform;
        focus.position = new Vector3(10f, 0f, 0f);
        OrbitCamera planet = Spawn<OrbitCamera>("Planet");
        planet.FocusOnLevel(focus);

        PlayerHost.Seconds(2f);
        Assert.True(effect.gameObject.activeSelf, "game time stopped: the wait holds");
        Assert.True(Quaternion.Angle(planet.transform.rotation, Quaternion.LookRotation(-focus.position)) < 1f, "GUI time still runs");

        time.GetSet_ScaleTimeGame = 0.5f;
        PlayerHost.Seconds(1.9f);
        Assert.True(effect.gameObject.activeSelf, "1 game second at half speed takes 2 seconds");
        PlayerHost.Seconds(0.2f);
        Assert.False(effect.gameObject.activeSelf);

        time.GetSet_ScaleTimeGui = 0f;
        planet.transform.rotation = Quaternion.identity;
        planet.FocusOnLevel(focus);
        PlayerHost.Seconds(1f);
        Assert.Equal(Quaternion.identity, planet.transform.rotation);
    }

    [Fact]
    public void PoolSpawnsDespawnsAndReusesInstances()
    {
        var prefab = new GameObject("Bullet");
        GameObject first = PoolingManager.spawn(prefab, new Vector3(1f, 2f, 3f), Quaternion.identity);
        Assert.NotSame(prefab, first);
        Assert.Equal(new Vector3(1f, 2f, 3f), first.transform.position);

        PoolingManager.despawn(first);
        Assert.False(first.activeSelf);
        GameObject second = PoolingManager.spawn(prefab, new Vector3(5f, 0f, 0f), Quaternion.identity);
        Assert.Same(first, second);
        Assert.True(second.activeSelf);
        Assert.Null(second.transform.parent);
        Assert.Equal(new Vector3(5f, 0f, 0f), second.transform.position);

        PoolingManager.despawnAfterDelay(second, 1f);
        PlayerHost.Seconds(0.9f);
        Assert.True(second.activeSelf);
        PlayerHost.Seconds(0.2f);
        Assert.False(second.activeSelf);
        Assert.Same(second, PoolingManager.spawn(prefab));
    }

    [Fact]
    public void DelayedDespawnSkipsALaterLifeAndForeignObjectsAreDestroyed()
    {
        var prefab = new GameObject("Rocket");
        GameObject rocket = PoolingManager.spawn(prefab, Vector3.zero, Quaternion.identity);
        PoolingManager.despawnAfterDelay(rocket, 1f);
        PoolingManager.despawn(rocket);
        PoolingManager.despawn(rocket); // a second despawn does nothing
        Assert.Same(rocket, PoolingManager.spawn(prefab, Vector3.zero, Quaternion.identity));
        Assert.NotSame(rocket, PoolingManager.spawn(prefab, Vector3.zero, Quaternion.identity));
        PlayerHost.Seconds(1.5f);
        Assert.True(rocket.activeSelf, "the old timer belongs to the previous life");

        var sceneObject = new GameObject("Placed");
        PoolingManager.despawn(sceneObject);
        PlayerHost.Frame();
        Assert.True(sceneObject == null);
    }

    [Fact]
    public void SettingsAndTemplatesLoadFromResources()
    {
        Assert.Equal("Currency.Premium", GameSettings.PremiumCurrencyTextKey.ToString());
        Assert.Equal(-588227103, (int)GameSettings.PremiumCurrencyTextKey); // FNV-1a: the same key on every run
        Assert.Equal("LocalProfileData.bin", GameSettings.LocalStorageFileName);

        Assert.Equal(ShopEntry.CurrencyCost.CurrencyType.Premium, ShopSettings.GetCurrencyTypeForId("CUR_PIRATE_COINS"));
        Assert.Equal(ShopEntry.CurrencyCost.CurrencyType.Standard, ShopSettings.GetCurrencyTypeForId("CUR_IMPERIAL_CREDITS"));
        Assert.Equal(ShopEntry.CurrencyCost.CurrencyType.RealMoney, ShopSettings.GetCurrencyTypeForId(ShopSettings.RealMoneyCurrencyId));
        Assert.Equal(ShopEntry.CurrencyCost.CurrencyType.Unset, ShopSettings.GetCurrencyTypeForId("CUR_UNKNOWN"));

        Assert.Equal(new uint[] { 0, 1, 2, 3, 4, 5 }, ItemSettings.AllItemSettingsSorted.Select(i => i.Order));
        Assert.Equal(2, ItemSettings.PassiveItemSettingsSorted.Count);
        Assert.Same(ItemSettings.BigBomb, ItemSettings.ItemSettingsDictionary[new HashedIdentifier("ITEM_BIG_BOMB")]);
        Assert.Equal(30u, ItemSettings.BigBomb.GetTierSetting(PlayerProfileData.UniqueGameData.Upgrades.Tier.Three).AdditionalExplosionRadiusPercentage);

        UpgradeTemplateHolder upgrades = Spawn<UpgradeTemplateHolder>("UpgradeTemplateHolder");
        Assert.Equal(new[] { 150, 300, 450 }, upgrades.GetUpgrade(UpgradeType.BKUp_QuickInjection).pricePrTier);
        Assert.Equal(UpgradeType.GTUp_Damage, upgrades.GetUpgrade(UpgradeType.GTUp_Damage).type);

        HeroTemplate larry = HeroTemplateHolder.GetHeroTemplate(HeroName.Larry);
        Assert.Equal("Larry", larry.heroName);
        Assert.Equal(260, larry.stats[0].maxHealth);
        Assert.Equal("Scarlett", HeroTemplateHolder.GetHeroTemplate(HeroName.Scarlett).heroName);
    }
}
