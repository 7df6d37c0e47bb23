// Stand-in for the StoreKit in-app purchase plugin (StoreKitBinding, StoreKitManager, StoreKitProduct, StoreKitTransaction): no App Store; a purchase fails as unpaid unless a test sets StoreKitBinding.TestPurchasePaid.
using System;
using System.Collections.Generic;
using System.Text;

public class StoreKitProduct
{
    public string productIdentifier;
    public string title;
    public string description;
    public string formattedPrice;
    public string currencySymbol;
    public string currencyCode;
}

public class StoreKitTransaction
{
    // Base64 of {"product_id", "quantity", "transaction_id"}.
    public string base64EncodedTransactionReceipt;
}

public static class StoreKitBinding
{
    // Only tests set this: when true, purchases complete with a receipt instead of failing unpaid.
    public static bool TestPurchasePaid;

    static int s_transactionCount;

    // There is no App Store to hold the products, so the request fails (the shop then shows its own prices).
    public static void requestProductData(string[] productIdentifiers)
    {
        PluginCallbacks.Post(() => StoreKitManager.Raise(StoreKitManager.productListRequestFailedEvent, "Cannot connect to the App Store."));
    }

    public static void purchaseProduct(string productIdentifier, int quantity)
    {
        if (!TestPurchasePaid)
        {
            PluginCallbacks.Post(() => StoreKitManager.Raise(StoreKitManager.purchaseFailedEvent, "The payment was not made."));
            return;
        }
        s_transactionCount++;
        string receipt = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "product_id", productIdentifier }, { "quantity", quantity }, { "transaction_id", "1000000" + s_transactionCount } });
        StoreKitTransaction transaction = new StoreKitTransaction();
        transaction.base64EncodedTransactionReceipt = Convert.ToBase64String(Encoding.UTF8.GetBytes(receipt));
        PluginCallbacks.Post(() => StoreKitManager.Raise(StoreKitManager.purchaseSuccessfulEvent, transaction));
    }
}

public static class StoreKitManager
{
    public static Action<List<StoreKitProduct>> productListReceivedEvent;
    public static Action<string> productListRequestFailedEvent;
    public static Action<string> purchaseCancelledEvent;
    public static Action<string> purchaseFailedEvent;
    public static Action<StoreKitTransaction> purchaseSuccessfulEvent;

    internal static void Raise<T>(Action<T> handlers, T value)
    {
        if (handlers != null)
            handlers(value);
    }
}
