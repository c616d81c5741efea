/*
 * Lets the player enter a takeover password and checks its length. It then asks for confirmation
 * in a Yes/No dialog and requests a takeover code from the server with that password. After a
 * successful response, the code and date, together with the password, go to the password check
 * window, which opens as this one closes. bOpen and CloseBaseWindow treat both windows as one
 * unit. Dialog handlers are passed by name to SetInfo, so ClosePassLengthErrorDialog and
 * DialogYesNoClick carry the follow-up steps.
 */
using UnityEngine;
using System.Collections;

public class DataTakeoverPasswordWinManager : MenuBaseManager
{
    [SerializeField]
    private DataTakeoverPasswordCheckWinManager m_PassCheckWinManager;
    [SerializeField]
    private UIInput                             m_PasswordInput;
    [SerializeField]
    private UICamera                            m_ButtonCamera;
    [SerializeField]
    private LayerMask                           m_LayerMask;
    private ButtonEventChange                   m_ButtonEventChange = new ButtonEventChange(); 

    private UILabel                             m_uiLabelInfo;
    private YesNoDialogSetWindow                m_Dialog;
    private OkDialogSetWindow                   m_PassLengthErrorDialog;

    /// <summary>
    /// Reports open while the check window is open, even after this window has closed itself.
    /// </summary>
    public override bool bOpen
    {
        get
        {
            bool bActive = base.bOpen;

            if (m_PassCheckWinManager.bOpen)
            {
                bActive = true;
            }

            return bActive;
        }
    }

    // Use this for initialization
    private IEnumerator Start ()
    {
        while (!SingletonMonoBehaviour<TableData.TebleManager>.Instance.bLoading)
        {
            yield return null;
        }

        m_uiLabelInfo = transform.FindChild("SerialCodePopupInOut/InfoLabel").GetComponent<UILabel>();
        TableData.SystemMsgTableDataManager MsgMgr = TableData.SystemMsgTableDataManager.Instance;
        m_uiLabelInfo.text = MsgMgr.GetData("takeover_password").strMsg;

        m_ButtonEventChange.SetCamera(ref m_ButtonCamera, m_LayerMask);

        gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	private void Update () 
    {
	}

    public IEnumerator OpenWindow()
    {
        gameObject.SetActive(true);
		// Cleared on each open so that a previous password is not carried over.
		m_PasswordInput.value = string.Empty;
        yield return StartCoroutine(OpenAnimation(eAnimeType.ALPHA));
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);
    }

    public IEnumerator CloseWindow()
    {
        yield return StartCoroutine(CloseAnimation(eAnimeType.ALL));
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unity cannot start a coroutine on an inactive GameObject. This object is switched on just
    /// long enough to drive the check window's close, then restored to its previous active state.
    /// </summary>
    public override IEnumerator CloseBaseWindow()
    {
        bool bActive = gameObject.activeInHierarchy;
        if (m_PassCheckWinManager.bOpen == true)
        {
            if (bActive == false)
            {
                gameObject.SetActive(true);
            }
            
            yield return StartCoroutine(m_PassCheckWinManager.CloseBaseWindow());

            if (bActive == false)
            {
                gameObject.SetActive(false);
            }
        }

        if (base.bOpen == true)
        {
            yield return StartCoroutine(CloseAnimation(eAnimeType.ALL));
        }
    }

    public void OnClickCloseButton()
    {
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
        StartCoroutine(CloseWindow());
    }

    public void OnClickDecisionButton()
    {
        // Ignores clicks until the table manager's bLoading flag is true, since the dialog and
        // message tables are read below.
        if (!SingletonMonoBehaviour<TableData.TebleManager>.Instance.bLoading)
        {
            return;
        }

        Debug.LogWarning("決定ボタンが押された");

        TableData.DialogTableDataManager DialogMgr = TableData.DialogTableDataManager.Instance;

        Applications App = Applications.Instance;

		//入力チェック

		//入力内容をチェック
		//未入力
		if( string.IsNullOrEmpty(m_PasswordInput.value) || m_PasswordInput.value.Length < 4 ){
			//パスワード桁数制限文字列の表示
			 TableData.DialogTableData dData = DialogMgr.GetData("PasswordLengthError");

	        //パスワード桁数のみ入力エラー
	        if (App.DialogMgr.LoadDialogWindow(dData.strDialogFileName))
	        {
				m_PassLengthErrorDialog      = App.DialogMgr.m_BaseDialogWindow as OkDialogSetWindow;
				m_PassLengthErrorDialog.SetInfo(dData, gameObject, "ClosePassLengthErrorDialog");
	            m_PassLengthErrorDialog.enabled = true;
	            StartCoroutine(m_PassLengthErrorDialog.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f));
	        }
		    // Returns before the mask-off step, so on a length error the buttons stay live and the
		    // player can retype. "123" (3 characters) ends here; "1234" goes on to confirmation.
		    return;
		}


        // From here the buttons stay masked until DialogYesNoClick handles No or the server
        // exchange finishes.
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);

