/*
 * Connects the game's shop to an iOS in-app purchase plugin through static members. init registers
 * sixteen product ids, attaches handlers for purchase, failure and verification events once, loads
 * the store and initializes the native service. buyItem starts a purchase unless no products have
 * loaded. When a purchase completes, onProductBought maps the product id to a coin pack or a
 * per-car magnet, double-turbo or multiplier upgrade. Every event handler calls LockScreen(false)
 * on the coin and gadget views, which are found by object name on first use and cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class IOSNativeManager {

	/// <summary>
	/// Store product ids: four coin tiers, plus magnet, double turbo and multiplier for cars 1 to
	/// 4. The switch in onProductBought matches these exact values.
	/// </summary>
	public const string Moneytier1 = "com.telnotix.desktopracing.moneytier_1";
	public const string Moneytier2 = "com.telnotix.desktopracing.moneytier_2";
	public const string Moneytier3 = "com.telnotix.desktopracing.moneytier_3";
	public const string Moneytier4 = "com.telnotix.desktopracing.moneytier_4";
	public const string Car1Magnet = "com.telnotix.desktopracing.car1_magnet";
	public const string Car2Magnet = "com.telnotix.desktopracing.car2_magnet";
	public const string Car3Magnet = "com.telnotix.desktopracing.car3_magnet";
	public const string Car4Magnet = "com.telnotix.desktopracing.car4_magnet";
	public const string Car1Doubleturbo = "com.telnotix.desktopracing.car1_doubleturbo";
	public const string Car2Doubleturbo = "com.telnotix.desktopracing.car2_doubleturbo";
	public const string Car3Doubleturbo = "com.telnotix.desktopracing.car3_doubleturbo";
	public const string Car4Doubleturbo = "com.telnotix.desktopracing.car4_doubleturbo";
	public const string Car1Multiplier = "com.telnotix.desktopracing.car1_multiplier";
	public const string Car2Multiplier = "com.telnotix.desktopracing.car2_multiplier";
	public const string Car3Multiplier = "com.telnotix.desktopracing.car3_multiplier";
	public const string Car4Multiplier = "com.telnotix.desktopracing.car4_multiplier";

	/// <summary>
	/// Set after the first init so that repeated init calls do not attach the event handlers twice.
	/// </summary>
	private static bool _isInitEvent;
	private static ShopManager _shopManager;
	private static GetCoinView _getCoinView;
	private static GadgetInfoView _gadgetInfoView;

	private static bool _isInited = false;

	public static void init() {
		//Adding products to the store
		InAppPurchaseManager.instance.addProductId(IOSNativeManager.Moneytier1);
		InAppPurchaseManager.instance.addProductId(IOSNativeManager.Moneytier2);
		InAppPurchaseManager.instance.addProductId(IOSNativeManager.Moneytier3);
		InAppPurchaseManager.instance.addProductId(IOSNativeManager.Moneytier4);
		InAppPurchaseManager.instance.addProductId(IOSNativeManager.Car1Magnet);
		InAppPurchaseManager.instance.addProductId(IOSNativeManager.Car2Magnet);
		InAppPurchaseManager.instance.addProductId(IOSNativeManager.Car3Magnet);
		InAppPurchaseManager.instance.addProductId(IOSNativeManager.Car4Magnet);
		InAppPurchaseManager.instance.addProductId(IOSNativeManager.Car1Doubleturbo);
		InAppPurchaseManager.instance.addProductId(IOSNativeManager.Car2Doubleturbo);
		InAppPurchaseManager.instance.addProductId(IOSNativeManager.Car3Doubleturbo);
		InAppPurchaseManager.instance.addProductId(IOSNativeManager.Car4Doubleturbo);
		InAppPurchaseManager.instance.addProductId(IOSNativeManager.Car1Multiplier);
		InAppPurchaseManager.instance.addProductId(IOSNativeManager.Car2Multiplier);
		InAppPurchaseManager.instance.addProductId(IOSNativeManager.Car3Multiplier);
		InAppPurchaseManager.instance.addProductId(IOSNativeManager.Car4Multiplier);

		// Product ids are re-added on every init call, but listeners are attached only on the
		// first.
		if(!_isInitEvent) {
			InAppPurchaseManager.instance.addEventListener("product_bought", onProductBought);
			InAppPurchaseManager.instance.addEventListener("transaction_failed", onTransactionFailed);
			InAppPurchaseManager.instance.addEventListener("verification_responce", onVerificationResponce);
			_isInitEvent = true;
		}

		//Loading current Apple Store Inventory
		InAppPurchaseManager.instance.loadStore();

		//Service Inizializations
		IOSNative.instance.Init();
	}		

	public static void buyItem(string productId) {
		// An empty product list means the store has not loaded, so the purchase is refused and a
		// message is shown.
		if(ProductIsEmpty) {
			IOSNative.showMessage("Connection Error", "Cannot connect to payment servers. Check your internet connection");
			return;
		}

		InAppPurchaseManager.instance.buyProduct(productId);

	}

	public static string GetProductLocPrice(string id) {
		// Linear search of the loaded products; returns "..." when the id is not among them, e.g.
		// before the store has loaded.
		foreach (ProductTemplate product in InAppPurchaseManager.instance.products) {
			if (id == product.id) {
				return product.localizedPrice;
			}
		}
		return "...";
	}

	public static bool ProductIsEmpty {
		get { return InAppPurchaseManager.instance.products.Count == 0; }
	}

	public static ShopManager shopManager { 
		get {
			// Found by object name on first access and then kept in a static field. A destroyed
			// Unity object compares equal to null, so the lookup runs again after the object is
			// destroyed.
			if (_shopManager == null)
				_shopManager = GameObject.Find("ShopManager").GetComponent<ShopManager>();
			return _shopManager;
		}
	}


	public static GetCoinView getCoin { 
		get {
			if (_getCoinView == null)
				_getCoinView = GameObject.Find("GetCoins").GetComponent<GetCoinView>();
			return _getCoinView;
		}
	}

	public static GadgetInfoView gadgetInfoView { 
		get {
			if (_gadgetInfoView == null)
				_gadgetInfoView = GameObject.Find("GadgetInfo").GetComponent<GadgetInfoView>();
			return _gadgetInfoView;
		}
	}

	private static Dictionary<string, int> db;

	private static void onProductBought (CEvent e) {

		// The response carries the bought product id and its receipt; both are logged before the
		// grant.
		IOSStoreKitResponce responce = e.data as IOSStoreKitResponce;

		Debug.Log("STORE KIT GOT BUY: " + responce.productIdentifier);
		Debug.Log ("RECIPT: " + responce.receipt);

		// An id that matches no case grants nothing, but the screens are still released below.
		switch(responce.productIdentifier) {
			case IOSNativeManager.Moneytier1:
				// Coin tiers pass the pack number 1 to 4; the upgrade cases pass the car number
				// carried in the product id.
				Managers.Native.BuyMoneytierPack (1);
				break;
			case IOSNativeManager.Moneytier2:
				Managers.Native.BuyMoneytierPack (2);
				break;
			case IOSNativeManager.Moneytier3:
				Managers.Native.BuyMoneytierPack (3);
				break;
			case IOSNativeManager.Moneytier4:
				Managers.Native.BuyMoneytierPack (4);
				break;
			case IOSNativeManager.Car1Magnet:
				shopManager.ApplyMagnetToCar (1);
				break;
			case IOSNativeManager.Car2Magnet:
				shopManager.ApplyMagnetToCar (2);
				break;
			case IOSNativeManager.Car3Magnet:
				shopManager.ApplyMagnetToCar (3);
				break;
			case IOSNativeManager.Car4Magnet:
				shopManager.ApplyMagnetToCar (4);
				break;
			case IOSNativeManager.Car1Doubleturbo:
				shopManager.ApplyDoubleTurboToCar (1);
				break;
			case IOSNativeManager.Car2Doubleturbo:
				shopManager.ApplyDoubleTurboToCar (2);
				break;
			case IOSNativeManager.Car3Doubleturbo:
				shopManager.ApplyDoubleTurboToCar (3);
				break;
			case IOSNativeManager.Car4Doubleturbo:
				shopManager.ApplyDoubleTurboToCar (4);
				break;
			case IOSNativeManager.Car1Multiplier:
				shopManager.ApplyMultiplierToCar (1);
				break;
			case IOSNativeManager.Car2Multiplier:
				shopManager.ApplyMultiplierToCar (2);
				break;
			case IOSNativeManager.Car3Multiplier:
				shopManager.ApplyMultiplierToCar (3);
				break;
			case IOSNativeManager.Car4Multiplier:
				shopManager.ApplyMultiplierToCar (4);
				break;
		}
		// Calling LockScreen(false) on both views after the grant lets the shop UI respond to
		// input again.
		getCoin.LockScreen (false);
		gadgetInfoView.LockScreen (false);
	}
		
	/// <summary>
	/// A failed transaction grants nothing; it only releases the two locked views.
	/// </summary>
	private static void onTransactionFailed (CEvent e) {
		getCoin.LockScreen (false);
		gadgetInfoView.LockScreen (false);
	}
	private static void onVerificationResponce (CEvent e) {

		// Verification results are only logged here and grant nothing; the views are released
		// first.
		IOSStoreKitVerificationResponce responce = e.data as IOSStoreKitVerificationResponce;

		getCoin.LockScreen (false);
		gadgetInfoView.LockScreen (false);

		Debug.Log("ORIJINAL JSON ON: " + responce.orijinalJSON);
	}
}
