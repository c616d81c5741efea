/*
 * Shows a grid of still thumbnails for the selected character and opens a still in the viewer when
 * an unlocked one is tapped. Start waits for the script resources, groups every still by character
 * into m_stillList, and collects each character's unlocked event stills. It then sets each
 * character's slot count to the fixed non-event count plus those event stills. ChangeSelectChara
 * grows or shrinks the button pool to that count and loads thumbnails one at a time.
 * OnClickStillButton maps a slot back to its still with the same index rule and hands the path to
 * WindowJump.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.IO;

/************************************************
 *スチル一緒丈の画面
 ***********************************************/
public class AlbumStillWinManager : AlbumBaseWindow
{
	//スチル情報
	private class StillInfo
	{
		public GameObject m_Obj;	//スチル画像ボタン
		public UIButton m_Button;	//ボタン
		public UITexture m_uiTextre;//スチル画像
		/// <summary>
		/// Set only once a thumbnail has loaded; OnClickStillButton ignores slots where this is
		/// false.
		/// </summary>
		public bool m_bOpen;		//開放フラグ
	}


	//サムネール
	private class StillResourcesInfo
	{
		/// <summary>
		/// Compared against the ids in Receiver's per-character m_iStillId list to decide what is
		/// unlocked.
		/// </summary>
		public int m_iId;
		public string m_strPath; //パス
		public string m_strThum; //サムネイル

		public override string ToString()
		{
			return string.Format("[StillResourcesInfo] ID = {0}; Path = {1}; Thum = {2}", m_iId, m_strPath, m_strThum);
		}
	}

	//管理用
	private static int NormalStillCount = 10;
	private static int HarlemStillCount = 5;
	/// <summary>
	/// With the values here this is 15: slots 0–14 follow m_stillList order, and later slots hold
	/// event stills.
	/// </summary>
	private static int NonEventStillCount = NormalStillCount + HarlemStillCount;
	[SerializeField]
	private int m_iItemNum = 10;

	//スチル情報
	[SerializeField]
	private GameObject m_ParentObj;	//親オブジェクト
	[SerializeField]
	private GameObject m_ItemBaseObj;	//スチル画像基盤ボタン
	/// <summary>
	/// One entry per on-screen slot. The first m_iItemNum entries are pre-placed children, and any
	/// beyond that are instantiated by ChangeSelectChara.
	/// </summary>
	private System.Collections.Generic.List<StillInfo> m_StillList = new System.Collections.Generic.List<StillInfo>();	//表示用


	//スチルデータ
	private System.Collections.Generic.List<StillResourcesInfo>[] m_stillList = new System.Collections.Generic.List<StillResourcesInfo>[StaticDataInfo.CHARA_MAX_NUM];		    //スチルデータ

	/// <summary>
	/// Per character, the slot index where event stills begin; Start fills it from
	/// NonEventStillCount.
	/// </summary>
	private int[] m_CharaNonEventStillCount = new int[StaticDataInfo.CHARA_MAX_NUM];

	/// <summary>
	/// Per character, only the event stills whose ids appear in m_iStillId, in m_iStillId order;
	/// slot nonEvent+k shows entry k.
	/// </summary>
	private System.Collections.Generic.List<System.Collections.Generic.List<StillResourcesInfo>> m_CharaOpenEventStillList = new System.Collections.Generic.List<System.Collections.Generic.List<StillResourcesInfo>>();

	//選択キャラ用
	[SerializeField]
	private AlbumCharaSelectWinManager m_CharaSelectWinManager;	//遷移先スクリプト
	[SerializeField]
	private AlbumStillShowWinManager m_StillShowWinManager;	//遷移先スクリプト

	[SerializeField]
	private FooterButtons m_FooterButton;
	private int m_iCharaId;	//おきるチェックに使用
	/// <summary>
	/// Raised on every character change. A running load that sees a different value after a yield
	/// stops, so an older load cannot overwrite newer thumbnails.
	/// </summary>
	private int m_iChangeGen;	//キャラ変更の世代
	private float m_fSizeItemH; //スチル画像のサイズ
	private float m_fSizeItemW; //スチル画像のサイズ

