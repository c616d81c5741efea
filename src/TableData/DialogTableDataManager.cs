/*
 * Keeps all dialog layout rows in a single instance that is created on first access and keyed by
 * each row's name string. SetData builds a DialogTableData from a raw row and stores it under
 * strName. GetData returns the row for a name, or logs a warning and returns null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TableData
{
    public class DialogTableDataManager : TableDataBaseManager
    {
        // シングルトン化
        private static DialogTableDataManager mInstance;
        /// <summary>
        /// Keyed by strName using the default string comparer, which is ordinal and case-sensitive,
        /// so OK and ok are different keys.
        /// </summary>
        private Dictionary<string, DialogTableData> m_Data = new Dictionary<string, DialogTableData>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private DialogTableDataManager() { }

        /// <summary>
        /// データ一覧
        /// </summary>
        public Dictionary<string, DialogTableData> Data
        {
            get { return m_Data; }
        }

        /// <summary>
        /// インスタンス
        /// </summary>
        public static DialogTableDataManager Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new DialogTableDataManager();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// データ結合
        /// </summary>
        public override void SetData(Dictionary<string, DataTypeValue> DicTableData)
        {
            DialogTableData TableData = new DialogTableData(DicTableData);

            // A later row with the same name replaces the earlier one. A row with no name leaves
            // strName null, and a null key makes this assignment throw ArgumentNullException.
            m_Data[TableData.strName] = TableData;
        }

        /// <summary>
        /// キーを使ってデータを取得する
        /// </summary>
        /// <param name="strKey">キー</param>
        /// <returns>取得データ</returns>
        public DialogTableData GetData(string strKey)
        {
            // strKey must not be null, because Dictionary.ContainsKey throws ArgumentNullException
            // for a null key.
            if (m_Data.ContainsKey(strKey))
            {
                return m_Data[strKey];
            }
            else
            {
                UnityEngine.Debug.LogWarning("Get DialogTableData" + strKey + " chara_voice_actor none");
                return null;
            }
        }
    }
}
