/*
 * Drives a ticket purchase window: it builds one buy row per item object from the item-buy table,
 * fades the window in and out, and runs a store purchase for the chosen row. Start waits for table
 * loading, fills each row's count and price, wires each buy button to OnClickItemBuyButton with
 * its row index, and leaves its collider off. It then waits for bOk before showing the ticket
 * count. The buy colliders act as a shared gate: they are off during a close fade or a purchase
 * and are switched back on when the open fade or purchase ends.
 */
using UnityEngine;
using System.Collections;

public class VoicePartStartSelectTicketsBuyWinManager : MonoBehaviour
{
	[SerializeField] private PopupPosAnimation m_TicketNumInOut = null;
	[SerializeField] private PopupAlphaAnimation m_WinInOut = null;


	[SerializeField] private GameObject[] m_ItemObject		= null;
	[SerializeField] private PopupAlphaAnimation m_ItemListInOut = null;
	[SerializeField] private UIScrollView m_UiScrollView	= null;

	[SerializeField] private UILabel m_uiLabelTicketNum		= null;
	[SerializeField] private UILabel m_uiLabelUsedTicketNum = null;

	enum eInOut {
		 IN = 0
		,OUT
	};

	/// <summary>
	/// Row height of the grid inside the scroll view, read in Start. ItemShowCheck uses it as an
	/// item's full height.
	/// </summary>
	private float m_fHeightSize			= 0;
	// 購入ボタンのBoxCollider
	private BoxCollider[] m_ItemBoxCollider = null;


	/// <summary>
	/// Written through bOk. Start fills the ticket label only after this becomes true.
	/// </summary>
	bool m_bOk = false;
	public bool bOk
	{
		set{
			m_bOk = value;
		}
	}


	IEnumerator Start ()
	{
		TableData.TebleManager db = TableData.TebleManager.Instance;
		Applications app = Applications.Instance;


		while( !db.bLoading ){
			yield return null;
		}


		Transform trans				= m_UiScrollView.transform.FindChild( "UIGrid" );
		m_fHeightSize				= trans.GetComponent<UIGrid>().cellHeight;


		// Row i of m_ItemObject shows table entry i, so the first object shows entry 0. Its button
		// passes i back to OnClickItemBuyButton.
		m_ItemBoxCollider = new BoxCollider[m_ItemObject.Length];
		for( int i = 0; i < m_ItemObject.Length; i++ )
		{
			// 購入チケットの表示
			TableData.ItemBuyTableData BuyData = TableData.ItemBuyTableDataManager.Instance.GetData(i);
			UILabel uiLabelNum = m_ItemObject[i].transform.FindChild("NumberLabel").GetComponent<UILabel>();
			uiLabelNum.text = "×" + BuyData.iNum.ToString();
			UILabel uiLabelCost = m_ItemObject[i].transform.FindChild("BuyLabel/Label").GetComponent<UILabel>();
			uiLabelCost.text = "￥" + BuyData.iCost.ToString();
			// 購入ボタン設定
			ButtonActionColl coll = m_ItemObject[i].transform.FindChild("BuyButton").GetComponent<ButtonActionColl>();
			coll.Set("OnClickItemBuyButton", i, ButtonActionColl.eArgumentType.INT, this.gameObject);
			m_ItemBoxCollider[i] = m_ItemObject[i].transform.FindChild("BuyButton").GetComponent<BoxCollider>();
			m_ItemBoxCollider[i].enabled = false;
		}
		while( !m_bOk ){
			yield return null;
		}

		m_uiLabelTicketNum.text = app.AppUserData.iTicketNum.ToString();
	}


	void Update ()
	{
	}


	// PosとScrollの表示状況
	private bool ItemShowCheck( Vector3 vPos )
	{
		// Counts the item as shown when its vertical span overlaps the panel view. With clip
		// offset y 0, view height 400 and cell height 100, an item at y 230 spans 180 to 280 and
		// overlaps -200 to 200, so the method returns true.
		bool bShow			= false;
		Vector2 vClipOff	= m_UiScrollView.panel.clipOffset;
		float fSizeY		= m_UiScrollView.panel.GetViewSize().y/2;

		// プレイヤー上下面
		float fPlayerTop	= vClipOff.y - fSizeY;
		float fPlayerLow	= vClipOff.y + fSizeY;

		// アイテム上下面
		float fItemTop		= vPos.y - m_fHeightSize/2;
		float fItemLow		= vPos.y + m_fHeightSize/2;

		// 上下プレイヤー面以内にアイテムあり
		if( fPlayerTop <= fItemLow &&
			fPlayerLow >= fItemTop ){
			bShow = true;
		}

		return bShow;
	}

