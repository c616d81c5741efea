/*
 * One named group of branch destinations: a Name and the BranchContent entries in that group.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace ADVGameEditor
{
	// 分岐先リスト
	public class BranchList
	{
		private string _name;
		public List<BranchContent> list_BranchContent = new List<BranchContent>();
		

		public string Name {
			get { return this._name; }
			set { this._name = value; }
		}




	}
}
