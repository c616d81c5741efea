/*
 * Claims all pending presents in one request and reports each item received. Send adds os_flag
 * with the fixed value android to the common JSON and posts to the same endpoint as the
 * single-gift receiver. After Send, Reception rebuilds InfoList from the present array on code
 * 200. InfoList stays null until a successful parse that finds a present array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Top -> Present_アイテム受取
// プレゼント集計取得
public class TopGiftGetTogetherReceiver : BaseReceiver {
	// 公開用クラス
	public class GiftGetInfo{
		public int		m_GetId;
		public bool		m_bAcceptFlag;
		public int		m_iItemId;
		public int		m_iNum;
		public string	m_strInfo;
	}
	
	private GiftGetInfo[]		m_InfoList;		// 情報リスト
	
	// コンストラクタ
	public TopGiftGetTogetherReceiver() :  
	base() {
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL.TOP_GIFT_GET);	// URLの設定
	}

	// Present-GetInfo取得
	public GiftGetInfo[] InfoList{
		get{return m_InfoList;}
	}

	// 送信（JSON生成＆通信部分）
	override public IEnumerator Send(){		
		var wwwForm  = new WWWForm();	// WWWFormクラスのコンストラクタ
		var json = CommunicationJson();

		string strOsType = "android";

		json.AddField ("os_flag", strOsType);

		wwwForm.AddField( "json", json.ToString() );
		           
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
				// プレゼント情報がNULLであればレスポンスを返さない｡フィールド存在すれば文字列数取得
				if(gift != null){
					// The array is replaced, not appended to, so a repeated parse shows only the
					// latest response. An empty present array yields a zero-length InfoList.
					m_InfoList = new GiftGetInfo[gift.list.Count];
					// プレゼント情報ぶんループ
					for(int i = 0; i < gift.list.Count; i++){
						m_InfoList[i] = new GiftGetInfo();
						m_InfoList[i].m_GetId = (int)gift.list[i].GetField("user_present_id").n;
						m_InfoList[i].m_iItemId = (int)gift.list[i].GetField("item_id").n;
						m_InfoList[i].m_iNum = (int)gift.list[i].GetField("num").n;
						m_InfoList[i].m_strInfo = gift.list[i].GetField("detail").str;
						// 文字列修正
						m_InfoList[i].m_strInfo = m_InfoList[i].m_strInfo.Replace("\\r\\n","\n");	// 不自然な改行を取り除く＆"\n"に修正
						
						// accept_flg 0 maps to false; any other value maps to true.
						m_InfoList[i].m_bAcceptFlag = (int)gift.list[i].GetField("accept_flg").n == 0? false: true;
					}
				}
			}
		}
	}
}
