/*
 * Footer bar shared by several scenes, whose buttons and menu window lead to other scenes. A
 * button click masks footer input and runs MenuWinCloseWait. That coroutine marks a NEW icon as
 * read on the server when needed, closes the menu windows and awaits the owning scene's callback
 * so it can close its own windows. Only then does it ask Applications to jump. The footer has its
 * own camera mask, which is switched on when a scene sets FooterFlag or when ButtonInOut finishes.
 */
using UnityEngine;
using System;
using System.Collections;

public class FooterButtons : MonoBehaviour {

    private Applications m_App;

    /// <summary>
    /// Indexed by eButtonType; all five entries must be set, and each button needs a child named
    /// NewIcon that Awake looks up.
    /// </summary>
    public UIButton[] uiButton = new UIButton[(int)eButtonType.MAX];

    public enum eButtonType {
        TOP,
        MENU,
        TICKET,
        ALBUM,
        CHARA,
        MAX
    }
    
    [System.NonSerialized]
    private SceneCallback m_Callback;

    [SerializeField]
    FooterButtonAction[] m_buttonAction = new FooterButtonAction[(int)eButtonType.MAX];

    [SerializeField]
    private UICamera m_ButtonCamera;

    [SerializeField]
    private MenuWinManager m_MenuWinManager;

    [SerializeField]
    private PopupPosAnimation m_FooterButtonInOut;

    // ボタン制御用
    private ButtonEventChange m_ButtonEventChange = new ButtonEventChange();

    private GameObject[] m_NewIconObj = new GameObject[(int)eButtonType.MAX];

    // ボタンを押した時のコールバック関数
    public delegate IEnumerator SceneCallback( SceneID eType );


    /// <summary>
    /// Write-only, and SetCallback does the same. The callback returns an IEnumerator so that
    /// MenuWinCloseWait can yield until the scene's cleanup finishes.
    /// </summary>
    public SceneCallback Callback
    { 
        set{ m_Callback = value; }
    }


