// Stand-in for the Google Play in-app billing plug-in's GoogleSkuInfo (one product of the inventory). Does no
// network. Only the product id is known here; no price data exists.
public class GoogleSkuInfo
{
	public string productId;
}
