/*
 * A singleton, created on first access, that stores character records by iId as rows arrive
 * through SetData. It offers lookup by id, lookup by character name returning the record, and
 * lookup by character name returning the id. The name lookups walk every record and compare its
 * strCharaName.
 */
using System.Collections.Generic;

namespace TableData
{
	public class CharaInfoTableDataManager : TableDataBaseManager
	{
		private static CharaInfoTableDataManager mInstance	= null;
		
		private Dictionary<int, CharaInfoTableData> m_Data		= new Dictionary<int, CharaInfoTableData>();

		private	CharaInfoTableDataManager() {}

		public static CharaInfoTableDataManager Instance
		{
			get
			{
				if( mInstance == null )
				{
					mInstance = new CharaInfoTableDataManager();
				}
				return mInstance;
			}
		}
		
		public override void SetData( Dictionary<string, DataTypeValue> DicTableData )
		{
			CharaInfoTableData data = new CharaInfoTableData( DicTableData );
			// A later row with the same id replaces the earlier one.
			m_Data[ data.iId ] = data;
		}

		public CharaInfoTableData GetData( int iKey )
		{
			if ( m_Data.ContainsKey(iKey) ) {
				return m_Data[iKey];
			} else {
				UnityEngine.Debug.LogWarning( "Get CharaInfoTableData" + iKey.ToString() + " chara_voice_actor none" );
				return null;
			}
		}

		/// <summary>
		/// 名前からキャラ情報を取得
		/// </summary>
		/// <returns>キャラ情報</returns>
		/// <param name="strKey">キャラ名</param>
		public CharaInfoTableData GetData( string strKey )
		{
			foreach( KeyValuePair<int, CharaInfoTableData> kvp in m_Data )
			{
				if( kvp.Value.strCharaName == strKey )
				{
					return kvp.Value;
				}
			}

			// Null when nothing matches. A null strKey matches any record whose chara_name column
			// was absent.
			return null;
		}

		/// <summary>
		/// キャラIDを取得
		/// </summary>
		/// <returns>キャラID</returns>
		/// <param name="strName">キャラ名</param>
		public int GetId( string strName )
		{
			foreach( KeyValuePair<int, CharaInfoTableData> kvp in m_Data )
			{
				// Needs an exact match on the character name.
				if( kvp.Value.strCharaName == strName )
				{
					return kvp.Value.iId;
				}
			}
			
			// -1 is the no-match result, distinct from the 0 a record gets when its id column is
			// missing.
			return -1;
		}
	}
}
