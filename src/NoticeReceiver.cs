/*
 * Downloads the notice list and turns each entry of the "infomartion" array into a NoticeInfo
 * appended to m_NoticeInfoList. Escaped newlines in text fields are converted, and the user id is
 * put into the information text's placeholder. Escaped slashes in link URLs are undone, and start
 * and open dates become DateTime ticks. An entry can carry a save point, read as in EventReceiver
 * except that every default here is -1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoticeReceiver : BaseReceiver
{
	public class NoticeInfo
	{
		public int iEventId;

		public string strTitle;

		public int iType;

		public int iInformationType;

		public int iFirstChapterId;

		public int iFirstSceneId;

		public string strStartData;

		public string strOpenData;

		public string strCloseData;

		public string strInformationFileName;

		public string strInformationText;

		public string strInformationLinkTitle;

		public string strInformationLinkURL;

		public string strEventFileName;

		public string strEventText;

		public string strEventLinkTitle;

		public string strEventLinkURL;

		public int iSaveCharaId;

		public int iSaveSceneId;

		public int iSaveCommandId;

		public int iSaveChapterId;

		public int iVoiceFlag;

		public long lStartTicks;

		/// <summary>
		/// 0 when the matching date string is null or empty; otherwise the DateTime.Ticks of the
		/// parsed string.
		/// </summary>
		public long lOpenTicks;
	}

	/// <summary>
	/// Keeps reply order; Reception adds without clearing, so a second call appends the entries
	/// again.
	/// </summary>
	public List<NoticeInfo> m_NoticeInfoList;

	public NoticeReceiver()
	{
		m_NoticeInfoList = new List<NoticeInfo>();
		m_strUrl = StaticDataURL.strURL(StaticDataURL.emURL.EM_INFORMATION_NOTICE);
	}

	public override IEnumerator Send()
	{
		WWWForm wwwForm = new WWWForm();
		JSONObject json = CommunicationJson();
		wwwForm.AddField("json", json.ToString());
		m_wwwGetText = new WWW(m_strUrl, wwwForm);
		yield return m_wwwGetText;
		if (!string.IsNullOrEmpty(m_wwwGetText.error))
		{
			m_iError = -1;
		}
	}

	public override void Reception()
	{
		JSONObject jSONObject = new JSONObject(m_wwwGetText.text);
		// A reply that is not an object holding error_code is treated as a failed request.
		if ((object)jSONObject == null || jSONObject.GetField("error_code") == null)
		{
			m_iError = -1;
			return;
		}
		m_iError = (int)jSONObject.GetField("error_code").n;
		if (m_iError != 200)
		{
			return;
		}
		// The key is read with exactly this spelling. A missing key or a value with no list leaves
		// the list empty, with m_iError still 200.
		JSONObject field = jSONObject.GetField("infomartion");
		if (field == null || field.list == null)
		{
			return;
		}
		Debug.LogWarning("お知らせ情報の数:" + field.list.Count);
		for (int i = 0; i < field.list.Count; i++)
		{
			NoticeInfo noticeInfo = new NoticeInfo();
			noticeInfo.strTitle = field.list[i].GetField("title").str;
			noticeInfo.iType = (int)field.list[i].GetField("type").n;
			noticeInfo.iEventId = (int)field.list[i].GetField("event_id").n;
			noticeInfo.iInformationType = (int)field.list[i].GetField("information_type").n;
			noticeInfo.iFirstChapterId = (int)field.list[i].GetField("first_chapter_id").n;
			noticeInfo.iFirstSceneId = (int)field.list[i].GetField("first_scene_id").n;
			noticeInfo.strStartData = field.list[i].GetField("start_date").str;
			noticeInfo.strOpenData = field.list[i].GetField("open_date").str;
			noticeInfo.strCloseData = field.list[i].GetField("close_date").str;
			noticeInfo.strInformationFileName = field.list[i].GetField("information_file_name").str;
			noticeInfo.strInformationText = field.list[i].GetField("information_text").str;
			noticeInfo.strInformationText = noticeInfo.strInformationText.Replace("\\r\\n", "\n");
			// Every occurrence of the placeholder is replaced with the current
			// AppUserData.iUserId.
			noticeInfo.strInformationText = noticeInfo.strInformationText.Replace("<$ユーザーID>", SingletonMonoBehaviour<Applications>.Instance.AppUserData.iUserId.ToString());
			noticeInfo.strInformationLinkTitle = field.list[i].GetField("information_link_title").str;
			noticeInfo.strInformationLinkURL = field.list[i].GetField("information_link_url").str;
			noticeInfo.strInformationLinkURL = noticeInfo.strInformationLinkURL.Replace("\\/", "/");
			noticeInfo.strEventFileName = field.list[i].GetField("event_file_name").str;
			noticeInfo.strEventText = field.list[i].GetField("event_text").str;
			noticeInfo.strEventText = noticeInfo.strEventText.Replace("\\r\\n", "\n");
			// As in EventReceiver, newlines are converted before the backslashes are stripped.
			noticeInfo.strEventText = noticeInfo.strEventText.Replace("\\", string.Empty);
			noticeInfo.strEventLinkTitle = field.list[i].GetField("event_link_title").str;
			noticeInfo.strEventLinkURL = field.list[i].GetField("event_link_url").str;
			// The ?. keeps a missing event_link_url as null rather than calling Replace on it.
			noticeInfo.strEventLinkURL = noticeInfo.strEventLinkURL?.Replace("\\/", "/");
			JSONObject jSONObject2 = field.list[i].GetField("save");
			int iSaveCharaId = -1;
			int iSaveSceneId = -1;
			int iSaveCommandId = -1;
			int iSaveChapterId = -1;
			// All five default to -1 when save is absent or not an object, so a missing save gives
			// iSaveCharaId of -1 minus CHARA_OFFSET_RECEIVER.
			int iVoiceFlag = -1;
			if (jSONObject2 != null && jSONObject2.IsObject)
			{
				iSaveSceneId = (int)jSONObject2.GetField("scene_id").n;
				iSaveCommandId = (int)jSONObject2.GetField("command_id").n;
				iSaveChapterId = (int)jSONObject2.GetField("chapter_id").n;
				iSaveCharaId = (int)jSONObject2.GetField("char_id").n;
				iVoiceFlag = (int)jSONObject2.GetField("voice_flg").n;
				Debug.LogWarning("--------iVoiceFlag:" + iVoiceFlag);
			}
			noticeInfo.iSaveChapterId = iSaveChapterId;
			noticeInfo.iSaveSceneId = iSaveSceneId;
			noticeInfo.iSaveCommandId = iSaveCommandId;
			noticeInfo.iSaveCharaId = iSaveCharaId - StaticDataInfo.CHARA_OFFSET_RECEIVER;
			noticeInfo.iVoiceFlag = iVoiceFlag;
			// A non-empty string goes through DateTime.Parse, which throws FormatException if it
			// is not a date; close_date is kept only as a string.
			if (!string.IsNullOrEmpty(noticeInfo.strStartData))
			{
				DateTime dateTime = DateTime.Parse(noticeInfo.strStartData);
				noticeInfo.lStartTicks = dateTime.Ticks;
			}
			else
			{
				noticeInfo.lStartTicks = 0L;
			}
			if (!string.IsNullOrEmpty(noticeInfo.strOpenData))
			{
				DateTime dateTime2 = DateTime.Parse(noticeInfo.strOpenData);
				noticeInfo.lOpenTicks = dateTime2.Ticks;
			}
			else
			{
				noticeInfo.lOpenTicks = 0L;
			}
			m_NoticeInfoList.Add(noticeInfo);
		}
	}
}
