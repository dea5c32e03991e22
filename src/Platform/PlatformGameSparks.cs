/*
 * Connects the platform layer to the GameSparks backend. GameSparksPlatform creates a hidden,
 * persistent GameSparksUnity host at initialization and, on destroy, holds back application quit
 * until GameSparks has shut down. GameSparksRequest wraps one typed GameSparks request together
 * with the PlatformTask that callers yield on, and resends it from the global update loop when
 * several attempts are allowed. GameSparksShop creates three such wrappers on first use and reuses
 * them to fetch the real money symbol, the shop version and the virtual goods list, turning each
 * good into a ShopEntry. Because each wrapper keeps one task object, every new call overwrites
 * that task's data and flags.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

namespace Platform
{
	public sealed class GameSparksPlatform : IPlatform
	{
		/// <summary>
		/// Created in Initialize; Destroy runs the shutdown coroutine on this component, so
		/// Initialize must have run first.
		/// </summary>
		private GameSparksUnity gameSparksUnity;
		/// <summary>
		/// Set on the first Destroy call so a repeated quit attempt does not start a second
		/// shutdown coroutine.
		/// </summary>
		private bool isCleaningUp;
		/// <summary>
		/// Becomes true once GameSparks is unavailable or its shutdown has finished; until then
		/// every Destroy call cancels the quit.
		/// </summary>
		private bool isSafeToQuit;

		void IPlatform.Initialize()
		{
			CreateGameSparksUnity();
		}

		void IPlatform.Destroy()
		{
			// If we're clearing up, we don't need to run this code multiple times.
			if (isCleaningUp == false)
			{
				isCleaningUp = true;
				if (GS.Available)
				{
					gameSparksUnity.StartCoroutine(DestroyGameSparksUnity());
				}
				else
				{
					isSafeToQuit = true;
				}
			}

			// If the application is not ready to be quit, cancel the quit!
			if (isSafeToQuit == false)
			{
				// The quit is cancelled until the GameSparks shutdown coroutine finishes and
				// calls Application.Quit itself; with GameSparks offline it goes ahead at once.
				Application.CancelQuit();
			}
		}

		private void CreateGameSparksUnity()
		{
			// HideAndDontSave keeps the host out of the hierarchy and out of saved scenes, and
			// DontDestroyOnLoad keeps it alive across scene loads.
			var gameSparksUnityGameObject = new GameObject
			{
				name = "GameSparksUnity",
				hideFlags = HideFlags.HideAndDontSave
			};

			Object.DontDestroyOnLoad(gameSparksUnityGameObject);
			gameSparksUnity = gameSparksUnityGameObject.AddComponent<GameSparksUnity>();
		}

		private IEnumerator DestroyGameSparksUnity()
		{
			GS.ShutDown();
			// Waits in unscaled real time, so a paused or scaled timeScale does not stretch the
			// delay, then polls each frame until GS.Available turns false.
			yield return new WaitForSecondsRealtime(1f);

			while (GS.Available)
			{
				yield return null;
			}

			// The hide flags are cleared before DestroyImmediate is called on the host object.
			gameSparksUnity.hideFlags = HideFlags.None;
			Object.DestroyImmediate(gameSparksUnity.gameObject);

			isSafeToQuit = true;
			// Quit is requested again; with isSafeToQuit now true, a later Destroy no longer
			// cancels it.
			Application.Quit();
		}
	}

	/// <summary>
	/// The caller yields on platformTask. With more than one attempt, Update sends the request and
	/// resends it after each timeout. With exactly one attempt, StartRequestAttempt sends it once
	/// and gives the timeout to the task.
	/// </summary>
	public class GameSparksRequest<TGameSparksRequest, TGameSparksResponse, TPlatformTask> : IUpdateSubscriber, IEventSubscriber, System.IDisposable
		where TGameSparksRequest : GSTypedRequest<TGameSparksRequest, TGameSparksResponse>, new()
		where TGameSparksResponse : GSTypedResponse where TPlatformTask : PlatformTask, new()
	{
		public delegate void ResponseCalback(TGameSparksResponse response);

		public readonly TGameSparksRequest request = new TGameSparksRequest();
		public readonly TPlatformTask platformTask = new TPlatformTask();

		private readonly ResponseCalback onSuccessCallback;
		private readonly ResponseCalback onErrorCallback;
		/// <summary>
		/// Seconds between resends when retrying, or the task timeout for a single attempt; the
		/// default is 3.
		/// </summary>
		private readonly float requestAttempTimeoutInSecondsAsFloat;
		private readonly uint requestAttempts;
		/// <summary>
		/// Identity hash from RuntimeHelpers, returned through IEventSubscriber; it stays 0 when
		/// the instance never subscribed.
		/// </summary>
		private readonly int cachedHashCode;

		private uint currentRequestAttempt;
		private float nextRequestAttemptTime;
		private bool subscribedToGlobalMonobehavior;

		public GameSparksRequest(ResponseCalback onSuccessCallback = null, ResponseCalback onErrorCallback = null, uint requestAttempTimeoutInSeconds = 3, uint requestAttempts = 3)
		{
			// Only retrying requests subscribe to the global update loop; a single-attempt request
			// never receives Update.
			if (requestAttempts > 1)
			{
				cachedHashCode = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
				GameGlobals.GlobalMonoBehaviour.Subscribe(this);
				subscribedToGlobalMonobehavior = true;
			}

			this.onSuccessCallback = onSuccessCallback;
			this.onErrorCallback = onErrorCallback;
			this.requestAttempts = requestAttempts;
			requestAttempTimeoutInSecondsAsFloat = System.Convert.ToSingle(requestAttempTimeoutInSeconds);

			request.SetDurable(true);
		}

		/// <summary>
		/// The finalizer and Dispose share the same guarded unsubscribe; clearing the flag makes a
		/// second call do nothing.
		/// </summary>
		~GameSparksRequest()
		{
			if (subscribedToGlobalMonobehavior && GameGlobals.GlobalMonoBehaviour != null)
			{
				GameGlobals.GlobalMonoBehaviour.Unsubscribe(this);
				subscribedToGlobalMonobehavior = false;
			}
		}

		void System.IDisposable.Dispose()
		{
			if (subscribedToGlobalMonobehavior && GameGlobals.GlobalMonoBehaviour != null)
			{
				GameGlobals.GlobalMonoBehaviour.Unsubscribe(this);
				subscribedToGlobalMonobehavior = false;
			}
		}

		/// <summary>
		/// Resets the task so a reused wrapper starts from a clean state. For more than one attempt
		/// it only resets, and the next Update does the first send.
		/// </summary>
		public void StartRequestAttempt()
		{
			platformTask.isDone = false;
			platformTask.wasSuccessful = false;
			currentRequestAttempt = 0;

			if (requestAttempts != 1)
			{
				return;
			}

			platformTask.StartTimeout(requestAttempTimeoutInSecondsAsFloat);
			request.Send(OnResponse);
		}

		/// <summary>
		/// Trace with 3 attempts and a 3 s timeout: the first Update sends at time t, then resends
		/// at t+3 and t+6 if no response has arrived, and at t+9 marks the task done with
		/// wasSuccessful still false.
		/// </summary>
		void IUpdateSubscriber.Update()
		{
			if (platformTask.isDone)
			{
				return;
			}

			if (Time.realtimeSinceStartup < nextRequestAttemptTime)
			{
				return;
			}

			// Reaching the attempt count ends the task without a success flag; any response, error
			// or not, ends it earlier through OnResponse.
			if (currentRequestAttempt == requestAttempts)
			{
				platformTask.isDone = true;
				return;
			}

			request.Send(OnResponse);
			nextRequestAttemptTime = Time.realtimeSinceStartup + requestAttempTimeoutInSecondsAsFloat;
			currentRequestAttempt++;
		}

		/// <summary>
		/// An error response also finishes the task, so an error stops further retries.
		/// </summary>
		private void OnResponse(TGameSparksResponse response)
		{
			if (response.HasErrors)
			{
				Debug.LogError(response.Errors.JSON);
				onErrorCallback?.Invoke(response);
			}
			else
			{
				// The success callback fills the task data before wasSuccessful and isDone are
				// set, so code waiting on the task sees the data once it is done.
				onSuccessCallback?.Invoke(response);
				platformTask.wasSuccessful = true;
			}

			platformTask.isDone = true;
		}

		int IEventSubscriber.GetCachedHashCode()
		{
			return cachedHashCode;
		}
	}

	public sealed class GameSparksShop : IPlatformShop
	{
		private readonly List<ShopEntry> shopEntriesList = new List<ShopEntry>(32);
		private readonly List<string> categoriesList = new List<string>(5);
		private readonly List<string> bundledGoodTypesList = new List<string>(5);
		private readonly List<uint> bundledGoodAmountsList = new List<uint>(5);
		private GameSparksRequest<GetPropertySetRequest, GetPropertySetResponse, PlatformTask<GetShopRealMoneySymbol>> getShopRealMoneySymbolRequest;
		private GameSparksRequest<GetPropertyRequest, GetPropertyResponse, PlatformTask<GetShopVersionData>> getShopVersionRequest;
		private GameSparksRequest<ListVirtualGoodsRequest, ListVirtualGoodsResponse, PlatformTask<GetShopEntriesData>> getVirtualGoodsRequest;

		public PlatformTask<GetShopRealMoneySymbol> GetRealMoneySymbol()
		{
			if (getShopRealMoneySymbolRequest == null)
			{
				getShopRealMoneySymbolRequest = new GameSparksRequest<GetPropertySetRequest, GetPropertySetResponse, PlatformTask<GetShopRealMoneySymbol>>(GetShopRealMoneySymbolSuccess);
				getShopRealMoneySymbolRequest.request.SetPropertySetShortCode("INFO_REALMONEY_SYMBOL");
			}

			// While the previous task is still waiting, the same in-flight task is returned and no
			// new request is started; the same pattern is used in GetVersion and GetEntries.
			if (getShopRealMoneySymbolRequest.platformTask.keepWaiting)
			{
				return getShopRealMoneySymbolRequest.platformTask;
			}

			getShopRealMoneySymbolRequest.StartRequestAttempt();
			return getShopRealMoneySymbolRequest.platformTask;
		}

		/// <summary>
		/// Takes the first non-empty value under a key matching "symbol" (case-insensitive) in any
		/// nested property, then stops both loops. For example, {"a": {"Symbol": "x"}} yields "x".
		/// If nothing matches, the stored symbol is null.
		/// </summary>
		private void GetShopRealMoneySymbolSuccess(GetPropertySetResponse response)
		{
			string symbol = null;

			var gsDataPropertySet = response.PropertySet;
			if (gsDataPropertySet != null)
			{
				var propertySetData = gsDataPropertySet.BaseData;
				if (propertySetData != null)
				{
					foreach (var propertySetEntry in propertySetData)
					{
						string realMoneyShortCode = propertySetEntry.Key;
						if (string.IsNullOrEmpty(realMoneyShortCode) == false)
						{
							var gsDataPropertyEntry = gsDataPropertySet.GetGSData(realMoneyShortCode);
							if (gsDataPropertyEntry != null)
							{
								var propertyData = gsDataPropertyEntry.BaseData;
								foreach (var entry in propertyData)
								{
									string shortCode = entry.Key;
									if (string.IsNullOrEmpty(shortCode) == false && shortCode.Equals("symbol", System.StringComparison.OrdinalIgnoreCase))
									{
										string symbolFound = gsDataPropertyEntry.GetString(shortCode);
										if (string.IsNullOrEmpty(symbolFound) == false)
										{
											symbol = symbolFound;
											break;
										}
									}
								}

								if (symbol != null)
								{
									break;
								}
							}
						}
					}
				}
			}

			getShopRealMoneySymbolRequest.platformTask.data.realMoneySymbol = symbol;
		}

		public PlatformTask<GetShopVersionData> GetVersion()
		{
			if (getShopVersionRequest == null)
			{
				getShopVersionRequest = new GameSparksRequest<GetPropertyRequest, GetPropertyResponse, PlatformTask<GetShopVersionData>>(OnGetShopVersionSuccess);
				getShopVersionRequest.request.SetPropertyShortCode("INFO_SHOP_VERSION");
			}

			if (getShopVersionRequest.platformTask.keepWaiting)
			{
				return getShopVersionRequest.platformTask;
			}

			getShopVersionRequest.StartRequestAttempt();
			return getShopVersionRequest.platformTask;
		}

		private void OnGetShopVersionSuccess(GetPropertyResponse response)
		{
			uint receivedVersion = 0;
			// A missing version gives 0. A negative int wraps when cast to uint, so -1 becomes
			// 4294967295.
			int? versionInt = response.Property.GetInt("version");
			if (versionInt.HasValue)
			{
				receivedVersion = (uint)versionInt.Value;
			}

			getShopVersionRequest.platformTask.data.version = receivedVersion;
		}

		public PlatformTask<GetShopEntriesData> GetEntries()
		{
			if (getVirtualGoodsRequest == null)
			{
				getVirtualGoodsRequest = new GameSparksRequest<ListVirtualGoodsRequest, ListVirtualGoodsResponse, PlatformTask<GetShopEntriesData>>(OnListVirtualGoodsSuccess);
				getVirtualGoodsRequest.request.SetIncludeDisabled(false);
			}

			if (getVirtualGoodsRequest.platformTask.keepWaiting)
			{
				return getVirtualGoodsRequest.platformTask;
			}

			getVirtualGoodsRequest.StartRequestAttempt();
			return getVirtualGoodsRequest.platformTask;
		}

		private void OnListVirtualGoodsSuccess(ListVirtualGoodsResponse response)
		{
			// The list is reused and cleared on every response; ToArray gives the task its own
			// array, so the next clear does not touch it.
			shopEntriesList.Clear();
			getVirtualGoodsRequest.platformTask.data.entries = null;
			getVirtualGoodsRequest.platformTask.data.hasValidationErrors = false;

			foreach (var gameSparksVirtualGood in response.VirtualGoods)
			{
				if (gameSparksVirtualGood == null)
				{
					continue;
				}

				var entry = CreateShopEntry(gameSparksVirtualGood);
				if (entry == null)
				{
					// A null entry is left out and flags the whole result through
					// hasValidationErrors.
					getVirtualGoodsRequest.platformTask.data.hasValidationErrors = true;
					continue;
				}

				shopEntriesList.Add(entry);
			}

			getVirtualGoodsRequest.platformTask.data.entries = shopEntriesList.ToArray();
		}

		/// <summary>
		/// Builds one ShopEntry from a GameSparks good. The reused member lists are cleared for
		/// each good, and their contents are copied into new arrays before returning.
		/// </summary>
		private ShopEntry CreateShopEntry(ListVirtualGoodsResponse._VirtualGood virtualGood)
		{
			string id = virtualGood.ShortCode;

			// We only fetch item information here for us to have a adequate fallback strings to show
			// if a translation cannot be found with normal means.

			// ReSharper disable once UnusedVariable
			var languageManager = SmartLocalization.LanguageManager.Instance;

			string nameString = virtualGood.Name;
			string description = virtualGood.Description;

			var gameSparksCurrencyCosts = virtualGood.CurrencyCosts;
			int gameSparksCurrencyCostsCount = gameSparksCurrencyCosts.BaseData.Count;

			// A good with no currency costs is free, and its cost fields stay at null, 0 and
			// Unset.
			bool isFree = gameSparksCurrencyCostsCount < 1;

			string purchaseProductId = null;
			var purchaseProductPlatform = ShopEntry.RealMoneyPurchaseProductPlatform.None;
			string currencyId = null;
			uint currencyAmount = 0;
			var currencyType = ShopEntry.CurrencyCost.CurrencyType.Unset;

			if (isFree == false)
			{
				// Only the first currency cost in BaseData order is used. A missing amount becomes
				// -1, and the uint cast then turns it into 4294967295.
				var firstCurrencyCostKvp = gameSparksCurrencyCosts.BaseData.First();
				currencyId = firstCurrencyCostKvp.Key;

				int? amountInt = gameSparksCurrencyCosts.GetInt(currencyId);
				int currencyAmountRaw = amountInt != null ? amountInt.Value : -1;

				currencyType = ShopSettings.GetCurrencyTypeForId(currencyId);
				if (currencyType == ShopEntry.CurrencyCost.CurrencyType.RealMoney)
				{
					// For real money costs the product id and its platform come from
					// GetRealMoneyPurchaseProductIdForPlatform.
					purchaseProductId = GetRealMoneyPurchaseProductIdForPlatform(virtualGood, out purchaseProductPlatform);
				}

				currencyAmount = (uint)currencyAmountRaw;
			}

			bundledGoodTypesList.Clear();
			bundledGoodAmountsList.Clear();

			foreach (var gameSparksBundledGood in virtualGood.BundledGoods)
			{
				if (gameSparksBundledGood == null)
				{
					continue;
				}

				var bundledGoodType = gameSparksBundledGood.ShortCode;
				int? amountValueRaw = gameSparksBundledGood.Qty;
				// A missing quantity becomes -1 and wraps to 4294967295 when cast to uint. Types
				// and amounts stay paired by index in the two parallel lists.
				int bundledGoodAmount = amountValueRaw != null ? amountValueRaw.Value : -1;

				bundledGoodTypesList.Add(bundledGoodType);
				bundledGoodAmountsList.Add((uint)bundledGoodAmount);
			}

			categoriesList.Clear();

			string spriteAtlas = null;
			string spriteName = null;

			var gameSparksVirtualGoodPropertySet = virtualGood.PropertySet;
			foreach (var categoryEntry in gameSparksVirtualGoodPropertySet.BaseData)
			{
				string propertyShortCode = categoryEntry.Key;

				var gameSparksVirtualGoodProperty = gameSparksVirtualGoodPropertySet.GetGSData(propertyShortCode);
				foreach (var propertyValueEntry in gameSparksVirtualGoodProperty.BaseData)
				{
					string shortCode = propertyValueEntry.Key;
					string valueString = gameSparksVirtualGoodProperty.GetString(shortCode);

					// Every "category" value found in any property is collected. Only the first
					// "sprite" value is used, because later ones are skipped once spriteName is
					// set.
					if (shortCode.Equals("category", System.StringComparison.OrdinalIgnoreCase))
					{
						categoriesList.Add(valueString);
					}
					else if (spriteName == null)
					{
						if (shortCode.Equals("sprite", System.StringComparison.OrdinalIgnoreCase))
						{
							// Splits on '.', so "icons.coin" gives atlas "icons" and sprite
							// "coin".
							string[] names = valueString.Split('.');
							spriteAtlas = names[0];
							spriteName = names[1];
						}
					}
				}
			}

			int bundledGoodCount = bundledGoodTypesList.Count;
			var bundledGoods = new ShopEntry.BundledGood[bundledGoodCount];

			for (int i = 0; i < bundledGoodCount; i++)
			{
				bundledGoods[i] = new ShopEntry.BundledGood
				{
					goodId = bundledGoodTypesList[i],
					amount = bundledGoodAmountsList[i]
				};
			}

			return new ShopEntry
			{
				id = id,
				name = nameString,
				description = description,

				isFree = isFree,

				realMoneyPurchaseProductId = purchaseProductId,
				realMoneyPurchaseProductPlatform = purchaseProductPlatform,

				currencyCost = new ShopEntry.CurrencyCost
				{
					currencyId = currencyId,
					amount = currencyAmount,
					currencyType = currencyType
				},

				bundledGoods = bundledGoods,

				shopCategories = categoriesList.ToArray(),

				spriteAtlas = spriteAtlas,
				spriteName = spriteName
			};
		}

		/// <summary>
		/// True when the id is a known virtual currency or equals the real money currency id.
		/// </summary>
		private static bool IsValidCurrency(HashedIdentifier id)
		{
			return ShopSettings.ShopVirtualCurrencyDictionary.ContainsKey(id) || id == ShopSettings.RealMoneyCurrencyId;
		}

		private static bool IsValidBundledGood(HashedIdentifier id)
		{
			// True when the id is a known virtual currency or an item listed in ItemSettings.
			return ShopSettings.ShopVirtualCurrencyDictionary.ContainsKey(id) || ItemSettings.ItemSettingsDictionary.ContainsKey(id);
		}

		private static bool HasValidRealMoneyPurchaseProduceId(ListVirtualGoodsResponse._VirtualGood virtualGood)
		{
			// True when either the Google Play or the iOS App Store product id is non-empty.
			return string.IsNullOrEmpty(virtualGood.GooglePlayProductId) == false || string.IsNullOrEmpty(virtualGood.IosAppStoreProductId) == false;
		}

		/// <summary>
		/// Always reports Google Play and returns the Google Play product id, whatever platform is
		/// running.
		/// </summary>
		private static string GetRealMoneyPurchaseProductIdForPlatform(ListVirtualGoodsResponse._VirtualGood virtualGood, out ShopEntry.RealMoneyPurchaseProductPlatform realMoneyPurchaseProductPlatform)
		{
			realMoneyPurchaseProductPlatform = ShopEntry.RealMoneyPurchaseProductPlatform.GooglePlay;
			return virtualGood.GooglePlayProductId;
		}
	}
}
