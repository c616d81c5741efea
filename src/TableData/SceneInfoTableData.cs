/*
 * Holds one named message from a row: the name column and the msg column, each logged with a
 * warning and left null when missing.
 */
using System.Collections.Generic;

namespace TableData
{
    public class SceneInfoTableData
    {
        private string m_strName;
        private string m_strMsg;


        public SceneInfoTableData(Dictionary<string, DataTypeValue> DicTableData)
        {
            if (DicTableData.ContainsKey("name"))
            {
                m_strName = DicTableData["name"].m_Value;
            }
            else
            {
                UnityEngine.Debug.LogWarning("SceneInfoTableData name none");
            }
            if (DicTableData.ContainsKey("msg"))
            {
                // Stored unchanged as text; no formatting or trimming happens here.
                m_strMsg = DicTableData["msg"].m_Value;
            }
            else
            {
                UnityEngine.Debug.LogWarning("SceneInfoTableData msg none");
            }
        }

        /// <summary>
        /// name
        /// </summary>
        public string strName
        {
            get { return m_strName; }
        }

        /// <summary>
        /// msg
        /// </summary>
        public string strMsg
        {
            get { return m_strMsg; }
        }
    }
}
