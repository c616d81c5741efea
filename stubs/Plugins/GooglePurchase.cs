// Stand-in for the Google Play in-app billing plug-in's GooglePurchase (one purchase record). Does no network.
// The billing stand-in never makes one; tests build one to raise GoogleIABManager.RaisePurchaseSucceeded.
public class GooglePurchase
{
	public string productId;

	// The purchase data as the store's JSON text.
	public string originalJson;

	// The store's signature of originalJson.
	public string signature;

	// For the listener's log line.
	public override string ToString()
	{
		return "GooglePurchase productId: " + productId + ", originalJson: " + originalJson + ", signature: " + signature;
	}
}
