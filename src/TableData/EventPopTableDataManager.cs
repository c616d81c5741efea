/*
 * Collects every event pop row in a list on one shared instance, created on first access, and
 * returns the first active row that matches a chapter and scene pair.
 */
using System.Collections.Generic;

namespace TableData
{
    public class EventPopTableDataManager : TableDataBaseManager
    {
        EventPopTableDataManager() {}


        private static EventPopTableDataManager instance = null;
        public static EventPopTableDataManager Instance { get {
                if(instance == null) instance = new EventPopTableDataManager();
                return instance;
            }
        }
        List<EventPopTableData> DataList = new List<EventPopTableData>();

        public override void SetData (System.Collections.Generic.Dictionary<string, DataTypeValue> DicTableData)
		{
            // Rows are appended without a key, so duplicates are all kept and the list keeps the
            // order of the SetData calls.
            DataList.Add( new EventPopTableData( DicTableData ) );
		}

        public EventPopTableData GetActivePopData( int chapterID, int sceneID )
        {
            // List.Find returns the first match in insertion order, or null when no active row
            // exists for that chapter and scene.
            return DataList.Find( x => ( x.IsPopActive && ( x.PopChapterID == chapterID ) && ( x.PopSceneID == sceneID ) ) );
        }
	}
}
