/*
 * Builds and animates the panel for one voice start-select entry, showing either one character or
 * a pair. Start waits for the tables and for iId to be set, then loads each character texture,
 * fills the name, voice-actor and line labels, and shows either the single or the paired objects.
 * OpenWindow and CloseWindow start every part's animation first and then wait for all of them.
 * They set bIsEnd once all parts are done and set bOpen to the resulting state.
 */
using UnityEngine;
using System.Collections;

public class VoicePartWinManager : MonoBehaviour
{
	[SerializeField] private VoicePartStartSelectInOut m_CharaInOut		= null;
	[SerializeField] private VoicePartStartSelectInOut[] m_CharaInOutTwoMan	= null;
	[SerializeField] private PopupAlphaAnimation m_StartButtonInOut		= null;
	[SerializeField] private VoicePartStartSelectInOut m_TitleInOut		= null;
	[SerializeField] private VoicePartStartSelectInOut m_HelpButtonInOut	= null;
	// 無料ボイスかどうか
	[SerializeField] private GameObject m_FreeObj	  = null;
	// タイトル名
	[SerializeField] private UILabel m_uiLabelTitle		  = null;

	/// <summary>
	/// False while an open or close runs, and true once every part has finished.
	/// </summary>
	private bool m_bIsEnd  = false;
	public bool bIsEnd
	{
		get{
			return m_bIsEnd;
		}
	}

	private bool m_bOpen = false;
	public bool bOpen
	{
		get
		{
			return m_bOpen;
		}
	}

	/// <summary>
	/// -10 means no id has been given yet. Start waits while this value holds, so it must be set
	/// through iId before the panel can build.
	/// </summary>
	private int m_iId = -10;
	public int iId
	{
		set
		{
			m_iId = value;
		}
	}

	// One = 1, Two = 2
	private int m_iCharaNum = 0;
	/// <summary>
	/// Set at the top of Start so OpenWindow waits even before the tables load. It is cleared only
	/// after every label is filled.
	/// </summary>
	private bool m_bIsLoading = false;
	/// <summary>
	/// Index 0 is the left slot and 1 the right. The paired branch indexes these by position in
	/// m_CharaInOutTwoMan, so that array can hold at most two entries.
	/// </summary>
	string[] strTitleCharaObjectName = new string[]{ "LeftCharaName", "RightCharaName" };
	string[] strBalloonName = new string[]{ "BalloonLeftObject", "BalloonRightObject" };

	IEnumerator Start()
	{
		m_bIsLoading = true;
		TableData.TebleManager tb = TableData.TebleManager.Instance;


		while( !tb.bLoading ){
			yield return null;
		}

		while( m_iId == -10 ){
			yield return null;
		}
		//ボイスデータベースからＩＤにて検索
		TableData.VoiceStartSelectSerifTableData voiceData = TableData.VoiceStartSelectSerifTableDataManager.Instance.GetData(m_iId);

		// iNum picks the layout: 1 uses m_CharaInOut and the single balloon, and any other value
		// uses the paired objects.
		m_iCharaNum = voiceData.iNum;
		m_FreeObj.SetActive(voiceData.iFree);

		// 掛け合わじゃないとき
		if( voiceData.iNum == 1 ){
			TableData.CharaInfoTableData charaData = TableData.CharaInfoTableDataManager.Instance.GetData(voiceData.iCharaId[0]);

			//テクスチャ差し替え
			string tImage = voiceData.strImage[0];
			Texture2D[] tTexture = new Texture2D[1];
			// The load writes into the one-element array. If the entry stays null, the object
			// keeps whatever texture it already had.
			yield return StartCoroutine( AssetBundleManager.Load<Texture2D>(tImage, tTexture, false, false ) );
			//failSafe
			if( tTexture[0] != null ){
				UITexture uiTextureChara = m_CharaInOut.transform.FindChild("CharaObject").GetComponent<UITexture>();
				uiTextureChara.mainTexture = tTexture[0];
			}
			m_CharaInOut.gameObject.SetActive(true);


			for( int i = 0; i < m_CharaInOutTwoMan.Length; i++ )
			{
				m_CharaInOutTwoMan[i].gameObject.SetActive( false );
			}

			//キャラの名前&Cv登録
			Transform trans		= m_TitleInOut.transform.FindChild( strTitleCharaObjectName[0] );
			{
				UILabel uiLabelName		= trans.FindChild("CharaNameLabel").GetComponent<UILabel>();
				UILabel uiLabelCvName	= trans.FindChild("CVNameLabel").GetComponent<UILabel>();
				UILabel uiLabelCvLabel	= trans.FindChild("CVLabel").GetComponent<UILabel>();
				uiLabelName.text	= charaData.strCharaName;
				// The voice-actor text is split across two labels, so actor X shows as "(CV:"
				// followed by "X)".
				uiLabelCvName.text	= charaData.strCvName + ")";
				uiLabelCvLabel.text	= "(CV:";
			}

			GameObject nameObj	= m_TitleInOut.transform.FindChild(strTitleCharaObjectName[1]).gameObject;
			nameObj.SetActive( false );


			//台詞
			string strSerif = voiceData.strSerif[0];
			UILabel uiLabelSerif	= m_StartButtonInOut.transform.FindChild("BalloonObject/Label").GetComponent<UILabel>();
			uiLabelSerif.text		= strSerif;

			// Hides the left and right balloons of the paired layout, leaving only the single
			// balloon.
			for( int i = 0; i < m_CharaInOutTwoMan.Length; i++ ){
				m_StartButtonInOut.transform.FindChild( strBalloonName[i] ).gameObject.SetActive( false );
			}

		}
		//掛け合わのとき
		else{
			m_CharaInOut.gameObject.SetActive(false);

			for( int i = 0; i < m_CharaInOutTwoMan.Length; i++ )
			{
				m_CharaInOutTwoMan[i].gameObject.SetActive( true );

				TableData.CharaInfoTableData charaData = TableData.CharaInfoTableDataManager.Instance.GetData(voiceData.iCharaId[i]);

				//テクスチャ差し替え
				string tImage = voiceData.strImage[i];
				Texture2D[] tTexture = new Texture2D[1];
				yield return StartCoroutine( AssetBundleManager.Load<Texture2D>(tImage, tTexture, false, false ) );
				//failSafe
				if( tTexture[0] != null ){
					UITexture uiTextureChara = m_CharaInOutTwoMan[i].transform.FindChild("CharaObject").GetComponent<UITexture>();
					uiTextureChara.mainTexture = tTexture[0];
				}


				//キャラの名前&Cv登録
				Transform trans		= m_TitleInOut.transform.FindChild( strTitleCharaObjectName[i] );
				{
					UILabel uiLabelName		= trans.FindChild("CharaNameLabel").GetComponent<UILabel>();
					UILabel uiLabelCvName	= trans.FindChild("CVNameLabel").GetComponent<UILabel>();
					UILabel uiLabelCvLabel	= trans.FindChild("CVLabel").GetComponent<UILabel>();
					uiLabelName.text	= charaData.strCharaName;
					uiLabelCvName.text	= charaData.strCvName + ")";
					uiLabelCvLabel.text	= "(CV:";
				}
				GameObject BalloonObj	= m_StartButtonInOut.transform.FindChild(strBalloonName[i]).gameObject;
				BalloonObj.SetActive( true );

				//台詞
				string strSerif = voiceData.strSerif[i];
				UILabel uiLabelSerif	= BalloonObj.transform.FindChild("Label").GetComponent<UILabel>();
				uiLabelSerif.text		= strSerif;
			}
			// Hides the single balloon so only the per-character balloons show.
			m_StartButtonInOut.transform.FindChild( "BalloonObject" ).gameObject.SetActive( false );
		}

		m_uiLabelTitle.text = voiceData.strTitle;
		m_bIsLoading = false;
	}


