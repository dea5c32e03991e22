/*
 * Shows the saved player balances and campaign progress in the menu GUI, and runs the menu's coin
 * shop. On enable it writes the energy, reinforcement, credit and pirate coin counts from
 * mySave.save into four Text fields. It also subscribes to PlayerProfileEvents, so currency and
 * inventory events are passed on to inspector-linked listener objects, and each finished load
 * redraws the level selection groups and balances. PayBox, the Buy methods that take a number, and
 * GetShoppedPC change balances on mySave.save and redraw the matching Text, and of these only
 * PayBox skips Save. OnDisable removes the subscriptions so a later OnEnable can add them again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public sealed class PlayerProfileGuiUpdater : MonoBehaviour
{
    public static PlayerProfileGuiUpdater ppgu;
    #region References
    [Header("References")]
    [SerializeField]
    private LevelSelector levelSelector;
    #endregion


    #region Gui Inventory Update Listeners

    /// <summary>
    /// Implemented by components on the GameObjects in guiInventoryUpdateListeners;
    /// OnInventoryUpdate passes each item id and its new count to every one of them.
    /// </summary>
    public interface IGuiInventoryUpdateListener
    {
        void OnInventoryUpdate(HashedIdentifier itemId, uint itemCount);
    }

    #endregion


    #region Gui Currency Update Listeners

    /// <summary>
    /// Implemented by components on the objects in guiPremiumCurrencyUpdateListeners, which receive
    /// the new premium balance on each currency event and after each load.
    /// </summary>
    public interface IGuiPremiumCurrencyUpdateListener
    {
        void OnPremiumCurrencyUpdate(uint premiumCurrencyCount);
    }

    /// <summary>
    /// Implemented by components on the objects in guiStandardCurrencyUpdateListeners, which
    /// receive the standard balance the same way as the premium listeners.
    /// </summary>
    public interface IGuiStandardCurrencyUpdateListener
    {
        void OnStandardCurrencyUpdate(uint standardCurrencyCount);
    }

    #endregion

    #region Gui Currency Texts
    /// <summary>
    /// Text updaters filled by InitializeStandardCurrencyGui and InitializePremiumCurrencyGui; an
    /// empty list makes the matching method return without reading the profile.
    /// </summary>
    [Header("Gui Currency Texts")]
    [SerializeField]
    private List<GuiTextUpdater> guiStandardCurrencyTexts = new List<GuiTextUpdater>();
    [SerializeField]
    private List<GuiTextUpdater> guiPremiumCurrencyTexts = new List<GuiTextUpdater>();
    #endregion

    #region Gui Level Selection Groups
    /// <summary>
    /// Each group gets the same lock or unlock call for every level id in
    /// InitializeLevelSelectionsGui.
    /// </summary>
    [Header("Gui Level Selection Groups")]
    [SerializeField]
    private List<GuiLevelSelectionGroup> guiLevelSelectionGroups = new List<GuiLevelSelectionGroup>();
    public List<GameObject> myLevels = new List<GameObject>();
    #endregion


    #region Gui Update Listeners
    /// <summary>
    /// Every GameObject in these lists must carry a component implementing the matching listener
    /// interface, otherwise GetComponent gives null and the forwarding call throws.
    /// </summary>
    [Header("Gui Update Listeners")]
    [SerializeField]
    private List<GameObject> guiInventoryUpdateListeners = new List<GameObject>();

    [SerializeField]
    private List<GameObject> guiStandardCurrencyUpdateListeners = new List<GameObject>();

    [SerializeField]
    private List<GameObject> guiPremiumCurrencyUpdateListeners = new List<GameObject>();
    #endregion

    /// <summary>
    /// Both flags are set together on registration and cleared together in OnDisable; only this one
    /// is read, as the guard against adding the handlers twice.
    /// </summary>
    private bool registeredToOnLoadPlayerProfileFinish = false;
    private bool registeredToOnLoadUniqueGameDataSelectionFinish = false;

    public int newCredits;
    public int newStandard;

    /// <summary>
    /// Written by the Update...Text methods from mySave.save; Start and OnEnable write to them
    /// without null checks, so all four must be assigned.
    /// </summary>
    public Text reinforceText;
    public Text energyText;
    public Text creditsText;
    public Text pirateCoinsText;

    public GameObject myLevelGroup;
    public GuiLevelSelectionGroup myGuiLevelSelectionGroup;

    #region Start & OnEnable & OnDisable
    void Start ()
    {
        UpdateEnergyText();
        UpdateReinText();
        UpdateCreditsText();
        UpdatePirateCoinsText();
        PlayerProfile playerProfile = GameGlobals.PlayerProfile;

    }

    void OnEnable()
    {
        // Hands this instance to mySave.save as its Updater, then redraws the four counters from
        // the saved values before subscribing to profile events.
        mySave.save.Updater = this;
        UpdateEnergyText();
        UpdateReinText();
        UpdateCreditsText();
        UpdatePirateCoinsText();
        RegisterGuiUpdateListeners();
    }

    void OnDisable ()
    {
        // Returns early, leaving the flags as they are, when PlayerProfileEvents has no instance.
        if (!PlayerProfileEvents.HasInstance())
            return;
        PlayerProfileEvents events = PlayerProfileEvents.Instance;
        events.uniqueGameDataEvents.currencyUpdateEvents.onStandardCurrencyUpdate.RemoveListener(OnStandardCurrencyUpdate);
        events.uniqueGameDataEvents.currencyUpdateEvents.onPremiumCurrencyUpdate.RemoveListener(OnPremiumCurrencyUpdate);
        events.uniqueGameDataEvents.inventoryEvents.onInventoryUpdate.RemoveListener(OnInventoryUpdate);
        events.profileLoadEvents.onLoadPlayerProfileFinish.RemoveListener(OnPlayerProfileLoaded);
        events.gameOptionEvents.onLoadUniqueGameDataSelectionFinish.RemoveListener(OnPlayerProfileLoaded);
        // Clearing both flags lets the next RegisterGuiUpdateListeners subscribe again.
        registeredToOnLoadPlayerProfileFinish = registeredToOnLoadUniqueGameDataSelectionFinish = false;
    }
    #endregion

    #region Gui Update Listeners Hand-On
    /// <summary>
    /// Hands the profile's currency and inventory events, and the balances after each load, on to
    /// the linked listener objects.
    /// </summary>
    private void RegisterGuiUpdateListeners()
    {
        // Does nothing when the events object is missing or the handlers are already attached;
        // without the flag check, a second call would add each handler again and every update
        // would reach the listeners twice.
        if (!PlayerProfileEvents.HasInstance() || registeredToOnLoadPlayerProfileFinish)
            return;
        PlayerProfileEvents events = PlayerProfileEvents.Instance;
        events.uniqueGameDataEvents.currencyUpdateEvents.onStandardCurrencyUpdate.AddListener(OnStandardCurrencyUpdate);
        events.uniqueGameDataEvents.currencyUpdateEvents.onPremiumCurrencyUpdate.AddListener(OnPremiumCurrencyUpdate);
        events.uniqueGameDataEvents.inventoryEvents.onInventoryUpdate.AddListener(OnInventoryUpdate);
        events.profileLoadEvents.onLoadPlayerProfileFinish.AddListener(OnPlayerProfileLoaded);
        // Both load-finished events run the same refresh, so finishing a unique game data
        // selection redraws levels and balances just like a full profile load.
        events.gameOptionEvents.onLoadUniqueGameDataSelectionFinish.AddListener(OnPlayerProfileLoaded);
        registeredToOnLoadPlayerProfileFinish = registeredToOnLoadUniqueGameDataSelectionFinish = true;
        // A profile that finished loading before this subscribed will not raise the load event for
        // this object, so its state is pushed at once.
        if (GameGlobals.PlayerProfile != null && GameGlobals.PlayerProfile.IsPlayerProfileDataLoaded)
            OnPlayerProfileLoaded(GameGlobals.PlayerProfile);
    }

    private void OnPlayerProfileLoaded(PlayerProfile playerProfile)
    {
        // Levels first, then both balances from playerProfile.uniqueGameData, so the listeners get
        // the same values a currency event would bring.
        InitializeLevelSelectionsGui(playerProfile);
        OnStandardCurrencyUpdate(playerProfile.uniqueGameData.StandardCurrency);
        OnPremiumCurrencyUpdate(playerProfile.uniqueGameData.PremiumCurrency);
    }

    private void OnStandardCurrencyUpdate(uint standardCurrencyCount)
    {
        // Sends the count to each listener object in list order; a null entry, or one lacking the
        // interface, throws and the later listeners are not called.
        foreach (GameObject listener in guiStandardCurrencyUpdateListeners)
            listener.GetComponent<IGuiStandardCurrencyUpdateListener>().OnStandardCurrencyUpdate(standardCurrencyCount);
    }

    private void OnPremiumCurrencyUpdate(uint premiumCurrencyCount)
    {
        foreach (GameObject listener in guiPremiumCurrencyUpdateListeners)
            listener.GetComponent<IGuiPremiumCurrencyUpdateListener>().OnPremiumCurrencyUpdate(premiumCurrencyCount);
    }

    private void OnInventoryUpdate(HashedIdentifier itemId, uint itemCount)
    {
        foreach (GameObject listener in guiInventoryUpdateListeners)
            listener.GetComponent<IGuiInventoryUpdateListener>().OnInventoryUpdate(itemId, itemCount);
    }
    #endregion


    /// <summary>
    /// Selects the balance PayBox charges: credits maps to ImperialCredits, coins to PirateCoins.
    /// </summary>
    public enum Currency
    {
        credits,
        coins
    }

    #region Gui Inventory Update Initialization

    public void InitializeStandardCurrencyGui(PlayerProfile playerProfile)
    {
        int standardCurrencyGuiCount = guiStandardCurrencyTexts.Count;

        if (standardCurrencyGuiCount == 0)
        {
            return;
        }

        // Initialize standard currency count to gui.
        uint standardCurrencyCount = playerProfile.uniqueGameData.StandardCurrency;
        for (int i = 0; i < standardCurrencyGuiCount; ++i)
        {
            guiStandardCurrencyTexts[i].UpdateText(standardCurrencyCount);
        }
        // Convert.ToInt32 throws OverflowException for a count above int.MaxValue, and by then the
        // texts have already been updated.
        newStandard = Convert.ToInt32(standardCurrencyCount);
    }

    private void InitializePremiumCurrencyGui(PlayerProfile playerProfile)
    {
        int premiumCurrencyGuiCount = guiPremiumCurrencyTexts.Count;

        if (premiumCurrencyGuiCount == 0)
        {
            return;
        }

        uint premiumCurrencyCount = playerProfile.uniqueGameData.PremiumCurrency;
        for (int i = 0; i < premiumCurrencyGuiCount; ++i)
        {
            guiPremiumCurrencyTexts[i].UpdateText(premiumCurrencyCount);
        }

    }
    #endregion

    /// <summary>
    /// Deducts cost only when the chosen balance covers it. For example, 1000 credits against a
    /// balance of 1200 leaves 200, while against 900 nothing changes and no text is redrawn. Save
    /// is not called here.
    /// </summary>
    public void PayBox(int cost, Currency currency)
    {
        switch (currency)
        {
            case Currency.credits:
                if (cost <= mySave.save.ImperialCredits)
                {
                    mySave.save.ImperialCredits -= cost;
                    UpdateCreditsText();
                }
                break;

            case Currency.coins:
                if(cost <= mySave.save.PirateCoins)
                {
                    mySave.save.PirateCoins -= cost;
                    UpdatePirateCoinsText();
                }
                break;
        }
    }

    /// <summary>
    /// Adds value to the saved pirate coins, redraws the coin text and saves at once.
    /// </summary>
    public void GetShoppedPC(int value)
    {
        mySave.save.PirateCoins += value;
        UpdatePirateCoinsText();
        mySave.save.Save();
    }

    public void SetChestPrice(int price)
    {
    }

    /// <summary>
    /// Fixed box prices: 1000 credits for the cheap box, 50 coins for the medium box and 200 coins
    /// for the big box.
    /// </summary>
    public void PayCheapBox()
    {
        PayBox(1000, Currency.credits);
    }

    public void PayMediumBox()
    {
        PayBox(50, Currency.coins);
    }

    public void PayBigBox()
    {
        PayBox(200, Currency.coins);
    }

    #region Buy Pirate Coins

    /// <summary>
    /// Each of these forwards to the matching method on Purchaser.purchaser and changes no balance
    /// itself.
    /// </summary>
    public void Buy100PirateCoins()
    {
        Purchaser.purchaser.Buy100PC();
    }

    public void Buy320PirateCoins()
    {
        Purchaser.purchaser.Buy320PC();
    }

    public void Buy1100PirateCoins()
    {
        Purchaser.purchaser.Buy1100PC();
    }

    public void Buy3900PirateCoins()
    {
        Purchaser.purchaser.Buy3900PC();
    }

    public void Buy8400PirateCoins()
    {
        Purchaser.purchaser.Buy8400PC();
    }
    #endregion

    public void BuyNoAds()
    {
        Purchaser.purchaser.BuyNoAds();
    }

    public void UpdateReinText()
    {
        reinforceText.text = mySave.save.currentReinforceNumber.ToString();
    }

    public void UpdateEnergyText()
    {
        energyText.text = mySave.save.currentEnergyNumber.ToString();
    }

    public void UpdateCreditsText()
    {
        creditsText.text = mySave.save.ImperialCredits.ToString();
    }

    public void UpdatePirateCoinsText()
    {
        pirateCoinsText.text = mySave.save.PirateCoins.ToString();
    }

    /// <summary>
    /// Returns true when PirateCoins is at least i; the Buy methods go ahead only on a true result.
    /// </summary>
    bool NotEnoughCoins(int i)
    {

        if (mySave.save.PirateCoins >= i)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Maps the pack size to a coin price: 3 costs 25, 7 costs 60 and 15 costs 100. For example,
    /// with 100 coins BuyReinforce(7) leaves 40 coins, adds 7 reinforcements, saves, and redraws
    /// both texts. Any other number keeps the price at int.MaxValue, so that purchase passes only
    /// if the balance reaches that value.
    /// </summary>
    public void BuyReinforce(int number)
    {
        int price = int.MaxValue;

        switch (number)
        {
            case 3:
                price = 25;
                break;
            case 7:
                price = 60;
                break;
            case 15:
                price = 100;
                break;
            default:
                break;
        }

        if (NotEnoughCoins(price))
        {
            mySave.save.PirateCoins -= price;
            mySave.save.currentReinforceNumber += number;
            mySave.save.Save();
            UpdateReinText();
            UpdatePirateCoinsText();
        }
    }

    /// <summary>
    /// Same price table and flow as BuyReinforce, but adds to currentEnergyNumber and redraws the
    /// energy text.
    /// </summary>
    public void BuyEnergy(int number)
    {
        int price = int.MaxValue;

        switch (number)
        {
            case 3:
                price = 25;
                break;
            case 7:
                price = 60;
                break;
            case 15:
                price = 100;
                break;
            default:
                break;
        }

        if (NotEnoughCoins(price))
        {
            mySave.save.PirateCoins -= price;
            mySave.save.currentEnergyNumber += number;
            mySave.save.Save();
            UpdateEnergyText();
            UpdatePirateCoinsText();
        }
    }

    /// <summary>
    /// number is the credit amount bought: 2500 costs 100 coins, 15500 costs 480, 28000 costs 800,
    /// 52000 costs 1500 and 90000 costs 2200. Unlisted amounts fall back to int.MaxValue as in
    /// BuyReinforce.
    /// </summary>
    public void BuyImperialCredits(int number)
    {
        int price = int.MaxValue;

        switch (number)
        {
            case 2500:
                price = 100;
                break;
            case 15500:
                price = 480;
                break;
            case 28000:
                price = 800;
                break;
            case 52000:
                price = 1500;
                break;
            case 90000:
                price = 2200;
                break;
            default:
                break;
        }

        if (NotEnoughCoins(price))
        {
            mySave.save.PirateCoins -= price;
            mySave.save.ImperialCredits += number;
            mySave.save.Save();
            UpdateCreditsText();
            UpdatePirateCoinsText();
        }
    }

    #region Gui Level Selection Initialization

    private void InitializeLevelSelectionsGui(PlayerProfile playerProfile)
    {
        int guiLevelSelectionGroupCount = guiLevelSelectionGroups.Count;
        // Returns before reading campaign progress if no groups are linked.
        if (guiLevelSelectionGroupCount == 0)
        {
            return;
        }

        PlayerProfileData.UniqueGameData.CampaignProgress campaignProgress = playerProfile.uniqueGameData.campaignProgress;
        uint firstLevelId = levelSelector.firstLevelId;
        uint lastLevelId = levelSelector.lastLevelId;
        uint latestUnlockedLevelId = campaignProgress.GetLatestUnlockedLevel();

        // Walks firstLevelId to lastLevelId inclusive. Ids up to the latest unlocked level are
        // unlocked with their progress, and only the latest gets true as the last argument. For
        // example, with levels 1 to 5 and latest 3, levels 1 and 2 unlock with false, 3 unlocks
        // with true, and 4 and 5 lock. Progress is fetched once per level and shared by all
        // groups.
        for (uint i = firstLevelId; i <= lastLevelId; ++i)
        {
            var levelProgress = campaignProgress.GetLevelProgressForLevel(i);
            for (int group = 0; group < guiLevelSelectionGroupCount; ++group)
            {
                if (i <= latestUnlockedLevelId)
                    guiLevelSelectionGroups[group].UnlockLevelSelection(i, levelProgress, i == latestUnlockedLevelId);
                else
                    guiLevelSelectionGroups[group].LockLevelSelection(i);
            }
        }
    }
    #endregion
}
