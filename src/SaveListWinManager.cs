using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ADVGameEditor;
using ADVGameEditorScript;

/// <summary>
/// Builds a scrollable list of save slots at startup. Start waits for the tables to load, then
/// repeats the server request until the status is 200, and loads the script resources. It creates
/// one row per server save, plus a leading AUTO row when the app user data holds an auto-save
/// chapter. Each row shows a character background, a screenshot PNG, a number, names, the scene
/// title, and the message text at the saved command. After building, Start destroys the template,
/// hides the object and sets bStartOk. OpenWindow and CloseWindow animate the title, bar and rows
/// and switch the row colliders.
/// </summary>
public class SaveListWinManager : MonoBehaviour {

	//============================================
	// DATA
	//============================================

	public class SaveItemInfo
	{
		//inspectorでセットできない場所
		public	GameObject		Obj;
		public	PopupPosAnimation		InOut;
		public	BoxCollider		Collidr;
		public	string			strTitle;
	}
	/// <summary>
	/// The array index is the row index passed to OnClickSaveButton. Slot 0 is the AUTO row when
	/// one exists, and the server saves follow, shifted by one.
	/// </summary>
	public	SaveItemInfo[]	m_SaveItemInfo;

	
	[SerializeField]
	private GameObject		m_CallbackObj;

	
	[SerializeField]
	private PopupPosAnimation	m_TitleInOut;
	[SerializeField]
	private PopupAlphaAnimation	m_BarInOut;

	[SerializeField]	private GameObject	m_ParentObj;
	[SerializeField]	private	GameObject	m_ItemBaseObj;
	[SerializeField]	private GameObject	m_ScrollObj;
	[SerializeField]	private	UIScrollView m_UiScrollView;
	
		
	/// <summary>
	/// Start replaces the value 10 with the server save count, plus 1 for AUTO. WindowInOut,
	/// OpenWindow and CloseWindow loop over this count, so they depend on Start having built
	/// m_SaveItemInfo.
	/// </summary>
	private	int  		m_iSaveNum	= 10;
	public int 			iSaveNum{ get{ return m_iSaveNum; } }


	/// <summary>
	/// The row height from the grid's cellHeight. It places the rows and sizes the visibility test.
	/// </summary>
	private	float 		m_fHeightSize;
	
	private	bool			m_bIsEnd	= false;
	public bool bIsEnd{ get{ return m_bIsEnd; } }

	/// <summary>
	/// Becomes true only at the end of Start, after every row exists.
	/// </summary>
	private	bool			m_bStartOk	= false;
	public bool				bStartOk{ get{ return m_bStartOk; } }

	public	StartSaveSelectReceiver Receiver;


	/// <summary>
	/// Cast straight into the animation FadeInOut enums, so IN and OUT must keep the same numeric
	/// values as those enums.
	/// </summary>
	enum eInOut
	{
		IN,
		OUT,
	};


	//============================================
	// FUNC
	//============================================

