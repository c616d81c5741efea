/*
 * Popup for entering one serial code. OpenWindow lays out the banner, the detail text, the link
 * and the input rows for the given code info, stacking them top-down with a running height that
 * also sizes the item collider. The decision button sends the typed code and resends until the
 * server returns a status in its final list. It then shows a dialog, or hands a scenario reward to
 * the scenario window, and keeps the outcome in GetState. bOpen and CloseBaseWindow also cover the
 * detail and scenario child windows, so the popup counts as open while either child is.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TableData;

public class SerialCodePopupWinManager : MenuBaseManager 
{
	#region 定義

	/// <summary>
	/// NONE until the first result, YES after a 200, and NO after any other result or the close
	/// button.
	/// </summary>
	public enum eGetState
	{
		YES,
		NO,
		NONE
	};

	#endregion

	#region 変数

	[SerializeField] private UIInput m_SerialCodeInPut;	//管理番号

	[SerializeField] private PresentsNumWindow m_PresentsNumWindow;	//プレゼントの数
	[SerializeField] private SerialCodeDetailWinManager m_DetailWinManager;
	[SerializeField] private SerialCodeScenarioWinManager m_ScenarioWinManager;

	[SerializeField] private UITexture	m_uiTextureBanner; //バナー
	[SerializeField] private UILabel    m_uiLabelInfo; //詳細
	[SerializeField] private UILabel    m_uiLabelLinkTitle; //リンク文字

	[SerializeField] private UICamera m_ButtonCamera;
	[SerializeField] private LayerMask m_LayerMask;
	private ButtonEventChange m_ButtonEventChange = new ButtonEventChange();

	/// <summary>
	/// The two info labels and the input field, which OpenWindow places under the variable-height
	/// content. Start fills this array.
	/// </summary>
	private GameObject[]	EtcObj = new GameObject[3];

	private GameObject m_ScrollViewObj; //スクロールビュー
	private UIPanel m_ScrollViewPanel;	//スクロールビューのパネル
	/// <summary>
	/// The scroll position and the clip offset are captured in Awake and restored by each
	/// OpenWindow, so the list opens at its initial scroll state every time.
	/// </summary>
	private Vector3 m_vPosScroll; //スクロールビュー
	private Vector2 m_vOffsetPanel; //スクロールビューのパネルオフセット
	
	private MenuBaseManager[] MenuList = new MenuBaseManager[2];

	private eGetState	m_eGetState;
	public eGetState GetState{ get{ return m_eGetState; } }

	private SerialCodeReceiver.SerialCodeInfo	m_SerialCodeInfo;

	private bool m_bList = false; //リストに登録してあるか

	private string m_strInfoFileName;

	/// <summary>
	/// Running content height during layout. Each row is placed at y equal to minus this value and
	/// then adds its own height plus 10 spacing.
	/// </summary>
	private float m_fSizePosH;

	private BoxCollider m_ItemBoxCollider;

	private OkDialogSetWindow m_Dialog;

	#endregion

	#region プロパティ
	
	//開閉ステータス
	public override bool bOpen 
	{ 
		get
		{ 
			// Filled on the first read of bOpen rather than in Start. The loop then reads every
			// slot, so both child managers must be assigned.
			if( !m_bList )
			{
				m_bList = true;
				MenuList[0] = m_DetailWinManager;
				MenuList[1] = m_ScenarioWinManager;
			}
			
			// The popup counts as open if it or either child window is open.
			bool bOpen = base.bOpen;
			foreach( MenuBaseManager Menu in MenuList )
			{
				if( Menu.bOpen )
				{
					bOpen = true;
					continue;
				}
			}
			
			return bOpen; 
		}
	}

	#endregion

	#region 標準関数

	//初期化
	void Awake () 
	{
		// Runs in Awake, so the initial scroll state is captured before Start deactivates the
		// object.
		m_ScrollViewObj = this.transform.FindChild( "SerialCodePopupInOut/Scroll View" ).gameObject;
		m_ScrollViewPanel = m_ScrollViewObj.GetComponent<UIPanel>();
		m_vPosScroll = m_ScrollViewObj.transform.localPosition;
		m_vOffsetPanel = m_ScrollViewPanel.clipOffset;

		m_ItemBoxCollider = this.transform.FindChild( "SerialCodePopupInOut/Scroll View/UIGrid/Item" ).GetComponent<BoxCollider>();
	}
	void Start () 
	{
		// These are fixed child names. If a child is missing, FindChild returns null and the
		// following access throws.
		Transform tObjTran = this.transform.FindChild( "SerialCodePopupInOut/Scroll View/UIGrid/Item" );
		EtcObj[0] = tObjTran.FindChild( "InfoLabel1" ).gameObject;
		EtcObj[1] = tObjTran.FindChild( "InfoLabel2" ).gameObject;
		EtcObj[2] = tObjTran.FindChild( "SerialCodeInput" ).gameObject;

		m_eGetState = eGetState.NONE;

		m_ButtonEventChange.SetCamera( ref m_ButtonCamera, m_LayerMask );
		this.gameObject.SetActive( false );
	}
	
	//動作
	void Update () 
	{
	}

	#endregion

	#region メソッド

	//ウィンドウを開く
	public IEnumerator OpenWindow( SerialCodeReceiver.SerialCodeInfo SerialInfo )
	{
		// The scroll reset happens before activation, so it is in place before the popup becomes
		// visible.
		m_ScrollViewObj.transform.localPosition = m_vPosScroll;
		m_ScrollViewPanel.clipOffset = m_vOffsetPanel;

		m_fSizePosH = 0.0f;
		m_SerialCodeInfo = SerialInfo;

		this.gameObject.SetActive( true );

		//データを読みこむ
		if( !string.IsNullOrEmpty( m_SerialCodeInfo.m_strBannerTextureName ) )
		{
			// The texture is read from the array's single slot after the load coroutine finishes.
			Texture2D[] tTexture = new Texture2D[1];
			yield return StartCoroutine( AssetBundleManager.Load( m_SerialCodeInfo.m_strBannerTextureName, tTexture ) );

			//テクスチャセット
			m_uiTextureBanner.mainTexture = tTexture[0];
			// A banner that failed to load stays empty and takes no room.
			if( m_uiTextureBanner.mainTexture != null )
			{
				m_uiTextureBanner.width = m_uiTextureBanner.mainTexture.width;
				m_uiTextureBanner.height = m_uiTextureBanner.mainTexture.height;
				m_fSizePosH += m_uiTextureBanner.height + 10.0f;
			}
		}

		if( string.IsNullOrEmpty( m_SerialCodeInfo.m_strDetailComment ) )
		{
			m_uiLabelInfo.gameObject.SetActive( false );
		}
		else
		{
			m_uiLabelInfo.gameObject.SetActive( true );
			m_uiLabelInfo.text = m_SerialCodeInfo.m_strDetailComment;
			Vector3 vPos = m_uiLabelInfo.gameObject.transform.localPosition;
			// With a 200 px banner the running height is 210, so this label sits at y -210. If the
			// label is 40 tall, the link label goes at y -260.
			vPos.y = -m_fSizePosH;
			m_uiLabelInfo.gameObject.transform.localPosition = vPos;
			m_fSizePosH += m_uiLabelInfo.localSize.y + 10.0f;
		}		
		
		if( string.IsNullOrEmpty( m_SerialCodeInfo.m_strLinkURL ) )
		{
			// With no link, the label gets a single space and adds no height, so the next row is
			// not moved down.
			m_uiLabelLinkTitle.text = " ";
		}
		else
		{
			string strUrl = m_SerialCodeInfo.m_strLinkURL;
			
			// NGUI markup: [url=...] turns the title into a link and [u] underlines it.
			m_uiLabelLinkTitle.text = "[url=" + strUrl + "][u]" + m_SerialCodeInfo.m_strLinkTitle + "[/u][/url].";
			Vector3 vPos = m_uiLabelLinkTitle.gameObject.transform.localPosition;
			vPos.y = -m_fSizePosH;
			m_uiLabelLinkTitle.gameObject.transform.localPosition = vPos;
			m_fSizePosH += m_uiLabelLinkTitle.localSize.y + 10.0f;
		}

		Vector3 vPosEtc = EtcObj[0].transform.localPosition;
		vPosEtc.y = -m_fSizePosH;
		EtcObj[0].transform.localPosition = vPosEtc;
		// The first info label takes a fixed 60 units. The second label and the input field then
		// share the same y below it and add nothing more to the height.
		m_fSizePosH += 60.0f;
		
		for( int i = 1; i < 3; ++i )
		{
			vPosEtc = EtcObj[i].transform.localPosition;
			vPosEtc.y = -m_fSizePosH;
			EtcObj[i].transform.localPosition = vPosEtc;
		}
		
		//当たり判定の高さを調節
		Vector3 vSize = m_ItemBoxCollider.size;
		// The collider height equals the content height and its center moves to minus half of it,
		// so it spans from y 0 down to y -height. A height of 330 gives a center of -165.
		vSize.y = m_fSizePosH ;
		m_ItemBoxCollider.size = vSize;
		
		vSize = m_ItemBoxCollider.center;
		vSize.y = -m_fSizePosH / 2.0f;
		m_ItemBoxCollider.center = vSize;

		
		//シリアルコードを空にする
		m_SerialCodeInPut.value = string.Empty;
		
		// Only the alpha fade runs for this popup, and input is allowed once it has finished.
		yield return StartCoroutine( OpenAnimation( eAnimeType.ALPHA ) );
		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
	}
	
	//ウィンドウを閉じる
	public IEnumerator CloseWindow()
	{
		yield return StartCoroutine( CloseAnimation( eAnimeType.ALPHA ) );
		
		m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);

		// Frees assets that nothing references any more once the popup has closed.
		Resources.UnloadUnusedAssets();
	}

	//シリアルコード結果を表示
	private IEnumerator SrialCodeResultShow()
	{
		Applications app = SingletonMonoBehaviour<Applications>.Instance;
		DialogTableData dData = DialogTableDataManager.Instance.GetData( "SerialCodeOk" );
		// A success dialog is loaded before the request is sent. The result branches below may
		// load a different one in its place.
		if( app.DialogMgr.LoadDialogWindow( dData.strDialogFileName ) )
		{
			m_Dialog = (OkDialogSetWindow)app.DialogMgr.m_BaseDialogWindow;
			m_Dialog.SetInfo( dData,
			                 this.gameObject,
			                 "DialogOkClick" );
		}


		//処理が終わったら先へ
		bool bLoop = true;
		
		// Sends the typed code together with this code's id. The loop ends only on 200 or one of
		// the listed codes, and any other status sends the same request again.
		SerialCodeSendingReceiver Receiver = new SerialCodeSendingReceiver( m_SerialCodeInPut.value, m_SerialCodeInfo.m_iCodeId ); //リクエスト
		while( bLoop )
		{
			yield return StartCoroutine( SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(Receiver) );
			if(Receiver.iError == 200 //OK
			   || Receiver.iError == 8002 //既に利用されている
			   || Receiver.iError == 8003 //使用期限・入力期限オーバー
			   || Receiver.iError == 8000
			   || Receiver.iError == 8004
			   || Receiver.iError == 8001
			   || Receiver.iError == 8006 //報酬受取済み
			   )
			{ 
				bLoop = false;
			}
		}
		
		Debug.LogWarning("-------結果表示!!!:"+ Receiver.iError);
		
		//空白をエラー扱い
		if(string.IsNullOrEmpty( m_SerialCodeInPut.value ) )
		{
			// Empty input is forced to -1 after the request, so it falls into the generic error
			// dialog whatever the server returned.
			Receiver.iError = -1;
		}
		
		//ダイアログを表示
		bool bDialog = true;
		//引数でエラー
		if( Receiver.iError == 200 ) //成功
		{
			//画像名
            m_strInfoFileName = Receiver.strTitleTextName;

			if( Receiver.iType == 1 ) //報酬
			{
				dData = DialogTableDataManager.Instance.GetData( "SerialCodeOk" );
				if( app.DialogMgr.LoadDialogWindow( dData.strDialogFileName ) )
				{
					m_Dialog = (OkDialogSetWindow)app.DialogMgr.m_BaseDialogWindow;
					m_Dialog.SetInfo( dData,
					                 this.gameObject,
					                 "DialogOkClick" );
				}
				
				// The server's info text replaces the dialog's message.
				m_Dialog.SetMsg( Receiver.strInfo );
				
				//プレゼント数を更新
				if( m_PresentsNumWindow != null )
				{
					TopReceiver tReceiver = new TopReceiver();				
					yield return StartCoroutine( SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(tReceiver) );
					if( tReceiver.iError == 200 )
					{
						// The present counter is set to 0 only when the top request returns 200.
						// That request is sent once, with no retry.
						m_PresentsNumWindow.SetNum( 0 );
					}
				}
			}
			else if( Receiver.iType == 2 ) //シナリオ
			{
				// A scenario reward shows no dialog. The scenario window opens with the code info,
				// the title name and the receiver while this popup closes, and neither is awaited.
				bDialog = false;				
				StartCoroutine( m_ScenarioWinManager.OpenWindow( m_SerialCodeInfo, m_strInfoFileName, Receiver ) );
				StartCoroutine( CloseWindow() );
			}
			
			m_eGetState = eGetState.YES;
		}
		else
		{
			if( Receiver.iError == 8002 ) //既に利用されている
			{
				dData = DialogTableDataManager.Instance.GetData( "SerialCodeAcquired" );
				if( app.DialogMgr.LoadDialogWindow( dData.strDialogFileName ) )
				{
					m_Dialog = (OkDialogSetWindow)app.DialogMgr.m_BaseDialogWindow;
					m_Dialog.SetInfo( dData,
					                 this.gameObject,
					                 "DialogOkClick" );
				}
			}
			else if( Receiver.iError == 8003 ) //使用期限・入力期限オーバー
			{
				dData = DialogTableDataManager.Instance.GetData( "SerialCodeExpiration" );
				if( app.DialogMgr.LoadDialogWindow( dData.strDialogFileName ) )
				{
					m_Dialog = (OkDialogSetWindow)app.DialogMgr.m_BaseDialogWindow;
					m_Dialog.SetInfo( dData,
					                 this.gameObject,
					                 "DialogOkClick" );
				}
			}
			else if( Receiver.iError == 8006 ) //報酬受取済み
			{
				dData = DialogTableDataManager.Instance.GetData( "SerialCodeObtained" );
				if( app.DialogMgr.LoadDialogWindow( dData.strDialogFileName ) )
				{
					m_Dialog = (OkDialogSetWindow)app.DialogMgr.m_BaseDialogWindow;
					m_Dialog.SetInfo( dData,
					                 this.gameObject,
					                 "DialogOkClick" );
				}
			}
			else //エラー
			{
				dData = DialogTableDataManager.Instance.GetData( "SerialCodeError" );
				if( app.DialogMgr.LoadDialogWindow( dData.strDialogFileName ) )
				{
					m_Dialog = (OkDialogSetWindow)app.DialogMgr.m_BaseDialogWindow;
					m_Dialog.SetInfo( dData,
					                 this.gameObject,
					                 "DialogOkClick" );
				}
			}
			
			// Any non-200 result, including the -1 for empty input, records NO. Only the codes
			// 8002, 8003 and 8006 get a dialog other than the generic error one.
			m_eGetState = eGetState.NO;
		}
		
		//ダイアログ表示
		if( bDialog )
		{
			// The dialog was given this object and DialogOkClick as its callback, and that handler
			// closes the popup only when the state is YES.
			m_Dialog.enabled = true;
			StartCoroutine( m_Dialog.FadeStart( BaseDialogWindow.FadeInOut.IN ) );
		}

		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
	}

	//閉じるボタン
	public void OnClickCloseButton()
	{
		m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
		StartCoroutine( CloseWindow() );
		// The state becomes NO at once, while the close animation carries on.
		m_eGetState = eGetState.NO;
	}

	//決定ボタン
	public void OnClickDecisionButton()
	{
		m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
		StartCoroutine( SrialCodeResultShow() );
	}

	//ダイアログ用
	private IEnumerator DialogOkClick( BaseDialogWindow.SelectType type )
	{
		// The dialog fades out before it is deactivated. On YES the popup closes as well; on NO it
		// stays open.
		yield return StartCoroutine( m_Dialog.FadeStart( BaseDialogWindow.FadeInOut.OUT ) );
		m_Dialog.SetActive( false );
		
		if( m_eGetState == eGetState.YES ) //OK
		{
			yield return StartCoroutine( CloseWindow() );
		}
	}

	//詳細へ
	public void OnClickDetailButton()
	{
		Debug.LogWarning( "-----シリアルコードの詳細ボタンを押します:" + m_DetailWinManager );
		if( m_DetailWinManager != null )
		{
			StartCoroutine( m_DetailWinManager.OpenWindow( m_SerialCodeInfo.m_iCodeId ) );
		}
	}

	//子ウィンドウを閉じる
	public override IEnumerator CloseBaseWindow()
	{
		// Closes each open child in turn and then runs the full close animation on the popup.
		// Unlike the base version, it does not deactivate the object.
		foreach( MenuBaseManager Menu in MenuList )
		{			
			if( Menu.bOpen ) 
			{
				yield return StartCoroutine( Menu.CloseBaseWindow() );
			}
		}

		yield return StartCoroutine( CloseAnimation() );
	}

	#endregion

}
