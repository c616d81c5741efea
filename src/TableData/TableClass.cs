/*
 * TableList pairs a TableDataBaseManager with a CSV name, both fixed at construction and exposed
 * read-only; DataTypeValue holds a type string and a value string.
 */
namespace TableData
{
	// テーブル保持のXMLリスト
	public class TableList
	{
		// プロパティ
		public TableDataBaseManager tableManager
		{
			get { return m_manager; }
		}
		public string strCsv
		{
			get { return m_strCsv; }
		}
		
		// 生成
		public TableList( TableDataBaseManager mgr, string strCsvName )
		{
			m_manager = mgr;
			m_strCsv = strCsvName;
		}

		// メンバ変数
		private TableDataBaseManager		m_manager;
		private string						m_strCsv;
	}
	

	// 値
	public class DataTypeValue
	{
		public string m_strType;
		public string m_Value;
	}
}
