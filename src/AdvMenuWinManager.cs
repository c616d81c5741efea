/*
 * Drives the in-game menu window: its fade in and out, enabling each of its buttons, and what each
 * button does. Settings, intimacy, backlog and the ordinary save open sub-windows. Return to top,
 * skip and the event save overwrite ask a yes/no dialog first, and m_eState records which of them
 * asked so DialogYesNoClick can act on the answer. Start looks up the three buttons by child name
 * and caches the application, so it must run before SetShowHide or the dialog handlers. Returning
 * to top closes the menu, slides the UI out, fades the screen and then asks Applications to change
 * scene.
 */
using UnityEngine;
using System.Collections;

public class AdvMenuWinManager : MonoBehaviour
{
	[SerializeField]
	private PopupAlphaAnimation		m_WinInOut				=null;	//!< ウィンドウの表示演出
	
	[SerializeField]
	private SettingWinManager		m_SettingWinManager		=null;	//!< セッティングウィンドウマネージャ

	[SerializeField]
	private AdvFriendlyWinManager	m_FriendlyWinManager	=null;	//!< 親密度ウィンドウマネージャ

	[SerializeField]
	private AdvBackLogWinManager	m_BackLogWinManager		=null;	//!< バックログウィンドウマネージャ

	[SerializeField]
	private AdvSaveWinManager		m_SaveWinManager		=null;	//!< セーブウィンドウマネージャ

	[SerializeField]
	private AdvUiManager			m_UiManager				=null;	//!< UIマネージャー
	[SerializeField]
	private PopupAlphaAnimation 	m_ScreenFadeOut			=null;	//!< フェードアウト

	[SerializeField]
	private int m_iSkipSpeed;//!< スキップスピード

	[SerializeField]
	private AdvBranchManager	m_BranchManager				=null;	//!< ブランチイベント管理

	private YesNoDialogSetWindow	m_YesNoDialog = null;//!< はいいいえのダイアログ
	private OkDialogSetWindow		m_OkDialog = null;//!< OKダイアログ
	private	Applications	m_App						= null;//!< アプリケーション

	private eState			m_eState;//!< 状態

	private ButtonInfo[]	m_ButtonInfo	= null;//!< ボタン情報配列

	/**
	 * スタート
	 * @param なし
	 * @return なし
	 */
	void Start ()
	{
		//!< ボタン情報
		m_ButtonInfo	= new ButtonInfo[ (int)eButtonType.MAX ];
		// Names are indexed by eButtonType and must stay in the order SKIP, FRIENDLY, SAVE.
		string[]		tButtonName		=	{ "SkipButton",			"FriendlyButton",			"SaveButton"	};
		// Each button needs a BoxCollider, a UIButton and a ScaleObject/Background sprite under
		// this child, or the lookups below fail.
		Transform		tTrans			=	transform.FindChild( "MenuWindowInOut" );
		for( int i = 0; i < (int)eButtonType.MAX; i++ )
		{
			m_ButtonInfo[ i ]					=	new ButtonInfo();
			m_ButtonInfo[ i ].ClickBox			=	tTrans.FindChild( tButtonName[ i ] ).GetComponent< BoxCollider >();
			m_ButtonInfo[ i ].uiButton			=	tTrans.FindChild( tButtonName[ i ] ).GetComponent< UIButton >();
			m_ButtonInfo[ i ].uiSpriteBg		=	tTrans.FindChild( tButtonName[ i ] + "/ScaleObject/Background" ).GetComponent< UISprite >();
		}

		//!< アプリケーション
		m_App		=	SingletonMonoBehaviour<Applications>.Instance;										
			
		// Stays hidden until OpenWindow.
		m_WinInOut.gameObject.SetActive( false );
	}

	void Update ()
	{
	}

	/**
	 * ウィンドウを開く
	 * @param なし
	 * @return Coroutine
	 */
	public	IEnumerator	OpenWindow()
	{
		m_WinInOut.gameObject.SetActive(true);
		yield return StartCoroutine(	m_WinInOut.FadeStart( PopupAlphaAnimation.FadeInOut.IN , 0.0f)	);
	}

