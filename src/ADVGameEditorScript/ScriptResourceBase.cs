/*
 * Defines the common record for script resources (id, name, file path, description) plus empty
 * subclasses that tag each resource kind, so each catalog list stays strongly typed. Stills add a
 * character id and thumbnail path, and a chara style pairs face and body parts. FileNameOnly is
 * derived from the path on each read and is kept out of XML serialization.
 */
using UnityEngine;

using System;
using System.Xml;

namespace ADVGameEditorScript
{
	public class ScriptResourceBase
	{
		
		private string  _name;
        private string  _filePath;
		private string  _description;
		/// <summary>
		/// Starts at -1 so an Id never read from data is distinguishable from a real one.
		/// </summary>
		private int		_id = -1;
		
		public ScriptResourceBase() {}
		
		//-------------------------------------------
		public int Id
		{
			get{ return _id; }
			set{ _id = value; }
		}
		public string Name
		{
			get{ return _name; }
			set{ _name = value; }
		}
		public string FilePath
		{
			get{ return _filePath; }
			set{ _filePath = value; }
		}
		public string Description
		{
			get{ return _description; }
			set{ _description = value; }
		}
		[System.Xml.Serialization.XmlIgnoreAttribute]
		public string FileNameOnly
		{
			get
			{
				// Only backslash counts as a separator: for "bg\room01.png", i = 3 and j = 9 - 3 =
				// 6, giving "room01". With no backslash i is 0, and the path must contain a dot
				// after the last backslash for the length to be valid.
				int i = _filePath.LastIndexOf( "\\" ) + 1;
				int j = _filePath.LastIndexOf( "." ) - i;
				return _filePath.Substring( i, j );
			}
		}
	}

	public class ScriptResourceBG : ScriptResourceBase
	{
	}

	public class ScriptResourceMsgBoard : ScriptResourceBase
	{
	}
	
	public class ScriptResourceSound  : ScriptResourceBase
	{
	}
	
	public class ScriptResourceVoice  : ScriptResourceBase
	{
	}
	
	public class ScriptResourceBGM  : ScriptResourceBase
	{
	}

	public class ScriptResourceSE  : ScriptResourceBase
	{
	}

	public class ScriptResourceMovie  : ScriptResourceBase
	{
	}
	
	public class ScriptResourceStill  : ScriptResourceBase
	{
        public int CharacterID;
 
		private string _thumbPath;
		
		public string ThumbPath
		{
			get{ return _thumbPath; }
			set{ _thumbPath = value; }
		}
	}
	
	public class ScriptResourceCharaParts  : ScriptResourceBase
	{
	}

	public class ScriptResourceCharaStyle  : ScriptResourceBase
	{
		public ScriptResourceCharaParts	FaceParts;
		public ScriptResourceCharaParts	BodyParts;
	}
}

//	EOF
