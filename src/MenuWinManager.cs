//!	@file		MenuWinManager.cs

/*=========================================================================*/
//	Include
/*=========================================================================*/
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TableData;

/*=========================================================================*/
//	MenuWinManager
/*=========================================================================*/
public class MenuWinManager : MenuBaseManager
{
	#region 定義

	/// <summary>
	/// These values index MenuList, and MAX sizes that array and bounds its loops. NONE lies past
	/// MAX, so CheckOpenWindows with NONE matches no slot and closes every open window.
	/// </summary>
	public enum eMenuType
	{
		SETTING,
		TAKEOVER,
		SERIAL_CODE,
		USER_INFO,
		MAX,
		NONE,
	};

	/// <summary>
	/// Receives the scene to switch to from the notice and help buttons.
	/// </summary>
	public delegate void MenuCallback( SceneID eType );

	#endregion
	

	#region 変数

	[SerializeField] private SettingWinManager		m_SettingWinManager;
	[SerializeField] private DataTakeoverWinManager		m_DataTakeoverWinManager;
	[SerializeField] private SerialCodeWinManger		m_SerialCodeWinManager;
	[SerializeField] private UserInfoWinManager		m_UserInfoWinManger;

	[SerializeField] private FooterButtonAction m_MenuFootarButtonAct; //フッターのボタン

	private ButtonPressAction m_LinkButtonPressAct; //リンクのボタン

	/// <summary>
	/// Slots are null until Start assigns them after its loading and server waits. CheckOpenWindows
	/// and MenuAllCloseWindows read MenuList[i].bOpen with no null check, so they expect Start to
	/// have filled every slot with an assigned manager.
	/// </summary>
	private MenuBaseManager[] MenuList = new MenuBaseManager[(int)eMenuType.MAX];
	
	[System.NonSerialized]private MenuCallback m_Callback;
	public MenuCallback Callback{ set{ m_Callback = value; } }

	/// <summary>
	/// Initialised with the server's link URL at the end of Start and shown by LinkWebOpen.
	/// </summary>
	private WebViewManager m_WebView = new WebViewManager();

	[SerializeField] private string url;

	[SerializeField] private GameObject m_NewObject;

	[SerializeField] private UICamera m_ButtonCamera;
	[SerializeField] private LayerMask m_LayerMask;
	private ButtonEventChange m_ButtonEventChange = new ButtonEventChange();

	private SerialCodeReceiver m_SerialCodeReceiver; //シリアルコードレシーバー

	private BoxCollider m_SerialCodeBoxCollider;
	private UIButton m_SerialCodeBotton;

	#endregion

	#region 標準関数

	//初期化
	IEnumerator Start () 
	{
		// Nothing below runs until the table manager's bLoading turns true, so the app config
		// lookup further down only happens after this wait.
		while( SingletonMonoBehaviour<TebleManager>.Instance.bLoading == false )
		{
			yield return null;
		}

		//ボタンのイベント許可
		m_ButtonEventChange.SetCamera( ref m_ButtonCamera, m_LayerMask );

		//メニューに登録
		MenuList[(int)eMenuType.SETTING] = m_SettingWinManager;
		MenuList[(int)eMenuType.TAKEOVER] = m_DataTakeoverWinManager;
		MenuList[(int)eMenuType.SERIAL_CODE] = m_SerialCodeWinManager;
		MenuList[(int)eMenuType.USER_INFO] = m_UserInfoWinManger;

		//シリアルのボタンを押せないに設定
		Transform tObj = this.transform.FindChild( "MenuInOut/SerialCodeButton" );
		m_SerialCodeBoxCollider = tObj.GetComponent<BoxCollider>();
		m_SerialCodeBotton = tObj.GetComponent<UIButton>();

		//スプライトの初期化
		Transform tSprObj = this.transform.FindChild( "MenuInOut/BgSprite" );
		UISprite tBgSprite = tSprObj.GetComponent<UISprite>();

		// Default layout without the serial button puts the background at y 90 with height 900.
		// When the button is shown, the branch below moves it to y 30 and makes it 1020 tall,
		// which is 60 lower and 120 taller.
		m_SerialCodeBotton.gameObject.SetActive( false );
		tBgSprite.gameObject.transform.localPosition = new Vector3( 0.0f, 90.0f, 0.0f );
		tBgSprite.height = 900;

		//シリアルリクエスト
		m_SerialCodeReceiver = new SerialCodeReceiver();
		// Sends the request again and again until the server answers 200, and the coroutine stays
		// here meanwhile, so the menu is not set up or hidden before then.
		while( m_SerialCodeReceiver.iError != 200 )
		{
			yield return StartCoroutine( SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(m_SerialCodeReceiver) );
		}

		bool tShowFlag = true;
		TableData.AppConfigTableData tConfig = TableData.AppConfigTableDataManager.Instance.GetData( "default" );
		// Parses the version code from BundleVersion.GetCode as a double and casts it to int,
		// which drops any fraction. The button is hidden when that code is above
		// iSerialCodeEnableVersion: code 105 against a limit of 104 hides it, and 104 keeps it.
		if( (int)double.Parse( BundleVersion.GetCode( SingletonMonoBehaviour<Applications>.Instance.appVersion.ToString() ) ) > tConfig.iSerialCodeEnableVersion ) //バージョンが対応してない
		{
			tShowFlag = false;
		}

		if( tShowFlag )
		{
			// The button is shown in both cases. With no codes its collider is turned off so it
			// takes no taps, and it is greyed, while with codes it is tappable and white.
			if( m_SerialCodeReceiver.m_SerialCodeList.Count == 0 ) //有効なシリアルコードがない
			{
				m_SerialCodeBotton.gameObject.SetActive( true );
				m_SerialCodeBoxCollider.enabled = false;

				//ボタンの色を変える					
				m_SerialCodeBotton.defaultColor = m_SerialCodeBotton.disabledColor = Color.gray;						
			}
			else
			{
				m_SerialCodeBotton.gameObject.SetActive( true );
				m_SerialCodeBoxCollider.enabled = true;

				//ボタンの色を変える				
				m_SerialCodeBotton.defaultColor = m_SerialCodeBotton.disabledColor = Color.white;	
			}

			//スプライトの位置とサイズを変える
			tBgSprite.gameObject.transform.localPosition = new Vector3( 0.0f, 30.0f, 0.0f );
			tBgSprite.height = 1020;
		}

		//リンクのリクエスト
		MenuLinkReceiver Receiver = new MenuLinkReceiver();
		while( Receiver.iError != 200 )
		{
			yield return StartCoroutine( SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(Receiver) );
		}

		// The URL from the server replaces any url set in the inspector before the web view is
		// initialised with it.
		url = Receiver.strLinkURL;

		//リンクのボタン
		m_LinkButtonPressAct = this.transform.FindChild( "MenuInOut/LinkButton" ).GetComponent<ButtonPressAction>();

		m_WebView.Init( url );
		
		// The menu stays hidden once set up, and OpenWindow activates it again.
		this.gameObject.SetActive( false );
	}
	
