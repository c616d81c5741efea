/*
 * Lists the presents waiting in the player's present box. Send posts the common JSON; on failure
 * it logs and records a network error, and on success it logs the raw body. On code 200, Reception
 * reads that body and adds a read-only GiftInfo per element of the present array to
 * m_GiftInfoList, logging each ID and detail. The list is created in the constructor and never
 * cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Top -> Present_アイテム受取
// プレゼント情報取得
public class TopPBoxReceiver : BaseReceiver {
	// 公開用クラス
	public class GiftInfo{
		private int			m_iGiftId;			// 贈り物のID
		private int			m_iItemId;			// アイテムのID
		private int			m_iItemNum;			// アイテムの個数
		private string		m_strInfo;			// 説明文
		private string		m_strDate;			// 説明文データ
		
		/// <summary>
		/// Values are stored exactly as received and exposed only through the read-only properties
		/// below.
		/// </summary>
		public GiftInfo(int iId, int iItemId, int iItemNum, string strInfo, string strDate){
			m_iGiftId = iId;
			m_strInfo = strInfo;
			m_strDate = strDate;
			m_iItemId = iItemId;
			m_iItemNum = iItemNum;
		}

		// プレゼントID取得
		public int iGiftId{
			get{return m_iGiftId;}
		}

		// アイテムID取得
		public int iItemId{
			get{return m_iItemId;}
		}

		// プレゼントの数取得
		public int iItemNum{
			get{return m_iItemNum;}
		}

		// プレゼント情報取得
		public string strInfo{
			get{return m_strInfo;}
		}

		// プレゼント情報(期限)取得
		public string strDate{
			get{return m_strDate;}
		}
	}
	
	public List<GiftInfo> 	m_GiftInfoList;		// プレゼント情報リスト
	public GiftInfo[]			m_GiftInfo;


	// コンストラクタ
	public TopPBoxReceiver() : base(){
		m_GiftInfoList = new List<GiftInfo>();
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL.TOP_PBOX);	// URLの設定
	}
	
	// 送信（JSON生成＆通信部分）
	override public IEnumerator Send(){		
		var wwwForm  = new WWWForm();	// WWWFormクラスのコンストラクタ
		var json = CommunicationJson();
		wwwForm.AddField( "json", json.ToString() );
		           
		m_wwwGetText = new WWW( m_strUrl, wwwForm);
		yield return m_wwwGetText;

		if (string.IsNullOrEmpty(m_wwwGetText.error) == false){
			// 受信失敗
			m_iError = (int)StaticDataInfo.ERROR.ANY;	// ネットワークエラー
			Debug.LogError ("Fail Whale!\n"+string.Format("{0}", m_wwwGetText.error));
			yield break;
		}
		Debug.Log (m_wwwGetText.text);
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
				// プレゼント情報がNULLであればレスポンスを返さない｡フィールド存在すれば文字列数取得
				if(gift != null){
					// プレゼント情報ぶんループ
					for(int i = 0; i < gift.list.Count; i++){
						// 各プレゼント項目中はIDは一つ（リストは１）
						var iId = (int)gift.list[i].GetField("user_present_id").n;
						var iItemId = (int)gift.list[i].GetField("item_id").n;
						var iItemNum = (int)gift.list[i].GetField("num").n;
						var strInfo = gift.list[i].GetField("detail").str;
						// strDate is filled from close_date, so it holds the present's expiry
						// string.
						var strDate = gift.list[i].GetField("close_date").str;
						// プレゼント情報登録情報格納する
						var tmp = new GiftInfo(iId, iItemId, iItemNum, strInfo, strDate);
						// リスト格納して情報公開
						m_GiftInfoList.Add(tmp);
						Debug.Log("Gift Id = " + iId + ",  Detail = " + strInfo);
					}
				}
			}
		}
	}
}
