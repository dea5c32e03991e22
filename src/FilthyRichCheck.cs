/*
 * Enables a purchase button only while the player can afford its price in one chosen currency, and
 * deducts that price when it is paid.
 */
using UnityEngine;
using UnityEngine.UI;

public class FilthyRichCheck : MonoBehaviour
{
	[SerializeField]
	private PlayerProfileGuiUpdater ppGU;

	[SerializeField]
	private PlayerProfileGuiUpdater.Currency currency;

	[SerializeField]
	private int cost;

	[SerializeField]
	private GameObject lockObj;

	/// <summary>
	/// Runs every frame, so the button and lock icon follow balance changes made anywhere in the
	/// game.
	/// </summary>
	private void Update()
	{
		switch (currency)
		{
		case PlayerProfileGuiUpdater.Currency.credits:
			// A balance equal to the cost counts as affordable: 100 credits against a cost of 100
			// enables the button.
			if (mySave.save.ImperialCredits < cost)
			{
				GetComponent<Button>().interactable = false;
				lockObj.SetActive(true);
			}
			else
			{
				GetComponent<Button>().interactable = true;
				lockObj.SetActive(false);
			}
			break;
		case PlayerProfileGuiUpdater.Currency.coins:
			if (mySave.save.PirateCoins < cost)
			{
				GetComponent<Button>().interactable = false;
				lockObj.SetActive(true);
			}
			else
			{
				GetComponent<Button>().interactable = true;
				lockObj.SetActive(false);
			}
			break;
		}
	}

	public void PayPrice()
	{
		switch (currency)
		{
		case PlayerProfileGuiUpdater.Currency.credits:
			mySave.save.ImperialCredits -= cost;
			break;
		case PlayerProfileGuiUpdater.Currency.coins:
			mySave.save.PirateCoins -= cost;
			break;
		}
		// The deduction is saved at once, and both labels are refreshed so that whichever currency
		// was spent shows its new amount.
		mySave.save.Save();
		ppGU.UpdateCreditsText();
		ppGU.UpdatePirateCoinsText();
	}
}
