/*
 * Plays one voice drama. After the table data has loaded, it looks up the drama by id, loads its
 * voice clip, character picture and background, and fills the scrolling title items. It then fades
 * the window in and starts playback at once. The play and stop buttons, the timeline press handler
 * and Update share a small state machine made of m_eVoiceState and m_iVoiceId. Update also slides
 * the title strip every frame. The next button fades everything out and passes the chosen scene id
 * to Applications through SceneJump.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TableData;

public class GameToVoiceDramaScene : BaseScene {
	
	///========================================================================
	/// define
	///------------------------------------------------------------------------
	enum eAssetType{
		VOICE_TYPE,
		TEXTURE_TYPE,
		MAX,
	}

	/// <summary>
	/// WindowInOut casts these values straight to the two popup FadeInOut enums. The cast keeps the
	/// underlying number, so IN and OUT must line up with the members of those enums.
	/// </summary>
	enum eInOut{
		IN,
		OUT,
	}

	/// <summary>
	/// ALL fades the window and the next button, and the box when needed. BOX fades only the box.
	/// </summary>
	enum eType{
		ALL,
		BOX,
	}

	enum eVoiceState{
		PLAY,
		STOP,
		PAUSE,
	}
		
	#region inspecter


	[SerializeField] private PopupAlphaAnimation m_WinInOut		= null;
	[SerializeField] private PopupPosAnimation m_BoxInOut		= null;
	[SerializeField] private PopupPosAnimation m_NextButtonInOut= null;
	[SerializeField] private UISlider m_uiSliderTimeLine		= null;
	[SerializeField] private UISlider m_uiSliderVol				= null;

	[SerializeField] private ButtonActionColl m_PlayButtonActColl = null;
	[SerializeField] private UIScrollView m_uiScrollView		= null;
	/// <summary>
	/// Each item needs children named DramaTitleLabel and DramaNameLabel and a BoxCollider. The
	/// first item's parent must carry the UIWrapContent.
	/// </summary>
	[SerializeField] private Transform[] m_ItemTrans			= null;
	[SerializeField] private HelpSubWinBaseManager m_BoxRotManager = null;
	#endregion

	private int m_iId;
	/// <summary>
	/// Holds the id returned by PlayVoiceSetVolume. Constants.INT_INIT means no voice has been
	/// started. Update, ObjectPress, OnClickStopButton and OnValueVoice touch the voice only when
	/// this is set.
	/// </summary>
	private int m_iVoiceId = Constants.INT_INIT;
	private eVoiceState m_eVoiceState = eVoiceState.STOP;
	private string m_strVoiceName;
	/// <summary>
	/// Set to true after an IN fade and to false after an OUT fade. It decides whether an ALL
	/// fade-out also moves the box, and which way BoxClickMove moves it.
	/// </summary>
	private bool m_bOpenWinFlag = false;
	/// <summary>
	/// True while the timeline slider is held. Update then leaves the slider alone and does not
	/// mistake the paused voice for a finished one.
	/// </summary>
	private bool m_bPressFlag	= false;
	/// <summary>
	/// Set by OnApplicationQuit so that OnDestroy does not run EndQuit a second time.
	/// </summary>
	private bool m_Quit			= false;

	#region Unity methods

	IEnumerator Start() {
		
		StartOn();

		while(!SingletonMonoBehaviour<TebleManager>.Instance.bLoading)yield return null;
		
		// With no drama id in the user data, m_iId keeps its default of 0 and that row is looked
		// up.
		if(SingletonMonoBehaviour<Applications>.Instance.AppUserData.iVoiceDramaId != Constants.INT_INIT){
			m_iId = SingletonMonoBehaviour<Applications>.Instance.AppUserData.iVoiceDramaId;
		}

		m_uiSliderVol.value = 0.5f;
		//ボタンを押されてない状態にする
		m_PlayButtonActColl.Set();

		VoiceDramaTableData dramaData = VoiceDramaTableDataManager.Instance.GetData(m_iId);
		m_strVoiceName = dramaData.strVoiceFileName;

		//音声
		yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadVoice(m_strVoiceName));

		//キャラ絵
		UITexture uiText = ((Transform)m_WinInOut.transform.FindChild("DramaChara")).GetComponent<UITexture>();
		// This one-element array receives the loaded texture. It is reused for the background, so
		// the second load overwrites tData[0].
		Texture2D[] tData = new Texture2D[1];
		yield return StartCoroutine(AssetBundleManager.Load<Texture2D>(dramaData.strCharaFileName, tData, false, false));
		uiText.mainTexture = (Texture)tData[0];
		// A picture that failed to load stays empty and keeps its size.
		if (uiText.mainTexture != null)
		{
			uiText.width = uiText.mainTexture.width;
			uiText.height = uiText.mainTexture.height;
		}

		//背景
		uiText = ((Transform)m_WinInOut.transform.FindChild("DramaBg")).GetComponent<UITexture>();
		// Unlike the character picture, the background keeps the size set in the scene.
		yield return StartCoroutine(AssetBundleManager.Load<Texture2D>(dramaData.strBgFileName, tData, false, false));
		uiText.mainTexture = (Texture)tData[0];

		//タイトル
		UIWrapContent wrapContent = null;
		//アイテムのサイズ
        var screenWidth = m_uiScrollView.GetComponent<UIPanel>().GetViewSize().x;
		// Both margins come from the visible width. For example, an 900-wide view gives itemMargin
		// 600 and titleMargin 300.
		float itemMargin = screenWidth / 1.5f;
		float titleMargin = screenWidth / 3;
		for(int i=0;i< m_ItemTrans.Length;i++){
			UILabel dramaTitleLabel = ((Transform)m_ItemTrans[i].FindChild("DramaTitleLabel")).GetComponent<UILabel>();
			dramaTitleLabel.text = dramaData.strTitle;
			UILabel dramaNameLabel = ((Transform)m_ItemTrans[i].FindChild("DramaNameLabel")).GetComponent<UILabel>();
			dramaNameLabel.text = dramaData.strCharaName;

			var contentWidth = 0f;

			Vector3 dramaNameLabelPos = dramaTitleLabel.transform.localPosition;
			// The name label is pushed right by titleMargin only when both texts are non-empty.
			if (!string.IsNullOrEmpty(dramaNameLabel.text) && !string.IsNullOrEmpty(dramaTitleLabel.text))
			{
				// キャラ名がある際は、キャラ絵が重ならないようにずらす。
				dramaNameLabelPos.x += titleMargin;
				contentWidth += titleMargin;
			}
			// The name's x starts from the title's x, then adds the margin and the title width.
			// For example, a title at 0 with width 200, plus margin 300, puts the name at 500.
			dramaNameLabelPos.x += dramaTitleLabel.width;
			dramaNameLabel.transform.localPosition = dramaNameLabelPos;

			// Example: 300 + name 150 + title 200 + 600 gives a content width of 1250.
			contentWidth += dramaNameLabel.width + dramaTitleLabel.width + itemMargin;


			// 当たり判定を文字長にあわせる
			var boxCollider = m_ItemTrans[i].GetComponent<BoxCollider>();
			var colliderSize = boxCollider.size;
			colliderSize.x = contentWidth;
			boxCollider.size = colliderSize;

			// 最初のオブジェクトからサイズを取得して各オブジェクトのサイズと並び順を決める
			if (wrapContent == null)
			{
				wrapContent = m_ItemTrans[i].parent.GetComponent<UIWrapContent>();
				wrapContent.itemSize = Mathf.RoundToInt(contentWidth);
			}

			Vector3 itemPosition = m_ItemTrans[i].transform.localPosition;
			// Items sit at itemSize * i, e.g. 0, 1250, 2500.
			itemPosition.x = wrapContent.itemSize * i;
			m_ItemTrans[i].transform.localPosition = itemPosition;
		}

		// The state is still STOP here, so this call starts the voice from the slider's position.
		yield return StartCoroutine(WindowInOut(eInOut.IN,eType.ALL));
		OnClickPlayButton();
		StartOff();
	}
	
	void Update() {
		//移動
		Vector3 tPos = m_uiScrollView.transform.localPosition;
		// The transform moves left at 300 units per second while the clip offset moves right by
		// the same amount. The clip area stays put on screen and the items slide left.
		tPos.x  -= 300f * Time.deltaTime;
        m_uiScrollView.transform.localPosition = tPos;

        Vector2 tPanelPos = m_uiScrollView.panel.clipOffset;
        tPanelPos.x += 300f * Time.deltaTime;
        m_uiScrollView.panel.clipOffset = tPanelPos;

		// Runs only while playing and not while the timeline is being dragged.
		if(!m_bPressFlag && m_iVoiceId != Constants.INT_INIT && m_eVoiceState == eVoiceState.PLAY){
			if(!SingletonMonoBehaviour<SoundManager>.Instance.IsPlayVoice()){
				// The voice ended on its own, so everything resets to STOP. The slider stays near
				// the end, and the next play restarts from 0 because of the 0.98 check.
				m_PlayButtonActColl.ChangeTexture(ButtonActionColl.eSelectType.NO);
				SingletonMonoBehaviour<SoundManager>.Instance.StopVoice();
				m_eVoiceState = eVoiceState.STOP;
				m_iVoiceId = Constants.INT_INIT;
			}else{
				AudioSource source = SingletonMonoBehaviour<SoundManager>.Instance.GetVoiceAudioSource();
				// The slider shows the fraction played. For example, 30 s into a 120 s clip gives
				// 0.25.
				m_uiSliderTimeLine.value = source.time / source.clip.length;
			}
		}

	}

	void OnDestroy(){

		if(!m_Quit){
			EndQuit();
		}
	}

	void OnApplicationQuit() {
		m_Quit = true;
		EndQuit();
	}

	void EndQuit(){
		//音を消す
		SingletonMonoBehaviour<SoundManager>.Instance.ClearAllVoice();
		//解放
		Resources.UnloadUnusedAssets();
	}
	#endregion

	#region original methods

	/// <summary>
	/// OnPress wrapper
	/// </summary>
	void ObjectPress(bool bPress){
		// Pressing pauses the voice. Releasing seeks to the slider's position and resumes, e.g.
		// 0.5 of a 120 s clip gives 60 s. Both happen only in the PLAY state.
		if(m_iVoiceId != Constants.INT_INIT && m_eVoiceState == eVoiceState.PLAY){
			if(bPress){
				SingletonMonoBehaviour<SoundManager>.Instance.PauseVoice(true);
			}else{
				AudioSource source = SingletonMonoBehaviour<SoundManager>.Instance.GetVoiceAudioSource();
				source.time = source.clip.length * m_uiSliderTimeLine.value;
				SingletonMonoBehaviour<SoundManager>.Instance.PauseVoice(false);
			}
		}
		// The flag is recorded whatever the voice state is.
		m_bPressFlag = bPress;
		Debug.Log("taget Press " + bPress.ToString() + " voiceId = " + m_iVoiceId.ToString() + "State = " + m_eVoiceState.ToString());
	}

	IEnumerator WindowInOut(eInOut inout , eType type){
		if(type == eType.BOX){
			yield return StartCoroutine(m_BoxInOut.FadeStart((PopupPosAnimation.FadeInOut)inout));
		}else{
			// The window and next-button fades run side by side. The box fade is awaited, then the
			// loops below wait for the other two to finish.
			StartCoroutine(m_WinInOut.FadeStart((PopupAlphaAnimation.FadeInOut)inout));
			StartCoroutine(m_NextButtonInOut.FadeStart((PopupPosAnimation.FadeInOut)inout));
			// The box always fades in, but fades out only if the window was open.
			if(inout == eInOut.IN || (inout == eInOut.OUT && m_bOpenWinFlag)){
				yield return StartCoroutine(m_BoxInOut.FadeStart((PopupPosAnimation.FadeInOut)inout));
			}
			while(!m_WinInOut.IsEnd)yield return null;
			while(!m_NextButtonInOut.IsEnd)yield return null;
		}
		// The flag is updated after the fade, for BOX fades as well.
		if(inout == eInOut.IN){
			m_bOpenWinFlag = true;
		}else{
			m_bOpenWinFlag = false;
		}
	}

	/// <summary>
	/// シーン移動
	/// </summary>
	/// <returns>The jump.</returns>
	IEnumerator SceneJump(){
		if(SingletonMonoBehaviour<SoundManager>.Instance.IsPlayVoice()){
			yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.StopVoiceWait(0.2f));
		}
		yield return StartCoroutine(WindowInOut(eInOut.OUT,eType.ALL));
		//音を消す
		SingletonMonoBehaviour<SoundManager>.Instance.ClearAllVoice();

		// ALBUM as the pending scene wins. It also resets NextSceneId to VOICE_PART_START_SELECT
		// and clears the cached drama id. Otherwise, a cached drama id leads to GAME_TO_ADV, and
		// without one the default TOP_TO_HOME is used.
		SceneID NextId = SceneID.TOP_TO_HOME;
		if(m_App.NextSceneId == SceneID.ALBUM){
			NextId = m_App.NextSceneId;
			Debug.Log("next Jump SceneId = " + NextId.ToString());
			m_App.NextSceneId = SceneID.VOICE_PART_START_SELECT;
			//キャッシュをクリア
			SingletonMonoBehaviour<Applications>.Instance.AppUserData.iVoiceDramaId = Constants.INT_INIT;
		}
		else if(SingletonMonoBehaviour<Applications>.Instance.AppUserData.iVoiceDramaId != Constants.INT_INIT){
			NextId = SceneID.GAME_TO_ADV;
		}

		SingletonMonoBehaviour<Applications>.Instance.SendMessage("SceneJump",NextId);

	}
		
	#endregion
		
	#region callback methods
	
	public void OnClickPlayButton(){
		Debug.LogWarning("----ボタンが押されたよ:" + m_eVoiceState);
		// Cycles the state: STOP goes to PLAY, PLAY goes to PAUSE, and PAUSE goes back to PLAY.
		switch (m_eVoiceState) {
			case eVoiceState.STOP:
				AudioClip clip = SingletonMonoBehaviour<SoundManager>.Instance.GetVoiceAudioClip(m_strVoiceName);
				float fStartTime = clip.length * m_uiSliderTimeLine.value;
				// A slider at 0.98 or more counts as finished. A 120 s clip at 0.99 would start at
				// 118.8 s, but it starts at 0 instead.
				if(m_uiSliderTimeLine.value >= 0.98f){
					fStartTime = 0f;
				}
				m_iVoiceId = SingletonMonoBehaviour<SoundManager>.Instance.PlayVoiceSetVolume(m_strVoiceName,m_uiSliderVol.value,fStartTime);
				m_PlayButtonActColl.ChangeTexture(ButtonActionColl.eSelectType.YES);
				m_eVoiceState = eVoiceState.PLAY;
			break;
			case eVoiceState.PLAY:
				m_PlayButtonActColl.ChangeTexture(ButtonActionColl.eSelectType.NO);
				SingletonMonoBehaviour<SoundManager>.Instance.PauseVoice(true);
				m_eVoiceState = eVoiceState.PAUSE;
			break;
			case eVoiceState.PAUSE:
				m_PlayButtonActColl.ChangeTexture(ButtonActionColl.eSelectType.YES);
				AudioSource source = SingletonMonoBehaviour<SoundManager>.Instance.GetVoiceAudioSource();
				// Resuming seeks to the slider's position and reapplies the slider's volume.
				source.time = source.clip.length * m_uiSliderTimeLine.value;
				SingletonMonoBehaviour<SoundManager>.Instance.PauseVoice(false);
				SingletonMonoBehaviour<SoundManager>.Instance.SetVolumeVoice(m_uiSliderVol.value);
				m_eVoiceState = eVoiceState.PLAY;
			break;
		}
	}

	public void OnClickStopButton(){
		if(m_iVoiceId != Constants.INT_INIT){
			SingletonMonoBehaviour<SoundManager>.Instance.StopVoice();
		}
		m_iVoiceId = Constants.INT_INIT;
		m_eVoiceState = eVoiceState.STOP;
		m_PlayButtonActColl.ChangeTexture(ButtonActionColl.eSelectType.NO);
		// Resetting the slider makes the next play start from the beginning.
		m_uiSliderTimeLine.value = 0.0f;
	}

	public void OnClickNextButton(){
		StartCoroutine( SceneJump() );
	}

	/// <summary>
	/// Toggles the box manager's window and waits for that to finish. It then fades the box in or
	/// out, opposite to the current open flag, without waiting for that fade.
	/// </summary>
	IEnumerator BoxClickMove(){
		if(m_BoxRotManager.bOpen){
			yield return StartCoroutine( m_BoxRotManager.CloseWindow() );
		}else{
			yield return StartCoroutine( m_BoxRotManager.OpenWindow() );
		}
		if(m_bOpenWinFlag){
			StartCoroutine( WindowInOut(eInOut.OUT , eType.BOX) );
		}else{
			StartCoroutine( WindowInOut(eInOut.IN , eType.BOX) );
		}
	}

	public void OnClickBoxButton(){
		StartCoroutine( BoxClickMove() );
	}

	public void OnValueVoice(){
		//音量調整
		if(m_iVoiceId != Constants.INT_INIT){
			SingletonMonoBehaviour<SoundManager>.Instance.SetVolumeVoice(m_uiSliderVol.value);
		}
	}
	#endregion

}
