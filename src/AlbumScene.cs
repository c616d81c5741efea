/*
 * Runs the album scene. The Start coroutine blocks input, waits for table data and starts a
 * default BGM if none is playing. It then fetches present counts, top-page flags and album data
 * from the server, resending each request until it reports 200. The album data and the loaded
 * scenario script resources go to the window managers, and the first window opened depends on
 * NextSceneId. The footer and the serial-code scenario window call back into SceneCallback, which
 * closes whichever album windows are open before they change scene.
 */
using UnityEngine;
using System.Collections;

public class AlbumScene : BaseScene {

    //　トップ
    [SerializeField]
    private AlbumTopWinManager m_TopWinManager;

    // 静止画
    [SerializeField]
    private AlbumCharaSelectWinManager m_CharaWinManager;

    // クリア詳細
    [SerializeField]
    private AlbumClearStatusWinManager m_ClearWinManager;

    // 特別ページ
    [SerializeField]
    private AlbumSpWinManager m_SpWinManager;

    // アルバム専用フッターボタン
    [SerializeField]
    private FooterButtons m_FooterButton;

    // シリアルコードの楽曲入手
    [SerializeField]
    SerialCodeScenarioWinManager m_ScenarioWinManager;

    // サーバーから取得したアルバム情報
    private AlbumReceiver m_Receiver;

    // ウィンドウ状態
    public enum eState {
        /// <summary>
        /// The states pick what WindowChange does: TOP, CHARA, SPECIAL and CLEAR_STATUS open a
        /// window inside this scene, and the other four leave it through the Applications SceneJump
        /// message.
        /// </summary>
        TOP,
        CHARA,
        SPECIAL,
        CLEAR_STATUS,
        ADV_SCENE,
        ADV_SCENE_SP,
        TICKETS_SCENE, 
        VOICE_PART_SELECT,
    }

    // Use this for initialization
    IEnumerator Start () {

        DebugScreen.Out("AlbunScene");

        // StartOn registers this scene's camera with its event mask OFF, so no scene button reacts
        // until StartOff runs at the end of Start.
        StartOn();	

        m_App.ShowHideLoading( true, 0.0f );

        // テーブル読み込み待ち
        while(!SingletonMonoBehaviour<TableData.TebleManager>.Instance.bLoading){
            // Polls once per frame until bLoading becomes true; there is no timeout, so the scene
            // stays on the loading overlay until then.
            yield return null;
        }

        // A BGM is only loaded and started when none is playing, so music already running from the
        // previous scene keeps going.
        if(!SingletonMonoBehaviour<SoundManager>.Instance.IsPlayingBGM()){

            string strFileName = "bgm001";
            
            yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadBGM(strFileName));
            yield return StartCoroutine(AssetBundleManager.UpdateTimeStamp(strFileName));
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(strFileName,true,0.0f,SoundManager.eBgmType.DEFULT);
        }

        // Both managers hand scene changes to SceneCallback, so leaving from the footer or from
        // the scenario window first closes the open album windows.
        m_FooterButton.Callback = SceneCallback;

        m_ScenarioWinManager.Callback = SceneCallback;

        PresentNumReceiver NumReceiver = new PresentNumReceiver ();
        // Each request is resent until iError equals 200, with no attempt limit, and the three
        // requests run strictly one after another.
        while(NumReceiver.iError != 200){
            yield return StartCoroutine(ServerManager.Instance.SendAndReceive(NumReceiver));
        }

        TopReceiver topReceiver = new TopReceiver();
        while (topReceiver.iError != 200){
            yield return StartCoroutine(ServerManager.Instance.SendAndReceive(topReceiver));
        }

        // The three flags from the top response switch the footer's NewIcon markers; the MENU flag
        // is also forwarded to the menu window by SetShowNewIcon.
        m_FooterButton.SetShowNewIcon(FooterButtons.eButtonType.ALBUM, topReceiver.bAlbum);
        m_FooterButton.SetShowNewIcon(FooterButtons.eButtonType.TICKET, topReceiver.bPresent);
        m_FooterButton.SetShowNewIcon(FooterButtons.eButtonType.MENU, topReceiver.bInfo);

