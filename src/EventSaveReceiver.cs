/*
 * Posts the current event save point from AppUserData: the selected event, the offset character
 * id, scene, command, chapter and voice flag. The base Reception reads error_code.
 */
using System.Collections;
using UnityEngine;

public class EventSaveReceiver : BaseReceiver
{
	public EventSaveReceiver()
	{
		m_strUrl = StaticDataURL.strURL(StaticDataURL.emURL.EM_EVENT_SAVE_DATA_SET);
	}

	public override IEnumerator Send()
	{
		WWWForm wwwForm = new WWWForm();
		JSONObject jSONObject = CommunicationJson();
		AppUserData userData = SingletonMonoBehaviour<Applications>.Instance.AppUserData;
		jSONObject.AddField("event_id", userData.iSelectEventId);
		jSONObject.AddField("char_id", userData.iCharId + StaticDataInfo.CHARA_OFFSET_RECEIVER);
		jSONObject.AddField("scene_id", userData.iSceneId);
		jSONObject.AddField("command_id", userData.iCommandId);
		jSONObject.AddField("chapter_id", userData.iChapterId);
		// The bool is sent as 1 or 0.
		int value = userData.bVoiceScenarioFlag ? 1 : 0;
		jSONObject.AddField("voice_flg", value);
		Debug.LogWarning("イベントセーブで送信するJSON:" + jSONObject.ToString());
		wwwForm.AddField("json", jSONObject.ToString());
		m_wwwGetText = new WWW(m_strUrl, wwwForm);
		yield return m_wwwGetText;
		if (!string.IsNullOrEmpty(m_wwwGetText.error))
		{
			m_iError = -1;
		}
	}
}
