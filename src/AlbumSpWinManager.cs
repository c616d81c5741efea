/*
 * Lists the special album content: up to two movie entries and one button per serial-code
 * scenario, and starts the chosen movie or scenario. Start waits for Receiver and ScriptRes,
 * stacks the movie entries that Receiver.m_iMovieId enables, then clones m_ItemBaseObj once per
 * scenario below them, loading each item's texture before the next. SpListUpData destroys the
 * built items and repeats the same layout. A serial button asks the server for the scenario's
 * clear info; code 8005 shows a retry dialog, and otherwise Applications is prepared for the ADV
 * scene. Scene changes go through CharaWindowJump, which closes this window before sending
 * WindowChange to m_SendObj.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class AlbumSpWinManager : AlbumBaseWindow
{
	/// <summary>
	/// Receives WindowChange after the window closes, and holds the AlbumRoot panel that is hidden
	/// during movie playback.
	/// </summary>
	[SerializeField]private GameObject		m_SendObj		;
	[SerializeField]private GameObject[]	m_MovieObj		;
	[SerializeField]private GameObject		m_ParentObj		;
	[SerializeField]private GameObject 		m_ItemBaseObj	;


	private bool							m_Quit				;
	/// <summary>
	/// Scenario picked by the last serial button tap; SceneJump and its retry from the dialog both
	/// read it.
	/// </summary>
	private AlbumReceiver.AlbumScenarioInfo m_AlbumScnarioInfo	;
	private YesNoDialogSetWindow 			m_YesNoDialog		;
	/// <summary>
	/// Clones built from m_ItemBaseObj, kept so SpListUpData can destroy them before rebuilding.
	/// </summary>
	private List<GameObject> 				m_ItemObjList		= new List<GameObject>();

	/// <summary>
	/// Vertical spacing of movie entries and of serial items in local units; the serial list starts
	/// below the shown movie entries.
	/// </summary>
	private float m_fMovieSizeH = 200f;
	private float m_SrialSizeH	= 450f;


	//---------------------------------------------------------------------------------
	/*!
	 * @brief コルーチン開始関数
	 * @return System.Collections.IEnumerator	コルーチン管理
	 */
	IEnumerator Start()
	{
		// Both are awaited because the layout below reads them; each check yields one frame.
		while( Receiver == null ){ yield return( null );}
		while( ScriptRes == null ){ yield return( null );}

		int iCount = 0;
		for( int i = 0; i < 2; i++ )
		{
			// Entry i is shown when m_iMovieId contains i + 1, and shown entries stack without
			// gaps. With ids {2}, only entry 1 is shown, at y 0, and iCount ends at 1.
			if( Receiver.m_iMovieId != null && System.Array.IndexOf(Receiver.m_iMovieId, (i + 1)) != -1 )
			{
				m_MovieObj[i].SetActive(true);

				Vector3 vPos = m_MovieObj[i].transform.localPosition;
				vPos.y = -iCount * m_fMovieSizeH;
				m_MovieObj[i].transform.localPosition = vPos;
				iCount++;
			}
			else
			{
				m_MovieObj[i].SetActive(false);
			}
		}

		// Continuing with ids {2}, the offset is 200, so serial item 0 sits at y -200 and item 2
		// at -450*2 - 200 = -1100.
		float fOffset = m_fMovieSizeH * iCount;
		Debug.Log( "fOffset = " + fOffset.ToString() );

		for( int i = 0; i < Receiver.m_AlbumScenarioInfoList.Count; i++ )
		{
			AlbumReceiver.AlbumScenarioInfo Info = Receiver.m_AlbumScenarioInfoList[i];

			GameObject obj = Instantiate(m_ItemBaseObj) as GameObject;
			obj.name = "Serial"+i.ToString();
			// After reparenting, the position is reset to zero apart from the computed y, and the
			// scale is forced to one.
			obj.transform.parent = m_ParentObj.transform;

			Vector3 vPos = obj.transform.localPosition;
			vPos = Vector3.zero;
			vPos.y = -m_SrialSizeH*i-fOffset;
			obj.transform.localPosition = vPos;

			obj.transform.localScale = Vector3.one;

			// Activated explicitly because the template is inactive after the first build, and
			// clones of it would otherwise start hidden.
			obj.SetActive(true);

			UITexture text			= obj.transform.FindChild("Button/BgTexture"	).GetComponent<UITexture>();
			UILabel uiLabelInfo		= obj.transform.FindChild("InfoLabel"			).GetComponent<UILabel>();

			Texture2D[] tData = new Texture2D[1];
			// The texture load is awaited into the one-slot array, so items fill in one at a time
			// and tData[0] is read only after its load.
			yield return (StartCoroutine(AssetBundleManager.Load<Texture2D>(Info.m_strAlbumTextureName, tData)));
			text.mainTexture = tData[0];

			uiLabelInfo.text = Info.m_strInfo;

			ButtonActionColl buttonAction = obj.GetComponent<ButtonActionColl>();

			m_ItemObjList.Add(obj);
			// The item index i is the argument that OnClickSerialButton receives and casts back to
			// int to pick the scenario.
			buttonAction.Set("OnClickSerialButton", i, ButtonActionColl.eArgumentType.INT, gameObject );
		}

		// The template is hidden only after all clones exist.
		m_ItemBaseObj.SetActive(false);
	}

	//---------------------------------------------------------------------------------
	/*!
	 * @brief 更新
	 */
	void Update()
	{
	}

	//---------------------------------------------------------------------------------
	/*!
	 * @brief 破棄
	 */
	void OnDestroy()
	{
		if (!m_Quit)
		{
			EndQuit();
		}
	}

	//---------------------------------------------------------------------------------
	/*!
	 * @brief アプリ終了
	 */
	void OnApplicationQuit()
	{
		m_Quit = true;
		EndQuit();
	}

	//---------------------------------------------------------------------------------
	/*!
	 * @brief 終了処理
	 */
	private void EndQuit()
	{
		Resources.UnloadUnusedAssets();
	}

	IEnumerator SpListUpData()
	{
		// Existing items are destroyed and the list is cleared, then the layout from Start is
		// rebuilt from the current Receiver data.
		for( int i = m_ItemObjList.Count-1; 0 <= i; i-- )
		{
			Destroy( m_ItemObjList[i] );
		}

		m_ItemObjList.Clear();

		int iCount = 0;
		for( int i = 0; i < 2; i++ )
		{
			if( Receiver.m_iMovieId != null && System.Array.IndexOf(Receiver.m_iMovieId, (i + 1) ) != -1 )
			{
				m_MovieObj[i].SetActive(true);

				Vector3 vPos = m_MovieObj[i].transform.localPosition;
				vPos.y = -iCount * m_fMovieSizeH;
				m_MovieObj[i].transform.localPosition = vPos;
				iCount++;
			}
			else
			{
				m_MovieObj[i].SetActive(false);
			}
		}

		float fOffset = m_fMovieSizeH * iCount;
		Debug.Log( "fOffset = " + fOffset.ToString() );

		for( int i = 0; i < Receiver.m_AlbumScenarioInfoList.Count; i++ )
		{
			AlbumReceiver.AlbumScenarioInfo Info = Receiver.m_AlbumScenarioInfoList[i];

			GameObject obj = Instantiate(m_ItemBaseObj) as GameObject;
			obj.name = "Serial"+i.ToString();
			obj.transform.parent = m_ParentObj.transform;

			Vector3 vPos = obj.transform.localPosition;
			vPos = Vector3.zero;
			vPos.y = -m_SrialSizeH*i-fOffset;
			obj.transform.localPosition = vPos;

			obj.transform.localScale = Vector3.one;

			obj.SetActive(true);

			UITexture text			= obj.transform.FindChild("Button/BgTexture"	).GetComponent<UITexture>();
			UILabel uiLabelInfo		= obj.transform.FindChild("InfoLabel"			).GetComponent<UILabel>();

			Texture2D[] tData = new Texture2D[1];
			yield return (StartCoroutine(AssetBundleManager.Load<Texture2D>(Info.m_strAlbumTextureName, tData)));
			text.mainTexture = tData[0];
		
			uiLabelInfo.text = Info.m_strInfo;

			ButtonActionColl buttonAction = obj.GetComponent<ButtonActionColl>();

			m_ItemObjList.Add(obj);
			buttonAction.Set("OnClickSerialButton", i, ButtonActionColl.eArgumentType.INT, gameObject );
		}
		m_ItemBaseObj.SetActive(false);
	}

	//---------------------------------------------------------------------------------
	/*!
	 * @brief キャラクター変更コルーチン
	 * @return System.Collections.IEnumerator	コルーチン管理
	 */
	private IEnumerator CharaWindowJump( AlbumScene.eState state )
	{
		// The close animation is awaited before WindowChange is sent, so the next state starts
		// only after this window has closed.
		yield return( StartCoroutine(CloseWindow()) );
		m_SendObj.SendMessage("WindowChange", state );
	}


	//---------------------------------------------------------------------------------
	/*!
	 * @brief シリアルボタンクリック処理
	 */
