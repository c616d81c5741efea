// Story-Select -> Read_　　受信クラス

using UnityEngine;
using System.Collections;

public class StillReceiver : BaseReceiver {
	private	int 	m_iCharaId;		// キャラID
	private int 	m_iStillId;		// スチルID

	// コンストラクタ
	public StillReceiver(int iCharaId, int iStillId)
		: base() {
		// Converts the character ID to the server's numbering by adding CHARA_OFFSET_RECEIVER, the
		// reverse of the subtraction other receivers apply on reception.
		m_iCharaId = iCharaId + StaticDataInfo.CHARA_OFFSET_RECEIVER;
		m_iStillId = iStillId;
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL.STORY_SELECT_READ);
	}
	
	// 送信処理
	override public IEnumerator Send(){		
		// リクエスト用PostData生成
		var wwwForm  = new WWWForm();	//WWWFormクラスのコンストラクタ
		var json = CommunicationJson();
		json.AddField( "char_id", m_iCharaId);
		json.AddField( "still_id", m_iStillId);
		wwwForm.AddField( "json", json.ToString() );
		
		m_wwwGetText = new WWW( m_strUrl, wwwForm);
		yield return m_wwwGetText;
		
		// No Reception is defined here, so only transport failures are recorded, as AS_STILL. This
		// class never parses the response body.
		if (string.IsNullOrEmpty(m_wwwGetText.error) == false){
			// 受信失敗
			m_iError = (int)StaticDataInfo.ERROR.AS_STILL;	// ネットワーク処理エラー
			yield break;
		}
	}
}
