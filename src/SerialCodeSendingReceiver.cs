/*
 * Submits a serial code and reads back what it unlocks. The constructor stores the code string and
 * its ID, and Send adds them as scerial_code and scerial_id to the common JSON and posts it.
 * Reception reads the response Send left in m_wwwGetText and fills the read-only properties when
 * error_code is 200. Until then every property keeps its default, zero or null.
 */
using UnityEngine;
using System.Collections;

// 連番コード送信処理
public class SerialCodeSendingReceiver : BaseReceiver{
	private	string		m_strSerialCode;
	private	int			m_iScerialId;
	private	int			m_iType;
	private	int			m_iSceneId;
	private	int			m_iChapterId;
	private string		m_strTitleTextName;
	private	string		m_strBannerTextureName;
	private	string		m_strAlbumTextureName;
	private	string		m_strInfo;
	
	// コンストラクタ
	public SerialCodeSendingReceiver(string strSerialCode, int iId)
		: base () {
		m_iScerialId = iId;
		m_strSerialCode = strSerialCode;
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL.SERIAL_CODE_SENDING);	// URLの設定
	}
	
	// 情報公開処理
	// 開放タイプ
	public int iType{
		get{return m_iType;}
	}

	// パスを公開する
	public int iSceneId{
		get{return m_iSceneId;}
	}

	// パスを公開する
	public int iChapterId{
		get{return m_iChapterId;}
	}

	// タイトルテクスチャファイル名公開処理
	public string strTitleTextName{
		get{return m_strTitleTextName;}
	}

	// バナー画像のファイル名を公開する
	public string strBannerTextureName{
		get{return m_strBannerTextureName;}
	}

	// アルバム画像のファイル名を公開する
	public string strAlbumTextureName{
		get{return m_strAlbumTextureName;}
	}

	// 閲覧後のコメント公開処理
	public string strInfo{
		get{return m_strInfo;}
	}
	
	
	// 送信（JSON生成＆通信部分）
	override public IEnumerator Send() {
		var wwwForm  = new WWWForm();	//WWWFormクラスのコンストラクタ
		var json = CommunicationJson();
		json.AddField( "scerial_code", m_strSerialCode);
		json.AddField( "scerial_id", m_iScerialId);
		wwwForm.AddField( "json", json.ToString() );
		           
		m_wwwGetText = new WWW( m_strUrl, wwwForm);
		yield return m_wwwGetText;
		
		// Only transport failures are caught here. A server-side rejection arrives as a normal
		// body and is reported through error_code in Reception.
		if (string.IsNullOrEmpty(m_wwwGetText.error) == false){
			// 受信失敗
			m_iError = (int)StaticDataInfo.ERROR.ANY;	// ネットワークエラー
			yield break;
		}
	}
	
	// 受信処理
	public override void Reception () {
		// 受信パケットを解析する
		var responce = new JSONObject(m_wwwGetText.text);
		
		// JSONDATAが存在する場合
		if(responce){
			// エラーコード設定
			m_iError = (int)responce.GetField( "error_code" ).n;

			// All seven fields are read together, only on 200; on any other code earlier values
			// remain.
			if(m_iError == 200){
				m_iType = (int)responce.GetField( "type" ).n;
				m_iSceneId = (int)responce.GetField("scene_id").n;
				m_iChapterId = (int)responce.GetField("chapter_id").n;
				m_strTitleTextName = responce.GetField("title_texture_name").str;
				m_strBannerTextureName = responce.GetField("banner_texture_name").str;
				m_strAlbumTextureName = responce.GetField("album_texture_name").str;
				m_strInfo = responce.GetField("accept_comment").str;

				// 文字列修正
				m_strInfo = m_strInfo.Replace("\\r\\n","\n");	// 不自然な改行を取り除く＆"\n"に修正

			}
		}
	}
}
