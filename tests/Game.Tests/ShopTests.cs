using System;
using System.Linq;
using GameSparks.Core;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShopTests : PlayerTest
{
    public ShopTests() { GSBackend.Reset(); }

    public override void Dispose()
    {
        if (GameGlobals.PlayerProfile != null && !PlayerHost.Quit()) PlayerHost.RunUntil(() => PlayerHost.HasQuit);
        base.Dispose();
    }

    // Boots the game's services as Unity does (PreLoader, then MainMenu) and waits for the profile and the shop catalogue.
    protected static void BootGame()
    {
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

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    static void Press(Button button) { button.OnPointerClick(null); }

    // The menu's save and its currency texts (the updater links itself to the save); the save is then loaded as a
    // returning player's file at level 30 loads.
    static PlayerProfileGuiUpdater MakeMenu(Action<PlayerProfileGuiUpdater> inspector = null)
    {
        mySave save = Spawn<mySave>("SaveManager", s => s.skinUnlocker = Child<SkinUnlocker>(null, "Skins"));
        PlayerProfileGuiUpdater menu = Spawn<PlayerProfileGuiUpdater>("Currencies", u =>
        {
            u.reinforceText = Child<Text>(null, "Rein"); u.energyText = Child<Text>(null, "Energy");
            u.creditsText = Child<Text>(null, "Credits"); u.pirateCoinsText = Child<Text>(null, "Coins");
            inspector?.Invoke(u);
        });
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

    static int Gain(cardBehaviourScript card) { return card.CardType == LootType.Skin ? 1 : card.StackSize; }

    static void Tap()
    {
        Input.PressMouseButton(0);
        PlayerHost.Frame();
        Input.ReleaseMouseButton(0);
        PlayerHost.Frame();
    }

    static cardBehaviourScript ShownCard() { return UnityEngine.Object.FindObjectsOfType<cardBehaviourScript>().Single(); }

    // A loot pool on host with its card prefab (an animated card with its face renderer) and blank card textures.
    static LootPool AddPool(GameObject host)
    {
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        cardBehaviourScript card = Child<cardBehaviourScript>(prefabs, "Card");
        card.cardAnimator = card.gameObject.AddComponent<Animator>();
        Child<MeshRenderer>(card.gameObject, "Face");
        LootPool pool = host.AddComponent<LootPool>();
        Set(pool, "cardBase", card.gameObject);
        Set(pool, "HeroTextures", new Texture[5]);
        Set(pool, "TowerTextures", new Texture[20]);
        Set(pool, "ConsumableTextures", new Texture[4]);
        foreach (string hero in new[] { "Scarlett", "Ragnar", "Alari", "Xterminate", "Larry" }) Set(pool, hero + "SkinTexture", new Texture[4]);
        return pool;
    }

    // The chest screen: a popup holding the tappable chest (three box models, loot pool, card counter), seen by the camera.
    static LootBox MakeChest()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0f, 0f, -10f);
        Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
        var popup = new GameObject("ChestOpeningPopUp");
        var chest = new GameObject("Chest", typeof(BoxCollider));
        chest.SetActive(false);
        chest.transform.SetParent(popup.transform);
        Set(chest.AddComponent<BoxAnimationBehaviour>(), "boxes", Enumerable.Range(0, 3).Select(i => Child<Animator>(chest, "Box" + i).gameObject).ToArray());
        AddPool(chest);
        LootBox box = chest.AddComponent<LootBox>();
        Set(box, "cardCountTxt", Child<Text>(popup, "CardCount"));
        Set(box, "chestOpeningPopUp", popup);
        chest.SetActive(true);
        popup.SetActive(false);
        return box;
    }

    // What a chest button does after paying: show the popup with the chosen box and fill it.
    static Text OpenChest(LootBox box, int boxType)
    {
        box.transform.parent.gameObject.SetActive(true);
        box.GetComponent<BoxAnimationBehaviour>().setActiveBox(boxType);
        box.SetReady();
        return box.transform.parent.Find("CardCount").GetComponent<Text>();
    }

    GuiShopCategory premiumCategory, standardCategory, itemsCategory;
    GuiShopBuyConfirmationPopup confirmPopup;
    GuiShopNotEnoughCurrencyPopup notEnoughPopup;
    GuiShopItemInventory inventory;
    Text coinsText;

    // The menu's shop as the scene holds it: three categories, the two popups, the item inventory, the profile's events
    // and the updater that hands them on to the categories and the inventory.
    void BuildShop()
    {
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GuiShopEntry entry = Child<GuiShopEntry>(prefabs, "ShopEntry");
        Set(entry, "entryImage", Child<Image>(entry.gameObject, "Image"));
        Set(entry, "entryNameText", Child<TextMeshProUGUI>(entry.gameObject, "Name"));
        Set(entry, "entryDescriptionText", Child<TextMeshProUGUI>(entry.gameObject, "Description"));
        Set(entry, "entryCostText", Child<TextMeshProUGUI>(entry.gameObject, "Cost"));
        Set(entry, "buyButton", Child<Button>(entry.gameObject, "Buy"));
        GuiShopItemInventoryItem item = Child<GuiShopItemInventoryItem>(prefabs, "InventoryItem");
        Set(item, "itemIcon", Child<Image>(item.gameObject, "Icon"));
        Set(item, "itemCountText", Child<TextMeshProUGUI>(item.gameObject, "Count"));

        var events = new GameObject("PlayerProfile", typeof(PlayerProfileEvents)) { tag = "PlayerProfile" }.GetComponent<PlayerProfileEvents>();
        var coins = new GameObject("CoinsText", typeof(Text), typeof(GuiTextUpdater));
        coinsText = coins.GetComponent<Text>();
        events.uniqueGameDataEvents.currencyUpdateEvents.onPremiumCurrencyUpdate.AddListener(coins.GetComponent<GuiTextUpdater>().UpdateText);

        confirmPopup = Spawn<GuiShopBuyConfirmationPopup>("ConfirmPopup", p =>
        {
            Set(p, "closeButton", Child<Button>(p.gameObject, "Close"));
            Set(p, "confirmButton", Child<Button>(p.gameObject, "Confirm"));
            Set(p, "confirmButtonText", Child<TextMeshProUGUI>(p.gameObject, "ConfirmText"));
            Set(p, "infoText", Child<TextMeshProUGUI>(p.gameObject, "Info"));
            Set(p, "confirmButtonTextKey", (HashedIdentifier)"Shop.Confirm");
            Set(p, "infoTextKey", (HashedIdentifier)"Shop.ConfirmInfo");
        });
        notEnoughPopup = Spawn<GuiShopNotEnoughCurrencyPopup>("NotEnoughPopup", p =>
        {
            Set(p, "closeButton", Child<Button>(p.gameObject, "Close"));
            Set(p, "redirectButton", Child<Button>(p.gameObject, "Redirect"));
            Set(p, "redirectButtonText", Child<TextMeshProUGUI>(p.gameObject, "RedirectText"));
            Set(p, "infoText", Child<TextMeshProUGUI>(p.gameObject, "Info"));
            Set(p, "standardCurrencyInfoTextKey", (HashedIdentifier)"Shop.NotEnoughStandard");
            Set(p, "standardCurrencyRedirectButtonTextKey", (HashedIdentifier)"Shop.GetStandard");
            Set(p, "premiumCurrencyInfoTextKey", (HashedIdentifier)"Shop.NotEnoughPremium");
            Set(p, "premiumCurrencyRedirectButtonTextKey", (HashedIdentifier)"Shop.GetPremium");
        });
        var txObject = new GameObject("ShopTransaction");
        txObject.SetActive(false);
        GuiShopTransaction tx = txObject.AddComponent<GuiShopTransaction>();
        GuiShopCategory Category(string id) => Spawn<GuiShopCategory>(id, c =>
        {
            Set(c, "guiShopTransaction", tx);
            Set(c, "guiShopEntryPrefab", entry.gameObject);
            Set(c, "layoutGroupToPopulate", Child<VerticalLayoutGroup>(c.gameObject, "Layout"));
            Set(c, "shopCategoryId", (HashedIdentifier)id);
        });
        premiumCategory = Category("SHOP_CAT_PREMIUM_CURRENCY");
        standardCategory = Category("SHOP_CAT_STANDARD_CURRENCY");
        itemsCategory = Category("SHOP_CAT_ITEMS");
        Set(tx, "guiShopNotEnoughCurrencyPopup", notEnoughPopup);
        Set(tx, "guiShopBuyConfirmationPopup", confirmPopup);
        Set(tx, "guiStandardCurrencyShopCategory", standardCategory);
        Set(tx, "guiPremiumCurrencyShopCategory", premiumCategory);
        txObject.SetActive(true);
        inventory = Spawn<GuiShopItemInventory>("ItemInventory", i =>
        {
            Set(i, "layoutGroupToPopulate", Child<VerticalLayoutGroup>(i.gameObject, "Layout"));
            Set(i, "shopItemInventoryItemPrefab", item.gameObject);
        });

        var categories = new[] { premiumCategory.gameObject, standardCategory.gameObject, itemsCategory.gameObject }.ToList();
        MakeMenu(u =>
        {
            Set(u, "guiStandardCurrencyUpdateListeners", categories);
            Set(u, "guiPremiumCurrencyUpdateListeners", categories);
            Set(u, "guiInventoryUpdateListeners", new[] { inventory.gameObject }.ToList());
        });
        PlayerHost.Frame();
    }

    static GuiShopEntry Entry(GuiShopCategory category, string id)
    {
        return category.GetComponentsInChildren<GuiShopEntry>().Single(e => e.name == id);
    }

    static TextMeshProUGUI Text(Component entry, string child) { return entry.transform.Find(child).GetComponent<TextMeshProUGUI>(); }

    [Fact]
    public void ShopListsTheBackendsEntriesByCategoryWithPriceSpriteAndTexts()
    {
        BootGame();
        BuildShop();

        Assert.Equal(new[] { "VG_PIRATE_COINS_100", "VG_PIRATE_COINS_320" }, premiumCategory.GetComponentsInChildren<GuiShopEntry>().Select(e => e.name));
        GuiShopEntry coins = Entry(premiumCategory, "VG_PIRATE_COINS_320");
        Assert.Equal("2.99 $", Text(coins, "Cost").text);
        Assert.Equal("320 Pirate Coins", Text(coins, "Name").text);
        Assert.Equal("A chest of 320 Pirate Coins.", Text(coins, "Description").text);
        Assert.Equal("PirateCoins320", coins.transform.Find("Image").GetComponent<Image>().sprite.name);

        GuiShopEntry credits = Entry(standardCategory, "VG_IMPERIAL_CREDITS_500");
        Assert.Equal("<sprite name=\"PirateCoins\"/>50", Text(credits, "Cost").text);
        Assert.Equal(Color.red, Text(credits, "Cost").color);
        GuiShopEntry gift = Entry(standardCategory, "VG_DAILY_GIFT");
        Assert.Equal("Free", Text(gift, "Cost").text);
        Assert.Equal(Color.green, Text(gift, "Cost").color);
        Assert.Equal(3, itemsCategory.GetComponentsInChildren<GuiShopEntry>().Length);
        Assert.False(confirmPopup.gameObject.activeSelf);
        Assert.False(notEnoughPopup.gameObject.activeSelf);
    }

    [Fact]
    public void AffordableAndFreeBuysPayAndGrantTheGoodsThroughTheProfile()
    {
        BootGame();
        BuildShop();
        PlayerProfileData.UniqueGameData data = GameGlobals.PlayerProfile.uniqueGameData;
        data.PremiumCurrency = 60;
        Assert.Equal("60", coinsText.text);
        GuiShopEntry credits = Entry(standardCategory, "VG_IMPERIAL_CREDITS_500");
        Assert.Equal(Color.white, Text(credits, "Cost").color);

        Press(credits.GetComponentInChildren<Button>());
        Assert.True(confirmPopup.gameObject.activeSelf);
        Assert.Equal("Buy 500 Imperial Credits for 50 Pirate Coins?", Text(confirmPopup, "Info").text);
        Assert.Equal("Buy", Text(confirmPopup, "ConfirmText").text);
        Press(confirmPopup.transform.Find("Confirm").GetComponent<Button>());
        Assert.False(confirmPopup.gameObject.activeSelf);
        Assert.Equal((500u, 10u), (data.StandardCurrency, data.PremiumCurrency));
        Assert.Equal("10", coinsText.text);

        Press(Entry(standardCategory, "VG_DAILY_GIFT").GetComponentInChildren<Button>());
        Assert.False(confirmPopup.gameObject.activeSelf);
        Assert.Equal(550u, data.StandardCurrency);
        Press(Entry(premiumCategory, "VG_PIRATE_COINS_100").GetComponentInChildren<Button>());
        Assert.False(confirmPopup.gameObject.activeSelf);
        Assert.Equal(10u, data.PremiumCurrency);

        Press(Entry(itemsCategory, "VG_RESOURCE_PACK").GetComponentInChildren<Button>());
        Press(confirmPopup.transform.Find("Confirm").GetComponent<Button>());
        Assert.Equal(350u, data.StandardCurrency);
        Assert.Equal(1u, data.inventory.GetItemCount((HashedIdentifier)"ITEM_RESOURCE_PACK"));
        Assert.Equal("1", Text(inventory.transform.Find("Layout/ITEM_RESOURCE_PACK"), "Count").text);
    }

    [Fact]
    public void UnaffordableBuyOpensTheNotEnoughPopupWhichLeadsToTheCurrencyShop()
    {
        BootGame();
        BuildShop();
        PlayerProfileData.UniqueGameData data = GameGlobals.PlayerProfile.uniqueGameData;
        Button buyCredits = Entry(standardCategory, "VG_IMPERIAL_CREDITS_500").GetComponentInChildren<Button>();

        Press(buyCredits);
        Assert.False(confirmPopup.gameObject.activeSelf);
        Assert.True(notEnoughPopup.gameObject.activeSelf);
        Assert.Equal("You need more Pirate Coins.", Text(notEnoughPopup, "Info").text);
        Assert.Equal("Get Pirate Coins", Text(notEnoughPopup, "RedirectText").text);
        Press(notEnoughPopup.transform.Find("Redirect").GetComponent<Button>());
        Assert.False(notEnoughPopup.gameObject.activeSelf);
        Assert.False(standardCategory.gameObject.activeSelf);
        Assert.True(premiumCategory.gameObject.activeSelf);

        // Coins spent elsewhere while the confirmation is open: the confirmed buy is refused.
        standardCategory.gameObject.SetActive(true);
        data.PremiumCurrency = 50;
        Press(buyCredits);
        Assert.True(confirmPopup.gameObject.activeSelf);
        data.PremiumCurrency = 49;
        Press(confirmPopup.transform.Find("Confirm").GetComponent<Button>());
        Assert.Equal((0u, 49u), (data.StandardCurrency, data.PremiumCurrency));
    }

    [Fact]
    public void APaidChestOpensAndEachTapRevealsACardIntoTheStock()
    {
        PlayerProfileGuiUpdater menu = MakeMenu();
        mySave.save.ImperialCredits = 1500;
        LootBox box = MakeChest();
        chestPopUp info = Spawn<chestPopUp>("ChestInfo", c => { c.chestTitleText = Child<Text>(c.gameObject, "Title"); c.chestListText = Child<Text>(c.gameObject, "List"); });

        info.ChestPopup(0);
        Assert.Equal("Regular Chest", info.chestTitleText.text);
        Assert.Equal("Imperial Credits\nHero and tower cards\nA chance of a rare card", info.chestListText.text);
        menu.PayCheapBox();
        Assert.Equal((500, "500"), (mySave.save.ImperialCredits, menu.creditsText.text));
        Text count = OpenChest(box, 0);
        int cards = int.Parse(count.text);
        Assert.InRange(cards, 4, 6);
        for (int left = cards - 1; left >= 0; left--)
        {
            int before = Stock();
            Tap();
            cardBehaviourScript card = ShownCard();
            Assert.Equal(left.ToString(), count.text);
            Assert.True(Gain(card) > 0);
            Assert.Equal(before + Gain(card), Stock());
            Assert.Equal(mySave.save.ImperialCredits.ToString(), menu.creditsText.text);
            card.cardAnimator.Play("Idle");
        }
        Tap();
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<cardBehaviourScript>());
        Tap();
        Assert.False(box.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void AShownCardIsNotReplacedBeforeItSettlesAndALegendaryChestHoldsMore()
    {
        MakeMenu();
        LootBox box = MakeChest();
        Text count = OpenChest(box, 2);
        int cards = int.Parse(count.text);
        Assert.InRange(cards, 15, 18);
        Tap();
        cardBehaviourScript first = ShownCard();
        Tap();
        Assert.Same(first, ShownCard());
        Assert.Equal((cards - 1).ToString(), count.text);
    }

    [Fact]
    public void WithoutEnoughCoinsOrCreditsChestsAndPacksStayUnbought()
    {
        PlayerProfileGuiUpdater menu = MakeMenu();
        mySave save = mySave.save;
        save.PirateCoins = 40;
        save.ImperialCredits = 999;
        menu.PayCheapBox();
        menu.PayMediumBox();
        menu.PayBigBox();
        menu.BuyReinforce(7);
        menu.BuyEnergy(15);
        menu.BuyImperialCredits(2500);
        menu.BuyReinforce(4);
        Assert.Equal((40, 999, 15, 15), (save.PirateCoins, save.ImperialCredits, save.currentReinforceNumber, save.currentEnergyNumber));
    }

    [Fact]
    public void CoinsBuyReinforcementEnergyAndCreditPacksAndAnUnlockedButtonPaysItsPrice()
    {
        PlayerProfileGuiUpdater menu = MakeMenu();
        mySave save = mySave.save;
        save.PirateCoins = 300;
        menu.BuyReinforce(7);
        menu.BuyEnergy(3);
        menu.BuyImperialCredits(2500);
        Assert.Equal((115, 22, 18, 2500), (save.PirateCoins, save.currentReinforceNumber, save.currentEnergyNumber, save.ImperialCredits));
        Assert.Equal(new[] { "115", "22", "18", "2500" }, new[] { menu.pirateCoinsText.text, menu.reinforceText.text, menu.energyText.text, menu.creditsText.text });
        save.PirateCoins = 0;
        save.Load();
        Assert.Equal(115, save.PirateCoins);

        var lockSign = new GameObject("Lock");
        FilthyRichCheck buy = Spawn<FilthyRichCheck>("BuyBigChest", f =>
        {
            f.gameObject.AddComponent<Button>();
            Set(f, "ppGU", menu);
            Set(f, "currency", PlayerProfileGuiUpdater.Currency.coins);
            Set(f, "cost", 200);
            Set(f, "lockObj", lockSign);
        });
        PlayerHost.Frame();
        Assert.False(buy.GetComponent<Button>().interactable);
        Assert.True(lockSign.activeSelf);
        save.PirateCoins = 215;
        PlayerHost.Frame();
        Assert.True(buy.GetComponent<Button>().interactable);
        Assert.False(lockSign.activeSelf);
        buy.PayPrice();
        Assert.Equal((15, "15"), (save.PirateCoins, menu.pirateCoinsText.text));
        PlayerHost.Frame();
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
            foreach (string f in free) { Set(m, f, new GameObject(f)); Get<GameObject>(m, f).SetActive(false); }
            foreach (string b in buy) Set(m, b, new GameObject(b));
            Set(m, "freeSailorChestTxt", Child<Text>(null, "SailorTimer"));
            Set(m, "freeEpicChestTxt", Child<Text>(null, "EpicTimer"));
            Set(m, "coolDownSailor", 4.0);
            Set(m, "coolDownEpic", 30.0);
        });
        PlayerHost.Frame();
        Assert.All(free, f => Assert.True(Get<GameObject>(chests, f).activeSelf));
        Assert.All(buy, b => Assert.False(Get<GameObject>(chests, b).activeSelf));
        Assert.False(Get<Text>(chests, "freeSailorChestTxt").gameObject.activeSelf);

        chests.GrabFreeChest(0);
        chests.GrabFreeChest(1);
        PlayerHost.Frames(2);
        Assert.Equal("Free Chest in <color=red>3h 59min</color>", Get<Text>(chests, "freeSailorChestTxt").text);
        Assert.Equal("Free Chest in <color=red>1d 5h</color>", Get<Text>(chests, "freeEpicChestTxt").text);
        Assert.All(free, f => Assert.False(Get<GameObject>(chests, f).activeSelf));
        Assert.All(buy, b => Assert.True(Get<GameObject>(chests, b).activeSelf));
    }

    [Fact]
    public void AMainMenuBonusCardAppearsAfterItsCooldownAndATapGivesItsLoot()
    {
        MakeMenu();
        mySave.save.LastCardSpawn = DateTime.UtcNow.AddHours(-5);
        LootPool pool = AddPool(new GameObject("LootPool"));
        var bonusCards = Enumerable.Range(0, 3).Select(i =>
        {
            var bonus = new GameObject("BonusCard" + i);
            bonus.SetActive(false);
            Child<Image>(bonus, "Chest");
            LootCard lootCard = bonus.AddComponent<LootCard>();
            Set(lootCard, "lootPool", pool);
            Set(lootCard, "exclusiveMax", 3);
            bonus.AddComponent<MainMenuChestRewardGiver>();
            return bonus;
        }).ToList();
        Spawn<MainMenuChest>("MainMenuChest", c => { Set(c, "coolDownTime", 4); c.cards = bonusCards; c.world1Cards = bonusCards; });
        PlayerHost.Frames(3);
        GameObject shown = bonusCards.Single(c => c.activeSelf);

        int before = Stock();
        shown.GetComponent<MainMenuChestRewardGiver>().GiveReward();
        Assert.False(shown.transform.Find("Chest").gameObject.activeSelf);
        cardBehaviourScript card = ShownCard();
        Assert.Equal(before + Gain(card), Stock());
        card.cardAnimator.Play("Idle");
        Tap();
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<cardBehaviourScript>());
        Assert.False(shown.activeSelf);
        Assert.True(shown.transform.Find("Chest").gameObject.activeSelf);
        Assert.True(DateTime.UtcNow - mySave.save.LastCardSpawn < TimeSpan.FromMinutes(1));
    }
}
