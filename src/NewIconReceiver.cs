/*
 * Posts only the shared identification payload to a URL chosen by the caller; the base Reception
 * reads the result code.
 */
using System.Collections;
using UnityEngine;

public class NewIconReceiver : BaseReceiver
{
	public NewIconReceiver(string strURL)
	{
		m_strUrl = strURL;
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
}
