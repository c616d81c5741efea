/*
 * Relays Google in-app billing events to the object in m_SendObj. OnEnable subscribes the handlers
 * to the static GoogleIABManager events, and OnDisable removes the same set. When billing is
 * supported, it sends AndroidQueryInventory to m_SendObj. A successful inventory query requests
 * consumption of every listed product. Purchase success and failure are forwarded with
 * SendMessage, and a failure also goes to an Applications component if m_SendObj has one. The
 * remaining events only log.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomGoogleIABEventListener : MonoBehaviour
{
	[SerializeField]
	private GameObject m_SendObj;

	// Listens to all the IAB events
	void OnEnable()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}


	/// <summary>
	/// This must mirror OnEnable exactly, because a handler left on a static event keeps a
	/// reference to this component after it is disabled or destroyed.
	/// </summary>
	void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	void billingSupportedEvent()
	{
		Debug.Log( "アプリ内課金アイテム購入が可能" );
		// SendMessage calls a method named AndroidQueryInventory on any component of m_SendObj.
		m_SendObj.SendMessage ("AndroidQueryInventory");
	}

	void billingNotSupportedEvent( string error )
	{
		Debug.Log( "アプリ内課金アイテム購入不可: " + error );
	}

	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Debug.Log( string.Format( "課金アイテムリスト取得. total purchases: {0}, total skus: {1}", purchases.Count,skus.Count ) );

		// Consumption is requested for every returned SKU id, whether or not a matching entry
		// appears in purchases.
		for (int i = 0; i < skus.Count;i++)
		{
            GoogleIAB.consumeProduct(skus[i].productId);
            Debug.Log(" skus 課金アイテムid　= " + skus[i].productId);
		}
	}

	void queryInventoryFailedEvent( string error )
	{
		Debug.Log( "課金アイテムリスト取得失敗: " + error );
	}

	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Debug.Log( "レシート情報json purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}

	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "購入終了情報 : " + purchase );
		// The whole GooglePurchase object is passed as the message argument.
		m_SendObj.SendMessage ("BuyEventDataGooglePurchase" , purchase);
	}

	void purchaseFailedEvent( string error, int response )
	{
		Debug.Log( "購入失敗及びキャンセル: " + error + ", response: " + response );
		// Result code sent with BuyEvent: 3 for any failure, and 4 only when the response is
		// -1005.
		int ReceiveResult = 3;
		if (response == -1005)
		{
			ReceiveResult = 4;
		}
		m_SendObj.SendMessage("BuyEvent" , ReceiveResult);

		// The response code and error text go to Applications only when m_SendObj carries that
		// component; otherwise only BuyEvent is sent.
		Applications app = m_SendObj.GetComponent<Applications> ();
		if (app != null)
		{
			app.SetBuyEventResponse(response , error);
		}
	}

	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "購入後消費リクエストイベント成功: " + purchase );
	}

	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log( "購入後消費リクエストイベント失敗: " + error );
	}

}
