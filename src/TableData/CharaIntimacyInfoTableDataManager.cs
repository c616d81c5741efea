/*
 * Holds every character intimacy row in one shared instance that is created on first access and
 * keyed by the row's parsed id. SetData turns one raw row into a CharaIntimacyInfoTableData and
 * stores it. GetData looks a row up, and when the id is unknown it logs a warning and returns
 * null.
 */
using System.Collections.Generic;

namespace TableData
{
    public class CharaIntimacyInfoTableDataManager : TableDataBaseManager
    {
        // シングルトン化
        private static CharaIntimacyInfoTableDataManager mInstance;
        /// <summary>
        /// Keyed by iId, so each id maps to at most one row; a later row with the same id replaces
        /// the earlier one.
        /// </summary>
        private Dictionary<int, CharaIntimacyInfoTableData> m_Data = new Dictionary<int, CharaIntimacyInfoTableData>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private CharaIntimacyInfoTableDataManager() { }

        /// <summary>
        /// データ一覧
        /// </summary>
        public Dictionary<int, CharaIntimacyInfoTableData> Data
        {
            get { return m_Data; }
        }

        /// <summary>
        /// インスタンス
        /// </summary>
        public static CharaIntimacyInfoTableDataManager Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new CharaIntimacyInfoTableDataManager();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// データ結合
        /// </summary>
        public override void SetData(Dictionary<string, DataTypeValue> DicTableData)
        {
            CharaIntimacyInfoTableData TableData = new CharaIntimacyInfoTableData(DicTableData);

            // Uses indexer assignment rather than Add, so a duplicate id overwrites instead of
            // throwing; rows that lack an id column all land on key 0.
            m_Data[TableData.iId] = TableData;
        }

        /// <summary>
        /// キーを使ってデータを取得する
        /// </summary>
        /// <param name="iKey">キー</param>
        /// <returns>取得データ</returns>
        public CharaIntimacyInfoTableData GetData(int iKey)
        {
            // Callers must null-check the result, because an unknown key yields null after the
            // warning rather than an exception.
            if (m_Data.ContainsKey(iKey))
            {
                return m_Data[iKey];
            }
            else
            {
                UnityEngine.Debug.LogWarning("Get CharaIntimacyInfoTableData" + iKey.ToString() + " chara_voice_actor none");
                return null;
            }
        }
    }
}
