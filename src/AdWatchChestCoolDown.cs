/*
 * Locks an ad button behind a cooldown once a set number of ads has been watched. The watch count
 * and the cooldown end time are kept in mySave.save. WatchAd counts each watch and, at the limit,
 * stores the end time and shows the countdown panel. Update then redraws the remaining time every
 * frame until the time passes; the button then returns and the count resets to zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdWatchChestCoolDown : MonoBehaviour
{
	[SerializeField]
	private double coolDownAdWatch;

	[SerializeField]
	private int AdWatchCountBeforCoolDown;

	[SerializeField]
	private Text coolDownTxt;

	[SerializeField]
	private GameObject adWatchButton;

	private void Update()
	{
		GetTime();
	}

	private void GetTime()
	{
		// LastAdWatched holds the moment the cooldown ends, so the span stays positive while the
		// cooldown runs.
		TimeSpan timeSpan = mySave.save.LastAdWatched - DateTime.UtcNow;
		if (mySave.save.CurrentWatchedAds >= AdWatchCountBeforCoolDown)
		{
			SetCoolDownTxt(timeSpan);
		}
	}

	private void SetCoolDownTxt(TimeSpan timeSpan)
	{
		if (timeSpan.TotalSeconds <= 0.0)
		{
			coolDownTxt.transform.parent.gameObject.SetActive(false);
			adWatchButton.SetActive(true);
			mySave.save.CurrentWatchedAds = 0;
			return;
		}
		if (adWatchButton.activeSelf)
		{
			coolDownTxt.transform.parent.gameObject.SetActive(true);
			adWatchButton.SetActive(false);
		}
		// Hours and Minutes are only parts of the span, not totals: 1h40m left shows "1h" and
		// 0h45m30s left shows "45Min".
		if (timeSpan.TotalHours >= 1.0)
		{
			coolDownTxt.text = string.Format("Available in <color=red>{0}h</color>", timeSpan.Hours);
		}
		else
		{
			coolDownTxt.text = string.Format("Available in <color=red>{0}Min</color>", timeSpan.Minutes);
		}
	}

	public void WatchAd()
	{
		mySave.save.CurrentWatchedAds++;
		if (mySave.save.CurrentWatchedAds >= AdWatchCountBeforCoolDown)
		{
			mySave.save.LastAdWatched = DateTime.UtcNow + TimeSpan.FromHours(coolDownAdWatch);
			if (!coolDownTxt.transform.parent.gameObject.activeSelf)
			{
				coolDownTxt.transform.parent.gameObject.SetActive(true);
				adWatchButton.SetActive(false);
			}
		}
	}
}
