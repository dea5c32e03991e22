using UnityEngine;

/// <summary>
/// Routes a buy press to the free path, the confirmation popup or the not-enough-currency popup;
/// real-money entries get no popup here.
/// </summary>
public sealed class GuiShopTransaction : MonoBehaviour
{
	public delegate void BuyConfirmButtonPressed(ShopEntry shopEntry);

	[Header("References")]
	[SerializeField]
	private GuiShopNotEnoughCurrencyPopup guiShopNotEnoughCurrencyPopup;

	[SerializeField]
	private GuiShopBuyConfirmationPopup guiShopBuyConfirmationPopup;

	[SerializeField]
	private GuiShopCategory guiStandardCurrencyShopCategory;

	[SerializeField]
	private GuiShopCategory guiPremiumCurrencyShopCategory;

	private void Awake()
	{
		guiShopNotEnoughCurrencyPopup.SetRedirectShopCategories(guiStandardCurrencyShopCategory, guiPremiumCurrencyShopCategory);
		guiShopBuyConfirmationPopup.SetOnBuyConfirmButtonPressedCallback(new BuyConfirmButtonPressed(OnBuyConfirmButtonPressed));
	}

	public void OnBuyButtonPressed(ShopEntry shopEntry, bool canBuy, GuiShopCategory shopCategory)
	{
		// Free entries skip both popups and go straight to the confirm handler, regardless of
		// canBuy.
		if (shopEntry.isFree)
		{
			OnBuyConfirmButtonPressed(shopEntry);
			return;
		}
		if (shopEntry.currencyCost.currencyType == ShopEntry.CurrencyCost.CurrencyType.RealMoney)
		{
			return;
		}
		if (canBuy)
		{
			guiShopBuyConfirmationPopup.SetShopEntry(shopEntry);
			return;
		}
		// The category is passed along so the popup can redirect the player to the matching
		// currency shop.
		guiShopNotEnoughCurrencyPopup.SetShopEntry(shopEntry);
		guiShopNotEnoughCurrencyPopup.SetShopCategory(shopCategory);
	}

	private void OnBuyConfirmButtonPressed(ShopEntry shopEntry)
	{
	}
}
