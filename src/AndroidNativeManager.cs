/*
 * Static wrapper around AndroidInAppPurchaseManager that registers sixteen product IDs, listens
 * for billing events and turns each successful purchase into an in-game grant. The product IDs are
 * four money tiers plus a magnet, double-turbo and multiplier item for each of four cars. init
 * must run first: it registers products and listeners, loads the store, then consumes anything the
 * inventory already lists as owned. A successful billing setup requests product details, and
 * isInited becomes true only when that request also succeeds. Purchases go from OnProductPurchased
 * to OnProcessingPurchasedProduct, which grants the item and then consumes the SKU.
 */
using UnityEngine;
using System.Collections.Generic;


public class AndroidNativeManager : MonoBehaviour
{
    /// <summary>
    /// Product IDs must match the SKU strings reported in purchase results exactly, because
    /// OnProcessingPurchasedProduct chooses the grant with a switch on these constants.
    /// </summary>
    public const string Moneytier1 = "com.lorvizo.desktop.moneytier_1";
    public const string Moneytier2 = "com.lorvizo.desktop.moneytier_2";
    public const string Moneytier3 = "com.lorvizo.desktop.moneytier_3";
    public const string Moneytier4 = "com.lorvizo.desktop.moneytier_4";

    public const string Car1Magnet = "com.lorvizo.desktop.car1_magnet";
    public const string Car2Magnet = "com.lorvizo.desktop.car2_magnet";
    public const string Car3Magnet = "com.lorvizo.desktop.car3_magnet";
    public const string Car4Magnet = "com.lorvizo.desktop.car4_magnet";

    public const string Car1Doubleturbo = "com.lorvizo.desktop.car1_doubleturbo";
    public const string Car2Doubleturbo = "com.lorvizo.desktop.car2_doubleturbo";
    public const string Car3Doubleturbo = "com.lorvizo.desktop.car3_doubleturbo";
    public const string Car4Doubleturbo = "com.lorvizo.desktop.car4_doubleturbo";

    public const string Car1Multiplier = "com.lorvizo.desktop.car1_multiplier";
    public const string Car2Multiplier = "com.lorvizo.desktop.car2_multiplier";
    public const string Car3Multiplier = "com.lorvizo.desktop.car3_multiplier";
    public const string Car4Multiplier = "com.lorvizo.desktop.car4_multiplier";

    /// <summary>
    /// Filled lazily by the shopManager property rather than at startup.
    /// </summary>
    private static ShopManager _shopManager;

    public const string base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";

    /// <summary>
    /// Set only in OnRetriveProductsFinised after a successful product retrieval, and never set
    /// back to false.
    /// </summary>
    private static bool _isInited = false;


