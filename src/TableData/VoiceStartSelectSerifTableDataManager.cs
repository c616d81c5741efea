/*
 * Parses rows of the voice part start-select table into records that each hold a variable number
 * of character entries, and keeps them in a singleton that is created on first access, keyed by
 * id. SetData builds one record per row and stores it under its id, replacing any earlier row with
 * that id. The record reads num first, sizes its three per-entry arrays from it, and then fills
 * them from numbered columns. GetData looks a record up by id; GetKey finds the id for a name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TableData {
public class VoiceStartSelectSerifTableData {
	string[]							m_strSerif;
	string[]							m_strImage;
	string								m_strName;
	int									m_iId;
	string								m_strTitle;
	int[]								m_iCharaId;
	bool								m_iFree;
	int									m_iNum;
	int									m_iChapterId;
	int									m_iSceneId;
	int									m_iEventId;

	public VoiceStartSelectSerifTableData (Dictionary<string,DataTypeValue> DicTableData){
		//データ
		if(DicTableData.ContainsKey("name")){
			m_strName = DicTableData["name"].m_Value;
		}else{
			Debug.LogWarning("VoiceStartSelectSerifTableData name none");
		}
		if(DicTableData.ContainsKey("id")){
			m_iId = int.Parse(DicTableData["id"].m_Value);
		}else{
			Debug.LogWarning("VoiceStartSelectSerifTableData id none");
		}
		if(DicTableData.ContainsKey("title")){
			m_strTitle = DicTableData["title"].m_Value;
		}else{
			Debug.LogWarning("VoiceStartSelectSerifTableData title none");
		}
		if(DicTableData.ContainsKey("free_flag")){
			// Inverted mapping: 0 gives true and any other value gives false, so "1" yields false.
			int i = int.Parse(DicTableData["free_flag"].m_Value);
			m_iFree = (i == 0)? true : false;
		}else{
			Debug.LogWarning("VoiceStartSelectSerifTableData free_flag none");
		}
		if(DicTableData.ContainsKey("num")){
			m_iNum = int.Parse(DicTableData["num"].m_Value);
		}else{
			Debug.LogWarning("VoiceStartSelectSerifTableData num none");
		}
		// num must already be parsed here; if it is missing the arrays have length 0 and no
		// numbered columns are read, and a negative num makes the allocation throw. With num "2",
		// the loop reads chara_id_0, serif_0 and chara_graphic_0, then the same three columns with
		// suffix 1.
		m_iCharaId = new int[m_iNum];
		m_strSerif = new string[m_iNum];
		m_strImage = new string[m_iNum];
		// A missing numbered column only logs a warning, leaving 0 or null at that index, so all
		// three arrays always have num entries even when the row is incomplete.
		for (int i = 0;i < m_iNum;i++){
			if(DicTableData.ContainsKey("chara_id_"+i.ToString())){
				m_iCharaId[i] = int.Parse(DicTableData["chara_id_"+i.ToString()].m_Value);
			}else{
				Debug.LogWarning("VoiceStartSelectSerifTableData chara_id_"+i.ToString()+" none");
			}
			if(DicTableData.ContainsKey("serif_"+i.ToString())){
				m_strSerif[i] = DicTableData["serif_"+i.ToString()].m_Value;
			}else{
				Debug.LogWarning("VoiceStartSelectSerifTableData serif_"+i.ToString()+" none");
			}
			if(DicTableData.ContainsKey("chara_graphic_"+i.ToString())){
				m_strImage[i] = DicTableData["chara_graphic_"+i.ToString()].m_Value;
			}else{
				Debug.LogWarning("VoiceStartSelectSerifTableData chara_graphic_"+i.ToString()+" none");
			}
		}
		if(DicTableData.ContainsKey("chapter_id")){
			m_iChapterId = int.Parse(DicTableData["chapter_id"].m_Value);
		}else{
			Debug.LogWarning("EventInfoTableData chapter_id none");
		}
		if(DicTableData.ContainsKey("scene_id")){
			m_iSceneId = int.Parse(DicTableData["scene_id"].m_Value);
		}else{
			Debug.LogWarning("EventInfoTableData scene_id none");
		}
		// The event_open_check column is stored as the event id.
		if(DicTableData.ContainsKey("event_open_check")){
			m_iEventId = int.Parse(DicTableData["event_open_check"].m_Value);
		}else{
			Debug.LogWarning("VoiceStartSelectSerifTableData event_open_check none");
		}
	}
	public string strName {
		get {
			return m_strName;
		}
	}
	public int iId {
		get {
			return m_iId;
		}
	}
	public string strTitle {
		get {
			return m_strTitle;
		}
	}
	public bool iFree {
		get {
			return m_iFree;
		}
	}
	public int iNum {
		get {
			return m_iNum;
		}
	}
	/// <summary>
	/// The arrays are returned by reference, so a caller writing into them changes the stored
	/// record for every later reader.
	/// </summary>
	public int[] iCharaId {
		get {
			return m_iCharaId;
		}
	}
	public string[] strSerif {
		get {
			return m_strSerif;
		}
	}
	public string[] strImage {
		get {
			return m_strImage;
		}
	}
	public int iChapterId {
		get {
			return m_iChapterId;
		}
	}
	public int iSceneId {
		get {
			return m_iSceneId;
		}
	}
	public int iEventId {
		get {
			return m_iEventId;
		}
	}
}
public class VoiceStartSelectSerifTableDataManager : TableDataBaseManager {
	static VoiceStartSelectSerifTableDataManager mInstance; 
	Dictionary<int,VoiceStartSelectSerifTableData> m_Data = new Dictionary<int,VoiceStartSelectSerifTableData>();

	VoiceStartSelectSerifTableDataManager(){
	}
	public Dictionary<int,VoiceStartSelectSerifTableData> Data {
		get {
			return m_Data;
		}
	}

	public static VoiceStartSelectSerifTableDataManager Instance {
		get { 
			if(mInstance==null){
				mInstance = new VoiceStartSelectSerifTableDataManager();
			}
			return mInstance; 
		}
	}
	public override void SetData(Dictionary<string, DataTypeValue> DicTableData){
		VoiceStartSelectSerifTableData data = new VoiceStartSelectSerifTableData(DicTableData);
		// The indexer assigns rather than adds, so a duplicate id overwrites the earlier record
		// without an error.
		m_Data[data.iId] = data;
	}
	/// <summary>
	/// Logs a warning and returns null for an unknown id instead of throwing.
	/// </summary>
	public VoiceStartSelectSerifTableData GetData(int iKey){
		if(m_Data.ContainsKey(iKey)){
			return m_Data[iKey];
		}
		Debug.LogWarning("Get VoiceStartSelectSerifTableData"+iKey.ToString()+" chara_voice_actor none");
		return null;
	}
	/// <summary>
	/// Scans the rows in dictionary order and returns the first id whose name matches; First throws
	/// InvalidOperationException when no name matches.
	/// </summary>
	public int GetKey(string strName){
		return m_Data.First(d => d.Value.strName == strName).Key;
	}
}
}
