/*
 * Holds one user's game state in memory: the current story position (character, chapter, scene,
 * command, label), a parallel set of Auto-prefixed position values, ticket counts, names, volume
 * and text-speed settings, per-character still dictionaries and two script-selection slots. Almost
 * every member is a plain get/set pair over a private field. The exceptions are the ticket total,
 * the name setters that URL-unescape, and the name flag that writes to PlayerPrefs. The
 * constructor allocates the arrays and sets -1 or 1 starting positions, and ConfigCheck compares
 * the stored names with the default config row.
 */
using UnityEngine;
using System.Collections.Generic;
using TableData;


public class AppUserData
{
	public int iCharId {
		get {return m_iCharId;}
		set {m_iCharId = value;}
	}
	public int iChapterId {
		get {return m_iChapterId;}
		set {m_iChapterId = value;}
	}
	public int iSceneId {
		get {return m_iSceneId;}
		set {m_iSceneId = value;}
	}
	public int iCommandId {
		get {return m_iCommandId;}
		set {m_iCommandId = value;}
	}
	public string strLabel{
		get{return m_strLabel;}
		set{m_strLabel=value;}
	}
	public int iSaveId {
		get {return m_iSaveId;}
		set {m_iSaveId = value;}
	}
	public int iIntimacy {
		get {return m_iIntimacy;}
		set {m_iIntimacy = value;}
	}

	public int iIntimacyAll {
		get {return m_iIntimacyAll;}
		set {m_iIntimacyAll = value;}
	}
	public ulong ulProgress {
		get {return m_ulProgress;}
		set {m_ulProgress = value;}
	}

	public int iTollTicketNum {
		get {return m_iTollTicketNum;}
		set {m_iTollTicketNum = value;}
	}

	public int iFreeTicketNum {
		get {return m_iFreeTicketNum;}
		set {m_iFreeTicketNum = value;}
	}

	/// <summary>
	/// Read-only total of paid and free tickets, so 3 paid plus 2 free returns 5; every read also
	/// logs both counts as a warning, so reading it every frame floods the log.
	/// </summary>
	public int iTicketNum {
		get {
				Debug.LogWarning("有料チケット:"+m_iTollTicketNum+" 無料チケット:"+m_iFreeTicketNum);
				return m_iTollTicketNum+m_iFreeTicketNum;
			}
	}
	public string strRandKey {
		get {return m_strRandKey;}
		set {m_strRandKey = value;}
	}

	public int iUserId {
		get {return m_iUserId;}
		set {m_iUserId = value;}
	}

	public bool bNameFlag {
		get {return m_bNameFlag;}
		// Setting true writes the FirstNameEntry key to PlayerPrefs and saves at once, but only
		// when the key is absent; setting false leaves the key in place, so the key shows the flag
		// was true at least once on this device.
		set {m_bNameFlag = value;
			if ( m_bNameFlag ) {
				if ( !PlayerPrefs.HasKey("FirstNameEntry") ) {
					PlayerPrefs.SetInt("FirstNameEntry",1);
					PlayerPrefs.Save();
				}
			}
		}
	}
	
	public string strSurName {
		get {return m_strSurName;}
		// The value is URL-unescaped before it is stored, so the getter returns the decoded text
		// rather than what was passed in; strFirstName and strPetName work the same way.
		set {m_strSurName = WWW.UnEscapeURL(value);}
	}

	public string strFirstName {
		get {return m_strFirstName;}
		set {m_strFirstName = WWW.UnEscapeURL(value);}
	}

	public string strPetName {
		get {return m_strPetName;}
		set {m_strPetName = WWW.UnEscapeURL(value);}
	}

	public int iBgmVol {
		set {m_iBgmVol=value;}
		get {return m_iBgmVol;}
	}

	public int iSeVol {
		set {m_iSeVol=value;}
		get {return m_iSeVol;}
	}

	public int iVoiceVol {
		set {m_iVoiceVol=value;}
		get {return m_iVoiceVol;}
	}

	public int iTextSpeed {
		set {m_iTextSpeed=value;}
		get {return m_iTextSpeed;}
	}

	public int iGameVersion {
		set {m_iGameVersion=value;}
		get {return m_iGameVersion;}
	}

	/// <summary>
	/// The setter keeps the caller's array reference, so later changes to that array show through
	/// this property; the field stays null until something assigns it.
	/// </summary>
	public int[] iEventId {
		set {m_iEventId=value;}
		get {return m_iEventId;}
	}

