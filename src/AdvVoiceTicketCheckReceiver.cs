/*
 * Sends a ticket check for one or more character and voice pairs to the voice-check address, with
 * a pay flag and an optional item id. It parses no response itself.
 */
using System.Collections;
using System.Linq;
using UnityEngine;


public class AdvVoiceTicketCheckReceiver : BaseReceiver
{
	private int[] m_iCharaId;
	private int[] m_iVoiceId;
	private int m_iItemId;
	private int m_iPayFlag;
	

	/// <summary>
	/// The single-pair form wraps both ids in one-element arrays and passes them to the array
	/// constructor.
	/// </summary>
	public AdvVoiceTicketCheckReceiver(int iCharaId, int iVoiceId, int iPayFlag, int iItemId = 0)
		: this(new int[]{iCharaId}, new int[]{iVoiceId} , iPayFlag, iItemId)
	{
	}

	// コンストラクタ
	public AdvVoiceTicketCheckReceiver(int[] iCharaId, int[] iVoiceId, int iPayFlag, int iItemId = 0)
	{
		// Both the character ids and the voice ids get StaticDataInfo.CHARA_OFFSET_RECEIVER added.
		m_iCharaId = iCharaId.Select(x => x + StaticDataInfo.CHARA_OFFSET_RECEIVER).ToArray();
		m_iVoiceId = iVoiceId.Select(x => x + StaticDataInfo.CHARA_OFFSET_RECEIVER).ToArray();
		m_iItemId = iItemId;
		m_iPayFlag = iPayFlag;
		
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL_TYPE.VOICE_CHECK);
	}

	//送信
	public override IEnumerator Send()
	{
		WWWForm form = new WWWForm();
		JSONObject json = CommunicationJson();

		string strOsType = "android";
		
		JSONObject charID = new JSONObject ();
		JSONObject voiceID = new JSONObject ();
		// Pairs are matched by index, so iVoiceId needs at least as many entries as iCharaId; both
		// are sent as parallel JSON arrays.
		for (int i = 0; i < m_iCharaId.Length; i++) {
			charID.Add (m_iCharaId [i]);
			voiceID.Add (m_iVoiceId [i]);
		}
		
		json.AddField("os_flag", strOsType);
		json.AddField("char_id", charID);
		json.AddField("voice_id", voiceID);
		json.AddField("pay_flg", m_iPayFlag);

		// An item id of 0 means no item, and the field is then left out.
		if(m_iItemId != 0)
		{
			json.AddField("item_id",m_iItemId);
		}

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
