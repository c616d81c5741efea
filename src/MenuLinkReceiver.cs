/*
 * Fetches one menu link and stores it in strLinkURL after turning escaped slashes (\/) into plain
 * ones. The link stays null unless error_code is 200.
 */
using System.Collections;
using UnityEngine;

public class MenuLinkReceiver : BaseReceiver
{
	private string m_strLinkURL;

	public string strLinkURL => m_strLinkURL;

	public MenuLinkReceiver()
	{
		m_strUrl = StaticDataURL.strURL(StaticDataURL.emURL.EM_USER_MENU_LINK_DATA);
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
		if (jSONObject)
		{
			m_iError = (int)jSONObject.GetField("error_code").n;
			if (m_iError == 200)
			{
				m_strLinkURL = jSONObject.GetField("url").str;
				m_strLinkURL = m_strLinkURL.Replace("\\/", "/");
			}
		}
	}
}
