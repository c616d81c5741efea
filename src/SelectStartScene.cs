/*
 * Runs the start-select screen. Start enables or greys the harem button from the "default" app
 * config and waits for the tables to load. It then fetches top and start-select data from the
 * server, greys the load button when there are no saves, and fades the title and main window in.
 * m_eState records which panel is in front (main window, save list or harem window), so
 * SceneCallback closes the right one before a scene change. Button handlers start coroutines that
 * fade panels, switch the camera event mask off during transitions, fill AppUserData from the
 * chosen save and ask Applications to jump scenes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectStartScene : BaseScene
{
	[SerializeField]
	private PopupPosAnimation m_TitleInOut;
	[SerializeField]
	private PopupAlphaAnimation m_WinInOut;
	[SerializeField]
	private SaveListWinManager m_SaveListWinManager;
	[SerializeField]
	private SaveDataDeciisionWinManager m_SaveDailogWinManager;
	[SerializeField]
	private FooterButtons m_FooterButtons;
	[SerializeField]
	private HaremWinManager m_HaremWinManager;
	[SerializeField]
	private SerialCodeScenarioWinManager m_ScenarioWinManager;
	[SerializeField]
	private PopupAlphaAnimation m_HaremInfoInOut;
	/// <summary>
	/// Which panel is showing. SceneCallback branches on it, and SaveSelectClose and SpClose set it
	/// back to SELECT_START once the main window is back.
	/// </summary>
	private eState m_eState;
	/// <summary>
	/// WindowInOut casts these values straight into PopupPosAnimation.FadeInOut and
	/// PopupAlphaAnimation.FadeInOut, so IN and OUT must keep the same numeric order as the members
	/// of those enums.
	/// </summary>
	private enum eInOut
	{
		IN,
		OUT,
	};
	private enum eState
	{
		SELECT_START,
		SELECT_SAVE,
		SELECT_SP,
	};

	IEnumerator Start()
	{
		// ハーレムだけはプレステージをちょっと確認して
		// OFFならライコはOFFでチラ見え禁止にします
		if (m_WinInOut != null)
		{
			// Any nonzero iHaremEnable counts as enabled; only exactly 0 greys the button out.
			bool tFlag = false;
			TableData.AppConfigTableData tConfig = TableData.AppConfigTableDataManager.Instance.GetData("default");
			if(tConfig.iHaremEnable == 0)
			{
				tFlag = false;
			}
			else
			{
				tFlag = true;
			}
			// If the child is missing, the button keeps its scene defaults; if it exists, its
			// UIButton and tweenTarget sprite are used without null checks.
			Transform trans = m_WinInOut.transform.FindChild("SecretButton");
			if (trans != null)
			{
				BoxCollider tCollider = trans.gameObject.GetComponent<BoxCollider>();
				UIButton tButton = trans.gameObject.GetComponent<UIButton>();
				UISprite tSprite = tButton.tweenTarget.GetComponent<UISprite>();
				if (!tFlag)
				{
					// プレステージの設定が0（実装OFF）だったら止める
					tCollider.enabled = false;
					tButton.defaultColor = Color.gray;
					tButton.disabledColor = Color.gray;
					tSprite.color = Color.gray;
					tSprite.spriteName = "select_start_harlem_button_off";
				}
				else
				{
					// プレステージの設定が1（実装ON）だったら復活させる
					tCollider.enabled = true;
					tButton.defaultColor = Color.white;
					tButton.disabledColor = Color.white;
					tSprite.color = Color.white;
					tSprite.spriteName = "SelectStartHarlem";
				}
			}
		}
		StartOn();
		m_App.ShowHideLoading(true, 0.0f);
		// Polls once per frame until the table manager reports bLoading true, so nothing below
		// reads tables or the server before they are ready.
		while (!TableData.TebleManager.Instance.bLoading)
		{
			yield return null;
		}
		m_eState = eState.SELECT_START;
		// The callbacks are attached only after loading, so footer or scenario buttons cannot
		// trigger SceneCallback before m_eState is set.
		m_FooterButtons.Callback = SceneCallback;
		m_ScenarioWinManager.Callback = SceneCallback;
		// Intimacy is reset to 0 every time this screen starts.
		m_App.AppUserData.iIntimacy = 0;
		// Topのデータ取得
		if (m_FooterButtons != null)
		{
			TopReceiver topReceiver = new TopReceiver();
			// Resends until the status is 200, with no retry limit or delay; while the server
			// keeps failing, the screen stays on the loading display.
			while (topReceiver.iError != 200)
			{
				yield return StartCoroutine(ServerManager.Instance.SendAndReceive(topReceiver));
			}
			// Each footer button shows its new-icon badge according to the matching flag from the
			// top response.
			m_FooterButtons.SetShowNewIcon(FooterButtons.eButtonType.ALBUM, topReceiver.bAlbum);
			m_FooterButtons.SetShowNewIcon(FooterButtons.eButtonType.TICKET, topReceiver.bPresent);
			m_FooterButtons.SetShowNewIcon(FooterButtons.eButtonType.MENU, topReceiver.bInfo);
		}

		StartSelectReceiver Receiver = new StartSelectReceiver();
		while (Receiver.iError != 200)
		{
			yield return StartCoroutine(ServerManager.Instance.SendAndReceive(Receiver));
		}
		// The harem window reads per-character clear info from this dictionary, so it must be
		// assigned before that window is opened.
		m_HaremWinManager.CharaClearInfoDic = Receiver.CharaClearDic;

		while (!m_SaveListWinManager.bStartOk) yield return null;
		//サーバーデータ待ち

		if (m_SaveListWinManager.iSaveNum <= 0)
		{
			// With zero saves, the load button is greyed out and its collider disabled, so it
			// cannot be tapped; OnClickSaveDataSelectButton also checks the count.
			Transform trans = m_WinInOut.transform.FindChild("LoadButton");
			if (trans != null)
			{
				BoxCollider tCollider = trans.gameObject.GetComponent<BoxCollider>();
				UIButton tButton = trans.gameObject.GetComponent<UIButton>();
				UISprite tSprite = tButton.tweenTarget.GetComponent<UISprite>();
				tCollider.enabled = false;
				tButton.defaultColor = Color.gray;
				tButton.disabledColor = Color.gray;
				tSprite.color = Color.gray;
			}
		}
		// Loading is hidden before the fade-in, and the message log and voice flag are cleared
		// only after the window is fully in.
		m_App.ShowHideLoading(false, 0.0f);
		yield return StartCoroutine(WindowInOut(eInOut.IN));
		Applications.Instance.ClearMessageLog();
		Applications.Instance.AppUserData.bVoiceScenarioFlag = false;
		StartOff();
		m_App.FooterFlag = true;//FooterManagerでシーンごとに有無が変わる
	}

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// Handed to the footer and scenario windows as their callback. Before they change scenes, it
	/// closes whichever panel m_eState names. For CHARA_INTRODUCTION, the footer slides out at the
	/// same time as the panel closes, and the method returns only after both have finished.
	/// </summary>
	public IEnumerator SceneCallback(SceneID eType)
	{
		if (eType == SceneID.CHARA_INTRODUCTION)
		{
			StartCoroutine(m_FooterButtons.ButtonInOut(PopupPosAnimation.FadeInOut.OUT));
		}

		if (m_eState == eState.SELECT_START)
		{
			yield return StartCoroutine(WindowInOut(eInOut.OUT));
		}
		else if (m_eState == eState.SELECT_SP)
		{
			yield return StartCoroutine(m_HaremWinManager.FadeInOut(PopupAlphaAnimation.FadeInOut.OUT));
		}
		else
		{
			yield return StartCoroutine(m_SaveListWinManager.CloseWindow());
		}
		if (eType == SceneID.CHARA_INTRODUCTION)
		{
			while (!m_FooterButtons.InOutEnd())
			{
				yield return null;
			}
		}
	}


	/// <summary>
	/// Both animations start together and each is awaited in turn, so the method ends when the
	/// slower of the two has finished.
	/// </summary>
	private IEnumerator WindowInOut(eInOut inout)
	{
		StartCoroutine(m_TitleInOut.FadeStart((PopupPosAnimation.FadeInOut)inout, 0.0f));
		StartCoroutine(m_WinInOut.FadeStart((PopupAlphaAnimation.FadeInOut)inout, 0.0f));
		while (!m_TitleInOut.IsEnd)
		{
			yield return null;
		}
		while (!m_WinInOut.IsEnd)
		{
			yield return null;
		}
	}

	/// <summary>
	/// The main window must be fully faded out before Applications receives the SceneJump message.
	/// </summary>
	private IEnumerator SceneJump(SceneID NextId)
	{
		yield return StartCoroutine(WindowInOut(eInOut.OUT));
		Applications.Instance.SendMessage("SceneJump", NextId);
	}
	/// <summary>
	/// Closes the dialog and the save list in parallel and waits for both. It then enters the ADV
	/// scene with the AppUserData that SaveInfoSet already filled in.
	/// </summary>
	private IEnumerator SceneJumpSaveDate()
	{
		StartCoroutine(m_SaveDailogWinManager.CloseWindow());
		StartCoroutine(m_SaveListWinManager.CloseWindow());

		while (!m_SaveListWinManager.bIsEnd) yield return null;
		while (!m_SaveDailogWinManager.bIsEnd) yield return null;
		Applications.Instance.SendMessage("SceneJump", SceneID.GAME_TO_ADV);

	}
	/// <summary>
	/// The camera event mask stays off from the fade-out until the list is open, so taps cannot
	/// start an overlapping transition.
	/// </summary>
	private IEnumerator SaveSelectJump()
	{
		m_App.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
		yield return StartCoroutine(WindowInOut(eInOut.OUT));
		yield return StartCoroutine(m_SaveListWinManager.OpenWindow());
		m_App.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);
	}
	/// <summary>
	/// Runs SaveSelectJump in reverse; the state returns to SELECT_START only after the main window
	/// is back.
	/// </summary>
	private IEnumerator SaveSelectClose()
	{
		yield return StartCoroutine(m_SaveListWinManager.CloseWindow());
		yield return StartCoroutine(WindowInOut(eInOut.IN));
		m_eState = eState.SELECT_START;
	}
	/// <summary>
	/// The argument must be a boxed int (the tapped slot index); any other type makes the cast
	/// throw.
	/// </summary>
	void OnClickSaveButton(object obj)
	{
		int iNum = (int)obj;
		StartCoroutine(SaveInfoSet(iNum));
	}

	/// <summary>
	/// Maps a tapped slot to save data. When an auto-save exists (iAutoChapterId &gt; 0), slot 0 is
	/// the auto-save and the other slots sit one place after their m_SaveList entry. Without an
	/// auto-save, slots map directly. For example, with an auto-save, slot 3 reads m_SaveList[2];
	/// without one, it reads m_SaveList[3].
	/// </summary>
	private IEnumerator SaveInfoSet(int iNum)
	{
		// The unshifted slot index is kept because m_SaveItemInfo, used for the dialog title, is
		// indexed by slot and not by m_SaveList position.
		int iId = iNum	;	// 元番号
		
		if (iNum == 0)
		{
			// 自動セーブの時に自動セーブデータがあったら
			if (m_App.AppUserData.iAutoChapterId > 0)
				{
				// Only the auto-save path resets iMovieId and iClearFlag; every path sets
				// iCommandMsgId to -1 only here and in the first-save branch.
				m_App.AppUserData.iCommandMsgId = -1;
				m_App.AppUserData.iMovieId = 0;
				m_App.AppUserData.iClearFlag = 0;
				
				m_App.AppUserData.iSaveId = -10;	// 自動セーブのSaveId
				m_App.AppUserData.iChapterId = m_App.AppUserData.iAutoChapterId;
				m_App.AppUserData.iSceneId = m_App.AppUserData.iAutoSceneId;
				m_App.AppUserData.iCommandId = m_App.AppUserData.iAutoCommandId;
				m_App.AppUserData.iCharId = m_App.AppUserData.iAutoCharaId;
				m_App.AppUserData.bVoiceScenarioFlag = m_App.AppUserData.bAutoVoiceScenarioFlag;
				m_App.AppUserData.bPrologueFlag = m_App.AppUserData.bAutoPrologueFlag;
				// Intimacy comes from the auto-saved copy, so no server request is made in this
				// branch.
				m_App.AppUserData.iIntimacyAll = m_App.AppUserData.iAutoIntimacyAll;
				}
			else// なければ自動セーブ枠はないので先頭のセーブデータを使う
				{
				m_App.AppUserData.iCommandMsgId = -1;
				m_App.AppUserData.iSaveId = m_SaveListWinManager.Receiver.m_SaveList[iNum].m_iId;
				m_App.AppUserData.iChapterId = m_SaveListWinManager.Receiver.m_SaveList[iNum].m_iChapterId;
				m_App.AppUserData.iSceneId = m_SaveListWinManager.Receiver.m_SaveList[iNum].m_iSectionId;
				m_App.AppUserData.iCommandId = m_SaveListWinManager.Receiver.m_SaveList[iNum].m_iCommandId;
				m_App.AppUserData.iCharId = m_SaveListWinManager.Receiver.m_SaveList[iNum].m_iCharId;
				if (m_SaveListWinManager.Receiver.m_SaveList[iNum].m_iVoiceFlag == 0)	m_App.AppUserData.bVoiceScenarioFlag = false;
				else																	m_App.AppUserData.bVoiceScenarioFlag = true;
				
				if (m_SaveListWinManager.Receiver.m_SaveList[iNum].m_iPrologueFlag == 0)	m_App.AppUserData.bPrologueFlag = false;
				else																		m_App.AppUserData.bPrologueFlag = true;
				
				//現在選び中のキャラの親密度だけ取得する
				AdvClosenessReceiver Receiver = new AdvClosenessReceiver(m_App.AppUserData.iSaveId);
				// Fetches closeness values for the chosen save id, retrying until status 200.
				while (Receiver.iError != 200)
				{
					yield return StartCoroutine(ServerManager.Instance.SendAndReceive(Receiver));
				}

				// Starts at 0, so a character with no entry ends with intimacy 0; when a key
				// matches iCharId, its value is taken.
				m_App.AppUserData.iIntimacyAll = 0;
				foreach (var info in Receiver.GetIntimacyInfoDic)
				{
					if (m_App.AppUserData.iCharId == info.Key)
					{
						m_App.AppUserData.iIntimacyAll = info.Value;
					}
				}
			}
		}
		else
		{
			// The auto-save occupies slot 0, so slot 1 becomes m_SaveList[0].
			if ( m_App.AppUserData.iAutoChapterId > 0 ) iNum --;	// 自動セーブがあったら-1ズレるので

			m_App.AppUserData.iSaveId = m_SaveListWinManager.Receiver.m_SaveList[iNum].m_iId;
			m_App.AppUserData.iChapterId = m_SaveListWinManager.Receiver.m_SaveList[iNum].m_iChapterId;
			m_App.AppUserData.iSceneId = m_SaveListWinManager.Receiver.m_SaveList[iNum].m_iSectionId;
			m_App.AppUserData.iCommandId = m_SaveListWinManager.Receiver.m_SaveList[iNum].m_iCommandId;
			m_App.AppUserData.iCharId = m_SaveListWinManager.Receiver.m_SaveList[iNum].m_iCharId;
			if (m_SaveListWinManager.Receiver.m_SaveList[iNum].m_iVoiceFlag == 0)
				m_App.AppUserData.bVoiceScenarioFlag = false;
			else 
				m_App.AppUserData.bVoiceScenarioFlag = true;

			if (m_SaveListWinManager.Receiver.m_SaveList[iNum].m_iPrologueFlag == 0)
				m_App.AppUserData.bPrologueFlag = false;
			else 
				m_App.AppUserData.bPrologueFlag = true;

			//現在選び中のキャラの親密度だけ取得する
			AdvClosenessReceiver Receiver = new AdvClosenessReceiver(m_App.AppUserData.iSaveId);
			while (Receiver.iError != 200)
			{
				yield return StartCoroutine(ServerManager.Instance.SendAndReceive(Receiver));
			}
			Debug.LogWarning("Dec:" + Receiver.GetIntimacyInfoDic.Count);
			m_App.AppUserData.iIntimacyAll = 0;
			foreach (var info in Receiver.GetIntimacyInfoDic)
			{
				Debug.LogWarning("Key:" + info.Key + " Value:" + info.Value);
				if (m_App.AppUserData.iCharId == info.Key)
				{
					m_App.AppUserData.iIntimacyAll = info.Value;

				}
			}
		}
		// The dialog opens only after AppUserData and intimacy are set, so answering Yes jumps
		// with complete data.
		StartCoroutine(m_SaveDailogWinManager.OpenWindow(m_SaveListWinManager.m_SaveItemInfo[iId].strTitle));
	}

	public void OnClickDialogYesButton()
	{
		StartCoroutine(SceneJumpSaveDate());
	}
	public void OnClickDialogNoButton()
	{
		StartCoroutine(m_SaveDailogWinManager.CloseWindow());
	}
	public void OnClickBackButton()
	{
		StartCoroutine(SceneJump(SceneID.TOP_TO_HOME));
	}
	/// <summary>
	/// The camera event mask is switched off and not restored here, since the scene is left. The
	/// prologue flag is set after ADVStartInit has run.
	/// </summary>
	public void OnClickNewGameButton()
	{
		Applications.Instance.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
		Applications.Instance.ADVStartInit();
		m_App.AppUserData.bPrologueFlag = true;
		StartCoroutine(SceneJump(SceneID.GAME_TO_ADV));
	}
	/// <summary>
	/// The state switches to SELECT_SAVE at once, before the transition ends, so a SceneCallback
	/// during the fade closes the save list.
	/// </summary>
	public void OnClickSaveDataSelectButton()
	{
		Applications.Instance.ADVStartInit();
		if (m_SaveListWinManager.iSaveNum > 0)
		{
			StartCoroutine(SaveSelectJump());
			m_eState = eState.SELECT_SAVE;
		}
	}
	public void OnClickSpButton()
	{
		StartCoroutine(SpOpen());
	}
	public void OnClickHaremTutorialButton()
	{
		StartCoroutine(HaremTutorialInOut(PopupAlphaAnimation.FadeInOut.IN));
	}
	public void OnClickHaremCloseButton()
	{
		StartCoroutine(HaremTutorialInOut(PopupAlphaAnimation.FadeInOut.OUT));
	}
	/// <summary>
	/// Reloads the image and text on both open and close. The label is placed 15 units below the
	/// image height. For example, a 400-pixel image puts the label at y = -415; with no image, h
	/// stays 0 and the label sits at y = -15.
	/// </summary>
	private IEnumerator HaremTutorialInOut(PopupAlphaAnimation.FadeInOut inout)
	{
		m_App.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);

		// summon tablemanager
		Debug.LogWarning("ハーレムの説明文を表示します:" + this.m_HaremInfoInOut.name);
		TableData.SystemMsgTableDataManager msgMgr = TableData.SystemMsgTableDataManager.Instance;

		// load image
		float h = 0;
		string tImageFile = msgMgr.GetMessage("harlem_tutorial_image");
		Transform t = m_HaremInfoInOut.transform.FindChild("ScrollView/Grid/Image");
		if (!string.IsNullOrEmpty(tImageFile) && t != null)
		{
			UITexture tImage = t.GetComponent<UITexture>();
			if (tImage != null)
			{
				// A one-element array receives the loaded texture, since a coroutine cannot return
				// a value.
				Texture2D[] tTexture = new Texture2D[1];
				yield return StartCoroutine(AssetBundleManager.Load(tImageFile, tTexture));
				if (tImage != null && tTexture[0] != null)
				{
					tImage.mainTexture = tTexture[0];
					tImage.width = tTexture[0].width;
					tImage.height = tTexture[0].height;
					h = tImage.height;
					t.gameObject.SetActive(true);
				}
			}
			Debug.LogWarning("画像のトランスフォームは取れました");
		}

		// load sentence
		string tText = msgMgr.GetMessage("harlem_tutorial_text");
		t = m_HaremInfoInOut.transform.FindChild("ScrollView/Grid/Label");
		if (!string.IsNullOrEmpty(tText) && t != null)
		{
			Debug.LogWarning("文章のトランスフォームは取れました");
			UILabel tLabel = t.GetComponent<UILabel>();
			if (tLabel != null)
			{
				Debug.LogWarning("ラベル書き換えます:"+tLabel.name + " -> " + tText);
				tLabel.text = tText;
				tLabel.transform.localPosition = new Vector3(tLabel.transform.localPosition.x,-h -15.0f,tLabel.transform.localPosition.z);
			}
		}

		//show window
		StartCoroutine(m_HaremInfoInOut.FadeStart(inout, 0.0f));
		// Input stays masked until the fade completes.
		while (!m_HaremInfoInOut.IsEnd)
		{
			yield return null;
		}
		m_App.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);
	}
	/// <summary>
	/// The state is set before the fade-out, so a callback during the transition closes the harem
	/// window.
	/// </summary>
	private IEnumerator SpOpen()
	{
		m_App.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
		m_eState = eState.SELECT_SP;
		// 全枠をアウトさせる
		yield return StartCoroutine(WindowInOut(eInOut.OUT));
		yield return StartCoroutine(m_HaremWinManager.FadeInOut(PopupAlphaAnimation.FadeInOut.IN));
		m_App.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);
	}
	public void OnClickSpBackButton()
	{
		StartCoroutine(SpClose());
	}
	/// <summary>
	/// Reverses SpOpen; SELECT_START is restored only after the main window is fully back.
	/// </summary>
	private IEnumerator SpClose()
	{
		yield return StartCoroutine(m_HaremWinManager.FadeInOut(PopupAlphaAnimation.FadeInOut.OUT));
		yield return StartCoroutine(WindowInOut(eInOut.IN));
		m_eState = eState.SELECT_START;
	}
	/// <summary>
	/// Sets the chapter and scene after ADVStartInit, fades out the main window and the harem
	/// window in sequence, then enters the ADV scene.
	/// </summary>
	private IEnumerator HaremStart(HaremWinManager.HaremInfo info)
	{
		Applications.Instance.ADVStartInit();
		m_App.AppUserData.iChapterId = info.m_iChapterId;
		m_App.AppUserData.iSceneId = info.m_iSceneId;
		yield return StartCoroutine(WindowInOut(eInOut.OUT));
		yield return StartCoroutine(m_HaremWinManager.FadeInOut(PopupAlphaAnimation.FadeInOut.OUT));
		Applications.Instance.SendMessage("SceneJump", SceneID.GAME_TO_ADV);
	}
}
