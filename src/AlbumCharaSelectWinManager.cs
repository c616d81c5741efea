/*
 * Manages the character album screen, where tab buttons switch between three child windows
 * (stills, dramas, privileges) for the character picked in a scroll list. Start waits until the
 * base window has Receiver and ScriptRes, wires every tab and back button to a handler by index,
 * and fills m_ChildWinManager in eSelect order, giving each child the same Receiver. OpenWindow
 * and CharaChange store the chosen character id locally and in AppUserData and pass it to the
 * selected child. Tab switches close the current child before opening the next, with tab colliders
 * and the camera event mask off in between. bStartOk turns true only at the end of Start.
 */
using UnityEngine;
using TableData;

public class AlbumCharaSelectWinManager : AlbumBaseWindow
{
    /// <summary>
    /// Tab buttons indexed like eSelect. Start reads m_BackButton with the same index, so
    /// m_BackButton must be at least as long as this array.
    /// </summary>
    [SerializeField]
    private ButtonActionColl[] m_ActiveButton;

    [SerializeField]
    private ButtonActionColl[] m_BackButton;

    [SerializeField]
    private AlbumStillWinManager m_StillWinManager;

    [SerializeField]
    private AlbumDramaWinManager m_DramaWinManager;

    [SerializeField]
    private AlbumPrivilegeWinManager m_PrivilegeWinManager;

    [SerializeField]
    private AlbumCharaScrollCtrl m_ScrollCtrl;

    [SerializeField]
    private GameObject m_SendObj;

    /// <summary>
    /// Colliders of the tab buttons, in the same order. Turning one off stops its tab from being
    /// clicked.
    /// </summary>
    private BoxCollider[] m_ButtonBoxCollider;

    /// <summary>
    /// Index 0 is stills, 1 dramas and 2 privileges, matching eSelect. Start writes indexes 0 to 2
    /// into an array sized by m_ActiveButton.Length, so at least three tab buttons are required.
    /// </summary>
    private AlbumBaseWindow[] m_ChildWinManager;

    public enum eSelect
    {
        STILL,
        DRAMA,
        PRIVILEGE,
        MAX
    }

    /// <summary>
    /// Child window currently shown. It starts as STILL and is used as the array index for open,
    /// close and character changes.
    /// </summary>
    private eSelect m_eSelect;

    private int m_iCharaNum;

    private bool m_bStartOk = false;
    public bool bStartOk { get { return m_bStartOk; } }

    /// <summary>
    /// Polls once per frame until the base window's Receiver and ScriptRes are set, so the children
    /// are never wired with null data.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        while (Receiver == null)
        {
            yield return null;
        }
        while (ScriptRes == null)
        {
            yield return null;
        }
        m_eSelect = eSelect.STILL;

        m_ButtonBoxCollider = new BoxCollider[m_ActiveButton.Length];
        //ボタンのイベントを設定
        for ( int i = 0; i < m_ActiveButton.Length; i++ )
        {
            // The button calls OnClickSelectButton by name on this object and passes i as an int,
            // which becomes the tab index.
            m_ActiveButton[i].Set("OnClickSelectButton", i, ButtonActionColl.eArgumentType.INT, gameObject, null);
            m_ButtonBoxCollider[i] = m_ActiveButton[i].GetComponent<BoxCollider>();
            //バックボタンの設定
            m_BackButton[i].Set("OnClickBackButton", i, ButtonActionColl.eArgumentType.INT, gameObject, null);
        }
        //スクリプトの登録	
        m_StillWinManager.ScriptRes = ScriptRes;



        //それぞれのウインドウに送信オブジェのセット
        m_ChildWinManager      = new AlbumBaseWindow[m_ActiveButton.Length];
        m_ChildWinManager[0] = m_StillWinManager;
        m_ChildWinManager[1] = m_DramaWinManager;
        m_ChildWinManager[2] = m_PrivilegeWinManager;

        // Every child gets the same Receiver reference, so all three read the same album data.
        for(int i = 0;i < m_ChildWinManager.Length;i++)
        {
            m_ChildWinManager[i].Receiver = Receiver;
        }

