/*
 * Holds the shop's inspector-assigned content in one Singleton<ShopCategories> component. It holds
 * overlay objects for purchase feedback, item definition lists per shop section and per bundle
 * section, and prefabs for currencies, special items, bundles and reset scrolls. It also holds
 * transforms for ordering items and bundles. The shown code only declares these fields, with empty
 * lists to start and an overlay reset time of 1.5.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopCategories : Singleton<ShopCategories>
{
    #region Purchase Overlay

    [Header("Purchase Feedback")]
    public GameObject m_purchaseOverlayStarted;
    public GameObject m_purchaseOverlaySuccess;
    public GameObject m_purchaseOverlayFailed;

    public float m_failedResetOverlayTime = 1.5f;

    #endregion Purchase Overlay

    #region Charner Lists

    public List<ItemDefinition> m_heros = new List<ItemDefinition>();

    #endregion Charner Lists

    #region Currency Lists

    public List<ItemDefinition> m_imperialCredits = new List<ItemDefinition>();
    public List<ItemDefinition> m_pirateCoins = new List<ItemDefinition>();

    #endregion Currency Lists

    #region Special Shop Lists

    [Header("Currencies")]
    public GameObject m_imperialCoinPrefab;
    public GameObject m_pirateCoinsPrefab;

    [Header("Special Items")]
    public GameObject standardCurrencyBoosterPrefab;
    public GameObject heroXpBoosterPrefab;
    public GameObject energyIncreasePrefab;
    public GameObject healthPoolRestorePrefab;
    public GameObject bombPrefab;
    public GameObject timeStopPrefab;

    public List<ItemDefinition> m_spezialShop = new List<ItemDefinition>();

    #endregion Special Shop Lists

    #region Bunde Lists

    /// <summary>
    /// The bundle lists hold the same ItemDefinition type as the section lists above but are kept
    /// as separate lists.
    /// </summary>
    public List<ItemDefinition> m_bundleHeros = new List<ItemDefinition>();
    public List<ItemDefinition> m_bundleImperialCredits = new List<ItemDefinition>();
    public List<ItemDefinition> m_bundlePirateCoins = new List<ItemDefinition>();
    public List<ItemDefinition> m_bundleSpezialShop = new List<ItemDefinition>();

    [Header("Bundles")]
    public GameObject m_bundleLevelHelper;
    public GameObject m_bundlePirateCoin;
    public GameObject m_bundleImerialCoins;

    #endregion Bunde Lists

    #region Reset Scrolls

    [Header("Reset Scrolls")]
    public GameObject m_resetHeroScrollPrefab;
    public GameObject m_resetTowerScrollPrefab;

    #endregion Reset Scrolls

    #region Misc

    [Header("Misc")]
    public List<GameObject> m_failSaveShopCategories;
    public List<Transform> m_shopOrderItems;
    public List<Transform> m_shopOrderBundles;


    #endregion Misc
}
