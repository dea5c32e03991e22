/*
 * Runs a reward cooldown for one currency. The currency setting picks whether mySave.save.LastCoin
 * or LastCredit holds the time the cooldown ends. WatchAd sets that time to now plus coolDown
 * hours and turns off the button. Update compares that time with UTC now each frame, showing the
 * time left until it passes, then restoring the price panel and button. GetReward is separate from
 * the cooldown and only adds currency.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Coin_Credit_Cooldown : MonoBehaviour
{
	public enum CurrencyType
	{
		Coin,
		Credit
	}

	[SerializeField]
	private double coolDown;

	[SerializeField]
	private Text coolDownTxt;

	[SerializeField]
	private GameObject pricePanel;

	[SerializeField]
	private Button button;

	[SerializeField]
	private CurrencyType currency;

	private void Update()
	{
		GetTime();
	}

	private void GetTime()
	{
		DateTime lastCoin = default(DateTime);
		switch (currency)
		{
		case CurrencyType.Coin:
			lastCoin = mySave.save.LastCoin;
			break;
		case CurrencyType.Credit:
			lastCoin = mySave.save.LastCredit;
			break;
		}
		// A positive span means the cooldown is still running; a stored time in the past shows the
		// price panel at once.
		TimeSpan timeSpan = lastCoin - DateTime.UtcNow;
		SetCoolDownTxt(timeSpan);
	}

	private void SetCoolDownTxt(TimeSpan timeSpan)
	{
		if (timeSpan.TotalSeconds <= 0.0)
		{
			coolDownTxt.transform.parent.gameObject.SetActive(false);
			pricePanel.SetActive(true);
			button.interactable = true;
			return;
		}
		// The panel swap runs only while the price panel is still visible, so later frames only
		// update the text.
		if (pricePanel.activeSelf)
		{
			coolDownTxt.transform.parent.gameObject.SetActive(true);
			pricePanel.SetActive(false);
			button.interactable = false;
		}
		// Uses parts of the span, not totals: 2h10m left shows "2h" and 0h09m50s left shows
		// "9min".
		if (timeSpan.TotalHours >= 1.0)
		{
			coolDownTxt.text = string.Format("Available in <color=red>{0}h</color>", timeSpan.Hours);
		}
		else
		{
			coolDownTxt.text = string.Format("Available in <color=red>{0}min</color>", timeSpan.Minutes);
		}
	}

	public void WatchAd()
	{
		DateTime lastCoin = default(DateTime);
		switch (currency)
		{
		case CurrencyType.Coin:
			lastCoin = mySave.save.LastCoin;
			break;
		case CurrencyType.Credit:
			lastCoin = mySave.save.LastCredit;
			break;
		}
		lastCoin = DateTime.UtcNow + TimeSpan.FromHours(coolDown);
		switch (currency)
		{
		case CurrencyType.Coin:
			mySave.save.LastCoin = lastCoin;
			break;
		case CurrencyType.Credit:
			mySave.save.LastCredit = lastCoin;
			break;
		}
		if (!coolDownTxt.transform.parent.gameObject.activeSelf)
		{
			coolDownTxt.transform.parent.gameObject.SetActive(true);
			pricePanel.SetActive(false);
			button.interactable = false;
		}
	}

	public void GetReward()
	{
		switch (currency)
		{
		// Each call adds 10 pirate coins or 100 imperial credits, with no cooldown check here.
		case CurrencyType.Coin:
			mySave.save.PirateCoins += 10;
			break;
		case CurrencyType.Credit:
			mySave.save.ImperialCredits += 100;
			break;
		}
	}
}
