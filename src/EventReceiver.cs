/*
 * Loads the event list for one event id and turns each entry into an EventSaveInfo, including
 * where the player last saved. Send posts the id. Reception then walks the "event" array, cleans
 * the event text, reads the optional save object and fills EventSaveDic in reply order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventReceiver : BaseReceiver
{
	/// <summary>
	/// One event entry; the save fields hold the resume point, with -1 ids and a 0 voice flag when
	/// there is no save.
	/// </summary>
	public class EventSaveInfo
	{
		public int m_iEventId;

		public string m_strEventFileName;

		public int m_iFirstChapterId;

		public int m_iFirstSceneId;

		public string m_strInfo;

		public string m_strStartData;

		public string m_strOpenData;

		public string m_strCloseDate;

		public int m_iSaveCharaId;

		public int m_iSaveSceneId;

		public int m_iSaveCommandId;

		public int m_iSaveChapterId;

		public int m_iSaveVoiceFlag;

		public EventSaveInfo(int iEventId, string strEventFileName, int iFirstChapterId, int iFirstSceneId, string strInfo, string strStartData, string strOpenData, string strCloseDate, int iCharaId = 0, int iSceneId = 0, int iCommandId = 0, int iChapterId = 0, int iVoiceFlag = 0)
		{
			m_iEventId = iEventId;
			m_strEventFileName = strEventFileName;
			m_iFirstChapterId = iFirstChapterId;
			m_iFirstSceneId = iFirstSceneId;
			m_strInfo = strInfo;
			m_strStartData = strStartData;
			m_strOpenData = strOpenData;
			m_strCloseDate = strCloseDate;
			// Turns the server character id back into the client one; with no save, -1 is passed,
			// giving -1 minus the offset.
			m_iSaveCharaId = iCharaId - StaticDataInfo.CHARA_OFFSET_RECEIVER;
			m_iSaveChapterId = iChapterId;
			m_iSaveSceneId = iSceneId;
			m_iSaveCommandId = iCommandId;
			m_iSaveVoiceFlag = iVoiceFlag;
		}
	}

	private int m_iEventId;

	/// <summary>
	/// Keyed by position in the reply's array (0, 1, 2, ...), not by event id.
	/// </summary>
	private Dictionary<int, EventSaveInfo> m_EventSaveDic = new Dictionary<int, EventSaveInfo>();

	public Dictionary<int, EventSaveInfo> EventSaveDic => m_EventSaveDic;

	public EventReceiver(int iEventId)
	{
		m_iEventId = iEventId;
		m_strUrl = StaticDataURL.strURL(StaticDataURL.emURL.EM_EVENT_LOAD_DATA);
	}

	public override IEnumerator Send()
	{
		WWWForm wwwForm = new WWWForm();
		JSONObject jSONObject = CommunicationJson();
		Debug.LogWarning("-----選択されたイベントＩＤ:" + m_iEventId);
		jSONObject.AddField("event_id", m_iEventId);
		wwwForm.AddField("json", jSONObject.ToString());
		m_wwwGetText = new WWW(m_strUrl, wwwForm);
		yield return m_wwwGetText;
		if (!string.IsNullOrEmpty(m_wwwGetText.error))
		{
			m_iError = -1;
		}
	}

	public override void Reception()
	{
		Debug.LogWarning("お知らせ詳細で返されたJSONテキスト:" + m_wwwGetText.text);
		JSONObject jSONObject = new JSONObject(m_wwwGetText.text);
		// Unparsable text leaves m_iError as Send set it and the dictionary empty.
		if (!jSONObject)
		{
			return;
		}
		m_iError = (int)jSONObject.GetField("error_code").n;
		if (m_iError != 200)
		{
			return;
		}
		JSONObject field = jSONObject.GetField("event");
		if (field == null)
		{
			return;
		}
		Debug.LogWarning("イベント情報を展開する:" + field.list.Count);
		for (int i = 0; i < field.list.Count; i++)
		{
			string strEventFileName = field.list[i].GetField("event_file_name").str;
			int iFirstChapterId = (int)field.list[i].GetField("first_chapter_id").n;
			int iFirstSceneId = (int)field.list[i].GetField("first_scene_id").n;
			string strInfo = field.list[i].GetField("event_text").str;
			// Literal backslash-r-backslash-n pairs become real newlines first, and only then is
			// every remaining backslash dropped. For example, a\r\nb\'c becomes a, a newline, then
			// b'c. Doing it in the other order would leave "rn" in the text.
			strInfo = strInfo.Replace("\\r\\n", "\n");
			strInfo = strInfo.Replace("\\", string.Empty);
			string strStartData = field.list[i].GetField("start_date").str;
			string strOpenData = field.list[i].GetField("open_date").str;
			string strCloseDate = field.list[i].GetField("close_date").str;
			int iEventId = (int)field.list[i].GetField("event_id").n;
			JSONObject jSONObject2 = field.list[i].GetField("save");
			Debug.LogWarning("イベントＩＤ:" + iEventId + " " + strInfo);
			int iCharaId = -1;
			int iSceneId = -1;
			int iCommandId = -1;
			int iChapterId = -1;
			int iVoiceFlag = 0;
			// The save is read only when it is a JSON object; any other value keeps the defaults
			// above.
			if (jSONObject2 != null && jSONObject2.IsObject)
			{
				iCharaId = (int)jSONObject2.GetField("char_id").n;
				iSceneId = (int)jSONObject2.GetField("scene_id").n;
				iCommandId = (int)jSONObject2.GetField("command_id").n;
				iChapterId = (int)jSONObject2.GetField("chapter_id").n;
				iVoiceFlag = (int)jSONObject2.GetField("voice_flg").n;
			}
			EventSaveInfo value = new EventSaveInfo(iEventId, strEventFileName, iFirstChapterId, iFirstSceneId, strInfo, strStartData, strOpenData, strCloseDate, iCharaId, iSceneId, iCommandId, iChapterId, iVoiceFlag);
			// Add throws on an existing key, so Reception runs once per instance.
			m_EventSaveDic.Add(i, value);
		}
	}
}
