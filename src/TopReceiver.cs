/*
 * Loads the top screen state: four flags plus parallel arrays describing events and information
 * banners. Send posts the common JSON. On code 200, Reception fills the flags and the five arrays,
 * each array from its own JSON field. GetEventDataSetList then combines the arrays by index into
 * EventDataSet values, so it is meaningful only after a successful Reception, and every array must
 * be at least as long as iEventId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

// Top画面用受信
public class TopReceiver : BaseReceiver {
	public enum eInformationType:int {
		NONE,
		NOTICE,
		EVENT,
	}

	public struct EventDataSet {
		/// <summary>
		/// Copies one index from each of the receiver's five arrays; an index past the end of any
		/// of them throws.
		/// </summary>
		public EventDataSet(TopReceiver receiver, int index) : this() {
			this.EventID = receiver.iEventId[index];
			this.BannerName = receiver.m_strEventBannerName[index];
			this.InformationType = receiver.informationType[index];
			this.InformationLinkUrl = receiver.informationLinkUrl[index];
			this.DirectLinkFlg = receiver.directLinkFlg[index];
		}

		public int EventID {
			get; private set;
		}
		public string BannerName {
			get; private set;
		}
		public eInformationType InformationType {
			get; private set;
		}
		public string InformationLinkUrl {
			get {
				return this.informationLinkURL;
			}
			// The setter un-escapes \/ to /, so the stored link is already cleaned when read.
			private set {
				this.informationLinkURL = value.Replace(@"\/", "/");					// URL文字列修正
			}
		}
		public bool DirectLinkFlg {
			get; private set;
		}
		/// <summary>
		/// Backing field for InformationLinkUrl, needed because its setter transforms the value.
		/// </summary>
		string informationLinkURL;
	}

	public int[]		iEventId {
		get{ return this.m_iEventId; }
	}
	public string[]		strEventBannerName {
		get{ return this.m_strEventBannerName; }
	}
	public eInformationType[] informationType {
		get; private set;
	}
	public string[] informationLinkUrl {
		get; private set;
	}
	public bool[] directLinkFlg {
		get; private set;
	}

	public bool		bSaveFlag{					// セーブフラグ
		get{return m_bSaveFlag;}
	}
	public bool		bPresent{					// プレゼント
		get{return m_bPresent;}
	}
	public bool		bAlbum{						// アルバム
		get{return m_bAlbum;}
	}
	public bool		bInfo{						// インフォメーション
		get{return m_bInfo;}
	}
	
	private int[]		m_iEventId;					// イベントID
	private string[]	m_strEventBannerName;		// バナー表示ファイル名
	private	bool		m_bSaveFlag;				// セーブフラグ
	private bool 		m_bPresent;					// プレゼント通知フラグ
	private bool 		m_bAlbum;					// アルバム取得フラグ
	private bool		m_bInfo;					// インフォメーションフラグ
	
	// コンストラクタ
	public TopReceiver() :  
	base() {
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL.TOP);	// URLの設定
	}

	// JSON生成＆通信部分
	override public IEnumerator Send(){				
		var wwwForm  = new WWWForm();	// WWWFormクラスのコンストラクタ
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

	// 受信時後処理（非同期コールバック）
	override public void Reception() {
		// 受信パケットを解析する
		var responce = new JSONObject(m_wwwGetText.text);
		
		// JSONDATAが存在する場合
		if(responce){
			// エラーコード設定
			m_iError = (int)responce.GetField( "error_code" ).n;
			if(m_iError == 200){
				// Each numeric flag is true for any nonzero value.
				m_bPresent = (int)responce.GetField( "present_new_icon" ).n == 0? false: true;
				m_bAlbum = (int)responce.GetField( "album_new_icon" ).n == 0? false: true;
				m_bInfo = (int)responce.GetField( "information_new_icon" ).n == 0? false: true;
				m_bSaveFlag = (int)responce.GetField( "save_flg" ).n == 0? false: true;
				this.m_iEventId = this.GetJsonDecodeDataArray<int>(responce, "event_id", o => (int)o.n);
				this.m_strEventBannerName = this.GetJsonDecodeDataArray<string>(responce, "top_file_name", o => o.str);
				this.informationType = this.GetJsonDecodeDataArray<eInformationType>(responce, "information_type", o => (eInformationType)(int)o.n);
				this.informationLinkUrl = this.GetJsonDecodeDataArray<string>(responce, "information_link_url", o => o.str);
				// direct_link_flg is compared as text, so only the string "1" counts as true.
				this.directLinkFlg = this.GetJsonDecodeDataArray<bool>(responce, "direct_link_flg", o => o.str == "1");
			}
		}
	}

	public List<EventDataSet> GetEventDataSetList() {
		var resultList = new List<EventDataSet>();
		// Loops over the length of m_iEventId, which is null before a successful Reception, so
		// this must not be called earlier.
		for (var i = 0; i < this.m_iEventId.Length; ++i) {
			resultList.Add(new EventDataSet(this, i));
		}
		return resultList;
	}

	// JSON配列からデータを取得
	T[] GetJsonDecodeDataArray<T>(JSONObject jsonObj, string fieldName, System.Func<JSONObject, T> decodeFunc) {
		var JsonArray = jsonObj.GetField(fieldName);
		// A missing field, a non-array value or an empty array all yield an empty array instead of
		// null. So after a 200 response every array is non-null even if the server omits it.
		if (JsonArray == null || !JsonArray.IsArray || JsonArray.list == null || JsonArray.list.Count == 0) {
			return new T[0];
		}
		// Elements are decoded in order, so equal indexes across the arrays line up only if the
		// server sends the arrays in the same order and length.
		return JsonArray.list.Select(decodeFunc).ToArray();
	}
}