	//動作
	void Update () 
	{
	}

	#endregion

	#region メソッド

	//NEWアイコンの表示を切り替える
	public void SetShowNewIcon( bool bShow )
	{
		if( m_NewObject != null )
		{
			m_NewObject.SetActive( bShow );
		}
	}
	
	//一番上にあるUI以外を閉じて、そのタイプの開閉を返す
	public bool CheckOpenWindows( eMenuType type = eMenuType.NONE )
	{
		// Closes every open submenu except the one matching type and reports whether that one was
		// open. Each close is started but not awaited, so those windows may still be animating
		// when this returns. With the default NONE it closes all of them and returns false.
		bool bOpen = false;

		for( int i = 0; i < (int)eMenuType.MAX; ++i )
		{			

			if( MenuList[i].bOpen ) 
			{
				if( i == (int)type )
				{
					bOpen = true;
				}
				else
				{
					StartCoroutine( MenuList[i].CloseBaseWindow() );
				}
			}			
		}

		return bOpen;
	}

	
	//メニューの開いているウィンドウを閉じる
	public IEnumerator MenuAllCloseWindows()
	{
		// Unlike CheckOpenWindows, each close finishes before the next slot is checked.
		for( int i = 0; i < (int)eMenuType.MAX; ++i )
		{
			if( MenuList[i].bOpen ) 
			{
				yield return StartCoroutine( MenuList[i].CloseBaseWindow() );
			}
		}
	}

	//ウィンドウを開く
	public IEnumerator OpenWindow()
	{
		// Activated before the animation is started, since Unity cannot start a coroutine on an
		// inactive object. The footer stays disabled until CloseWindow re-enables it.
		this.gameObject.SetActive( true );

		//フッターボタンを押せないように
		if( m_MenuFootarButtonAct != null )
		{
			m_MenuFootarButtonAct.enabled = false;
		}

		yield return StartCoroutine( OpenAnimation() );
	}

	//ウィンドウを閉じる
	public IEnumerator CloseWindow( bool bShow = false )
	{
		// After the animation, the footer and the camera event mask are turned back on, which
		// restores the input that the click handlers switch off before starting their work.
		yield return StartCoroutine( CloseAnimation() );

		//フッターボタンを押せるように
		if( m_MenuFootarButtonAct != null )
		{
			m_MenuFootarButtonAct.enabled = true;
		}

		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
	}

