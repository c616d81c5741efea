/*
 * Shows the home screen reached from the top. Start waits for table data, starts BGM if none is
 * playing, fetches top data until the server answers 200, fills the event scroll view, and
 * registers SceneCallback with the footer, scroll view and scenario window. It then fades in the
 * key visual and start button, slides the footer in when arriving from one of four scenes, and
 * sets a flag that Update turns into a single banner slide-in. Leaving goes through SceneJump,
 * which waits for SceneCallback's fade-outs before asking the application to switch scenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TopToHomeScene : BaseScene
{
	//スクロール
	private SpringPanel				m_ScrollSpring = null;


	[SerializeField]
	private ScrollViewCtrl			m_ScrollViewCrtl;

	[SerializeField]
	private PopupAlphaAnimation		m_KeyVisualInOut;

	[SerializeField]
	private PopupAlphaAnimation		m_StartButtonInOut;

	[SerializeField]
	private PopupPosAnimation		m_BurnerInOut;

	[SerializeField]
	private SerialCodeScenarioWinManager m_ScenarioWinManager;

	[SerializeField]
	private FooterButtons			m_FooterButtonInOut;

	private bool					m_bBurnerLoading = false;
	private bool					m_bMove = false;
	private OkDialogSetWindow		m_OkDialog = null;

	private bool m_Quit = false;

	private void Awake()
	{
		base.Awake();
	}

	IEnumerator Start()
	{
		//ゲームスタートした場合チュートリアルが見えて欲しい
		int tInitialized = PlayerPrefs.GetInt( "Initialized", 0 );
		// Records that the game has been started once; the key stays at 1 from then on.
		if( tInitialized == 0 )
		{
			PlayerPrefs.SetInt( "Initialized", 1 );
			PlayerPrefs.Save();
		}

		StartOn();

		// Arriving from DEFAULT, ENTRY_NAME, MY_CAST or MY_PROFILE makes the footer animate in
		// after the start button; from any other scene, it is placed at once without movement.
		if( SceneManaer.Instance.SceneOldId == (int)SceneID.DEFAULT || SceneManaer.Instance.SceneOldId == (int)SceneID.ENTRY_NAME || SceneManaer.Instance.SceneOldId == (int)SceneID.MY_CAST || SceneManaer.Instance.SceneOldId == (int)SceneID.MY_PROFILE )
		{
			m_bMove = true;
		}
		else
		if( m_FooterButtonInOut != null )
		{
			m_FooterButtonInOut.ButtonInOutNoMove( PopupPosAnimation.FadeInOut.IN );
		}

		//テーブルデータ完了かチェックも
		while( !SingletonMonoBehaviour<TableData.TebleManager>.Instance.bLoading )
		{
			yield return null;
		}

		//BGMはゲーム起動してるので再生しない
		if( !SingletonMonoBehaviour<SoundManager>.Instance.IsPlayingBGM() )
		{
			string strFileName = "bgm001";
			yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadBGM( strFileName ) );
			yield return StartCoroutine ( AssetBundleManager.UpdateTimeStamp( strFileName ) );
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM( strFileName, true );			
		}

		//チケット処理
		//サーバーからのOS情報取得
		TopReceiver Receiver = new TopReceiver();
		yield return StartCoroutine( SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive( Receiver ) );
		// Any code other than 200 retries with no limit until the server answers 200.
		while( Receiver.iError != 200 )
		{
			yield return StartCoroutine( SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive( Receiver ) );
		}

		//表示データ列を生成
		m_ScrollViewCrtl.SetEventData( Receiver.GetEventDataSetList() );

		//進めてるイベントIDを格納
		m_App.AppUserData.iEventId = Receiver.iEventId;

		//フッターボタン登録
		m_FooterButtonInOut.Callback = SceneCallback;

		//イベントスクロールビュー登録
		m_ScrollViewCrtl.Callback = SceneCallback;

		//極秘シナリオウィンドウボタン登録
		m_ScenarioWinManager.Callback = SceneCallback;

		//スタートボタン表示
		yield return StartCoroutine( m_KeyVisualInOut.FadeStart( PopupAlphaAnimation.FadeInOut.IN ) );
		yield return StartCoroutine( m_StartButtonInOut.FadeStart( PopupAlphaAnimation.FadeInOut.IN ) );

		//フッターボタン表示
		if( m_bMove ) 
		{
			yield return StartCoroutine( m_FooterButtonInOut.ButtonInOut( PopupPosAnimation.FadeInOut.IN ) );
		}

		// A non-empty iEventId only sets m_bBurnerLoading; on a following frame, Update clears the
		// flag and starts the banner slide-in, so it runs once.
		if( Receiver.iEventId != null && Receiver.iEventId.Length > 0 )
		{
			m_bBurnerLoading = true;
		}
		//新着チェック
		m_FooterButtonInOut.SetShowNewIcon(FooterButtons.eButtonType.ALBUM, Receiver.bAlbum);
		m_FooterButtonInOut.SetShowNewIcon(FooterButtons.eButtonType.TICKET, Receiver.bPresent);
		m_FooterButtonInOut.SetShowNewIcon(FooterButtons.eButtonType.MENU, Receiver.bInfo);

		StartOff();
		m_App.FooterFlag = true;

		//LogPushのユーザータグ情報を再設定する

		int userID = SingletonMonoBehaviour<Applications>.Instance.AppUserData.iUserId;
		// The LogPush user tag is set only for a positive user id.
		if(userID > 0) 
		{
			LogPush.SetTag("UserID", SingletonMonoBehaviour<Applications>.Instance.AppUserData.iUserId.ToString()); 
		}
	}

	void Update()
	{
		if( m_bBurnerLoading )
		{
			m_bBurnerLoading = false;
			StartCoroutine( BurnerInOut( PopupPosAnimation.FadeInOut.IN ) );
		}
	}

	void OnDestroy()
	{
		if( !m_Quit )
		{
			EndQuit();
		}
	}

	void OnApplicationQuit()
	{
		m_Quit = true;
		EndQuit();
	}

	private void EndQuit()
	{
	}

	private IEnumerator BurnerInOut( PopupPosAnimation.FadeInOut inout )
	{
		StartCoroutine( m_BurnerInOut.FadeStart( inout ) );
		while( !m_BurnerInOut.IsEnd )
		{
			yield return null;
		}
	}

	/// <summary>
	/// Waits for the fade-outs in SceneCallback before requesting the scene change by name through
	/// SendMessage.
	/// </summary>
	private IEnumerator SceneJump( SceneID NextId )
	{
		yield return StartCoroutine( SceneCallback( NextId ) ); //念のため(ブランクページがエラー中に通らないように)

		m_App.SendMessage( "SceneJump", NextId );
	}
	public void OnClickGameStartButton()
	{
		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );

		SceneID nextId = SceneID.SELECT_START;

		// A user without the name flag goes to ENTRY_NAME instead of SELECT_START; input stays off
		// through the jump.
		if( !m_App.AppUserData.bNameFlag )
		{
			nextId = SceneID.ENTRY_NAME;
		}

		StartCoroutine( SceneJump( nextId ) );
	}

	//複数行イベント用
	//左ボタン押されたら
	public void OnClickLeftButton()
	{
		m_ScrollViewCrtl.ScrollMove( ScrollViewCtrl.eScrollMove.MOVE_LEFT );
	}
	//右ボタン押されたら
	public void OnClickRightButton()
	{
		m_ScrollViewCrtl.ScrollMove( ScrollViewCtrl.eScrollMove.MOVE_RIGHT );
	}
	public IEnumerator SceneCallback( SceneID eType )
	{
		if( eType == SceneID.CHARA_INTRODUCTION )
		{
			StartCoroutine( m_FooterButtonInOut.ButtonInOut( PopupPosAnimation.FadeInOut.OUT ) );
		}
		
		StartCoroutine( m_KeyVisualInOut.FadeStart( PopupAlphaAnimation.FadeInOut.OUT ) );
		StartCoroutine( m_StartButtonInOut.FadeStart( PopupAlphaAnimation.FadeInOut.OUT ) );
		StartCoroutine( m_BurnerInOut.FadeStart( PopupPosAnimation.FadeInOut.OUT ) );

		// Only the start button and banner fades are awaited; the key visual fade started above is
		// not checked before the coroutine returns.
		while( ( !m_StartButtonInOut.IsEnd ) || ( !m_BurnerInOut.IsEnd ) )
		{
			yield return null;
		}

		if( eType == SceneID.CHARA_INTRODUCTION )
		{
			while( !m_FooterButtonInOut.InOutEnd() )
			{
				yield return null;
			}
		}
	}
}
