/*
 * Base for table managers; SetData receives one parsed row, and both virtuals do nothing here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TableData {
public class TableDataBaseManager {
	public TableDataBaseManager(){
	}
	public virtual void SetData(Dictionary<string,DataTypeValue> DicTableData){
	}
	public virtual void End(){
	}
}
}
