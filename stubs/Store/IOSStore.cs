// Stand-in for the iOS native store plugin (InAppPurchaseManager, IOSNative and their StoreKit answers; the plugin is
// not here). It answers unpaid: no products, no prices, every purchase fails ("transaction_failed"), restore finds
// nothing. Only a test's own call of InAppPurchaseManager.AnswerPaidForTest(price) lists the products and pays.
using System.Collections.Generic;
using UnityEngine;

public class InAppPurchaseManager : EventDispatcher
{
    static InAppPurchaseManager _instance;
    static string paidPriceForTest;

    readonly List<string> productIds = new List<string>();
    public readonly List<ProductTemplate> products = new List<ProductTemplate>();

    public static InAppPurchaseManager instance { get { return _instance ?? (_instance = new InAppPurchaseManager()); } }

    /// <summary>For tests only: with a price (e.g. "$0.99") the next loadStore lists every product at that price and
    /// purchases of listed products are paid ("product_bought"); null goes back to unpaid.</summary>
    public static void AnswerPaidForTest(string price) { paidPriceForTest = price; }

    public void addProductId(string productId) { if (!productIds.Contains(productId)) productIds.Add(productId); }

    public void loadStore()
    {
        products.Clear();
        if (paidPriceForTest != null)
            foreach (string id in productIds) products.Add(new ProductTemplate { id = id, localizedPrice = paidPriceForTest });
    }

    public void buyProduct(string productId)
    {
        bool paid = paidPriceForTest != null && products.Exists(p => p.id == productId);
        answerLater(paid ? "product_bought" : "transaction_failed",
            new IOSStoreKitResponce { productIdentifier = productId, receipt = paid ? "test-receipt" : "" });
    }

    public void restorePurchases() { } // the stand-in keeps no purchases: nothing to restore
}

public class IOSNative
{
    static IOSNative _instance;
    public static IOSNative instance { get { return _instance ?? (_instance = new IOSNative()); } }

    public void Init() { }

    public static void showMessage(string title, string message) { Debug.Log("IOSNative message: " + title + ": " + message); }
}

public class ProductTemplate
{
    public string id;
    public string localizedPrice;
}

public class IOSStoreKitResponce
{
    public string productIdentifier;
    public string receipt;
}

public class IOSStoreKitVerificationResponce
{
    public string orijinalJSON;
}
