/*
 * Asks the player to confirm a data takeover and sends the stored takeover code and password to
 * the server. On success it copies the returned names, volumes and text speed into the app's user
 * data and saves them. The code input window sets strTakeoverCode, strPassword and Callback before
 * this window opens. Yes runs the server check, then waits for Callback(true) so the caller can
 * read bReset or iErrorID, and only then closes this window. No just closes it with the ALPHA
 * animation.
 */
using UnityEngine;
using System.Collections;

public class DataTakeoverCheckWinManager : MenuBaseManager
{
    [SerializeField]
    private UICamera  m_ButtonCamera;
    [SerializeField]
    private LayerMask m_LayerMask;
    private ButtonEventChange m_ButtonEventChange = new ButtonEventChange(); 

    private string m_strTakeoverCode;
    private string m_strPassword;
    public string strTakeoverCode { set { m_strTakeoverCode = value; } }
    public string strPassword { set { m_strPassword = value; } }

    private UILabel m_uiLabelInfo;

    /// <summary>
    /// Coroutine supplied by the owner. It is invoked with true after every server check, whatever
    /// the outcome. If it is never assigned, the Yes path invokes a null delegate.
    /// </summary>
    public delegate IEnumerator CodeInputCallback(bool bDialog);
    [System.NonSerialized] // シリアライズ対象外
    private CodeInputCallback m_Callback = null;
    public CodeInputCallback Callback { set { m_Callback = value; } }

    /// <summary>
    /// True only after a successful takeover. The owner reads it inside Callback to choose between
    /// a scene change and an error dialog.
    /// </summary>
    private bool m_bReset;
    public bool bReset { get { return m_bReset; } }

    public int iErrorID { get; private set; }

	private IEnumerator Start ()
    {
        // Waits until the table manager's bLoading flag is true before the system message table is
        // read below.
        while (!SingletonMonoBehaviour<TableData.TebleManager>.Instance.bLoading)
        {
            yield return null;
        }

        m_ButtonEventChange.SetCamera(ref m_ButtonCamera, m_LayerMask);

        m_uiLabelInfo = transform.FindChild("SerialCodePopupInOut/InfoLabel").GetComponent<UILabel>();
        TableData.SystemMsgTableDataManager MsgMgr = TableData.SystemMsgTableDataManager.Instance;
        m_uiLabelInfo.text = MsgMgr.GetData("takeover_warning").strMsg;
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

    public IEnumerator CloseWindow(eAnimeType type = eAnimeType.ALL)
    {
        yield return StartCoroutine(CloseAnimation(type));
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);
        gameObject.SetActive(false);
    }

    private IEnumerator DataTakeoerInputCheck()
    {
        bool bLoop = true;
        DataTakeoverInputCheckReceiver Receiver = new DataTakeoverInputCheckReceiver(m_strTakeoverCode, m_strPassword);
        while (bLoop)
        {
            yield return StartCoroutine(ServerManager.Instance.SendAndReceive(Receiver));

            // Resends the same request until the result is 200, 7001, 7002 or 7003. Any other
            // value, for example 500, sends the request again.
            if (Receiver.iError == 200 || Receiver.iError == 7001 || Receiver.iError == 7002 || Receiver.iError == 7003)
            {
                bLoop = false;
            }
        }

        // 200 is the only value treated as success. For 7001 the player's data stays untouched and
        // 7001 is kept in iErrorID for the owner's error dialog; a success leaves iErrorID as it
        // was.
        if (Receiver.iError != 200)
        {
            m_bReset = false;
            iErrorID = Receiver.iError;
        }
        else
        {
            Applications.Instance.AppUserData.strSurName   = Receiver.strSurName;
            Applications.Instance.AppUserData.strFirstName = Receiver.strFirstName;
            Applications.Instance.AppUserData.strPetName   = Receiver.strPetName;
            Applications.Instance.AppUserData.bNameFlag    = true;

            Applications.Instance.AppUserData.iBgmVol     = Receiver.iBgmVol;
			Applications.Instance.AppUserData.iSeVol      = Receiver.iSeVol;
			Applications.Instance.AppUserData.iVoiceVol   = Receiver.iVoiceVol;
			Applications.Instance.AppUserData.iTextSpeed  = Receiver.iTextSpeed;

            Debug.LogWarning("設定するＢＧＭボリューム:" + Applications.Instance.AppUserData.iBgmVol);
            // Stored volumes are divided by 100 before being applied, so an iBgmVol of 80 becomes
            // 0.8f. The BGM call receives the BGM value for both BGM and sound effects.
            SoundManager.Instance.SetVolumeBgmSe(Applications.Instance.AppUserData.iBgmVol / 100f);
            SoundManager.Instance.SetVolumeVoice(Applications.Instance.AppUserData.iVoiceVol / 100f);

            Applications.Instance.SavePlayerNameData();
            Applications.Instance.ConfigDataSave();


            //次の遷移を指示
            m_bReset = true;
        }

        // The callback runs to its end before this window closes: closing hides this window, which
        // would stop the callback's coroutine with it.
        yield return StartCoroutine(m_Callback(true));
        StartCoroutine(CloseWindow());
    }

    /// <summary>
    /// The buttons go off here and are switched back on by CloseWindow after the check and the
    /// callback have run.
    /// </summary>
    public void OnClickYesButton()
    {
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
        StartCoroutine(DataTakeoerInputCheck());
    }

    public void OnClickNoButton()
    {
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
        StartCoroutine(CloseWindow(eAnimeType.ALPHA));
    }
}
