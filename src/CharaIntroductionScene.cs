/*
 * Drives the character profile scene in two states: TOP shows the title, the top panel and the
 * character buttons, and SELECT shows one character's detail window. Character buttons call
 * FooterButtonClickCallback, which opens the detail window or swaps the character in it. The back
 * button returns from SELECT to TOP, or from TOP to the home scene. Input is masked while each
 * transition runs and unmasked after it.
 */
using UnityEngine;
using System.Collections;

public class CharaIntroductionScene : BaseScene {

	// Level_004 top_logo
    [SerializeField]	
    private PopupPosAnimation m_TitleInOut;

	// Level_004 top_panel
    [SerializeField]	
    private PopupAlphaAnimation m_TopWinInOut;

	// Level_004 キャラボタン
    [SerializeField]	
    private CharaFooterButtonWinManager m_CharaButtonWinManager; 

	// Level_004 キャラ詳細
    [SerializeField]	
    private CharaInfoWinManager m_InfoWinManager;

	private enum eState {
		/// <summary>
		/// m_eState starts at TOP, becomes SELECT when the detail window first opens and returns to
		/// TOP only through the back button.
		/// </summary>
		TOP,
		SELECT,
	}

	// 現在の状態
	private eState m_eState;

	// Use this for initialization
	IEnumerator Start () {

		m_eState = eState.TOP;
		m_CharaButtonWinManager.Callback = FooterButtonClickCallback;

        StartOn();
		// The three in-animations start together and are then awaited one by one, so input opens
		// only after the slowest one finishes.
		StartCoroutine(m_TitleInOut.FadeStart(PopupPosAnimation.FadeInOut.IN,0.0f));
		StartCoroutine(m_TopWinInOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN,0.0f));
		StartCoroutine(m_CharaButtonWinManager.OpenWindow());

		while(!m_TitleInOut.IsEnd){
			yield return null;
		}

		while(!m_TopWinInOut.IsEnd){
			yield return null;
		}

		while(!m_CharaButtonWinManager.IsEnd){
			yield return null;
		}

		// ボタンを押せるようにする
        StartOff();	

        // FooterFlag lets FooterButtons enable its own buttons on its next Update.
        m_App.FooterFlag = true;

	}
	
	// Update is called once per frame
	void Update () {

		// 再生中かつ、トップに戻った場合はキャラ音声を止める
		if(SingletonMonoBehaviour<SoundManager>.Instance.IsPlayVoice() && m_eState == eState.TOP){

			// 停止
			SingletonMonoBehaviour<SoundManager>.Instance.StopVoice(0.0f);
		}

	}

	// ------------------
	// キャラボタン制御	
	private IEnumerator FooterButtonClickCallback( int iNum ){

		// ボタン押下不可
		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF ); 

		// キャラ詳細ページを開いてなかったら
		if(!m_InfoWinManager.bOpen){

			// トップは閉じておく
			yield return StartCoroutine(m_TopWinInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT,0.0f));

			// キャラ詳細を開く
			yield return StartCoroutine(m_InfoWinManager.OpenWindow(iNum, CharaInfoWinManager.eType.ALL));

			// Once the state is SELECT, later character clicks take the else branch and swap only
			// the CHARA part instead of reopening the whole window.
			m_eState = eState.SELECT;
		}
		else{

			// キャラ部分だけ切り替える
			yield return StartCoroutine(m_InfoWinManager.CloseWindow(CharaInfoWinManager.eType.CHARA));
			// The previous character part is closed fully before the part for iNum is opened.
			yield return StartCoroutine(m_InfoWinManager.OpenWindow(iNum, CharaInfoWinManager.eType.CHARA));
		}

		// ボタン押下可
		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON ); 
	}

	// ------------------
	// 戻るボタン制御
	private IEnumerator BackButtonWindowJump(){

		// ボタン押下不可
		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF ); 

		// The mask set OFF above stays off for the whole transition and is turned ON again after
		// the switch.
		switch(m_eState){

			// トップからホームへ戻る
			case eState.TOP:
				// Start in reverse: all three out-animations run at once, and the jump to
				// TOP_TO_HOME waits for each of them to end.
				StartCoroutine(m_TitleInOut.FadeStart(PopupPosAnimation.FadeInOut.OUT,0.0f));
				StartCoroutine(m_TopWinInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT,0.0f));
				StartCoroutine(m_CharaButtonWinManager.CloseWindow());

				while(!m_TitleInOut.IsEnd){
					yield return null;
				}

				while(!m_TopWinInOut.IsEnd){
					yield return null;
				}

				while(!m_CharaButtonWinManager.IsEnd){
					yield return null;
				}

				m_App.SendMessage("SceneJump", SceneID.TOP_TO_HOME);
				break;

			// キャラ詳細からトップへ戻る
			case eState.SELECT:
				yield return StartCoroutine(m_InfoWinManager.CloseWindow(CharaInfoWinManager.eType.ALL));
				yield return StartCoroutine(m_TopWinInOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN,0.0f));

				// Back in TOP, the next character click takes the full-open branch of
				// FooterButtonClickCallback again.
				m_eState = eState.TOP;
				m_CharaButtonWinManager.CharaButtonClickReset();
				break;
		}

		// ボタン押下可
		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON ); 
	}

	// 戻るボタン
	public void OnClickBackButton(){

		// The coroutine only runs up to its first yield here, so the voice below stops at once
		// rather than after the transition; in TOP, Update also stops any voice every frame.
		StartCoroutine(BackButtonWindowJump());

		// 再生中のキャラ音声を止める
		if(SingletonMonoBehaviour<SoundManager>.Instance.IsPlayVoice()){
			SingletonMonoBehaviour<SoundManager>.Instance.StopVoice(0.0f);
		}
	}
}
