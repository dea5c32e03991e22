/*
 * Holds global game configuration values that are set in the Unity inspector. Each value has a
 * static read-only property that reads the matching field of the shared Instance, so callers never
 * hold a reference to the settings object. The class attribute records a resource path for it.
 */
using UnityEngine;

[SettingsResourcePathAttribute("Settings/Global/GameSettings")]
public sealed class GameSettings : SettingsSingleton<GameSettings>
{
	#region Properties (Game Config)

	[SerializeField]
	string localStorageFileName = "LocalProfileData.bin";

	public static string LocalStorageFileName { get { return Instance.localStorageFileName; } }

	[SerializeField]
	string shopCacheFileName = "ShopCache.bin";

	public static string ShopCacheFileName { get { return Instance.shopCacheFileName; } }

	[SerializeField]
	uint saveGameCount = 3u;

	public static uint SaveGameCount { get { return Instance.saveGameCount; } }

	/// <summary>
	/// Range limits the inspector to whole values 1 through 4 for both of these counts. The getters
	/// do not check values that are set any other way.
	/// </summary>
	[SerializeField, Range(1, 4)]
	uint starPerLevelDifficultyCount = 3u;

	public static uint StarPerLevelDifficultyCount { get { return Instance.starPerLevelDifficultyCount; } }

	[SerializeField, Range(1, 4)]
	uint levelDifficultyCount = 3u;

	public static uint LevelDifficultyCount { get { return Instance.levelDifficultyCount; } }

	#endregion

	#region Properties (IDs)

	[SerializeField]
	HashedIdentifier standardCurrencyTextKey;

	public static HashedIdentifier StandardCurrencyTextKey { get { return Instance.standardCurrencyTextKey; } }

	[SerializeField]
	HashedIdentifier premiumCurrencyTextKey;

	public static HashedIdentifier PremiumCurrencyTextKey { get { return Instance.premiumCurrencyTextKey; } }

	#endregion
}
