using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameSparks.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ShopTests : PlayerTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts from a reset backend.
    /// </summary>
    public ShopTests() { GSBackend.Reset(); }

    public override void Dispose()
    {
        // Only a booted game has a profile. When Quit does not report the host as finished, frames
        // run until HasQuit, so the next test does not start on top of a running game.
        if (GameGlobals.PlayerProfile != null && !PlayerHost.Quit()) PlayerHost.RunUntil(() => PlayerHost.HasQuit);
        base.Dispose();
    }

    // Boots the game as Unity does (PreLoader, then MainMenu) and waits for the profile and the shop catalogue.
    protected static void BootGame()
    {
        // The first build scene is the one Boot starts, so PreLoader must come before MainMenu
        // here.
        PlayerHost.SetBuildScenes("PreLoader", "MainMenu");
        PlayerHost.RegisterScene("PreLoader", () =>
        {
            SceneBasics();
            new GameObject("PreLoader").AddComponent<PreLoader>().m_preloadText = new GameObject("LoadingText").AddComponent<Text>();
        });
        PlayerHost.RegisterScene("MainMenu", SceneBasics);
        PlayerHost.RealTime = true;
        PlayerHost.Boot(typeof(GameGlobals).Assembly);
        Assert.True(PlayerHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu" && GameGlobals.PlayerProfile != null
            && GameGlobals.PlayerProfile.IsPlayerProfileDataLoaded && GameGlobals.Platform.shop.ShopEntriesLoaded, 1200), "the game did not boot");
        PlayerHost.RealTime = false;
    }

    static void SceneBasics()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        new GameObject("AudioManager", typeof(AudioSource), typeof(AudioManager)) { tag = "AudioManager" };
    }

    /// <summary>
    /// A null parent leaves the new object at the scene root.
    /// </summary>
    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Presses the button as a pointer click would, without any event data.
    /// </summary>
    static void Press(Button button) { button.OnPointerClick(null); }

    // Links each named inspector field to a new child object of the field's type, laid out in its own panel (an Image).
    static void Wire(Component target, params string[] fields)
    {
        foreach (string name in fields)
        {
            Type type = null;
            // DeclaredOnly looks at one class per step, so private fields declared on base classes
            // are found too. A name that no class in the chain declares runs t down to null and
            // throws a NullReferenceException.
            for (Type t = target.GetType(); type == null; t = t.BaseType)
                type = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)?.FieldType;
            var go = new GameObject(name);
            go.transform.SetParent(Child<Image>(target.gameObject, name + "Panel").transform);
            // A GameObject field gets the object itself. Any other field gets a new component of
            // the field's own type on that object.
            Set(target, name, type == typeof(GameObject) ? go : (object)go.AddComponent(type));
        }
    }

    static void Inspect(object target, params (string field, object value)[] fields) { foreach (var (field, value) in fields) Set(target, field, value); }

    /// <summary>
    /// Accepts either a legacy Text or a TextMeshProUGUI field. Anything else fails the cast.
    /// </summary>
    static string Shows(Component target, string field) { object t = Get<object>(target, field); return (t as Text)?.text ?? ((TextMeshProUGUI)t).text; }

    // The menu's save and currency texts; the save then loads as a level-30 player's file would.
    static PlayerProfileGuiUpdater MakeMenu(Action<PlayerProfileGuiUpdater> inspector = null)
    {
        mySave save = Spawn<mySave>("SaveManager", s => s.skinUnlocker = Child<SkinUnlocker>(null, "Skins"));
        PlayerProfileGuiUpdater menu = Spawn<PlayerProfileGuiUpdater>("Currencies", u =>
        {
            Wire(u, "reinforceText", "energyText", "creditsText", "pirateCoinsText");
            inspector?.Invoke(u);
        });
        // Save then Load, so the level and every other field go through the save file just as a
        // stored game would.
        save.currentLevel = 30;
        save.Save();
        save.Load();
        return menu;
    }

    // Everything loot can add to: hero cards, energy, reinforcements, credits, coins, tower cards, skins.
    static int Stock()
    {
        mySave s = mySave.save;
        return s.ScarlettCardsOwned + s.RagnarCardsOwned + s.AlariCardsOwned + s.XterminateCardsOwned + s.LarryCardsOwned + s.currentEnergyNumber
            + s.currentReinforceNumber + s.ImperialCredits + s.PirateCoins + s.TowerCardsOwned.Sum() + s.UnlockedSkins.Count(u => u);
    }

    /// <summary>
    /// A skin card adds one unlocked skin whatever its StackSize, which matches the way Stock
    /// counts skins.
    /// </summary>
    static int Gain(cardBehaviourScript card) { return card.CardType == LootType.Skin ? 1 : card.StackSize; }

    /// <summary>
    /// Single fails the test when no card, or more than one card, is on screen.
    /// </summary>
    static cardBehaviourScript ShownCard() { return Object.FindObjectsOfType<cardBehaviourScript>().Single(); }

    /// <summary>
    /// Press and release each get their own frame, so the scripts see the button go down and come
    /// up on separate frames.
    /// </summary>
    static void Tap() { Input.PressMouseButton(0); PlayerHost.Frame(); Input.ReleaseMouseButton(0); PlayerHost.Frame(); }

    // A loot pool with its card prefab (animator, face renderer) and blank card textures.
    static LootPool AddPool(GameObject host)
    {
        var prefabs = new GameObject("Prefabs");
        // Objects under an inactive parent never run Awake or Update, so the prefab templates stay
        // inert until they are instantiated.
        prefabs.SetActive(false);
        cardBehaviourScript card = Child<cardBehaviourScript>(prefabs, "Card");
        card.cardAnimator = card.gameObject.AddComponent<Animator>();
        Child<MeshRenderer>(card.gameObject, "Face");
        LootPool pool = host.AddComponent<LootPool>();
        // Five hero slots match the five heroes on the next line, and 20 tower slots match the 20
        // tower bars used elsewhere. The textures are left null on purpose.
        Inspect(pool, ("cardBase", card.gameObject), ("HeroTextures", new Texture[5]), ("TowerTextures", new Texture[20]),
            ("ConsumableTextures", new Texture[4]));
        foreach (string hero in new[] { "Scarlett", "Ragnar", "Alari", "Xterminate", "Larry" }) Set(pool, hero + "SkinTexture", new Texture[4]);
        return pool;
    }

    // The chest popup holding the tappable chest (three boxes, loot pool, card counter) in front of the camera.
    static LootBox MakeChest()
    {
        // The camera sits at z -10 and the mouse at the screen centre, so a Tap's ray hits the
        // chest's BoxCollider at the origin.
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0f, 0f, -10f);
        Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
        var popup = new GameObject("ChestOpeningPopUp");
        var chest = new GameObject("Chest", typeof(BoxCollider));
        chest.SetActive(false);
        chest.transform.SetParent(popup.transform);
        Set(chest.AddComponent<BoxAnimationBehaviour>(), "boxes", Enumerable.Range(0, 3).Select(i => Child<Animator>(chest, "Box" + i).gameObject).ToArray());
        AddPool(chest);
        LootBox box = chest.AddComponent<LootBox>();
        Inspect(box, ("cardCountTxt", Child<Text>(popup, "CardCount")), ("chestOpeningPopUp", popup));
        chest.SetActive(true);
        // The chest was activated while the popup was still active, so its Awake has already run.
        // The popup now stays hidden until OpenChest shows it.
        popup.SetActive(false);
        return box;
    }

    // What a chest button does once paid: show the popup with the chosen box and fill it.
    static Text OpenChest(LootBox box, int boxType)
    {
        box.transform.parent.gameObject.SetActive(true);
        box.GetComponent<BoxAnimationBehaviour>().setActiveBox(boxType);
        box.SetReady();
        // Relies on the "CardCount" name given in MakeChest.
        return box.transform.parent.Find("CardCount").GetComponent<Text>();
    }

    GuiShopCategory premiumCategory, standardCategory, itemsCategory;
    GuiShopBuyConfirmationPopup confirmPopup;
    GuiShopNotEnoughCurrencyPopup notEnoughPopup;
    GuiShopItemInventory inventory;
    Text coinsText;

    // The shop: three categories, both popups, the item inventory, the profile's events (a coin text on them) and the
    // updater handing currency and inventory updates on to categories and inventory.
    void BuildShop()
    {
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GuiShopEntry entry = Child<GuiShopEntry>(prefabs, "ShopEntry");
        Wire(entry, "entryImage", "entryNameText", "entryDescriptionText", "entryCostText", "buyButton");
        GuiShopItemInventoryItem item = Child<GuiShopItemInventoryItem>(prefabs, "InventoryItem");
        Wire(item, "itemIcon", "itemCountText");

        var events = new GameObject("PlayerProfile", typeof(PlayerProfileEvents)) { tag = "PlayerProfile" }.GetComponent<PlayerProfileEvents>();
        var coins = new GameObject("CoinsText", typeof(Text), typeof(GuiTextUpdater));
        coinsText = coins.GetComponent<Text>();
        events.uniqueGameDataEvents.currencyUpdateEvents.onPremiumCurrencyUpdate.AddListener(coins.GetComponent<GuiTextUpdater>().UpdateText);

        confirmPopup = Spawn<GuiShopBuyConfirmationPopup>("ConfirmPopup", p =>
        {
            Wire(p, "closeButton", "confirmButton", "confirmButtonText", "infoText");
            Inspect(p, ("confirmButtonTextKey", (HashedIdentifier)"Shop.Confirm"), ("infoTextKey", (HashedIdentifier)"Shop.ConfirmInfo"));
        });
        notEnoughPopup = Spawn<GuiShopNotEnoughCurrencyPopup>("NotEnoughPopup", p =>
        {
            Wire(p, "closeButton", "redirectButton", "redirectButtonText", "infoText");
            Inspect(p, ("standardCurrencyInfoTextKey", (HashedIdentifier)"Shop.NotEnoughStandard"),
                ("standardCurrencyRedirectButtonTextKey", (HashedIdentifier)"Shop.GetStandard"),
                ("premiumCurrencyInfoTextKey", (HashedIdentifier)"Shop.NotEnoughPremium"),
                ("premiumCurrencyRedirectButtonTextKey", (HashedIdentifier)"Shop.GetPremium"));
        });
        var txObject = new GameObject("ShopTransaction");
        txObject.SetActive(false);
        GuiShopTransaction tx = txObject.AddComponent<GuiShopTransaction>();
        GuiShopCategory Category(string id) => Spawn<GuiShopCategory>(id, c => Inspect(c, ("guiShopTransaction", tx), ("guiShopEntryPrefab", entry.gameObject),
            ("layoutGroupToPopulate", Child<VerticalLayoutGroup>(c.gameObject, "Layout")), ("shopCategoryId", (HashedIdentifier)id)));
        premiumCategory = Category("SHOP_CAT_PREMIUM_CURRENCY");
        standardCategory = Category("SHOP_CAT_STANDARD_CURRENCY");
        itemsCategory = Category("SHOP_CAT_ITEMS");
        Inspect(tx, ("guiShopNotEnoughCurrencyPopup", notEnoughPopup), ("guiShopBuyConfirmationPopup", confirmPopup),
            ("guiStandardCurrencyShopCategory", standardCategory), ("guiPremiumCurrencyShopCategory", premiumCategory));
        txObject.SetActive(true);
        inventory = Spawn<GuiShopItemInventory>("ItemInventory", i => Inspect(i,
            ("layoutGroupToPopulate", Child<VerticalLayoutGroup>(i.gameObject, "Layout")), ("shopItemInventoryItemPrefab", item.gameObject)));
        var categories = new List<GameObject> { premiumCategory.gameObject, standardCategory.gameObject, itemsCategory.gameObject };
        // Every category listens to both currencies, so each one can recolour its cost texts.
        MakeMenu(u => Inspect(u, ("guiStandardCurrencyUpdateListeners", categories), ("guiPremiumCurrencyUpdateListeners", categories),
            ("guiInventoryUpdateListeners", new List<GameObject> { inventory.gameObject })));
        PlayerHost.Frame();
    }

    static GuiShopEntry Entry(GuiShopCategory category, string id) { return category.GetComponentsInChildren<GuiShopEntry>().Single(e => e.name == id); }

    static void Buy(GuiShopCategory category, string id) { Press(Entry(category, id).GetComponentInChildren<Button>()); }

    [Fact]
    public void TheShopListsTheBackendsEntriesAndAffordableOrFreeBuysGrantTheGoods()
    {
        BootGame();
        PlayerProfileData.UniqueGameData data = GameGlobals.PlayerProfile.uniqueGameData;
        // Set before the shop is built, so the first cost colours already reflect 60 coins.
        data.PremiumCurrency = 60;
        BuildShop();
        Assert.Equal(new[] { "VG_PIRATE_COINS_100", "VG_PIRATE_COINS_320" }, premiumCategory.GetComponentsInChildren<GuiShopEntry>().Select(e => e.name));
        GuiShopEntry coins = Entry(premiumCategory, "VG_PIRATE_COINS_320");
        Assert.Equal(new[] { "2.99 $", "320 Pirate Coins", "A chest of 320 Pirate Coins." },
            new[] { "entryCostText", "entryNameText", "entryDescriptionText" }.Select(t => Shows(coins, t)));
        Assert.Equal("PirateCoins320", Get<Image>(coins, "entryImage").sprite.name);
        var credits = Get<TextMeshProUGUI>(Entry(standardCategory, "VG_IMPERIAL_CREDITS_500"), "entryCostText");
        var gift = Get<TextMeshProUGUI>(Entry(standardCategory, "VG_DAILY_GIFT"), "entryCostText");
        Assert.Equal(("<sprite name=\"PirateCoins\"/>50", Color.white), (credits.text, credits.color));
        Assert.Equal(("Free", Color.green), (gift.text, gift.color));
        Assert.Equal(3, itemsCategory.GetComponentsInChildren<GuiShopEntry>().Length);
        Assert.False(confirmPopup.gameObject.activeSelf || notEnoughPopup.gameObject.activeSelf);

        Buy(standardCategory, "VG_IMPERIAL_CREDITS_500");
        Assert.True(confirmPopup.gameObject.activeSelf);
        Assert.Equal(("Buy 500 Imperial Credits for 50 Pirate Coins?", "Buy"), (Shows(confirmPopup, "infoText"), Shows(confirmPopup, "confirmButtonText")));
        Press(Get<Button>(confirmPopup, "confirmButton"));
        Assert.False(confirmPopup.gameObject.activeSelf);
        // The credits cost 50 coins, so 60 - 50 leaves 10, and the coin text follows through the
        // profile event.
        Assert.Equal((500u, 10u, "10"), (data.StandardCurrency, data.PremiumCurrency, coinsText.text));

        Buy(standardCategory, "VG_DAILY_GIFT");
        Buy(premiumCategory, "VG_PIRATE_COINS_100");
        Assert.False(confirmPopup.gameObject.activeSelf);
        // The free gift adds 50 credits (500 + 50) with no confirmation. Pressing the 100-coin
        // entry opens no popup and leaves the coins at 10.
        Assert.Equal((550u, 10u), (data.StandardCurrency, data.PremiumCurrency));

        Buy(itemsCategory, "VG_RESOURCE_PACK");
        Press(Get<Button>(confirmPopup, "confirmButton"));
        // The resource pack costs 200 credits: 550 - 200 = 350.
        Assert.Equal((350u, 1u), (data.StandardCurrency, data.inventory.GetItemCount((HashedIdentifier)"ITEM_RESOURCE_PACK")));
        Assert.Equal("1", Shows(inventory.GetComponentsInChildren<GuiShopItemInventoryItem>().Single(i => i.name == "ITEM_RESOURCE_PACK"), "itemCountText"));
    }

    [Fact]
    public void UnaffordableBuyOpensTheNotEnoughPopupWhichLeadsToTheCurrencyShop()
    {
        BootGame();
        BuildShop();
        PlayerProfileData.UniqueGameData data = GameGlobals.PlayerProfile.uniqueGameData;
        Assert.Equal(Color.red, Get<TextMeshProUGUI>(Entry(standardCategory, "VG_IMPERIAL_CREDITS_500"), "entryCostText").color);

        Buy(standardCategory, "VG_IMPERIAL_CREDITS_500");
        Assert.False(confirmPopup.gameObject.activeSelf);
        Assert.True(notEnoughPopup.gameObject.activeSelf);
        Assert.Equal(("You need more Pirate Coins.", "Get Pirate Coins"), (Shows(notEnoughPopup, "infoText"), Shows(notEnoughPopup, "redirectButtonText")));
        Press(Get<Button>(notEnoughPopup, "redirectButton"));
        // The redirect closes the popup and swaps the standard category for the premium one.
        Assert.False(notEnoughPopup.gameObject.activeSelf || standardCategory.gameObject.activeSelf);
        Assert.True(premiumCategory.gameObject.activeSelf);

        // Coins spent elsewhere while the confirmation is open: the confirmed buy is refused.
        standardCategory.gameObject.SetActive(true);
        data.PremiumCurrency = 50;
        Buy(standardCategory, "VG_IMPERIAL_CREDITS_500");
        Assert.True(confirmPopup.gameObject.activeSelf);
        // 50 coins exactly affords the entry, so the popup opens. Dropping to 49 before confirming
        // must leave both balances untouched.
        data.PremiumCurrency = 49;
        Press(Get<Button>(confirmPopup, "confirmButton"));
        Assert.Equal((0u, 49u), (data.StandardCurrency, data.PremiumCurrency));
    }

    [Fact]
    public void APaidChestOpensAndEachTapRevealsACardIntoTheStock()
    {
        PlayerProfileGuiUpdater menu = MakeMenu();
        mySave.save.ImperialCredits = 1500;
        LootBox box = MakeChest();
        chestPopUp info = Spawn<chestPopUp>("ChestInfo", c => Wire(c, "chestTitleText", "chestListText"));

        info.ChestPopup(0);
        Assert.Equal(("Regular Chest", "Imperial Credits\nHero and tower cards\nA chance of a rare card"), (info.chestTitleText.text, info.chestListText.text));
        // The cheap box costs 1000 credits: 1500 - 1000 = 500.
        menu.PayCheapBox();
        Assert.Equal((500, "500"), (mySave.save.ImperialCredits, menu.creditsText.text));
        Text count = OpenChest(box, 0);
        int cards = int.Parse(count.text);
        Assert.InRange(cards, 4, 6);
        // The count text shows the cards still to come, so after the first tap it reads cards - 1.
        for (int left = cards - 1; left >= 0; left--)
        {
            int before = Stock();
            Tap();
            cardBehaviourScript card = ShownCard();
            Assert.Equal(left.ToString(), count.text);
            Assert.True(Gain(card) > 0);
            Assert.Equal(before + Gain(card), Stock());
            Assert.Equal(mySave.save.ImperialCredits.ToString(), menu.creditsText.text);
            Tap(); // still turning: the tap is ignored
            Assert.Same(card, ShownCard());
            Assert.Equal(left.ToString(), count.text);
            // Ends the turn, so the next tap is taken.
            card.cardAnimator.Play("Idle");
        }
        // After the last card, one tap clears the card and the next closes the popup.
        Tap();
        Assert.Empty(Object.FindObjectsOfType<cardBehaviourScript>());
        Tap();
        Assert.False(box.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void CoinsBuyReinforcementEnergyAndCreditPacksOnlyWhenEnoughAndAnUnlockedButtonPaysItsPrice()
    {
        PlayerProfileGuiUpdater menu = MakeMenu();
        mySave save = mySave.save;
        (save.PirateCoins, save.ImperialCredits) = (40, 999);
        // With 40 coins and 999 credits, every one of these buys is refused, and reinforcements
        // and energy stay at the save's 15.
        menu.PayCheapBox(); menu.PayMediumBox(); menu.PayBigBox();
        menu.BuyReinforce(7); menu.BuyEnergy(15); menu.BuyImperialCredits(2500); menu.BuyReinforce(4);
        Assert.Equal((40, 999, 15, 15), (save.PirateCoins, save.ImperialCredits, save.currentReinforceNumber, save.currentEnergyNumber));

        (save.PirateCoins, save.ImperialCredits) = (300, 0);
        // 300 coins less the three packs leaves 115, so together they cost 185. Reinforcements go
        // 15 + 7 = 22 and energy goes 15 + 3 = 18.
        menu.BuyReinforce(7); menu.BuyEnergy(3); menu.BuyImperialCredits(2500);
        Assert.Equal((115, 22, 18, 2500), (save.PirateCoins, save.currentReinforceNumber, save.currentEnergyNumber, save.ImperialCredits));
        Assert.Equal(("115", "22", "18", "2500"), (menu.pirateCoinsText.text, menu.reinforceText.text, menu.energyText.text, menu.creditsText.text));
        // Load brings back 115, so the buys were saved.
        save.PirateCoins = 0;
        save.Load();
        Assert.Equal(115, save.PirateCoins);

        var lockSign = new GameObject("Lock");
        FilthyRichCheck price = Spawn<FilthyRichCheck>("Price", f =>
        {
            f.gameObject.AddComponent<Button>();
            Inspect(f, ("ppGU", menu), ("currency", PlayerProfileGuiUpdater.Currency.coins), ("cost", 200), ("lockObj", lockSign));
        });
        PlayerHost.Frame();
        Assert.Equal((false, true), (price.GetComponent<Button>().interactable, lockSign.activeSelf));
        // 215 coins now covers the cost of 200. The button unlocks on the next frame, and paying
        // leaves 15.
        save.PirateCoins = 215;
        PlayerHost.Frame();
        Assert.Equal((true, false), (price.GetComponent<Button>().interactable, lockSign.activeSelf));
        price.PayPrice();
        Assert.Equal((15, "15"), (save.PirateCoins, menu.pirateCoinsText.text));
        PlayerHost.Frame();
        // 15 coins is below 200, so the lock returns on the following frame.
        Assert.True(lockSign.activeSelf);
    }

    [Fact]
    public void FreeChestsWaitOutTheirTimerBeforeTheFreeButtonsReturn()
    {
        MakeMenu();
        mySave.save.LastFreeSailorChest = mySave.save.LastFreeEpicChest = DateTime.UtcNow.AddMinutes(-1);
        string[] free = { "freeButtonSailor", "freeButtonEpic", "getFreeSailor", "getFreeEpic" }, buy = { "buyButtonSailor", "buyButtonEpic", "buySailor", "buyEpic" };
        FreeChestManager chests = Spawn<FreeChestManager>("FreeChests", m =>
        {
            Wire(m, free.Concat(buy).Append("freeSailorChestTxt").Append("freeEpicChestTxt").ToArray());
            // The free buttons start hidden, so the first frame must be what turns them on.
            foreach (string f in free) Get<GameObject>(m, f).SetActive(false);
            Inspect(m, ("coolDownSailor", 4.0), ("coolDownEpic", 30.0));
        });
        string Shown() => string.Concat(free.Concat(buy).Select(n => Get<GameObject>(chests, n).activeSelf ? "1" : "0"));
        PlayerHost.Frame();
        Assert.Equal("11110000", Shown());
        Assert.False(Get<Text>(chests, "freeSailorChestTxt").gameObject.activeSelf);

        chests.GrabFreeChest(0);
        chests.GrabFreeChest(1);
        PlayerHost.Frames(2);
        // Grabbing restarts each timer. A moment later, 4.0 shows as 3h 59min, and 30.0 (29h
        // 59min) shows as 1d 5h.
        Assert.Equal(("Free Chest in <color=red>3h 59min</color>", "Free Chest in <color=red>1d 5h</color>"),
            (Shows(chests, "freeSailorChestTxt"), Shows(chests, "freeEpicChestTxt")));
        Assert.Equal("00001111", Shown());
    }

    [Fact]
    public void AMainMenuBonusCardAppearsAfterItsCooldownAndATapGivesItsLoot()
    {
        MakeMenu();
        // Five hours back against a cooldown of 4, so one bonus card is due within the next
        // frames.
        mySave.save.LastCardSpawn = DateTime.UtcNow.AddHours(-5);
        LootPool pool = AddPool(new GameObject("LootPool"));
        List<GameObject> bonusCards = Enumerable.Range(0, 3).Select(i =>
        {
            var bonus = new GameObject("BonusCard" + i);
            bonus.SetActive(false);
            Child<Image>(bonus, "Chest");
            LootCard lootCard = bonus.AddComponent<LootCard>();
            Inspect(lootCard, ("lootPool", pool), ("exclusiveMax", 3));
            bonus.AddComponent<MainMenuChestRewardGiver>();
            return bonus;
        }).ToList();
        Spawn<MainMenuChest>("MainMenuChest", c => { Set(c, "coolDownTime", 4); c.cards = bonusCards; c.world1Cards = bonusCards; });
        PlayerHost.Frames(3);
        // Exactly one of the three bonus cards may be shown.
        GameObject shown = bonusCards.Single(c => c.activeSelf);

        int before = Stock();
        shown.GetComponent<MainMenuChestRewardGiver>().GiveReward();
        Assert.False(shown.transform.Find("Chest").gameObject.activeSelf);
        cardBehaviourScript card = ShownCard();
        Assert.Equal(before + Gain(card), Stock());
        card.cardAnimator.Play("Idle");
        Tap();
        Assert.Empty(Object.FindObjectsOfType<cardBehaviourScript>());
        Assert.False(shown.activeSelf);
        Assert.True(shown.transform.Find("Chest").gameObject.activeSelf);
    }

    [Fact]
    public void AdsGiveFreeChestsUntilTheLimitThenTheButtonWaitsOutTheCooldown()
    {
        MakeMenu();
        LootBox box = MakeChest();
        ShowAd ads = Spawn<ShowAd>("AdManager", a => a.ChestButton = Child<Button>(null, "FreeChest"));
        ads.ChestButton.onClick.AddListener(() => OpenChest(box, 0));
        Button watch = Child<Button>(null, "WatchAd");
        var timerPanel = new GameObject("TimerPanel");
        timerPanel.SetActive(false);
        AdWatchChestCoolDown limit = Spawn<AdWatchChestCoolDown>("AdChest", c => Inspect(c, ("coolDownTxt", Child<Text>(timerPanel, "Timer")),
            ("adWatchButton", watch.gameObject), ("coolDownAdWatch", 2.0), ("AdWatchCountBeforCoolDown", 2)));
        watch.onClick.AddListener(() => { ads.DisplyAdMenu(); limit.WatchAd(); });

        // The ad's reward opens the chest one frame later, not during the press.
        Press(watch);
        Assert.False(box.transform.parent.gameObject.activeSelf);
        PlayerHost.Frame();
        Assert.True(box.transform.parent.gameObject.activeSelf && watch.gameObject.activeSelf);
        // The second ad reaches the limit of 2, so the button hides and the timer panel takes its
        // place.
        Press(watch);
        PlayerHost.Frames(2);
        Assert.False(watch.gameObject.activeSelf);
        Assert.Equal("Available in <color=red>1h</color>", timerPanel.GetComponentInChildren<Text>().text);

        mySave.save.LastAdWatched = DateTime.UtcNow.AddMinutes(-1);
        PlayerHost.Frame();
        Assert.Equal((true, false, 0), (watch.gameObject.activeSelf, timerPanel.activeSelf, mySave.save.CurrentWatchedAds));
    }

    [Fact]
    public void AnAdForCoinsPaysOnceAndLocksItsButtonUntilTheCooldownIsOver()
    {
        PlayerProfileGuiUpdater menu = MakeMenu();
        ShowAd ads = Spawn<ShowAd>("AdManager", a => Set(a, "ppGU", menu));
        Button watch = Child<Button>(null, "WatchForCoins");
        var price = new GameObject("Price");
        Coin_Credit_Cooldown coinAd = Spawn<Coin_Credit_Cooldown>("CoinAd", c =>
        {
            Wire(c, "coolDownTxt");
            Inspect(c, ("coolDown", 1.0), ("pricePanel", price), ("button", watch), ("currency", Coin_Credit_Cooldown.CurrencyType.Coin));
        });
        watch.onClick.AddListener(() => { ads.DisplyAdCurrency(coinAd); coinAd.WatchAd(); });
        PlayerHost.Frame();
        Assert.True(watch.interactable);

        Press(watch);
        PlayerHost.Frame();
        // One coin ad pays 10 coins, and the button and price hide while the cooldown runs.
        Assert.Equal((10, "10"), (mySave.save.PirateCoins, menu.pirateCoinsText.text));
        Assert.Equal((false, false), (watch.interactable, price.activeSelf));
        Assert.Equal("Available in <color=red>59min</color>", Shows(coinAd, "coolDownTxt"));
        // Pressing during the cooldown must pay nothing more.
        Press(watch);
        PlayerHost.Frames(2);
        Assert.Equal(10, mySave.save.PirateCoins);

        mySave.save.LastCoin = DateTime.UtcNow.AddSeconds(-1);
        PlayerHost.Frame();
        Assert.Equal((true, true), (watch.interactable, price.activeSelf));
    }

    [Fact]
    public void VictoryCardsTurnOnTapsAndAnAdAddsAFifthOfEachAsBonus()
    {
        MakeMenu();
        // Marks level 0 as won, so level 0 ends up unlocked.
        mySave.save.currentInt = 1;
        Spawn<ShowAd>("AdManager");
        List<GameObject> cards = Enumerable.Range(0, 3).Select(i =>
        {
            var card = new GameObject("Card" + i, typeof(Animator));
            Child<Image>(card, "Picture");
            Child<Text>(Child<RectTransform>(card, "Amount").gameObject, "Text");
            return card;
        }).ToList();
        Button next = Child<Button>(null, "Continue"), watch = Child<Button>(null, "WatchAd");
        next.gameObject.SetActive(false); watch.gameObject.SetActive(false);
        VictoryCardReward reward = Spawn<VictoryCardReward>("Victory", v =>
            Inspect(v, ("cards", cards), ("button", next), ("adWatchButton", watch), ("lootPool", AddPool(v.gameObject))));
        watch.onClick.AddListener(reward.WatchAd);
        // Keeps only the text after the closing size tag, which holds the amount and, after the
        // ad, the coloured bonus.
        string[] Amounts() => cards.Select(c => c.GetComponentInChildren<Text>().text.Split("</size>")[1]).ToArray();
        int before = Stock();
        // Each tap turns one of the three cards.
        for (int i = 0; i < 3; i++) Tap();
        PlayerHost.Frame();
        Assert.True(next.gameObject.activeSelf && watch.gameObject.activeSelf && mySave.save.unlockedLevels[0]);
        int[] given = Amounts().Select(int.Parse).ToArray();
        Assert.Equal(before + given.Sum(), Stock());

        Press(watch);
        PlayerHost.Frame();
        Assert.False(watch.gameObject.activeSelf);
        // The bonus is a fifth rounded up: 7 gives ceil(1.4) = 2, and 5 gives 1.
        int[] bonus = given.Select(g => Mathf.CeilToInt(g * 0.2f)).ToArray();
        Assert.Equal(given.Select((g, i) => g + "<color=#52FF00>+" + bonus[i] + "</color>"), Amounts());
        Assert.Equal(before + given.Sum() + bonus.Sum(), Stock());
    }

    [Fact]
    public void ALostLevelsAdSavesTheRestartAndReloadsTheLevel()
    {
        int loads = 0;
        PlayerHost.SetBuildScenes("Level1");
        // Counts scene loads. The LoadScene call below is the first, and the ad's reload has to be
        // the second.
        PlayerHost.RegisterScene("Level1", () => loads++);
        SceneManager.LoadScene("Level1");
        PlayerHost.Frame();
        MakeMenu();
        Spawn<ShowAd>("AdManager");
        var level = new GameObject("Level");
        level.SetActive(false);
        LevelSettings settings = level.AddComponent<LevelSettings>();
        settings.m_difficult = new List<Difficult> { new Difficult { startingCredit = 100 } };
        GameGlobals.levelSession = level.AddComponent<LevelSession>();
        // LevelSettings is an auto-property, so it is set through its compiler-named backing
        // field.
        Set(GameGlobals.levelSession, "<LevelSettings>k__BackingField", settings);
        LostMenu lost = Spawn<LostMenu>("LostMenu", m =>
        {
            Wire(m, "speechBubbleTxt", "buttonTxt");
            Set(m, "gameController", level.AddComponent<GameController>());
        });
        PlayerHost.Frame();
        // With a starting credit of 100, the button offers +25.
        Assert.Equal("+25", Shows(lost, "buttonTxt"));

        lost.WatchAd();
        PlayerHost.Frames(2);
        Assert.Equal(2, loads);
        mySave.save.restart = false;
        // Load must bring back true, so the restart flag reached the save file.
        mySave.save.Load();
        Assert.True(mySave.save.restart);
    }

    [Fact]
    public void AnInAppPurchaseGivesItsCoinsOnlyWhenThePlayerPays()
    {
        PlayerProfileGuiUpdater menu = MakeMenu();
        Spawn<Purchaser>("Purchaser");
        PlayerHost.Frames(2);

        // These purchases are never completed, so neither coins nor NoAds may be granted.
        menu.Buy320PirateCoins();
        PlayerHost.Frames(2);
        menu.BuyNoAds();
        PlayerHost.Frames(2);
        Assert.Equal((0, 0), (mySave.save.PirateCoins, PlayerPrefs.GetInt("NoAds")));

        menu.Buy1100PirateCoins();
        // Only a completed purchase pays out, and it must report one as pending.
        Assert.True(StandInStore.CompletePendingPurchase());
        Assert.Equal((1100, "1100"), (mySave.save.PirateCoins, menu.pirateCoinsText.text));
        menu.BuyNoAds();
        StandInStore.CompletePendingPurchase();
        Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
        mySave.save.PirateCoins = 0;
        mySave.save.Load();
        Assert.Equal(1100, mySave.save.PirateCoins);
    }

    [Fact]
    public void TowerCardsAndCreditsLevelUpATowerAndShortOnesDoNot()
    {
        PlayerProfileGuiUpdater menu = MakeMenu();
        mySave save = mySave.save;
        (save.TowerCardsOwned[3], save.TowerCardsOwned[5], save.ImperialCredits) = (10, 8, 1000);
        var screen = new GameObject("TowerCards");
        screen.SetActive(false);
        TowerUpgradeMenu towers = screen.AddComponent<TowerUpgradeMenu>();
        ProgressImageBehaviour[] bars = Enumerable.Range(0, 20).Select(i => Spawn<ProgressImageBehaviour>("Tower" + i, b =>
        {
            Wire(b, "BarComponent", "upgradeTxt", "lvlTxt");
            Inspect(b, ("ppgu", menu), ("tUM", towers));
        })).ToArray();
        Set(towers, "towerProgressImages", bars);
        // The bars get one frame while the menu is still inactive. The menu is switched on only
        // after that.
        PlayerHost.Frame();
        screen.SetActive(true);
        (string, string) Texts(int i) => (Shows(bars[i], "upgradeTxt"), Shows(bars[i], "lvlTxt"));
        Assert.Equal((("Upgrade", "1"), 1f, ("0/8", "1")), (Texts(3), bars[3].BarComponent.fillAmount, Texts(4)));

        // The upgrade costs 400 credits and 8 cards: 1000 - 400 = 600 and 10 - 8 = 2, and level 2
        // needs 18.
        bars[3].LevelUpTower(3);
        Assert.Equal((600, "600", ("2/18", "2")), (save.ImperialCredits, menu.creditsText.text, Texts(3)));
        // Refused, since 2 cards is short of 18. Tower 5 below is refused too, since 399 credits
        // is short of 400.
        bars[3].LevelUpTower(3);
        save.ImperialCredits = 399;
        bars[5].LevelUpTower(5);
        Assert.Equal((2, 1, 399), (save.TowerLevel[3], save.TowerLevel[5], save.ImperialCredits));
        (save.TowerLevel[5], save.TowerCardsOwned[5], save.ImperialCredits) = (20, 400, 30000);
        // Level 20 takes no upgrade even with 400 cards and 30000 credits.
        bars[5].LevelUpTower(5);
        Assert.Equal((20, 30000), (save.TowerLevel[5], save.ImperialCredits));
    }

    Outfits outfits;
    Fillbar scarlettBar, ragnarBar;
    GameObject heroBars;

    // The hero screen: outfits, the card upgrade button with its texts and popup, tagged hero card bars and their updater.
    CardUpgradeButton MakeHeroScreen(PlayerProfileGuiUpdater menu)
    {
        outfits = Spawn<Outfits>("Outfits", o =>
        {
            Wire(o, "levelText", "heroName", "skillImage", "skillImage2", "skillBG", "skillBG2", "SkillImage3", "profilepic", "skillDes",
                "heroSkinPics_Scarlett", "confirm", "buttonText", "Runway");
            // Gives the confirm button a graphic of its own.
            o.confirm.targetGraphic = o.confirm.gameObject.AddComponent<Image>();
            o.scarletOutfits = Enumerable.Range(0, 5).Select(i => new Sprite { name = "Scarlett" + i }).ToArray();
        });
        Fillbar Bar(string tag) => Spawn<Fillbar>(tag + "Bar", f =>
        {
            f.tag = tag;
            Wire(f, "CardsCount", "Filling", "HeroLevelCount");
            f.Filling.AddComponent<Image>();
            Set(f, "ppgu", menu);
        });
        scarlettBar = Bar("scarlet");
        ragnarBar = Bar("ragnar");
        HeroLocaManager popup = Spawn<HeroLocaManager>("HeroPopup", h => Wire(h, "heroDescription", "heroSkillDescription", "heroName",
            "skill1Description", "skill2Description", "health", "damage", "armor", "attackSpeed", "skill1Name", "skill2Name"));
        heroBars = new GameObject("HeroBars");
        heroBars.SetActive(false);
        Set(heroBars.AddComponent<FillbarUpdater>(), "Fillbars", new[] { scarlettBar.gameObject, ragnarBar.gameObject });
        return Spawn<CardUpgradeButton>("UpgradeButton", b =>
        {
            b.gameObject.AddComponent<Image>();
            b.gameObject.AddComponent<Button>();
            Wire(b, "DMGText", "HealthText", "ArmorText", "ATKSpeedText", "UpdateDMGText", "UpdateHealthText", "buttonText", "upgradeText",
                "cardsNeededText", "notEnoughCardsText", "creditImage", "CardImage", "shield", "heroDescription");
            Inspect(b, ("outfits", outfits), ("locaManager", popup), ("scarlettFillbar", scarlettBar), ("ragnarFillbar", ragnarBar),
                ("CardSprites", new Sprite[5]));
        });
    }

    [Fact]
    public void HeroCardsAndCreditsLevelUpAHeroAndTheScreenFollows()
    {
        PlayerProfileGuiUpdater menu = MakeMenu();
        mySave save = mySave.save;
        (save.ScarlettCardsOwned, save.ImperialCredits) = (12, 2000);
        // Scarlett holds 12 of the 10 cards that level 1 needs.
        CardUpgradeButton upgrade = MakeHeroScreen(menu);
        PlayerHost.Frame();
        Assert.Equal(("12/10", "1"), (scarlettBar.CardsCount.text, scarlettBar.HeroLevelCount.text));
        outfits.ScarletSkins();
        upgrade.SetCardPic(0);
        Assert.Equal(("600", "12/10", "20", "+2"), (Shows(upgrade, "buttonText"), Shows(upgrade, "cardsNeededText"), Shows(upgrade, "DMGText"), Shows(upgrade, "UpdateDMGText")));
        Assert.True(upgrade.GetComponent<Button>().enabled);
        // 600 credits and 10 cards: 2000 - 600 = 1400 and 12 - 10 = 2. Damage goes 20 + 2 = 22,
        // and the next level needs 22 cards.
        upgrade.UpgradeHeroCard();
        Assert.Equal((2, 2, 22, 1400), (save.ScarlettLevel, save.ScarlettCardsOwned, save.ScarlettCardsNeeded, save.ImperialCredits));
        Assert.Equal(("2/22", "2", "2", "1400"), (scarlettBar.CardsCount.text, scarlettBar.HeroLevelCount.text, outfits.levelText.text, menu.creditsText.text));
        Assert.Equal(("22", "2/22"), (Shows(upgrade, "DMGText"), Shows(upgrade, "cardsNeededText")));
        Assert.Equal((false, true), (upgrade.GetComponent<Button>().enabled, Get<Text>(upgrade, "notEnoughCardsText").enabled));
        Assert.Equal("Unlocked at Level 3", Get<HeroLocaManager>(upgrade, "locaManager").skill1Description.text);
        // Refused, since 2 cards is short of 22.
        upgrade.UpgradeHeroCard();
        Assert.Equal(2, save.ScarlettLevel);

        // Cards won elsewhere show when the hero bars come back; a bar's own level-up button spends the credits.
        save.RagnarCardsOwned = 15;
        heroBars.SetActive(true);
        Assert.Equal("15/10", ragnarBar.CardsCount.text);
        // 15 - 10 leaves 5 cards, and 1400 - 600 leaves 800 credits. The second press is refused.
        ragnarBar.Level_Up_Button_Ragnar();
        Assert.Equal((2, 5, 800), (save.RagnarLevel, save.RagnarCardsOwned, save.ImperialCredits));
        ragnarBar.Level_Up_Button_Ragnar();
        Assert.Equal((2, 800), (save.RagnarLevel, save.ImperialCredits));
        (save.ScarlettLevel, save.ScarlettCardsOwned, save.ImperialCredits) = (20, 400, 40000);
        // At level 20, no level-up happens even with 400 cards and 40000 credits.
        scarlettBar.GetCardStats();
        scarlettBar.Level_Up_Button_Scarlett();
        Assert.Equal((20, 40000), (save.ScarlettLevel, save.ImperialCredits));
    }

    [Fact]
    public void SkillSlotsShowTheirStateAndABoughtSlotPlaysTheSpendAnimation()
    {
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        SpendAnimationReference.instance.m_spendPointAnimation = Child<Transform>(prefabs, "SpendPoint").gameObject;
        SkillPointSlot slot = Spawn<SkillPointSlot>("Slot", s =>
        {
            foreach (string icon in new[] { "Bought", "Unlocked", "Locked" }) Child<Image>(s.gameObject, icon);
            s.m_offsetForAnimationSpendPoint = Vector3.up;
        });
        slot.transform.position = new Vector3(2f, 0f, 0f);
        PlayerHost.Frame();
        string Shown() => string.Concat(new[] { slot.bought, slot.unlocked, slot.locked }.Select(g => g.activeSelf ? "1" : "0"));
        Transform[] Spent() => Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("SpendPoint")).ToArray();

        // Buying straight from locked plays no spend animation.
        slot.SetLocked();
        Assert.Equal("001", Shown());
        slot.SetBought();
        Assert.Equal(("100", 0), (Shown(), Spent().Length));
        slot.SetUnlocked();
        Assert.Equal("010", Shown());
        // Buying from unlocked plays one animation at the slot's position plus its offset: (2,0,0)
        // + (0,1,0) = (2,1,0).
        slot.SetBought();
        Assert.Equal(("100", new Vector3(2f, 1f, 0f)), (Shown(), Spent().Single().position));
    }

    [Fact]
    public void AnOutfitChosenOnTheHeroScreenIsSavedAndWornByTheHero()
    {
        PlayerProfileGuiUpdater menu = MakeMenu();
        var outfitLocks = new GameObject("OutfitLocks").AddComponent<SkinUnlocker>();
        Button[] outfitButtons = Enumerable.Range(0, 20).Select(i => Child<Button>(null, "Outfit" + i)).ToArray();
        foreach (Button b in outfitButtons) b.interactable = false;
        Set(outfitLocks, "skinButtons", outfitButtons);
        Spawn<References>("References", r => Set(r, "skinUnlocker", outfitLocks));
        MakeHeroScreen(menu);
        PlayerHost.Frame();
        // The mercenary skin card unlocks outfit button 1 and leaves button 0 locked.
        Spawn<cardBehaviourScript>("SkinCard", c => { c.CardType = LootType.Skin; c.SkinRefs = "ScarlettMercenarySkin"; }).GiveLoot();
        Assert.Equal((true, false), (outfitButtons[1].interactable, outfitButtons[0].interactable));

        outfits.ScarletSkins();
        Assert.Equal(("Active", false), (outfits.buttonText.text, outfits.confirm.interactable));
        outfits.OnButtonRightDown();
        Assert.Equal(("Confirm", true, "Scarlett1"), (outfits.buttonText.text, outfits.confirm.interactable, outfits.Runway.sprite.name));
        // With five sprites, stepping left from 1 goes to 0 and then wraps round to 4.
        outfits.OnButtonLeftDown();
        outfits.OnButtonLeftDown();
        Assert.Equal("Scarlett4", outfits.Runway.sprite.name);
        outfitButtons[1].gameObject.AddComponent<MainOutfitSelection>().SelectSkin();
        // Choosing outfit 2 stores index 2 both in PlayerPrefs and in skinIndex.
        outfits.ClickedOnSkin(2);
        Assert.Equal(("Active", 2, 2), (outfits.buttonText.text, PlayerPrefs.GetInt("scarletStringIndex"), MainOutfitSelection.skinIndex[HeroName.Scarlett]));
        Assert.Equal(Color.white, outfitButtons[1].colors.normalColor);

        // The material only needs to be recognisable by reference, so it carries no shader.
        var mercenary = new Material((Shader)null) { name = "Mercenary" };
        CheckForSkin hero = Spawn<CheckForSkin>("Scarlett", c =>
        {
            c.tag = "scarlet";
            c.gameObject.AddComponent<MeshRenderer>();
            c.mercenary = mercenary;
        });
        Assert.Same(mercenary, hero.GetComponent<Renderer>().material);
    }
}
