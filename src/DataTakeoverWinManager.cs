/*
 * Top takeover menu offering two paths: issuing a password through the password window, or
 * entering a code through the code input window. Choosing either path closes this menu with ALPHA
 * only, which leaves its object active, and opens the chosen child window alongside. bOpen counts
 * the menu as open while either child is open. CloseBaseWindow closes any open child before this
 * menu's own close animation.
 */
using UnityEngine;
using System.Collections;

// 選択式Menuの管理(Menu画面表示時に使用型)
public class DataTakeoverWinManager : MenuBaseManager
{
    [SerializeField]
    private DataTakeoverPasswordWinManager  m_PasswordWinManager;
    [SerializeField]
    private DataTakeoverCodeInputWinManager m_InPutWinManager;
    [SerializeField]
    private UICamera                        m_ButtonCamera;
    [SerializeField]
    private LayerMask                       m_LayerMask;
    /// <summary>
    /// Guards the one-time fill of MenuList, which happens in Awake or in the first bOpen read,
    /// whichever comes first.
    /// </summary>
    private bool                            m_bList;
    private ButtonEventChange               m_ButtonEventChange = new ButtonEventChange();

    /// <summary>
    /// Index 0 holds the password window and index 1 the code input window; bOpen and
    /// CloseBaseWindow go through both.
    /// </summary>
    private MenuBaseManager[]               MenuList = new MenuBaseManager[2];

    public override bool bOpen
    {
        get
        {
            if (m_bList == false)
            {
                m_bList = true;
                MenuList[0] = m_PasswordWinManager;
                MenuList[1] = m_InPutWinManager;
            }

            bool bActive = base.bOpen;


            foreach (MenuBaseManager Menu in MenuList)
            {
                if (Menu.bOpen)
                {
                    bActive = true;
                }
            }

            return bActive;
        }
    }

    /// <summary>
    /// This menu's own state, without the children that bOpen includes.
    /// </summary>
    public bool bBaseOpen { get { return base.bOpen; } }




    // Use this for initialization
    private void Awake()
    {
        if (m_bList == false)
        {
            m_bList = true;
            MenuList[0] = m_PasswordWinManager;
            MenuList[1] = m_InPutWinManager;
        }
    }

    // Use this for initialization
    private void Start()
    {
        m_ButtonEventChange.SetCamera(ref m_ButtonCamera, m_LayerMask);
        gameObject.SetActive(false);
        
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public IEnumerator OpenWindow()
    {
        gameObject.SetActive(true);
        yield return StartCoroutine(OpenAnimation(eAnimeType.ALL));
    }

    public IEnumerator CloseWindow(eAnimeType type = eAnimeType.ALL)
    {
        yield return StartCoroutine(CloseAnimation(type));
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);
        // Only a full close deactivates the object. An ALPHA close keeps it active, which matters
        // because the children's OpenWindow coroutines are started on this component and would
        // stop if it were deactivated.
        if (type == eAnimeType.ALL)
        {
            gameObject.SetActive(false);
        }
    }

    public void OnClickCloseButton()
    {
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
        StartCoroutine(CloseWindow());
    }

    // 発行ボタンが押されたら
    public void OnClickIssuanceButton()
    {
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
        StartCoroutine(CloseWindow(eAnimeType.ALPHA));
        StartCoroutine(m_PasswordWinManager.OpenWindow());
    }

    // 入力ボタンが押されたら
    public void OnClickInputButton()
    {
        m_ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
        StartCoroutine(CloseWindow(eAnimeType.ALPHA));
        StartCoroutine(m_InPutWinManager.OpenWindow());
    }

    public override IEnumerator CloseBaseWindow()
    {
        foreach (MenuBaseManager Menu in MenuList)
        {
            if (Menu.bOpen == true)
            {
                // Each open child is closed and awaited before the next one is checked.
                yield return StartCoroutine(Menu.CloseBaseWindow());
            }
        }

        if (base.bOpen == true)
        {
            yield return StartCoroutine(CloseAnimation(eAnimeType.ALL));
        }
    }

}
