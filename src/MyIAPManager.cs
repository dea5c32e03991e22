/*
 * Registers the game's purchasable products with Unity IAP and starts store initialization from
 * the constructor; the store later calls back into this object. OnInitialized keeps the controller
 * that Buy needs, so a Buy call before that callback only logs a warning. ProcessPurchase hands
 * each paid product to Purchaser.purchaser and reports the purchase Complete.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class MyIAPManager : IStoreListener
{
    IStoreController controller;
    IExtensionProvider extensions;

    public MyIAPManager()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct("100_gold_coins", ProductType.Consumable, new IDs
        {
            {"100_gold_coins_google", GooglePlay.Name},
            {"100_gold_coins_mac", MacAppStore.Name}
        });
        // The rest of Purchaser's products.
        for (int i = 1; i < Purchaser.PirateCoinProducts.Length; i++)
        {
            // The loop starts at index 1, so PirateCoinProducts[0] is not registered here; the
            // remaining entries are added as consumables under their plain productId, with no
            // per-store IDs.
            builder.AddProduct(Purchaser.PirateCoinProducts[i].productId, ProductType.Consumable);
        }
        builder.AddProduct(Purchaser.NoAdsProductId, ProductType.NonConsumable);

        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    public void Buy(string productId)
    {
        if (controller == null)
        {
            Debug.LogWarning("The store is not initialized yet: cannot buy " + productId);
            return;
        }
        controller.InitiatePurchase(productId);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Purchaser.purchaser.OnPurchasePaid(e.purchasedProduct);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
    }
}
