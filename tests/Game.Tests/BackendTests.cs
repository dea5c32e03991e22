using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Core;
using PlayerProfileData;
using UnityEngine;
using Xunit;
using Method = PlayerProfileData.AuthenticationData.AuthenticationMethod;

public class BackendTests : PlayerTest
{
    public BackendTests()
    {
        GSBackend.DataFilePath = null;
        GSBackend.Reset();
        Debug.logged += DebugLog;
    }
    static void DebugLog(string t, LogType l) { File.AppendAllText("/tmp/backend_log.txt", Time.frameCount + " " + l + ": " + t + "\n"); }

    public override void Dispose()
    {
        if (GameGlobals.GlobalMonoBehaviour != null) QuitGame();
        GameGlobals.levelSession = null;
        GSBackend.DataFilePath = null;
        Debug.logged -= DebugLog;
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
        PlayerHost.RealTime = true;
        PlayerHost.Boot(typeof(GameGlobals).Assembly);
    }

    protected static void QuitGame()
    {
        if (!PlayerHost.Quit()) Assert.True(PlayerHost.RunUntil(() => PlayerHost.HasQuit, 600), "the game quits");
    }

    // Quits, then starts the player again on the same device (same data folder and PlayerPrefs).
    protected static void RestartGame(Action firstScene = null, Action whileClosed = null)
    {
        QuitGame();
        PlayerHost.Reset();
        whileClosed?.Invoke();
        BootGame(firstScene);
    }

    [Fact]
    public void DeviceSignInAtBootKeepsMethodAndIdInProfileAndRaisesEvents()
    {
        var started = new List<Method>();
        var finished = new List<Method>();
        Action listen = () =>
        {
            var events = new GameObject("PlayerProfile") { tag = "PlayerProfile" }.AddComponent<PlayerProfileEvents>();
            events.platformEvents.onAuthenticatePlayerStart.AddListener(started.Add);
            events.platformEvents.onAuthenticatePlayerFinish.AddListener(finished.Add);
        };
        BootGame(listen);

        Assert.True(PlayerHost.RunUntil(() => finished.Count > 0, 1200), "device sign-in finishes");
        Assert.Equal(new[] { Method.Unset }, started);
        Assert.Equal(new[] { Method.Device }, finished);
        AuthenticationData auth = GameGlobals.PlayerProfile.authenticationData;
        Assert.Equal(Method.Device, auth.ActiveAuthenticationMethod);
        Assert.Equal(AndroidSdk.GetInstanceId(), auth.GetAuthenticationId(Method.Device));
        Assert.True(GameGlobals.Platform.authentication.IsAuthenticated);
        string player = GS.Instance.UserId;
        Assert.True(PlayerHost.RunUntil(() => !GameGlobals.PlayerProfile.IsPlayerProfileSaving), "the profile is saved");

        // The next start signs in with the saved method and id, as the same backend player.
        started.Clear();
        finished.Clear();
        RestartGame(listen);
        Assert.True(PlayerHost.RunUntil(() => finished.Count > 0, 1200), "device sign-in finishes after a restart");
        Assert.Equal(new[] { Method.Device }, started);
        Assert.Equal(Method.Device, GameGlobals.PlayerProfile.authenticationData.ActiveAuthenticationMethod);
        Assert.Equal(player, GS.Instance.UserId);
    }

    static uint? CachedShopVersion()
    {
        try { return File.Exists(ShopCache.FilePath) ? BitConverter.ToUInt32(File.ReadAllBytes(ShopCache.FilePath), 0) : (uint?)null; }
        catch (IOException) { return null; }
    }

    // A backend whose catalogue has the Time Stop renamed, at the given catalogue version.
    void UseChangedCatalogue(int version)
    {
        string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameSparks", "backend.json"));
        GSBackend.DataFilePath = Path.Combine(DataPath, "backend.json");
        File.WriteAllText(GSBackend.DataFilePath, json.Replace("\"Time Stop\"", "\"Time Freeze\"").Replace("\"version\": 1", "\"version\": " + version));
        GSBackend.Reset();
    }

    static ShopEntry TimeStop() => GameGlobals.Platform.shop.CategorisedShopEntries[new HashedIdentifier("SHOP_CAT_ITEMS")].Single(e => e.id == "VG_TIME_STOP");

    [Fact]
    public void ShopLoadsTheCatalogueCachesItAndReusesTheCacheWhileTheVersionIsUnchanged()
    {
        int loads = 0;
        Action listen = () => GameGlobals.Platform.shop.onShopEntriesLoaded += _ => loads++;
        BootGame(listen);
        Assert.True(PlayerHost.RunUntil(() => loads == 1 && CachedShopVersion() == 1, 1200), "catalogue loaded and cached");
        var shop = GameGlobals.Platform.shop;
        Assert.Equal("$", shop.RealMoneyCurrencySymbol);
        Assert.Equal(new[] { "VG_PIRATE_COINS_100", "VG_PIRATE_COINS_320" }, shop.CategorisedShopEntries[new HashedIdentifier("SHOP_CAT_PREMIUM_CURRENCY")].Select(e => e.id));
        Assert.Equal(new[] { "VG_RESOURCE_PACK", "VG_LIFE_PACK", "VG_TIME_STOP" }, shop.CategorisedShopEntries[new HashedIdentifier("SHOP_CAT_ITEMS")].Select(e => e.id));
        ShopEntry coins = shop.CategorisedShopEntries[new HashedIdentifier("SHOP_CAT_PREMIUM_CURRENCY")][0];
        Assert.Equal((99u, ShopEntry.CurrencyCost.CurrencyType.RealMoney, "pirate_coins_100"), (coins.currencyCost.amount, coins.currencyCost.currencyType, coins.realMoneyPurchaseProductId));
        Assert.Equal(("CUR_PIRATE_COINS", 100u), (coins.bundledGoods[0].goodId, coins.bundledGoods[0].amount));
        Assert.Equal(("ShopAtlas", "PirateCoins100"), (coins.spriteAtlas, coins.spriteName));

        // Same version on the backend: the cached catalogue stays, though the backend's has changed.
        loads = 0;
        RestartGame(listen, () => UseChangedCatalogue(1));
        Assert.True(PlayerHost.RunUntil(() => GameGlobals.Platform.authentication.IsAuthenticated && loads == 1, 1200));
        PlayerHost.Frames(60);
        Assert.Equal(1, loads);
        Assert.Equal("Time Stop", TimeStop().name);

        // A new version: the backend's catalogue replaces the cached one and is cached in its place.
        loads = 0;
        RestartGame(listen, () => UseChangedCatalogue(2));
        Assert.True(PlayerHost.RunUntil(() => loads == 2 && CachedShopVersion() == 2, 1200), "new catalogue loaded and cached");
        Assert.Equal("Time Freeze", TimeStop().name);
    }
}