	//閉じるボタン
	public void OnClickCloseButton()
	{
		// Input is blocked while closing, and CloseWindow turns it back on.
		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );
		StartCoroutine( CloseWindow() );
	}

	//お知らせボタン
	public void OnClickNoticeButton()
	{
		if( Application.loadedLevel != 13 )
		{
			m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );
			StartCoroutine( NoticeClick() );
		}
	}

	//お知らせへ遷移
	private IEnumerator NoticeClick()
	{
		// When the NEW icon is showing, a request goes out first and repeats until it gets 200.
		// Only then does the callback switch to the notice scene; without the icon the callback
		// fires at once.
		if( m_NewObject != null && m_NewObject.activeInHierarchy ) //NEWアイコンが表示
		{
			NewIconReceiver Receiver = new NewIconReceiver( StaticDataURL.strURL( 24 ) );
			while( Receiver.iError != 200 )
			{
				yield return StartCoroutine( SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(Receiver) );
			}
		}

		if( m_Callback != null )
		{
			m_Callback( SceneID.NOTICE );
		}
	}

	//リンクボタン
	public void OnClickLinkButton()
	{
		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );
		StartCoroutine( LinkWebOpen() );
	}

	//リンクを開く
	private IEnumerator LinkWebOpen()
	{
		//ウェブビューを表示を待機
		while( m_LinkButtonPressAct.bIsEnd == false )
		{
			yield return null;
		}

		// Shown only after the link button's press action reports bIsEnd, so that press finishes
		// first, and input returns afterwards.
		m_WebView.Show();
		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
	}
	
	//設定ボタン
	public void OnClickSettingButton()
	{
		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );

		// Closes every open submenu without waiting, because the type is NONE. SettingShow then
		// closes this menu and opens the settings window.
		CheckOpenWindows();
		StartCoroutine( SettingShow() );
	}

	//設定を表示
	private IEnumerator SettingShow()
	{
		yield return StartCoroutine( CloseWindow( true ) );
		yield return StartCoroutine( m_SettingWinManager.OpenWindow() );
		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
	}

	//ヘルプボタン
	public void OnClickHelpButton()
	{
		if( Application.loadedLevel != 14 )
		{
			m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );
			if( m_Callback != null )
			{
				m_Callback( SceneID.HELP );
			}
		}
	}

	//引き継ぎボタン
	public void OnClickTakeoverButton()
	{
		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );
		// Records whether the takeover window was already open while closing all the others.
		bool bOpen = CheckOpenWindows( eMenuType.TAKEOVER );
		StartCoroutine( TakeoverShow( bOpen ) );
	}

	//引き継ぎ
	private IEnumerator TakeoverShow( bool bOpen )
	{
		yield return StartCoroutine( CloseWindow( true ) );

		if( bOpen )
		{
			// If the takeover window was open but its bBaseOpen is false, it is closed through
			// MenuList[1], the TAKEOVER slot, and opened again. When bBaseOpen is true it is left
			// as it is.
			if( !m_DataTakeoverWinManager.bBaseOpen )
			{
				yield return StartCoroutine( MenuList[1].CloseBaseWindow() );
				yield return StartCoroutine( m_DataTakeoverWinManager.OpenWindow() );
			}			
		}
		
		// The window was not open before, so it is simply opened.
		if( !bOpen )
		{
			yield return StartCoroutine( m_DataTakeoverWinManager.OpenWindow() );
		}

		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
	}

	//シリアルコードボタン
	public void OnClickSerialCodeButton()
	{
		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );
		StartCoroutine( SerialCodeShow() );
	}

	//シリアルコード
	private IEnumerator SerialCodeShow()
	{
		// The serial codes are fetched again on every tap. If none are left, the button is
		// disabled and greyed as in Start, and nothing opens.
		SerialCodeReceiver Receiver = new SerialCodeReceiver();
		while( Receiver.iError != 200 )
		{
			yield return StartCoroutine( SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(Receiver) );
		}

		if( Receiver.m_SerialCodeList.Count > 0 )
		{
			yield return StartCoroutine( CloseWindow( true ) );
			yield return StartCoroutine( m_SerialCodeWinManager.CloseChildWindow() );

			// Closes every other submenu without waiting. The serial window is only opened if it
			// was not already open.
			bool bOpen = CheckOpenWindows( eMenuType.SERIAL_CODE );
			if( !bOpen )
			{
				// Opens with the receiver fetched just above.
				yield return StartCoroutine( m_SerialCodeWinManager.OpenWindow(Receiver) );
			}
		}
		else
		{
			m_SerialCodeBoxCollider.enabled = false;
			//ボタンの色を変える					
			m_SerialCodeBotton.defaultColor = m_SerialCodeBotton.disabledColor = Color.gray;	
		}

		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
	}

	//ユーザー情報ボタン
	public void OnClickUserInfoButton()
	{
		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );
		// Tapping while the user info window is open closes this menu and leaves that window open;
		// otherwise UserInfoShow opens it.
		bool bOpen = CheckOpenWindows( eMenuType.USER_INFO );
		StartCoroutine( UserInfoShow( bOpen ) );
	}

	//ユーザー情報
	private IEnumerator UserInfoShow( bool bOpen )
	{
		yield return StartCoroutine( CloseWindow( true ) );

		if( !bOpen )
		{
			yield return StartCoroutine( m_UserInfoWinManger.OpenWindow() );
		}

		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
	}

	#endregion
}
