/*
 * Holds one row of the app configuration table: several name strings, default volumes for music,
 * sound effects and voice, a text-speed value, mail-related strings and two integer switches. The
 * constructor reads each column by its header text and parses the numeric ones with int.Parse. An
 * absent column logs a warning and leaves its field null or 0. The values are fixed after
 * construction and exposed through getter-only properties, and the manager keys each row by its
 * name column.
 */
using System.Collections.Generic;

namespace TableData
{
	public class AppConfigTableData
	{
		private string		m_strName;						// 名前
		private string		m_strSurName;					// 名前
		private string		m_strFirstName;					// 名前
		private string		m_strPetName;					// 名前
		/// <summary>
		/// Numeric settings start at 0 so that a missing column yields 0. A present but non-numeric
		/// cell makes int.Parse throw a FormatException out of the constructor.
		/// </summary>
		private int			m_iBgmVol					= 0;
		private int			m_iSeVol					= 0;
		private int			m_iVoiceVol					= 0;
		private int			m_iTextSpeed				= 0;
		/// <summary>
		/// Read from the mailing_address column and kept as the raw cell text.
		/// </summary>
		private string		m_strMailingAddress;
		private string		m_strEmailTitle;
		private string		m_strEmailText;
		private int			m_iSerialCodeEnableVersion	= 0;
		/// <summary>
		/// Stored as a plain int, so any integer the cell holds is kept, not only 0 or 1.
		/// </summary>
		private int			m_iHaremEnable				= 0;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public				AppConfigTableData( Dictionary<string,DataTypeValue> DicTableData )
		{
			// Cells arrive as strings in DataTypeValue.m_Value. String columns are stored as they
			// are, so an empty cell becomes an empty string rather than null.
			if( DicTableData.ContainsKey( "name" ) )			{ m_strName			= DicTableData[ "name" ].m_Value; }
			else 			{ UnityEngine.Debug.LogWarning( "AppConfigTableData name none" ); }
			if( DicTableData.ContainsKey( "sur_name" ) ) 	{ m_strSurName 		= DicTableData[ "sur_name" ].m_Value; }
			else 			{ UnityEngine.Debug.LogWarning( "AppConfigTableData sur_name none" ); }
			if( DicTableData.ContainsKey( "first_name" ) ) 	{ m_strFirstName	= DicTableData[ "first_name" ].m_Value; }
			else 			{ UnityEngine.Debug.LogWarning( "AppConfigTableData first_name none" ); }
			if( DicTableData.ContainsKey( "pet_name" ) )	{ m_strPetName	= DicTableData[ "pet_name" ].m_Value; }
			else 			{ UnityEngine.Debug.LogWarning( "AppConfigTableData pet_name none" ); }
			if( DicTableData.ContainsKey( "bgm_vol" ) )	{ m_iBgmVol			= int.Parse( DicTableData[ "bgm_vol" ].m_Value ); }
			else 			{ UnityEngine.Debug.LogWarning( "AppConfigTableData bgm_vol none" ); }
			if( DicTableData.ContainsKey( "se_vol" ) )	{ m_iSeVol			= int.Parse( DicTableData[ "se_vol" ].m_Value ); }
			else 			{ UnityEngine.Debug.LogWarning( "AppConfigTableData se_vol none" ); }
			if( DicTableData.ContainsKey( "voice_vol" ) )	{ m_iVoiceVol		= int.Parse( DicTableData[ "voice_vol" ].m_Value ); }
			else 			{ UnityEngine.Debug.LogWarning( "AppConfigTableData voice_vol none" ); }
			if( DicTableData.ContainsKey( "text_speed" ) )	{ m_iTextSpeed		= int.Parse( DicTableData[ "text_speed" ].m_Value ); }
			else 			{ UnityEngine.Debug.LogWarning( "AppConfigTableData text_speed none" ); }
			if( DicTableData.ContainsKey( "mailing_address" ) )	{ m_strMailingAddress		= DicTableData[ "mailing_address" ].m_Value; }
			else 			{ UnityEngine.Debug.LogWarning( "AppConfigTableData mailing_address none" ); }
			if( DicTableData.ContainsKey( "email_title" ) )	{ m_strEmailTitle	= DicTableData[ "email_title" ].m_Value; }
			else 			{ UnityEngine.Debug.LogWarning( "AppConfigTableData email_title none" ); }
			if( DicTableData.ContainsKey( "email_text" ) )	{ m_strEmailText	= DicTableData[ "email_text" ].m_Value; }
			else 			{ UnityEngine.Debug.LogWarning( "AppConfigTableData email_text none" ); }
			// Unlike the other columns, these two also log their parsed value when they are
			// present, so they appear in the log every time the table loads.
			if( DicTableData.ContainsKey( "serial_code_enable_version" ) )	{ m_iSerialCodeEnableVersion	= int.Parse( DicTableData[ "serial_code_enable_version" ].m_Value ); UnityEngine.Debug.LogWarning("-----シリアルコード解放バージョン:" + m_iSerialCodeEnableVersion); }
			else 			{ UnityEngine.Debug.LogWarning( "AppConfigTableData serial_code_enable_version" ); }
			if( DicTableData.ContainsKey( "harem_enable" ) )	{ m_iHaremEnable	= int.Parse( DicTableData[ "harem_enable" ].m_Value ); UnityEngine.Debug.LogWarning("-----ハーレム解放フラグ:" + m_iHaremEnable); }
			else 			{ UnityEngine.Debug.LogWarning( "AppConfigTableData harem_enable" ); }
		}

		public string strName
		{
			get { return m_strName; }
		}

		public string strSurName
		{
			get { return m_strSurName; }
		}

		public string strFirstName
		{
			get { return m_strFirstName; }
		}

		public string strPetName
		{
			get { return m_strPetName; }
		}

		public int iBgmVol
		{
			get { return m_iBgmVol; }
		}

		public int iSeVol
		{
			get { return m_iSeVol; }
		}

		public int iVoiceVol
		{
			get { return m_iVoiceVol; }
		}

		public int iTextSpeed
		{
			get { return m_iTextSpeed; }
		}

		public string strMailingAddress
		{
			get { return m_strMailingAddress; }
		}

		public string strEmailTitle
		{
			get { return m_strEmailTitle; }
		}

		public string strEmailText
		{
			get { return m_strEmailText; }
		}

		/// <summary>
		/// Returns 0 when the serial_code_enable_version column was absent.
		/// </summary>
		public int iSerialCodeEnableVersion
		{
			get { return m_iSerialCodeEnableVersion; }
		}

		public int iHaremEnable
		{
			get { return m_iHaremEnable; }
		}
	}
}
