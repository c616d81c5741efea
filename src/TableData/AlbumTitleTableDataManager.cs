/*
 * A singleton, created on first access, that collects album-title records row by row through
 * SetData, keyed by iId. After the last row, End builds NormalDic as the subset whose
 * iScenarioFlag is 0. Both dictionaries hold the same record objects and are handed out live.
 */
using System.Collections.Generic;

namespace TableData
{
	public class AlbumTitleTableDataManager : TableDataBaseManager
	{
		private static AlbumTitleTableDataManager mInstance	= null;

		private Dictionary<int,AlbumTitleTableData>	m_Data		= new Dictionary<int, AlbumTitleTableData>();
		private Dictionary<int,AlbumTitleTableData> m_NormalDic	= new Dictionary<int, AlbumTitleTableData>();
		
		private	AlbumTitleTableDataManager() {}

		public Dictionary<int,AlbumTitleTableData> Data
		{
			get { return m_Data; }
		}

		public Dictionary<int,AlbumTitleTableData> NormalDic
		{
			get { return m_NormalDic; }
		}

		public static AlbumTitleTableDataManager Instance
		{
			get
			{
				if( mInstance == null )
				{
					mInstance = new AlbumTitleTableDataManager();
				}
				return mInstance;
			}
		}

		public override void SetData( Dictionary<string, DataTypeValue> DicTableData )
		{
			AlbumTitleTableData data = new AlbumTitleTableData( DicTableData );
			// A later row with the same id replaces the earlier one rather than throwing.
			m_Data[ data.iId ] = data;
		}

		public override void End()
		{
			// Cleared first so that calling End again rebuilds the subset instead of failing on
			// duplicate keys in Add.
			m_NormalDic.Clear();

			foreach( KeyValuePair<int,AlbumTitleTableData> kvp in m_Data )
			{
				if ( kvp.Value.iScenarioFlag == 0 )
				{
					m_NormalDic.Add( kvp.Key, kvp.Value );
				}
			}
		}

		public AlbumTitleTableData GetData( int iKey )
		{
			if ( m_Data.ContainsKey(iKey) ) {
				return m_Data[iKey];
			} else {
				UnityEngine.Debug.LogWarning( "Get AlbumTitleTableData" + iKey.ToString() + " chara_voice_actor none" );
				return null;
			}
		}	
	}
}
