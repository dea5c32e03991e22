using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ProtoBuf.Meta;
using UnityEngine;

namespace Platform
{
	/// <summary>
	/// Loads the shop catalogue (goods, real money symbol and version) from the selected platform and keeps it in the local ShopCache.
	/// The cached catalogue is shown at once and is reused while the platform's catalogue version is unchanged.
	/// </summary>
	/// <typeparam name="TPlatformShop">Platform shop class that must implement IPlatformShop interface and has a default constructor.</typeparam>
	public sealed class Shop<TPlatformShop> where TPlatformShop : class, IPlatformShop, new()
	{
		/// <summary>
		/// Raised each time a catalogue is loaded (from the cache, the platform or the defaults), with the entries by category.
		/// </summary>
		public event Action<Dictionary<HashedIdentifier, List<ShopEntry>>> onShopEntriesLoaded;

		public bool ShopEntriesLoaded { get; private set; }

		public Dictionary<HashedIdentifier, List<ShopEntry>> CategorisedShopEntries { get; } = new Dictionary<HashedIdentifier, List<ShopEntry>>();

		public string RealMoneyCurrencySymbol
		{
			get { return string.IsNullOrEmpty(realMoneyCurrencySymbol) ? ShopSettings.DefaultRealMoneySymbol : realMoneyCurrencySymbol; }
		}

		private readonly TPlatformShop platformShop = new TPlatformShop();
		private string realMoneyCurrencySymbol;
		// Shared by the cache tasks, which run one after another; it holds at least the 4 version bytes.
		private MemoryStream cacheBuffer;
		private TypeModel cacheSerializer;
		private Coroutine loadShopEntriesCoroutine;

		public void Initialize()
		{
			cacheBuffer = new MemoryStream(1024);
			cacheSerializer = ProtobufPrecompiler.CreatePrecompiledSerializerOrGetDefault();
			loadShopEntriesCoroutine = GameGlobals.GlobalMonoBehaviour.StartCoroutine(LoadShopEntries());
		}

		public void Destroy()
		{
			if (loadShopEntriesCoroutine != null && GameGlobals.GlobalMonoBehaviour != null)
			{
				GameGlobals.GlobalMonoBehaviour.StopCoroutine(loadShopEntriesCoroutine);
			}

			loadShopEntriesCoroutine = null;
			onShopEntriesLoaded = null;
		}

		private IEnumerator LoadShopEntries()
		{
			bool hasCachedEntries = false;
			uint cachedVersion = 0;

			// Show the cached catalogue first. A file too short for its version header is not a cache.
			var cacheFile = new FileInfo(ShopCache.FilePath);
			if (cacheFile.Exists && cacheFile.Length > 4)
			{
				var getVersionTask = new ShopCacheTasks.GetVersionTask(cacheBuffer).Execute();
				yield return getVersionTask;

				var loadTask = new ShopCacheTasks.LoadTask(cacheBuffer, cacheSerializer).Execute();
				yield return loadTask;

				if (loadTask.entries != null)
				{
					hasCachedEntries = true;
					cachedVersion = getVersionTask.version;
					SetShopEntries(loadTask.entries, loadTask.realMoneySymbol);
				}
			}

			// The platform (GameSparks) answers only a signed-in session, so wait for the device sign-in.
			yield return new WaitUntil(() => GameGlobals.Platform != null && GameGlobals.Platform.authentication.IsAuthenticated);

			var versionTask = platformShop.GetVersion();
			yield return versionTask;

			if (versionTask.wasSuccessful == false)
			{
				SetDefaultShopEntriesIfNoneLoaded();
				yield break;
			}

			uint version = versionTask.data.version;
			if (hasCachedEntries && version == cachedVersion)
			{
				// The cache holds the platform's current catalogue.
				yield break;
			}

			var realMoneySymbolTask = platformShop.GetRealMoneySymbol();
			var entriesTask = platformShop.GetEntries();
			yield return realMoneySymbolTask;
			yield return entriesTask;

			if (entriesTask.wasSuccessful == false || entriesTask.data.entries == null)
			{
				SetDefaultShopEntriesIfNoneLoaded();
				yield break;
			}

			var entries = entriesTask.data.entries;
			string realMoneySymbol = realMoneySymbolTask.wasSuccessful ? realMoneySymbolTask.data.realMoneySymbol : null;
			if (string.IsNullOrEmpty(realMoneySymbol))
			{
				realMoneySymbol = ShopSettings.DefaultRealMoneySymbol ?? string.Empty;
			}

			SetShopEntries(entries, realMoneySymbol);

			// A catalogue with invalid goods is not cached, so it is fetched again on the next start.
			if (entriesTask.data.hasValidationErrors == false)
			{
				var writeTask = new ShopCacheTasks.WriteTask(cacheBuffer, cacheSerializer).Execute(version, realMoneySymbol, entries);
				yield return writeTask;
			}
		}

		private void SetDefaultShopEntriesIfNoneLoaded()
		{
			if (ShopEntriesLoaded == false && ShopSettings.DefaultShopEntries.Count > 0)
			{
				SetShopEntries(ShopSettings.DefaultShopEntries, ShopSettings.DefaultRealMoneySymbol);
			}
		}

		private void SetShopEntries(IList<ShopEntry> entries, string realMoneySymbol)
		{
			realMoneyCurrencySymbol = realMoneySymbol;

			CategorisedShopEntries.Clear();
			for (int entryIndex = 0, entryCount = entries.Count; entryIndex < entryCount; entryIndex++)
			{
				var entry = entries[entryIndex];
				if (entry.shopCategories == null)
				{
					continue;
				}

				foreach (string category in entry.shopCategories)
				{
					var categoryId = new HashedIdentifier(category);
					if (CategorisedShopEntries.TryGetValue(categoryId, out List<ShopEntry> categoryEntries) == false)
					{
						categoryEntries = new List<ShopEntry>();
						CategorisedShopEntries.Add(categoryId, categoryEntries);
					}

					categoryEntries.Add(entry);
				}
			}

			ShopEntriesLoaded = true;
			onShopEntriesLoaded?.Invoke(CategorisedShopEntries);
		}
	}
}