	//---------------------------------------------
	// 起動
	//---------------------------------------------
	IEnumerator Start() {
		m_bStartOk	= false;

	
		//テーブル読み込み待ち
		while( !SingletonMonoBehaviour<TableData.TebleManager>.Instance.bLoading ){

			yield return null;
		}

		//テーブルの大きさ取得
		m_fHeightSize = m_ParentObj.GetComponent<UIGrid>().cellHeight;

		//サーバーからデータ取得
		Receiver = new StartSaveSelectReceiver();

		// Repeats the request until iError is 200. Until then no rows are built, and bStartOk
		// stays false.
		while( Receiver.iError != 200 )
		{
			yield return StartCoroutine( SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive( Receiver) );
		}

		//サーバーからセーブ状況取得
		m_iSaveNum	= Receiver.m_SaveList.Count;

		//スクリプトリソース
		ScriptResources[] tData = new ScriptResources[1];
		// ScriptResources.Load returns its result through tData[0]. Start uses it to resolve
		// speaker names for the log preview.
		yield return StartCoroutine(ScriptResources.Load(tData));
		ScriptResources scriptRes = tData[0];

		CommandMessage cmdMsg = new CommandMessage();	

		// The scene data cache is cleared here and again after the last row, around the per-row
		// SceneData.Load calls.
		SceneData.ClearCache();
		int iAuto	= 0;

		AppUserData AppData = SingletonMonoBehaviour<Applications>.Instance.AppUserData;

		// The AUTO row exists only when iAutoChapterId is positive. iAuto, 0 or 1, then offsets
		// every server row.
		if( AppData.iAutoChapterId > 0 )
		{
			iAuto	= 1;
			m_iSaveNum++;
		}

		m_SaveItemInfo	= new SaveItemInfo[m_iSaveNum];

		// [AUTOボタン作成]
		if( iAuto == 1 )
		{
			TableData.CharaInfoTableData CData
				= TableData.CharaInfoTableDataManager.Instance.GetData( AppData.iAutoCharaId );
			
			SceneData[] tSceneData = new SceneData[1];
			yield return  StartCoroutine(SceneData.Load(AppData.iAutoChapterId, AppData.iAutoSceneId, tSceneData));
			SceneData m_SceneData = tSceneData[0];

			GameObject newObject = (Instantiate(m_ItemBaseObj)) as GameObject;

			newObject.name				= "SaveObjAuto";
			newObject.transform.parent	= m_ParentObj.transform;
			Vector3 vPos				= newObject.transform.localPosition;

			// The AUTO row is pinned at y = 0, the top of the list. Server rows sit at -cellHeight
			// * i, so the first server row starts one cell lower when AUTO is present.
			vPos	= Vector3.zero;

			newObject.transform.localPosition		= vPos;
			newObject.transform.localScale			= Vector3.one;
			
			Transform tTransform					= newObject.transform.FindChild( "ItemInOut" );



			m_SaveItemInfo[0]		= new SaveItemInfo();
			m_SaveItemInfo[0].Obj	= newObject;

			m_SaveItemInfo[0].InOut		= tTransform.GetComponent<PopupPosAnimation>();
			m_SaveItemInfo[0].Collidr	= newObject.GetComponent<BoxCollider>();
			// Colliders stay off until OpenWindow finishes the fade-in.
			m_SaveItemInfo[0].Collidr.enabled = false;

			UISprite uiSpriteBg	= tTransform.FindChild("Background").GetComponent<UISprite>();

			// Uses "save_normal" when there is no character table entry for the auto character id.
			if( CData != null )
			{
				uiSpriteBg.spriteName	= CData.strSaveBgFileName;
				
			}
			else
			{
				uiSpriteBg.spriteName	= "save_normal";
				
			}

			UITexture uiTextureCapture	= tTransform.FindChild( "ScreenCapture" ).GetComponent<UITexture>();
						
			//テクスチャ取得
			string	filePath =  StaticDataURL.GetDataFolderPath() + "SaveId_Auto.png";

			Debug.Log("Save png = " + filePath);
			if( File.Exists( filePath ) )
			{
				
				byte[] image = File.ReadAllBytes( filePath );

				// The 4x4 size is only a placeholder. LoadImage resizes the texture to the PNG's
				// own dimensions.
				Texture2D	tex	= new Texture2D( 4, 4, TextureFormat.ARGB32, false, true );

				if( image != null )
				{
					tex.LoadImage( image );

					Debug.Log("Saved png load ok  = " + filePath + " w:" + tex.width + " h:" + tex.height);


					uiTextureCapture.mainTexture	= tex;


					// Fixes the width at 100 and keeps the aspect ratio. Example: a 320x180 image
					// gives vh = 180 * 100 / 320 = 56.25, which is shown at 100x56.
					float tw = tex.width;
					float th = tex.height;

					float vw = 100.0f;
					float vh = (th * vw / tw);
					

					uiTextureCapture.width	= (int)vw;
					uiTextureCapture.height	= (int)vh;
				}


				tex.wrapMode	= TextureWrapMode.Clamp;
				tex.filterMode	= FilterMode.Bilinear;


			}



			UILabel uiLabelNum		= tTransform.FindChild("NumberLabel").GetComponent<UILabel>();
			uiLabelNum.text			= "AUTO";
			
			UILabel uiLabelName		= tTransform.FindChild("NameLabel").GetComponent<UILabel>();

			if( CData != null )
			{
				uiLabelName.text				= CData.strCharaName;

				// Builds a title such as "<id + offset> <name>\n", and the scene name is appended
				// below. Without CData, strTitle starts null, and += leaves only the scene name.
				int iId	= CData.iId + StaticDataInfo.CHARA_OFFSET_RECEIVER;
				m_SaveItemInfo[0].strTitle	= iId.ToString() +" " +  CData.strCharaName + "\n";



			}
			else
			{
				uiLabelName.text				= string.Empty;

			}

			UILabel uiLabelTitle	= tTransform.FindChild("SceneTitleLabel").GetComponent<UILabel>();
			uiLabelTitle.text		= m_SceneData.JapaneseSceneName;


			UILabel uiLogText	= tTransform.FindChild( "LogTextLabel" ).GetComponent<UILabel>();
			UILabel uiLogName	= tTransform.FindChild( "LogNameLabel" ).GetComponent<UILabel>();

			uiLogText.text	= string.Empty;
			uiLogName.text	= "";



			// The preview shows the saved command when it is a message. For an autosave or a
			// choice, it walks backwards to the nearest message instead. If it reaches a command
			// that hides the message board first, the labels stay blank.
			CommandBase cBase = m_SceneData.GetCommand( AppData.iAutoCommandId );
			if( cBase.Type == "メッセージ" )
			{
				//同じ場合はメッセージを取得
				uiLogText.text		= cmdMsg.GetDisplayText( cBase );

				uiLogName.text	= cmdMsg.GetDisplayName( cBase, scriptRes );
			}

			else if( cBase.Type == "オートセーブ" || cBase.Type == "選択分岐")
			{
				// オートセーブの場合は前に飛ぶ
				for( int j = AppData.iAutoCommandId; j >= 0; j-- )
				{
					cBase = m_SceneData.GetCommand( j );

					if( cBase.Type == "メッセージボード" && cBase.Action == "非表示" )
					{
						//手前のメッセージウィンドウ非表示をみつければ終了
						break;
					}

					if( cBase.Type == "メッセージ" )
					{

						uiLogText.text	= cmdMsg.GetDisplayText( cBase );

						uiLogName.text	= cmdMsg.GetDisplayName( cBase, scriptRes );
						break;
					}
				}
			}


			
			m_SaveItemInfo[0].strTitle	+= m_SceneData.JapaneseSceneName;



			ButtonActionColl	bAction	= newObject.GetComponent<ButtonActionColl>();

			bAction.Set("OnClickSaveButton", 0, ButtonActionColl.eArgumentType.INT, m_CallbackObj );
			

		}
		// [各オブジェ作成]
		if( iAuto != m_iSaveNum )
		{
			for( int i = iAuto; i < m_iSaveNum; i++ )
			{
				// i - iAuto maps the row back to the server list, so row 1 reads save 0 when AUTO
				// is present.
				StartSaveSelectReceiver.SaveInfo saveData	= Receiver.m_SaveList[i-iAuto];


				TableData.CharaInfoTableData	charaData	= null;
				
				int iCharaId	= saveData.m_iCharId;
				
				// A negative character id means no character. charaData stays null, which gives
				// the default background and an empty name.
				if( iCharaId > -1 )
				{
					charaData	= TableData.CharaInfoTableDataManager.Instance.GetData( iCharaId );
				}
				
				SceneData[] tSceneData = new SceneData[1];
				yield return  StartCoroutine(SceneData.Load(saveData.m_iChapterId, saveData.m_iSectionId, tSceneData));
				SceneData m_SceneData = tSceneData[0];


				GameObject newObject = (Instantiate(m_ItemBaseObj)) as GameObject;

				newObject.name				= "SaveObj" + i;
				newObject.transform.parent	= m_ParentObj.transform;
				Vector3 vPos				= newObject.transform.localPosition;

				vPos	= Vector3.zero;
				// Example: with a cellHeight of 120, row 2 is placed at y = -240.
				vPos.y	= -m_fHeightSize  * ( i );

				newObject.transform.localPosition		= vPos;
				newObject.transform.localScale			= Vector3.one;
				
				Transform tTransform					= newObject.transform.FindChild( "ItemInOut" );


				
				
				m_SaveItemInfo[i]		= new SaveItemInfo();
				m_SaveItemInfo[i].Obj	= newObject;

				m_SaveItemInfo[i].InOut		= tTransform.GetComponent<PopupPosAnimation>();
				m_SaveItemInfo[i].Collidr	= newObject.GetComponent<BoxCollider>();
				m_SaveItemInfo[i].Collidr.enabled = false;

				UISprite uiSpriteBg	= tTransform.FindChild("Background").GetComponent<UISprite>();

				if( charaData != null )
				{
					uiSpriteBg.spriteName	= charaData.strSaveBgFileName;
				}
				else
				{
					uiSpriteBg.spriteName	= "save_normal";
				}

				UITexture uiTextureCapture	= tTransform.FindChild( "ScreenCapture" ).GetComponent<UITexture>();
				
				//テクスチャ取得
				string	filePath =  StaticDataURL.GetDataFolderPath() + "SaveId" + string.Format( "{0:D2}", saveData.m_iId  ) + ".png";
				if( File.Exists( filePath ) )
				{

					byte[] image = File.ReadAllBytes( filePath );
					
					Texture2D	tex	= new Texture2D( 4, 4, TextureFormat.ARGB32, false, true );

					if( tex != null )
					{
						tex.LoadImage( image );

						Debug.Log("Save png load ok  = " + filePath);


						uiTextureCapture.mainTexture	= tex;


						float tw = tex.width;
						float th = tex.height;

						float vw = 100.0f;
						float vh = (th * vw / tw);
						

						uiTextureCapture.width	= (int)vw;
						uiTextureCapture.height	= (int)vh;
							

					}

					tex.wrapMode	= TextureWrapMode.Clamp;
					tex.filterMode	= FilterMode.Bilinear;
				}



				UILabel uiLabelNum		= tTransform.FindChild("NumberLabel").GetComponent<UILabel>();
				// Shows the save's own id, not the row index.
				uiLabelNum.text			= saveData.m_iId.ToString();
				
				UILabel uiLabelName		= tTransform.FindChild("NameLabel").GetComponent<UILabel>();

				if( charaData != null )
				{
					uiLabelName.text				= charaData.strCharaName;

					int iId	= charaData.iId + StaticDataInfo.CHARA_OFFSET_RECEIVER;
					m_SaveItemInfo[i].strTitle	= iId.ToString() +" " +  charaData.strCharaName + "\n";



				}
				else
				{
					uiLabelName.text				= string.Empty;

				}

				UILabel uiLabelTitle	= tTransform.FindChild("SceneTitleLabel").GetComponent<UILabel>();
				uiLabelTitle.text		= m_SceneData.JapaneseSceneName;


				UILabel uiText			= tTransform.FindChild( "LogTextLabel" ).GetComponent<UILabel>();
				UILabel uiName			= tTransform.FindChild( "LogNameLabel" ).GetComponent<UILabel>();

				uiText.text	= string.Empty;
				uiName.text	= "";




				CommandBase cBase = m_SceneData.GetCommand( saveData.m_iCommandId );

				if( cBase.Type == "メッセージ" )
				{
					//同じ場合はメッセージを取得
					uiText.text		= cmdMsg.GetDisplayText( cBase );

					uiName.text	= cmdMsg.GetDisplayName( cBase, scriptRes );
				}

				else if( cBase.Type == "選択分岐" )
				{
					// 分岐の場合は前に飛ぶ
					for( int j = saveData.m_iCommandId; j >= 0; j-- )
					{
						cBase = m_SceneData.GetCommand( j );
						if( cBase.Type == "メッセージボード" && cBase.Action == "非表示" )
						{
							//手前のメッセージウィンドウ非表示をみつければ終了
							break;
						}

						if( cBase.Type == "メッセージ" )
						{
							uiText.text	= cmdMsg.GetDisplayText( cBase );

							uiName.text	= cmdMsg.GetDisplayName( cBase, scriptRes );
							break;
						}
					}
				}


				
				m_SaveItemInfo[i].strTitle	+= m_SceneData.JapaneseSceneName;



				ButtonActionColl	bAction	= newObject.GetComponent<ButtonActionColl>();

				// Passes row index i, which CallbackObj can use with m_SaveItemInfo or shift by
				// iAuto to reach the server list.
				bAction.Set("OnClickSaveButton", i, ButtonActionColl.eArgumentType.INT, m_CallbackObj );
			}
		}

		
		SceneData.ClearCache();

		Resources.UnloadUnusedAssets();

		// The template is destroyed after cloning, so the rows cannot be rebuilt without a new
		// template.
		Destroy( m_ItemBaseObj );

		// The list stays hidden until OpenWindow activates it.
		gameObject.SetActive( false );


		m_bStartOk	= true;

	}

