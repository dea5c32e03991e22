/*
 * Fills a layout with one GuiShopEntry for each shop entry listed under this object's category id,
 * and keeps their buy state in step with the player's standard and premium currency. Start builds
 * the entries at once if the platform shop has loaded, or subscribes to onShopEntriesLoaded
 * otherwise. Each rebuild destroys the old children, instantiates the prefab, hands the buy
 * callback to guiShopTransaction, and files entries paid in game currency into one of two lists.
 * Currency updates are pushed to the matching list, and the last value is cached so newly built
 * entries start with the right state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public sealed class GuiShopCategory : MonoBehaviour, PlayerProfileGuiUpdater.IGuiStandardCurrencyUpdateListener, PlayerProfileGuiUpdater.IGuiPremiumCurrencyUpdateListener
{
    [Header("References")]
    [SerializeField] private GuiShopTransaction guiShopTransaction;
    [SerializeField] private GameObject guiShopEntryPrefab;
    [SerializeField] private LayoutGroup layoutGroupToPopulate;
    [SerializeField] private ScrollRect scrollRect;

    [Header("Settings")]
    [SerializeField] private HashedIdentifier shopCategoryId;

    /// <summary>
    /// Only entries paid in game currency are listed; free and real-money entries go into neither
    /// list.
    /// </summary>
    private readonly List<GuiShopEntry> standardCurrencyShopEntries = new List<GuiShopEntry>(6);
    private readonly List<GuiShopEntry> premiumCurrencyShopEntries = new List<GuiShopEntry>(6);
    
    /// <summary>
    /// Both start at 0, so entries built before the first update show as unaffordable.
    /// </summary>
    private uint lastStandardCurrencyUpdateValue = 0;
    private uint lastPremiumCurrencyUpdateValue = 0;

    void PlayerProfileGuiUpdater.IGuiStandardCurrencyUpdateListener.
        OnStandardCurrencyUpdate(uint standardCurrencyCount)
    {
        int standardCurrencyShopEntriesCount = standardCurrencyShopEntries.Count;
        for (int standardCurrencyShopEntriesIndex = 0;
            standardCurrencyShopEntriesIndex < standardCurrencyShopEntriesCount;
            standardCurrencyShopEntriesIndex++)
        {
            standardCurrencyShopEntries[standardCurrencyShopEntriesIndex].OnCurrencyUpdate(standardCurrencyCount);
        }

        // Cached after pushing so RecreateShopEntries can seed entries it creates later.
        lastStandardCurrencyUpdateValue = standardCurrencyCount;
    }

    void PlayerProfileGuiUpdater.IGuiPremiumCurrencyUpdateListener.
        OnPremiumCurrencyUpdate(uint premiumCurrencyCount)
    {
        int premiumCurrencyShopEntriesCount = premiumCurrencyShopEntries.Count;
        for (int premiumCurrencyShopEntriesIndex = 0;
            premiumCurrencyShopEntriesIndex < premiumCurrencyShopEntriesCount;
            premiumCurrencyShopEntriesIndex++)
        {
            premiumCurrencyShopEntries[premiumCurrencyShopEntriesIndex].OnCurrencyUpdate(premiumCurrencyCount);
        }

        lastPremiumCurrencyUpdateValue = premiumCurrencyCount;
    }

    /// <summary>
    /// Invoked by GuiShopEntry with its entry, whether it is affordable now, and the category that
    /// built it.
    /// </summary>
    public delegate void BuyButtonPressed(ShopEntry shopEntry, bool canBuy, GuiShopCategory shopCategory);

    private void Awake()
    {
    }

    private void OnDestroy()
    {
        // The platform is already gone when the game quits.
        if (GameGlobals.Platform != null)
            GameGlobals.Platform.shop.onShopEntriesLoaded -= RecreateShopEntries;
    }

    private void Start()
    {
        if (!GameGlobals.Platform.shop.ShopEntriesLoaded)
        {
            // Removing before adding keeps a single subscription even if this handler is already
            // attached.
            GameGlobals.Platform.shop.onShopEntriesLoaded -= RecreateShopEntries;
            GameGlobals.Platform.shop.onShopEntriesLoaded += RecreateShopEntries;
        }
        else
        {
            RecreateShopEntries(GameGlobals.Platform.shop.CategorisedShopEntries);
        }
    }

    private void RecreateShopEntries(Dictionary<HashedIdentifier, List<ShopEntry>> categorisedShopEntries)
    {
        // Returns before the resubscription at the end, so a category absent from the data keeps
        // its old children.
        if (!categorisedShopEntries.TryGetValue(shopCategoryId, out List<ShopEntry> shopEntries))
            return;

        //Destroy old entries
        Transform layoutTransform = layoutGroupToPopulate.transform;
        int layoutChildCount, index;
        // Destroy is deferred to the end of the frame, so childCount stays stable during the loop
        // and the old entries still sit beside the new ones until then.
        for (layoutChildCount = layoutTransform.childCount, index = 0; index < layoutChildCount; index++)
            Destroy(layoutTransform.GetChild(index).gameObject);

        //Create entries
        standardCurrencyShopEntries.Clear();
        premiumCurrencyShopEntries.Clear();
        for (int shopEntriesCount = shopEntries.Count, shopEntryIndex = 0; shopEntryIndex < shopEntriesCount; shopEntryIndex++)
        {
            ShopEntry shopEntry = shopEntries[shopEntryIndex];
            GameObject shopEntryObj = Instantiate(guiShopEntryPrefab, layoutTransform, false);
            GuiShopEntry guiShopEntry = shopEntryObj.GetComponent<GuiShopEntry>();
            guiShopEntry.SetShopEntry(shopEntry);
            guiShopEntry.SetOnBuyButtonPressedCallback(guiShopTransaction.OnBuyButtonPressed);
            guiShopEntry.SetShopCategory(this);

            // Free entries and real-money entries never receive currency updates; their buy state
            // comes only from SetShopEntry.
            if (shopEntry.isFree == false && shopEntry.currencyCost.currencyType != ShopEntry.CurrencyCost.CurrencyType.RealMoney)
            {
                switch (shopEntry.currencyCost.currencyType)
                {
                    case ShopEntry.CurrencyCost.CurrencyType.Standard:
                        guiShopEntry.OnCurrencyUpdate(lastStandardCurrencyUpdateValue);
                        standardCurrencyShopEntries.Add(guiShopEntry);
                        break;
                    case ShopEntry.CurrencyCost.CurrencyType.Premium:
                        guiShopEntry.OnCurrencyUpdate(lastPremiumCurrencyUpdateValue);
                        premiumCurrencyShopEntries.Add(guiShopEntry);
                        break;
                    default:
                        // Any currency type other than the three handled here throws.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        // Keeps exactly one subscription, so every later reload of shop entries rebuilds this
        // category.
        GameGlobals.Platform.shop.onShopEntriesLoaded -= RecreateShopEntries;
        GameGlobals.Platform.shop.onShopEntriesLoaded += RecreateShopEntries;
    }
}
