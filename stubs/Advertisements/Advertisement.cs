// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad is always ready, and a shown ad finishes (ShowResult.Finished) a frame later.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
		public string gamerSid { get; set; }
	}

	public static class Advertisement
	{
		private sealed class Showing
		{
			public ShowOptions options;
			public int frame;
		}

		private static readonly List<Showing> showing = new List<Showing>();
		private static AdvertisementStandInDispatcher dispatcher;

		public static bool isShowing => dispatcher != null && showing.Count > 0;

		public static bool IsReady() => true;

		public static bool IsReady(string placementId) => true;

		/// <summary>
		/// Nothing is displayed and the placement is ignored; Unity Ads shows an ad and can report
		/// Failed or Skipped, results this stub never gives.
		/// </summary>
		public static void Show(string placementId, ShowOptions showOptions)
		{
			if (dispatcher == null)
			{
				showing.Clear();
				var go = new GameObject("UnityAdsStandIn") { hideFlags = HideFlags.HideAndDontSave };
				Object.DontDestroyOnLoad(go);
				dispatcher = go.AddComponent<AdvertisementStandInDispatcher>();
			}

			showing.Add(new Showing { options = showOptions, frame = Time.frameCount });
		}

		internal static void Pump()
		{
			int frame = Time.frameCount;
			foreach (var ad in showing.Where(s => s.frame != frame).ToList())
			{
				showing.Remove(ad);
				ad.options?.resultCallback?.Invoke(ShowResult.Finished);
			}
		}
	}

	public sealed class AdvertisementStandInDispatcher : MonoBehaviour
	{
		public void Update()
		{
			Advertisement.Pump();
		}
	}
}
