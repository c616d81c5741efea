/*
 * Fetches the description text for one serial ID. Send posts the common JSON plus that ID as
 * scerial_id, and Reception, run after Send completes, parses the reply into strInfo.
 */
using UnityEngine;
using System.Collections;

// 連番クリア情報受信処理
public class SerialClearInfoReceiver : BaseReceiver{
	private	int			m_iSerialId;
	private	string		m_strInfo;

	// コンストラクタ
	public SerialClearInfoReceiver(int iId)
		: base () {
		m_iSerialId = iId;
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL.SERIAL_CLEAR_INFO);	// URLの設定
	}

	// sInfo公開処理
	public string strInfo{
		get{return m_strInfo;}
	}

	// 送信（JSON生成＆通信部分）
	override public IEnumerator Send(){		
		var wwwForm  = new WWWForm();	// WWWFormクラスのコンストラクタ
		var json = CommunicationJson();
		json.AddField( "scerial_id", m_iSerialId);
		wwwForm.AddField( "json", json.ToString() );
		           
		m_wwwGetText = new WWW( m_strUrl, wwwForm);
		yield return m_wwwGetText;

		// A transport error records 8005. Reception, if it runs and the body parses, overwrites
		// m_iError with the server's error_code.
		if (string.IsNullOrEmpty(m_wwwGetText.error) == false){
			// 受信失敗
			m_iError = 8005;	// ネットワークエラー
			yield break;
		}
	}

	// 受信処理
	override public void Reception(){
		// 受信パケットを解析する
		var responce = new JSONObject(m_wwwGetText.text);

		// JSONDATAが存在する場合
		if(responce){
			// エラーコード設定
			m_iError = (int)responce.GetField( "error_code" ).n;
			// strInfo stays null unless the code is 200.
			if(m_iError == 200){
				// 連番コードの説明文取得
				m_strInfo = responce.GetField( "scerial_detail" ).str;
			}
		}
	}
}
