/*
 * Checks a takeover code and password with the server and, on success, fetches the names and
 * settings stored with them. Only a hash of the pair is sent, as transfer_hash.
 */
using System.Collections;
using UnityEngine;

public class DataTakeoverInputCheckReceiver : BaseReceiver
{
	private string m_strKey;

	/// <summary>
	/// These defaults remain when the reply does not parse or its code is not 200.
	/// </summary>
	public string strSurName = "山田";

	public string strFirstName = "花子";

	public string strPetName = "ぽち";

	public int iBgmVol = 60;

	public int iSeVol = 60;

	public int iVoiceVol = 100;

	public int iTextSpeed = 1;

	public DataTakeoverInputCheckReceiver(string strTakeoverCode, string strPassword)
	{
		// Code and password are joined with no separator before hashing, so the sent value is 64
		// hex characters whatever their lengths.
		m_strKey = HashSha256(strTakeoverCode + strPassword);
		m_strUrl = StaticDataURL.strURL(StaticDataURL.emURL.EM_DATA_TAKEOVER_INPUT_CHECK);
	}

	public override IEnumerator Send()
	{
		WWWForm wwwForm = new WWWForm();
		JSONObject jSONObject = CommunicationJson();
		jSONObject.AddField("transfer_hash", m_strKey);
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
		JSONObject jSONObject = new JSONObject(m_wwwGetText.text);
		if (jSONObject)
		{
			m_iError = (int)jSONObject.GetField("error_code").n;
			if (m_iError == 200)
			{
				strSurName = jSONObject.GetField("sur_name").str;
				strFirstName = jSONObject.GetField("first_name").str;
				strPetName = jSONObject.GetField("pet_name").str;
				iBgmVol = (int)jSONObject.GetField("bgm_vol").n;
				iSeVol = (int)jSONObject.GetField("se_vol").n;
				iVoiceVol = (int)jSONObject.GetField("voice_vol").n;
				iTextSpeed = (int)jSONObject.GetField("text_speed").n;
			}
		}
	}
}