        // -----------------------------
        // サーバーから情報取得
        m_Receiver = new AlbumReceiver();
        // The single AlbumReceiver instance filled here is then shared by all four window
        // managers, so they all read the same server response.
        while(m_Receiver.iError != 200){
            yield return StartCoroutine(ServerManager.Instance.SendAndReceive(m_Receiver));
        }

        // 静止画
        m_CharaWinManager.Receiver = m_Receiver;

        // クリア詳細
        m_ClearWinManager.Receiver = m_Receiver;

        // 特別ページ
        m_SpWinManager.Receiver = m_Receiver;

        // トップページ
        m_TopWinManager.Receiver = m_Receiver;
        
        // ===============================				
        // 各シナリオの文字列リソースを一度に読み込む
        // ===============================		
        ADVGameEditorScript.ScriptResources[] tData = new ADVGameEditorScript.ScriptResources[1];
        // A coroutine cannot return a value, so Load fills the one-element array and the result is
        // read back from index 0 once it has finished.
        yield return StartCoroutine(ADVGameEditorScript.ScriptResources.Load(tData, true));
        ADVGameEditorScript.ScriptResources m_ScriptRes = tData[0];

        m_App.ShowHideLoading( false, 0.0f );

        // Only the special-page and still-image managers receive the script resources.
        m_SpWinManager.ScriptRes = m_ScriptRes;
        m_CharaWinManager.ScriptRes = m_ScriptRes;

        // NextSceneId says which scene led here; both handled values are reset to NONE so they are
        // acted on once, and any other value opens the top page.
        if(m_App.NextSceneId == SceneID.TICKETS_BUY){

            m_App.NextSceneId = SceneID.NONE;

            // 静止画を表示するまで待つ
            while(!m_CharaWinManager.bStartOk){
                // OpenWindow is only called once the still-image manager sets bStartOk, checked
                // once per frame.
                yield return null;
            }

            // 表示
            yield return StartCoroutine(m_CharaWinManager.OpenWindow(AlbumCharaSelectWinManager.eSelect.DRAMA));

        }
        // ボイス再生部ページからの遷移
        else if (m_App.NextSceneId == SceneID.VOICE_PART_START_SELECT)
        {
            m_App.NextSceneId = SceneID.NONE;

            // The shared iState on Applications picks between the special page and the still-image
            // DRAMA tab, and is set to -1 afterwards so a later entry does not reuse it.
            if (SingletonMonoBehaviour<Applications>.Instance.iState == (int)BaseVoicePartSelectScene.eState.SPECIAL_OPEN)
            {
                yield return StartCoroutine(WindowChange(eState.SPECIAL));
            }
            else
            {
                // 静止画を表示するまで待つ
                while(!m_CharaWinManager.bStartOk){
                    yield return null;
                }

                // 静止画ボイス再生タブにして表示
                yield return StartCoroutine(m_CharaWinManager.OpenWindow(AlbumCharaSelectWinManager.eSelect.DRAMA));
            }

            SingletonMonoBehaviour<Applications>.Instance.iState = -1;
        }
        else{

            // 表示
            yield return StartCoroutine(m_TopWinManager.OpenWindow());
        }
        
        //リザルト・イベント跨り対策
        SingletonMonoBehaviour<Applications>.Instance.ClearMessageLog();

        // StartOff turns this scene's mask ON; setting FooterFlag afterwards makes
        // FooterButtons.Update switch on the footer's own camera on its next frame.
        StartOff();

