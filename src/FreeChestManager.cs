/*
 * Runs cooldowns for a free sailor chest and a free epic chest. The shared save stores, for each
 * chest, the UTC moment it becomes free again. Every frame, GetTime measures the time left until
 * each moment, and SetTimeTxt switches between the free and buy buttons and chest objects and
 * writes a countdown. GrabFreeChest starts a new cooldown by moving the saved moment ahead.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class FreeChestManager : MonoBehaviour
{
	[SerializeField]
	private Text freeSailorChestTxt;

	[SerializeField]
	private Text freeEpicChestTxt;

	[SerializeField]
	private GameObject freeButtonSailor;

	[SerializeField]
	private GameObject freeButtonEpic;

	[SerializeField]
	private GameObject buyButtonSailor;

	[SerializeField]
	private GameObject buyButtonEpic;

	[SerializeField]
	private GameObject getFreeSailor;

	[SerializeField]
	private GameObject getFreeEpic;

	[SerializeField]
	private GameObject buySailor;

	[SerializeField]
	private GameObject buyEpic;

	[SerializeField]
	private double coolDownSailor;

	[SerializeField]
	private double coolDownEpic;

	private void Update()
	{
		GetTime();
	}

	private void GetTime()
	{
		// A positive span is time still to wait, and zero or less means the chest is free.
		TimeSpan sailorChestTimeLeft = mySave.save.LastFreeSailorChest - DateTime.UtcNow;
		TimeSpan epicChestTimeLeft = mySave.save.LastFreeEpicChest - DateTime.UtcNow;
		SetTimeTxt(sailorChestTimeLeft, freeSailorChestTxt, freeButtonSailor, buyButtonSailor, buySailor, getFreeSailor);
		SetTimeTxt(epicChestTimeLeft, freeEpicChestTxt, freeButtonEpic, buyButtonEpic, buyEpic, getFreeEpic);
	}

	private void SetTimeTxt(TimeSpan timeSpan, Text txt, GameObject freeButton, GameObject buyButton, GameObject buyChest, GameObject freeChest)
	{
		if (timeSpan.TotalSeconds <= 0.0)
		{
			txt.gameObject.SetActive(false);
			if (!freeButton.activeSelf)
			{
				freeButton.SetActive(true);
				buyButton.SetActive(false);
			}
			if (buyChest.activeSelf)
			{
				freeChest.SetActive(true);
				buyChest.SetActive(false);
			}
		}
		else
		{
			if (!txt.gameObject.activeSelf)
			{
				txt.gameObject.SetActive(true);
			}
			// The second check also switches the chests back when the buy button was already
			// active but a free chest was left showing.
			if (!buyButton.activeSelf)
			{
				freeButton.SetActive(false);
				buyButton.SetActive(true);
				freeChest.SetActive(false);
				buyChest.SetActive(true);
			}
			if (freeChest.activeSelf)
			{
				freeChest.SetActive(false);
				buyChest.SetActive(true);
			}
			// Over a day shows days and hours, so 30.5 hours gives "1d 6h". Otherwise it shows
			// hours and minutes, so 2.75 hours gives "2h 45min".
			if (timeSpan.TotalHours > 24.0)
			{
				txt.text = string.Format("Free Chest in <color=red>{0}d {1}h</color>", timeSpan.Days, timeSpan.Hours);
			}
			else
			{
				txt.text = string.Format("Free Chest in <color=red>{0}h {1}min</color>", timeSpan.Hours, timeSpan.Minutes);
			}
		}
	}

	/// <summary>
	/// Index 0 is the sailor chest and 1 is the epic chest. Any other value changes nothing. The
	/// cooldown fields count hours.
	/// </summary>
	public void GrabFreeChest(int i)
	{
		if (i == 0)
		{
			mySave.save.LastFreeSailorChest = DateTime.UtcNow + TimeSpan.FromHours(coolDownSailor);
		}
		if (i == 1)
		{
			mySave.save.LastFreeEpicChest = DateTime.UtcNow + TimeSpan.FromHours(coolDownEpic);
		}
	}
}
