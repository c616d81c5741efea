/*
 * Downloads help entries and groups them by title in m_HelpInfoDic. Reception turns each item of
 * the "help" array into a HelpInfo. It converts escaped newlines in the text and escaped slashes
 * in the link, then appends the entry to the list for its title.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelpReceiver : BaseReceiver
{
	public class HelpInfo
	{
		public string m_strTitle;

		public string m_strTitleSub;

		public string m_strFileName;

		public string m_strInfo;

		public string m_strURL;

		public string m_strUrlTitle;

		/// <summary>
		/// Copied from button_flg as an integer.
		/// </summary>
		public int m_iButtonFlag;
	}

	/// <summary>
	/// Within each title, entries keep reply order; only Reception fills this, and it never clears
	/// it.
	/// </summary>
	public Dictionary<string, List<HelpInfo>> m_HelpInfoDic;

	public HelpReceiver()
	{
		m_HelpInfoDic = new Dictionary<string, List<HelpInfo>>();
		m_strUrl = StaticDataURL.strURL(StaticDataURL.emURL.EM_HELP_NOTICE_DATA);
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
		if (!jSONObject)
		{
			return;
		}
		m_iError = (int)jSONObject.GetField("error_code").n;
		if (m_iError != 200)
		{
			return;
		}
		JSONObject field = jSONObject.GetField("help");
		if (field == null)
		{
			return;
		}
		for (int i = 0; i < field.list.Count; i++)
		{
			HelpInfo helpInfo = new HelpInfo();
			helpInfo.m_strInfo = field.list[i].GetField("text").str;
			helpInfo.m_strFileName = field.list[i].GetField("banner_file_name").str;
			helpInfo.m_strTitle = field.list[i].GetField("title").str;
			helpInfo.m_strTitleSub = field.list[i].GetField("sub_title").str;
			helpInfo.m_strInfo = field.list[i].GetField("text").str;
			// Literal backslash-r-backslash-n becomes a newline; unlike event text, other
			// backslashes are kept.
			helpInfo.m_strInfo = helpInfo.m_strInfo.Replace("\\r\\n", "\n");
			helpInfo.m_strUrlTitle = field.list[i].GetField("link_title").str;
			helpInfo.m_strURL = field.list[i].GetField("link_url").str;
			// JSON-escaped slashes are undone, so a\/b becomes a/b.
			helpInfo.m_strURL = helpInfo.m_strURL.Replace("\\/", "/");
			helpInfo.m_iButtonFlag = (int)field.list[i].GetField("button_flg").n;
			// For example, titles A, B, A give A with the first and third entries and B with the
			// second.
			if (m_HelpInfoDic.ContainsKey(helpInfo.m_strTitle))
			{
				List<HelpInfo> list = m_HelpInfoDic[helpInfo.m_strTitle];
				list.Add(helpInfo);
				m_HelpInfoDic[helpInfo.m_strTitle] = list;
				continue;
			}
			List<HelpInfo> list2 = new List<HelpInfo>();
			list2.Add(helpInfo);
			m_HelpInfoDic.Add(helpInfo.m_strTitle, list2);
		}
	}
}