    /// <summary>
    /// Call before any purchase. Products are added first and listeners are attached before
    /// loadStore, so the setup-finished event raised by the store load can reach
    /// OnBillingConnected.
    /// </summary>
    public static void init()
    {

        AndroidInAppPurchaseManager.instance.addProduct(Moneytier1);
        AndroidInAppPurchaseManager.instance.addProduct(Moneytier2);
        AndroidInAppPurchaseManager.instance.addProduct(Moneytier3);
        AndroidInAppPurchaseManager.instance.addProduct(Moneytier4);

        AndroidInAppPurchaseManager.instance.addProduct(Car1Magnet);
        AndroidInAppPurchaseManager.instance.addProduct(Car2Magnet);
        AndroidInAppPurchaseManager.instance.addProduct(Car3Magnet);
        AndroidInAppPurchaseManager.instance.addProduct(Car4Magnet);

        AndroidInAppPurchaseManager.instance.addProduct(Car1Doubleturbo);
        AndroidInAppPurchaseManager.instance.addProduct(Car2Doubleturbo);
        AndroidInAppPurchaseManager.instance.addProduct(Car3Doubleturbo);
        AndroidInAppPurchaseManager.instance.addProduct(Car4Doubleturbo);

        AndroidInAppPurchaseManager.instance.addProduct(Car1Multiplier);
        AndroidInAppPurchaseManager.instance.addProduct(Car2Multiplier);
        AndroidInAppPurchaseManager.instance.addProduct(Car3Multiplier);
        AndroidInAppPurchaseManager.instance.addProduct(Car4Multiplier);

        AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnProductPurchased);
        AndroidInAppPurchaseManager.instance.addEventListener("on_product_consumed", OnProductConsumed);
        AndroidInAppPurchaseManager.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);

        AndroidInAppPurchaseManager.instance.loadStore(base64EncodedPublicKey);

        // consume skips any SKU the inventory does not report as purchased at this moment, so this
        // only clears products already listed as owned.
        ConsumeAll();
    }

    public static void ConsumeAll()
    {
        consume(Moneytier1);
        consume(Moneytier2);
        consume(Moneytier3);
        consume(Moneytier4);

        consume(Car1Magnet);
        consume(Car2Magnet);
        consume(Car3Magnet);
        consume(Car4Magnet);

        consume(Car1Doubleturbo);
        consume(Car2Doubleturbo);
        consume(Car3Doubleturbo);
        consume(Car4Doubleturbo);

        consume(Car1Multiplier);
        consume(Car2Multiplier);
        consume(Car3Multiplier);
        consume(Car4Multiplier);
    }

    public static void purchase(string SKU)
    {
        AndroidInAppPurchaseManager.instance.purchase(SKU);
    }

    /// <summary>
    /// The IsProductPurchased guard keeps unowned SKUs from being sent to the purchase manager's
    /// consume.
    /// </summary>
    public static void consume(string SKU)
    {
        if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(SKU))
            AndroidInAppPurchaseManager.instance.consume(SKU);
    }

    public static bool isInited
    {
        get
        {
            return _isInited;
        }
    }

    /// <summary>
    /// Looks up the scene's ShopManager on first use and caches it. Unity's null check also treats
    /// a destroyed object as null, so a new lookup happens if the cached one was destroyed.
    /// </summary>
    public static ShopManager shopManager
    {
        get
        {
            if (_shopManager == null)
                _shopManager = (ShopManager)FindObjectOfType(typeof(ShopManager));

            return _shopManager;
        }
    }
        
    /// <summary>
    /// Caches the purchase manager's inventory reference on the first read.
    /// </summary>
    public static AndroidInventory inventory
    {
        get
        {
            if (_inventory == null)
                _inventory = AndroidInAppPurchaseManager.instance.inventory;

            return _inventory;
        }
    }

    private static AndroidInventory _inventory;

    /// <summary>
    /// Money tiers go through Managers.Native, and car items go through ShopManager with the car
    /// number from 1 to 4. An unknown SKU reaches default, grants nothing and is still passed to
    /// consume.
    /// </summary>
    private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        switch (purchase.SKU)
        {        
            case Moneytier1: Managers.Native.BuyMoneytierPack(1);break;
            case Moneytier2: Managers.Native.BuyMoneytierPack(2); break;
            case Moneytier3: Managers.Native.BuyMoneytierPack(3); break;
            case Moneytier4: Managers.Native.BuyMoneytierPack(4); break;

            case Car1Magnet: shopManager.ApplyMagnetToCar(1); break;
            case Car2Magnet: shopManager.ApplyMagnetToCar(2); break;
            case Car3Magnet: shopManager.ApplyMagnetToCar(3); break;
            case Car4Magnet: shopManager.ApplyMagnetToCar(4); break;

            case Car1Doubleturbo: shopManager.ApplyDoubleTurboToCar(1); break;
            case Car2Doubleturbo: shopManager.ApplyDoubleTurboToCar(2); break;
            case Car3Doubleturbo: shopManager.ApplyDoubleTurboToCar(3); break;
            case Car4Doubleturbo: shopManager.ApplyDoubleTurboToCar(4); break;

            case Car1Multiplier: shopManager.ApplyMultiplierToCar(1); break;
            case Car2Multiplier: shopManager.ApplyMultiplierToCar(2); break;
            case Car3Multiplier: shopManager.ApplyMultiplierToCar(3); break;
            case Car4Multiplier: shopManager.ApplyMultiplierToCar(4); break;            
            default: break;
        }

        // Consuming after the grant lets the same product be bought again. consume does nothing if
        // the inventory does not list the SKU.
        consume(purchase.SKU);
    }

    private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
    {
    }

    private static void OnProductPurchased(CEvent e)
    {
        // Event data is read as a BillingResult. A failed result grants nothing and is only
        // logged.
        BillingResult result = e.data as BillingResult;

        if (result.isSuccess)        
        {
            OnProcessingPurchasedProduct(result.purchase);
        }

        Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);
    }

    private static void OnProductConsumed(CEvent e)
    {
        BillingResult result = e.data as BillingResult;

        if (result.isSuccess)
        {
            OnProcessingConsumeProduct(result.purchase);
        }

        Debug.Log("Cousume Responce: " + result.response.ToString() + " " + result.message);
    }

    private static void OnBillingConnected(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        // Removes itself so setup handling runs only once. On success it chains to product
        // retrieval, whose handler also removes itself after the first call.
        AndroidInAppPurchaseManager.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);

        if (result.isSuccess)
        {
            AndroidInAppPurchaseManager.instance.retrieveProducDetails();
            AndroidInAppPurchaseManager.instance.addEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);
        }

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    private static void OnRetriveProductsFinised(CEvent e)
    {
        BillingResult result = e.data as BillingResult;
        AndroidInAppPurchaseManager.instance.removeEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);

        if (result.isSuccess)
        {
            // This is the only place the init flag turns true, so isInited means billing setup and
            // product retrieval have both succeeded.
            _isInited = true;
        }

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    private static Dictionary<string, int> productValues;
}