        // Start用
        m_App.FooterFlag = true;
    }

    // Update is called once per frame
    void Update () {
    }

    /// <summary>
    /// The flag is inverted: true sets the mask OFF, the setting the scenes use while buttons must
    /// not be pressed, and false sets it ON.
    /// </summary>
    public void InputOnOff( bool bOnOff ){
        if(bOnOff){
            m_App.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);  
        }else{
            m_App.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);  
        }
    }

    // -----------------
    // ウィンドウのオンOFF処理

    // ウィンドウを閉じてシーン遷移
    private IEnumerator SceneJump(SceneID nextId){

        // Only the top window is closed before the jump; the scene change itself is done by the
        // Applications SceneJump method reached through SendMessage.
        yield return StartCoroutine(m_TopWinManager.CloseWindow());

        m_App.SendMessage("SceneJump",nextId);

    }

    // ウィンドウ切り替え処理
    private IEnumerator WindowChange(eState state){

        // Callers yield on this coroutine, so for the in-scene states the window's open animation
        // has finished before control returns.
        switch(state){
            case eState.TOP:
                yield return StartCoroutine(m_TopWinManager.OpenWindow());
                break;

            case eState.CHARA:
                // The character chosen on the top page, iCharaNum, decides which stills the STILL
                // tab shows.
                yield return StartCoroutine(m_CharaWinManager.OpenWindow(AlbumCharaSelectWinManager.eSelect.STILL, m_TopWinManager.iCharaNum));
                // CHARA, SPECIAL and CLEAR_STATUS turn the mask ON after opening; TOP leaves it as
                // it is.
                m_App.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);                
                break;

            case eState.SPECIAL:
                yield return StartCoroutine(m_SpWinManager.OpenWindow());
                m_App.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);         
                break;

            case eState.CLEAR_STATUS:
                yield return StartCoroutine(m_ClearWinManager.OpenWindow());
                m_App.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON); 
                break;

            case eState.ADV_SCENE:
                // ADV_SCENE and TICKETS_SCENE close the still window before jumping, while
                // ADV_SCENE_SP and VOICE_PART_SELECT jump without closing one; every leaving state
                // stores ALBUM in NextSceneId first.
                yield return StartCoroutine(m_CharaWinManager.CloseWindow());
                m_App.NextSceneId = SceneID.ALBUM;
                m_App.SendMessage("SceneJump", SceneID.GAME_TO_ADV);
                break;

            case eState.TICKETS_SCENE:
                yield return StartCoroutine(m_CharaWinManager.CloseWindow());
                m_App.NextSceneId = SceneID.ALBUM;
                m_App.SendMessage("SceneJump", SceneID.TICKETS_BUY);
                break;

            case eState.ADV_SCENE_SP:
                m_App.NextSceneId = SceneID.ALBUM;
                m_App.SendMessage("SceneJump", SceneID.GAME_TO_ADV);               
                break;

            case eState.VOICE_PART_SELECT:
                m_App.NextSceneId = SceneID.ALBUM; 
                m_App.SendMessage("SceneJump", SceneID.VOICE_PART_START_SELECT);     
                break;
        }

    }

    // -------------------------
    // ボタン処理

    public void OnClickBackButton(){
        // Back goes to the home scene after closing only the top window.
        StartCoroutine(SceneJump(SceneID.TOP_TO_HOME));                
    }

    // コールバック
    public IEnumerator SceneCallback( SceneID eType ){

        // -----------------------
        // アニメーション制御

        // キャラクタープロフィールへのウィンドウ移動の場合フッターを閉じる
        if(eType == SceneID.CHARA_INTRODUCTION){
            // The footer slide-out is started without yielding, so it runs alongside the window
            // closes below and is awaited at the end.
            StartCoroutine( m_FooterButton.ButtonInOut(PopupPosAnimation.FadeInOut.OUT) );
        }

        // トップページが開いていたら閉じる
        if(m_TopWinManager.bOpen){
            // Each window is closed only if its bOpen is set, one after another, so up to four
            // close animations play in sequence.
            yield return StartCoroutine(m_TopWinManager.CloseWindow()); 
        }

        // 静止画一覧が開いていたら閉じる
        if(m_CharaWinManager.bOpen){
            yield return StartCoroutine(m_CharaWinManager.CloseWindow()); 
        }

        // クリア状況が開いていたら閉じる
        if(m_ClearWinManager.bOpen){
            yield return StartCoroutine(m_ClearWinManager.CloseWindow()); 
        }

        // 特別ページが開いていたら閉じる
        if(m_SpWinManager.bOpen){
            yield return StartCoroutine(m_SpWinManager.CloseWindow()); 
        }

        // キャラプロフィールに飛ぶ場合はフッターが閉じるまで待つ
        if(eType == SceneID.CHARA_INTRODUCTION){
            // Waits per frame for the footer slide started above; for any other target the
            // callback ends as soon as the windows are closed.
            while(!m_FooterButton.InOutEnd()){
                yield return null;
            }
        }
    }
}
