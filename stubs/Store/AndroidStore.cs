// Stand-in for the Android native plugin's Google Play billing (AndroidInAppPurchaseManager, AndroidInventory and its
// templates, BillingResult) and its AndroidToast (the plugin is not here). Billing answers unpaid: the setup reports
// billing unavailable, no prices, every purchase fails, nothing is owned. Only a test's own call of
// AndroidInAppPurchaseManager.AnswerPaidForTest(price) makes it set up, price the products and pay.
using System.Collections.Generic;
using UnityEngine;

public class AndroidInAppPurchaseManager : EventDispatcher
{
    const int OK = 0, BILLING_UNAVAILABLE = 3, ITEM_NOT_OWNED = 8; // Google Play billing response codes

    static AndroidInAppPurchaseManager _instance;
    static string paidPriceForTest;

    public readonly AndroidInventory inventory = new AndroidInventory();

    public static AndroidInAppPurchaseManager instance { get { return _instance ?? (_instance = new AndroidInAppPurchaseManager()); } }

    /// <summary>For tests only: with a price (e.g. "$0.99") billing sets up, retrieved products get that price and every
    /// purchase is paid (owned until consumed); null goes back to unpaid.</summary>
    public static void AnswerPaidForTest(string price) { paidPriceForTest = price; }

    BillingResult Answer(GooglePurchaseTemplate purchase)
    {
        return paidPriceForTest != null ? new BillingResult(OK, "OK", purchase)
            : new BillingResult(BILLING_UNAVAILABLE, "Billing unavailable (store stand-in: unpaid)", purchase);
    }

    public void addProduct(string SKU) { inventory.products[SKU] = new GoogleProductTemplate { SKU = SKU, price = "" }; }

    public void loadStore(string base64EncodedPublicKey) { answerLater("on_billing_setup_finished", Answer(null)); }

    public void retrieveProducDetails()
    {
        if (paidPriceForTest != null)
            foreach (GoogleProductTemplate product in inventory.products.Values) product.price = paidPriceForTest;
        answerLater("on_retrieve_produc_finished", Answer(null));
    }

    public void purchase(string SKU)
    {
        if (paidPriceForTest != null) inventory.purchases.Add(SKU);
        answerLater("on_product_purchased", Answer(new GooglePurchaseTemplate { SKU = SKU }));
    }

    public void consume(string SKU)
    {
        bool owned = inventory.purchases.Remove(SKU);
        answerLater("on_product_consumed", new BillingResult(owned ? OK : ITEM_NOT_OWNED, owned ? "OK" : "Item not owned",
            new GooglePurchaseTemplate { SKU = SKU }));
    }
}

public class AndroidInventory
{
    internal readonly Dictionary<string, GoogleProductTemplate> products = new Dictionary<string, GoogleProductTemplate>();
    internal readonly HashSet<string> purchases = new HashSet<string>();

    public bool IsProductPurchased(string SKU) { return purchases.Contains(SKU); }

    public GoogleProductTemplate GetProductDetails(string SKU)
    {
        GoogleProductTemplate product;
        return products.TryGetValue(SKU, out product) ? product : null;
    }
}

public class GoogleProductTemplate
{
    public string SKU;
    public string price;
}

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class BillingResult
{
    public int response;
    public string message;
    public GooglePurchaseTemplate purchase;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public bool isSuccess { get { return response == 0; } }
}

public class AndroidToast
{
    public static void ShowToastNotification(string text, int duration) { Debug.Log("AndroidToast: " + text); }
}
