/*
 * Runs the ticket shop screen. Start fetches top data and the present count from the server, fills
 * each ticket row from the item-buy table, refreshes purchase-limit data and fades the shop in. A
 * buy button passes its row index to BuyReceiver, which checks the purchase limit, drives the
 * store purchase, reports the result to the server and updates the ticket label. Most coroutines
 * turn the camera event mask OFF before their work and ON after it, so every path out must restore
 * it. Voice playback state lives in m_iVoiceId, which the play button sets and Update or the end
 * button clear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
public class TicketBuyScene : BaseScene
{
	//タイトル
	[SerializeField]
	private PopupPosAnimation	m_TitleInOut;

	//催促ウィンドウ
	[SerializeField]
	private PopupAlphaAnimation	m_TicketWinInOut;

	//チケットボタンリスト
	[SerializeField]
	private GameObject[]	m_ItemObject;
	[SerializeField]
	private PopupAlphaAnimation	m_ItemListInOut;

	//イベント専用部屋ウィンドウ
	[SerializeField]
	private PopupPosAnimation	m_EventTitleInOut;	
	[SerializeField]
	private PopupAlphaAnimation	m_EventWinInOut;	

	//ボイストラックウィンドウ
	[SerializeField]
	private PopupPosAnimation	m_VoiceTitleInOut;
	[SerializeField]
	private PopupAlphaAnimation	m_VoiceWinInOut;

	//売り切れアイコン
	[SerializeField]
	private PopupPosAnimation	m_BuyIconInOut;

	//ボタン
	[SerializeField]
	private UILabel				m_uiLabelTicketNum;
	[SerializeField]
	private GameObject			m_VoiceEndButtonObj;
	[SerializeField]
	private ButtonActionColl	m_VoicePlayButton;
	[SerializeField]
	private FooterButtons		m_FooterButton;

	[SerializeField]
	private UIScrollView		m_UiScrollView;

	[SerializeField]
	private UILabel				m_uiLabelEventHelp;
	[SerializeField]
	private UILabel				m_uiLabelVoiceHelp;
	[SerializeField]
	private UILabel				m_uiLabelBuyInfo;

	[SerializeField]
	private UILabel				m_uiLabelPresentNum;
	[SerializeField]
	private BoxCollider			m_PBoxCollider;
	private UIButton			m_UIButtonPBox;

	[SerializeField]
	private PresentsGetWinManager	m_PresentsGetWinMgr;

	[SerializeField]
	private SerialCodeScenarioWinManager m_ScenarioWinManager;

	/// <summary>
	/// Id returned by PlayVoice; -1 means no voice track is active, and both Update and
	/// OnClickVoiceEndButton test for this value before stopping playback.
	/// </summary>
	private int					m_iVoiceId = -1;
	private string				m_strVoiceFileName = "drama_sample";

	/// <summary>
	/// Row height of the UIGrid in the scroll view, read once in Start; until then it is zero, and
	/// ItemShowCheck treats each row as a single point.
	/// </summary>
	private float				m_fHeightSize = 0.0f;

	private TopPBoxReceiver		m_TopPBoxReceiver = null;
	/// <summary>
	/// Set by OnApplicationQuit so that the OnDestroy Unity calls afterwards on quit does not run
	/// EndQuit a second time.
	/// </summary>
	private bool m_Quit = false;

	private enum eInOut
	{
		IN,
		OUT
	}

	/// <summary>
	/// Answer from the purchase-limit dialog: BuyReceiver resets it to NONE, OnClickOverOKButton
	/// writes the choice, and BuyReceiver polls until it changes.
	/// </summary>
	private BaseDialogWindow.SelectType DialogSelectType;

	/// <summary>
	/// True while the purchase-error dialog is up; BuyReceiver waits on it, and
	/// OnClickPurchaseError clears it.
	/// </summary>
	private bool	m_ErrorDialog = false;

	IEnumerator Start()
	{
		StartOn();

		//フッターボタン登録
		m_FooterButton.Callback = SceneCallback;

		//極秘シナリオウィンドウボタン登録
		m_ScenarioWinManager.Callback = SceneCallback;

		// The sample voice is loaded here so that OnClickVoicePlayButton can later play it under
		// the same file name.
		yield return StartCoroutine ( SingletonMonoBehaviour<SoundManager>.Instance.LoadVoice( m_strVoiceFileName ) );

		//チケット処理
		//サーバーからのOS情報取得
		TopReceiver Receiver = new TopReceiver();
		// The request is resent until iError reads 200; the loop has no other exit, so Start waits
		// here for as long as the server keeps failing.
		while( Receiver.iError != 200 )
		{
			yield return  StartCoroutine( SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive( Receiver ) );
		}

		//新着チェック
		m_FooterButton.SetShowNewIcon(FooterButtons.eButtonType.ALBUM, Receiver.bAlbum);
		m_FooterButton.SetShowNewIcon(FooterButtons.eButtonType.TICKET, Receiver.bPresent);
		m_FooterButton.SetShowNewIcon(FooterButtons.eButtonType.MENU, Receiver.bInfo);

		//プレゼントボックス開いたら消えるマーク表示
		PresentNumReceiver PReceiver = new PresentNumReceiver();
		while( PReceiver.iError != 200 )
		{
			yield return StartCoroutine( SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive( PReceiver ) );
		}

		// GetAllReceiver reuses this cached button to grey the box, so it depends on Start having
		// reached this point.
		m_UIButtonPBox = m_PBoxCollider.gameObject.GetComponent<UIButton>();
		m_uiLabelPresentNum.text = "×" + PReceiver.iNum;

		// With no presents, the collider is switched off so the box cannot be tapped, and both the
		// default and disabled colours are set to grey.
		if( PReceiver.iNum == 0 )
		{
			m_PBoxCollider.enabled = false;
			m_UIButtonPBox.defaultColor = m_UIButtonPBox.disabledColor = Color.grey;
		}

		//チケット初期化
		m_VoicePlayButton.Set(null);
		m_VoiceEndButtonObj.SetActive(false);
		m_uiLabelTicketNum.text = m_App.AppUserData.iTicketNum.ToString();

		TableData.SystemMsgTableData	msgData = null;
		msgData = TableData.SystemMsgTableDataManager.Instance.GetData("ticket_buy");

		//チケットボタン説明文字情報取得
		m_fHeightSize = m_UiScrollView.transform.FindChild( "UIGrid" ).GetComponent<UIGrid>().cellHeight;
		// Row index i is also the ItemBuyTable key, so the order of m_ItemObject must match the
		// table; for example, row 2 shows the count and yen price of table entry 2.
		for( int i=0; i<m_ItemObject.Length; i++ )
		{
			TableData.ItemBuyTableData BuyData = TableData.ItemBuyTableDataManager.Instance.GetData( i );
			UILabel uiLabelNum = m_ItemObject[i].transform.FindChild( "NumberLabel" ).GetComponent<UILabel>();
			uiLabelNum.text = "×" + BuyData.iNum;
			UILabel uiLabelCost = m_ItemObject[i].transform.FindChild( "BuyLabel/Label" ).GetComponent<UILabel>();
			uiLabelCost.text = "￥" + BuyData.iCost;

			ButtonActionColl coll = m_ItemObject[i].transform.FindChild( "BuyButton" ).GetComponent<ButtonActionColl>();
			// The handler is bound by method name, with i passed as an int argument, so renaming
			// OnClickItemBuyButton or changing its object parameter disconnects every buy button.
			coll.Set("OnClickItemBuyButton", i, ButtonActionColl.eArgumentType.INT, gameObject);
		}

		//帯 テキスト反映
		msgData = TableData.SystemMsgTableDataManager.Instance.GetData("event_pass_help");
		m_uiLabelEventHelp.text = msgData.strMsg;

		msgData = TableData.SystemMsgTableDataManager.Instance.GetData("voice_part_help");
		m_uiLabelVoiceHelp.text = msgData.strMsg;

		msgData = TableData.SystemMsgTableDataManager.Instance.GetData("buy_info");
		m_uiLabelBuyInfo.text = msgData.strMsg;

		//全データロード完了し、表示されたら状態を再確認
		yield return StartCoroutine(PurchaseOverChecker.ForceUpdatePurchaseData());

		// The shop fades in only after purchase data has been refreshed, and StartOff and
		// FooterFlag are reached only once all four fades have ended.
		yield return StartCoroutine( BuyWinFadeInOut( eInOut.IN ) );

		StartOff();

		m_App.FooterFlag = true;
	}

	/// <summary>
	/// Each frame, catches a voice that has ended on its own: if an id is still held but
	/// SoundManager reports nothing playing, it resets the same state as OnClickVoiceEndButton and
	/// lets BGM resume.
	/// </summary>
	void Update()
	{
		//ボイスが終了してるが、ボタンが戻っていない場合
		if( m_iVoiceId != -1 && !SingletonMonoBehaviour<SoundManager>.Instance.IsPlayVoice() )
		{
			SingletonMonoBehaviour<SoundManager>.Instance.StopVoice( 0.0f );
			m_VoiceEndButtonObj.SetActive(false);
			m_iVoiceId = -1;
			m_VoicePlayButton.ChangeTexture(ButtonActionColl.eSelectType.NO);

			//ボイストラック終了後にBGMを再生する為のフラグをセット
			SingletonMonoBehaviour<SoundManager>.Instance.PauseResetPlayBGM();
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

	/// <summary>
	/// Shared by both exit paths: clears every loaded voice, then unloads assets that are no longer
	/// referenced.
	/// </summary>
	private void EndQuit()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.ClearAllVoice();
		Resources.UnloadUnusedAssets ();//プレハブはアセットバンドル側で削除してしまうので、生成したオブジェクトの親を削除するにはここでやっておかなければいけない
	}

	//チケットボタンリスト表示確認
	private bool ItemShowCheck( Vector3 vPos )
	{
		// Tests whether a row of height m_fHeightSize centred at vPos.y overlaps the panel's
		// visible band centred on the clip offset. For example, a clip offset y of 100 and a view
		// height of 400 give a band from -100 to 300. With a cell height of 80, a row at y 320
		// spans 280 to 360 and counts as visible; a row at y 400 spans 360 to 440 and does not.
		// Touching edges count as visible.
		bool	bShow = false;

		Vector2		vClipOffset = m_UiScrollView.panel.clipOffset;
		float		panelHeight = m_UiScrollView.panel.GetViewSize().y/2;

		float		fMin, fMax, fPosMin, fPosMax;

		fMin = vClipOffset.y - panelHeight;
		fMax = vClipOffset.y + panelHeight;
		fPosMin = vPos.y - m_fHeightSize/2;
		fPosMax = vPos.y + m_fHeightSize/2;

		if( ( fMin <= fPosMax ) && ( fMax >= fPosMin ) )
		{
			bShow = true;
		}

		return bShow;
	}

	//チケットデータ表示非表示
	private IEnumerator BuyWinFadeInOut( eInOut inout )
	{
		
		// The cast keeps the integer value, so IN and OUT map to the animations' FadeInOut values
		// only while the enums keep the same order. All four fades start together, and the loops
		// below return once each one reports IsEnd, whatever order they finish in.
		StartCoroutine( m_TitleInOut.FadeStart( (PopupPosAnimation.FadeInOut)inout ) );
		StartCoroutine( m_TicketWinInOut.FadeStart( (PopupAlphaAnimation.FadeInOut)inout ) );
		StartCoroutine( m_ItemListInOut.FadeStart( (PopupAlphaAnimation.FadeInOut)inout ) );
		StartCoroutine( m_BuyIconInOut.FadeStart( (PopupPosAnimation.FadeInOut)inout ) );

		while( !m_ItemListInOut.IsEnd )
		{
			yield return null;
		}
		while( !m_TitleInOut.IsEnd )
		{
			yield return null;
		}
		while( !m_TicketWinInOut.IsEnd )
		{
			yield return null;
		}
		while( !m_BuyIconInOut.IsEnd )
		{
			yield return null;
		}
	}

	//帯ウィンドウ表示非表示
	private IEnumerator EventPathWinFadeInOut( eInOut inout )
	{
		// Input is blocked for the length of the fade and restored only after both parts have
		// ended, so taps during the transition are ignored.
		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );

		StartCoroutine( m_EventTitleInOut.FadeStart( (PopupPosAnimation.FadeInOut)inout ) );
		StartCoroutine( m_EventWinInOut.FadeStart( (PopupAlphaAnimation.FadeInOut)inout ) );

		while( !m_EventTitleInOut.IsEnd )
		{
			yield return null;
		}
		while( !m_EventWinInOut.IsEnd )
		{
			yield return null;
		}

		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
	}

	//ボイス表示非表示
	private IEnumerator VoicePartWinFadeInOut( eInOut inout )
	{
		// Same input bracketing as EventPathWinFadeInOut, applied to the voice explanation window.
		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );

		StartCoroutine( m_VoiceTitleInOut.FadeStart( (PopupPosAnimation.FadeInOut)inout ) );
		StartCoroutine( m_VoiceWinInOut.FadeStart( (PopupAlphaAnimation.FadeInOut)inout ) );

		while( !m_VoiceTitleInOut.IsEnd )
		{
			yield return null;
		}
		while( !m_VoiceWinInOut.IsEnd )
		{
			yield return null;
		}

		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
	}

	//チケットからトップに戻る
	private IEnumerator TopToHomeJump()
	{
		// Input stays off until the shop has faded out and the jump has been requested.
		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );

		yield return StartCoroutine( BuyWinFadeInOut( eInOut.OUT ) );
		SceneID nextId = SceneID.TOP_TO_HOME;
		// A pending NextSceneId takes priority over TOP_TO_HOME and is replaced with TICKETS_BUY
		// once read; SceneCallback later resets it to NONE.
		if( m_App.NextSceneId != SceneID.NONE )
		{
			nextId = m_App.NextSceneId;
			m_App.NextSceneId = SceneID.TICKETS_BUY;
		}
		m_App.SendMessage( "SceneJump", nextId );

		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
	}

	//ダイアログコールバック
	public void OnClickOverOKButton( BaseDialogWindow.SelectType select )
	{
		// Named by string in BuyReceiver's SetInfo call; any value other than NONE ends
		// BuyReceiver's wait.
		DialogSelectType = select;
	}

	//時違限定チケットの場合、購入回数のチェックを行う
	//チケット購入前のチケット情報を受け取り
	private IEnumerator BuyReceiver( int iNum )
	{
		// Stays OK unless the store reports state 3 or 4, in which case it becomes the response
		// code and message joined by a colon.
		string strErrorStatus = "OK";
		TableData.ItemBuyTableData BuyData = TableData.ItemBuyTableDataManager.Instance.GetData( iNum );

		//時期限定チケットかのチェック
		//購入回数内かのチェック
		if( PurchaseOverChecker.IsOver( BuyData.iNum ) )
		{
			//購入残数0枚なので警告
			DialogManager dialogManager = SingletonMonoBehaviour<Applications>.Instance.DialogMgr;
			dialogManager.LoadDialogWindow( "YesNoDialog" );

			// Reset before the dialog opens so that an answer left over from an earlier purchase
			// cannot end the wait immediately.
			DialogSelectType = BaseDialogWindow.SelectType.NONE;

			YesNoDialogSetWindow yesNoDialog = (YesNoDialogSetWindow)dialogManager.m_BaseDialogWindow;
			yesNoDialog.SetShowHideFade( false );

			// The limit message takes the ticket count as {0} and the over-count as {1}. Only a NO
			// answer cancels the purchase; any other choice continues, and the NO path restores
			// the camera event mask itself because it leaves early.
			int overCount = PurchaseOverChecker.GetOverPassesCount(BuyData.iNum);
			string message = string.Format( TableData.SystemMsgTableDataManager.Instance.GetMessage("purchase_limit"), BuyData.iNum, overCount );
			TableData.DialogTableData tableData = TableData.DialogTableDataManager.Instance.GetData( "PurchaseLimit" );
			yesNoDialog.SetInfo( tableData, gameObject, "OnClickOverOKButton", message );
			yesNoDialog.enabled = true;
			yield return StartCoroutine( yesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.IN, .2f ));
			while( DialogSelectType == BaseDialogWindow.SelectType.NONE )
			{
				yield return null;
			}

			yield return StartCoroutine( yesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.OUT, .2f ) );
			yesNoDialog.enabled = false;

			if( DialogSelectType == BaseDialogWindow.SelectType.NO )
			{
				m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
				yield break;
			}
		}

		// The product is consumed both here, before buying, and again after a purchase that ends
		// in state 2.
		GoogleIAB.consumeProduct(BuyData.strProductId );//これは購入後必ず消費しておかないと、次の購入が出来なかったはず

		//購入可否チェック
		AdvVoiceBuySelectReceiver Receiver = new AdvVoiceBuySelectReceiver();
		// The loading indicator is shown only during each request, and the loop repeats until the
		// server answers 200.
		while( Receiver.iError != 200 )
		{
			m_App.ShowHideLoading( true );
			yield return StartCoroutine( SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive( Receiver ) );
			m_App.ShowHideLoading( false );
		}

		//シリアルコード判定をとるか、購入データをサーバーに送るかの判定
		m_App.iBuyState = 0;
		// The purchase result fields on m_App are cleared before purchaseProduct is called;
		// iBuyState is filled in elsewhere, and the loop below waits for as long as it stays 0.
		m_App.strJsonData = string.Empty;
		int		iCost = 0;
		int		iTicketNum = 0;
		m_App.strSignature = string.Empty;
		string	strOsType = "android";

		GoogleIAB.purchaseProduct( BuyData.strProductId );

		while( m_App.iBuyState == 0 )
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.2f);

		// State 3 or 4 clears the receipt data and records the error. State 2 takes the cost and
		// count from the table row. Any other non-zero state leaves both at 0 with status OK. For
		// example, a 10-ticket row sends its cost and 10 on success, but 0 and 0 on state 3.
		if( m_App.iBuyState == 3 || m_App.iBuyState == 4 )
		{
			//駄目だった場合
			m_App.strJsonData = string.Empty;
			m_App.strSignature = string.Empty;
			strErrorStatus = SingletonMonoBehaviour<Applications>.Instance.buyResponseCode + ":" + SingletonMonoBehaviour<Applications>.Instance.buyErrorMessage;
		}
		else
		if( m_App.iBuyState == 2 )
		{
			//購入成功した場合
			iCost = BuyData.iCost;
			iTicketNum = BuyData.iNum;

			//Partytrackへの課金イベント送信
			Partytrack.sendPayment("Ticket", 1, "JPY", iCost);
		}
		Debug.LogWarning( "購入処理結果:" +	strOsType + " " + m_App.iBuyState + " " + iCost + " " + iTicketNum + " " + strErrorStatus );

		bool	tAfter = false;
		// The state, receipt JSON, signature, cost, count, OS type and error status go to the
		// server in one request, which is retried like the pre-check.
		AdvVoiceBuySelectAfterReceiver afterReceiver = new AdvVoiceBuySelectAfterReceiver( m_App.iBuyState, m_App.strJsonData, iCost, iTicketNum, m_App.strSignature, strOsType, strErrorStatus );
		while( afterReceiver.iError != 200 )
		{
			m_App.ShowHideLoading( true );
			yield return StartCoroutine( SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive( afterReceiver ) );
			m_App.ShowHideLoading( false );
		}

		if( afterReceiver.iError == 200 )
		{
			tAfter = true;
		}
		else
		{
			iTicketNum = 0;
		}
		// Only the paid count grows here, and only by the row's iNum on state 2; the label then
		// shows iTicketNum as read back from user data.
		m_App.AppUserData.iTollTicketNum += iTicketNum;
		Debug.Log( "buy state = " + m_App.iBuyState + " num = " + iTicketNum );

		m_uiLabelTicketNum.text = m_App.AppUserData.iTicketNum.ToString();
		if (m_App.iBuyState == 2) {
			GoogleIAB.consumeProduct (BuyData.strProductId); //これは購入後必ず消費しておかないと、次の購入が出来なかったはず
		}

		//購入失敗してたら表示
		if( tAfter && m_App.iBuyState == 3 )
		{
			// Only state 3 shows this dialog, and state 4 ends without one. The coroutine waits
			// until OnClickPurchaseError clears the flag, then restores input.
			m_ErrorDialog = true;

			//汎用ダイアログ表示
			SingletonMonoBehaviour<Applications>.Instance.ResidentDialogWindow.SetMsgAndSend("[000000]チケット購入に失敗しました\n電波環境の良いところで\n再度お試しください\nCode(" + SingletonMonoBehaviour<Applications>.Instance.buyResponseCode + ")", OnClickPurchaseError);
			SingletonMonoBehaviour<Applications>.Instance.ResidentDialogWindow.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f);
			while( m_ErrorDialog )
			{
				yield return null;
			}
		}

		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
	}

	/// <summary>
	/// Hides the resident dialog and releases BuyReceiver's wait on m_ErrorDialog.
	/// </summary>
	private void OnClickPurchaseError( BaseDialogWindow.SelectType type )
	{
		SingletonMonoBehaviour<Applications>.Instance.ResidentDialogWindow.gameObject.SetActive(false);
		m_ErrorDialog = false;
	}

	//購入ボタン押されたら
	private void OnClickItemBuyButton( object obj )
	{
		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );

		// The object is the boxed row index from the button binding in Start; input stays off
		// until BuyReceiver turns it back on.
		int iNum = (int)obj;
		StartCoroutine( BuyReceiver( iNum ) );
	}

	//プレゼントボタンクリック
	public void OnClickPBoxButton()
	{
		StartCoroutine( GetAllReceiver() );
	}

	//全て受け取るボタンをクリックしたら
	private IEnumerator GetAllReceiver()
	{
		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );

		List<string>	strItem = new List<string>();

		// Claims all presents in one request. Each returned entry adds its m_iNum to the free
		// ticket count and adds its text to the reward window; an empty list adds nothing and
		// opens the window with no lines.
		TopGiftGetTogetherReceiver getTogetherReceiver = new TopGiftGetTogetherReceiver();
		while( getTogetherReceiver.iError != 200 )
		{
			yield return StartCoroutine( SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive( getTogetherReceiver ) );
		}
		for( int i=0; i<getTogetherReceiver.InfoList.Length; i++ )
		{
			SingletonMonoBehaviour<Applications>.Instance.AppUserData.iFreeTicketNum += getTogetherReceiver.InfoList[i].m_iNum;
			strItem.Add( getTogetherReceiver.InfoList[i].m_strInfo );
		}

		//ダイアログ情報用データ格納
		Debug.LogWarning("プレゼント説明の数:" + strItem.Count);

		//プレゼントボックス連打により、所持数がずれる対策
		m_uiLabelTicketNum.text = m_App.AppUserData.iTicketNum.ToString();


		//プレゼント例のアニメーション
		StartCoroutine( m_PresentsGetWinMgr.OpenWindow( strItem ) );

		//プレゼントボックス開いたら消えるマーク表示
		PresentNumReceiver PReceiver = new PresentNumReceiver();
		// The reward window runs independently while the remaining present count is fetched; when
		// that count reaches 0, the box is disabled and greyed as in Start.
		while( PReceiver.iError != 200 )
		{
			yield return StartCoroutine( SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive( PReceiver ) );
		}

		m_uiLabelPresentNum.text = "×" + PReceiver.iNum;

		if( PReceiver.iNum == 0 )
		{
			m_PBoxCollider.enabled = false;
			m_UIButtonPBox.defaultColor = m_UIButtonPBox.disabledColor = Color.grey;
		}

		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
	}

	//戻るボタン押されたら
	public void OnClickBackButton()
	{
		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );

		StartCoroutine( TopToHomeJump() );
	}

	//帯説明ボタン押されたら
	public void OnClickEventPathButton()
	{
		StartCoroutine( EventPathWinFadeInOut( eInOut.IN ) );
	}

	//ボイストラック説明ボタン押されたら
	public void OnClickVoicePartButton()
	{
		StartCoroutine( VoicePartWinFadeInOut( eInOut.IN ) );
	}

	//帯説明ウィンドウの戻るボタン
	public void OnClickEventPathBackButton()
	{
		StartCoroutine( EventPathWinFadeInOut( eInOut.OUT ) );
	}

	//ボイストラック説明ウィンドウの戻るボタン
	public void OnClickVoicePartBackButton()
	{
		StartCoroutine( VoicePartWinFadeInOut( eInOut.OUT ) );
	}

	public void OnClickVoicePlayButton()
	{
		m_VoiceEndButtonObj.SetActive(true);
		m_VoicePlayButton.ChangeTexture(ButtonActionColl.eSelectType.YES);
		// The id is kept for Update to watch, and BGM is paused; whichever path stops the voice
		// calls PauseResetPlayBGM so that BGM can return.
		m_iVoiceId = SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice( m_strVoiceFileName );
		Debug.Log( "Voice id = " + m_iVoiceId );
		SingletonMonoBehaviour<SoundManager>.Instance.PauseBGM();
	}

	public void OnClickVoiceEndButton()
	{
		Debug.Log( "Voice Stop" );

		// Does nothing when no voice is active, so a second tap changes nothing.
		if( m_iVoiceId != -1 )
		{
			SingletonMonoBehaviour<SoundManager>.Instance.StopVoice( 0.0f );
			m_VoiceEndButtonObj.SetActive(false);
			m_iVoiceId = -1;
			m_VoicePlayButton.ChangeTexture(ButtonActionColl.eSelectType.NO);

			SingletonMonoBehaviour<SoundManager>.Instance.PauseResetPlayBGM();
		}
	}

	public IEnumerator SceneCallback( SceneID eType )
	{
		// For CHARA_INTRODUCTION, the footer slides out alongside the shop fade, and the coroutine
		// also waits for it. A pending NextSceneId is then cleared, so a stored target does not
		// carry over into a later TopToHomeJump.
		if( eType == SceneID.CHARA_INTRODUCTION )
		{
			StartCoroutine( m_FooterButton.ButtonInOut( PopupPosAnimation.FadeInOut.OUT ) );
		}

		yield return StartCoroutine( BuyWinFadeInOut( eInOut.OUT ) );

		if( eType == SceneID.CHARA_INTRODUCTION )
		{
			while( !m_FooterButton.InOutEnd() )
			{
				yield return null;
			}
		}
		if( m_App.NextSceneId != SceneID.NONE )
		{
			m_App.NextSceneId = SceneID.NONE ;
		}
	}
}