	void Update ()
	{

	}
		

	/// <summary>
	/// OpenWindow
	/// </summary>
	public IEnumerator OpenWindow()
	{
		while( m_bIsLoading ) {
			yield return null;
		}

		// Cleared before starting, so callers polling bIsEnd do not see the previous finish.
		m_bIsEnd = false;

		StartCoroutine(m_TitleInOut.OpenWindow());
		StartCoroutine(m_HelpButtonInOut.OpenWindow());
		StartCoroutine( m_StartButtonInOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN, 0) );

		// Uses the same m_iCharaNum test as Start, so the objects animated here are the ones Start
		// made active.
		if( m_iCharaNum == 1 ){
			StartCoroutine(m_CharaInOut.OpenWindow());
		}
		else {
			for( int i = 0; i < m_CharaInOutTwoMan.Length; i++ )
			{
				StartCoroutine(m_CharaInOutTwoMan[i].OpenWindow());
			}
		}

		// Waiting on each part in turn still ends only after all of them have finished.
		while( !m_TitleInOut.bIsEnd ) {
			yield return null;
		}

		while( !m_HelpButtonInOut.bIsEnd ) {
			yield return null;
		}

		while( !m_StartButtonInOut.IsEnd ) {
			yield return null;
		}

		if( m_iCharaNum == 1 ){
			while( !m_CharaInOut.bIsEnd ) {
				yield return null;
			}
		}
		else {
			for( int i = 0; i < m_CharaInOutTwoMan.Length; i++ )
			{
				while( !m_CharaInOutTwoMan[i].bIsEnd ) {
					yield return null;
				}
			}
		}

		m_bIsEnd = true;

		m_bOpen = true;
	}

	/// <summary>
	/// CloseWindow
	/// </summary>
	public IEnumerator CloseWindow()
	{
		// Mirrors OpenWindow with the closing animations; bOpen turns false only after every part
		// has ended.
		m_bIsEnd = false;
		
		StartCoroutine(m_TitleInOut.CloseWindow());
		StartCoroutine(m_HelpButtonInOut.CloseWindow());
		StartCoroutine( m_StartButtonInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT, 0) );
		
		if( m_iCharaNum == 1 ){
			StartCoroutine(m_CharaInOut.CloseWindow());
		}
		else {
			for( int i = 0; i < m_CharaInOutTwoMan.Length; i++ )
			{
				StartCoroutine(m_CharaInOutTwoMan[i].CloseWindow());
			}
		}
		
		while( !m_TitleInOut.bIsEnd ) {
			yield return null;
		}
		
		while( !m_HelpButtonInOut.bIsEnd ) {
			yield return null;
		}
		
		while( !m_StartButtonInOut.IsEnd ) {
			yield return null;
		}
		
		if( m_iCharaNum == 1 ){
			while( !m_CharaInOut.bIsEnd ) {
				yield return null;
			}
		}
		else {
			for( int i = 0; i < m_CharaInOutTwoMan.Length; i++ )
			{
				while( !m_CharaInOutTwoMan[i].bIsEnd ) {
					yield return null;
				}
			}
		}
		
		m_bIsEnd = true;
		
		m_bOpen = false;
	}
}
