/*
 * Holds system message rows in a singleton that is created on first access, keyed by each row's
 * name. SetData builds a row from one table record and stores it, so a later row with the same
 * name replaces the earlier one. GetData and GetMessage log a warning and return null when the key
 * is absent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TableData {
public class SystemMsgTableDataManager : TableDataBaseManager {
	static SystemMsgTableDataManager mInstance; 
	Dictionary<string,SystemMsgTableData> m_Data = new Dictionary<string,SystemMsgTableData>();

	SystemMsgTableDataManager(){
	}
	public static SystemMsgTableDataManager Instance {
		get { 
			if(mInstance==null){
				mInstance = new SystemMsgTableDataManager();
			}
			return mInstance; 
		}
	}
	public override void SetData(Dictionary<string, DataTypeValue> DicTableData){
		SystemMsgTableData		data = new SystemMsgTableData(DicTableData);
		m_Data[data.strName] = data;
	}
	public SystemMsgTableData GetData(string strKey){
		if(m_Data.ContainsKey(strKey)){
			return m_Data[strKey];
		}
		Debug.LogWarning("Get SystemMsgTableData = "+strKey.ToString()+" none");
		return null;
	}
	public string GetMessage(string strKey){
		if(m_Data.ContainsKey(strKey)){
			return m_Data[strKey].strMsg;
		}
		Debug.LogWarning("Get SystemMsgTableData = "+strKey.ToString()+" none");
		return null;
	}
}
}
