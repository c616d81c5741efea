/*
 * Loads every registered CSV table once, as a Unity coroutine, and feeds its rows to the matching
 * table manager. For each table, the first line gives the column types, the second gives the
 * column names, and each later line becomes a row dictionary passed to SetData, followed by one
 * End call. The lists and the row dictionary are shared fields cleared after each table, so tables
 * are parsed one at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace TableData
{
	public class TebleManager : SingletonMonoBehaviour <TebleManager>
	{
		private TableList[] m_TableList = new TableList[]
		{
			new TableList( CharaInfoTableDataManager.Instance, "chara_info_manager_csv" ),
			new TableList( AppConfigTableDataManager.Instance, "app_config_data_manager_csv" ),
			new TableList( SystemMsgTableDataManager.Instance, "system_msg_manager_csv" ),
			new TableList( ItemBuyTableDataManager.Instance, "item_buy_manager_csv" ),
			new TableList( HarlemTableDataManager.Instance, "harlem_manager_csv" ),
			new TableList( DialogTableDataManager.Instance, "dialog_manager_csv" ),
			new TableList( CharaIntimacyInfoTableDataManager.Instance, "chara_intimacy_info_manager_csv" ),
			new TableList( VoiceStartSelectSerifTableDataManager.Instance, "voice_start_select_serif_manager_csv" ),
			new TableList( AlbumTitleTableDataManager.Instance, "album_title_manager_csv" ),
			new TableList( VoiceDramaTableDataManager.Instance, "voice_drama_manager_csv" ),
			new TableList( EventPopTableDataManager.Instance, "event_pop_manager_csv" ),
		};

		private bool						m_bLoading				= false;

		private Dictionary<string,DataTypeValue>	m_dictionaryData	= new Dictionary<string,DataTypeValue>();
		private List<string>						m_listName			= new List<string>();
		private List<string>						m_listValType		= new List<string>();
		
		public bool     bLoading
		{
			get { return m_bLoading; }
		}

		public IEnumerator LoadTable()
		{
			// m_bLoading becomes true only after every table is read, so later calls return
			// without reloading.
			if ( !m_bLoading )
			{
				foreach( TableList tList in m_TableList )
				{
					TextAsset[] tData = new TextAsset[1];
					yield return StartCoroutine( AssetBundleManager.Load<TextAsset>( tList.strCsv, tData, true, false ) );
					
					string strData = tData[0].text;

					SetDataTypeInfo( m_listValType, ref strData );
					SetDataTypeInfo( m_listName, ref strData );
					SetDataTypeValueDictionary( strData, tList );

					m_listName.Clear();
					m_listValType.Clear();
					m_dictionaryData.Clear();
				}
				
				m_bLoading = true;
				
				yield break;
			}
		}
		
		private void SetDataTypeInfo( List<string> list, ref string str )
		{
			string strWord		= ",";
			int n0				= str.IndexOf( "\n" );
			// Drops the character before the line break, which for CRLF text is the carriage
			// return. The line must end with a comma, because each cell is cut at the next comma:
			// "int,string," yields int and string.
			string strData		= str.Substring( 0, n0-1 );
		
			str	= str.Substring( n0+strWord.Length );
		
			while( !string.IsNullOrEmpty( strData ) )
			{
				n0				= strData.IndexOf( strWord );
				string strName	= strData.Substring( 0, n0 );
			
				list.Add( strName );
			
				strData			= strData.Substring( n0+strWord.Length );
			}
		}

		private void SetDataTypeValueDictionary( string strBase, TableList tList )
		{
			string strWord			= ",";
			int nNameCount			= m_listName.Count;

			while( !string.IsNullOrEmpty( strBase ) )
			{
				int n0		= 0;
				int nStart	= 0;
				for( int j=0; j<m_listName.Count; j++ )
				{
					n0		= strBase.IndexOf( strWord, nStart );
					nStart	= n0+strWord.Length;
				}
				// n0 ends at the comma after the last column. Adding 1 makes strData include that
				// comma, and n0+2 below skips the CRLF that follows.
				n0			+= strWord.Length;

				string strData	= strBase.Substring( 0, n0 );
				strBase			= strBase.Substring( Math.Min( n0+2, strBase.Length ) );
				
				// Skips rows made only of commas. With three columns, ",,," has length 3 and is
				// dropped, while "1,a,b," has length 6 and is parsed.
				if( n0 > m_listName.Count )
				{
					bool bEmptyInt = false;

					for( int i=0; i<nNameCount; i++ )
					{
						n0			= strData.IndexOf( strWord );
						string str	= strData.Substring( 0, n0 );

						DataTypeValue value = new DataTypeValue();
						value.m_strType = m_listValType[i];

						if( value.m_strType == "int" && string.IsNullOrEmpty( str ) )
						{
							bEmptyInt = true;
						}
					
						value.m_Value				= str;
						m_dictionaryData[ m_listName[i] ]	= value;
					
						strData			= strData.Substring( n0+strWord.Length );

					}

					// Rows with an empty int cell are dropped so that the record constructors
					// never call int.Parse on an empty string.
					if( !bEmptyInt )
					{
						tList.tableManager.SetData( m_dictionaryData );
					}

					// The same dictionary is reused for the next row, so SetData must copy what it
					// keeps.
					m_dictionaryData.Clear();

				}

			}
			
			tList.tableManager.End();


		}
	}
}
