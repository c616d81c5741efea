/*
 * Stores every item purchase row on one shared instance, created on first access and keyed by its
 * numeric id. SetData parses a raw row and stores it, and Data exposes the live dictionary.
 * GetData returns a row, or logs a warning and returns null.
 */
using System.Collections.Generic;

namespace TableData
{
    public class ItemBuyTableDataManager : TableDataBaseManager
    {
        // シングルトン化
        private static ItemBuyTableDataManager mInstance;
        private Dictionary<int, ItemBuyTableData> m_Data = new Dictionary<int, ItemBuyTableData>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private ItemBuyTableDataManager() { }

        /// <summary>
        /// データ一覧
        /// </summary>
        public Dictionary<int, ItemBuyTableData> Data
        {
            // Returns the dictionary itself, so callers can enumerate it, and any additions or
            // removals they make affect every user.
            get { return m_Data; }
        }

        /// <summary>
        /// インスタンス
        /// </summary>
        public static ItemBuyTableDataManager Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new ItemBuyTableDataManager();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// データ結合
        /// </summary>
        public override void SetData(Dictionary<string, DataTypeValue> DicTableData)
        {
            ItemBuyTableData TableData = new ItemBuyTableData(DicTableData);

            // A duplicate id overwrites instead of throwing, and missing ids all collapse onto 0.
            m_Data[TableData.iId] = TableData;
        }

        /// <summary>
        /// キーを使ってデータを取得する
        /// </summary>
        /// <param name="iKey">キー</param>
        /// <returns>取得データ</returns>
        public ItemBuyTableData GetData(int iKey)
        {
            // An unknown key returns null rather than throwing.
            if (m_Data.ContainsKey(iKey))
            {
                return m_Data[iKey];
            }
            else
            {
                UnityEngine.Debug.LogWarning("Get ItemBuyTableData" + iKey.ToString() + " chara_voice_actor none");
                return null;
            }
        }
    }
}
