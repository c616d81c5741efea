// Stand-in for the Partytrack attribution plug-in (install and payment tracking). Does no network: it keeps
// the app id and key it was started with and every payment it was told of.
using System.Collections.Generic;

public static class Partytrack
{
	public static int AppId;
	public static string AppKey;
	public static bool Started;

	public static readonly List<(string itemName, int itemNum, string currency, double price)> Payments = new List<(string itemName, int itemNum, string currency, double price)>();

	public static void start(int id, string key)
	{
		AppId = id;
		AppKey = key;
		Started = true;
	}

	public static void sendPayment(string itemName, int itemNum, string currency, double price)
	{
		Payments.Add((itemName, itemNum, currency, price));
	}
}
