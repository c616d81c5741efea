/*
 * Starts a voice draw for one character. Send posts the character id with the offset added. When
 * error_code is 200, Reception collects the returned voice ids into iVoiceId and updates the
 * user's ticket counts from the optional "item" array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ボイス探検開始
/// </summary>
public class AdvVoiceStartReceiver : BaseReceiver
{	
	private int m_iCharaId;
	private List<int> m_iVoiceId;
	//コンストラクタ
	public AdvVoiceStartReceiver( int iCharaId )
	{
		m_iVoiceId = new List<int>();
		m_iCharaId = iCharaId + StaticDataInfo.CHARA_OFFSET_RECEIVER;
		
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL_TYPE.DRAW_START);
	}
	
	public List<int> iVoiceId
	{
		get { return m_iVoiceId; }
	}
	//送信
	public override IEnumerator Send()
	{
		WWWForm form = new WWWForm();
		JSONObject json = CommunicationJson();

		json.AddField("char_id", m_iCharaId);
		
		form.AddField("json", json.ToString());
		
		m_wwwGetText = new WWW( m_strUrl, form );
		yield return m_wwwGetText;
		
		// A transport error sets -1 and is logged; on success the raw reply is logged before
		// Reception parses it.
		if(!string.IsNullOrEmpty(m_wwwGetText.error))
		{
			m_iError = -1;
			Debug.LogError(string.Format("Fail Whale!\n{0}", m_wwwGetText.error));
			yield break;
		}
		Debug.Log(m_wwwGetText.text);
	}

	//受信
	public override void Reception()
	{
		JSONObject jo;
		
		jo = new JSONObject(m_wwwGetText.text,-2,false,false);
		if(jo) 
		{			
			m_iError = (int)jo.GetField("error_code").n;
			
			if(m_iError == 200)
			{
				JSONObject voice = jo.GetField( "voice" );
				if(voice != null)
				{
					for(int i = 0; i < voice.list.Count; i++)
					{
						// Ids come back with the receiver offset added, so it is subtracted before
						// storing; the log line shows the raw value.
						m_iVoiceId.Add((int)voice.list[i].n - StaticDataInfo.CHARA_OFFSET_RECEIVER);
						Debug.Log("voice open id = "   + (int)voice.list[i].n);
					}
				}
				
				JSONObject item = jo.GetField( "item" );
				if(item != null)
				{
					for(int i = 0; i < item.list.Count; i++)
					{
						// Item id 1 sets the free ticket count and item id 2 the toll ticket
						// count; other ids are ignored.
						int iId = (int)item.list[i].GetField("item_id").n;
						if(iId == 1)
						{
							Applications.Instance.AppUserData.iFreeTicketNum = (int)item.list[i].GetField("num").n;
						}
						else if(iId == 2)
						{
							Applications.Instance.AppUserData.iTollTicketNum = (int)item.list[i].GetField("num").n;
						}
					}
				}
			}
		}
	}
}
