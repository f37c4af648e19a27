using System;
using UnityEngine;
using UnityEngine.Purchasing;

//Handles the in-app purchases.
// https://docs.unity3d.com/Manual/UnityIAP.html
public class Purchaser : MonoBehaviour, IStoreListener
{
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    void Awake()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Not used by the shown code.
    /// </summary>
    private static Action<bool> tu;
   
    public void InitializePurchasing() 
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized() == true)
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance ());

        // Add a product to sell / restore by way of its identifier.
        builder.AddProduct(ProjectInitialiser.Instance.removeAdsInApp_ID, ProductType.NonConsumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Before initialization this returns false, so a bought product reads as not bought until the
    /// store connects.
    /// </summary>
    public bool checkProductBought(string productID)
    {
        if (IsInitialized())
        {
            bool productBought = false;
            // A null product from WithID would throw here, so the ID must be one registered in
            // InitializePurchasing.
            if (m_StoreController.products.WithID(productID).hasReceipt == true)
            {
                productBought = true;
            }

            Debug.Log("IAP Product with ID " + productID + " has been bought: " + productBought);
            return productBought;
        }

        return false;
    }

    public void BuyRemoveAds()
    {
        // Buy the remove ads product
        BuyProductID(ProjectInitialiser.Instance.removeAdsInApp_ID);
    }
    
    void BuyProductID(string productID)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = m_StoreController.products.WithID(productID);
            
            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
                AnalyticsManager.iapStarted(productID);
            }
            else
            {
                // Otherwise ...
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            // Otherwise ...
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }
    
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            //  ... report the situation and stop restoring. Consider either waiting for initialization or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }
        
        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases
                // are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            // Otherwise ...
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("IAP - OnInitialized: PASS");
        
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        //If the User has purchased the Remove Ads IAP, then remove them!
        if (checkProductBought(ProjectInitialiser.Instance.removeAdsInApp_ID) == true)
        {
            // Only switches ads off; the menu buttons are updated in ProcessPurchase or from the
            // saved Buttons-NoAds flag.
            AdsManager.adsEnabled = false;
        }
        else
        {
            // Clears the saved no-ads layout when no receipt is found, so a refunded or unrestored
            // purchase shows the ads button again.
            PlayerPrefs.SetInt("Buttons-NoAds", 0);
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Also called for restored transactions, so the menu updates must work when restoring as well
    /// as when buying.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A product has been purchased by this user.
        string productID = args.purchasedProduct.definition.id;

        if (productID.Equals(ProjectInitialiser.Instance.removeAdsInApp_ID) == true)
        {
            // The remove ads product has been successfully purchased, disable ads and update the main menu buttons.
            Debug.Log("IAP - ProcessPurchase: PASS. ProductID: " + productID);
            AdsManager.adsEnabled = false;
            // Assumes the main menu scene is loaded; a purchase completing elsewhere throws on a
            // null lookup here.
            UIMainMenuButtonPlacer mainMenu = GameObject.FindGameObjectWithTag("LevelScripts").GetComponent<UIMainMenuButtonPlacer>();
            mainMenu.removeAdsButton();
            mainMenu.resetButtons();
            PlayerPrefs.SetInt("Buttons-NoAds", 1);
            AnalyticsManager.iapComplete(productID, true);
        }
        else
        {
            // Or ... an unknown product has been purchased by this user.
            Debug.Log("IAP - ProcessPurchase: FAIL. Unrecognized product with ProductID: " + productID);
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, and when that save is delayed.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("IAP - OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        // Logs the store-specific ID, which differs from the ID passed to iapStarted.
        AnalyticsManager.iapComplete(product.definition.storeSpecificId, false);
    }
}
