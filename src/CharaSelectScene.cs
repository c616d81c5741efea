/*
 * Lets the player choose which character's scenario to play before the ADV scene. Start filters
 * the user's SelectCharaInfo list to entries whose m_strInfo is set. With exactly one entry it
 * applies that entry and jumps straight to the ADV scene; otherwise it shows the selection window.
 * WindowInOut sequences the select and detail animations for each state, and the decision button
 * copies the chosen entry into AppUserData through SetAppUserData before jumping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CharaSelectScene : BaseScene {

    // 遷移元、遷移先
    public enum eType {

        PROLOGUE_1,
        PROLOGUE_2,
        EVENT

    }

    // Level_017 Log_main_index
    [SerializeField]    
    private PopupPosAnimation m_TitleInOut;

    // Level_017 Log_main_system_panel
    [SerializeField]
    private PopupAlphaAnimation m_CharaSelectInOut;

    // Level_017 キャラ詳細
    [SerializeField]
    private PopupPosAnimation m_CharaInfoInOut;

    // Level_017 キャラ詳細
    [SerializeField]
    private PopupAlphaAnimation m_CharaDetailInOut;

    // Level_017 キャラ詳細
    [SerializeField]    
    private GameObject m_BackButtonObj;

    // Level_017 scrollView
    [SerializeField]    
    private CharaScrollCtrl m_CharaScrollCtrl;

    // Level_017 scrollView
    [SerializeField]    
    private GameObject m_NameBgObj;

    // Level_017 scrollView
    [SerializeField]    
    private GameObject m_NameBgShortObj;

    // Level_017 scrollView
    [SerializeField]    
    private GameObject m_PlotButtonObj;

    // Level_017 BackGroundImage シナリオ
    [SerializeField]    
    private GameObject m_BackGroundImage;

    /// <summary>
    /// Filtered copy of the user's list; the decision button indexes it with
    /// CharaScrollCtrl.iCharaNum, so the scroll order must match this array's order.
    /// </summary>
    private AppUserData.SelectCharaInfo[] m_ActiveCharaInfo;

    private enum eState {
        START,      // 最初
        SELECT,     // トップへ戻る
        DETAIL,     // 詳細へ進む
        DECISION,   // 決定
    }

    // アニメーション切り替え用
    private enum eInOut {
        /// <summary>
        /// IN is 0 and OUT is 1; these values are cast straight to the animation classes' FadeInOut
        /// enums, so they must match those enums' numbers.
        /// </summary>
        IN,
        OUT,
    }


	// Use this for initialization
	IEnumerator Start () {

        StartOn();

        // The event route uses the short name background and hides the plot button; every other
        // route shows the long background and the plot button.
        if (m_App.NextSceneId == SceneID.EVENT)
        {
            m_NameBgShortObj.SetActive(true);
            m_NameBgObj.SetActive(false);
            m_PlotButtonObj.SetActive(false);
        }
        else
        {
            m_NameBgShortObj.SetActive(false);
            m_NameBgObj.SetActive(true);
            m_PlotButtonObj.SetActive(true);
        }

        // ACTIVE_CHARA_STATUSがnullの人だったら候補から削除
        m_ActiveCharaInfo = m_App.AppUserData.SelectCharaInfoList.Where(x => x.m_strInfo != null).ToArray();
        // With one candidate there is nothing to choose, so it is applied and the scene jumps at
        // once, skipping StartOff and the window animations; an empty filtered list is not
        // special-cased and falls through to the selection screen.
        if (m_ActiveCharaInfo.Length == 1)
        {

            // 選択キャラ情報の設定
            SetAppUserData(m_ActiveCharaInfo[0]);

            // ADVシーンに遷移
            m_App.SendMessage("SceneJump", SceneID.GAME_TO_ADV);        

            // 選択しようがないから処理を終わる
            yield break;
        }

        // The background object is optional; Unity's null check skips it when the field is
        // unassigned.
        if(m_BackGroundImage){
            m_BackGroundImage.SetActive(true);
        }

        // ウィンドウ表示
        yield return StartCoroutine(WindowInOut(eState.START));

        StartOff();

        m_App.FooterFlag = true;

	}

    /// <summary>
    /// 選択したキャラ情報をセットする
    /// </summary>
    /// <param name="info">Info.</param>
    void SetAppUserData( AppUserData.SelectCharaInfo info ){

        // Only the event route sends an analytics event, labelled with the character name and
        // given the value 0.
        if (m_App.NextSceneId == SceneID.EVENT)
        {
            string eventName = "イベント:" + Applications.Instance.selectedEventName;
            string action    = "キャラクター選択";
            string label     = info.m_strCharaName;

            Applications.Instance.GA_LogEvent(eventName, action, label, 0);
        }

        // キャラクター名からキャラIDを取得
        m_App.AppUserData.iCharId = TableData.CharaInfoTableDataManager.Instance.GetData( info.m_strCharaName ).iId;

        // シーン情報の設定
        m_App.AppUserData.iChapterId    = info.m_iChapter;
        // Chapter, scene and label replace the previous values with those of the chosen entry.
        m_App.AppUserData.iSceneId      = info.m_iScene;

        m_App.AppUserData.strLabel      = info.m_strLabel;

        // 親愛度に情報に設定
        m_App.AppUserData.iIntimacy     += info.m_iParaNum;
        // Intimacy is added, not assigned: with iIntimacy 10 and m_iParaNum 3 the result is 13,
        // and iIntimacyAll grows by the same 3.
        m_App.AppUserData.iIntimacyAll  += info.m_iParaNum;

        // プロローグフラグを下ろす
        if (m_App.AppUserData.bPrologueFlag)
        {
            m_App.AppUserData.bPrologueFlag = false;
        }
    }

    // --------------
    // ウィンドウ切り替わり待ち
    private IEnumerator WindowInOut(eState state){

        // SELECT and DETAIL play the outgoing animation to its end before the incoming one starts,
        // so the two panels never animate at the same time.
        switch(state){

            // 最初の選択画面
            case eState.START:
                yield return StartCoroutine(CharaSelectInOut(eInOut.IN));
                break;

            // 詳細から選択画面に戻る
            case eState.SELECT:
                yield return StartCoroutine(CharaDetailInOut(eInOut.OUT));
                yield return StartCoroutine(CharaSelectInOut(eInOut.IN));
                break;

            // 詳細に進む
            case eState.DETAIL:
                yield return StartCoroutine(CharaSelectInOut(eInOut.OUT));
                yield return StartCoroutine(CharaDetailInOut(eInOut.IN));
                break;

            // 決定
            case eState.DECISION:
                // DECISION only hides the selection panels; the detail panel is not touched.
                yield return StartCoroutine(CharaSelectInOut(eInOut.OUT));
                break;
        }
    }

    // キャラ選択画面アニメーション切り替え
    private IEnumerator CharaSelectInOut(eInOut inout){

        // 戻るボタンOFF
        m_BackButtonObj.SetActive(false);

        // All three are started without yielding so they play together, and the loops below then
        // wait until each one reports IsEnd.
        StartCoroutine(m_TitleInOut.FadeStart((PopupPosAnimation.FadeInOut)inout, 0.0f));
        StartCoroutine(m_CharaSelectInOut.FadeStart((PopupAlphaAnimation.FadeInOut)inout, 0.0f));
        StartCoroutine(m_CharaInfoInOut.FadeStart((PopupPosAnimation.FadeInOut)inout, 0.0f));

        while(!m_TitleInOut.IsEnd){
            yield return null;
        }

        while(!m_CharaSelectInOut.IsEnd){
            yield return null;
        }

        while(!m_CharaInfoInOut.IsEnd){
            yield return null;
        }

    }

    // キャラ詳細アニメーション切り替え
    private IEnumerator CharaDetailInOut(eInOut inout){

        // 戻るボタンON
        m_BackButtonObj.SetActive(true);

        // The title animation is shared with CharaSelectInOut, so moving to the detail view plays
        // the title out and then in again; on the way back the back button ends up hidden because
        // CharaSelectInOut runs last.
        StartCoroutine(m_TitleInOut.FadeStart((PopupPosAnimation.FadeInOut)inout, 0.0f));
        StartCoroutine(m_CharaDetailInOut.FadeStart((PopupAlphaAnimation.FadeInOut)inout, 0.0f));

        while(!m_TitleInOut.IsEnd){
            yield return null;
        }

        while(!m_CharaDetailInOut.IsEnd){
            yield return null;
        }
    }

    // -------------------
    // シーンジャンプ
    private IEnumerator SceneJump(){

        // ウィンドウ非表示
        yield return StartCoroutine(WindowInOut(eState.DECISION));

        // The jump waits until the selection panels have finished fading out.
        m_App.SendMessage("SceneJump",SceneID.GAME_TO_ADV);        
    }

    // ---------------
    // 入力切り替え用
    public void InputOnOff( bool bOnOff ){
        // true masks input through StartOn, and false unmasks it through StartOff.
        if(bOnOff){
            StartOn();
        }else{
            StartOff();
        }
    }

    // キャラ決定ボタン
    public void OnClickDecisionButtn(){
        // The chosen entry is applied to AppUserData before the exit animation starts.
        SetAppUserData(m_ActiveCharaInfo[m_CharaScrollCtrl.iCharaNum]);
        StartCoroutine( SceneJump() );
    }

    // キャラ詳細ボタン
    public void OnClickDetailButton(){
        StartCoroutine(WindowInOut(eState.DETAIL));        
    }

    // 戻るボタン
    public void OnClickBackButton(){
        StartCoroutine(WindowInOut(eState.SELECT));        
    }

    // キャラチェンジ
    public void OnClickLeftButton(){
        m_CharaScrollCtrl.ScrollMove(CharaScrollCtrl.eScrollMove.MOVE_LEFT,10.0f, 0.01f);
    }

    public void OnClickRightButton(){
        m_CharaScrollCtrl.ScrollMove(CharaScrollCtrl.eScrollMove.MOVE_RIGHT,10.0f, 0.01f);
    }
}
