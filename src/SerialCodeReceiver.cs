/*
 * Downloads the list of serial codes and turns each entry into a SerialCodeInfo. Send posts only
 * the common JSON and records a network error. Reception must run afterwards because it reads
 * m_wwwGetText; it checks error_code and, on 200, appends one SerialCodeInfo per element of the
 * scerial array to m_SerialCodeList. The list is created once in the constructor and never
 * cleared, so parsing again on the same instance appends the entries a second time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 連番コード取得処理
public class SerialCodeReceiver : BaseReceiver {
	// 公開用クラス
	public class SerialCodeInfo{
		public int			m_iCodeId;
		public string		m_strDetail;
		public string		m_strDate;
		public bool			m_bNoDate;
		public string		m_strTitle;
		public string		m_strCloseDate;
		public string		m_strDetailComment;
		public string		m_strLinkTitle;
		public string		m_strLinkURL;
		public string		m_strTitleTextureName;
		public string		m_strBannerTextureName;
		public string		m_strAlbumTextureName;
		public string		m_strStartDate;

		public SerialCodeInfo(int iCodeId, string strTitle, string strDetail, string Date, string closeDatae, bool bNoData, string strDetailComment, 
		                      string strLinkTitle, string strLinkURL , string strTitleTextureName, string strBannerTextureName, string strAlbumTextureName, string strStartDate){
			m_iCodeId = iCodeId;
			// 文字列修正
			m_strDetail = strDetail.Replace("\\r\\n","\n");	// 不自然な改行を取り除く＆"\n"に修正

			m_strDate = Date;
			m_bNoDate = bNoData;
			m_strCloseDate = closeDatae;
			m_strTitle = strTitle;
			// 文字列修正
			m_strDetailComment = strDetailComment.Replace("\\r\\n","\n");	// 不自然な改行を取り除く＆"\n"に修正
			m_strLinkTitle = strLinkTitle;
			
			// 文字列修正
			m_strLinkURL = strLinkURL.Replace("\\/","/");		// URL文字列修正

			m_strTitleTextureName = strTitleTextureName;
			m_strBannerTextureName = strBannerTextureName;
			m_strAlbumTextureName = strAlbumTextureName;
			m_strStartDate = strStartDate;
		}
	}

	public List<SerialCodeInfo>	m_SerialCodeList;	// 情報リスト

	// コンストラクタ
	public SerialCodeReceiver() : base(){
		m_SerialCodeList = new List<SerialCodeInfo>();
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL.SERIAL_CODE);	// URLの設定
	}
	
	// JSON生成＆通信部分
	override public IEnumerator Send(){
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

	public override void Reception() {
		// 受信パケットを解析する
		var responce = new JSONObject(m_wwwGetText.text);

		// JSONDATAが存在する場合
		if(responce){
			m_iError =	(int)responce.GetField( "error_code" ).n;

			if(m_iError == 200){
				// 連番コード情報ぶんループ
				var serialcode = responce.GetField( "scerial" );
				if(serialcode != null){
					for(int i = 0; i < serialcode.list.Count; i++){
						// Fields are read directly from each element; only the scerial array
						// itself is checked for null.
						var iCode = (int)serialcode.list[i].GetField("scerial_id").n;
						var strDetail = serialcode.list[i].GetField("detail").str;
						var strDate = serialcode.list[i].GetField("open_date").str;
						var strCloseDate = serialcode.list[i].GetField("close_date").str;
						var strTitle = serialcode.list[i].GetField("title").str;
						var noData = false;
						// One fixed far-future close date string marks a code as having no end
						// date and sets the no-date flag. Any other value leaves the flag false.
						if(strCloseDate == "3001-12-31 23:59:59"){
							noData = true;
						}
						var strDetailComment = serialcode.list[i].GetField("detail_comment").str;
						var strLinkTitle = serialcode.list[i].GetField("link_title").str;
						var strLinkURL = serialcode.list[i].GetField("link_url").str;
						var strTitleTextureName = serialcode.list[i].GetField("title_texture_name").str;
						var strBannerTextureName = serialcode.list[i].GetField("banner_texture_name").str;
						var strAlbumTextureName = serialcode.list[i].GetField("album_texture_name").str;
						var strStartDate = serialcode.list[i].GetField("start_date").str;
						var tmp = new SerialCodeInfo(iCode, strTitle, strDetail, strDate, strCloseDate, noData, strDetailComment, 
						                             strLinkTitle, strLinkURL, strTitleTextureName, strBannerTextureName, strAlbumTextureName, strStartDate);
						m_SerialCodeList.Add(tmp);
					}
				}
			}
		}
	}
}
