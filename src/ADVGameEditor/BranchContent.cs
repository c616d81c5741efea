/*
 * Holds one branch entry: a numeric Id, a Message, Chapter, Scene and Label strings, and a Name.
 */
using System.Xml.Serialization;
using System;

namespace ADVGameEditor
{
	// 分岐先Data
	public class BranchContent
	{
		private string    _name;
		
		public Int32 Id;
		public String Message;
		public String Chapter;
		public String Scene;
		public String Label;
		
		public string Name {
			get { return this._name; }
			set { this._name = value; }
		}

	}
}
