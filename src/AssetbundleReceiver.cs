/*
 * Fetches the current asset bundle version. Send posts the JSON object from CommunicationJson and
 * sets m_iError to -2 on a transport error. Reception logs the raw reply and, when error_code is
 * 200, stores the version for the iVersion getter.
 */
using System.Collections;
using UnityEngine;

public class AssetbundleReceiver : BaseReceiver
{
	private int m_iVersion;

	public int iVersion
	{
		get { return m_iVersion; }
	}

	//コンストラクタ
	public AssetbundleReceiver()
	{	
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL_TYPE.ASSETBUNDLE_VERSION);
	}
	
	//送信
	public override IEnumerator Send()
	{
		WWWForm form = new WWWForm();
		JSONObject json = CommunicationJson();
		
		form.AddField("json", json.ToString());
		
		m_wwwGetText = new WWW( m_strUrl, form );
		yield return m_wwwGetText;
		
		if(!string.IsNullOrEmpty(m_wwwGetText.error))
		{
			m_iError = -2;
			yield break;
		}
	}
	
	//受信
	public override void Reception()
	{
		Debug.LogWarning("レスポンス:" + m_wwwGetText.text);
		JSONObject	jo;
		jo = new JSONObject(m_wwwGetText.text,-2,false,false);
		if(jo) 
		{
			m_iError = (int)jo.GetField("error_code").n;
			
			if(m_iError == 200)
			{
				m_iVersion	= (int)jo.GetField("version").n;
			}
		}
	}
}
