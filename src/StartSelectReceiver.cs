/*
 * Fetches per-character clear records for the start selection screen and exposes them both as a
 * list and as a dictionary keyed by client character ID. Send empties both collections before
 * posting, and Reception fills them from the body on error_code 200. When the clear array is
 * missing, Reception instead fills only the dictionary, with CHARA_MAX_NUM entries that all lack
 * the special flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartSelectReceiver : BaseReceiver {
	// キャラ個別クリア情報クラス
	public class CharaClearInfo{
		public int  m_iCharaId;
		public bool m_bSpFlag;

		public CharaClearInfo(int iCharaId, bool bSpFlag){
			// Takes the server-side ID and subtracts the offset, so m_iCharaId already matches the
			// dictionary key.
			m_iCharaId = iCharaId - StaticDataInfo.CHARA_OFFSET_RECEIVER;
			m_bSpFlag = bSpFlag;
		}
	}
	
	// クリア情報取得用
	private enum eClearState{	// クリア状態
		NONE,	// 未クリア
		HAPPY,	// ハッピーエンド
		NORMAL,	// ノーマルエンド
		BAD,	// バッドエンド
	};
	
	private Dictionary<int,CharaClearInfo> 	m_CharaClearDic = new Dictionary<int, CharaClearInfo>();
	private List<CharaClearInfo>			m_CharaClearList = new List<CharaClearInfo>();

	// コンストラクタ
	public StartSelectReceiver()
		: base () {
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL.OPENING_START_SELECT2);	// URLの設定
	}

	// キャラクタークリア情報公開処理
	public Dictionary<int,CharaClearInfo> CharaClearDic{
		get{return m_CharaClearDic;}
	}
	public List<CharaClearInfo> CharaClearList{
		get{return m_CharaClearList;}
	}

	// JSON生成＆通信部分
	override public IEnumerator Send() {

		// リスエス
		m_CharaClearDic.Clear();
		m_CharaClearList.Clear();

		var wwwForm  = new WWWForm();	//WWWFormクラスのコンストラクタ
		var json = CommunicationJson();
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
				// キャラ情報取得
				var characlear = responce.GetField( "clear" );
				// キャラ情報がNULLであればレスポンスを返さない｡フィールド存在すれば文字列数取得
				if(characlear != null){
					// キャラ情報ぶんループ
					for(int i = 0; i < characlear.list.Count; i++){
						var iCharId = (int)characlear.list[i].GetField("char_id").n;
						
						// SPクリアフラグ取得
						var cleardata = characlear.list[i].GetField("clear_id");
						bool bSpFlag = false;
						// A character counts as special-cleared if any value in its clear_id array
						// equals 4, and the loop stops at the first match. For clear_id [1, 4] the
						// flag becomes true.
						for(int k = 0; k < cleardata.Count; k++){
							var iSpFlagClear = (int)cleardata.list[k].n;
							// スペシャルエンド判定
							if(iSpFlagClear == 4){
								// スペシャルエンディングクリア
								bSpFlag = true;
								break;
							}
						}
						
						var tmp = new CharaClearInfo(iCharId, bSpFlag);				// 同じ情報を固有名で格納する
						// キャラクターリストに情報登録
						m_CharaClearList.Add(tmp);
						// 登録情報公開
						m_CharaClearDic.Add(iCharId - StaticDataInfo.CHARA_OFFSET_RECEIVER, tmp);
					}
				}else{
					for(int i = 0; i < StaticDataInfo.CHARA_MAX_NUM; i++){
						// データがなければ初期化してからエントリー
						var tmp = new CharaClearInfo(i + StaticDataInfo.CHARA_OFFSET_RECEIVER, false);
						m_CharaClearDic.Add(i, tmp);
					}
				}
			}
		}
	}
}
