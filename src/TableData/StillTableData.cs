/*
 * Parses one still illustration row: a name, an id, and, for each index below
 * StaticDataInfo.CHARA_MAX_NUM, a thumbnail name, a still name and an asset bundle name taken from
 * columns suffixed with that index. A missing column logs a warning and leaves null in its slot. A
 * non-numeric id makes int.Parse throw.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TableData
{
    public class StillTableData
    {
        private string m_strName;
        private int m_iId;
        /// <summary>
        /// The three arrays are parallel: index i of each comes from the columns ending in _i.
        /// </summary>
        private string[] m_strThumbnailName;
        private string[] m_strStillAssetbundleName;
        private string[] m_strStillName;


        public StillTableData(Dictionary<string, DataTypeValue> DicTableData)
        {
            // Allocated before the loop so that each slot exists even when its columns are
            // missing.
            m_strThumbnailName = new string[StaticDataInfo.CHARA_MAX_NUM];
            m_strStillName = new string[StaticDataInfo.CHARA_MAX_NUM];
            m_strStillAssetbundleName = new string[StaticDataInfo.CHARA_MAX_NUM];

            if (DicTableData.ContainsKey("name"))
            {
                m_strName = DicTableData["name"].m_Value;
            }
            else
            {
                Debug.LogWarning("StillTableData name none");
            }
            if (DicTableData.ContainsKey("id"))
            {
                m_iId = int.Parse(DicTableData["id"].m_Value);
            }
            else
            {
                Debug.LogWarning("StillTableData id none");
            }
            // With i = 1 the loop reads thumbnail_name_1, still_name_1 and
            // still_assetbundle_name_1, and checks each one separately.
            for (int i = 0; i < StaticDataInfo.CHARA_MAX_NUM; ++i)
            {
                if (DicTableData.ContainsKey("thumbnail_name_" + i.ToString()))
                {
                    m_strThumbnailName[i] = DicTableData["thumbnail_name_" + i.ToString()].m_Value;
                }
                else
                {
                    Debug.LogWarning("StillTableData thumbnail_name_" + i.ToString() + " none");
                }
                if (DicTableData.ContainsKey("still_name_" + i.ToString()))
                {
                    m_strStillName[i] = DicTableData["still_name_" + i.ToString()].m_Value;
                }
                else
                {
                    Debug.LogWarning("StillTableData still_name_" + i.ToString() + " none");
                }
                // The asset bundle name has its own check, so a row may have a still name but no
                // bundle name; that slot is then null.
                if (DicTableData.ContainsKey("still_assetbundle_name_" + i.ToString()))
                {
                    m_strStillAssetbundleName[i] = DicTableData["still_assetbundle_name_" + i.ToString()].m_Value;
                }
                else
                {
                    Debug.LogWarning("StillTableData still_assetbundle_name_" + i.ToString() + " none");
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
        /// 一覧サムネイル
        /// </summary>
        public string[] strThumbnailName
        {
            // Returns the internal array, not a copy, so element writes change the stored row.
            get { return m_strThumbnailName; }
        }

        /// <summary>
        /// イラスト
        /// </summary>
        public string[] strStillName
        {
            get { return m_strStillName; }
        }
        public string[] strStillAssetbundleName
        {
            get { return m_strStillAssetbundleName; }
        }
    }
}
