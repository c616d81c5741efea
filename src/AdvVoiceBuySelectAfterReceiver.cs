/*
 * Reports the outcome of a purchase to the server. The constructor packs the purchase flag,
 * detail, signature, price, count, OS string and error status into a nested BuyInfo, and Send
 * copies each of them into the JSON object. The class overrides no Reception, so the only result
 * it sets itself is an m_iError of -1 on a transport error.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ボイス探検購入情報送信
/// </summary>
public class AdvVoiceBuySelectAfterReceiver : BaseReceiver
{	
	public BuyInfo m_BuyInfo;
	//コンストラクタ
	public AdvVoiceBuySelectAfterReceiver(int iFlag, string strInfo, int iCost, int iItemNum, string strSignature, string strOsType, string strErrorStatus)
	{
		m_BuyInfo = new BuyInfo(iFlag, strInfo, iCost, iItemNum, strSignature, strOsType, strErrorStatus);
		
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL_TYPE.BUY_TO_SELECT);

	}
	
	//送信
	public override IEnumerator Send()
	{
		WWWForm form = new WWWForm();
		JSONObject json = CommunicationJson();
		
		json.AddField("purchase_flg", m_BuyInfo.m_iFlag);
		json.AddField("purchase_detail", m_BuyInfo.m_strInfo);
		json.AddField("signature", m_BuyInfo.m_strSignature);
		json.AddField("price", m_BuyInfo.m_iCost);
		json.AddField("num", m_BuyInfo.m_iItemNum);
		json.AddField("os_flag", m_BuyInfo.m_strOsType);
		// Only the error status is URL-escaped with Uri.EscapeDataString before going into the
		// JSON; the other strings go in as given.
		json.AddField("error_status", System.Uri.EscapeDataString(m_BuyInfo.m_strErrorStatus));


		form.AddField("json", json.ToString());
		
		m_wwwGetText = new WWW( m_strUrl,form );
		yield return m_wwwGetText;
		
		if(!string.IsNullOrEmpty(m_wwwGetText.error))
		{
			m_iError = -1;
		}
	}

	public class BuyInfo
	{
		public int m_iFlag;
		public string m_strInfo;
		public int m_iCost;
		public int m_iItemNum;
		public string m_strSignature;
		public string m_strOsType;
		public string m_strErrorStatus;

		public BuyInfo(int iFlag, string strInfo, int iCost, int iItemNum, string strSignature, string strOsType, string strErrorStatus)
		{
			m_iFlag = iFlag;
			m_strInfo = strInfo;
			m_iCost = iCost;
			m_iItemNum = iItemNum;
			m_strSignature = strSignature;
			m_strOsType = strOsType;
			m_strErrorStatus =  strErrorStatus;
		}

	}
}
