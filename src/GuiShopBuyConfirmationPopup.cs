/*
 * Asks the player to confirm a shop purchase. Awake wires both buttons, Start caches the localized
 * button label and info template and then hides the popup, and SetShopEntry fills the template for
 * one entry and shows it. Confirming hides the popup and hands the stored entry to the callback
 * set through SetOnBuyConfirmButtonPressedCallback.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public sealed class GuiShopBuyConfirmationPopup : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Button closeButton;
    [SerializeField] private Button confirmButton;
    [SerializeField] private TextMeshProUGUI confirmButtonText;
    [SerializeField] private TextMeshProUGUI infoText;

    [Header("Text Keys")]
    [SerializeField] private HashedIdentifier confirmButtonTextKey;
    [SerializeField] private HashedIdentifier infoTextKey;

    // cache 
    private string unformatedInfoText;
    /// <summary>
    /// Invoked without a null check, so it must be set before the confirm button can be pressed.
    /// </summary>
    private GuiShopTransaction.BuyConfirmButtonPressed onBuyConfirmButtonPressedCallback;
    /// <summary>
    /// Kept from the last SetShopEntry call so the confirm handler knows which entry to report.
    /// </summary>
    private ShopEntry currentShopEntry;

    public void SetOnBuyConfirmButtonPressedCallback(GuiShopTransaction.BuyConfirmButtonPressed callback)
    {
        this.onBuyConfirmButtonPressedCallback = callback;
    }

    public void SetShopEntry(ShopEntry shopEntry)
    {
        LocalizedTextFormatter localizedTextFormatter = GameGlobals.LocalizedTextFormatter;

        string shopEntryLocalized = localizedTextFormatter.GetFormattedTextKeyValue((HashedIdentifier)shopEntry.name, true);
        string currencyAmount = shopEntry.currencyCost.amount.ToString();
        // Standard currency uses the standard text key; any other currency type falls back to the
        // premium key.
        string currencyTypeLocalized = localizedTextFormatter.GetFormattedTextKeyValue(
            shopEntry.currencyCost.currencyType == ShopEntry.CurrencyCost.CurrencyType.Standard ? 
                GameSettings.StandardCurrencyTextKey : 
                GameSettings.PremiumCurrencyTextKey, true);

        // Needs Start to have cached the template first. Each call starts from the untouched
        // template, so the placeholders are still there when the popup is reused for another
        // entry.
        string formattedText = string.Copy(unformatedInfoText);
        formattedText = formattedText.Replace("{shopEntry}", shopEntryLocalized);
        // For example, with a template of "Buy {shopEntry} for {currencyAmount} {currencyType}?"
        // and a cost of 50, the second token becomes "50".
        formattedText = formattedText.Replace("{currencyAmount}", currencyAmount);
        formattedText = formattedText.Replace("{currencyType}", currencyTypeLocalized);
        infoText.text = formattedText;

        currentShopEntry = shopEntry;
        gameObject.SetActive(true);
    }

    private void Awake()
    {
        closeButton.onClick.AddListener(OnCloseButtonPressed);
        confirmButton.onClick.AddListener(OnBuyConfirmButtonPressed);
    }

    private void Start()
    {
        LocalizedTextFormatter localizedTextFormatter = GameGlobals.LocalizedTextFormatter;
        confirmButtonText.text = localizedTextFormatter.GetFormattedTextKeyValue(confirmButtonTextKey, true);
        // Cached unformatted because its placeholders are only filled once an entry is known.
        unformatedInfoText = localizedTextFormatter.GetFormattedTextKeyValue(infoTextKey, true);

        gameObject.SetActive(false);
    }

    private void OnCloseButtonPressed()
    {
        gameObject.SetActive(false);
    }

    private void OnBuyConfirmButtonPressed()
    {
        gameObject.SetActive(false);
        // Reports the entry shown by the latest SetShopEntry call.
        onBuyConfirmButtonPressedCallback(currentShopEntry);
    }
}
