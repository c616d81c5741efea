// ガチャ引く前に情報を取得しておくレシーバー

using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;


//ガチャイベントMapのキー、val（マップの値）は開催状態
public class PurchaseGetReceiver : BaseReceiver {
	/// <summary>
	/// ガチャが開催されているかどうか
	/// 
	/// 開催フラグがONのIDのみリストに入る(ON＝１)
	/// </summary>
	public int[] eventID {
		get; private set;
	}
	public OpenedVoiceSaveData[] voiceSaveData {
		get; private set;
	}

	
	// コンストラクタ
	public PurchaseGetReceiver() :
		base() {
		m_strUrl = StaticDataURL.strURL( StaticDataURL.URL.PURCHASEGET_INFO );	// URLの設定

		// Both arrays start empty, so readers get zero elements instead of null when the request
		// fails or the response lacks the matching array. Send replaces an array only when a
		// non-empty one arrives.
		eventID = new int[0];
		voiceSaveData = new OpenedVoiceSaveData[0];
	}

	[StructLayout( LayoutKind.Sequential, Size = 1 )]
	public struct OpenedVoiceSaveData {
		public int CharaID {
			get; private set;
		}
		public int VoiceID {
			get; private set;
		}
		/// <summary>
		/// Calling this() zeroes the struct first, so the auto-property setters can be used inside
		/// the struct constructor.
		/// </summary>
		public OpenedVoiceSaveData( int charaID, int voiceID ) : this() {
			this.CharaID = charaID;
			this.VoiceID = voiceID;
		}
		public override string ToString () {
			return string.Format("[OpenedVoiceSaveData: CharaID={0}, VoiceID={1}]", CharaID, VoiceID);
		}
	}


	/// <summary>
	/// JSON生成&通信部分
	/// </summary>
	override public IEnumerator Send() {
		var wwwForm  = new WWWForm();
		var json = CommunicationJson();
		wwwForm.AddField( "json", json.ToString() );

		m_wwwGetText = new WWW( m_strUrl, wwwForm );
		yield return m_wwwGetText;

		if ( !string.IsNullOrEmpty( m_wwwGetText.error ) ) {
			m_iError = (int)StaticDataInfo.ERROR.ANY; // unknown error
			yield break;
		}
		
		// 受信成功。解析してメンバ変数に値を設定する
		
		var responce = new JSONObject(
			                 m_wwwGetText.text
		);

		// Parsing happens here inside Send rather than in a Reception override. A missing body, or
		// any error_code other than 200, ends the coroutine and leaves both arrays as they were.
		if ( !responce || ((int)responce.GetField("error_code").n != 200)) {
			yield break;
		}

		{ // "information":
			var info = responce.GetField("information");
			
			if ( info &&
			     info.IsArray && info.list.Count > 0 ) {
				// Entries without master_data_id are skipped, so eventID can be shorter than the
				// information array. Each number is truncated to int.
				eventID = info.list
					.Where( x => x.GetField("master_data_id") != null )
					.Select( x => (int)x.GetField("master_data_id").n )
					.ToArray();
			}
		}
		
		{ // "voice":
			var voice = responce.GetField("voice");
			
			if ( voice &&
			     voice.IsArray && voice.list.Count > 0 ) {
				// An entry needs both char_id and voice_id. The character ID is shifted down by
				// CHARA_OFFSET_RECEIVER; with an offset of 100, for example, a char_id of 103
				// becomes CharaID 3.
				voiceSaveData = voice.list
					.Where( x => x.GetField("char_id") != null && x.GetField("voice_id") != null )
					.Select( x => new OpenedVoiceSaveData((int)x.GetField("char_id").n - StaticDataInfo.CHARA_OFFSET_RECEIVER, (int)x.GetField("voice_id").n) )
					.ToArray();
			}
		}

	}
	
	override public string ToString() {
		return string.Format("[PurchaseGetReceiver: eventID={0}, voiceSaveData={1}]", eventID, voiceSaveData);
	}
}
