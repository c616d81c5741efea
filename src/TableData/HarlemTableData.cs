/*
 * Parses one row from a map of column names to cells into a name, an id, chapter and scene ids,
 * and two character ids read from chara_id_0 and chara_id_1. A missing column logs a warning and
 * leaves its default, null or 0. A non-numeric integer cell makes int.Parse throw and aborts the
 * row.
 */
using System.Collections.Generic;

namespace TableData
{
    public class HarlemTableData
    {
        private string m_strName;
        private int m_iId;
        private int[] m_iCharaId;
        /// <summary>
        /// Fixed at 2 and used only to size m_iCharaId, matching the two chara_id columns read
        /// below.
        /// </summary>
        private int m_iCharaNum = 2;


        public HarlemTableData(Dictionary<string, DataTypeValue> DicTableData)
        {
            // Allocated first so that both slots exist even when their columns are missing; such a
            // slot stays 0.
            m_iCharaId = new int[m_iCharaNum];

            if (DicTableData.ContainsKey("name"))
            {
                m_strName = DicTableData["name"].m_Value;
            }
            else
            {
                UnityEngine.Debug.LogWarning("HarlemTableData name none");
            }
            if (DicTableData.ContainsKey("id"))
            {
                m_iId = int.Parse(DicTableData["id"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("HarlemTableData id none");
            }
            if ( DicTableData.ContainsKey( "chapter_id" ) ) {
                // Assigned through the auto-property's private setter; a missing chapter_id or
                // scene_id leaves 0.
                iChapterId = int.Parse( DicTableData["chapter_id"].m_Value );
            }
            else {
                UnityEngine.Debug.LogWarning( "HarlemTableData chapter_id none" );
            }
            if ( DicTableData.ContainsKey( "scene_id" ) ) {
                iSceneId = int.Parse( DicTableData["scene_id"].m_Value );
            }
            else {
                UnityEngine.Debug.LogWarning( "HarlemTableData scene_id none" );
            }
            if (DicTableData.ContainsKey("chara_id_0"))
            {
                // The indices are written out by hand rather than in a loop, so raising
                // m_iCharaNum alone would leave any extra slots at 0.
                m_iCharaId[0] = int.Parse(DicTableData["chara_id_0"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("HarlemTableData chara_id_0 none");
            }
            if (DicTableData.ContainsKey("chara_id_1"))
            {
                m_iCharaId[1] = int.Parse(DicTableData["chara_id_1"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("HarlemTableData chara_id_1 none");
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
        /// chara_id
        /// </summary>
        public int[] iCharaId
        {
            // Returns the internal array, so a caller writing an element changes the stored row.
            get { return m_iCharaId; }
        }

        /// <summary>
        /// chapter_id
        /// </summary>
        public int iChapterId { get; private set; }
        /// <summary>
        /// scene_id
        /// </summary>
        public int iSceneId { get; private set; }
    }
}
