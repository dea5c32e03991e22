/*
 * Tells the player they cannot afford a shop entry and offers a jump to the shop category that
 * sells the needed currency. Start caches a localized info text and redirect label for each
 * currency and then hides the popup. SetShopEntry picks the pair that matches the entry's
 * currency, and both SetShopEntry and SetShopCategory show the popup. The redirect button reads
 * the entry and the category set through those calls, along with the two targets from
 * SetRedirectShopCategories, so all of them must be set before it is pressed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public sealed class GuiShopNotEnoughCurrencyPopup : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Button closeButton;
    [SerializeField] private Button redirectButton;
    [SerializeField] private TextMeshProUGUI redirectButtonText;
    [SerializeField] private TextMeshProUGUI infoText;

    [Header("Standard Currency Text Keys")]
    [SerializeField] private HashedIdentifier standardCurrencyInfoTextKey;
    [SerializeField] private HashedIdentifier standardCurrencyRedirectButtonTextKey;

    [Header("Premium Currency Text Keys")]
    [SerializeField] private HashedIdentifier premiumCurrencyInfoTextKey;
    [SerializeField] private HashedIdentifier premiumCurrencyRedirectButtonTextKey;

    // cache
    private string standardCurrencyInfoText;
    private string standardCurrencyRedirectButtonText;
    private string premiumCurrencyInfoText;
    private string premiumCurrencyRedirectButtonText;
    /// <summary>
    /// Redirect targets, one per currency type.
    /// </summary>
    private GuiShopCategory standardCurrencyShopCategory;
    private GuiShopCategory premiumCurrencyShopCategory;
    private ShopEntry currentShopEntry;
    /// <summary>
    /// The category on screen when the popup opened; the redirect hides it.
    /// </summary>
    private GuiShopCategory currentShopCategory;

    public void SetRedirectShopCategories(
        GuiShopCategory standardCurrencyShopCategoryToSet,
        GuiShopCategory premiumCurrencyShopCategoryToSet)
    {
        this.standardCurrencyShopCategory = standardCurrencyShopCategoryToSet;
        this.premiumCurrencyShopCategory = premiumCurrencyShopCategoryToSet;
    }

    public void SetShopEntry(ShopEntry shopEntry)
    {
        // Any currency type other than Standard gets the premium texts.
        if (shopEntry.currencyCost.currencyType == ShopEntry.CurrencyCost.CurrencyType.Standard)
        {
            infoText.text = standardCurrencyInfoText;
            redirectButtonText.text = standardCurrencyRedirectButtonText;
        }
        else
        {
            infoText.text = premiumCurrencyInfoText;
            redirectButtonText.text = premiumCurrencyRedirectButtonText;
        }

        currentShopEntry = shopEntry;

        // Only activates when hidden, so the two setters can be called in either order and the
        // popup ends up shown.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Records the category to leave and shows the popup; it does not change the texts.
    /// </summary>
    public void SetShopCategory(GuiShopCategory shopCategory)
    {
        this.currentShopCategory = shopCategory;

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    private void Awake()
    {
        closeButton.onClick.AddListener(OnCloseButtonPressed);
        redirectButton.onClick.AddListener(OnRedirectButtonPressed);
    }

    private void Start()
    {
        LocalizedTextFormatter localizedTextFormatter = GameGlobals.LocalizedTextFormatter;
        // Every string is resolved once here, so switching between currencies later only assigns
        // cached text.
        standardCurrencyInfoText = localizedTextFormatter.GetFormattedTextKeyValue(standardCurrencyInfoTextKey, true);
        standardCurrencyRedirectButtonText = localizedTextFormatter.GetFormattedTextKeyValue(standardCurrencyRedirectButtonTextKey, true);
        premiumCurrencyInfoText = localizedTextFormatter.GetFormattedTextKeyValue(premiumCurrencyInfoTextKey, true);
        premiumCurrencyRedirectButtonText = localizedTextFormatter.GetFormattedTextKeyValue(premiumCurrencyRedirectButtonTextKey, true);

        // Hidden only after the texts are cached, so the popup starts closed until a setter opens
        // it.
        gameObject.SetActive(false);
    }

    private void OnCloseButtonPressed()
    {
        gameObject.SetActive(false);
    }

    private void OnRedirectButtonPressed()
    {
        gameObject.SetActive(false);
        // Closes the current category before opening the target, so only one category is visible
        // afterward.
        currentShopCategory.gameObject.SetActive(false);

        // Uses the same Standard-versus-other split as SetShopEntry, so the target category
        // matches the message the player just read.
        if (currentShopEntry.currencyCost.currencyType == ShopEntry.CurrencyCost.CurrencyType.Standard)
        {
            standardCurrencyShopCategory.gameObject.SetActive(true);
        }
        else
        {
            premiumCurrencyShopCategory.gameObject.SetActive(true);
        }
    }
}
