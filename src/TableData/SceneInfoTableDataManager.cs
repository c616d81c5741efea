/*
 * Keeps scene info rows on one shared instance, created on first access and keyed by name string.
 * SetData parses a row and stores it under strName, with later rows of the same name replacing
 * earlier ones. GetData returns a row, or warns and returns null.
 */
using System.Collections.Generic;

namespace TableData
{
    public class SceneInfoTableDataManager : TableDataBaseManager
    {
        // シングルトン化
        private static SceneInfoTableDataManager mInstance;
        private Dictionary<string, SceneInfoTableData> m_Data = new Dictionary<string, SceneInfoTableData>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private SceneInfoTableDataManager() { }

        /// <summary>
        /// インスタンス
        /// </summary>
        public static SceneInfoTableDataManager Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new SceneInfoTableDataManager();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// データ結合
        /// </summary>
        public override void SetData(Dictionary<string, DataTypeValue> DicTableData)
        {
            SceneInfoTableData TableData = new SceneInfoTableData(DicTableData);

            // Requires a name: strName is null when the column is missing, and a null Dictionary
            // key throws ArgumentNullException.
            m_Data[TableData.strName] = TableData;
        }

        /// <summary>
        /// キーを使ってデータを取得する
        /// </summary>
        /// <param name="strKey">キー</param>
        /// <returns>取得データ</returns>
        public SceneInfoTableData GetData(string strKey)
        {
            if (m_Data.ContainsKey(strKey))
            {
                return m_Data[strKey];
            }
            else
            {
                // Calling ToString on a string returns the same text. strKey cannot be null at
                // this point, because ContainsKey above would already have thrown.
                UnityEngine.Debug.LogWarning("Get SceneInfoTableData" + strKey.ToString() + " chara_voice_actor none");
                return null;
            }
        }
    }
}
