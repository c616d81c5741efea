/*
 * Parses one purchasable item row into a name, an id, a cost, a count and a product id string.
 * Each column is looked up by name; a missing one logs a warning and leaves the default. A
 * non-numeric cost, count or id makes int.Parse throw. Cost and count stay writable after
 * construction, and the rest are read-only.
 */
using System.Collections.Generic;

namespace TableData
{
    public class ItemBuyTableData
    {
        private string m_strName;
        private int		m_iId;
        private int		m_iCost;
        private int		m_iNum;
        /// <summary>
        /// The product id is kept as raw text and never parsed.
        /// </summary>
        private string	m_strProductId;


        public ItemBuyTableData(Dictionary<string, DataTypeValue> DicTableData)
        {
            if (DicTableData.ContainsKey("name"))
            {
                m_strName = DicTableData["name"].m_Value;
            }
            else
            {
                UnityEngine.Debug.LogWarning("ItemBuyTableData name none");
            }
            if (DicTableData.ContainsKey("id"))
            {
                m_iId = int.Parse(DicTableData["id"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("ItemBuyTableData id none");
            }
            if (DicTableData.ContainsKey("cost_num"))
            {
                // The cost comes from the cost_num column, not from one named cost; a cell of 120
                // stores 120.
                m_iCost = int.Parse(DicTableData["cost_num"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("ItemBuyTableData cost_num none");
            }

            if (DicTableData.ContainsKey("num"))
            {
                m_iNum = int.Parse(DicTableData["num"].m_Value);
            }
            else
            {
                UnityEngine.Debug.LogWarning("ItemBuyTableData num none");
            }
            if (DicTableData.ContainsKey("product_id"))
            {
                m_strProductId = DicTableData["product_id"].m_Value;
            }
            else
            {
                UnityEngine.Debug.LogWarning("ItemBuyTableData product_id none");
            }
        }

        //! 名前
        public string strName
        {
            get { return m_strName; }
        }

        //! ID
        public int iId
        {
            get { return m_iId; }
        }

        /// <summary>
        /// Writable. ItemBuyTableDataManager returns its stored instance, so a change here is seen
        /// by every later lookup of the same id.
        /// </summary>
        public int iCost
        {
            get { return m_iCost; }
            set { m_iCost = value; }
        }

        /// <summary>
        /// Also writable, with the same shared effect as iCost; a missing num column leaves 0.
        /// </summary>
        public int iNum
        {
            get { return m_iNum; }
            set { m_iNum = value; }
        }

        public string strProductId
        {
            get { return m_strProductId; }
        }

    }
}
