/*
 * Holds the shop configuration loaded as a settings asset from Settings/Global/ShopSettings and
 * exposes it through static properties that go through Instance. After Unity deserializes the
 * asset, OnAfterDeserialize wraps the default entries in a read-only view and rebuilds a lookup of
 * virtual currencies keyed by id. GetCurrencyTypeForId uses that lookup to map a currency id to
 * real money, standard or premium.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using UnityEngine;

[SettingsResourcePath("Settings/Global/ShopSettings")]
public sealed class ShopSettings : SettingsSingleton<ShopSettings>, ISerializationCallbackReceiver
{
    public static ReadOnlyCollection<ShopEntry> DefaultShopEntries
    {
        get { return Instance.defaultShopEntriesReadOnly; }
    }

    public static HashedIdentifier FreeTextKey
    {
        get { return Instance.freeTextKey; }
    }

    public static HashedIdentifier RealMoneyCurrencyId
    {
        get { return Instance.realMoneyCurrencyId; }
    }

    public static string DefaultRealMoneySymbol
    {
        get { return Instance.defaultRealMoneySymbol; }
    }

    public static Dictionary<HashedIdentifier, ShopVirtualCurrency> ShopVirtualCurrencyDictionary
    {
        get { return Instance.shopVirtualCurrencyDictionary; }
    }

    /// <summary>
    /// Field initializers are only defaults; values stored in the asset replace them on load.
    /// </summary>
    [SerializeField] private HashedIdentifier freeTextKey = new HashedIdentifier("Shop.Free");
    [SerializeField] private HashedIdentifier realMoneyCurrencyId = new HashedIdentifier("CUR_REAL_MONEY_INFO");
    [SerializeField] private string defaultRealMoneySymbol = "$";

    [SerializeField] private List<ShopVirtualCurrency> shopVirtualCurrencies = new List<ShopVirtualCurrency>();

    [SerializeField] private List<ShopEntry> defaultShopEntries = new List<ShopEntry>();

    /// <summary>
    /// Serialized record for one virtual currency, filled in the asset and exposed through
    /// read-only getters.
    /// </summary>
    [System.Serializable]
    public sealed class ShopVirtualCurrency
    {
        public enum GameCurrencyType : byte
        {
            Unset = 0,
            StandardCurrency = 1,
            PremiumCurrency = 2
        }

        public GameCurrencyType GameCurrency
        {
            get { return gameCurrency; }
        }

        public HashedIdentifier CurrencyId
        {
            get { return currencyId; }
        }

        public TMPro.TMP_SpriteAsset CurrencyAtlasAsset
        {
            get { return currencyAtlasAsset; }
        }

        public Sprite CurrencySprite
        {
            get { return currencySprite; }
        }

        [SerializeField] private GameCurrencyType gameCurrency;
        [SerializeField] private HashedIdentifier currencyId;
        [SerializeField] private TMPro.TMP_SpriteAsset currencyAtlasAsset;
        [SerializeField] private Sprite currencySprite;
    }

    /// <summary>
    /// The real-money id is checked first, so it wins even if a virtual currency uses the same id.
    /// An id missing from the lookup, or one whose currency type is Unset, logs an error and
    /// returns Unset.
    /// </summary>
    public static ShopEntry.CurrencyCost.CurrencyType GetCurrencyTypeForId(HashedIdentifier currencyId)
    {
        ShopVirtualCurrency shopVirtualCurrency;

        if (currencyId == Instance.realMoneyCurrencyId)
        {
            return ShopEntry.CurrencyCost.CurrencyType.RealMoney;
        }

        if (Instance.shopVirtualCurrencyDictionary.TryGetValue(currencyId, out shopVirtualCurrency))
        {
            if (shopVirtualCurrency.GameCurrency == ShopVirtualCurrency.GameCurrencyType.StandardCurrency)
            {
                return ShopEntry.CurrencyCost.CurrencyType.Standard;
            }
            else if (shopVirtualCurrency.GameCurrency == ShopVirtualCurrency.GameCurrencyType.PremiumCurrency)
            {
                return ShopEntry.CurrencyCost.CurrencyType.Premium;
            }
        }

        Debug.LogError("Trying to get Currency Type for invalid id '" + currencyId + "'!");
        return ShopEntry.CurrencyCost.CurrencyType.Unset;
    }

    /// <summary>
    /// Neither field is serialized; both are built in OnAfterDeserialize and stay null until it has
    /// run.
    /// </summary>
    private ReadOnlyCollection<ShopEntry> defaultShopEntriesReadOnly;
    private Dictionary<HashedIdentifier, ShopVirtualCurrency> shopVirtualCurrencyDictionary;

    /// <summary>
    /// Nothing needs writing back, since the derived fields are rebuilt from the serialized lists.
    /// </summary>
    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        // ReadOnlyCollection wraps the list rather than copying it, and this wrapper is created
        // only on the first deserialization.
        if (this.defaultShopEntriesReadOnly == null)
        {
            this.defaultShopEntriesReadOnly = new ReadOnlyCollection<ShopEntry>(this.defaultShopEntries);
        }

        if (this.shopVirtualCurrencyDictionary == null)
        {
            this.shopVirtualCurrencyDictionary = new Dictionary<HashedIdentifier, ShopVirtualCurrency>();
        }

        // Cleared and refilled on every deserialization so the lookup matches the current list.
        // When two entries share an id the later one wins, for example entries at indexes 0 and 2
        // with the same id leave index 2 in the dictionary.
        this.shopVirtualCurrencyDictionary.Clear();
        for (int i = 0, count = this.shopVirtualCurrencies.Count; i < count; i++)
        {
            this.shopVirtualCurrencyDictionary[this.shopVirtualCurrencies[i].CurrencyId] = this.shopVirtualCurrencies[i];
        }
    }
}
