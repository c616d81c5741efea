/*
 * Fetches clear text for the event and character selected in AppUserData and exposes event_detail
 * and char_detail after a 200 reply.
 */
using System.Collections;
using UnityEngine;

public class EventClearInfoReceiver : BaseReceiver
{
	private string m_strInfo;

	private string m_strCharDetail;

	public string strInfo => m_strInfo;

	public string strCharDetail => m_strCharDetail;

	public EventClearInfoReceiver()
	{
		m_strUrl = StaticDataURL.strURL(StaticDataURL.emURL.EM_EVENT_CLEAR_INFO);
	}

	public override IEnumerator Send()
	{
		WWWForm wwwForm = new WWWForm();
		JSONObject jSONObject = CommunicationJson();
		jSONObject.AddField("event_id", SingletonMonoBehaviour<Applications>.Instance.AppUserData.iSelectEventId);
		// Server character ids are the client's iCharId plus CHARA_OFFSET_RECEIVER; the readers of
		// replies subtract it again.
		jSONObject.AddField("char_id", SingletonMonoBehaviour<Applications>.Instance.AppUserData.iCharId + StaticDataInfo.CHARA_OFFSET_RECEIVER);
		wwwForm.AddField("json", jSONObject.ToString());
		m_wwwGetText = new WWW(m_strUrl, wwwForm);
		yield return m_wwwGetText;
		// A transport failure is reported as 10002, EVENT_CLEAR_ERROR, rather than -1, and is
		// logged; on success the raw body is logged.
		if (!string.IsNullOrEmpty(m_wwwGetText.error))
		{
			m_iError = 10002;
			Debug.LogError(string.Format("Fail Whale!\n{0}", m_wwwGetText.error));
		}
		else
		{
			Debug.Log(m_wwwGetText.text);
		}
	}

	public override void Reception()
	{
		JSONObject jSONObject = new JSONObject(m_wwwGetText.text);
		if (jSONObject)
		{
			m_iError = (int)jSONObject.GetField("error_code").n;
			if (m_iError == 200)
			{
				m_strInfo = jSONObject.GetField("event_detail").str;
				m_strCharDetail = jSONObject.GetField("char_detail").str;
			}
		}
	}
}
