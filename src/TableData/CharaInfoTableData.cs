/*
 * Builds one character record from a parsed table row. It holds display strings such as the name,
 * its furigana reading, profile texts and cv_name, many image file names for the selection, save,
 * album, profile-window and voice screens, and fixed-size arrays of sample voices, voice icons and
 * ending names. The constructor looks up each column by its exact header text and copies string
 * cells as they are. It parses the integer columns with int.Parse and logs a warning for every
 * absent column, leaving that field null or 0. Several field names differ from their column
 * headers, so the constructor shows which header fills which field. All values are read-only
 * afterwards.
 */
using System.Collections.Generic;

namespace TableData
{
	public class CharaInfoTableData
	{
		//最大数
		private const int VOICE_MAX         = 3;
		/// <summary>
		/// Size of m_strVoiceIcon. Its columns are numbered from 0, running from
		/// adv_voice_voice_icon_file_name_0 to _3.
		/// </summary>
		private const int VOICE_ICON_MAX    = 4;
		
		/// <summary>
		/// Filled from the name column. The character manager does not key on it, unlike the app
		/// configuration table, which does key on its name column.
		/// </summary>
		private string		m_strName;							// 名前
		private int			m_iId;								// Id
		private string		m_strCharaName;						// STRING0
		private string		m_strCharaNameRuby;					// STRING1
		private string		m_strCharaInfo;						// STRING2
		private string		m_strCharaInfoDL;					// STRING2
		private string		m_strCvName;						// STRING3
		private string		m_strCharaSelectCharaFileName;		// CG
		private string		m_strCharaSelectFileName;			// CG
		private string		m_strSaveBgFileName;				// CG
		private string		m_strSdCharaFileName;				// CG
		private string		m_strAlbumPlayFileName;				// CG
		private string		m_strAlbumPlayingFileName;			// CG
		private string		m_strCvCommentFileName;				// CG
		private int			m_iAlbumBalloonTextPos			= 0;	// INT0
		private string		m_strAlbumBalloonText;				// STRING4
		private string		m_strCvCommentInfo;					// STRING3
		private string		m_strBirthday;						// STRING3
		private string		m_strStature;						// STRING3
		private string		m_strCharaInfoWinCharaBgFileName;		// CG
		private string		m_strCharaInfoWinCharaFileName;			// CG
		private string		m_strCharaInfoWinFaceUpFileName;		// CG
		private string		m_strCharaInfoWinCatchphraseFileName;	// CG
		private string		m_strMenuFriendlyCharaFileName;			// CG
		private string		m_strVoicePartStartSelectFileName;		// CG
		private string		m_strNameBox;						// CG
		/// <summary>
		/// The four arrays are allocated here, before the constructor body runs. They are never
		/// null and keep their fixed lengths even when every matching column is missing; only their
		/// slots stay null.
		/// </summary>
		private string[]	m_strSampleVoice				= new string[VOICE_MAX];	// STRING1
		private string[]	m_strVoiceIcon					= new string[VOICE_ICON_MAX];	// CG
		/// <summary>
		/// Both ending arrays use StaticDataInfo.ENDING_NUM and are filled by the same loop, so
		/// index i in each comes from the ending_i and ending_clear_i column pair.
		/// </summary>
		private string[]	m_strEndingName					= new string[StaticDataInfo.ENDING_NUM];	// CG
		private string[]	m_strEndingClearName			= new string[StaticDataInfo.ENDING_NUM];	// CG
		private string		m_strEndBalloonText;				// STRING4
		private string		m_strEndInfo;						// STRING3
		private string		m_strSerialCodeBalloonText;			// STRING4
		private string		m_strSerialCodeInfo;				// STRING3
		/// <summary>
		/// Defaults to 0 when intimacy_max_num is absent.
		/// </summary>
		private int			m_iIntimacyMaxNum				= 0;	// INT0
		private string		m_strHarlemOpen;					// STRING3
		private string		m_strDLBackGroundImageName;			// Image