	void Update () {
	
	}

	//---------------------------------------------
	// アイテムが画面内にあるかどうか判定
	//---------------------------------------------
	bool ItemShowCheck( Vector3 vPos )
	{
		bool bIsShow = false;

		Vector3 vCenterPos		= -m_UiScrollView.transform.localPosition;
		float fScrRangeOneSie	= m_UiScrollView.panel.GetViewSize().y / 2.0f;
			
		float fScrRangeUp		= vCenterPos.y - fScrRangeOneSie;
		float fScrRangeDown		= vCenterPos.y + fScrRangeOneSie;
		
		float fItemRangeUp		= vPos.y - m_fHeightSize / 2.0f;
		float fItemRangeDown	= vPos.y + m_fHeightSize / 2.0f;

		if( fScrRangeUp <= fItemRangeDown &&
		    fScrRangeDown >= fItemRangeUp )
		{
			bIsShow = true;
		}

		return bIsShow;
		
	}

	//---------------------------------------------
	// ウィンドウの開閉
	//---------------------------------------------
	IEnumerator WindowInOut( eInOut inout)
	{

		// The title and bar animations are started without waiting. Visible rows then animate one
		// after another, because each yield waits for its fade. Off-screen rows jump straight to
		// the end state through PosChange.
		StartCoroutine(m_TitleInOut.FadeStart((PopupPosAnimation.FadeInOut)inout, 0.0f));
		StartCoroutine(m_BarInOut.FadeStart((PopupAlphaAnimation.FadeInOut)inout, 0.0f));



		for( int i = 0; i < m_iSaveNum; i++ )
		{
			if( ItemShowCheck( m_SaveItemInfo[i].Obj.transform.localPosition ) )
			{	
				yield return StartCoroutine(m_SaveItemInfo[i].InOut.FadeStart((PopupPosAnimation.FadeInOut)inout, 0.0f));
			}
			else
			{
				m_SaveItemInfo[i].InOut.PosChange( (PopupPosAnimation.FadeInOut)inout );
			}

		}
			
		// The title and bar may still be running after the last row, so the coroutine finishes
		// only once both report IsEnd.
		while( !m_TitleInOut.IsEnd )
		{
			yield return null;
		}
				
		while( !m_BarInOut.IsEnd )
		{
			yield return null;
		}

	}
	