	private bool m_Quit;		//オブジェクト解放の時に使用

	[SerializeField]
	private GameObject m_ScrollViewObj;
	private UIPanel m_ScrollPanel;
	private Vector3 m_vScrollPosDefult;
	private Vector2 m_vScrollPanelPosDefult;
	/// <summary>
	/// Placeholder texture taken from the first pre-placed button; it is shown for locked slots.
	/// </summary>
	private Texture m_NoneText;

	private float m_fSizeW;
	private float m_fSizeH;

	private void Awake(){
		m_ScrollPanel = m_ScrollViewObj.GetComponent<UIPanel>();
		m_vScrollPosDefult = m_ScrollViewObj.transform.localPosition;
		m_vScrollPanelPosDefult = m_ScrollPanel.clipOffset;
	}

	// Use this for initialization
	IEnumerator Start ()
	{
		// ScriptRes comes from the base window and may not exist yet, so nothing below runs until
		// it does.
		while (ScriptRes == null){
			yield return null;
		}

		for (int i = 0; i < StaticDataInfo.CHARA_MAX_NUM; ++i)
		{
			m_stillList[i] = new System.Collections.Generic.List<StillResourcesInfo>();

            m_CharaOpenEventStillList.Add(new System.Collections.Generic.List<StillResourcesInfo>());
		}

		foreach (ADVGameEditorScript.ScriptResourceStill sData in ScriptRes.list_Still)
		{
			// Keeps only the bare file name. For example, "a\b\still01.png" becomes
			// "a/b/still01.png"; Substring from the last slash gives "/still01.png", and
			// Substring(1, 7) gives "still01".
			string strPath = sData.FilePath.Replace("\\","/");
			int iNameNum = strPath.LastIndexOf("/");
			strPath = strPath.Substring(iNameNum);
			int inum = strPath.IndexOf(".") - 1;
			strPath = strPath.Substring(1,inum);

			string strThum = sData.ThumbPath;
			// Same trimming as the file path, but it splits on backslashes only, with no slash
			// replacement.
			iNameNum = strThum.LastIndexOf("\\");
			strThum = strThum.Substring(iNameNum);
			inum = strThum.IndexOf(".") - 1;
			strThum = strThum.Substring(1,inum);

			
			StillResourcesInfo info = new StillResourcesInfo();
			info.m_iId = sData.Id;
			info.m_strPath = strPath;
			info.m_strThum = strThum;
			// Stills are appended in list_Still order, so a still's index within its character's
			// list follows that order.
			m_stillList[sData.CharacterID].Add(info);
		}

		for (int i = 0; i < StaticDataInfo.CHARA_MAX_NUM; ++i)
        {
            for(int j = 0; j < Receiver.m_AlbumCharaInfoList[i].m_iStillId.Length; ++j)
            {
                int iIndex = m_stillList[i].FindIndex(index => index.m_iId == Receiver.m_AlbumCharaInfoList[i].m_iStillId[j]);
                // Skips ids with no match and matches in the first NonEventStillCount positions,
                // which the fixed slots already cover.
                if(iIndex < 0 || iIndex < NonEventStillCount)
                {
                    continue;
                }

                m_CharaOpenEventStillList[i].Add(m_stillList[i][iIndex]);
            }

			Receiver.m_AlbumCharaInfoList[i].m_iStillNum = NonEventStillCount;
			m_CharaNonEventStillCount[i] = Receiver.m_AlbumCharaInfoList[i].m_iStillNum;
			// For example, two unlocked event stills give 15 + 2 = 17 slots for that character.
			Receiver.m_AlbumCharaInfoList[i].m_iStillNum += m_CharaOpenEventStillList[i].Count;
		}


		//スチルアイテム生成
		for(int i = 0; i < m_iItemNum; i ++)
		{
			StillInfo info = new StillInfo();
            // The pre-placed buttons must be named "Button0" through "Button" + (m_iItemNum − 1)
            // under m_ParentObj.
            info.m_Obj = m_ParentObj.transform.Find("Button"+i.ToString()).gameObject;
            info.m_Button = info.m_Obj.GetComponent<UIButton>();
			info.m_uiTextre = info.m_Obj.transform.Find("Texture").GetComponent<UITexture>();

			info.m_bOpen = false;
			ButtonActionColl button = info.m_Obj.GetComponent<ButtonActionColl>();
			// The slot index is passed as an int argument to OnClickStillButton.
			button.Set("OnClickStillButton",i,ButtonActionColl.eArgumentType.INT, this.gameObject, null);

			m_StillList.Add(info);
		}

		m_NoneText = m_StillList[0].m_uiTextre.mainTexture;
		// Grid cell sizes are used to place the extra buttons that ChangeSelectChara instantiates
		// by hand.
		m_fSizeItemH = m_ParentObj.GetComponent<UIGrid>().cellHeight;
		m_fSizeItemW = m_ParentObj.GetComponent<UIGrid>().cellWidth;

	}

	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// When the application quits, OnApplicationQuit has already unloaded assets and set m_Quit, so
	/// this skips a second unload.
	/// </summary>
	private void OnDestroy(){
		if(!m_Quit){
			EndQuit ();
		}
	}

