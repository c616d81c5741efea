/*
 * Asks the server to issue a takeover code for the password given to the constructor. The request
 * also carries the current names (URL-escaped) and the sound and text-speed settings. After Send,
 * Reception stores the returned code and date only when error_code is 200.
 */
using System.Collections;
using UnityEngine;

public class DataTakeoverCodeCheckReceiver : BaseReceiver
{
	private string m_strPassword;

	private string m_strCode;

	private string m_strDate;

	public string strCode => m_strCode;

	public string strDate => m_strDate;

	public DataTakeoverCodeCheckReceiver(string strPass)
	{
		m_strUrl = StaticDataURL.strURL(StaticDataURL.emURL.EM_DATA_TAKEOVER_CODE_CHECK);
		m_strPassword = strPass;
	}

	public override IEnumerator Send()
	{
		WWWForm wwwForm = new WWWForm();
		JSONObject jSONObject = CommunicationJson();
		jSONObject.AddField("transfer_pass", m_strPassword);
		AppUserData userData = SingletonMonoBehaviour<Applications>.Instance.AppUserData;
		jSONObject.AddField("sur_name", GetEscapeString(userData.strSurName));
		jSONObject.AddField("first_name", GetEscapeString(userData.strFirstName));
		jSONObject.AddField("pet_name", GetEscapeString(userData.strPetName));
		jSONObject.AddField("bgm_vol", userData.iBgmVol);
		jSONObject.AddField("se_vol", userData.iSeVol);
		jSONObject.AddField("voice_vol", userData.iVoiceVol);
		jSONObject.AddField("text_speed", userData.iTextSpeed);
		wwwForm.AddField("json", jSONObject.ToString());
		m_wwwGetText = new WWW(m_strUrl, wwwForm);
		yield return m_wwwGetText;
		// -1 (SEND_NONE_ERROR) marks a transport failure; Reception still parses whatever text
		// came back.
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
			// On any other code, strCode and strDate stay null.
			if (m_iError == 200)
			{
				m_strCode = jSONObject.GetField("transfer_code").str;
				m_strDate = jSONObject.GetField("transfer_date").str;
			}
		}
	}
}