	//---------------------------------------------
	// ウィンドウを開く
	//---------------------------------------------
	public IEnumerator OpenWindow()
	{
		m_bIsEnd	= false;

		//2フレーム目にstartを読んだ場合の制御
		//start()内でのyield return null;によるコルーチンの実行中断を防ぐため早目に呼び出す

		gameObject.SetActive( true );


		yield return StartCoroutine(WindowInOut(eInOut.IN));
		
		// Colliders are enabled only after the fade-in, so rows cannot be clicked while they move.
		for( int i = 0; i < m_iSaveNum; i++ )
		{
			m_SaveItemInfo[i].Collidr.enabled = true;	
		}

		m_bIsEnd	= true;
	}

	//---------------------------------------------
	// ウィンドウを閉じる
	//---------------------------------------------
	public IEnumerator CloseWindow()
	{
		m_bIsEnd	= false;
		
		// Colliders are disabled before the fade-out, so rows cannot be clicked while they leave.
		for( int i = 0; i < m_iSaveNum; i++ )
		{
			m_SaveItemInfo[i].Collidr.enabled = false;

		}


		yield return StartCoroutine(WindowInOut(eInOut.OUT));

		// The object is deactivated only after the animations finish, because deactivating earlier
		// would stop the coroutines running on it.
		gameObject.SetActive( false );

		m_bIsEnd	= true;
	}

	//---------------------------------------------
	// 戻るを押した時
	//---------------------------------------------
	public void OnClickBackButton()
	{
		// Closing is handed to the callback object, which is expected to call CloseWindow.
		m_CallbackObj.SendMessage( "SaveSelectClose" );

	}

}