	private void OnApplicationQuit(){
		m_Quit = true;
		EndQuit ();
	}

	private void EndQuit(){
		Resources.UnloadUnusedAssets ();
	}

	//キャラ変更関係
	public override IEnumerator ChangeSelectChara(int iNum)
	{
		// Resets the scroll view and clip offset so each character starts at the top of the grid.
		m_ScrollViewObj.transform.localPosition = m_vScrollPosDefult + new Vector3(1,1);
		m_ScrollPanel.clipOffset = m_vScrollPanelPosDefult;
		Resources.UnloadUnusedAssets ();

		m_iCharaId = iNum;	//キャラナンバーの保存
		int iGen = ++m_iChangeGen;

		// Grows or shrinks the button pool so its length equals this character's slot count.
		if(Receiver.m_AlbumCharaInfoList[iNum].m_iStillNum > m_StillList.Count)
		{

			//アイテム生成
			int iCount = m_StillList.Count;
			for(int i = iCount; i < Receiver.m_AlbumCharaInfoList[iNum].m_iStillNum; i ++)
			{
				GameObject obj = Instantiate (m_ItemBaseObj) as GameObject;
				obj.name = "StillObj"+i.ToString();

				obj.transform.parent = m_ParentObj.transform;
				Vector3 vPos = obj.transform.localPosition;
				vPos = Vector3.zero;

				// Four columns. From slot 10 on, NormalStillCount % 4 = 2 is added, so later
				// stills begin a new row: slot 9 sits at row 2, column 1, but slot 10 maps to (10
				// + 2) → row 3, column 0.
				int needNextRawCount = i < NormalStillCount ? 0 : NormalStillCount % 4;
				vPos.y = -m_fSizeItemH *((i + needNextRawCount) /4);
				vPos.x = m_fSizeItemW * ((i + needNextRawCount) % 4);
				obj.transform.localPosition = vPos;

				obj.transform.localScale = Vector3.one;
				obj.SetActive(true);

				StillInfo info = new StillInfo();
                info.m_Obj = obj;
                info.m_Button = obj.GetComponent<UIButton>();
                info.m_uiTextre = obj.transform.Find("Texture").GetComponent<UITexture>();

				ButtonActionColl button = info.m_Obj.GetComponent<ButtonActionColl>();
				button.Set("OnClickStillButton",i,ButtonActionColl.eArgumentType.INT, this.gameObject, null);

				//ボタンリストに追加
				m_StillList.Add(info);
			}
		}
		else if(Receiver.m_AlbumCharaInfoList[iNum].m_iStillNum < m_StillList.Count)
		{
			int iCount = m_StillList.Count - 1;
			// Removes from the end downward so the lower indices still being visited stay valid.
			for(int i = iCount; i >= Receiver.m_AlbumCharaInfoList[iNum].m_iStillNum; i --)
			{
                Destroy(m_StillList[i].m_Obj);
				m_StillList.Remove(m_StillList[i]);
			}
		}

        int nonEventStillCount = m_CharaNonEventStillCount[iNum];
		for(int i = 0; i < m_StillList.Count; i++)
		{
			int[] list = Receiver.m_AlbumCharaInfoList[iNum].m_iStillId;
			string thumPath = string.Empty;
            // Event slots take their thumbnail from the unlocked list. Every other slot is checked
            // against m_stillList and the unlocked id list.
            if (i >= nonEventStillCount && i - nonEventStillCount < m_CharaOpenEventStillList[iNum].Count)
            {
				thumPath = m_CharaOpenEventStillList[iNum][i - nonEventStillCount].m_strThum;
            }
            else
			{
				// Missing or locked stills show the placeholder and stay closed, and no load is
				// started for them.
				if (m_stillList[iNum].Count <= i || System.Array.IndexOf(list, m_stillList[iNum][i].m_iId) == -1)
				{
					m_StillList[i].m_uiTextre.mainTexture = m_NoneText;
					m_StillList[i].m_bOpen = false;
					continue;
				}

				thumPath = m_stillList [iNum] [i].m_strThum;
			}

			Texture2D[] tData = new Texture2D[1];
			// Thumbnails load one after another. Each yield gives another ChangeSelectChara call a
			// chance to run.
			yield return StartCoroutine (AssetBundleManager.Load<Texture2D> (thumPath, tData));
			// A newer character change has started, so this older load stops before it can write a
			// texture.
			if (iGen != m_iChangeGen) yield break;
			Texture2D text = tData[0];

			m_StillList[i].m_uiTextre.mainTexture = text;
			m_StillList[i].m_bOpen = true;
		}
	}

