/*
 * Sends new family, given and pet names to the server, URL-escaping each before it enters the
 * JSON, and reads back only error_code. The constructor fixes the names, so each change needs a
 * new instance.
 */
using System.Collections;
using UnityEngine;

public class NameUpdateReceiver : BaseReceiver
{
	private string m_SurName;

	private string m_FirstName;

	private string m_PetName;

	public NameUpdateReceiver(string tSurName, string tFirstName, string tPetName)
	{
		m_SurName = tSurName;
		m_FirstName = tFirstName;
		m_PetName = tPetName;
		m_strUrl = StaticDataURL.strURL(StaticDataURL.emURL.EM_USER_UPDATE_NAME);
	}

	public override IEnumerator Send()
	{
		WWWForm wwwForm = new WWWForm();
		JSONObject jSONObject = CommunicationJson();
		jSONObject.AddField("sur_name", GetEscapeString(m_SurName));
		jSONObject.AddField("first_name", GetEscapeString(m_FirstName));
		jSONObject.AddField("pet_name", GetEscapeString(m_PetName));
		wwwForm.AddField("json", jSONObject.ToString());
		// The JSON is logged as sent, so the names appear escaped.
		Debug.Log("送信JSON:" + jSONObject.ToString());
		m_wwwGetText = new WWW(m_strUrl, wwwForm);
		yield return m_wwwGetText;
		if (!string.IsNullOrEmpty(m_wwwGetText.error))
		{
			m_iError = -1;
		}
	}

	public override void Reception()
	{
		Debug.LogWarning("取得したユーザー情報:" + m_wwwGetText.text);
		JSONObject jSONObject = new JSONObject(m_wwwGetText.text);
		if (jSONObject)
		{
			m_iError = (int)jSONObject.GetField("error_code").n;
		}
	}
}
