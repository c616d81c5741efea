/*
 * Holds every row in one shared instance, created on first access and keyed by id. SetData builds
 * and stores a HarlemTableData, and GetData returns it or logs a warning and returns null. No
 * property exposes the dictionary, so GetData is the only way to read it.
 */
using System.Collections.Generic;

namespace TableData
{
    public class HarlemTableDataManager : TableDataBaseManager
    {
        // シングルトン化
        private static HarlemTableDataManager mInstance;
        private Dictionary<int, HarlemTableData> m_Data = new Dictionary<int, HarlemTableData>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private HarlemTableDataManager() { }

        /// <summary>
        /// インスタンス
        /// </summary>
        public static HarlemTableDataManager Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new HarlemTableDataManager();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// データ結合
        /// </summary>
        public override void SetData(Dictionary<string, DataTypeValue> DicTableData)
        {
            HarlemTableData TableData = new HarlemTableData(DicTableData);

            // A duplicate id overwrites the earlier row, and rows with no id column all share key
            // 0.
            m_Data[TableData.iId] = TableData;
        }

        /// <summary>
        /// キーを使ってデータを取得する
        /// </summary>
        /// <param name="iKey">キー</param>
        /// <returns>取得データ</returns>
        public HarlemTableData GetData(int iKey)
        {
            // An unknown id produces null, which callers must check.
            if (m_Data.ContainsKey(iKey))
            {
                return m_Data[iKey];
            }
            else
            {
                UnityEngine.Debug.LogWarning("Get HarlemTableData" + iKey.ToString() + " chara_voice_actor none");
                return null;
            }
        }
    }
}
