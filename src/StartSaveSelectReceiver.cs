/*
 * Loads the player's save slots for the opening screen. Send posts the common JSON, stops with a
 * network error code on failure, and otherwise logs the raw body. Reception parses that body and,
 * when error_code is 200 and a save array is present, adds one SaveInfo per element to m_SaveList.
 * The list is never cleared, so each parse appends to what is already there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// オープニングセーブ情報取得
public class StartSaveSelectReceiver : BaseReceiver {
	// 公開用クラス
	public class SaveInfo{
		public int m_iId;
		public int m_iChapterId;
		public int m_iSectionId;
		public int m_iCommandId;
		public int m_iCharId;
		public int m_iVoiceFlag;
		public int m_iPrologueFlag;

		public SaveInfo(int iId, int iChapterId, int iSectionId, int iCommandId, int iCharId, int iVoiceFlag, int iPrologueFlag){
			m_iId = iId;
			m_iChapterId = iChapterId;
			m_iSectionId = iSectionId;
			m_iCommandId = iCommandId;
			// Server character IDs are shifted down by CHARA_OFFSET_RECEIVER here, so readers of
			// m_iCharId see client-side IDs. The other values are stored as received.
			m_iCharId = iCharId - StaticDataInfo.CHARA_OFFSET_RECEIVER;	// サーバーから返ってくるキャラIDのオフセット減算
			m_iVoiceFlag = iVoiceFlag;
			m_iPrologueFlag = iPrologueFlag;
		}
	}
	
	public List<SaveInfo> m_SaveList;	// セーブ情報リスト
	
	// コンストラクタ
	public StartSaveSelectReceiver()
		: base () {
		m_SaveList = new List<SaveInfo>();
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL.OPENING_SELECT_LOAD);	// URLの設定
	}
	
	// JSON生成＆通信部分
	override public IEnumerator Send() {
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

		Debug.Log (m_wwwGetText.text);
	}
	
	// 受信処理
	public override void Reception () {
		// 受信パケットを解析する
		var responce = new JSONObject(m_wwwGetText.text);
		
		// JSONDATAが存在する場合
		if(responce){
			m_iError =	(int)responce.GetField( "error_code" ).n;
			
			if(m_iError == 200){

				var save = responce.GetField( "save" );
				// セーブ情報がNULLであればレスポンスを返さない｡フィールド存在すれば文字列数取得
				if(save != null){

					// セーブ情報ぶんループ
					for(int i = 0; i < save.list.Count; i++){
						// 各セーブ項目中はIDは一つ（リストは１）
						var iId = (int)save.list[i].GetField("user_save_id").n;
						var iChapterId = (int)save.list[i].GetField("chapter_id").n;
						// The section ID is taken from the scene_id field.
						var iSectionId = (int)save.list[i].GetField("scene_id").n;
						var iCommandId = (int)save.list[i].GetField("command_id").n;
						var iCharId = (int)save.list[i].GetField("char_id").n;
						// Both flags are kept as raw ints, not converted to bool.
						var iVoiceFlag = (int)save.list[i].GetField("voice_flg").n;
						var iPrologueFlag = (int)save.list[i].GetField("prologue_flg").n;
						// 取得したデータをリストに格納する
						var tmp = new SaveInfo(iId, iChapterId, iSectionId, iCommandId, iCharId, iVoiceFlag, iPrologueFlag);
						m_SaveList.Add(tmp);
					}

				}

			}

		}
	}
}
