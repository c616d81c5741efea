/*
 * Drives the adventure save-slot window. Start clones a template row into 30 slots under a grid
 * and wraps the template itself as the auto-save row. SetOpenWindow fetches the server's save
 * list, fills each row with scene title, last message, character name, background and a local
 * screenshot, then animates the rows in. A slot click stores the slot's id in iSaveId, then either
 * opens the confirmation window or goes straight to DialogOpen. DialogOpen sends the save and
 * shows a completion dialog, and on OK a capture is saved under a name built from iSaveId.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using TableData;
using ADVGameEditorScript;
using System.IO;

public class AdvSaveWinManager : AdvMenuBaseWindow
{
	
	//--------------------------------------------
	// protected以下、Inspectorからセットなど.
	//--------------------------------------------
	[SerializeField]
	private AdvSaveCheckWinManager	m_SaveCheckWinManager;	//!< セーブ確認するやつ
	/// <summary>
	/// Template row: Start clones it 30 times and also uses this object itself as the auto-save
	/// row.
	/// </summary>
	[SerializeField]
	private	GameObject m_BaseObject;	//!< 元データ
	[SerializeField]
	private	GameObject m_ParentObj;		//!< 親データ
	[SerializeField]
	private UIScrollView m_UiScrollView;//!< スクロールビュー
	[SerializeField]
	private AdvUiManager m_UiManager;	//!< アドベンチャー用のUIマネージャー
	/// <summary>
	/// Background collider, enabled from the start of SetOpenWindow until SetCloseWindow finishes
	/// its animation.
	/// </summary>
	[SerializeField]
	private BoxCollider  m_BgFadeBoxCollider;//!< 背景のBox

	//--------------------------------------
	// Private以下.
	//--------------------------------------
	private float fSizeY;
	/// <summary>
	/// Found on this same GameObject in Start; DialogOkClick hands it the screenshot file name.
	/// </summary>
	private AdvSaveCaptureManager	m_CaptureManager;
	/// <summary>
	/// Background sprite name of a fresh clone, read in Start before any save data is applied; it
	/// is restored on rows whose slot holds no save.
	/// </summary>
	private string m_strNoDataSpriteName;
	
	/// <summary>
	/// Wraps m_BaseObject itself rather than a clone, so it gets no click handler and keeps iSaveId
	/// 0.
	/// </summary>
	private SaveInfo m_AutoSaveInfo;	//オートセーブ用の情報
	private Applications m_App;
	/// <summary>
	/// Id of the slot last clicked, starting at 1. OnClickSaveButton sets it and DialogOpen and
	/// DialogOkClick read it later, so a click must come first.
	/// </summary>
	private int iSaveId;
	private OkDialogSetWindow m_OkDialog;
	public byte[] m_Bytes;
	/// <summary>
	/// Number of numbered slots; Start, SetOpenWindow and SetCloseWindow all loop over this many
	/// rows.
	/// </summary>
	private int iMaxNum = 30;
	/// <summary>
	/// Index i holds slot id i + 1, in the order Start created the rows.
	/// </summary>
	private List<SaveInfo> m_SaveInfoList = new List<SaveInfo>();
	
	
	/// <summary>
	/// Cached references into one row's UI hierarchy, so no children are searched after Start.
	/// </summary>
	private class SaveInfo
	{
		public GameObject		obj;
		public GameObject		NoDataObj;
		public GameObject		DataObj;
		public UILabel			uiLabelNum;
		public UILabel			uiLabelName;
		public UILabel			uiLabelLogName;
		public UILabel			uiLabelLogText;
		public UILabel			uiLabelTitle;
		public PopupPosAnimation ItemInOut;
		public BoxCollider		ItemBoxCollider;
		public UISprite			uiSpriteBg;
		/// <summary>
		/// True when the row currently shows server save data; OnClickSaveButton uses it to choose
		/// between confirmation and saving directly.
		/// </summary>
		public bool 			bOpen;
		public GameObject		AutoGrayObj;
		public int 				iSaveId;
		public UITexture		uiTextCapture;
	};
	


	/// <summary>
	/// 初期化.
	/// </summary>
	private void Start()
	{
		m_CaptureManager = gameObject.GetComponent<AdvSaveCaptureManager>();
		m_App = Applications.Instance;
		
		// Lets the confirmation window run DialogOpen through its callback.
		m_SaveCheckWinManager.Callback = new AdvSaveCheckWinManager.DialogOpenCallback(DialogOpen);
		
		// Row spacing comes from the grid's cell height; it drives both the clone layout and
		// ItemShowCheck.
		fSizeY = m_ParentObj.GetComponent<UIGrid>().cellHeight;
		m_AutoSaveInfo = new SaveInfo();
		m_AutoSaveInfo.obj = m_BaseObject;

		//オートセーブ
		Transform obj = m_BaseObject.transform.FindChild("ItemInOut");
		m_AutoSaveInfo.NoDataObj				= obj.FindChild("NoDateLabel").gameObject;
		m_AutoSaveInfo.DataObj					= obj.FindChild("SaveObject").gameObject;
		m_AutoSaveInfo.AutoGrayObj				= obj.FindChild("AutoGraySprite").gameObject;
		// Set active before cloning, so every clone copies the gray overlay and has to switch it
		// off again below.
		m_AutoSaveInfo.AutoGrayObj.SetActive(true);
		m_AutoSaveInfo.uiLabelNum				= obj.FindChild("NumberLabel").GetComponent<UILabel>();
		m_AutoSaveInfo.uiLabelName				= m_AutoSaveInfo.DataObj.transform.FindChild("NameLabel").GetComponent<UILabel>();
		m_AutoSaveInfo.uiLabelTitle				= m_AutoSaveInfo.DataObj.transform.FindChild("SceneTitleLabel").GetComponent<UILabel>();
		m_AutoSaveInfo.uiLabelLogName			= m_AutoSaveInfo.DataObj.transform.FindChild("LogNameLabel").GetComponent<UILabel>();
		m_AutoSaveInfo.uiLabelLogText			= m_AutoSaveInfo.DataObj.transform.FindChild("LogTextLabel").GetComponent<UILabel>();
		m_AutoSaveInfo.ItemInOut				= m_BaseObject.transform.FindChild("ItemInOut").GetComponent<PopupPosAnimation>();
		m_AutoSaveInfo.ItemBoxCollider			= m_BaseObject.GetComponent<BoxCollider>();
		// Disabled here and in each clone so no row takes clicks until SetOpenWindow finishes its
		// intro.
		m_AutoSaveInfo.ItemBoxCollider.enabled	= false;
		m_AutoSaveInfo.bOpen					= false;
		m_AutoSaveInfo.uiSpriteBg				= obj.FindChild("Background").GetComponent<UISprite>();
		m_AutoSaveInfo.uiTextCapture			= m_AutoSaveInfo.DataObj.transform.FindChild("ScreenCapture").GetComponent<UITexture>();


		// Builds rows 0 to iMaxNum - 1. Row i sits at y = -fSizeY * i, so with a cell height of
		// 120, row 3 sits at y = -360.
		for(int i=0; i<iMaxNum; i++)
		{
			//複製
			GameObject copyData = Instantiate(m_BaseObject) as GameObject;
			copyData.SetActive(true);
			copyData.name = "SaveObject" + i;
			copyData.transform.parent = m_ParentObj.transform;
			Vector3 tempPos = copyData.transform.localPosition;
			// The position is rebuilt from zero, so only the row offset along y remains.
			tempPos = Vector3.zero;
			tempPos.y = - fSizeY * i;
			copyData.transform.localPosition = tempPos;
			copyData.transform.localScale = Vector3.one;
			
			SaveInfo tempInfo = new SaveInfo();
			tempInfo.obj = copyData;
			
			//下記でUIパーツを取得するためのコード
			obj = copyData.transform.FindChild("ItemInOut");

			tempInfo.NoDataObj				= obj.FindChild("NoDateLabel").gameObject;
			tempInfo.DataObj				= obj.FindChild("SaveObject").gameObject;
			tempInfo.AutoGrayObj			= obj.FindChild("AutoGraySprite").gameObject;
			tempInfo.AutoGrayObj.SetActive(false);
			tempInfo.uiLabelNum				= obj.FindChild("NumberLabel").GetComponent<UILabel>();
			tempInfo.uiTextCapture			= tempInfo.DataObj.transform.FindChild("ScreenCapture").GetComponent<UITexture>();
			tempInfo.uiLabelName			= tempInfo.DataObj.transform.FindChild("NameLabel").GetComponent<UILabel>();
			tempInfo.uiLabelTitle			= tempInfo.DataObj.transform.FindChild("SceneTitleLabel").GetComponent<UILabel>();
			tempInfo.uiLabelLogName			= tempInfo.DataObj.transform.FindChild("LogNameLabel").GetComponent<UILabel>();
			tempInfo.uiLabelLogText			= tempInfo.DataObj.transform.FindChild("LogTextLabel").GetComponent<UILabel>();
			tempInfo.ItemInOut				= copyData.transform.FindChild("ItemInOut").GetComponent<PopupPosAnimation>();
			tempInfo.ItemBoxCollider		= copyData.GetComponent<BoxCollider>();
			tempInfo.ItemBoxCollider.enabled= false;
			tempInfo.bOpen					= false;
			tempInfo.uiSpriteBg				= obj.FindChild("Background").GetComponent<UISprite>();
			
			ButtonActionColl tempButton = copyData.GetComponent<ButtonActionColl>();
			// Each clone's button calls OnClickSaveButton on this object with its 0-based index i
			// as an int.
			tempButton.Set( "OnClickSaveButton", i , ButtonActionColl.eArgumentType.INT, gameObject, null);
			// Slot ids start at 1: index 0 is slot 1, which names its screenshot SaveId01.png.
			tempInfo.iSaveId = i + 1;
			m_SaveInfoList.Add(tempInfo);
		}
		
		m_strNoDataSpriteName = m_SaveInfoList[0].uiSpriteBg.spriteName;

		m_BgFadeBoxCollider.enabled = false;
	}

	private void Update()
	{

	}

	/// <summary>
	/// Sends the save for the clicked slot and shows the completion dialog. The slot window starts
	/// closing without being awaited. Meanwhile the request is built from iSaveId and the current
	/// chapter, scene, command, character and flags. The send repeats until the receiver reports
	/// 200; then the intimacy value is reset and the AdvSave dialog is loaded, with DialogOkClick
	/// as its OK handler. If the dialog does not load, nothing further happens and no capture is
	/// saved.
	/// </summary>
	private IEnumerator DialogOpen()
	{
		StartCoroutine(SetCloseWindow(false));

		AdvSaveCheckReceiver Receiver = new AdvSaveCheckReceiver(
			iSaveId,
			m_App.AppUserData.iChapterId,
			m_App.AppUserData.iSceneId,
			m_App.AppUserData.iCommandId,
			m_App.AppUserData.iCharId,
			m_App.AppUserData.bVoiceScenarioFlag,
			m_App.AppUserData.bPrologueFlag,
			m_App.AppUserData.iIntimacyAll);
		
		while(Receiver.iError != 200)
		{
			// 通信を開始.
			yield return StartCoroutine( ServerManager.Instance.SendAndReceive( Receiver ));
		}
		
		// 親密度はセーブできないのでリセット
		m_App.AppUserData.iIntimacy = 0;
		TableData.DialogTableData dData = TableData.DialogTableDataManager.Instance.GetData("AdvSave");
		if(m_App.DialogMgr.LoadDialogWindow(dData.strDialogFileName) == true)
		{
			m_OkDialog = (OkDialogSetWindow)m_App.DialogMgr.m_BaseDialogWindow;
			m_OkDialog.SetInfo(dData, this.gameObject, "DialogOkClick", null);
			m_OkDialog.enabled = true;
			StartCoroutine(m_OkDialog.FadeStart(BaseDialogWindow.FadeInOut.IN,0.2f));
		}
	}

	/// <summary>
	/// Waits for the end of the frame so the rendered image is complete, reads the whole screen
	/// into a temporary texture, stores it as PNG bytes in m_Bytes and destroys the texture.
	/// </summary>
	private IEnumerator Capture()
	{
		yield return new WaitForEndOfFrame();

		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
		
		//現在の画面の画像をなんとtexに入れちゃいます
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		
		//そのtexをさらにbyte型配列にしちゃいます
		m_Bytes = tex.EncodeToPNG();
		
		DestroyObject(tex);
	}

	/// <summary>
	/// Fades the completion dialog out, hides it and saves the capture as SaveId plus the two-digit
	/// slot id. For example, slot 7 gives SaveId07.png, the same name SetOpenWindow reads back.
	/// </summary>
	private IEnumerator DialogOkClick(BaseDialogWindow.SelectType type)
	{
		yield return StartCoroutine(m_OkDialog.FadeStart(BaseDialogWindow.FadeInOut.OUT,0.2f));
		m_OkDialog.SetActive(false);

		//はい場合
		m_CaptureManager.SaveCaptureSave("SaveId" + string.Format("{0:D2}",iSaveId) + ".png");
	}

	/// <summary>
	/// obj is the 0-based row index set in Start. An occupied row opens the confirmation window
	/// with the row's character name and scene title; an empty row saves at once through
	/// DialogOpen.
	/// </summary>
	private void OnClickSaveButton(object obj)
	{
		int iSaveNum = (int)obj;
		iSaveId = m_SaveInfoList[iSaveNum].iSaveId;
		if(m_SaveInfoList[iSaveNum].bOpen == true)
		{
			StartCoroutine(m_SaveCheckWinManager.SetOpenWindow(iSaveId, m_SaveInfoList[iSaveNum].uiLabelName.text, m_SaveInfoList[iSaveNum].uiLabelTitle.text));
		}
		else
		{
			StartCoroutine(DialogOpen());
		}
	}

	/// <summary>
	/// Tests whether a row's vertical span overlaps the scroll panel's visible span, both centred
	/// on their y. Example: a clip offset y of -200 and a view height of 400 give -400 to 0. A row
	/// at y -360 with a cell height of 120 spans -420 to -300, which overlaps, so it counts as
	/// shown.
	/// </summary>
	private bool ItemShowCheck(Vector3 vPos)
	{
		bool bIsShow = false;
		Vector2 uIPanelPos = m_UiScrollView.panel.clipOffset;
		float uiPanelSize = m_UiScrollView.panel.GetViewSize().y / 2f;
		float panelUpPos = uIPanelPos.y - uiPanelSize;
		float panelDownPos = uIPanelPos.y + uiPanelSize;
		float dataCutUpPosY = vPos.y - (fSizeY / 2f);
		float dataCutDownPosY = vPos.y + (fSizeY / 2f);
		if( panelUpPos <= dataCutDownPosY && panelDownPos >= dataCutUpPosY)
		{
			bIsShow = true;
		}
		return bIsShow;
	}


	/// <summary>
	/// 開くアニメーション.
	/// </summary>
	public IEnumerator SetOpenWindow()
	{
		// Fills every row from server and local data, then plays the intro. Rows become clickable
		// only after bIsEnd turns true.
		gameObject.SetActive(true);
		m_BgFadeBoxCollider.enabled = true;
		// The loading indicator covers the server request and resource loads; it is hidden before
		// the animations start.
		Applications.Instance.ShowHideLoading( true , 0f );

		//送信パケットの内容を作成
		// セーブリストリクエスト送信
		StartSaveSelectReceiver Receiver = new StartSaveSelectReceiver();
		
		
		// Requests the save list, retrying until the receiver reports 200.
		while( Receiver.iError != 200 )
		{
			// 通信を開始.
			yield return StartCoroutine( ServerManager.Instance.SendAndReceive(Receiver) );
		}


		// リソースデータを取得.
		ScriptResources[] tData = new ScriptResources[1];
		// The script resources are passed to GetDisplayName to resolve speaker names.
		yield return StartCoroutine( ScriptResources.Load( tData , true ) );
		ScriptResources scriptRes = tData[0];
		
		//メッセージのテキストとキャラ名を取得するため
		CommandMessage cmdMsg = new CommandMessage();


		
		//--------------------
		// キャッシュを削除.
		//--------------------
		ADVGameEditorScript.SceneData.ClearCache();
		
		
		//-------------------------------
		// オートセーブのウィンドウ作成
		//-------------------------------
		
		bool bAuto = false;
		// An auto-save exists only when the stored auto chapter id is positive.
		if(m_App.AppUserData.iAutoChapterId > 0)
		{
			bAuto = true;
		}
		if(bAuto == true)
		{
			CharaInfoTableData data = CharaInfoTableDataManager.Instance.GetData(m_App.AppUserData.iAutoCharaId);
			//任意の章に入っているすべてのシーンをロード
			SceneData[] tSceneData = new SceneData[1];
			yield return StartCoroutine( SceneData.Load( m_App.AppUserData.iAutoChapterId , m_App.AppUserData.iAutoSceneId , tSceneData , true ) );
			SceneData m_SceneData = tSceneData[0];
			
			m_AutoSaveInfo.uiLabelLogText.text = " ";
			m_AutoSaveInfo.uiLabelLogName.text = " ";
			//コマンドキャラが一つ前のコマンド実行.
			CommandBase cBase = m_SceneData.GetCommand(m_App.AppUserData.iAutoCommandId);
			// Only a "メッセージ" command carries text directly. For an auto-save or branch command,
			// the loop below walks back to the nearest earlier message, and it stops with blank
			// labels if a "メッセージボード" hide comes first or the index passes 0.
			if(cBase.Type == "メッセージ")
			{
				m_AutoSaveInfo.uiLabelLogText.text = cmdMsg.GetDisplayText(cBase);
				m_AutoSaveInfo.uiLabelLogName.text = cmdMsg.GetDisplayName(cBase, scriptRes);
			}
			else if(cBase.Type == "オートセーブ" || cBase.Type == "選択分岐")
			{
				int iNum = m_App.AppUserData.iAutoCommandId;
				while(iNum >= 0)
				{
					cBase = m_SceneData.GetCommand(iNum);
					if(cBase.Type == "メッセージボード" && cBase.Action == "非表示")
					{
						break;
					}
					if(cBase.Type == "メッセージ")
					{
						m_AutoSaveInfo.uiLabelLogText.text = cmdMsg.GetDisplayText(cBase);
						m_AutoSaveInfo.uiLabelLogName.text = cmdMsg.GetDisplayName(cBase, scriptRes);
						break;
					}
					iNum--;
				}
			}
			
			m_AutoSaveInfo.NoDataObj.SetActive(false);
			m_AutoSaveInfo.DataObj.SetActive(true);
			m_AutoSaveInfo.uiLabelTitle.text = m_SceneData.JapaneseSceneName;
			// When no character entry exists, the row falls back to a blank name and the
			// save_normal background.
			if(data != null)
			{
				m_AutoSaveInfo.uiLabelName.text = data.strCharaName;
				m_AutoSaveInfo.uiSpriteBg.spriteName = data.strSaveBgFileName;
			}
			else
			{
				m_AutoSaveInfo.uiLabelName.text = " ";
				m_AutoSaveInfo.uiSpriteBg.spriteName = "save_normal";
			}
			m_AutoSaveInfo.bOpen = true;
			
			
			// The auto-save screenshot is read from the local data folder, not from the server.
			string strPngDataName = StaticDataURL.GetDataFolderPath() + "SaveId_Auto.png";
			Debug.Log("Save png = " + strPngDataName);
			if (File.Exists(strPngDataName))
			{
				byte[] image = File.ReadAllBytes(strPngDataName);
				// LoadImage replaces the 4x4 size with the PNG's own dimensions.
				Texture2D tex = new Texture2D(4, 4, TextureFormat.ARGB32, false, true);
				if (image != null)
				{
					tex.LoadImage(image);
					//ローカル読み込み.
					Debug.Log("Saved png load ok  = " + strPngDataName + " w:" + tex.width + " h:" + tex.height );
					m_AutoSaveInfo.uiTextCapture.mainTexture = tex;
					float tw = tex.width;
					float th = tex.height; 
					// Thumbnail width is fixed at 100 and height keeps the aspect ratio: a
					// 1920x1080 capture gives 56.25, truncated to 56.
					float vw = 100f; 
					float vh = th * vw / tw; 
					m_AutoSaveInfo.uiTextCapture.width = (int)vw;
					m_AutoSaveInfo.uiTextCapture.height = (int)vh;
				}
				tex.wrapMode = TextureWrapMode.Clamp;
				tex.filterMode = FilterMode.Bilinear;
			}
		}
		else
		{
			// No auto-save: show the empty label and restore the empty background.
			m_AutoSaveInfo.NoDataObj.SetActive(true);
			m_AutoSaveInfo.DataObj.SetActive(false);
			m_AutoSaveInfo.uiSpriteBg.spriteName = m_strNoDataSpriteName;
			m_AutoSaveInfo.bOpen = false;
		}
		
		
		// Holds the server entry matched for the current row; it is read only when a match is
		// found.
		StartSaveSelectReceiver.SaveInfo info = null;
		for(int i=0; i<iMaxNum; i++)
		{
			bool bOk = false;
			// Linear search of the server list for the entry whose id equals the row's slot id;
			// rows without a match are shown as empty.
			for(int n=0; n<Receiver.m_SaveList.Count; n++)
			{
				if(m_SaveInfoList[i].iSaveId == Receiver.m_SaveList[n].m_iId)
				{
					info = Receiver.m_SaveList[n];
					bOk = true;
					break;
				}
			}
			
			int iNo = i + 1;
			m_SaveInfoList[i].uiLabelNum.text = iNo.ToString();
			
			if(bOk == true)
			{
				CharaInfoTableData data = CharaInfoTableDataManager.Instance.GetData(info.m_iCharId);
				//任意の章に入っているすべてのシーンをロード
				SceneData[] tSceneData = new SceneData[1];
				// Scene data is loaded for each occupied row, so opening waits for one load per
				// saved slot.
				yield return StartCoroutine( SceneData.Load( info.m_iChapterId , info.m_iSectionId , tSceneData , true ) );
				SceneData m_SceneData = tSceneData[0];
				
				m_SaveInfoList[i].DataObj.SetActive(true);
				m_SaveInfoList[i].NoDataObj.SetActive(false);
				m_SaveInfoList[i].uiLabelTitle.text = m_SceneData.JapaneseSceneName;
				m_SaveInfoList[i].uiLabelLogText.text = string.Empty;
				m_SaveInfoList[i].uiLabelLogName.text = string.Empty;
				//コマンドキャラ
				CommandBase cBase = m_SceneData.GetCommand(info.m_iCommandId);
				
				// Unlike the auto-save row, only a branch command triggers the backward search
				// here.
				if(cBase.Type == "メッセージ")
				{
					m_SaveInfoList[i].uiLabelLogText.text = cmdMsg.GetDisplayText(cBase);
					m_SaveInfoList[i].uiLabelLogName.text = cmdMsg.GetDisplayName(cBase, scriptRes);
					
				}
				else if(cBase.Type == "選択分岐")
				{
					int iNum = info.m_iCommandId;
					while(iNum >= 0)
					{
						cBase = m_SceneData.GetCommand(iNum);
						if(cBase.Type == "メッセージボード" && cBase.Action == "非表示")
						{
							break;
						}
						if(cBase.Type == "メッセージ")
						{
							m_SaveInfoList[i].uiLabelLogText.text = cmdMsg.GetDisplayText(cBase);
							m_SaveInfoList[i].uiLabelLogName.text = cmdMsg.GetDisplayName(cBase, scriptRes);
							break;
						}
						iNum--;
					}
				}
				
				Debug.LogWarning("テキスト:" + m_SaveInfoList[i].uiLabelLogText.text);
				if(data != null)
				{
					m_SaveInfoList[i].uiLabelName.text = data.strCharaName;
					m_SaveInfoList[i].uiSpriteBg.spriteName = data.strSaveBgFileName;
				}
				else
				{
					m_SaveInfoList[i].uiLabelName.text = " ";
					m_SaveInfoList[i].uiSpriteBg.spriteName = "save_normal";
				}
				m_SaveInfoList[i].bOpen = true;
				
				
				
				// Uses the same naming as DialogOkClick, so slot 12 reads SaveId12.png.
				string strPngDataName = StaticDataURL.GetDataFolderPath() + "SaveId" + string.Format("{0:D2}",m_SaveInfoList[i].iSaveId) +".png";
				Debug.Log("Save png = " + strPngDataName);
				if (File.Exists(strPngDataName))
				{
					byte[] image = File.ReadAllBytes(strPngDataName);
					Texture2D tex = new Texture2D(4, 4, TextureFormat.ARGB32, false, true);
					if (image != null)
					{
						tex.LoadImage(image);
						//ローカル読み込み.
						Debug.Log("Saved png load ok  = " + strPngDataName + " w:" + tex.width + " h:" + tex.height );
						m_SaveInfoList[i].uiTextCapture.mainTexture = tex;
						float tw = tex.width;
						float th = tex.height; 
						// Same aspect-preserving sizing to a width of 100 as the auto-save row.
						float vw = 100f; 
						float vh = th * vw / tw; 
						m_SaveInfoList[i].uiTextCapture.width = (int)vw;
						m_SaveInfoList[i].uiTextCapture.height = (int)vh;
					}
					tex.wrapMode = TextureWrapMode.Clamp;
					tex.filterMode = FilterMode.Bilinear;
				}
			}
			else
			{
				m_SaveInfoList[i].NoDataObj.SetActive(true);
				m_SaveInfoList[i].DataObj.SetActive(false);
				m_SaveInfoList[i].uiSpriteBg.spriteName = m_strNoDataSpriteName;
				m_SaveInfoList[i].bOpen = false;
			}
		}
		//--------------------
		// キャッシュを削除.
		//--------------------
		ADVGameEditorScript.SceneData.ClearCache();
		
		
		// 未使用のアセットをアンロード.
		Resources.UnloadUnusedAssets();

		//通信終了後
		Applications.Instance.ShowHideLoading( false , 0f );
		
		//どうしてもタイミングの向こうのでここでやる
		StartCoroutine(OpenWindow());
			
		// OpenWindow runs alongside this; rows animate one after another, and each visible row's
		// animation is awaited.
		yield return StartCoroutine(m_AutoSaveInfo.ItemInOut.FadeStart(PopupPosAnimation.FadeInOut.IN,0f));
		for(int i=0; i<iMaxNum; i++)
		{
			//画面に見えてないところは更新しない.
			if(ItemShowCheck(m_SaveInfoList[i].obj.transform.localPosition) == true)
			{
				yield return StartCoroutine(m_SaveInfoList[i].ItemInOut.FadeStart(PopupPosAnimation.FadeInOut.IN,0f));
			}
			else
			{
				// Off-screen rows jump straight to the open position instead of animating, so only
				// visible rows take time.
				m_SaveInfoList[i].ItemInOut.PosChange(PopupPosAnimation.FadeInOut.IN);
			}
		}
		// Waits until bIsEnd turns true before enabling the row colliders.
		while(bIsEnd == false)
		{
			yield return null;
		}
		for(int i=0; i<iMaxNum; i++)
		{
			m_SaveInfoList[i].ItemBoxCollider.enabled = true;
		}
	}

	/// <summary>
	/// 閉じいてるアニメーション.
	/// </summary>
	public IEnumerator SetCloseWindow(bool bHide = true)
	{
		// Colliders go off first so no slot can be clicked while the rows animate out.
		for(int i=0; i<iMaxNum; i++)
		{
			m_SaveInfoList[i].ItemBoxCollider.enabled = false;
		}
		
		//どうしてもタイミングの向こうのでここでやる
		StartCoroutine(CloseWindow());
		
		// Mirrors the opening sequence in the OUT direction, again animating only visible rows.
		yield return StartCoroutine(m_AutoSaveInfo.ItemInOut.FadeStart(PopupPosAnimation.FadeInOut.OUT, 0f));
		for(int i=0; i<iMaxNum; i++)
		{
			//画面に見えてないところは更新しない.
			if(ItemShowCheck(m_SaveInfoList[i].obj.transform.localPosition) == true)
			{
				yield return StartCoroutine(m_SaveInfoList[i].ItemInOut.FadeStart(PopupPosAnimation.FadeInOut.OUT, 0f));
			}
			else
			{
				m_SaveInfoList[i].ItemInOut.PosChange(PopupPosAnimation.FadeInOut.OUT);
			}
		}
		
		while(bIsEnd == false)
		{
			yield return null;
		}
		// The background collider stays on until the close has finished.
		m_BgFadeBoxCollider.enabled = false;
	}

	public void OnClickCloseButton()
	{
		StartCoroutine(SetCloseWindow(true));
	}
}
