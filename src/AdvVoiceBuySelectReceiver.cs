/*
 * Sends the JSON object from CommunicationJson with no extra fields to the purchase-select address
 * and sets m_iError to -1 on a transport error. It parses no response itself.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ボイス探検取得正否設定取得
/// </summary>
public class AdvVoiceBuySelectReceiver : BaseReceiver
{	
	//コンストラクタ
	public AdvVoiceBuySelectReceiver( )
	{
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL_TYPE.BUY_SELECT);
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
			m_iError = -1;
			yield break;
		}
	}
	
}
