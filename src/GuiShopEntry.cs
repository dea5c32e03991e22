/*
 * Shows one shop entry with its icon, localized name and description, a cost label, and a buy
 * button that reports the entry and whether it is affordable to a callback set by the category.
 * SetShopEntry chooses the cost display by kind (free, real money or virtual currency) and
 * subscribes to language changes once. OnCurrencyUpdate recolours the cost and updates canBuy only
 * for game-currency entries. SetShopEntry must run before OnCurrencyUpdate or a button press,
 * since both read shopEntry.
 */
using System;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GuiShopEntry : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Image entryImage;
    [SerializeField] private TextMeshProUGUI entryNameText;
    [SerializeField] private TextMeshProUGUI entryDescriptionText;
    [SerializeField] private TextMeshProUGUI entryCostText;
    [SerializeField] private Button buyButton;

    [Header("Settings")] 
    [SerializeField] private Color entryFreeColor = Color.green;
    [SerializeField] private Color entryBuyablePriceTextColor = Color.white;
    [SerializeField] private Color entryUnbuyablePriceTextColor = Color.red;

    private ShopEntry shopEntry;
    private GuiShopCategory shopCategory;
    private GuiShopCategory.BuyButtonPressed onBuyButtonPressedCallback;
    /// <summary>
    /// Stays false for a game-currency entry until its first OnCurrencyUpdate.
    /// </summary>
    private bool canBuy = false;
    private bool registeredToOnLanguageChanged;

    public void OnCurrencyUpdate(uint currencyCount)
    {
        if (!IsGameCurrencyPurchase())
            return;

        // With a cost of 150, a balance of 150 can buy and 149 cannot.
        canBuy = currencyCount >= shopEntry.currencyCost.amount;
        entryCostText.color = canBuy ? entryBuyablePriceTextColor : entryUnbuyablePriceTextColor;
    }

    public void SetShopEntry(ShopEntry shopEntryToSet)
    {
        shopEntry = shopEntryToSet;
        name = shopEntry.id;

        entryImage.sprite =
            GameGlobals.SpriteAtlasResourceDatabase.GetSpriteFromAtlas(shopEntry.spriteAtlas, shopEntry.spriteName);

        entryDescriptionText.richText = true;
        entryDescriptionText.parseCtrlCharacters = true;

        if (shopEntry.isFree)
        {
            entryCostText.color = entryFreeColor;
            canBuy = true;
        }
        else if (shopEntry.currencyCost.currencyType == ShopEntry.CurrencyCost.CurrencyType.RealMoney)
        {
            entryCostText.color = entryBuyablePriceTextColor;
            // The amount is in hundredths, so 499 shows as "4.99" followed by the shop's currency
            // symbol; "F2" formats with the current culture's decimal separator.
            float realMoneyCost = Convert.ToSingle(shopEntry.currencyCost.amount) / 100.0f;
            entryCostText.text = realMoneyCost.ToString("F2") + " " +
                                 GameGlobals.Platform.shop.RealMoneyCurrencySymbol;
            canBuy = true;
        }
        else if (ShopSettings.ShopVirtualCurrencyDictionary.TryGetValue(
            shopEntry.currencyCost.currencyId, out ShopSettings.ShopVirtualCurrency shopVirtualCurrency))
        {
            entryCostText.spriteAsset = shopVirtualCurrency.CurrencyAtlasAsset;
            // A TextMeshPro sprite tag naming the currency sprite in the assigned sprite asset,
            // followed by the amount.
            entryCostText.text = "<sprite name=\"" + shopVirtualCurrency.CurrencySprite.name + "\"/>" +
                                 shopEntry.currencyCost.amount.ToString();
        }

        SetLocalizedTexts();
        // Guards against adding the handler again if SetShopEntry is called more than once.
        if (!registeredToOnLanguageChanged)
        {
            GameGlobals.LocalizedTextFormatter.onLanguageChanged += OnLanguageChanged;
            registeredToOnLanguageChanged = true;
        }
    }

    public void SetShopCategory(GuiShopCategory shopCategoryToSet)
    {
        shopCategory = shopCategoryToSet;
    }

    public void SetOnBuyButtonPressedCallback(GuiShopCategory.BuyButtonPressed onBuyButtonPressedCallbackToSet)
    {
        onBuyButtonPressedCallback = onBuyButtonPressedCallbackToSet;
    }

    private void OnBuyButtonPressed()
    {
        // SetOnBuyButtonPressedCallback must have been called first, or this call throws.
        onBuyButtonPressedCallback.Invoke(shopEntry, canBuy, shopCategory);
    }

    private bool IsGameCurrencyPurchase()
    {
        return shopEntry.isFree == false &&
               shopEntry.currencyCost.currencyType != ShopEntry.CurrencyCost.CurrencyType.RealMoney;
    }

    private void OnLanguageChanged()
    {
        SetLocalizedTexts();
    }

    private void SetLocalizedTexts()
    {
        // Only the free label is localized, so it alone of the cost texts changes with the
        // language.
        if (shopEntry.isFree)
            entryCostText.text = GameGlobals.LocalizedTextFormatter.GetFormattedTextKeyValue(ShopSettings.FreeTextKey);

        entryNameText.text = GameGlobals.LocalizedTextFormatter.GetFormattedTextKeyValue(shopEntry.name);

        entryDescriptionText.text = GameGlobals.LocalizedTextFormatter.GetFormattedTextKeyValue(shopEntry.description);
    }

    private void Awake()
    {
        buyButton.onClick.AddListener(OnBuyButtonPressed);
    }

    private void OnDestroy()
    {
        if (registeredToOnLanguageChanged)
        {
            LocalizedTextFormatter localizedTextFormatter = GameGlobals.LocalizedTextFormatter;
            // The formatter can already be gone at shutdown.
            if (localizedTextFormatter != null)
                localizedTextFormatter.onLanguageChanged -= OnLanguageChanged;
            registeredToOnLanguageChanged = false;
        }
    }
}