	public int iSelectEventId {
		set {m_iSelectEventId=value;}
		get {return m_iSelectEventId;}
	}

	public int iVoiceStartSelectId{
		get{return m_iVoiceStartSelectId;}
		set{m_iVoiceStartSelectId=value;}
	}

	public int iVoiceDramaId{
		get{return m_iVoiceDramaId;}
		set{m_iVoiceDramaId=value;}
	}

	public int iAutoCharaId {
		set {m_iAutoCharaId=value;}
		get {return m_iAutoCharaId;}
	}

	public int iAutoChapterId {
		set {m_iAutoChapterId=value;}
		get {return m_iAutoChapterId;}
	}

	public int iAutoSceneId {
		set {m_iAutoSceneId=value;}
		get {return m_iAutoSceneId;}
	}

	public int iAutoCommandId {
		set {m_iAutoCommandId=value;}
		get {return m_iAutoCommandId;}
	}

	public int iAutoIntimacyAll {
		set {m_iAutoIntimacyAll=value;}
		get {return m_iAutoIntimacyAll;}
	}

	public bool bAutoVoiceScenarioFlag {
		set {m_bAutoVoiceScenarioFlag=value;}
		get {return m_bAutoVoiceScenarioFlag;}
	}

	public int iCommandMsgId {
		set {m_iCommandMsgId=value;}
		get {return m_iCommandMsgId;}
	}
	/// <summary>
	/// Holds one dictionary per index from 0 to StaticDataInfo.CHARA_MAX_NUM minus 1, each created
	/// empty by the constructor; assigning a new array replaces all of them at once.
	/// </summary>
	public Dictionary<int, int>[] StillDict {
		set{m_StillDict=value;}
		get{return m_StillDict;}
	}

	public int iClearFlag {
		set {m_iClearFlag=value;}
		get {return m_iClearFlag;}
	}

	public int iMovieId {
		set {m_iMovieId = value;}
		get {return m_iMovieId;}
	}

	public eSelect eVoiceStartSelect {
		set {m_eVoiceStartSelect = value;}
		get {return m_eVoiceStartSelect;}
	}

	/// <summary>
	/// Two-element array filled with empty ScriptInfo objects by the constructor, so both entries
	/// are non-null unless the whole array is replaced.
	/// </summary>
	public ScriptInfo[] ScriptInfoSelect {
		set {m_ScriptInfoSelect = value;}
		get {return m_ScriptInfoSelect;}
	}

	public List<SelectCharaInfo> SelectCharaInfoList {
		set{m_SelectCharaInfoList = value;}
		get{return m_SelectCharaInfoList;}
	}

	public bool bVoiceScenarioFlag {
		set {m_bVoiceScenarioFlag = value;}
		get {return m_bVoiceScenarioFlag;}
	}
	
	public bool bPrologueFlag {
		set {m_bPrologueFlag = value;}
		get {return m_bPrologueFlag;}
	}

	public bool bAutoPrologueFlag {
		set {m_bAutoPrologueFlag = value;}
		get {return m_bAutoPrologueFlag;}
	}

	public float fProgress {
		set {m_fProgress = value;}
		get {return m_fProgress;}
	}

	public bool bSerialCodeFlag {
		set {m_bSerialCodeFlag = value;}
		get {return m_bSerialCodeFlag;}
	}
	public string strScenarioEndInfo {
		set{m_strScenarioEndInfo = value;}
		get {return m_strScenarioEndInfo;}
	}
	public string strScenarioEndSerif {
		set{m_strScenarioEndSerif = value;}
		get {return m_strScenarioEndSerif;}
	}


	/// <summary>
	/// Plain field holder with no behaviour; the constructor creates two of these for
	/// ScriptInfoSelect.
	/// </summary>
	public class ScriptInfo {
		public string strFileName;
		public string strSceneId;
		public string strLabelId;
		public int iChapterId;
		public int iSceneId;
	}