#region シリアルボタンクリック OnClickSerialButton()

	private void OnClickSerialButton( object obj )
	{
		// The argument must be a boxed int that is a valid index into m_AlbumScenarioInfoList.
		int iNum = (int)obj;
		m_AlbumScnarioInfo = Receiver.m_AlbumScenarioInfoList[iNum];
		StartCoroutine( SceneJump() );
	}
	
	private IEnumerator SceneJump()
	{
		SerialClearInfoReceiver infoReceiver = new SerialClearInfoReceiver(m_AlbumScnarioInfo.m_iSerialCodeId);

		// The request repeats until the error code is 200 or 8005; any other code sends it again.
		bool bLoop = true;
		while (bLoop)
		{
			yield return StartCoroutine(SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(infoReceiver));
			if (infoReceiver.iError == 200 || infoReceiver.iError == 8005)
			{
				bLoop = false;
			}
		}

		// Code 8005 shows the SerialErrorAlbum dialog with DialogYesNoClick as its callback; the
		// window stays open and nothing else changes.
		if (infoReceiver.iError == 8005)
		{
			TableData.DialogTableData dData = TableData.DialogTableDataManager.Instance.GetData("SerialErrorAlbum");
			if (SingletonMonoBehaviour<Applications>.Instance.DialogMgr.LoadDialogWindow(dData.strDialogFileName))
			{
				m_YesNoDialog = (YesNoDialogSetWindow)SingletonMonoBehaviour<Applications>.Instance.DialogMgr.m_BaseDialogWindow;
				m_YesNoDialog.SetShowHideFade(false);
				m_YesNoDialog.SetInfo(dData, this.gameObject, "DialogYesNoClick", string.Empty);
				m_YesNoDialog.enabled = true;
				StartCoroutine(m_YesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f));
			}
		}
		else
		{
			// Only code 200 reaches here. The server's info string and the scenario's chapter and
			// scene ids are stored for the ADV start, the app state is set to ADV, and the window
			// closes before switching to the special ADV scene.
			SingletonMonoBehaviour<Applications>.Instance.ADVStartInit();
			SingletonMonoBehaviour<Applications>.Instance.AppUserData.strScenarioEndInfo = infoReceiver.strInfo;
			SingletonMonoBehaviour<Applications>.Instance.AppUserData.bSerialCodeFlag = true;
			SingletonMonoBehaviour<Applications>.Instance.AppUserData.iChapterId = m_AlbumScnarioInfo.m_iChapterId;
			SingletonMonoBehaviour<Applications>.Instance.AppUserData.iSceneId = m_AlbumScnarioInfo.m_iSceneId;
			SingletonMonoBehaviour<Applications>.Instance.iState = (int)Applications.eApp.ADV;
			StartCoroutine( CharaWindowJump( AlbumScene.eState.ADV_SCENE_SP ) );
		}
	}

	private IEnumerator DialogYesNoClick(BaseDialogWindow.SelectType type)
	{
		// The dialog fades out and is hidden before the choice is acted on. YES sends the same
		// scenario request again, and any other choice leaves the list as it was.
		yield return StartCoroutine(m_YesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.OUT, 0.2f));
		m_YesNoDialog.SetActive(false);

		if (type == BaseDialogWindow.SelectType.YES)
		{
			StartCoroutine(SceneJump());
		}
	}

