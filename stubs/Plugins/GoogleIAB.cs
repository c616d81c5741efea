// Stand-in for the Google Play in-app billing plug-in's GoogleIAB class. Does no network and talks to no store:
// nothing can be paid for, so every purchase fails. Each call answers at once (synchronously) through the
// events of GoogleIABManager, as the engine runs on one thread.
using System.Collections.Generic;

public static class GoogleIAB
{
	// Response code sent with a failed purchase: 6 is the billing API's general error. It is not the
	// -1005 user-cancel code, so the game shows its purchase-failed dialog.
	public const int UNPAID_RESPONSE = 6;

	// Billing is available (the game then asks for its inventory).
	public static void init(string publicKey)
	{
		GoogleIABManager.RaiseBillingSupported();
	}

	// Nothing was ever bought: no purchases, and one sku info per asked id carrying only the id.
	public static void queryInventory(string[] skus)
	{
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			GoogleSkuInfo info = new GoogleSkuInfo();
			info.productId = sku;
			skuInfos.Add(info);
		}
		GoogleIABManager.RaiseQueryInventorySucceeded(purchases, skuInfos);
	}

	// No payment can be made here: the purchase fails as unpaid.
	public static void purchaseProduct(string sku)
	{
		GoogleIABManager.RaisePurchaseFailed("Purchase of " + sku + " failed: unpaid, no payment is possible", UNPAID_RESPONSE);
	}

	// Nothing was bought, so there is nothing to consume.
	public static void consumeProduct(string sku)
	{
		GoogleIABManager.RaiseConsumePurchaseFailed("Consume of " + sku + " failed: the item is not owned");
	}

	// No billing service is bound, so there is nothing to release.
	public static void unbindService()
	{
	}
}