	/// <summary>
	/// MAX is neither YES nor NO; the constructor uses it as the starting value of
	/// eVoiceStartSelect.
	/// </summary>
	public enum eSelect {
		YES,
		NO,
		MAX
	}

	
	/// <summary>
	/// Field initializers run before this body, so values set here win: m_bAutoVoiceScenarioFlag
	/// starts true by initializer but a new instance ends with false, and the three voice-selection
	/// fields, which have no initializer, get -1, -1 and MAX.
	/// </summary>
	public AppUserData () {	
		m_ScriptInfoSelect = new ScriptInfo[2];
		for ( int i=0; i<2; ++i ) {
			m_ScriptInfoSelect[i] = new ScriptInfo();
		}


		m_StillDict = new Dictionary<int, int>[StaticDataInfo.CHARA_MAX_NUM];
		for ( int i=0; i<StaticDataInfo.CHARA_MAX_NUM; ++i ) {
			m_StillDict[i] = new Dictionary<int, int>();
		}


		m_iCharId = -1;
		m_iChapterId = 1;
		m_iSceneId = 1;
		m_iCommandId = 0;
		m_iSaveId = -1;
		m_strRandKey = string.Empty;
		m_iUserId = 0;
		m_iGameVersion = 1;
		m_iAutoCharaId = -1;
		m_iAutoChapterId = -1;
		m_iAutoSceneId = -1;
		m_iAutoCommandId = 0;
		m_bAutoVoiceScenarioFlag = false;
		m_bAutoPrologueFlag = true;
		m_iCommandMsgId = -1;
		m_bNameFlag = false;
		m_iVoiceStartSelectId = -1;
		m_iVoiceDramaId = -1;
		m_eVoiceStartSelect = eSelect.MAX;
	}

	/// <summary>
	/// Returns true only when surname, first name and pet name all equal, by string value, those of
	/// the config row keyed "default"; for example, one differing pet name makes it false.
	/// </summary>
	public bool ConfigCheck(){
		bool bIsResult = false;
		AppConfigTableData Config = AppConfigTableDataManager.Instance.GetData("default");
		if( Config.strFirstName == m_strFirstName && Config.strSurName == m_strSurName && Config.strPetName == m_strPetName)
		{
			bIsResult = true;
		}
		return bIsResult;
	}

	public class SelectCharaInfo {
		public string m_strCharaName;
		public int m_iChapter;
		public int m_iScene;
		public string m_strLabel;
		public int m_iParaNum;
		public string m_strParaName;
		public string m_strInfo;
		
	}
	
	private int m_iCommandId = 0;
	private int m_iIntimacy = 0;
	private int m_iIntimacyAll = 0;
	private ulong m_ulProgress = 0;
	private int m_iTollTicketNum = 0;
	private int m_iFreeTicketNum = 0;
	private ulong m_ulBillingFlag = 0;
	private ulong m_ulEventBillingFlag = 0;
	private ulong m_ulEventNewFlag = 0;
	private int m_iUserId = 0;
	private bool m_bNameFlag = false;
	private string m_strSurName;
	private string m_strFirstName;
	private string m_strPetName;
	private int m_iBgmVol = 0;
	private int m_iSeVol = 0;
	private int m_iVoiceVol = 0;
	private int m_iTextSpeed = 0;
	private int[] m_iEventId;


	private int m_iVoiceStartSelectId;
	private int m_iVoiceDramaId;
	private eSelect m_eVoiceStartSelect;

	private int m_iCharId = -1;
	private int m_iChapterId = 1;
	private int m_iSceneId = 1;
	private string m_strLabel = string.Empty;
	private int m_iSaveId = -1;
	private string m_strRandKey = string.Empty;

	private int m_iGameVersion = 1;
	private Dictionary<int, int>[] m_StillDict = null;
	private int m_iSelectEventId = -1;

	private int m_iAutoCharaId = -1;
	private int m_iAutoChapterId = -1;
	private int m_iAutoSceneId = -1;
	private int m_iAutoCommandId = 0;
	private bool m_bAutoVoiceScenarioFlag = true;
	private int m_iAutoIntimacyAll = 0;
	private bool m_bAutoPrologueFlag = true;

	private int m_iCommandMsgId = -1;
	private int m_iClearFlag = 0;
	private int m_iMovieId = 0;

	private ScriptInfo[] m_ScriptInfoSelect = null;
	/// <summary>
	/// Created non-null at construction, so callers can add to SelectCharaInfoList without
	/// allocating it first.
	/// </summary>
	private List<SelectCharaInfo> m_SelectCharaInfoList = new List<SelectCharaInfo>();

	/*追加38（Prologue） 「プロローグが再生中かどうか」*/
	private bool m_bVoiceScenarioFlag = false;
	private bool m_bPrologueFlag = false;

	/*追加32（Prologue） 「Prologue進行フラグ」*/
	private float m_fProgress = 0;

	private bool m_bSerialCodeFlag = false;
	private string m_strScenarioEndInfo;
	private string m_strScenarioEndSerif;
	
}
