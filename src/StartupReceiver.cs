/*
 * Performs the startup handshake. Send builds a random key and posts it as app_key in a plain form
 * without the common JSON. On code 200, Reception stores the app_key returned in the application's
 * user data and saves it. Send increments m_iRandKeyCount on every call, counting from the zero
 * set in the constructor.
 */
using System.Collections;
using System.Security.Cryptography;
using UnityEngine;

public class StartUpReceiver: BaseReceiver {
	private static readonly RandomNumberGenerator s_Rng = RandomNumberGenerator.Create();

	private string m_srtKey;
	
	private int iLength 	= 0x1a;
	private int iOffset 	= 0x41;
	private int iNumber 	= 0x0a;
	private int iDigit 		= 0x14;

	//コンストラクタ
	public StartUpReceiver() :
	base()
	{
		m_iRandKeyCount = 0;

		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL.GAME_START_UP);	// URLの設定
	}

	//JSON生成＆通信部分
	override public IEnumerator Send()
	{

		m_iRandKeyCount++;
		m_srtKey = RandHashKey();

		var wwwForm  = new WWWForm();//WWWFormクラスのコンストラクタ
		wwwForm.AddField( "app_key", m_srtKey );

		m_wwwGetText = new WWW( m_strUrl, wwwForm );
		yield return m_wwwGetText;

		if (string.IsNullOrEmpty (m_wwwGetText.error) == false) {
			m_iError = (int)StaticDataInfo.ERROR.SS_COMMUNICATION;
			yield break;
		}
	}

	//受信処理
	public override void Reception () {
		JSONObject json = new JSONObject( m_wwwGetText.text );
		//JSONDATAが存在する場合
		if(json)
		{
			m_iError =	(int)json.GetField( "error_code" ).n;

			if ( m_iError == 200 ) {
				var strKey = json.GetField( "app_key" ).str;

				Applications app = Applications.Instance;
				app.AppUserData.strRandKey = strKey;
				app.SaveAppKey();
			}
		}
	}

	//**ランダムなkeyの生成
	private string RandHashKey()
	{
		string strRand = CreateRandKey();

		var strHashKey = HashSha256( strRand, "" );
		return strHashKey;
	}
	
	//ランダムな文字列を作る
	private string CreateRandKey()
	{
		string arrCode = string.Empty;

		// 変数"int iDigit"の数だけループを回す
		for(var i = 0; i < iDigit; i++)
		{
			// GetRandNum(2) yields 0 or 1, which picks a digit or a letter for each of the iDigit
			// (20) positions.
			var iCaseNum = GetRandNum(2, 100);
			if(iCaseNum == 0){
				//数字型
				var iRand = GetRandNum(iNumber, 100);
				arrCode = string.Concat(arrCode, iRand);
			}else{
				//アルファベット
				var iRand = GetRandNum(iLength, 100);
				arrCode = string.Concat(arrCode, ToChar(iRand));
			}
		}

		return(arrCode);
	}

	//**整数の乱数
	private int GetRandNum(int iMax, 
	                       int iMaxRand = 100 , 
	                       int iMinRand = 0)
	{
		var iRange = iMaxRand - iMinRand;
		var iRand = iMinRand;//0~99の数
		if (iRange > 0) {
			var bytes = new byte[4];
			s_Rng.GetBytes(bytes);
			// Four random bytes become an unsigned number, reduced into 0..iRange-1 and shifted by
			// iMinRand; with the defaults that is 0..99. The final % iMax narrows it, so iMax 26
			// gives 0..25.
			iRand = iMinRand + (int)(System.BitConverter.ToUInt32(bytes, 0) % (uint)iRange);
		}
		return(iRand % iMax);
	}
	
	//**int型の数字を文字型に変換
	private string ToChar(int n)
	{
		// Adds iOffset (0x41, 'A') so 0..25 maps to 'A'..'Z'; ToChar(2) returns "C".
		var strLen = ((char)(n + iOffset)).ToString();
		return(strLen);
	}
}
