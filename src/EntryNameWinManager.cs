/*
 * Name entry window that wraps an EntryNameManager on the same GameObject. Opening refreshes the
 * name labels before the animation plays. Decision saves through the manager and, only if that
 * succeeds, sends the names to the server while closing; Close skips the server call.
 */
using UnityEngine;
using System.Collections;

// 名前入力Menuの管理(Menu画面表示時に使用型)
public class EntryNameWinManager : MenuBaseManager
{
    [SerializeField]
    private UICamera m_ButtonCamera;
    [SerializeField]
    private LayerMask m_LayerMask;

    private EntryNameManager m_EntryNameManager;
    private ButtonEventChange m_ButtonEventChange = new ButtonEventChange();

    // Use this for initialization
    private void Start()
    {
        m_EntryNameManager = gameObject.GetComponent<EntryNameManager>();

        // The button camera is optional here; without it, no camera is set.
        if (m_ButtonCamera != null)
        {
            m_ButtonEventChange.SetCamera(ref m_ButtonCamera, m_LayerMask);
        }

        gameObject.SetActive(false);
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public IEnumerator OpenWindow()
    {
        gameObject.SetActive(true);
        m_EntryNameManager.SetNameDataLabel();
        yield return StartCoroutine(OpenAnimation(eAnimeType.ALL));
    }

    public IEnumerator CloseWindow(bool tUpdate)
    {
        if(tUpdate)
        {
            // The request carries the names held in the app's user data when the close starts.
            NameUpdateReceiver tReceiver = new NameUpdateReceiver(Applications.Instance.AppUserData.strSurName, Applications.Instance.AppUserData.strFirstName, Applications.Instance.AppUserData.strPetName);	
            // Retries until iError is 200, showing the loading indicator around each attempt, so
            // the close animation plays only after a success.
            while( tReceiver.iError != 200)
            {
				Applications.Instance.ShowHideLoading(true, 0f);
                yield return StartCoroutine(ServerManager.Instance.SendAndReceive(tReceiver));
				Applications.Instance.ShowHideLoading(false, 0f);
            }
        }

        yield return StartCoroutine(CloseAnimation(eAnimeType.ALL));
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 閉じるボタンを押したら
    /// </summary>
    public void OnClickCloseButton()
    {
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
        StartCoroutine(CloseWindow(false));
    }

    // 決定ボタンを押したら
    public void OnClickDecisionButton()
    {
        // A false result leaves the window open with its buttons live.
        if (m_EntryNameManager.SaveNameSetting())
        {
            Debug.LogWarning("名前変更決定");
            m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
            StartCoroutine(CloseWindow(true));
        }
    }
}
