/*
 * Shows the takeover code, password and date that the password window obtained from the server.
 * The caller sets strCode, strDate and strPass before opening. OpenWindow copies them into the
 * labels, so values set after opening appear only on the next open. Closing plays the close
 * animation, switches the buttons back on and hides the object.
 */
using UnityEngine;
using System.Collections;

public class DataTakeoverPasswordCheckWinManager : MenuBaseManager
{
    [SerializeField] private UILabel m_uiLabelCode;
    [SerializeField] private UILabel m_uiLabelPass;
    [SerializeField] private UILabel m_uiLabelDate;
    [SerializeField] private UICamera  m_ButtonCamera;
    [SerializeField] private LayerMask m_LayerMask;
    private ButtonEventChange m_ButtonEventChange = new ButtonEventChange(); 
   
    private string m_strPass;
    private string m_strCode;
    private string m_strDate;
    public string strPass { get { return m_strPass; } set { m_strPass = value; } }
    public string strCode { get { return m_strCode; } set { m_strCode = value; } }
    public string strDate { get { return m_strDate; } set { m_strDate = value; } }

    private UILabel m_uiLabelInfo;

	/// <summary>
	/// Start is a coroutine that waits for the table manager's bLoading flag to be true before
	/// reading the info message.
	/// </summary>
	private IEnumerator Start ()
    {
        while (!SingletonMonoBehaviour<TableData.TebleManager>.Instance.bLoading)
        {
            yield return null;
        }

        m_uiLabelInfo = transform.FindChild("UserInfoInOut/InfoLabel").GetComponent<UILabel>();
        TableData.SystemMsgTableDataManager MsgMgr = TableData.SystemMsgTableDataManager.Instance;
        m_uiLabelInfo.text = MsgMgr.GetData("takeover_info").strMsg;

        m_ButtonEventChange.SetCamera(ref m_ButtonCamera, m_LayerMask);

        gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	private void Update () 
    {
	}

    public IEnumerator OpenWindow()
    {
        m_uiLabelCode.text = m_strCode;
        m_uiLabelDate.text = m_strDate;
        m_uiLabelPass.text = m_strPass;
        gameObject.SetActive(true);
        yield return StartCoroutine(OpenAnimation(eAnimeType.ALL));
    }

    public IEnumerator CloseWindow()
    {
        yield return StartCoroutine(CloseAnimation(eAnimeType.ALL));
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);
        gameObject.SetActive(false);
    }

    public void OnClickCloseButton()
    {
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
        StartCoroutine(CloseWindow());
    }

    /// <summary>
    /// A close from outside runs the same path as the close button, minus the mask-off step.
    /// </summary>
    public override IEnumerator CloseBaseWindow()
    {
        yield return StartCoroutine(CloseWindow());
    }
}
