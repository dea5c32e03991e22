/*
 * Decides what happens when a shop entry's buy button is pressed, and applies confirmed purchases
 * to the player profile. Awake gives the not-enough-currency popup its two redirect categories. It
 * also registers OnBuyConfirmButtonPressed as the confirmation popup's callback. A confirmed
 * purchase therefore reaches the same method that free entries call directly. That method takes
 * the cost, grants the bundled goods and saves the profile.
 */
using UnityEngine;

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

	/// <summary>
	/// canBuy is taken as given from the caller; this method reads no balances and uses
	/// shopCategory only on the not-affordable path.
	/// </summary>
	public void OnBuyButtonPressed(ShopEntry shopEntry, bool canBuy, GuiShopCategory shopCategory)
	{
		if (shopEntry.isFree)
		{
			OnBuyConfirmButtonPressed(shopEntry);
			return;
		}
		// A paid real-money entry gets no popup and no purchase from this method.
		if (shopEntry.currencyCost.currencyType == ShopEntry.CurrencyCost.CurrencyType.RealMoney)
		{
			return;
		}
		if (canBuy)
		{
			guiShopBuyConfirmationPopup.SetShopEntry(shopEntry);
			return;
		}
		// Not affordable: the popup receives both the entry and the category it was pressed in.
		guiShopNotEnoughCurrencyPopup.SetShopEntry(shopEntry);
		guiShopNotEnoughCurrencyPopup.SetShopCategory(shopCategory);
	}

	/// <summary>
	/// Pays the entry's currency cost (nothing when free) from the player profile, then hands over its bundled goods:
	/// virtual currencies to the balances, items to the inventory, and saves the profile.
	/// </summary>
	private void OnBuyConfirmButtonPressed(ShopEntry shopEntry)
	{
		PlayerProfileData.UniqueGameData uniqueGameData = GameGlobals.PlayerProfile.uniqueGameData;

		// The balance is checked again here because free entries and the popup callback arrive
		// without canBuy. A short balance logs a warning and returns before any goods are granted
		// or the profile is saved.
		if (!shopEntry.isFree)
		{
			uint cost = shopEntry.currencyCost.amount;
			switch (shopEntry.currencyCost.currencyType)
			{
				case ShopEntry.CurrencyCost.CurrencyType.Standard:
					// Example: with StandardCurrency 50 and cost 80, the method returns and
					// nothing changes; with 100, the balance becomes 20.
					if (uniqueGameData.StandardCurrency < cost)
					{
						Debug.LogWarning("Not enough standard currency for '" + shopEntry.id + "'");
						return;
					}
					uniqueGameData.StandardCurrency -= cost;
					break;
				case ShopEntry.CurrencyCost.CurrencyType.Premium:
					if (uniqueGameData.PremiumCurrency < cost)
					{
						Debug.LogWarning("Not enough premium currency for '" + shopEntry.id + "'");
						return;
					}
					uniqueGameData.PremiumCurrency -= cost;
					break;
				default:
					// Real-money entries are bought through the store, not here.
					return;
			}
		}

		// A null goods array counts as empty, so a cost-only entry still deducts and saves.
		ShopEntry.BundledGood[] bundledGoods = shopEntry.bundledGoods ?? new ShopEntry.BundledGood[0];
		for (int i = 0; i < bundledGoods.Length; i++)
		{
			HashedIdentifier goodId = (HashedIdentifier)bundledGoods[i].goodId;
			uint amount = bundledGoods[i].amount;
			// Goods whose id is a virtual-currency key go to a balance; a currency of any other
			// GameCurrency type adds nothing.
			if (ShopSettings.ShopVirtualCurrencyDictionary.TryGetValue(goodId, out ShopSettings.ShopVirtualCurrency currency))
			{
				if (currency.GameCurrency == ShopSettings.ShopVirtualCurrency.GameCurrencyType.StandardCurrency)
				{
					uniqueGameData.StandardCurrency += amount;
				}
				else if (currency.GameCurrency == ShopSettings.ShopVirtualCurrency.GameCurrencyType.PremiumCurrency)
				{
					uniqueGameData.PremiumCurrency += amount;
				}
			}
			else
			{
				uniqueGameData.inventory.AddItem(goodId, amount);
			}
		}

		// The save runs once, after the cost and all goods have been applied.
		GameGlobals.PlayerProfile.SaveProfile();
	}
}
