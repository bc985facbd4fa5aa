/*
 * Wraps Unity IAP for two non-consumable add-ons. Start begins initialization unless it is already
 * done, and the store answers through OnInitialized or OnInitializeFailed. Until OnInitialized
 * stores the controller and extensions, getProduct returns null, so IsPurchased gives false,
 * GetPrice 0, GetCurrency an empty string, and buy requests only log. ProcessPurchase records a
 * bought add-on through ExtensionsHelper.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Call911.General;

/// <summary>
/// Store of the two add-ons. Whether one is bought, and its price, come from the store only.
/// </summary>
public class InAppPurchaseComponent : Singleton<InAppPurchaseComponent>, IStoreListener {

	[Serializable]
	public class PaidProduct {
		public string id;
	}

	public PaidProduct firstResponseDLC = new PaidProduct { id = "first_response_dlc" };
	public PaidProduct specialResourcesDLC = new PaidProduct { id = "special_resources_dlc" };

	/// <summary>
	/// True from InitializePurchasing until either store callback clears it.
	/// </summary>
	public bool isOnInitializationProcess;

	IStoreController storeController;
	IExtensionProvider extensionProvider;

	void Start () {
		if (!IsInitialized ()) {
			InitializePurchasing ();
		}
	}

	public void InitializePurchasing () {
		isOnInitializationProcess = true;
		ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		builder.AddProduct (firstResponseDLC.id, ProductType.NonConsumable);
		builder.AddProduct (specialResourcesDLC.id, ProductType.NonConsumable);
		// Initialize returns at once; the result arrives later through this object's
		// IStoreListener callbacks.
		UnityPurchasing.Initialize (this, builder);
	}

	public bool IsInitialized () {
		// Only OnInitialized sets these, so a failed initialization leaves the store unusable
		// until InitializePurchasing runs again.
		return storeController != null && extensionProvider != null;
	}

	Product getProduct (string productId) {
		return IsInitialized () ? storeController.products.WithID (productId) : null;
	}

	public bool IsPurchased (string productId) {
		Product product = getProduct (productId);
		return product != null && product.hasReceipt;
	}

	/// <summary>
	/// Price in the store's currency, 0 while the store does not know it.
	/// </summary>
	public decimal GetPrice (string productId) {
		Product product = getProduct (productId);
		return product != null ? product.metadata.localizedPrice : 0;
	}

	public string GetCurrency (string productId) {
		Product product = getProduct (productId);
		return product != null ? product.metadata.isoCurrencyCode : string.Empty;
	}

	public void BuyFirstResponseDLC () {
		buyProduct (firstResponseDLC.id);
	}

	public void BuySpecialResourcesDLC () {
		buyProduct (specialResourcesDLC.id);
	}

	void buyProduct (string productId) {
		Product product = getProduct (productId);
		// A product the store does not offer is only logged, and the caller gets no failure
		// callback.
		if (product != null && product.availableToPurchase) {
			storeController.InitiatePurchase (product);
		} else {
			Debug.Log ("Purchase not possible: " + productId);
		}
	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
		storeController = controller;
		extensionProvider = extensions;
		isOnInitializationProcess = false;
	}

	public void OnInitializeFailed (InitializationFailureReason error) {
		Debug.Log ("Store initialization failed: " + error);
		isOnInitializationProcess = false;
	}

	/// <summary>
	/// Called by the store for a completed purchase only.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args) {
		string productId = args.purchasedProduct.definition.id;
		// Ids come from the serialized fields and are compared exactly, so they must match the ids
		// the builder added.
		if (productId == firstResponseDLC.id) {
			ExtensionsHelper.SetPurchaseStatus (ExtensionsHelper.EXTENSION_TYPE.FIRST_RESPONSE_DLC, true);
		} else if (productId == specialResourcesDLC.id) {
			ExtensionsHelper.SetPurchaseStatus (ExtensionsHelper.EXTENSION_TYPE.SPECIAL_RESOURCES_DLC, true);
		}
		// Complete is returned for unknown ids too, with nothing recorded.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason) {
		Debug.Log ("Purchase failed: " + product.definition.id + " " + failureReason);
	}
}
