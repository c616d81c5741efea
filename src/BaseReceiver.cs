/*
 * Base class for the game's HTTP requests. A subclass's Send coroutine posts a form whose "json"
 * field starts from CommunicationJson and keeps the request in m_wwwGetText. The caller then
 * checks ErrorCheck and runs Reception to read error_code and any payload. CommunicationJson
 * identifies the client with an app_key, an app_hash built from the secret and that key, the OS
 * and the client version. m_wwwGetText is assigned only in Send, so ErrorCheck, Reception and
 * GetMaintenanceMesaage all need Send to have finished first.
 */
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class BaseReceiver
{
	/// <summary>
	/// Result codes: 200 is success, and -1 is what subclasses store on a transport failure.
	/// Members without a number count up from the one before, so AUTHENTIONCATION_ERROR is 1001 and
	/// VOICE_PART_DATA_SET_ERROR is 3006. MAINTENANCE_ERROR and SERVER_DURING_MAINTENANCE both
	/// equal 100000.
	/// </summary>
	public enum eErrorType
	{
		OK = 200,
		SEND_NONE_ERROR = -1,
		SEND_START_ERROR = -2,
		NO_PAGE = 404,
		SEND_ERROR = 500,
		USER_SIGN_UP_ERROR = 1000,
		AUTHENTIONCATION_ERROR,
		USER_ID_ERROR,
		GET_PARAMETER_ERROR,
		PRESENTS_BOX_ERROR = 2000,
		PRESENTS_BOX_GET_ERROR,
		SAVE_DATA_LOAD_ERROR = 3000,
		SAVE_DATA_SAVE_ERROR,
		USER_INTIMACY_ERROR,
		FLAG_ERROR,
		SAVE_DATA_SAVE_ETC_ERROR,
		ALBAM_ERROR = 4000,
		TOP_ERROR = 5000,
		SAVE_SELECT_START_ERROR = 6000,
		USER_DATA_GET_ERROR,
		TAKEOVER_CODE_ISSUE_ERROR = 7000,
		TAKEOVER_CODE_GET_ERROR,
		TAKEOVER_CODE_5_ERROR,
		TAKEOVER_CODE_ERROR,
		SERIAL_CODE_GET_ERROR = 8000,
		SERIAL_CODE_MISTAKE_ERROR,
		SERIAL_CODE_ACQUIRED_ERROR,
		SERIAL_CODE_EXPITATION_ERROR,
		SERIAL_CODE_NONE_ERROR,
		SERIAL_CLEAR_ERROR,
		SERIAL_CODE_OBTAINED_ERROR,
		NOTICE_DATA_ERROR = 9000,
		EVENT_SAVE_DATA_GET_ERROR = 10000,
		EVENT_SAVE_DATA_SET_ERROR,
		MAINTENANCE_ERROR = 100000,
		VOICE_PART_DATA_GET_ERROR = 3005,
		VOICE_PART_DATA_SET_ERROR,
		ALBUM_SP_NEW_ICON_SET_ERROR,
		EVENT_NEW_ICON_SET_ERROR = 5001,
		ALBUM_NEW_ICON_SET_ERROR,
		NOTICE_NEW_ICON_SET_ERROR,
		BUY_SCENE_GIRT_ERROR = 11000,
		BUY_AFTER_ERROR = 11002,
		HELP_DATA_GET_ERROR = 12000,
		SERVER_DURING_MAINTENANCE = 100000,
		STILL_ERROR = 3008,
		MOVIE_ERROR = 3009,
		EVENT_CLEAR_ERROR = 10002,
		TAKEOVER_CODE_END_ERROR = 50000
	}

	/// <summary>
	/// Holds either the server's error_code or a local code set by Send; it starts at 0 and keeps
	/// its last value when a reply does not parse.
	/// </summary>
	protected int m_iError;

	protected string m_strMaintananceErrorMessage;

	protected int m_iRandKeyCount;

	/// <summary>
	/// The request made by the last Send; it stays null until Send runs.
	/// </summary>
	protected WWW m_wwwGetText;

	protected string m_strUrl = string.Empty;

	/// <summary>
	/// Secret placed in front of the text hashed for app_hash, and for app_key when a debug user is
	/// active.
	/// </summary>
	private string m_strKey = "YOUR_APP_SECRET_KEY";

	public int iError
	{
		get
		{
			return m_iError;
		}
		set
		{
			m_iError = value;
		}
	}

	public string strMaintananceErrorMessage
	{
		get
		{
			return m_strMaintananceErrorMessage;
		}
		set
		{
			m_strMaintananceErrorMessage = value;
		}
	}

	public int iRandKeyCount
	{
		get
		{
			return m_iRandKeyCount;
		}
		set
		{
			m_iRandKeyCount = value;
		}
	}

	public virtual IEnumerator Send()
	{
		yield return null;
	}

	/// <summary>
	/// Reads only error_code; subclasses that return data override this. If the body does not
	/// parse, m_iError keeps the value Send left.
	/// </summary>
	public virtual void Reception()
	{
		JSONObject jSONObject = new JSONObject(m_wwwGetText.text);
		if (jSONObject)
		{
			m_iError = (int)jSONObject.GetField("error_code").n;
		}
	}

	/// <summary>
	/// Returns empty on a transport error; otherwise it stores maintenance_message when present.
	/// When that field is absent, it returns whatever was stored before, which is null if nothing
	/// ever was.
	/// </summary>
	public string GetMaintenanceMesaage()
	{
		if (!string.IsNullOrEmpty(m_wwwGetText.error))
		{
			return string.Empty;
		}
		JSONObject jSONObject = new JSONObject(m_wwwGetText.text);
		if (jSONObject)
		{
			JSONObject field = jSONObject.GetField("maintenance_message");
			if (field != null)
			{
				m_strMaintananceErrorMessage = field.str;
				Debug.LogWarning("メンテナンスエラーメッセージがある:" + m_strMaintananceErrorMessage);
			}
			else
			{
				Debug.LogWarning("メンテナンスエラーメッセージはない");
			}
		}
		return m_strMaintananceErrorMessage;
	}

	/// <summary>
	/// True only when the transport reported no error; server-side failures show in iError after
	/// Reception.
	/// </summary>
	public virtual bool ErrorCheck()
	{
		return string.IsNullOrEmpty(m_wwwGetText.error);
	}

	/// <summary>
	/// Shared payload for every request: app_key, app_hash, os ("android", "ios", or "unity" on any
	/// other platform) and client_version.
	/// </summary>
	protected JSONObject CommunicationJson()
	{
		string appKey = GetAppKey();
		string appHash = GetAppHash(appKey);
		JSONObject jSONObject = new JSONObject();
		jSONObject.AddField("app_key", appKey);
		jSONObject.AddField("app_hash", appHash);
		string value = "unity";
		if (Application.platform == RuntimePlatform.Android)
		{
			value = "android";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			value = "ios";
		}
		jSONObject.AddField("os", value);
		// The version code string is parsed as a double and then cast, so a fractional part is
		// dropped; "12.7" gives 12.
		int value2 = (int)double.Parse(BundleVersion.GetCode(SingletonMonoBehaviour<Applications>.Instance.appVersion.ToString()));
		jSONObject.AddField("client_version", value2);
		return jSONObject;
	}

	/// <summary>
	/// HMAC-SHA256 of the UTF-8 text, keyed with the UTF-8 key and returned as lowercase hex: 32
	/// bytes give 64 characters, and a byte 0x0A becomes "0a".
	/// </summary>
	public string HashSha256(string planeStr, string strKey = "")
	{
		UTF8Encoding uTF8Encoding = new UTF8Encoding();
		byte[] key = uTF8Encoding.GetBytes(strKey);
		HMACSHA256 hMACSHA = new HMACSHA256(key);
		uTF8Encoding = new UTF8Encoding();
		byte[] bytes = uTF8Encoding.GetBytes(planeStr);
		byte[] array = hMACSHA.ComputeHash(bytes);
		string text = string.Empty;
		byte[] array2 = array;
		foreach (byte b in array2)
		{
			text += $"{b:x2}";
		}
		return text;
	}

	/// <summary>
	/// A positive debugUserId replaces the stored random key with a hash of the secret plus that
	/// id, so the same debug id always gives the same key.
	/// </summary>
	private string GetAppKey()
	{
		int debugUserId = SingletonMonoBehaviour<Applications>.Instance.debugUserId;
		string text;
		if (debugUserId > 0)
		{
			text = m_strKey + debugUserId.ToString();
			Debug.Log("デバッグユーザー:" + debugUserId.ToString());
			text = HashSha256(text);
		}
		else
		{
			text = SingletonMonoBehaviour<Applications>.Instance.AppUserData.strRandKey;
		}
		return text;
	}

	/// <summary>
	/// app_hash is the HMAC hex of the secret followed by the app key, using HashSha256's default
	/// key argument.
	/// </summary>
	private string GetAppHash(string tAppKey)
	{
		string planeStr = m_strKey + tAppKey;
		return HashSha256(planeStr);
	}

	/// <summary>
	/// Applied to user-entered names before they go into the JSON.
	/// </summary>
	protected string GetEscapeString(string value)
	{
		return WWW.EscapeURL(value);
	}
}
