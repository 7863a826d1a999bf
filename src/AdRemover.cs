using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Persistent singleton that sells the one non-consumable product removeAdsId and records ownership
/// in PlayerPrefs under "ADSREMOVED".
/// </summary>
public class AdRemover : MonoBehaviour, IStoreListener
{
    public string removeAdsId = "";

    /// <summary>
    /// Static so the store references are shared by all instances and survive scene loads; Start
    /// skips initialization once they are set.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    public static AdRemover instance;

    void Awake()
    {
        // The first instance is kept across scenes and later copies destroy their own object, so
        // only one listener stays alive.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        // When the flag is already stored, IAP is never initialized here, so buy and restore calls
        // only log "Not initialized".
        if (!areAdsAlreadyRemoved())
        {
            // If we haven't set up the Unity Purchasing reference
            if (m_StoreController == null)
            {
                // Initialize Unity IAP
                InitializePurchasing();
            }
        }
        else
        {
            // Rewrites the same value 1, so an existing flag stays set.
            saveToPlayerPrefs();
            Debug.Log("ADS ALREADY REMOVED");
        }
    }



    public void removeAds()
    {
        // Goes through the static instance, so a duplicate that receives the UI call still buys
        // through the kept object.
        AdRemover.instance.BuyNonConsumable(removeAdsId);
    }

    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            Debug.Log("init complete");
            return;
        }
        // The product id added here must be the same id ProcessPurchase compares against, or a
        // completed purchase is logged as unrecognized.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(removeAdsId, ProductType.NonConsumable);

        // Asynchronous: the result arrives in OnInitialized or OnInitializeFailed, and until then
        // purchases log "Not initialized".
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyNonConsumable(string id)
    {
        BuyProductID(id);
    }

    void BuyProductID(string productId)
    {
        // Exceptions from the lookup or from starting the purchase are logged and swallowed, so
        // the calling button never sees them.
        try
        {
            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }




    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        m_StoreController = controller;
        // Both references must be set before IsInitialized reports true.
        m_StoreExtensionProvider = extensions;

    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Also called for transactions delivered by RestoreTransactions, so a restore sets the flag
    /// and removes the banner too.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The remove-ads product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, removeAdsId, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            saveToPlayerPrefs();
            // Needs TimedAdsManager.instance to exist in the current scene; the flag is written
            // before this call.
            TimedAdsManager.instance.DestroyBanner();
        }
        // Or ... an unknown product has been purchased by this user. 
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, 
        // and when that save is delayed.
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }



    private void saveToPlayerPrefs()
    {
        // No PlayerPrefs.Save here, so the value reaches disk at Unity's normal save point, such
        // as quitting.
        PlayerPrefs.SetInt("ADSREMOVED", 1);

    }
    private bool areAdsAlreadyRemoved()
    {
        int value = PlayerPrefs.GetInt("ADSREMOVED", 0);
        // Any stored value other than 1, including the default 0, counts as not removed.
        if (value == 1)
        {
            return true;
        }
        return false;
    }
}
