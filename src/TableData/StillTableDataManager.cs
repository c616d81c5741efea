/*
 * Stores still rows on one shared instance, created on first access and keyed by numeric id.
 * SetData parses and stores a row, and GetData looks one up by id, returning null on a miss. GetId
 * searches the rows by name to find an id.
 */
using System.Collections.Generic;

namespace TableData
{
	public class StillTableDataManager : TableDataBaseManager
	{
		// シングルトン化

		private static StillTableDataManager mInstance;


		private Dictionary<int, StillTableData> m_Data = new Dictionary<int, StillTableData>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		private StillTableDataManager()
		{
		}


		/// <summary>
		/// インスタンス
		/// </summary>
		public static StillTableDataManager Instance
		{
			get
			{
				if (mInstance == null)
				{
					mInstance = new StillTableDataManager();
				}
				return mInstance;
			}
		}

		/// <summary>
		/// データ結合
		/// </summary>
		public override void SetData(Dictionary<string, DataTypeValue> DicTableData)
		{
			StillTableData TableData = new StillTableData(DicTableData);

			// A duplicate id overwrites the earlier row, and a row with no id column lands on key
			// 0.
			m_Data[TableData.iId] = TableData;
		}

		/// <summary>
		/// キーを使ってデータを取得する
		/// </summary>
		/// <param name="iKey">キー</param>
		/// <returns>取得データ</returns>
		public StillTableData GetData(int iKey)
		{
			if (m_Data.ContainsKey(iKey))
			{
				return m_Data[iKey];
			}
			else
			{
				UnityEngine.Debug.LogWarning("Get StillTableData" + iKey.ToString() + " chara_voice_actor none");
				return null;
			}
		}
        /// <summary>
        /// nameを使ってIDを取得する
        /// </summary>
        /// <param name="strName">name</param>
        /// <returns>取得ID</returns>
		public int GetId(string strName){
			// -1 is returned when no row has this name; it can only be mistaken for a real id if
			// some row's id is -1.
			int result = -1;
			// A linear scan over every row. If several rows share the name, the one reached first
			// by Dictionary enumeration wins, and Dictionary does not specify that order.
			foreach(KeyValuePair<int, StillTableData> data in m_Data){
				if (data.Value.strName == strName) {
					result = data.Key;
					break;
				}
			}
			return result;
		}
	}
}
