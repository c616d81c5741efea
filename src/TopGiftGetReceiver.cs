/*
 * Claims one present by its user present ID and reads back the result. Send sends the ID both
 * inside the JSON and as a separate Present_id form field. After Send, Reception reads only the
 * first element of the present array on code 200.
 */
using UnityEngine;
using System.Collections;

//Top -> Present_アイテム受取
// プレゼント受取
public class TopGiftGetReceiver : BaseReceiver {
	private	int		m_iId;				// プレゼントリストID
	private int		m_iGetId;			// 取得したリストID
	private bool	m_bAcceptFlag;		// 受け取ったフラグ
	
	// コンストラクタ
	public TopGiftGetReceiver(int iId) : base(){
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL.TOP_GIFT_GET);	// URLの設定
		m_iId = iId;
	}

	// ListID取得
	public int iGetId{
		get{return m_iGetId;}
	}

	// Flag取得
	public bool bAcceptFlag{
		get{return m_bAcceptFlag;}
	}

	// 送信（JSON生成＆通信部分）
	override public IEnumerator Send(){				
		var wwwForm  = new WWWForm();	//WWWFormクラスのコンストラクタ
		var json = CommunicationJson();
		json.AddField( "user_present_id", m_iId);
		wwwForm.AddField( "json", json.ToString() );
		wwwForm.AddField( "Present_id", m_iId );
		           
		m_wwwGetText = new WWW( m_strUrl, wwwForm);
		yield return m_wwwGetText;

		if (string.IsNullOrEmpty(m_wwwGetText.error) == false){
			// 受信失敗
			m_iError = (int)StaticDataInfo.ERROR.ANY;	// ネットワークエラー
			yield break;
		}
	}
	
	// 受信処理
	override public void Reception() {
		// 受信パケットを解析する
		var responce = new JSONObject(m_wwwGetText.text);
		
		// JSONDATAが存在する場合
		if(responce){
			// エラーコード設定
			m_iError = (int)responce.GetField( "error_code" ).n;
			if(m_iError == 200){
				// プレゼント情報取得
				var gift = responce.GetField( "present" );
				// データベースの状態を更新する
				m_iGetId = (int)gift.list[0].GetField("user_present_id").n;				// Giftの固有ID取得
				// reg_flag = 新規（受け取り済み） / 0 = 既に受け取り済み
				m_bAcceptFlag = (int)gift.list[0].GetField("accept_flg").n == 0? false: true;
			}
		}
	}
}
