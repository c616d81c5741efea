/*
 * Collects a takeover code and password, hands them to the confirmation window and reacts to its
 * outcome. Start registers CloseWindow as that window's callback. After each server check this
 * window therefore closes and either jumps to the home flow on success or shows an error dialog
 * carrying the server's error value. bOpen and CloseBaseWindow treat this window and the
 * confirmation window as one unit, and the confirmation window is closed first.
 */
using UnityEngine;
using System.Collections;

public class DataTakeoverCodeInputWinManager : MenuBaseManager
{
    [SerializeField]
    private DataTakeoverCheckWinManager m_CheckWinManager;
    [SerializeField]
    private UIInput                     m_uiInputTakeoverCode;
    [SerializeField]
    private UIInput                     m_uiInputPassword;

    [SerializeField]
    private UICamera                    m_ButtonCamera;
    [SerializeField]
    private LayerMask                   m_LayerMask;
    private ButtonEventChange           m_ButtonEventChange = new ButtonEventChange();

    private UILabel                     m_uiLabelInfo;
    private OkDialogSetWindow           m_OkDialog;

    public delegate void MenuCallback(SceneID eType);

    /// <summary>
    /// Reports open while the confirmation window is open, even if this window's own state says
    /// closed.
    /// </summary>
    public override bool bOpen
    {
        get
        {
            bool bActive = base.bOpen;

            if (m_CheckWinManager.bOpen)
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

        // Method group conversion. The confirmation window calls CloseWindow(true) after its
        // server check, and without this assignment its Yes path would have no callback to run.
        m_CheckWinManager.Callback = CloseWindow;

        m_uiLabelInfo = transform.FindChild("SerialCodePopupInOut/InfoLabel").GetComponent<UILabel>();
        TableData.SystemMsgTableDataManager MsgMgr = TableData.SystemMsgTableDataManager.Instance;
        m_uiLabelInfo.text = MsgMgr.GetData("old_terminal").strMsg;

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
        yield return StartCoroutine(OpenAnimation(eAnimeType.ALPHA));
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);
    }

    /// <summary>
    /// bDialog is true when called back from the confirmation window and false when called from the
    /// close button. If bReset is set, the scene jumps. Otherwise, with bDialog, an error dialog
    /// appears and the window stays active until OK. Otherwise the window is just hidden.
    /// </summary>
    public IEnumerator CloseWindow(bool bDialog)
    {
        yield return StartCoroutine(CloseAnimation(eAnimeType.ALL));
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);

        //データ引継ぎ成功ならシーン遷移
        if (m_CheckWinManager.bReset)
        {
            SingletonMonoBehaviour<Applications>.Instance.NextSceneId = SceneID.TOP_TO_HOME;
            SingletonMonoBehaviour<Applications>.Instance.SendMessage("SceneJump", SceneID.DATA_TAKE_OVER);
            gameObject.SetActive(false);
        }
        else if (bDialog)
        {
            //NGならダイアログ表示
            TableData.DialogTableData dData = TableData.DialogTableDataManager.Instance.GetData("TakeoverError");
            if (Applications.Instance.DialogMgr.LoadDialogWindow(dData.strDialogFileName))
            {
                m_OkDialog = (OkDialogSetWindow)Applications.Instance.DialogMgr.m_BaseDialogWindow;
                string strMsgBase = TableData.SystemMsgTableDataManager.Instance.GetData(dData.strInfoId).strMsg;
                // string.Format fills the message's placeholder with iErrorID, for example 7002.
                string strMsg = string.Format(strMsgBase, m_CheckWinManager.iErrorID);
                // The OK handler is named by string; it matches DialogOkClick below.
                m_OkDialog.SetInfo(dData, gameObject, "DialogOkClick", strMsg);
                m_OkDialog.enabled = true;
                StartCoroutine(m_OkDialog.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f));
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private IEnumerator DialogOkClick(BaseDialogWindow.SelectType type)
    {
        yield return StartCoroutine(m_OkDialog.FadeStart(BaseDialogWindow.FadeInOut.OUT, 0.2f));
        m_OkDialog.SetActive(false);
        // This window stays active behind the error dialog and is hidden only here, once OK is
        // pressed.
        gameObject.SetActive(false);
    }

    public void OnClickCloseButton()
    {
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
        StartCoroutine(CloseWindow(false));
    }

    public void OnClickDecisionButton()
    {
        Debug.LogWarning("決定ボタンが押されたよ");

        // If either field is empty, the click does nothing: no message and no mask change.
        if ((!string.IsNullOrEmpty(m_uiInputTakeoverCode.value)) && (!string.IsNullOrEmpty(m_uiInputPassword.value)))
        {
            m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);

            m_CheckWinManager.strTakeoverCode = m_uiInputTakeoverCode.value;
            m_CheckWinManager.strPassword     = m_uiInputPassword.value;

            // Only the entered values are passed on; the confirmation window uses them when its
            // Yes button is pressed.
            StartCoroutine(m_CheckWinManager.OpenWindow());
        }                              
    }

    /// <summary>
    /// Closes the confirmation window first and waits for it, then plays this window's own close
    /// animation.
    /// </summary>
    public override IEnumerator CloseBaseWindow()
    {
        if (m_CheckWinManager.bOpen == true)
        {
            yield return StartCoroutine(m_CheckWinManager.CloseBaseWindow());
        }

        if (base.bOpen == true)
        {
            yield return StartCoroutine(CloseAnimation(eAnimeType.ALL));
        }
    }
}