#endregion


	//---------------------------------------------------------------------------------
	/*!
	 * @brief オープンウインドウ
	 * @return System.Collections.IEnumerator	コルーチン管理
	 */
#region オープンウインドウ OpenWindow()

	public IEnumerator OpenWindow()
	{
		this.gameObject.SetActive(true);
		yield return StartCoroutine(OpenAnimation(AlbumBaseWindow.eAnimeType.ALL));	
	}

#endregion
	//---------------------------------------------------------------------------------
	/*!
	 * @brief  クローズアニメーション
	 * @return System.Collections.IEnumerator	コルーチン管理
	 */
#region クローズアニメーション  CloseAnimation()

	public override IEnumerator CloseWindow()
	{
		yield return StartCoroutine(CloseAnimation(AlbumBaseWindow.eAnimeType.ALL));
	}

#endregion
	//---------------------------------------------------------------------------------
	/*!
	 * @brief 戻るボタンクリック
	 */
#region 戻るボタンクリック OnClickBackButton()

	public void OnClickBackButton()
	{
		StartCoroutine( CharaWindowJump(AlbumScene.eState.TOP) );
	}	

#endregion
	//---------------------------------------------------------------------------------
	/*!
	 * @brief オープニング動画ボタンクリック
	 */
#region オープニング動画ボタンクリック OnClickOpeningButton()

	public void OnClickOpeningButton()
	{
		Debug.Log( "Openning movie play" );
		StartCoroutine(MoviePlaying(0));
	}	

	public void OnClickEndingButton()
	{
		Debug.Log( "Ending movie play" );
		StartCoroutine(MoviePlaying(1));
	}
