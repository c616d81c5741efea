/*
 * Builds one character intimacy row from a map of column names to cells: a name and an id, then,
 * for each index from 0 up to StaticDataInfo.CHARA_MAX_NUM, an intimacy number, a serif line and
 * an image name read from suffixed columns such as num_0, serif_0 and intimacy_chara_0. A missing
 * column logs a warning and leaves its slot at the default. The finished object is read through
 * getter-only properties.
 */
using System.Collections.Generic;

namespace TableData
{
    public class CharaIntimacyInfoTableData
    {
        private string  m_strName;
        private int		m_iId;
        /// <summary>
        /// The three arrays are parallel: index i of each holds the values from the columns ending
        /// in _i.
        /// </summary>
        private int[]	m_iIntimacyNum;
        private string[] m_strSerif;
        private string[] m_strImage;


        public CharaIntimacyInfoTableData(Dictionary<string, DataTypeValue> DicTableData)
        {
            // The arrays are sized before any parsing so that every index below CHARA_MAX_NUM
            // exists even when its columns are absent; missing int slots stay 0 and missing string
            // slots stay null.
            m_iIntimacyNum = new int[StaticDataInfo.CHARA_MAX_NUM];
            m_strSerif = new string[StaticDataInfo.CHARA_MAX_NUM];
            m_strImage = new string[StaticDataInfo.CHARA_MAX_NUM];

            if (DicTableData.ContainsKey("name"))
            {
                m_strName = DicTableData["name"].m_Value;
            }
            else
            {
                UnityEngine.Debug.LogWarning("CharaIntimacyInfoTableData name none");
            }
            if (DicTableData.ContainsKey("id"))
            {
                // int.Parse throws FormatException on a non-numeric cell and OverflowException on
                // an out-of-range one, and either aborts construction of the whole row; a missing
                // id column leaves 0.
                m_iId = int.Parse(DicTableData["id"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("CharaIntimacyInfoTableData id none");
            }
            for (int i = 0; i < StaticDataInfo.CHARA_MAX_NUM; ++i)
            {
                // Keys are built by appending the index, so with i = 2 the loop looks up num_2,
                // serif_2 and intimacy_chara_2. Each key is checked on its own, so one missing
                // column does not skip the other two.
                if (DicTableData.ContainsKey("num_" + i.ToString()))
                {
                    m_iIntimacyNum[i] = int.Parse(DicTableData["num_" + i.ToString()].m_Value);
                }
                else
                {
                    UnityEngine.Debug.LogWarning("CharaIntimacyInfoTableData num_" + i.ToString() + " none");
                }
                if (DicTableData.ContainsKey("serif_" + i.ToString()))
                {
                    m_strSerif[i] = DicTableData["serif_" + i.ToString()].m_Value;
                }
                else
                {
                    UnityEngine.Debug.LogWarning("CharaIntimacyInfoTableData serif_" + i.ToString() + " none");
                }
                if (DicTableData.ContainsKey("intimacy_chara_" + i.ToString()))
                {
                    m_strImage[i] = DicTableData["intimacy_chara_" + i.ToString()].m_Value;
                }
                else
                {
                    UnityEngine.Debug.LogWarning("CharaIntimacyInfoTableData intimacy_chara_" + i.ToString() + " none");
                }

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
        /// id
        /// </summary>
        public int iId
        {
            get { return m_iId; }
        }

        /// <summary>
        /// 好感度数値
        /// </summary>
        public int[] iIntimacyNum
        {
            // Returns the stored array itself, so writing an element changes this row for every
            // holder of it.
            get { return m_iIntimacyNum; }
        }

        /// <summary>
        /// 会話
        /// </summary>
        public string[] strSerif
        {
            get { return m_strSerif; }
        }

        /// <summary>
        /// キャラチップ
        /// </summary>
        public string[] strImage
        {
            get { return m_strImage; }
        }

    }
}
