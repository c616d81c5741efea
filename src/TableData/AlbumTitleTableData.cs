/*
 * Turns one parsed table row, a map from column header to cell value, into a read-only album-title
 * record. The constructor copies each expected column into a field and parses the numeric ones
 * with int.Parse. An absent column only logs a warning and leaves its field at the default.
 * Per-character columns are numbered title_0, scenario_id_0 and so on up to
 * StaticDataInfo.CHARA_MAX_NUM minus one, and each fills the array slot with the same index.
 */
using System.Collections.Generic;

namespace TableData
{
	public class AlbumTitleTableData
	{
		private string		m_strName;					// 名前
		private int			m_iId;						// Id
		/// <summary>
		/// Stays 0 when the scenario_flag column is absent, which makes the manager's End put the
		/// record into NormalDic as a normal entry.
		/// </summary>
		private int			m_iScenarioFlag			= 0;
		private string		m_strNotOpenTitle;
		private string		m_strOpenIconSpriteName;	// CG
		private string[]	m_strTitle;
		private int[]		m_iScenarioId;
		
		public				AlbumTitleTableData( Dictionary<string,DataTypeValue> DicTableData )
		{
			if( DicTableData.ContainsKey( "name" ) ) { m_strName = DicTableData[ "name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "AlbumTitleTableData name none" ); }

			if( DicTableData.ContainsKey( "id" ) ) { m_iId = int.Parse( DicTableData[ "id" ].m_Value ); }
			else { UnityEngine.Debug.LogWarning( "AlbumTitleTableData id none" ); }

			if( DicTableData.ContainsKey( "scenario_flag" ) ) { m_iScenarioFlag = int.Parse( DicTableData[ "scenario_flag" ].m_Value ); }
			else { UnityEngine.Debug.LogWarning( "AlbumTitleTableData scenario_flag none" ); }

			if( DicTableData.ContainsKey( "not_open_title" ) ) { m_strNotOpenTitle = DicTableData[ "not_open_title" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "AlbumTitleTableData not_open_title none" ); }

			if( DicTableData.ContainsKey( "open_icon_sprite_name" ) ) { m_strOpenIconSpriteName = DicTableData[ "open_icon_sprite_name" ].m_Value; }
			else { UnityEngine.Debug.LogWarning( "AlbumTitleTableData open_icon_sprite_name none" ); }

			// Both arrays always have CHARA_MAX_NUM slots. A missing title_i column leaves slot i
			// null, and a missing scenario_id_i column leaves slot i at 0.
			m_strTitle = new string[StaticDataInfo.CHARA_MAX_NUM];
			for ( int i=0;i<StaticDataInfo.CHARA_MAX_NUM;i++ ) {
				if( DicTableData.ContainsKey( "title_" + i.ToString() ) ) { m_strTitle[i] = DicTableData[ "title_" + i.ToString() ].m_Value; }
				else { UnityEngine.Debug.LogWarning( "AlbumTitleTableData title_" + i.ToString() + " none" ); }
			}

			m_iScenarioId = new int[StaticDataInfo.CHARA_MAX_NUM];
			for ( int i=0;i<StaticDataInfo.CHARA_MAX_NUM;i++ ) {
				if( DicTableData.ContainsKey( "scenario_id_" + i.ToString() ) ) { m_iScenarioId[i] = int.Parse( DicTableData[ "scenario_id_" + i.ToString() ].m_Value ); }
				else { UnityEngine.Debug.LogWarning( "AlbumTitleTableData scenario_id_" + i.ToString() + " none" ); }
			}
		}

		public string strName
		{
			get { return m_strName; }
		}
        
		public int iId
		{
			get { return m_iId; }
		}

		public int iScenarioFlag
		{
			get { return m_iScenarioFlag; }
		}

		public string strNotOpenTitle
		{
			get { return m_strNotOpenTitle; }
		}

		public string strOpenIconSpriteName
		{
			get { return m_strOpenIconSpriteName; }
		}

		public string[] strTitle
		{
			get { return m_strTitle; }
		}

		public int[] iScenarioId
		{
			get { return m_iScenarioId; }
		}
	}
}
