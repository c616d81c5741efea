/*
 * Asks the server which addresses the client should use, sending the client version number and the
 * platform name as plain form fields rather than a JSON object from CommunicationJson. Send must
 * finish before Reception, which parses the stored response. When error_code is 200, Reception
 * keeps the API and resource base addresses and the force-update flag and link, and callers read
 * them through the getters.
 */
using UnityEngine;
using System.Collections;


public class AccessUrlReceiver : BaseReceiver
{
	// アクセスURL
	private int m_ClientVersion;
	private string m_PlatformName;

	private string m_ApiUrl = null;
	public string apiUrl { get { return this.m_ApiUrl; } }

	private string m_ResourceUrl = null;
	public string resourceUrl { get { return this.m_ResourceUrl; } }
	private int	m_ForceUpdate;
	public int	forceUpdate { get { return m_ForceUpdate; } }
	private string m_ForceUpdateUrl;
	public string forceUpdateUrl { get { return m_ForceUpdateUrl; } }

	//コンストラクタ
	public AccessUrlReceiver( int tClientVersion, string tPlatformName )
	{
		m_ClientVersion = tClientVersion;
		m_PlatformName = tPlatformName;
		
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL_TYPE.ACCESS_INFO);
	}
	
	//送信
	public override IEnumerator Send()
	{
		WWWForm form = new WWWForm();
		
		form.AddField("bundle_version_code", m_ClientVersion);
		form.AddField("platform", m_PlatformName);
		
		m_wwwGetText = new WWW( m_strUrl, form );
		yield return m_wwwGetText;
		
		// A transport error sets -2 and ends the coroutine; the server's own code is read only
		// later, in Reception.
		if(!string.IsNullOrEmpty(m_wwwGetText.error))
		{
			m_iError = -2;
			yield break;
		}
	}
	
	//受信
	public override void Reception()
	{
		JSONObject	jo;
		jo = new JSONObject(m_wwwGetText.text,-2,false,false);
		if(jo) 
		{

			m_iError = (int)jo.GetField("error_code").n;
			
			if(m_iError == 200)
			{
				m_ApiUrl = jo.GetField("web_server_url").str;
				m_ResourceUrl = jo.GetField("s3_url").str;

				// エスケープシーケンス付きであるので修正しておく
				m_ApiUrl = m_ApiUrl.Replace("\\/" , "/");
				m_ResourceUrl = m_ResourceUrl.Replace("\\/" , "/");

				m_ForceUpdate = (int)jo.GetField("force_update").n;
				m_ForceUpdateUrl = jo.GetField("force_update_url").str;
				m_ForceUpdateUrl = m_ForceUpdateUrl.Replace("\\/", "/");

				// A resource version other than empty or "0" is appended as a path segment, e.g.
				// base "res/" with version "3" gives "res/3/". No slash is inserted before it, so
				// the base needs its own trailing slash.
				string r = jo.GetField( "resource_version" ).str;

				// r があるなら返す
				if(!string.IsNullOrEmpty(r) && r != "0")
				{
					//urlの末尾に以下を連結
					m_ResourceUrl += r + "/";
				}

				Debug.LogWarning("-----ApiUrl:" + m_ApiUrl);
				Debug.LogWarning("-----ResourceUrl:" + m_ResourceUrl);
			}
		}
	}
	
}