	//遷移
	private IEnumerator WindowJump(string strFileName)
	{
        //他の画面を強制的に消す
		SingletonMonoBehaviour<Applications>.Instance.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
        // The character select and footer close in parallel with this window's own close
        // animation. Both are waited for before the viewer opens.
        StartCoroutine(m_CharaSelectWinManager.CloseWindow());
        StartCoroutine(m_FooterButton.ButtonInOut(PopupPosAnimation.FadeInOut.OUT));

		//終了に呼ぶ
		yield return StartCoroutine(CloseWindow());

		while(!m_CharaSelectWinManager.IsEnd) yield return null;
		while (!m_FooterButton.IsButtonInOutEnd()) yield return null;


		yield return StartCoroutine(m_StillShowWinManager.OpenWindow(strFileName));
		// Input was masked at the start so nothing can be tapped during the transition. It is
		// restored only after the viewer has opened.
		SingletonMonoBehaviour<Applications>.Instance.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);
	}

	//スチルボタンをタップ
	private void OnClickStillButton(object obj)
	{
		int iId = (int)obj;

		if(m_StillList[iId].m_bOpen)
		{
			int nonEventStillCount = m_CharaNonEventStillCount[m_iCharaId];
			// Uses the same slot-to-still mapping as ChangeSelectChara: slots at or past the
			// non-event count index into the unlocked event list.
			StillResourcesInfo still = iId >= nonEventStillCount ? m_CharaOpenEventStillList[m_iCharaId][iId - nonEventStillCount] : m_stillList[m_iCharaId][iId];

			Debug.LogWarning("スチル画像がタップされた:" + m_iCharaId + " " + iId + " " + still.m_strPath);


			//ＧＡ解析用
			string tGA_Category = "アルバム";
			string tGA_Action = "スチル閲覧";
			// The analytics label is the character name and the still's file name joined by a
			// colon.
			string tGA_Label = TableData.CharaInfoTableDataManager.Instance.GetData(m_iCharaId).strCharaName + ":" + still.m_strPath;
			SingletonMonoBehaviour<Applications>.Instance.GA_LogEvent(tGA_Category, tGA_Action, tGA_Label);

			StartCoroutine(WindowJump(still.m_strPath));


		}
	}

	public override IEnumerator OpenWindow(int iNum)
	{
		// Activated first, as a coroutine cannot start on an inactive object. Not awaited, so
		// thumbnails keep loading while the open animation plays.
		gameObject.SetActive(true);
		StartCoroutine(ChangeSelectChara(iNum));

		yield return StartCoroutine(OpenAnimation(eAnimeType.ALL));
	}

	public override IEnumerator CloseWindow()
	{
		yield return StartCoroutine(CloseAnimation(eAnimeType.ALL));
	}
}