    void Awake () {

        m_App = SingletonMonoBehaviour<Applications>.Instance;

        // The footer camera starts with its mask OFF and stays unclickable until Update sees
        // FooterFlag or ButtonInOut completes.
        m_ButtonEventChange.SetCamera(ref m_ButtonCamera,ButtonEventChange.eOnOff.OFF);
        m_MenuWinManager.Callback = MenuCallback;

        for(int i = 0; i < (int)eButtonType.MAX; ++i){
            // FindChild gives null when there is no NewIcon child, and reading gameObject from it
            // then throws, so every button needs one.
            m_NewIconObj[i] = uiButton[i].transform.FindChild("NewIcon").gameObject;
        }

        ButtonClickEnabledChange();
    }

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
        // FooterFlag is a one-shot handshake: a scene sets it when its Start is done, and the
        // footer clears it here and enables its buttons in the same frame.
        if(m_App.FooterFlag){
            m_App.FooterFlag = false;
            ButtonInputChange(ButtonEventChange.eOnOff.ON);
        }
    }

    public void SetShowNewIcon(eButtonType type, bool bShow)
    {
        // メニューの新着有無
        if (type == eButtonType.MENU)
        {
            // MENU also updates the menu window's own marker; every type toggles its footer
            // NewIcon object.
            m_MenuWinManager.SetShowNewIcon(bShow);
        }

        m_NewIconObj[(int)type].SetActive(bShow);
    }

    public void SetCallback( SceneCallback callback ){
        m_Callback = callback;
    }

    /// <summary>
    /// Snaps the footer to the in or out position with no animation and no change to input, unlike
    /// ButtonInOut.
    /// </summary>
    public void ButtonInOutNoMove( PopupPosAnimation.FadeInOut InOut ){
        m_FooterButtonInOut.PosChange(InOut);
    }

    /// <summary>
    /// Input is turned ON after the slide in either direction, sliding out included.
    /// </summary>
    public IEnumerator ButtonInOut( PopupPosAnimation.FadeInOut InOut ){

        yield return StartCoroutine(m_FooterButtonInOut.FadeStart(InOut, 0.0f));

        // Start用
        ButtonInputChange( ButtonEventChange.eOnOff.ON );

    }

    /// <summary>
    /// IsButtonInOutEnd and InOutEnd both return the slide animation's IsEnd.
    /// </summary>
    public bool IsButtonInOutEnd(){
        return m_FooterButtonInOut.IsEnd;
    }

    public bool InOutEnd(){
        return m_FooterButtonInOut.IsEnd;
    }

    // ボタンの入力制御
    public void ButtonInputChange( ButtonEventChange.eOnOff OnOff ){
        m_ButtonEventChange.SetCameraEventMask(OnOff);
    }

    /// <summary>
    /// Application.loadedLevel is compared with SceneID values cast to int, so those values must be
    /// build indexes; the footer button for the current scene and its action component are
    /// disabled.
    /// </summary>
    private void ButtonClickEnabledChange(){

        // 初期化
        switch(Application.loadedLevel){
            // トップ
            case (int)SceneID.TOP_TO_HOME:
                uiButton[(int)eButtonType.TOP].enabled = false;
                m_buttonAction[(int)eButtonType.TOP].enabled = false;                
                break;

            // チケット
            case (int)SceneID.TICKETS_BUY:
                uiButton[(int)eButtonType.TICKET].enabled = false;
                m_buttonAction[(int)eButtonType.TICKET].enabled = false;                    
                break;

            // アルバム
            case (int)SceneID.ALBUM:
                uiButton[(int)eButtonType.ALBUM].enabled = false;
                m_buttonAction[(int)eButtonType.ALBUM].enabled = false;                
                break; 
            
            // キャラプロフィール
            case (int)SceneID.CHARA_INTRODUCTION:
                uiButton[(int)eButtonType.CHARA].enabled = false;
                m_buttonAction[(int)eButtonType.CHARA].enabled = false;   
                break;
        }

    }


    // ----------------------
    // ボタンクリック処理のウェイトと遷移処理
    private IEnumerator MenuWinCloseWait(SceneID NextId){

        // アルバムがNewだったら既読を送る
        if(NextId == SceneID.ALBUM){
            // The read notice is only sent when the target's NEW icon is active in the hierarchy,
            // and it is resent until iError equals 200 before anything is closed.
            if (m_NewIconObj[(int)eButtonType.ALBUM].activeInHierarchy)
            {

                NewIconReceiver Receiver = new NewIconReceiver(StaticDataURL.strURL((int)StaticDataURL.eURL.ICON_ALBUM));
                while (Receiver.iError != 200) {
                    yield return StartCoroutine(ServerManager.Instance.SendAndReceive(Receiver));
                }
            }
        }
        // チケットがNewだったら既読を送る
        else if(NextId == SceneID.TICKETS_BUY){

            if (m_NewIconObj[(int)eButtonType.TICKET].activeInHierarchy)
            {

                NewIconReceiver Receiver = new NewIconReceiver(StaticDataURL.strURL((int)StaticDataURL.eURL.ICON_TICKET));
                while(Receiver.iError != 200){
                    yield return StartCoroutine(ServerManager.Instance.SendAndReceive(Receiver));
                }
            }
        }

        // MenuAllCloseWindows runs first, and the menu itself is then closed if it is still open.
        yield return StartCoroutine(m_MenuWinManager.MenuAllCloseWindows());

        //　閉じてなかったら閉じる
        if(m_MenuWinManager.bOpen){
            yield return StartCoroutine(m_MenuWinManager.CloseWindow());
        }        

        // Without a callback the scene's cleanup is skipped and the jump follows at once.
        if(m_Callback != null){
            yield return StartCoroutine(m_Callback(NextId));            
        }
 
        m_App.SendMessage("SceneJump",NextId);        
    }

    public void OnClickTop(){
        ButtonInputChange(ButtonEventChange.eOnOff.OFF);
        StartCoroutine( MenuWinCloseWait(SceneID.TOP_TO_HOME) );
    }

    public void OnClickEvent(){
        ButtonInputChange(ButtonEventChange.eOnOff.OFF);
        // The event button jumps at once, with no read notice, menu closing or scene callback.
        m_App.SendMessage ("SceneJump", SceneID.EVENT);
    }

    public void OnClickTickets(){
        ButtonInputChange(ButtonEventChange.eOnOff.OFF);
        StartCoroutine( MenuWinCloseWait(SceneID.TICKETS_BUY) );
    }

    public void OnClickAlbum(){
        ButtonInputChange(ButtonEventChange.eOnOff.OFF); 
        StartCoroutine( MenuWinCloseWait(SceneID.ALBUM) );
    }

    public void OnClickChara(){
        ButtonInputChange(ButtonEventChange.eOnOff.OFF);
        StartCoroutine( MenuWinCloseWait(SceneID.CHARA_INTRODUCTION) );
    }

    public void OnClickMenu(){
        StartCoroutine( MenuOpen() );
    }

    // ----------------------
    // メニューウィンドウ制御
    private IEnumerator MenuOpen(){

        // Clicking Menu while the menu is open does nothing; input is masked only while the open
        // animation runs.
        if(!m_MenuWinManager.bOpen) {
            ButtonInputChange(ButtonEventChange.eOnOff.OFF);
            yield return StartCoroutine(m_MenuWinManager.OpenWindow());
            ButtonInputChange(ButtonEventChange.eOnOff.ON);
        }

    }

    // ----------------------
    // メニューCallback関数
    public void MenuCallback( SceneID eType ){

        // 制御OFF
        ButtonInputChange(ButtonEventChange.eOnOff.OFF);
        // Menu selections take the same close-and-jump path as the footer buttons.
        StartCoroutine(MenuWinCloseWait(eType));

    }
}
