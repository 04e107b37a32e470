/*
 * Sells a single non-consumable "no ads" product through Unity IAP. Start registers the product
 * and initializes purchasing with this object as listener. OnInitialized keeps the controller and
 * removes ads at once if the product already has a receipt. BuyNonConsumable can only start a
 * purchase after that, and ProcessPurchase removes ads when that product is bought. RemoveAds sets
 * AdsManager.check and hides the banner only if it is showing, clearing its flag.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseManager : MonoBehaviour, IStoreListener
{
    private const string noAdsId = "YOUR_NO_ADS_PRODUCT_ID";

    private IStoreController storeController;

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(noAdsId, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    //Покупка отключения рекламы
    public void BuyNonConsumable()
    {
        // The controller is null until OnInitialized runs, and stays null if initialization
        // failed, so a purchase requested before then is only logged.
        if (storeController != null)
        {
            storeController.InitiatePurchase(noAdsId);
        }
        else
        {
            Debug.Log("Магазин не готов");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        //Уже куплено
        if (controller.products.WithID(noAdsId).hasReceipt)
        {
            RemoveAds();
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Магазин не инициализирован: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (args.purchasedProduct.definition.id == noAdsId)
        {
            RemoveAds();
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Покупка не прошла: " + failureReason);
    }

    private void RemoveAds()
    {
        AdsManager.check = true;
        if (AdsManager.bannerShow)
        {
            AdsManager.bannerAd.Hide();
            AdsManager.bannerShow = false;
        }
    }
}
