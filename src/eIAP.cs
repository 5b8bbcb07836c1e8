/*
 * Wraps Unity Purchasing behind static calls. Init creates one persistent GameObject carrying this
 * component, and Initialize registers the products and starts Unity Purchasing with that component
 * as the listener. OnInitialized stores the controller and sets ready, so Buy and Restore must
 * wait until then. Buy and Restore set busy to refuse overlapping requests, and they set
 * showReward so that ProcessPurchase raises either the success event or the restore event. The
 * StoreSuccess, StoreFailed and StoreRestore methods each clear busy and raise their event.
 */
using System;   // Action
using System.Collections.Generic;   // Dictionary
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class eIAP : MonoBehaviour, IStoreListener {

    private static string buyID = string.Empty; // product id
    private static bool debug = true;
	private static bool busy;
	public  static bool ready;
	
	// buyType: true = purchase, false = restore;
	public static bool showReward;
	
	private static IStoreController m_Controller;     // The Unity Purchasing system.
    private static IAppleExtensions m_AppleExtensions;    // The Apple extension interface
	
	public static eIAP Instance;
	
	/*****************************************************/
	public delegate void StoreEventHandler(string buyID);

    public static event StoreEventHandler onStoreSuccess;
	public static event StoreEventHandler onStoreFailed;
	public static event StoreEventHandler onStoreRestore;
	/*****************************************************/
	
	void Awake() {
		// Keeps the listener alive across scene loads so store callbacks still reach it.
		DontDestroyOnLoad(this);
	}
	
	public static void Init() {
		// only create one IAP (singleton)
		if (Instance == null) {
			// instantiate variable
			GameObject go = new GameObject("eIAP");
			Instance = go.AddComponent(typeof(eIAP)) as eIAP;
		}
	}
	
	// initializeList should look something like:
	// string[] productIDs = { "abc.1000coins", "abc.2000coins" }; 
	// bool[] consumable =   { true, true }
	public static void Initialize(string[] productIDs, bool[] consumable) {
		Init();
		busy = false;
		ready = false;
		var module = StandardPurchasingModule.Instance();
		var builder = ConfigurationBuilder.Instance(module);
		for (int i=0; i<productIDs.Length; i++) {
			// productIDs and consumable are read as parallel arrays, so consumable needs at least
			// as many entries. IDs are lower-cased here, which is why Buy and GetPrice lower-case
			// their arguments before looking a product up.
			builder.AddProduct(productIDs[i].ToLower(), consumable[i] ? ProductType.Consumable : ProductType.NonConsumable);
		}
		UnityPurchasing.Initialize(Instance, builder);
	}

    /// <summary>
    /// Called when Unity IAP is ready to make purchases.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        ready = true;
        m_Controller = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
    }

    /// <summary>
    /// Both new purchases and restored transactions arrive here. showReward, set by Buy or Restore,
    /// decides which event is raised. Returning Complete finalizes the transaction at once.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
		Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt: " + e.purchasedProduct.receipt);
		if (showReward) {
        	StoreSuccess(e.purchasedProduct.definition.id);
		}
		else {
			StoreRestore(e.purchasedProduct.definition.id);
		}
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r) {
        Debug.Log("Purchase failed: " + item.definition.id);
        Debug.Log(r);
		StoreFailed(item.definition.id);
    }

    /// <summary>
    /// On this path ready stays false and busy stays false.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.Log("Billing failed to initialize!");
        switch (error) {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                // Ask the user if billing is disabled in device settings.
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                // Developer configuration error; check product metadata.
                Debug.Log("No products available for purchase!");
                break;
        }
    }

	// BUY/RESTORE FUNCTIONS
    public static void Buy(string productID) {
        // A second Buy while one is pending is dropped without raising any event.
        if (busy) return;
        busy=true;
		productID = productID.ToLower();
		showReward=true;
		buyID=productID;
        Product p = m_Controller.products.WithID(productID);
        if (p != null && p.availableToPurchase) {
            m_Controller.InitiatePurchase(p);
        } else {
            // An unknown or unavailable product fails at once, which clears busy and raises the
            // failed event.
            StoreFailed(productID);
        }
    }
	
	/// <summary>
	/// Returns an empty string until the store has initialized, and also for unknown or unavailable
	/// products.
	/// </summary>
	public static string GetPrice(string productID) {
        string result =string.Empty;
		productID = productID.ToLower();
        if (m_Controller != null) {
			Product p = m_Controller.products.WithID(productID);
	        if (p != null && p.availableToPurchase ) {
				result = p.metadata.localizedPriceString;
	        }
		}
        return result;
    }
	
	// buyType: true = purchase, false = restore;
	// simply call eIAP.Restore();
    public static void Restore() {

        if (busy) return;
        busy=true;
		showReward=false;

        // Each restored product comes back through ProcessPurchase with showReward false, so it
        // raises the restore event.
        m_AppleExtensions.RestoreTransactions(ReturnRestore);
    }
	
	/// <summary>
	/// Clears busy whatever the success value is.
	/// </summary>
	public static void ReturnRestore(bool success) {
        busy=false;
		showReward=false;
		
		if (debug) Debug.Log("ESTORE: restored purchased products");
	}
	
	public static void StoreSuccess(string productID) {
		busy=false;
		// Checking for null avoids invoking an event that has no subscribers.
		if (onStoreSuccess!=null) onStoreSuccess(productID);
		if (debug) Debug.Log("ESTORE: StoreSuccess: "+productID);
	}
	
	public static void StoreFailed(string productID) {
		busy=false;
		if (onStoreFailed!=null) onStoreFailed(productID);
		if (debug) Debug.Log("ESTORE: StoreFailed: "+productID);
	}
	
	public static void StoreRestore(string productID) {
		busy=false;
		if (onStoreRestore!=null) onStoreRestore(productID);
		if (debug) Debug.Log("ESTORE: StoreRestore"+productID);
	}
}