        // Other objects can poll bStartOk before calling OpenWindow, which needs the arrays built
        // above.
        m_bStartOk = true;
    }

    private void Update()
    {
        
    }

    /// <summary>
    /// キャラクタ変更
    /// </summary>
    public System.Collections.IEnumerator CharaChange(int iNum)
    {
        // The id is also stored in AppUserData, so a later OpenWindow with -1 reopens on this
        // character. Only the child in m_eSelect is told to change.
        m_iCharaNum = iNum;
        Applications.Instance.AppUserData.iCharId = m_iCharaNum;
        yield return StartCoroutine( m_ChildWinManager[(int)m_eSelect].ChangeSelectChara(iNum) );
    }

    /// <summary>
    /// スチルウインドウを開く
    /// </summary>
    private System.Collections.IEnumerator StillWindowOpen()
    {
        // The object is activated first because Unity cannot start coroutines on an inactive
        // object. The child opens alongside the window's own animation, and the loop then waits
        // for the child's IsEnd.
        gameObject.SetActive(true);
        StartCoroutine(m_ChildWinManager[0].OpenWindow(m_iCharaNum));
        yield return StartCoroutine(OpenAnimation(eAnimeType.ALL));
        while ( !m_ChildWinManager[0].IsEnd )
        {
            yield return null;
        }
    }

    /// <summary>
    /// 他のウインドウを開くときの処理
    /// </summary>
    /// <param name="select">選択するもの</param>
    /// <param name="iNum">呼ばれたときにキャラを指定するときは 初期化の場合は -1</param>
    public System.Collections.IEnumerator OpenWindow(eSelect select, int iNum = -1)
    {
        // -1 means no character was passed, so the last id in AppUserData is reused. For example,
        // OpenWindow(DRAMA) after character 2 was chosen reopens on character 2.
        if ( iNum != -1 )
        {
            m_iCharaNum = iNum;
            Applications.Instance.AppUserData.iCharId = m_iCharaNum;
        }
        else
        {
            m_iCharaNum = Applications.Instance.AppUserData.iCharId;
        }
        m_ScrollCtrl.iSelectNum = m_iCharaNum;
        m_eSelect = select;
        //Activeオンのボタンをすべて初期化
        for ( int i = 0; i < m_ActiveButton.Length; i++ )
        {
            // All tabs are reset first so exactly one shows the selected texture afterwards.
            m_ActiveButton[i].ChangeTexture(ButtonActionColl.eSelectType.NO);
        }
        //Activeボタンを押したものだけをYesへ
        m_ActiveButton[(int)m_eSelect].ChangeTexture(ButtonActionColl.eSelectType.YES);
        //Collider設定
        for ( int i = 0; i < (int)eSelect.MAX; i++ )
        {
            // Loops eSelect.MAX times (three), then disables only the selected tab so the open
            // window cannot be reopened by its own button.
            m_ButtonBoxCollider[i].enabled = true;
        }
        m_ButtonBoxCollider[(int)m_eSelect].enabled = false;
        //ディテールのウインドウを開く
        m_ScrollCtrl.ScrollSelectItemChange(m_iCharaNum);
        gameObject.SetActive(true);
        StartCoroutine(m_ChildWinManager[(int)select].OpenWindow(m_iCharaNum));
        yield return StartCoroutine(OpenAnimation(eAnimeType.ALL));
        while ( !m_ChildWinManager[(int)select].IsEnd )
        {
            yield return null;
        }
    }

    /// <summary>
    /// The child's close runs alongside this window's close animation. The method returns only
    /// after both have finished.
    /// </summary>
    public override System.Collections.IEnumerator CloseWindow()
    {
        StartCoroutine(m_ChildWinManager[(int)m_eSelect].CloseWindow());
        yield return StartCoroutine(CloseAnimation(eAnimeType.ALL));
        while ( !m_ChildWinManager[(int)m_eSelect].IsEnd )
        {
            yield return null;
        }
    }
    /// <summary>
    /// TOPへ戻る
    /// </summary>
    private System.Collections.IEnumerator CharaWindowJump(AlbumScene.eState state, int iNum)
    {
        // Waits for the full close before sending WindowChange, so the next state starts after
        // this window is gone.
        yield return StartCoroutine(CloseWindow());
        m_SendObj.SendMessage("WindowChange", state);
    }

    /// <summary>
    /// 選択しているウインドウの切り替えの処理
    /// </summary>
    /// <param name="iNum">タッチされたオブジェの番号</param>
    private System.Collections.IEnumerator SelectInOutWindow(int iNum)
    {
        // Every tab collider stays off for the whole transition, so a second click cannot start an
        // overlapping close and open.
        for ( int i = 0; i < m_ButtonBoxCollider.Length; i++ )
        {
            m_ButtonBoxCollider[i].enabled = false;
        }
        m_ActiveButton[iNum].ChangeTexture(ButtonActionColl.eSelectType.YES);
        m_ActiveButton[(int)m_eSelect].ChangeTexture(ButtonActionColl.eSelectType.NO);
        //前のウインドウを消します
        yield return StartCoroutine(m_ChildWinManager[(int)m_eSelect].CloseWindow());
        //ディテールのウインドウを開く
        yield return StartCoroutine(m_ChildWinManager[iNum].OpenWindow(m_iCharaNum));
        //Collider設定
        for ( int i = 0; i < m_ButtonBoxCollider.Length; i++ )
        {
            if ( i != iNum )
            {
                m_ButtonBoxCollider[i].enabled = true;
            }
        }
        // m_eSelect is updated only after the new child has opened, so until then it still names
        // the previous child.
        m_eSelect = (eSelect)iNum;
        // Re-enables the camera event mask that OnClickSelectButton turned off.
        Applications.Instance.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);
    }

    /// <summary>
    /// スチルなどの切り替えボタンが押されたときの処理
    /// </summary>
    /// <param name="obj">押されたボタンの数</param>
    private void OnClickSelectButton(object obj)
    {
        // obj is the index boxed by ButtonActionColl.Set in Start.
        int iNum = (int)obj;
        Applications.Instance.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
        StartCoroutine(SelectInOutWindow(iNum));
    }
    /// <summary>
    /// 左ボタンクリック
    /// </summary>
    public void OnClickLeftButton()
    {
        // Scrolling and the selected index are handled by the scroll control.
        m_ScrollCtrl.ScrollMove(AlbumCharaScrollCtrl.eScrollMove.MOVE_LEFT);
    }
    /// <summary>
    /// 右ボタンクリック
    /// </summary>
    public void OnClickRightButton()
    {
        m_ScrollCtrl.ScrollMove(AlbumCharaScrollCtrl.eScrollMove.MOVE_RIGHT);
    }


    /// <summary>
    /// トップへ戻るボタン
    /// </summary>
    private void OnClickBackButton(object obj)
    {
        // Always returns to the TOP state, whichever back button was pressed.
        int iNum = (int)obj;
        StartCoroutine(CharaWindowJump(AlbumScene.eState.TOP,iNum));
    }
}
