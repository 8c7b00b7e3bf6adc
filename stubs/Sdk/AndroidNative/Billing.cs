// Stand-in for the Android Native plug-in's in-app billing: AndroidInAppPurchaseManager with its inventory, BillingResult,
// GooglePurchaseTemplate and GoogleProductTemplate. It answers as a device without the Play Store's billing service:
// setting up, listing products, buying and consuming each report BILLING_UNAVAILABLE, so nothing is ever paid or owned.
using System;
using System.Collections.Generic;

public class GooglePurchaseTemplate
{
    public string SKU, orderId, signature, originalJson;
}

public class GoogleProductTemplate
{
    public string SKU, Title, LocalizedPrice, PriceCurrencyCode, OriginalJson;
    public float Price;
}

public class AndroidInventory
{
    public List<GoogleProductTemplate> Products { get; } = new List<GoogleProductTemplate>();
    public List<GooglePurchaseTemplate> Purchases { get; } = new List<GooglePurchaseTemplate>();
    public GoogleProductTemplate GetProductDetails(string sku) => Products.Find(p => p.SKU == sku);
    public GooglePurchaseTemplate GetPurchaseDetails(string sku) => Purchases.Find(p => p.SKU == sku);
}

public class BillingResult
{
    public const int BILLING_RESPONSE_RESULT_OK = 0, BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3;
    public int response;
    public string message;
    public GooglePurchaseTemplate purchase;
    public bool isSuccess => response == BILLING_RESPONSE_RESULT_OK;
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public static event Action<BillingResult> ActionBillingSetupFinished = delegate { };
    public static event Action<BillingResult> ActionRetrieveProducsFinished = delegate { };
    public static event Action<BillingResult> ActionProductPurchased = delegate { };
    public static event Action<BillingResult> ActionProductConsumed = delegate { };

    readonly List<string> products = new List<string>();
    public AndroidInventory Inventory { get; } = new AndroidInventory();
    public bool IsInventoryLoaded { get; private set; }

    public void AddProduct(string sku) { if (!products.Contains(sku)) products.Add(sku); }
    /// <summary>
    /// Fires the setup event at once with BILLING_UNAVAILABLE and never contacts a billing service,
    /// unlike the plug-in, which binds to Google Play billing and reports its answer; so here
    /// Inventory stays empty, IsInventoryLoaded stays false, and Purchase and Consume below fail
    /// the same way.
    /// </summary>
    public void LoadStore() => ActionBillingSetupFinished(Unavailable(null));
    public void RetrieveProducDetails() => ActionRetrieveProducsFinished(Unavailable(null));
    public void Purchase(string sku) => ActionProductPurchased(Unavailable(sku));
    public void Consume(string sku) => ActionProductConsumed(Unavailable(sku));

    static BillingResult Unavailable(string sku) => new BillingResult
    {
        response = BillingResult.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE,
        message = "Billing service unavailable on device",
        purchase = new GooglePurchaseTemplate { SKU = sku },
    };
}
