/*
 * Reads one event pop row through a single helper, which looks up a column and, if it is present,
 * hands its text to a setter lambda; an absent column only logs a warning naming the key. PopFlag
 * starts at -1 so that a row without pop_flag counts as inactive. IsPopActive is the test
 * EventPopTableDataManager uses to filter rows.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace TableData
{
	public class EventPopTableData
	{
        public EventPopTableData(Dictionary<string, DataTypeValue> tableData)
        {
            // Must run before the parsing calls: if pop_flag is missing, the -1 survives and
            // IsPopActive is false, whereas the default of 0 would make the row active.
            PopFlag = -1;

            // Each lambda captures this instance and writes through the private setter; an
            // int.Parse inside a lambda throws on a non-numeric cell and aborts construction.
            CallSetActionIfContainsKey(tableData, "pop_chapter_id", ( ( string data ) => { PopChapterID = int.Parse( data ); } ));
            CallSetActionIfContainsKey(tableData, "pop_scene_id", ((string data) => { PopSceneID = int.Parse(data); }));
            CallSetActionIfContainsKey(tableData, "pop_flag", ((string data) => { PopFlag = int.Parse(data); }));
            CallSetActionIfContainsKey(tableData, "clear_comment", ((string data) => { ClearComment = data; }));
            CallSetActionIfContainsKey(tableData, "clear_chara_comment", ((string data) => { ClearCharComment = data; }));
        }

        public int PopChapterID { get; private set; }
        public int PopSceneID { get; private set; }
        public int PopFlag { get; private set; }
        public string ClearComment { get; private set; }
        public string ClearCharComment { get; private set; }

        /// <summary>
        /// A flag of zero or above is active: a pop_flag of 0 gives true, while -1 or a missing
        /// column gives false.
        /// </summary>
        public bool IsPopActive { get { return 0 <= PopFlag; } }

        void CallSetActionIfContainsKey(Dictionary<string, DataTypeValue> tableData, string keyName, Action<string> setAction)
        {
            if (!tableData.ContainsKey(keyName))
            {
                Debug.LogWarning("KeyNotFound : KeyName = " + keyName);
                return;
            }

            // m_Value is read only after the presence check, so a missing key never reaches the
            // indexer.
            setAction(tableData[keyName].m_Value);
        }

        public override string ToString()
        {
            return string.Format("[EventPopTableData: PopChapterID={0}, PopSceneID={1}, PopFlag={2}, ClearComment={3}, ClearCharComment={4}, IsPopActive={5}]", PopChapterID, PopSceneID, PopFlag, ClearComment, ClearCharComment, IsPopActive);
        }
    }
}
