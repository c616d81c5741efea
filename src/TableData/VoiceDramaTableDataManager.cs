/*
 * Turns voice drama table rows into read-only records and keeps them in a singleton that is
 * created on first access, keyed by numeric id. Each SetData call builds one VoiceDramaTableData
 * from one row's column dictionary and stores it under its id, so a repeated id replaces the
 * earlier row. Rows are looked up by id through GetData, or their id is found by name through
 * GetKey, which scans every stored row.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TableData {
public class VoiceDramaTableData {
	string								m_strName;
	int									m_iId;
	string								m_strTitle;
	string								m_strCharaName;		//音声再生に必要
	string								m_strVoiceFileName;	//音声再生に必要
	string								m_strCharaFileName;
	string								m_strBgFileName;
	string								m_strAssetFileName;
	string								m_strVoiceAssetFileName;

	/// <summary>
	/// Each column is read only if present; a missing column logs a warning and leaves its field at
	/// the default (null, or 0 for id), so a row without an id is stored under key 0. int.Parse
	/// throws on a non-numeric id.
	/// </summary>
	public VoiceDramaTableData (Dictionary<string,DataTypeValue> DicTableData){
		if(DicTableData.ContainsKey("name")){
			m_strName = DicTableData["name"].m_Value;
		}else{
			Debug.LogWarning("VoiceDramaTableData name none");
		}
		if(DicTableData.ContainsKey("id")){
			m_iId = int.Parse(DicTableData["id"].m_Value);
		}else{
			Debug.LogWarning("VoiceDramaTableData id none");
		}
		if(DicTableData.ContainsKey("title")){
			m_strTitle = DicTableData["title"].m_Value;
		}else{
			Debug.LogWarning("VoiceDramaTableData title none");
		}
		if(DicTableData.ContainsKey("chara_name")){
			m_strCharaName = DicTableData["chara_name"].m_Value;
		}else{
			Debug.LogWarning("VoiceDramaTableData chara_name none");
		}
		if(DicTableData.ContainsKey("voice_file_name")){
			m_strVoiceFileName = DicTableData["voice_file_name"].m_Value;
		}else{
			Debug.LogWarning("VoiceDramaTableData voice_file_name none");
		}
		if(DicTableData.ContainsKey("chara_texture_file_name")){
			m_strCharaFileName = DicTableData["chara_texture_file_name"].m_Value;
		}else{
			Debug.LogWarning("VoiceDramaTableData chara_texture_file_name none");
		}
		if(DicTableData.ContainsKey("bg_texture_file_name")){
			m_strBgFileName = DicTableData["bg_texture_file_name"].m_Value;
		}else{
			Debug.LogWarning("VoiceDramaTableData bg_texture_file_name none");
		}
		if(DicTableData.ContainsKey("assetbundle_name")){
			m_strAssetFileName = DicTableData["assetbundle_name"].m_Value;
		}else{
			Debug.LogWarning("VoiceDramaTableData assetbundle_name none");
		}
		if(DicTableData.ContainsKey("voice_assetbundle_name")){
			m_strVoiceAssetFileName = DicTableData["voice_assetbundle_name"].m_Value;
		}else{
			Debug.LogWarning("VoiceDramaTableData voice_assetbundle_name none");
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
	public string strCharaName {
		get {
			return m_strCharaName;
		}
	}
	public string strVoiceFileName {
		get {
			return m_strVoiceFileName;
		}
	}
	public string strCharaFileName {
		get {
			return m_strCharaFileName;
		}
	}
	public string strBgFileName {
		get {
			return m_strBgFileName;
		}
	}
	public string strAssetFileName {
		get {
			return m_strAssetFileName;
		}
	}
	public string strVoiceAssetFileName {
		get {
			return m_strVoiceAssetFileName;
		}
	}
}
public class VoiceDramaTableDataManager : TableDataBaseManager {
	static VoiceDramaTableDataManager mInstance; 
	Dictionary<int,VoiceDramaTableData> m_Data = new Dictionary<int,VoiceDramaTableData>();

	VoiceDramaTableDataManager(){
	}
	/// <summary>
	/// Returns the manager's own dictionary rather than a copy, so a caller who adds or removes
	/// entries changes what GetData and GetKey see.
	/// </summary>
	public Dictionary<int,VoiceDramaTableData> Data {
		get {
			return m_Data;
		}
	}

	public static VoiceDramaTableDataManager Instance {
		get { 
			if(mInstance==null){
				mInstance = new VoiceDramaTableDataManager();
			}
			return mInstance; 
		}
	}
	public override void SetData(Dictionary<string, DataTypeValue> DicTableData){
		VoiceDramaTableData data = new VoiceDramaTableData(DicTableData);
		// The indexer assigns rather than adds, so a duplicate id overwrites instead of throwing.
		m_Data[data.iId] = data;
	}
	/// <summary>
	/// Logs a warning and returns null for an unknown id instead of throwing, so callers must check
	/// the result.
	/// </summary>
	public VoiceDramaTableData GetData(int iKey){
		if(m_Data.ContainsKey(iKey)){
			return m_Data[iKey];
		}
		Debug.LogWarning("Get VoiceDramaTableData"+iKey.ToString()+" chara_voice_actor none");
		return null;
	}
	/// <summary>
	/// Scans in dictionary order and returns the id of the first row whose name matches; unlike
	/// GetData, First throws InvalidOperationException when no row matches.
	/// </summary>
	public int GetKey(string strName){
		return m_Data.First(d => d.Value.strName == strName).Key;
	}
}
}
