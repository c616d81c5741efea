/*
 * Shows the details of one serial code and can start its scenario. OpenWindow stores the code id
 * and the sending receiver, resets the scroll view and may load a banner texture. It then stacks
 * the banner, the detail label, the link label and the info object downward, keeping a running
 * height in m_fSizePosY, and sizes the item collider to that height. The decision button copies
 * the chapter and scene ids into the user data, turns button events off and runs SceneJump.
 * CloseWindow plays the alpha close animation, turns button events back on, clears the banner's
 * cache and hides the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class SerialCodeScenarioWinManager : MenuBaseManager
{
	//delegate
	public delegate IEnumerator SceneCallback( SceneID eType );
	/// <summary>
	/// Write-only; when it is set, SceneJump and the NO path of DialogYesNoClick wait for it with
	/// CHARA_INTRODUCTION before closing the window and jumping scenes.
	/// </summary>
	public SceneCallback Callback{	set{ m_Callback = value; } }

	[SerializeField]
	private SerialCodeDetailWinManager m_DetailWinManager = null;

	/// <summary>
	/// Null until Callback is assigned, and a null value makes both callers skip the callback step.
	/// </summary>
	[System.NonSerialized]
	private SceneCallback m_Callback;
	[SerializeField]
	private UITexture m_uiTextureBanner = null;
	[SerializeField]
	private UILabel m_uiLabelInfo = null;
	[SerializeField]
	private UILabel m_uiLabelURL = null;
	[SerializeField]
	private UICamera m_ButtonCamera = null;
	[SerializeField]
	private LayerMask m_LayerMask;
	//endのオブジェクト
	[SerializeField]
	private GameObject m_SendObjAlbumSp = null;

	/// <summary>
	/// Found in Awake; OpenWindow places it below every block it has laid out, at -m_fSizePosY.
	/// </summary>
	private GameObject m_InfoObj = null;

	/// <summary>
	/// Set by OpenWindow; OnClickDecisionButton reads iChapterId and iSceneId from it, so
	/// OpenWindow must run before the decision button is handled.
	/// </summary>
	private SerialCodeSendingReceiver m_Receiver = null;

	//ばねポジションのy
	private float m_fSizePosY = 0f;

	/// <summary>
	/// Stays -1 until OpenWindow; SceneJump sends it in the clear-info request.
	/// </summary>
	int m_iSerialId = -1;

	private ButtonEventChange m_ButtonEventChange = new ButtonEventChange();

	//スクロール
	private GameObject m_ScrollViewObj = null;
	private UIPanel m_ScrollViewPanel = null;
	/// <summary>
	/// Awake records the starting scroll position and clip offset here, and each OpenWindow
	/// restores them so a reopened window starts at the top.
	/// </summary>
	private Vector3 m_vPosScroll = Vector3.zero;
	private Vector2 m_vOffsetPanel = Vector2.zero;
	private BoxCollider m_ItemBoxCollider = null;

	/// <summary>
	/// Set only when the SerialError dialog loads after code 8005; DialogYesNoClick fades it out
	/// and hides it.
	/// </summary>
	YesNoDialogSetWindow m_YesNoDialog = null;
	//endのテクスチャ情報
	string m_strPath = null;

	void Awake()
	{
		m_InfoObj = transform.FindChild( "SerialCodeScenarioStartInOut/Scroll View/UIGrid/Item/InfoLabel").gameObject;

		m_ScrollViewObj = transform.FindChild("SerialCodeScenarioStartInOut/Scroll View").gameObject;
		m_ScrollViewPanel = m_ScrollViewObj.GetComponent<UIPanel>();
		m_vPosScroll = m_ScrollViewObj.transform.localPosition;
		// This is the baseline that OpenWindow restores, taken before any scrolling.
		m_vOffsetPanel = m_ScrollViewPanel.clipOffset;
		m_ItemBoxCollider = transform.FindChild("SerialCodeScenarioStartInOut/Scroll View/UIGrid/Item").GetComponent<BoxCollider>();
	}
	//初期化
	void Start()
	{
		m_ButtonEventChange.SetCamera( ref m_ButtonCamera, m_LayerMask );
		// The window stays hidden after setup until OpenWindow activates it.
		gameObject.SetActive( false );
	}

	//更新
	void Update()
	{
	}

	/// <summary>
	/// ウィンドウオープン
	/// </summary>
	public IEnumerator OpenWindow( SerialCodeReceiver.SerialCodeInfo SerialInfo, string strFileName, SerialCodeSendingReceiver Receiver )
	{
		m_iSerialId = SerialInfo.m_iCodeId;
		// Each shown block is placed at y = -m_fSizePosY and then adds its own height plus a
		// 20-unit gap.
		m_fSizePosY = 0f;
		//スクロールの初期化
		m_ScrollViewObj.transform.localPosition = m_vPosScroll;
		m_ScrollViewPanel.clipOffset = m_vOffsetPanel;

		gameObject.SetActive( true );
		if( m_SendObjAlbumSp != null )
		{
			// The end object is told to refresh its list every time this window opens.
			m_SendObjAlbumSp.SendMessage("SpListUpData");
		}
		//レシーバーのコピー
		m_Receiver = Receiver;
		//テクスチャ情報
		if( !string.IsNullOrEmpty( strFileName ) )
		{
			// One-element array used as the output slot that the load coroutine fills.
			Texture2D[] tData = new Texture2D[ 1 ];
			// AssetBundleManager.Load fills tData[0]; a failed load leaves a null texture there,
			// which stays empty and takes no room.
			yield return StartCoroutine( AssetBundleManager.Load( strFileName, tData, false, false ) );	//テクスチャ
			m_uiTextureBanner.mainTexture = tData[ 0 ];	//テクスチャ用バナーにセット
			// The path is kept even if the texture failed, because CloseWindow clears the cache by
			// this path.
			m_strPath = strFileName;

			//サイズ変更----ちゃんとテクスチャのサイズに合わせる場合はバナー定義するべき
			if( m_uiTextureBanner.mainTexture != null )
			{
				// The banner takes the texture's pixel size; a 300x120 texture gives m_fSizePosY =
				// 120 + 20 = 140.
				m_uiTextureBanner.width = m_uiTextureBanner.mainTexture.width;
				m_uiTextureBanner.height = m_uiTextureBanner.mainTexture.height;
				//サイズを足す
				m_fSizePosY += m_uiTextureBanner.height + 20f;
			}
		}
		//説明文
		if( string.IsNullOrEmpty( SerialInfo.m_strDetail ) )
		{
			// With no detail text, the label is hidden and takes no height.
			m_uiLabelInfo.gameObject.SetActive(false);
		}
		else
		{
			//テクスチャがない場合はバナーが消えているので全体がずれてしまうのでここから設定する
			m_uiLabelInfo.gameObject.SetActive(true);
			m_uiLabelInfo.text = SerialInfo.m_strDetail;
			//サイズを決める
			Vector3 vPos;
			vPos = m_uiLabelInfo.gameObject.transform.localPosition;
			// Continuing the example, the label is set at y -140; if it measures 60 tall,
			// m_fSizePosY becomes 220.
			vPos.y = -m_fSizePosY;
			m_uiLabelInfo.gameObject.transform.localPosition = vPos;
			//リサイズしたサイズをサイズに足す
			m_fSizePosY += m_uiLabelInfo.localSize.y + 20f;
		}
		//リンクの部分
		if( string.IsNullOrEmpty( SerialInfo.m_strLinkURL ) )
		{
			// Without a link the label keeps a single space and is neither moved nor counted in
			// the height.
			m_uiLabelURL.text = " ";	
		}
		else
		{
			//テクスチャがない場合はバナーが消えているので全体がずれてしまうのでここから設定する
			string strUrl = SerialInfo.m_strLinkURL;
			// NGUI markup: [url=...] makes the title a clickable link and [u] underlines it,
			// followed by a period.
			m_uiLabelURL.text = "[url="+strUrl+"][u]"+SerialInfo.m_strLinkTitle+"[/u][/url].";
			//サイズを決める
			Vector3 vPos = m_uiLabelURL.gameObject.transform.localPosition;
			vPos.y = -m_fSizePosY;
			m_uiLabelURL.gameObject.transform.localPosition = vPos;
			//リサイズしたサイズをサイズに足す
			m_fSizePosY += m_uiLabelURL.localSize.y + 20f;
		}
		//ゲームのほうへ等のボタンの処理ここで行う
		//サイズを決める
		Vector3 vPosInfo = m_InfoObj.transform.localPosition;
		// With the example total of 220, the info object goes to y -220.
		vPosInfo.y = -m_fSizePosY;
		m_InfoObj.transform.localPosition = vPosInfo;
		//ブーリングコライダーを調整
		Vector3 vSize = m_ItemBoxCollider.size;
		// The collider is as tall as all the content; 220 gives a size of 220 with its center at
		// -110, so its top edge sits at y 0.
		vSize.y = m_fSizePosY;
		m_ItemBoxCollider.size = vSize;
		//coll
		vSize = m_ItemBoxCollider.center;
		vSize.y = -m_fSizePosY/2f;
		m_ItemBoxCollider.center = vSize;

		// Only the alpha open animation is run for this window.
		yield return StartCoroutine( OpenAnimation( eAnimeType.ALPHA ) );
	}

	/// <summary>
	/// ウィンドウクローズ
	/// </summary>
	public IEnumerator CloseWindow()
	{
		yield return StartCoroutine( CloseAnimation( eAnimeType.ALPHA ) );
		// Button events are turned back on here, after being turned off by the close, decision or
		// dialog path.
		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
		//エンドのESはバナーの時ロードしているのでここで削除
		AssetBundleManager.ClearCache(m_strPath);
		gameObject.SetActive( false );
	}
	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void OnClickCloseButton()
	{
		// Events go off before closing starts, and CloseWindow turns them on again once the
		// animation ends.
		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );
		StartCoroutine( CloseWindow() );
	}
	/// <summary>
	/// 決定ボタンを押した場合
	/// </summary>
	public void OnClickDecisionButton()
	{
		// Resets the scenario start info first, then marks the start as coming from a serial code
		// and takes the ids from the stored receiver.
		Applications app = SingletonMonoBehaviour<Applications>.Instance;
		//ゲームスタート情報の初期化
		app.ADVStartInit();	//シナリオ情報初期化
		//reciverからチャプターとシーンのIDを持ってくる
		app.AppUserData.bSerialCodeFlag = true;	//シリアルコードからくるフラグ
		app.AppUserData.iChapterId = m_Receiver.iChapterId;
		app.AppUserData.iSceneId = m_Receiver.iSceneId;
		//ここではシーン遷移のボタンが押された時のみはいる	（キャンセルはしない）
		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );
		// Events stay off from here on; only CloseWindow turns them back on.
		StartCoroutine(SceneJump());
	}

	/// <summary>
	/// シーンジャンプ
	/// </summary>
	private IEnumerator SceneJump()
	{
		//先にログ追加のリクエストを送る
		//追加しているキャラを持ってくる
		SerialClearInfoReceiver Receiver = new SerialClearInfoReceiver(m_iSerialId);
		// The request is resent with no delay or retry limit until the server answers 200 or 8005;
		// every other code loops.
		bool bLoop = true;
		while( bLoop )
		{
			yield return StartCoroutine( SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive( Receiver ));
			if( Receiver.iError == 200 || Receiver.iError == 8005 )
			{
				bLoop = false;
			}
		}

		//エラー復旧ためにTryAgain
		if( Receiver.iError == 8005 )
		{
			// Code 8005 shows the SerialError dialog, which calls DialogYesNoClick on this object
			// with the chosen button.
			TableData.DialogTableData dData = TableData.DialogTableDataManager.Instance.GetData("SerialError");
			
			if( SingletonMonoBehaviour<Applications>.Instance.DialogMgr.LoadDialogWindow( dData.strDialogFileName ) )
			{
				//喋るWindowを開く
				m_YesNoDialog = (YesNoDialogSetWindow)SingletonMonoBehaviour<Applications>.Instance.DialogMgr.m_BaseDialogWindow;
				
				//フェードを起動するかどうか
				m_YesNoDialog.SetShowHideFade( false );
				//情報を送る
				m_YesNoDialog.SetInfo( dData, gameObject, "DialogYesNoClick", string.Empty);
				m_YesNoDialog.enabled = true;
				
				//フェードインさせる
				StartCoroutine( m_YesNoDialog.FadeStart( BaseDialogWindow.FadeInOut.IN, 0.2f ) );
			}
			// Ends without closing, so button events stay off until the dialog is answered.
			yield break;
		}
		else
		{
			//infoを保存
			SingletonMonoBehaviour<Applications>.Instance.AppUserData.strScenarioEndInfo = Receiver.strInfo;
		}

		// The callback is awaited, the close is started but not awaited, and the jump to
		// GAME_TO_ADV is requested right away.
		if( m_Callback != null )
			yield return StartCoroutine( m_Callback( SceneID.CHARA_INTRODUCTION) );
		StartCoroutine( CloseWindow() );
		SingletonMonoBehaviour<Applications>.Instance.SendMessage("SceneJump",SceneID.GAME_TO_ADV);
	}

	/// <summary>
	/// ダイアログのボタンが押された時
	/// </summary>
	private IEnumerator DialogYesNoClick( BaseDialogWindow.SelectType type )
	{
		//ダイアログフェードアウト
		yield return StartCoroutine( m_YesNoDialog.FadeStart( BaseDialogWindow.FadeInOut.OUT, 0.2f ) );
		// The dialog is hidden only after its 0.2 s fade-out has finished.
		m_YesNoDialog.SetActive( false );

		// YES reruns SceneJump, which sends the clear-info request again from the start.
		if( type == BaseDialogWindow.SelectType.YES )
		{
			//Yesはシーンジャンプ
			StartCoroutine(SceneJump());
		}
		else	//NO閉じる
		{
			if( m_Callback != null )
				yield return StartCoroutine( m_Callback( SceneID.CHARA_INTRODUCTION) );
			StartCoroutine( CloseWindow() );
			// NO goes to the album scene instead of the scenario.
			SingletonMonoBehaviour<Applications>.Instance.SendMessage("SceneJump",SceneID.ALBUM);

		}
		yield break;
	}

	/// <summary>
	/// ゲームの物語を読むを押した時
	/// </summary>
	public void OnClickDetailButton()
	{
		//詳細ウィンドウの立ち上げ
		if( m_DetailWinManager != null )
		{
			// Opens the detail window with the fixed argument 0.
			StartCoroutine( m_DetailWinManager.OpenWindow(0) );
		}
	}
	/// <summary>
	/// 外側からウィンドウを閉じるとき。子供のウィンドウも閉じる
	/// </summary>
	public override IEnumerator CloseBaseWindow()
	{
		// The detail window is closed as well when it is open, while this window plays its full
		// close animation.
		if( m_DetailWinManager.bOpen  )
		{
			StartCoroutine( m_DetailWinManager.CloseBaseWindow() );
		}
		StartCoroutine( CloseAnimation( eAnimeType.ALL) );
		// Waits until this window's animation ends and the detail window reports IsEnd, whether it
		// was open or not.
		while(IsEnd == false || m_DetailWinManager.IsEnd == false )
		{
			yield return null;
		}
	}
}