        //ダイアログ表示      
        TableData.DialogTableData tDialogData = DialogMgr.GetData("TakeoverPassword");

        Debug.LogWarning("DialogMgr:" + App.DialogMgr + " dData:" + tDialogData);

        if (App.DialogMgr.LoadDialogWindow(tDialogData.strDialogFileName))
        {
            if (App.DialogMgr.m_BaseDialogWindow is YesNoDialogSetWindow)
            {
                m_Dialog = ((YesNoDialogSetWindow)App.DialogMgr.m_BaseDialogWindow);
                // The entered password is shown first, after an NGUI colour tag, followed by two
                // newlines and the table message.
                string strMsg = "[000000]" + m_PasswordInput.value + "\n\n" + TableData.SystemMsgTableDataManager.Instance.GetData(tDialogData.strInfoId).strMsg;
                m_Dialog.SetInfo(tDialogData, gameObject, "DialogYesNoClick", strMsg);
            }
            else if (App.DialogMgr.m_BaseDialogWindow is OkDialogSetWindow)
            {
                // When the loaded dialog is an OK dialog, it is only faded in; no text or handler
                // is set on it here.
                OkDialogSetWindow tDialog = ((OkDialogSetWindow)App.DialogMgr.m_BaseDialogWindow);
                tDialog.enabled = true;
                StartCoroutine(tDialog.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f));
            }
        }
        // m_Dialog holds the Yes/No dialog set up by this click or an earlier one. Whenever it is
        // non-null, it is enabled and faded in.
        if (m_Dialog != null)
        {
            m_Dialog.enabled = true;
            StartCoroutine(m_Dialog.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f));
        }
    }

	/// <summary>
	/// Needs no mask change, because the length-error path returned before the buttons were masked
	/// off.
	/// </summary>
	private IEnumerator ClosePassLengthErrorDialog(BaseDialogWindow.SelectType type)
	{
		//入力ミスしているのでパスワード入力窓は閉じない
		yield return StartCoroutine( m_PassLengthErrorDialog.FadeStart(BaseDialogWindow.FadeInOut.OUT, 0.2f));
        m_PassLengthErrorDialog.SetActive(false);
	}

    private IEnumerator DialogYesNoClick(BaseDialogWindow.SelectType type)
    {
        yield return StartCoroutine(m_Dialog.FadeStart(BaseDialogWindow.FadeInOut.OUT, 0.2f));
        m_Dialog.SetActive(false);
        // No switches back on the buttons masked at the decision click. Yes keeps them masked
        // through the server exchange.
        if (type == BaseDialogWindow.SelectType.YES)
        {
            StartCoroutine(DataTakeOverReceiver());
        }
        else
        {
            m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);
        }
    }

    /// <summary>
    /// データ引継ぎ通信
    /// </summary>
    private IEnumerator DataTakeOverReceiver()
    {
        //データ引継ぎ
        DataTakeoverCodeCheckReceiver Receiver = new DataTakeoverCodeCheckReceiver(m_PasswordInput.value);
        // Any value other than 200 sends the same request again, so this coroutine continues only
        // after a success.
        while (Receiver.iError != 200)
        {
            yield return StartCoroutine(ServerManager.Instance.SendAndReceive(Receiver));
        }

        m_PassCheckWinManager.strCode = Receiver.strCode;
        m_PassCheckWinManager.strDate = Receiver.strDate;
        // The password comes from the input field, not from the response.
        m_PassCheckWinManager.strPass = m_PasswordInput.value;

        // Closing this window and opening the check window run side by side; neither waits for the
        // other.
        StartCoroutine(CloseWindow());
        StartCoroutine(m_PassCheckWinManager.OpenWindow());

        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);
    }

}