	/**
	 * ウィンドウを閉じる
	 * @param なし
	 * @return Coroutine
	 */
	public	IEnumerator	CloseWindow()
	{
		// The capture texture is released before the fade-out starts.
		m_UiManager.DestroyCaptureTexture();
		yield return StartCoroutine(	m_WinInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT, 0.0f)	);
		m_WinInOut.gameObject.SetActive(false);
	}


	/**
	 * ウィンドウが消えたか
	 * @return bool	true...消えた,false...消えてない
	 */
	public	bool	IsEnd
	{
		// Reflects only the fade animation's end flag.
		get { return m_WinInOut.IsEnd ; }
	}

	//! ボタン情報 
	private class ButtonInfo
	{
		public BoxCollider	ClickBox;		//!< クリックボタンボックス 
		public UISprite		uiSpriteBg;		//!< 背景のスプライト 
		public UIButton		uiButton;		//!< ボタンその物 
	}

	//! ボタン列挙型 
	public enum eButtonType
	{
		SKIP		=	0,	//!< スキップボタン 
		FRIENDLY	,		//!< 親密度 
		SAVE		,		//!< セーブ 

		/// <summary>
		/// MAX is the button count and sizes m_ButtonInfo.
		/// </summary>
		MAX,
	}

	/**
	 * ボタンの表示と非表示の作成
	 * @param	eButtonType type...ボタンタイプ
	 * @param	bool		bShow...表示非表示
	 * @return なし
	 */
	public	void	SetShowHide( eButtonType type, bool bShow )
	{
		// The collider controls clicks; the default and disabled colours are set together so the
		// button keeps its white or gray tint in either state.
		m_ButtonInfo[ (int)type ].ClickBox.enabled		=	bShow;
		if( bShow )
		{
			m_ButtonInfo[ (int)type ].uiSpriteBg.color		=	Color.white;
			m_ButtonInfo[ (int)type ].uiButton.defaultColor	=	Color.white;
			m_ButtonInfo[ (int)type ].uiButton.disabledColor=	Color.white;
		}
		else
		{
			m_ButtonInfo[ (int)type ].uiSpriteBg.color		=	Color.gray;
			m_ButtonInfo[ (int)type ].uiButton.defaultColor	=	Color.gray;
			m_ButtonInfo[ (int)type ].uiButton.disabledColor=	Color.gray;
		}
	}

	/**
	 * トップへ選択時の動作
	 * @param	なし
	 * @return  なし
	 */
	public void OnClickTopButton()
	{
		// Set before branching so DialogYesNoClick can tell why the dialog was shown.
		m_eState	=	eState.TOP;
		//!< ゲストの場合
		if( SingletonMonoBehaviour<Applications>.Instance.AppUserData.bSerialCodeFlag 
			|| ( !SingletonMonoBehaviour<Applications>.Instance.saveInGame ) 
			|| SingletonMonoBehaviour<Applications>.Instance.NextSceneId == SceneID.ALBUM )
		{
			// The dialog is skipped when the serial-code flag is set, when the game is not saving
			// in game, or when the next scene is the album.
			StartCoroutine( GotoTop() );
		}
		else
		{
			// If the dialog fails to load, nothing else happens and m_eState stays TOP.
			var		Data		=	TableData.DialogTableDataManager.Instance.GetData( "AdvTopBack" );
			//!< ダイアログロード
			if ( m_App.DialogMgr.LoadDialogWindow( Data.strDialogFileName ) == true)
			{
				m_YesNoDialog						=	(YesNoDialogSetWindow)m_App.DialogMgr.m_BaseDialogWindow;	// はいいいえダイアログ
				// Names DialogYesNoClick on this object as the handler for the answer.
				m_YesNoDialog.SetInfo( Data, gameObject, "DialogYesNoClick", string.Empty );
				m_YesNoDialog.enabled				=	true;
				StartCoroutine(	m_YesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f )	);
			}
		}
	}

	/**
	 * セッティングへ選択時の動作
	 * @param	なし
	 * @return  なし
	 */
	public void OnClickSettingButton()
	{
		// Settings opens on top of this menu without closing it.
		StartCoroutine( m_SettingWinManager.OpenWindow() );
	}

	/**
	 * スキップ選択時の動作
	 * @param	なし
	 * @return  なし
	 */
	public void OnClickSkipButton()
	{
		m_eState	=	eState.SKIP ;
		var		Data		=	TableData.DialogTableDataManager.Instance.GetData( "AdvSkip" );
		//!< ダイアログロード
		if ( m_App.DialogMgr.LoadDialogWindow( Data.strDialogFileName ) == true)
		{
			m_YesNoDialog						=	(YesNoDialogSetWindow)m_App.DialogMgr.m_BaseDialogWindow;	// はいいいえダイアログ
			m_YesNoDialog.SetInfo( Data, gameObject, "DialogYesNoClick", string.Empty );
			m_YesNoDialog.enabled				=	true;
			StartCoroutine(	m_YesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f )	);
		}
	}

	//! 状態 
	private enum eState
	{
		TOP			,	//!< トップに戻る 
		SKIP		,	//!< スキップ 
		SAVE		,	//!< セーブ 
	}
	
	/**
	 * はい右選択時の動作
	 * @param	mBaseDialogWindow.SelectType	type...どちらを選択したか
	 * @return  IEnumerator
	 */
	private IEnumerator DialogYesNoClick(BaseDialogWindow.SelectType type)
	{
		// The dialog is faded out and hidden before the answer is acted on; any answer other than
		// YES does nothing more.
		yield return StartCoroutine(		m_YesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.OUT, 0.2f)		);
		m_YesNoDialog.SetActive(false);
		if (type == BaseDialogWindow.SelectType.YES)
		{
			switch( m_eState )
			{
				default: //!< デフォルト
					break;

				case eState.TOP: //!< トップに戻る
					yield return StartCoroutine( GotoTop() ); //!< トップへ 
					break;

				case eState.SAVE: //!< セーブ
					// Closing and saving start together, and neither is awaited.
					StartCoroutine( CloseWindow() );
					StartCoroutine( EventSave() );
					break;

				case eState.SKIP: //!< スキップ
					// Skipping works by scaling game time to the skip speed and showing the skip
					// indicator.
					float	tSkipSpeed		=	SingletonMonoBehaviour<Applications>.Instance.skipSpeed;
					Time.timeScale			=	tSkipSpeed;
					m_UiManager.SetShowHide(AdvUiManager.eObjectType.SKIP, true );
					StartCoroutine( CloseWindow() );
					break;
			}
		}
	}

	/**
	 * トップへ戻る
	 * @param	なし
	 * @return  なし
	 */
	private	IEnumerator	GotoTop()
	{
		//! シーンジャンプを無くす
		m_App.NextSceneId		=	SceneID.NONE;
		//! カメライベントを無くす
		m_App.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
		//! BGM停止
		SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(0.2f);
		//! ボイスを停止
		if (SingletonMonoBehaviour<SoundManager>.Instance.IsPlayVoice() == true)
		{
			// The voice is stopped at once, and only if one is playing.
			SingletonMonoBehaviour<SoundManager>.Instance.StopVoice(0.0f);
		}

		// Order matters: close the menu, slide the menu buttons and text box out together, close
		// any open branch, wait for both slides, then fade the screen.
		yield return StartCoroutine( CloseWindow() );
		m_UiManager.MenuInOut( PopupPosAnimation.FadeInOut.OUT );
		m_UiManager.TextBoxInOut( PopupPosAnimation.FadeInOut.OUT, 0.0f );
		if( m_BranchManager.bOpen )
		{
			yield return StartCoroutine( m_BranchManager.Close( true ) );
		}
		// These waits keep the fade from starting before the UI has left the screen.
		while( !m_UiManager.MenuButtonPosInOut.IsEnd )
		{
			yield return null;
		}
		while( !m_UiManager.TextBoxPosInOut.IsEnd )
		{
			yield return null;
		}
		//! 暗転
		yield return StartCoroutine( m_ScreenFadeOut.FadeStart( PopupAlphaAnimation.FadeInOut.IN, 0.0f ) );
		//! シーン移動は演出を通して行うようにした
		SingletonMonoBehaviour<Applications>.Instance.SendMessage("SceneJump" ,SceneID.TOP_TO_HOME );
		//! カメライベントを戻す
		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
	}

	/**
	 * 親密度ボタン選択時の動作
	 * @param	なし
	 * @return  なし
	 */
	public void OnClickClosenessButton()
	{
		// The intimacy window opens without this menu closing.
		StartCoroutine( m_FriendlyWinManager.SetOpenWindow() );
	}

	/**
	 * バックログボタン選択時の動作
	 * @param	なし
	 * @return  なし
	 */
	public void OnClickBackLogButton()
	{
		// The backlog is rebuilt from the message log each time it opens.
		StartCoroutine( m_BackLogWinManager.SetOpenWindow() );
	}

	/**
	 * セーブボタン選択時の動作
	 * @param	なし
	 * @return  なし
	 */
	public void OnClickSaveButton()
	{
		//! イベントでは一回しか押せないセーブ
		if( m_App.NextSceneId == SceneID.EVENT )
		{
			// Inside an event, saving bypasses the save window.
			Debug.LogWarning("-----イベントでセーブする:"+m_App.AppUserData.iSaveId);

			// An iSaveId of -1 saves at once; any other value first asks to overwrite through the
			// AdvSaveOverwrite dialog.
			if( m_App.AppUserData.iSaveId != -1 )
			{
				//!< 状態設定
				m_eState	=	eState.SAVE;
				var		Data		=	TableData.DialogTableDataManager.Instance.GetData( "AdvSaveOverwrite" );
				//!< ダイアログロード
				if ( m_App.DialogMgr.LoadDialogWindow( Data.strDialogFileName ) == true)
				{
					m_YesNoDialog						=	(YesNoDialogSetWindow)m_App.DialogMgr.m_BaseDialogWindow;	// はいいいえダイアログ
					m_YesNoDialog.SetInfo( Data, gameObject, "DialogYesNoClick", string.Empty );
					m_YesNoDialog.enabled				=	true;
					StartCoroutine(	m_YesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f )	);
				}
			}
			else
			{
				StartCoroutine( CloseWindow() );
				StartCoroutine( EventSave() );
			}
		}
		else
		{
			// Outside events, the save window handles saving.
			StartCoroutine( m_SaveWinManager.SetOpenWindow() );				
		}
	}

	/**
	 * イベント用の保存
	 * @param	なし
	 * @return  なし
	 */
	private IEnumerator EventSave()
	{
		// Sends the request again until Receiver.iError is 200, waiting for each round trip; only
		// then is the confirmation shown.
		EventSaveReceiver Receiver = new EventSaveReceiver();
		while(Receiver.iError != 200 )
		{
			yield return StartCoroutine(SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(Receiver) );
		}
		//! ダイアログ作成
		var		dData		=	TableData.DialogTableDataManager.Instance.GetData( "AdvSave" );
		//!< ダイアログロード
		if ( m_App.DialogMgr.LoadDialogWindow( dData.strDialogFileName ) == true)
		{
			m_OkDialog						=	(OkDialogSetWindow)m_App.DialogMgr.m_BaseDialogWindow;	// OKダイアログ
			// Names DialogOkClick as the handler for the OK answer.
			m_OkDialog.SetInfo( dData, gameObject, "DialogOkClick", null );
			m_OkDialog.enabled				=	true;
			StartCoroutine(	m_OkDialog.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f )	);
		}
	}

	/**
	 * OK選択時の動作
	 * @param	mBaseDialogWindow.SelectType	type...どちらを選択したか
	 * @return  IEnumerator
	 */
	private IEnumerator DialogOkClick(BaseDialogWindow.SelectType type)
	{
		// The OK answer only closes the dialog.
		yield return StartCoroutine(		m_OkDialog.FadeStart(BaseDialogWindow.FadeInOut.OUT, 0.2f)		);
		m_OkDialog.SetActive(false);
	}
	
	/**
	 * 閉じるボタン選択時の動作
	 * @param	なし
	 * @return  なし
	 */
	public void OnClickCloseButton()
	{
		// Skipping resumes on close only when time runs at scale 1 and the UI manager's isSkip is
		// set; the menu closes in every case.
		if( Time.timeScale == 1.0f )
		{
			if( m_UiManager.isSkip )
			{
				float	tSkipSpeed		=	SingletonMonoBehaviour<Applications>.Instance.skipSpeed;
				Time.timeScale			=	tSkipSpeed;
				m_UiManager.SetShowHide(AdvUiManager.eObjectType.SKIP, true );
			}
		}
		StartCoroutine( CloseWindow() );
	}
}
