/*
 * Holds one character's script resource as XmlSerializer data: name parts, standing position,
 * message colour, and face, body and style lists. The display-name properties are marked
 * XmlIgnore, so they are rebuilt from LastName and FirstName rather than stored. Lookups work by
 * index or by first Name match. The face and body index lookups return null when the index is out
 * of range.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ADVGameEditorScript
{
    public class ScriptResourceChara : ScriptResourceBase
    {
        private uint _color;

        // スタンドの座標
        public int InitialPosX = 0;
        public int InitialPosY = 0;

        public string FolderName;
        public string FirstName;
        public string LastName;
        public List<ScriptResourceCharaParts> FaceList = new List<ScriptResourceCharaParts>();
        public List<ScriptResourceCharaParts> BodyList = new List<ScriptResourceCharaParts>();
        public List<ScriptResourceCharaStyle> StyleList = new List<ScriptResourceCharaStyle>();

        /// <summary>
        /// XmlSerializer writes this public property, not the private _color field behind it.
        /// </summary>
        public uint MessageColor
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }

        /// <summary>
        /// Example: LastName "A" and FirstName "B" give "A B". This string is the same as
        /// DisplayNameHalfSpace.
        /// </summary>
        [XmlIgnore]
        public string DisplayName
        {
            get
            {
                return LastName + " " + FirstName;
            }
        }

        [XmlIgnore]
        public string DisplayNameNonSpace
        {
            get
            {
                return LastName + FirstName;
            }
        }

        [XmlIgnore]
        public string DisplayNameHalfSpace
        {
            get
            {
                return LastName + " " + FirstName;
            }
        }

        /// <summary>
        /// The separator is the full-width ideographic space, not an ASCII space.
        /// </summary>
        [XmlIgnore]
        public string DisplayNameFullSpace
        {
            get
            {
                return LastName + "　" + FirstName;
            }
        }

        /// <summary>
        /// A negative index, or one at or past FaceList.Count, returns null instead of throwing.
        /// </summary>
        public ScriptResourceCharaParts GetFace( int tIndex )
        {
            ScriptResourceCharaParts pTarget = null;
            if( tIndex >= 0 && tIndex < FaceList.Count )
            {
                pTarget = FaceList[tIndex];
            }
            return pTarget;
        }

        /// <summary>
        /// Returns the first face whose Name matches, or null.
        /// </summary>
        public ScriptResourceCharaParts GetFace( string tName )
        {
            ScriptResourceCharaParts pTarget = null;

            pTarget = FaceList.Find( delegate(ScriptResourceCharaParts tItem)
            {
                return tItem.Name == tName;
            }
            );

            return pTarget;
        }

        public ScriptResourceCharaParts GetBody( int tIndex )
        {
            ScriptResourceCharaParts pTarget = null;
            if( tIndex >= 0 && tIndex < BodyList.Count )
            {
                pTarget = BodyList[tIndex];
            }
            return pTarget;
        }

        public ScriptResourceCharaParts GetBody(string tName)
        {
            ScriptResourceCharaParts pTarget = null;

            pTarget = BodyList.Find(delegate(ScriptResourceCharaParts tItem)
            {
                return tItem.Name == tName;
            }
            );

            return pTarget;
        }

        /// <summary>
        /// Returns the first style with a matching Name, or null.
        /// </summary>
        public ScriptResourceCharaStyle GetStyle( string tName )
        {
            return StyleList.Find(tItem => tItem.Name == tName);
        }

        /// <summary>
        /// The list is indexed directly, so an index outside StyleList throws
        /// ArgumentOutOfRangeException rather than returning null.
        /// </summary>
        public ScriptResourceCharaStyle GetStyle( int tIndex )
        {
            return StyleList[tIndex];
        }
    }
}
