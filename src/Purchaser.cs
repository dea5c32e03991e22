using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The shop's in-app purchases: each Buy starts a purchase in the store through MyIAPManager; only a purchase the store
/// reports as paid hands over the pirate coins or the no-ads unlock.
/// </summary>
public class Purchaser : MonoBehaviour
{
    public static Purchaser purchaser;

    public const string NoAdsProductId = "no_ads";
    public const string NoAdsPrefsKey = "NoAds";

    // Product id -> pirate coins it gives. "100_gold_coins" is the product MyIAPManager registers itself.
    public static readonly (string productId, int pirateCoins)[] PirateCoinProducts =
    {
        ("100_gold_coins", 100), ("320_gold_coins", 320), ("1100_gold_coins", 1100), ("3900_gold_coins", 3900), ("8400_gold_coins", 8400)
    };

    private MyIAPManager iapManager;

    private void Awake()
    {
        if (purchaser != null && purchaser != this)
        {
            Destroy(gameObject);
            return;
        }
        purchaser = this;
        DontDestroyOnLoad(gameObject);
        iapManager = new MyIAPManager();
    }

    public void Buy100PC() { iapManager.Buy(PirateCoinProducts[0].productId); }
    public void Buy320PC() { iapManager.Buy(PirateCoinProducts[1].productId); }
    public void Buy1100PC() { iapManager.Buy(PirateCoinProducts[2].productId); }
    public void Buy3900PC() { iapManager.Buy(PirateCoinProducts[3].productId); }
    public void Buy8400PC() { iapManager.Buy(PirateCoinProducts[4].productId); }
    public void BuyNoAds() { iapManager.Buy(NoAdsProductId); }

    /// <summary>
    /// Called by MyIAPManager once the store has been paid for the product.
    /// </summary>
    public void OnPurchasePaid(Product product)
    {
        string productId = product.definition.id;
        if (productId == NoAdsProductId)
        {
            PlayerPrefs.SetInt(NoAdsPrefsKey, 1);
            PlayerPrefs.Save();
            return;
        }

        foreach (var coins in PirateCoinProducts)
        {
            if (coins.productId != productId)
            {
                continue;
            }
            if (mySave.save.Updater != null)
            {
                mySave.save.Updater.GetShoppedPC(coins.pirateCoins);
            }
            else
            {
                mySave.save.PirateCoins += coins.pirateCoins;
                mySave.save.Save();
            }
            return;
        }

        Debug.LogError("Purchaser: paid for unknown product '" + productId + "'");
    }
}