	/// <summary>
	/// チケット購入ウィンドウ 開け、閉じる
	/// </summary>
	private IEnumerator BuyWinFadeInOut( eInOut inout )
	{
		// On close, the buttons are disabled before any fade starts, so no purchase can begin on a
		// closing window.
		if( inout == eInOut.OUT ){
			for( int i = 0; i < m_ItemBoxCollider.Length; i++ ){
				m_ItemBoxCollider[i].enabled = false;
			}
		}

		// The three fades run in parallel. The cast of eInOut to each animation's FadeInOut relies
		// on the numeric values, so IN and OUT must match those types' values.
		StartCoroutine(m_TicketNumInOut.FadeStart((PopupPosAnimation.FadeInOut)inout, 0));
		StartCoroutine(m_WinInOut.FadeStart((PopupAlphaAnimation.FadeInOut)inout, 0));
		StartCoroutine(m_ItemListInOut.FadeStart((PopupAlphaAnimation.FadeInOut)inout, 0));

		// Waiting on each fade in turn still ends only after all three are done, whatever order
		// they finish in.
		while (!m_ItemListInOut.IsEnd) {
			yield return null;
		}

		while (!m_WinInOut.IsEnd) {
			yield return null;
		}

		while (!m_TicketNumInOut.IsEnd) {
			yield return null;
		}

		// On open, the buttons are enabled only after every fade has ended.
		if( inout == eInOut.IN ){
			for( int i = 0; i < m_ItemBoxCollider.Length; i++ ){
				m_ItemBoxCollider[i].enabled = true;
			}
		}

		yield break;
	}

	/// <summary>
	/// チケット購入ウィンドウ 開ける
	/// </summary>
	public IEnumerator OpenWindow()
	{
		yield return StartCoroutine(BuyWinFadeInOut( eInOut.IN ));
	}

	/// <summary>
	/// チケット購入ウィンドウ 閉じる
	/// </summary>
	public IEnumerator CloseWindow()
	{
		yield return StartCoroutine(BuyWinFadeInOut( eInOut.OUT ));
	}


	// yesNo
	BaseDialogWindow.SelectType DialogSelectType = BaseDialogWindow.SelectType.NONE;
	/// <summary>
	/// Callback named in the yes/no dialog's SetInfo. Storing the choice releases the wait loop in
	/// BuyReceiver.
	/// </summary>
	public void OnClickOverOKButton(BaseDialogWindow.SelectType select)
	{
		DialogSelectType = select;
	}

	/// <summary>
	/// Runs one purchase for table row iNum in this order: an optional over-limit confirmation, a
	/// pre-purchase server call, the store purchase, then a post-purchase server call with the
	/// result. After that it updates the ticket count, consumes on success, may show an error
	/// dialog, and finally re-enables the buttons.
	/// </summary>
	IEnumerator BuyReceiver( int iNum )
	{
		Applications m_App = Applications.Instance;

		string strErrorStatus = "OK";

		TableData.ItemBuyTableData BuyData = TableData.ItemBuyTableDataManager.Instance.GetData(iNum);

		//---------------------------
		if (PurchaseOverChecker.IsOver(BuyData.iNum))
		{
			DialogManager dialogManager = Applications.Instance.DialogMgr;
			dialogManager.LoadDialogWindow("YesNoDialog");
			// Reset before the dialog shows, so a choice left over from an earlier purchase cannot
			// skip the wait.
			DialogSelectType = BaseDialogWindow.SelectType.NONE;
			YesNoDialogSetWindow yesNoDialog = (YesNoDialogSetWindow)Applications.Instance.DialogMgr.m_BaseDialogWindow;
			yesNoDialog.SetShowHideFade(false);

			// The message template receives the row's ticket count as argument 0 and the over
			// count as argument 1.
			int overCount = PurchaseOverChecker.GetOverPassesCount(BuyData.iNum);
			string message = string.Format(TableData.SystemMsgTableDataManager.Instance.GetMessage("purchase_limit"), BuyData.iNum, overCount);

			TableData.DialogTableData tableData = TableData.DialogTableDataManager.Instance.GetData("PurchaseLimit");

			yesNoDialog.SetInfo(tableData, this.gameObject, "OnClickOverOKButton", message);
			yesNoDialog.enabled = true;
			yield return StartCoroutine(yesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f));
			// 入力待ち
			while (DialogSelectType == BaseDialogWindow.SelectType.NONE)
			{
				yield return null;
			}
			yield return StartCoroutine(yesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.OUT, 0.2f));

			// クローズ
			yesNoDialog.enabled = false;