#region MoviePlaying(int iId)

	private IEnumerator MoviePlaying(int iId)
	{
		// Hides the AlbumRoot panel under m_SendObj by setting its alpha; a missing object, child
		// or panel just skips this step.
		if( m_SendObj != null )
		{
			Transform t = m_SendObj.transform.FindChild( "AlbumRoot" );
			if( t != null )
			{
				UIPanel p = t.GetComponent<UIPanel>();
				if( p != null )
				{
					p.alpha = 0.0f;
				}
			}
		}
		// Short waits separate hiding the panel, rotating to landscape, playing and rotating back.
		yield return new WaitForSeconds(0.2f);
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		yield return new WaitForSeconds(0.2f);

		string strName = ScriptRes.list_Movie[iId].FilePath;
		// Keeps only the file name after the last backslash, so Movie\op.mp4 becomes op.mp4. With
		// no backslash, LastIndexOf gives -1 and the whole path is kept.
		int iNum = strName.LastIndexOf( @"\" ) + 1;
		strName = strName.Substring( iNum );

		SingletonMonoBehaviour<MovieManager>.Instance.PlayMovie(	strName ,true);
		yield return new WaitForSeconds(0.2f);
		Debug.Log("movie end");
		// After playback the screen returns to portrait and the panel is shown again at full
		// alpha, with the same null checks.
		Screen.orientation = ScreenOrientation.Portrait;
		yield return new WaitForSeconds(0.2f);
		if( m_SendObj != null )
		{
			Transform t = m_SendObj.transform.FindChild( "AlbumRoot" );
			if( t != null )
			{
				UIPanel p = t.GetComponent<UIPanel>();
				if( p != null )
				{
					p.alpha = 1.0f;
				}
			}
		}
	}	

#endregion

#endregion
}