		/// <summary>
		/// Expects the dictionary the table loader builds for one row. The loader reuses and clears
		/// that dictionary after this call, so every value needed later is copied into fields here.
		/// </summary>
		public				CharaInfoTableData( Dictionary<string,DataTypeValue> DicTableData )
		{
			if( DicTableData.ContainsKey( "name" ) ) { m_strName = DicTableData[ "name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData name none" ); }
			// A missing id leaves m_iId at 0. Because the manager keys records by iId, several
			// such rows share key 0 and only the last one is kept.
			if( DicTableData.ContainsKey( "id" ) ) { m_iId = int.Parse( DicTableData[ "id" ].m_Value ); }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData id none" ); }
			if( DicTableData.ContainsKey( "chara_name" ) ) { m_strCharaName = DicTableData[ "chara_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData chara_name none" ); }
			// The chara_furigana_name column fills the field named Ruby.
			if( DicTableData.ContainsKey( "chara_furigana_name" ) ) { m_strCharaNameRuby = DicTableData[ "chara_furigana_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData chara_furigana_name none" ); }

			if( DicTableData.ContainsKey( "chara_info" ) ) { m_strCharaInfo = DicTableData[ "chara_info" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData chara_info none" ); }
			// Read separately from chara_info; both texts are stored side by side and read through
			// their own properties.
			if( DicTableData.ContainsKey( "chara_info_dl" ) ) { m_strCharaInfoDL = DicTableData[ "chara_info_dl" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData chara_info_dl none" ); }

			if( DicTableData.ContainsKey( "cv_name" ) ) { m_strCvName = DicTableData[ "cv_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData cv_name none" ); }

			for(int i = 0; i < VOICE_MAX;i++)
			{
				// Shifts the zero-based loop index to the one-based column suffix. With i = 2, the
				// key is sample_voice_3.
				int iNum = i + 1;
				if( DicTableData.ContainsKey( "sample_voice_" + iNum.ToString() ) ) { m_strSampleVoice[i] = DicTableData[ "sample_voice_" + iNum.ToString() ].m_Value; }
				else { UnityEngine.Debug.LogWarning( "CharaInfoTableData sample_voice_" + iNum.ToString() + " none" ); }
			}

			if( DicTableData.ContainsKey( "chara_select_chara_file_name" ) ) { m_strCharaSelectCharaFileName = DicTableData[ "chara_select_chara_file_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData chara_select_chara_file_name none" ); }

			if( DicTableData.ContainsKey( "chara_select_file_name" ) ) { m_strCharaSelectFileName = DicTableData[ "chara_select_file_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData chara_select_file_name none" ); }

			if( DicTableData.ContainsKey( "save_data_chara_bg_file_name" ) ) { m_strSaveBgFileName = DicTableData[ "save_data_chara_bg_file_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData save_data_chara_bg_file_name none" ); }

			if( DicTableData.ContainsKey( "album_sd_file_name" ) ) { m_strSdCharaFileName = DicTableData[ "album_sd_file_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData album_sd_file_name none" ); }

			if( DicTableData.ContainsKey( "cv_comment_info" ) ) { m_strCvCommentInfo = DicTableData[ "cv_comment_info" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData cv_comment_info none" ); }

			if( DicTableData.ContainsKey( "cv_comment_file_name" ) ) { m_strCvCommentFileName = DicTableData[ "cv_comment_file_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData cv_comment_file_name none" ); }

			// A non-numeric cell here makes int.Parse throw a FormatException out of the
			// constructor, so the record is never built.
			if( DicTableData.ContainsKey( "album_balloon_text_pos" ) ) { m_iAlbumBalloonTextPos = int.Parse( DicTableData[ "album_balloon_text_pos" ].m_Value ); }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData album_balloon_text_pos none" ); }

			if( DicTableData.ContainsKey( "album_balloon_text" ) ) { m_strAlbumBalloonText = DicTableData[ "album_balloon_text" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData album_balloon_text none" ); }

			if( DicTableData.ContainsKey( "album_play_file_name" ) ) { m_strAlbumPlayFileName = DicTableData[ "album_play_file_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData album_play_file_name none" ); }

			if( DicTableData.ContainsKey( "album_playing_file_name" ) ) { m_strAlbumPlayingFileName = DicTableData[ "album_playing_file_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData album_playing_file_name none" ); }

			if( DicTableData.ContainsKey( "birthday" ) ) { m_strBirthday = DicTableData[ "birthday" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData birthday none" ); }

			// Dictionary lookups use the default case-sensitive comparison, so the header cell
			// must read Stature with a capital S.
			if( DicTableData.ContainsKey( "Stature" ) ) { m_strStature = DicTableData[ "Stature" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData Stature none" ); }


			if( DicTableData.ContainsKey( "chara_info_win_chara_bg_file_name" ) ) { m_strCharaInfoWinCharaBgFileName = DicTableData[ "chara_info_win_chara_bg_file_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData chara_info_win_chara_bg_file_name none" ); }
			if( DicTableData.ContainsKey( "chara_info_win_chara_file_name" ) ) { m_strCharaInfoWinCharaFileName = DicTableData[ "chara_info_win_chara_file_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData chara_info_win_chara_file_name none" ); }
			if( DicTableData.ContainsKey( "chara_info_win_face_up_file_name" ) ) { m_strCharaInfoWinFaceUpFileName = DicTableData[ "chara_info_win_face_up_file_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData chara_info_win_face_up_file_name none" ); }
			if( DicTableData.ContainsKey( "chara_info_win_catchphrase_file_name" ) ) { m_strCharaInfoWinCatchphraseFileName = DicTableData[ "chara_info_win_catchphrase_file_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData chara_info_win_catchphrase_file_name none" ); }

			if( DicTableData.ContainsKey( "adv_menu_friendly_win_chara_file_name" ) ) { m_strMenuFriendlyCharaFileName = DicTableData[ "adv_menu_friendly_win_chara_file_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData adv_menu_friendly_win_chara_file_name none" ); }

			if( DicTableData.ContainsKey( "voice_part_start_select_file_name" ) ) { m_strVoicePartStartSelectFileName = DicTableData[ "voice_part_start_select_file_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData voice_part_start_select_file_name none" ); }

			if( DicTableData.ContainsKey( "adv_voice_name_box_file_name" ) ) { m_strNameBox = DicTableData[ "adv_voice_name_box_file_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData adv_voice_name_box_file_name none" ); }

			for(int i = 0; i < VOICE_ICON_MAX;i++)
			{
				// Icon columns use the loop index directly as the suffix, unlike sample voices, so
				// the first key is adv_voice_voice_icon_file_name_0.
				if( DicTableData.ContainsKey( "adv_voice_voice_icon_file_name_" + i.ToString() ) ) { m_strVoiceIcon[i] = DicTableData[ "adv_voice_voice_icon_file_name_" + i.ToString() ].m_Value; }
				else { UnityEngine.Debug.LogWarning( "CharaInfoTableData adv_voice_voice_icon_file_name_" + i.ToString() + " none" ); }
			}
			for(int i = 0; i < StaticDataInfo.ENDING_NUM;i++)
			{
				// For each i, ending_i and ending_clear_i are checked independently, so either one
				// can be missing without affecting the other.
				if( DicTableData.ContainsKey( "ending_" + i.ToString() ) ) { m_strEndingName[i] = DicTableData[ "ending_" + i.ToString() ].m_Value; }
				else { UnityEngine.Debug.LogWarning( "CharaInfoTableData ending_" + i.ToString() + " none" ); }
				// Each successful read of ending_clear_i is also logged with its index and value
				// on every load.
				if( DicTableData.ContainsKey( "ending_clear_" + i.ToString() ) ) { m_strEndingClearName[i] = DicTableData[ "ending_clear_" + i.ToString() ].m_Value; UnityEngine.Debug.LogWarning("-----エンディングフラグ名:" + i + " = " + m_strEndingClearName[i] ); }
				else { UnityEngine.Debug.LogWarning( "CharaInfoTableData ending_clear_" + i.ToString() + " none" ); }
			}

			// The end and serial-code columns below are plain strings and are not parsed.
			if( DicTableData.ContainsKey( "end_balloon_text" ) ) { m_strEndBalloonText = DicTableData[ "end_balloon_text" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData end_balloon_text none" ); }

			if( DicTableData.ContainsKey( "end_info" ) ) { m_strEndInfo = DicTableData[ "end_info" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData end_info none" ); }

			if( DicTableData.ContainsKey( "serial_code_balloon_text" ) ) { m_strSerialCodeBalloonText = DicTableData[ "serial_code_balloon_text" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData serial_code_balloon_text none" ); }

			// The key is matched exactly as written, with two underscores before info, so the
			// table header must match it character for character.
			if( DicTableData.ContainsKey( "serial_code__info" ) ) { m_strSerialCodeInfo = DicTableData[ "serial_code__info" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData serial_code__info none" ); }

			// The only integer column after the ending loop. A non-numeric cell throws from
			// int.Parse, while an absent column leaves 0.
			if( DicTableData.ContainsKey( "intimacy_max_num" ) ) { m_iIntimacyMaxNum = int.Parse( DicTableData[ "intimacy_max_num" ].m_Value ); }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData intimacy_max_num none" ); }

			// Kept as a string, not parsed, whatever the cell contains.
			if( DicTableData.ContainsKey( "harlem_open" ) ) { m_strHarlemOpen = DicTableData[ "harlem_open" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "CharaInfoTableData harlem_open none" ); }


			// The same presence check as above, written without braces. The dl_image column fills
			// the download background image name.
			if ( DicTableData.ContainsKey( "dl_image" ) ) m_strDLBackGroundImageName = DicTableData[ "dl_image" ].m_Value;
			else UnityEngine.Debug.LogWarning( "CharaInfoTableData dl_image none" );
		}

		public string strName
		{
			get { return m_strName; }
		}

		/// <summary>
		/// Also the key under which CharaInfoTableDataManager stores and finds this record.
		/// </summary>
		public int iId
		{
			get { return m_iId; }
		}

		/// <summary>
		/// Compared by value in CharaInfoTableDataManager's name lookups, so its exact text decides
		/// which record a name resolves to.
		/// </summary>
		public string strCharaName
		{
			get { return m_strCharaName; }
		}

		public string strCharaNameRuby
		{
			get { return m_strCharaNameRuby; }
		}

		public string strCharaInfo
		{
			get { return m_strCharaInfo; }
		}
		public string strCharaInfoDL
		{
			get { return m_strCharaInfoDL; }
		}

		public string strCvName
		{
			get { return m_strCvName; }
		}

		/// <summary>
		/// Returns the stored array itself, so a caller that writes into it changes this record for
		/// every later reader. The same holds for strVoiceIcon, strEndingName and
		/// strEndingClearName.
		/// </summary>
		public string[] strSampleVoice
		{
			get { return m_strSampleVoice; }
		}

		public string strCharaSelectCharaFileName
		{
			get { return m_strCharaSelectCharaFileName; }
		}

		public string strCharaSelectFileName
		{
			get { return m_strCharaSelectFileName; }
		}

		public string strSaveBgFileName
		{
			get { return m_strSaveBgFileName; }
		}

		public string strSdCharaFileName
		{
			get { return m_strSdCharaFileName; }
		}

		public string strAlbumPlayFileName
		{
			get { return m_strAlbumPlayFileName; }
		}

		public string strAlbumPlayingFileName
		{
			get { return m_strAlbumPlayingFileName; }
		}

		public string strCvCommentFileName
		{
			get { return m_strCvCommentFileName; }
		}

		/// <summary>
		/// Holds whatever integer the album_balloon_text_pos cell contained, or 0 when the column
		/// is absent.
		/// </summary>
		public int iAlbumBalloonTextPos
		{
			get { return m_iAlbumBalloonTextPos; }
		}

		public string strAlbumBalloonText
		{
			get { return m_strAlbumBalloonText; }
		}

		public string strCvCommentInfo
		{
			get { return m_strCvCommentInfo; }
		}

		public string strBirthday
		{
			get { return m_strBirthday; }
		}

		public string strStature
		{
			get { return m_strStature; }
		}

		public string strCharaInfoWinCharaBgFileName
		{
			get { return m_strCharaInfoWinCharaBgFileName; }
		}

		public string strCharaInfoWinCharaFileName
		{
			get { return m_strCharaInfoWinCharaFileName; }
		}

		public string strCharaInfoWinFaceUpFileName
		{
			get { return m_strCharaInfoWinFaceUpFileName; }
		}

		public string strCharaInfoWinCatchphraseFileName
		{
			get { return m_strCharaInfoWinCatchphraseFileName; }
		}

		public string strMenuFriendlyCharaFileName
		{
			get { return m_strMenuFriendlyCharaFileName; }
		}

		public string strVoicePartStartSelectFileName
		{
			get { return m_strVoicePartStartSelectFileName; }
		}

		public string strNameBox
		{
			get { return m_strNameBox; }
		}

		/// <summary>
		/// Has VOICE_ICON_MAX slots, and slot i comes from adv_voice_voice_icon_file_name_i.
		/// </summary>
		public string[] strVoiceIcon
		{
			get { return m_strVoiceIcon; }
		}

		public string[] strEndingName
		{
			get { return m_strEndingName; }
		}
		/// <summary>
		/// Same length as strEndingName, and slot i comes from ending_clear_i.
		/// </summary>
		public string[] strEndingClearName
		{
			get { return m_strEndingClearName; }
		}

		public string strEndBalloonText
		{
			get { return m_strEndBalloonText; }
		}

		public string strEndInfo
		{
			get { return m_strEndInfo; }
		}

		public string strSerialCodeBalloonText
		{
			get { return m_strSerialCodeBalloonText; }
		}

		public string strSerialCodeInfo
		{
			get { return m_strSerialCodeInfo; }
		}

		public int iIntimacyMaxNum
		{
			get { return m_iIntimacyMaxNum; }
		}

		public string strHarlemOpen
		{
			get { return m_strHarlemOpen; }
		}

		/// <summary>
		/// Null when dl_image was absent from the row.
		/// </summary>
		public string strDLBackGroundImageName
		{
			get { return m_strDLBackGroundImageName; }
		}
	}
}