			// Noだったら
			if (DialogSelectType == BaseDialogWindow.SelectType.NO)
			{
				// Choosing No ends the purchase here, so the buttons disabled by the click are
				// re-enabled on this path too.
				for (int i = 0; i < m_ItemBoxCollider.Length; i++)
				{
					m_ItemBoxCollider[i].enabled = true;
				}
				yield break;
			}
		}

		// ただしく決済されていない可能性のある処理をすべてキャンセルする
		GoogleIAB.consumeProduct(BuyData.strProductId);

		//------------------------------
		// 購入状態を事前に購入サービスに送る
		AdvVoiceBuySelectReceiver Receiver = new AdvVoiceBuySelectReceiver();
		// Resends the pre-purchase request until its iError equals 200, with the loading overlay
		// shown around each attempt.
		while( Receiver.iError != 200 ){
			m_App.ShowHideLoading( true, 0.0f );
			yield return StartCoroutine( ServerManager.Instance.SendAndReceive( Receiver ) );
			m_App.ShowHideLoading( false, 0.0f );
		}

		// The loop below waits until iBuyState leaves 0, so the state and the receipt strings are
		// cleared before the purchase starts.
		m_App.iBuyState = 0;
		m_App.strJsonData = string.Empty;
		int iCost = 0;
		int iTicketNum = 0;
		m_App.strSignature = string.Empty;
		string strOsType = "android";

		GoogleIAB.purchaseProduct(BuyData.strProductId);
	
		while( m_App.iBuyState == 0 ){	// IABの購入結果待ち

			yield return null;
		}

		yield return new WaitForSeconds(0.2f);

		// States 3 and 4 send empty receipt data and a "code:message" status. State 2 sends the
		// row's cost and ticket count. Any other nonzero state leaves cost and count at 0 with
		// status OK.
		if( Applications.Instance.iBuyState == 3 || 
			m_App.iBuyState == 4 ){
			// 課金キャンセル
			m_App.strJsonData = string.Empty;
			m_App.strSignature = string.Empty;
			strErrorStatus = Applications.Instance.buyResponseCode + ":" + Applications.Instance.buyErrorMessage;
		}
		else if( Applications.Instance.iBuyState == 2 ){
			// 成功
			iCost = BuyData.iCost;
			iTicketNum = BuyData.iNum;

			// Partytrackにイベント記録
			Partytrack.sendPayment("Ticket", 1, "JPY", iCost);
		}

		Debug.LogWarning( "購入処理結果:" + strOsType +" "+Applications.Instance.iBuyState + " " + iCost + " " + iTicketNum + " " + strErrorStatus );

		bool tAfter = false;
		// Sends the store state, receipt JSON, cost, ticket count, signature, the fixed android OS
		// type and the status string. It is retried like the first call until iError equals 200.
		AdvVoiceBuySelectAfterReceiver afterReceiver = new AdvVoiceBuySelectAfterReceiver( m_App.iBuyState, m_App.strJsonData, iCost, iTicketNum, m_App.strSignature, strOsType, strErrorStatus );
		while( afterReceiver.iError != 200 ){
			m_App.ShowHideLoading( true, 0.0f );
			yield return StartCoroutine( ServerManager.Instance.SendAndReceive( afterReceiver ) );
			m_App.ShowHideLoading( false, 0.0f );
		}

		if(afterReceiver.iError == 200){
			tAfter = true;
		}else{
			iTicketNum = 0;
		}

		// iTicketNum is nonzero only when state 2 was reached. The new total is written to both
		// ticket labels.
		m_App.AppUserData.iTollTicketNum += iTicketNum;

		Debug.Log( "buy state = " + m_App.iBuyState + " num = " + iTicketNum );

		m_uiLabelUsedTicketNum.text = m_uiLabelTicketNum.text = m_App.AppUserData.iTollTicketNum.ToString();

		// 成功したら消費
		if(m_App.iBuyState == 2){
			// Consuming a bought product after success lets it be purchased again through the
			// billing service.
			GoogleIAB.consumeProduct(BuyData.strProductId);
		}

		// The error dialog appears only for state 3. It blocks until OnClickPurchaseError clears
		// m_ErrorDialog, so the buttons re-enable only after it is dismissed.
		if( tAfter && m_App.iBuyState == 3 ){// エラー時のダイアログウィンドウ表示
			m_ErrorDialog = true;
			Applications.Instance.ResidentDialogWindow.SetMsgAndSend("[000000]チケット購入に失敗しました\n電波環境の良いところで\n再度お試しください\nCode("+Applications.Instance.buyResponseCode+")", OnClickPurchaseError);
			Applications.Instance.ResidentDialogWindow.FadeStart( BaseDialogWindow.FadeInOut.IN, 0.2f );

			while( m_ErrorDialog ){
				yield return null;
			}
		}

		for( int i = 0; i < m_ItemBoxCollider.Length; i++ ){
			m_ItemBoxCollider[i].enabled = true;
		}
	}

	/// <summary>
	/// True while the purchase error dialog is open; BuyReceiver waits on it.
	/// </summary>
	private bool m_ErrorDialog = false;
	private void OnClickPurchaseError(BaseDialogWindow.SelectType type)
	{
		Applications.Instance.ResidentDialogWindow.gameObject.SetActive(false);
		m_ErrorDialog = false;
	}

	/// <summary>
	/// Receives the row index boxed as object from ButtonActionColl, as set up in Start. All buy
	/// colliders go off before the purchase coroutine starts.
	/// </summary>
	void OnClickItemBuyButton( object obj )
	{
		//ボタンの当たり判定を消去
		for( int i = 0; i < m_ItemBoxCollider.Length; i++ ){
			m_ItemBoxCollider[i].enabled = false;
		}

		int iNum = (int)obj;
		StartCoroutine( BuyReceiver( iNum ) );
	}

	public void OnClickCloseButton()
	{
		// チケット購入ウィンドウを閉じる
		StartCoroutine( CloseWindow() );
	}
}
