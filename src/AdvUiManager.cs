/*
 * Controls the adventure screen's interface objects: the text box, the menu, close, open and
 * next-page buttons, the auto-save and skip banners and the screen tap object, all held in one
 * array indexed by eObjectType. Taps and button presses arrive here. Fast-forward is represented
 * by Time.timeScale above 1, and a screen tap or opening the menu drops it back to 1. Action
 * toggles or slides the text box and reports completion in bIsEnd. The class also swaps the
 * speaker's voice icons and name box sprite from the character table and greys out the menu button
 * on request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AdvUiManager : SingletonMonoBehaviour<AdvUiManager> 
{
	//------------------------------------------------------------------------
	//	エディタ公開項目
	//------------------------------------------------------------------------
	// 表示・非表示オンジェクト配列、数値は"eObjectType"で参照
	[SerializeField]
	private GameObject[] m_UiObject = new GameObject[(int)eObjectType.MAX];
	// インアウトアニメ
	[SerializeField]
	private PopupPosAnimation	m_TextBoxInOut = null;
	[SerializeField]
	private PopupPosAnimation	m_MenuButtonInOut = null;
	// メニューウインドウマネージャー
	[SerializeField]
	private AdvMenuWinManager	m_MenuWinManager = null;
	// アドベスター演出コントローラー
	[SerializeField]
	private GameObject			m_objCtrl = null;
	// キャプチャマネージャー
	[SerializeField]
	private AdvSaveCaptureManager	m_CaptureManager = null;
	// 音声アイコンのスプライト
	[SerializeField]
	private UISprite[]				m_uiSpriteVoice = null;
	// 会話枠のスプライト
	[SerializeField]
	private UISprite				m_uiSpriteNameBox = null;

	//------------------------------------------------------------------------
	//	プライベート変数
	//------------------------------------------------------------------------
	// デフォルト会話枠の背景のスプライト名
	private string				m_strNameBoxdefultName = "";
	// 演出終了かどうか
	private bool				m_bIsEnd = false;
	// オートモード状態保管フラグ
	private bool				m_IsSkip = false;

	//-------------------------------------------------------------------------------
	/// アドベンチャーUI列挙
	//-------------------------------------------------------------------------------
	public enum eObjectType
	{
		//	banner
		AUTO_SAVE = 0,				// 自動セーブ中
		SKIP,						// スキップ中
		MENU_BUTTON,				// メニューオープン中
		TEXT_BOX,					// 文章格上
		NEXT_PAGE,					// 次ページボタン
		CLOSE_BUTTON,				// CLOSEボタン
		OPEN_BUTTON,				// OPENボタン
		SCREEN_BUTTON,				// 画面タップ
		
		/// <summary>
		/// MAX is the number of entries and sizes m_UiObject, so it must stay last.
		/// </summary>
		MAX
	}

	//------------------------------------------------------------------------
	//	エディタ公開項目プロパティ
	//------------------------------------------------------------------------
	public PopupPosAnimation TextBoxPosInOut
	{
		get
		{
			return m_TextBoxInOut;
		}
	}	
	public PopupPosAnimation MenuButtonPosInOut
	{
		get
		{
			return m_MenuButtonInOut;
		}
	}	
	public AdvSaveCaptureManager  CaptureManager
	{
		get
		{
			return m_CaptureManager;
		}
	}	
	public bool bIsEnd
	{
		get
		{
			return m_bIsEnd;
		}
	}	

	//------------------------------------------------------------------------
	//	ユニット生成
	//------------------------------------------------------------------------
	void Awake ()
	{
		// 会話枠の背景のスプライト名を保管する
		m_strNameBoxdefultName = m_uiSpriteNameBox.spriteName;

		// 起動時にはレしか必要ない
		SetShowHide(eObjectType.OPEN_BUTTON, false);
		// Only SCREEN_BUTTON is left as the scene has it, and the other seven objects start
		// hidden. The default name box sprite is saved just before so SetNameBoxAndVoiceIcon can
		// restore it.
		SetShowHide(eObjectType.AUTO_SAVE, false);
		SetShowHide(eObjectType.SKIP, false);
		SetShowHide(eObjectType.TEXT_BOX, false);
		SetShowHide(eObjectType.NEXT_PAGE, false);
		SetShowHide(eObjectType.CLOSE_BUTTON, false);
		SetShowHide(eObjectType.MENU_BUTTON, false);
	}
	//------------------------------------------------------------------------
	//	表示制御
	//------------------------------------------------------------------------
	public void SetShowHide( eObjectType type, bool bShow )
	{
		// Every slot of m_UiObject used here must be assigned in the inspector.
		m_UiObject[(int)type].SetActive(bShow);
	}	
	//------------------------------------------------------------------------
	//	すべての表示制御
	//------------------------------------------------------------------------
	public void SetShowHideAll( bool bShow )
	{
		// The loop covers every type, SCREEN_BUTTON included.
		for(int i =0;i < (int)eObjectType.MAX; ++i){
			m_UiObject[i].SetActive(bShow);
		}
	}
	//------------------------------------------------------------------------
	//	インアウトアニメ制御
	//------------------------------------------------------------------------
	public void TextBoxInOut( PopupPosAnimation.FadeInOut move, float fTime = 0f)
	{
		// Both slide animations run as coroutines on this object, so they stop if this object is
		// deactivated; the menu button always slides with time 0.
		StartCoroutine(m_TextBoxInOut.FadeStart(move, fTime));
	}	
	public void MenuInOut( PopupPosAnimation.FadeInOut move )
	{
		StartCoroutine(m_MenuButtonInOut.FadeStart(move, 0));
	}	

	//------------------------------------------------------------------------
	//	5番目、アドベンチャーコントロール
	//------------------------------------------------------------------------
	// 画面クリックされたら送る
	public void OnClickScreenButton()
	{
		// A tap during fast-forward only ends it and hides the skip banner; a tap at normal speed
		// is forwarded to the controller object's ScreenClick by SendMessage.
		if( Time.timeScale > 1 ){
			
			Time.timeScale = 1;
			// スキップ説明文章抹消
			SetShowHide(eObjectType.SKIP, false);

		}else{
			m_objCtrl.SendMessage("ScreenClick");
		}
	}
	//--------------------------------------------------------------
	//　スキップフラグゲット
	//--------------------------------------------------------------
	public bool isSkip{
	
		get{
			return m_IsSkip;
		}		
	}
	//--------------------------------------------------------------
	//	メニュー描画
	//---------------------------------------------------------------
	private IEnumerator MenuOpen()
	{
		// m_IsSkip records whether fast-forward was on when the menu opened, and isSkip exposes
		// it; fast-forward is stopped before the capture.
		if( Time.timeScale > 1){
		
			Time.timeScale = 1;
			// スキップ説明文章抹消
			SetShowHide(eObjectType.SKIP, false);
			m_IsSkip = true;
		}else{
			m_IsSkip = false;
		}
		// The screen capture completes before any menu button is set or the window opens.
		yield return StartCoroutine(m_CaptureManager.SaveCapture());

		// 分岐選択肢が終わるまでスキップ機能を使えなくする
		if( AdvController.Instance.GetBranchFlag() ){
		
			m_MenuWinManager.SetShowHide(AdvMenuWinManager.eButtonType.SKIP, false);
		}else{
			m_MenuWinManager.SetShowHide(AdvMenuWinManager.eButtonType.SKIP, true);
		}
		// 仲良し度
		if(Applications.Instance.AppUserData.iCharId == -1 || Applications.Instance.AppUserData.bPrologueFlag == true){
			// キャラクターID番号がマイナスだったら非表示
			m_MenuWinManager.SetShowHide(AdvMenuWinManager.eButtonType.FRIENDLY, false);
		}else{
			m_MenuWinManager.SetShowHide(AdvMenuWinManager.eButtonType.FRIENDLY, true);
		}

		// 隠し要素（シリアルコード入力済みだったら非表示）
		if(Applications.Instance.AppUserData.bSerialCodeFlag || !Applications.Instance.saveInGame || Applications.Instance.NextSceneId == SceneID.ALBUM){
		
			m_MenuWinManager.SetShowHide(AdvMenuWinManager.eButtonType.SAVE, false);
		}else{
			m_MenuWinManager.SetShowHide(AdvMenuWinManager.eButtonType.SAVE, true);
		}

		
		// SKIP, FRIENDLY and SAVE are each set explicitly on every opening, so no state from an
		// earlier opening carries over; the window opens without this coroutine waiting for it.
		StartCoroutine(m_MenuWinManager.OpenWindow());	
	}
	// メニューボタンが押されたら
	public void	OnClickMenuButton()
	{
		StartCoroutine(MenuOpen());
	}
	// CLOSEだったら全部消えてREOPENのみ
	public void OnClickCloseButton()
	{
			// スキップ状態を解除
		if( Time.timeScale > 1 ){
			Time.timeScale = 1f;
		}

		// The screen tap object is hidden too, leaving OPEN as the only visible object in the
		// array.
		SetShowHideAll(false);
		SetShowHide(eObjectType.OPEN_BUTTON, true);
	}
	// メニューから戻るボタンが押された時
	public void DestroyCaptureTexture(){
	
		m_CaptureManager.DestroyTexture();
	}

	//--------------------
	// OPEN
	//--------------------
	public void OnClickOpenButton()
	{
			// Everything comes back, SCREEN_BUTTON included, except the two banners and OPEN
			// itself.
			SetShowHideAll(true);
			SetShowHide(eObjectType.OPEN_BUTTON, false);
			// セーブ中　と　スキップ中はオフ
			SetShowHide(eObjectType.AUTO_SAVE, false);
			SetShowHide(eObjectType.SKIP, false);
	}
	//------------------------------------------------------------------------
	//	アドベンチャー 実行関数
	//------------------------------------------------------------------------
	private IEnumerator ActionRun(AdvCommand.CommandBase.eAction eAct, float fNum = 0f)
	{
		// bIsEnd is false while an action runs; SHOW and HIDE complete without yielding, while the
		// fades keep it false until the slide coroutine finishes.
		m_bIsEnd = false;
		if( eAct == AdvCommand.CommandBase.eAction.SHOW ){

			// SHOW and HIDE switch the same four objects and leave the banners, OPEN and the
			// screen tap as they are.
			SetShowHide(eObjectType.TEXT_BOX, true);
			SetShowHide(eObjectType.CLOSE_BUTTON, true);
			SetShowHide(eObjectType.MENU_BUTTON, true);
			SetShowHide(eObjectType.NEXT_PAGE, true);
		}else
		if(eAct == AdvCommand.CommandBase.eAction.HIDE){
			SetShowHide(eObjectType.TEXT_BOX, false);
			SetShowHide(eObjectType.CLOSE_BUTTON, false);
			SetShowHide(eObjectType.MENU_BUTTON, false);
			SetShowHide(eObjectType.NEXT_PAGE, false);
		}else
		if(eAct == AdvCommand.CommandBase.eAction.FADE_IN){
			// 停止状態であずれがある場合は修正
			yield return StartCoroutine(m_TextBoxInOut.FadeStart(PopupPosAnimation.FadeInOut.IN, fNum));
		}else
		if(eAct == AdvCommand.CommandBase.eAction.FADE_OUT){
			// 位置ズレ修正	
			yield return StartCoroutine(m_TextBoxInOut.FadeStart(PopupPosAnimation.FadeInOut.OUT, fNum));
		}
		m_bIsEnd = true;
	}
	// アドベンチャー 実行関数
	public void Action(AdvCommand.CommandBase.eAction eAct, float fNum = 0f)
	{
		StartCoroutine(ActionRun(eAct, fNum));
	}
	//--------------------------------------------------------------
	//　話し声変化処理
	//	戻り値はtrueが指定キャラ、falseがデフォ状態
	//--------------------------------------------------------------
	public bool SetNameBoxAndVoiceIcon( string strName ){
	
		bool bIsChara=false;
		// キャラクター名前から画像を取得する
		TableData.CharaInfoTableData voiceIconText = TableData.CharaInfoTableDataManager.Instance.GetData(strName);
		// A name found in the character table gets character-specific icons and name box; any
		// other name restores the default name box and hides the icons.
		if (voiceIconText != null){
		
			// アニメーション再生
			Transform tAnimation = transform.FindChild("VoiceIcon/Icon");
			Animator tAnimator = tAnimation.gameObject.GetComponent<Animator>();
			int ani_hash = Animator.StringToHash("Base Layer.VoiceIcon Loop");
			// Playing the state by hash from normalized time 0 restarts the icon loop on each
			// call.
			tAnimator.Play(ani_hash, -1, 0f);
			// キャラ別スプライト更新
			for (int i = 0; i < m_uiSpriteVoice.Length; i++){
				// 表示していなければ表示
				if(m_uiSpriteVoice[i].gameObject.activeInHierarchy == false){
					m_uiSpriteVoice[i].gameObject.SetActive(true);
				}
				
				// strVoiceIcon must hold at least as many names as m_uiSpriteVoice has sprites;
				// icon i takes name i.
				m_uiSpriteVoice[i].spriteName = voiceIconText.strVoiceIcon[i];
			}
			
			// 会話枠の背景のスプライト名変更			
			m_uiSpriteNameBox.spriteName = voiceIconText.strNameBox;
			bIsChara = true;
			
		}else{
			// アニメーション停止
			Transform tAnimation = transform.FindChild("VoiceIcon/Icon");
			Animator tAnimator = tAnimation.gameObject.GetComponent<Animator>();
			tAnimator.StopPlayback();
				
			// 会話枠の背景のスプライト名変更
			m_uiSpriteNameBox.spriteName = m_strNameBoxdefultName;

			// 表示していなければ停止中は描画しない
			for (int i = 0; i < m_uiSpriteVoice.Length; i++){
				// 非表示にする
				m_uiSpriteVoice[i].gameObject.SetActive(false);
			}
			bIsChara = false;
		}
		
		return bIsChara;
	}
	//--------------------------------------------------------------
	//　話し声のマーク含めて更新する
	//--------------------------------------------------------------
	public void UpdateVoiceMark(){
	
		// Invalidate(true) marks each voice sprite and its children for update, so they are
		// redrawn.
		for (int i = 0; i < m_uiSpriteVoice.Length; i++){
			//　更新させる
			m_uiSpriteVoice[i].Invalidate(true);	
		}
	}
	//--------------------------------------------------------------
	//　話し声のマーク非表示切り替え
	//--------------------------------------------------------------
	public void HideVoiceMark(){
		// 表示していなければ停止中は描画しない
		for (int i = 0; i < m_uiSpriteVoice.Length; i++){
			// 非表示にする
			m_uiSpriteVoice[i].gameObject.SetActive(false);
		}
	}
	//------------------------------------------------------------------------
	/// <summary>
	/// メニューボタンの使用制御
	/// </summary>
	public void SetMenuButtonState(bool tState){
	
		// Looks up a child named MenuButton under the menu slide object; if there is none, the
		// call does nothing.
		Transform tMenuButton = MenuButtonPosInOut.transform.FindChild("MenuButton");
	
		if (tMenuButton != null)
		{
			// コライダー、会話スキップ中警告マーク取得
			BoxCollider		tMenuCollider	= tMenuButton.gameObject.GetComponent<BoxCollider>();
			UIButton		tBtn			= tMenuButton.gameObject.GetComponent<UIButton>();
			UISprite		tSprite			= tBtn.tweenTarget.GetComponent<UISprite>();
			
			// Disabling the BoxCollider is what blocks taps, and the grey default, disabled and
			// sprite colours show that state; true restores white for all three and re-enables the
			// collider.
			if(tState == false){
				tMenuCollider.enabled = false;
				tBtn.defaultColor = 		Color.gray;
				tBtn.disabledColor = 		Color.gray;
				tSprite.color = Color.gray;
			}else{
				tMenuCollider.enabled = true;
				tBtn.defaultColor = Color.white;
				tBtn.disabledColor = Color.white;
				tSprite.color = Color.white;
			}
		}
	}
}
