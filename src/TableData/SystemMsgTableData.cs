/*
 * Holds one system message row: the name column and the text from the message column, each left
 * null with a warning when missing.
 */
using System.Collections.Generic;

namespace TableData
{
    public class SystemMsgTableData
    {
        private string m_strName;
        private string m_strMsg;


        public SystemMsgTableData(Dictionary<string, DataTypeValue> DicTableData)
        {
            if (DicTableData.ContainsKey("name"))
            {
                m_strName = DicTableData["name"].m_Value;
            }
            else
            {
                UnityEngine.Debug.LogWarning("SystemMsgTableData name none");
            }
            if (DicTableData.ContainsKey("message"))
            {
                // The text comes from the column named message, while the warning in the else
                // branch says msg, so search the logs for that wording.
                m_strMsg = DicTableData["message"].m_Value;
            }
            else
            {
                UnityEngine.Debug.LogWarning("SystemMsgTableData msg none");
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
