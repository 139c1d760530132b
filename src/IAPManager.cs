/*
 * Wraps Unity IAP for one non-consumable no-ads product. Start begins asynchronous store
 * initialization unless a controller is already stored, and OnInitialized saves the controller and
 * extensions that every other call checks. Purchases go from BuyPremium or BuyProduct to
 * BuyProductID, then come back through ProcessPurchase, which grants no-ads when the id matches,
 * or through OnPurchaseFailed. Restores go through the Apple extension with a callback that
 * forwards the result to static events.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : SingletonBehaviour<IAPManager>,
                          IStoreListener
{
    /// <summary>
    /// This id is registered at initialization and matched in ProcessPurchase.
    /// </summary>
    public static string noAdsKey = "com.telbetor.spacefrontier.noads";

    public static Action OnIAPSuccess;
    public static Action<string> OnIAPFailed;

    /// <summary>
    /// These are static, so the store connection outlives this object; Start skips initialization
    /// when a controller is already present.
    /// </summary>
    static IStoreController m_StoreController;
    static IExtensionProvider m_StoreExtensionProvider;

    public class ProductInfo
    {
        public string Name;
        public string Price;

        public ProductInfo(string name, string price)
        {
            Name = name;
            Price = price;
        }
    }

    public static Action OnRestoredPurchases;
    public static Action OnRestoredFailed;
    static Action<bool> m_RestoreCallback;

    void Start()
    {
        // Keeps this object alive across scene loads.
        DontDestroyOnLoad(this);

        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        Debug.Log("Initializing purchasing");

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(noAdsKey, ProductType.NonConsumable);

        // Initialization is asynchronous: the store answers through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyProduct(string key)
    {
        if (!IsInitialized())
        {
            return;
        }

        BuyProductID(key);
    }

    public ProductInfo GetProductInfo(string key)
    {
        // Returns placeholder text while the store is not ready. Once it is ready, key must name a
        // configured product.
        ProductInfo productInfo = new ProductInfo("N/A", "N/A");

        if (IsInitialized())
        {
            productInfo = new ProductInfo(m_StoreController.products.WithID(key).metadata.localizedTitle,
                                          m_StoreController.products.WithID(key).metadata.localizedPriceString);
        }

        return productInfo;
    }

    void BuyProductID(string productId)
    {
        // Failures here are only logged; callers learn of a problem only through OnPurchaseFailed,
        // if at all.
        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);
                if (product != null && product.availableToPurchase)
                {
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("Failed to purchase: " + product);
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("Error in purchasing: " + e);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        // Both are set together here, and IsInitialized checks exactly this pair.
        m_StoreExtensionProvider = extensions;

        Debug.Log("IAP initialized");
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        if (!IsInitialized())
        {
            return;
        }

        Debug.Log("IAP initialize failed with error: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // OnIAPSuccess fires for every processed purchase, before the id is checked.
        if (OnIAPSuccess != null)
        {
            OnIAPSuccess();
        }

        Debug.Log("Purchase successful: " + args.purchasedProduct.definition.id);

        if (String.Equals(args.purchasedProduct.definition.id, noAdsKey, StringComparison.Ordinal))
        {
            GiveNoAds();

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Complete tells the store the purchase is finished, for recognised and unrecognised ids
        // alike.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Failures reported before initialization are ignored; otherwise OnIAPFailed receives the
        // reason's name.
        if (!IsInitialized())
        {
            return;
        }

        if (OnIAPFailed != null)
        {
            OnIAPFailed(failureReason.ToString());
        }

        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                                product.definition.storeSpecificId, failureReason));
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases failed. Not initialized.");
            return;
        }

        Debug.Log("RestorePurchases started ...");

        IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

        // The callback is built once and reused by later restores; it sends the result to
        // OnRestoredPurchases or OnRestoredFailed.
        if (m_RestoreCallback == null)
        {
            m_RestoreCallback = result =>
            {
                if (result)
                {
                    if (OnRestoredPurchases != null)
                    {
                        OnRestoredPurchases();
                    }

                    Debug.Log("RestorePurchases :" + result + " (Success)");
                }
                else
                {
                    if (OnRestoredFailed != null)
                    {
                        OnRestoredFailed();
                    }

                    Debug.Log("RestorePurchases :" + result + " (Fail)");
                }
            };
        }

        apple.RestoreTransactions(m_RestoreCallback);
    }

    /// <summary>
    /// Entry point for buying the single no-ads product.
    /// </summary>
    public void BuyPremium()
    {
        Debug.Log("Buying premium...");
        BuyProduct(noAdsKey);
    }

    public void GiveNoAds()
    {
        Debug.Log("Giving 'no ads' IAP");
        // Saves the entitlement before hiding ads.
        SaveData.SaveNoAds();
        AdManager.HideAllAds();
    }
}
