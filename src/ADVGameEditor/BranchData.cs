/*
 * Top-level branch data that holds the named BranchLists, loads a whole instance from an XML path,
 * and finds one list by name or by index.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System;

namespace ADVGameEditor
{
	// 分岐の頭データ
	public class BranchData
	{
		public List<BranchList> list_BranchList = new List<BranchList>();

		/// <summary>
		/// Returns a new object loaded through XMLSerialize and leaves this instance unchanged, so
		/// callers must use the returned value.
		/// </summary>
		public BranchData Load(string strPath)
		{
			////Load的process
			BranchData data = null;
			data = ( BranchData ) XMLSerialize.Load( strPath , typeof(BranchData) );
			return data;
		}

		// 指定された分岐名の分岐情報を返します。
		public BranchList GetBranch( string tName )
		{
			// Find returns the first list whose Name matches exactly, or null when none does.
			BranchList tChase = this.list_BranchList.Find( delegate(BranchList tItem )
			{
				return tItem.Name == tName;
			});
			return tChase;
		}

		// 指定されたインデックスの分岐情報を返します。
		public BranchList GetBranch( int tIndex )
		{
			// Out-of-range indexes, negative ones included, yield null instead of throwing.
			if(tIndex >= 0 && tIndex < list_BranchList.Count){
				return list_BranchList[tIndex];
			}
			return null;
		}

	}
}
