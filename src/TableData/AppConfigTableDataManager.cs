/*
 * A singleton, created on first access, that stores one AppConfigTableData per row, keyed by the
 * row's name column. GetData returns null with a warning for an unknown name.
 */
using System.Collections.Generic;

namespace TableData
{
	public class AppConfigTableDataManager : TableDataBaseManager
	{
		private static AppConfigTableDataManager mInstance	= null;

		private Dictionary<string,AppConfigTableData>	m_Data		= new Dictionary<string, AppConfigTableData>();

		private	AppConfigTableDataManager() {}
		public static AppConfigTableDataManager Instance
		{
			get
			{
				if( mInstance == null )
				{
					mInstance = new AppConfigTableDataManager();
				}
				return mInstance;
			}
		}

		public override void SetData( Dictionary<string, DataTypeValue> DicTableData )
		{
			AppConfigTableData data = new AppConfigTableData( DicTableData );
			// A row without a name column leaves strName null, and using a null Dictionary key
			// throws ArgumentNullException.
			m_Data[ data.strName ] = data;
		}

		public AppConfigTableData GetData( string strKey )
		{
			if ( m_Data.ContainsKey( strKey ) ) {
				return m_Data[strKey];
			} else {
				UnityEngine.Debug.LogWarning( "Get AppConfigTableData " + strKey + " chara_voice_actor none" );
				return null;
			}
		}		
	}
}
