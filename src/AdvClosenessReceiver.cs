/*
 * Requests intimacy data for one save slot. When the reply's error_code is 200, Reception fills a
 * dictionary from the optional "present" array, keyed by character index with the receiver offset
 * removed and valued by intimacy. Callers read it through GetIntimacyInfoDic after Reception.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdvClosenessReceiver :BaseReceiver
{
	private int m_iSaveId;
	private Dictionary<int, int> m_IntimacyInfoDic;	// キャラの親密度をセットする

	//コンストラクタ
	public AdvClosenessReceiver(int iId)
	{
		m_iSaveId = iId;
		m_IntimacyInfoDic = new Dictionary<int, int>();
		
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL_TYPE.DATA_INTIMACY_OPEN);
	}

	public Dictionary<int , int > GetIntimacyInfoDic
	{
		get { return this.m_IntimacyInfoDic; }
	}


	public override IEnumerator Send()
	{
		WWWForm form = new WWWForm();
		JSONObject json = CommunicationJson();

		json.AddField("user_save_id", m_iSaveId);

		form.AddField("json", json.ToString());
		
		m_wwwGetText = new WWW( m_strUrl, form );
		yield return m_wwwGetText;
		
		if(!string.IsNullOrEmpty(m_wwwGetText.error))
		{
			m_iError = -1;
			yield break;
		}
	}

	public override void Reception()
	{
		JSONObject jo;
		
		jo = new JSONObject(m_wwwGetText.text,-2,false,false);
		if(jo) 
		{
			m_iError = (int)jo.GetField("error_code").n;
			
			if(m_iError == 200)
			{
				JSONObject present = jo.GetField("present");

				// 親密度異常があった時
				if(present != null)
				{
					// キャラの人数分走査する
					for(int i = 0; i < present.list.Count; i++)
					{
						// キャラのIDを取得する
						int charId  = (int)present.list[i].GetField("char_id").n;
						int intimate = (int)present.list[i].GetField("intimate").n;

						// Dictionary.Add throws if the same char_id appears twice in the reply; an
						// absent "present" field leaves the dictionary empty.
						m_IntimacyInfoDic.Add(charId - StaticDataInfo.CHARA_OFFSET_RECEIVER , intimate);
					}
				}
			}
		}
	}

}
