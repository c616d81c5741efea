/*
 * Plays a full-screen black or white alpha fade on a child sprite and reports when it ends. Awake
 * caches the sprite named FadeSprite and its two TweenAlpha components and hooks both to one
 * finish callback. FadeStart sets the camera depth and colour, restarts the tween chosen by
 * FadeType and yields until it stops. FadeWait lets other coroutines wait on the shared isEnd
 * flag.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using UnityEngine;

public class FadeManager : MonoBehaviour {

	public	enum	FadeCol{
		BLACK = 0,
		WHITE = 1,
	}

	public enum	FadeInOut{
		NONE = -1,
		IN = 0,
		OUT = 1,
	}

	public enum eCameraDepth {
		UI_FADE = 1,
		UI_TOP_FADE = 3
	}

	[SerializeField] Camera	m_Camera;

	/// <summary>
	/// Index 0 serves IN and index 1 serves OUT, matching the FadeInOut values that FadeStart uses
	/// as indexes.
	/// </summary>
	private TweenAlpha[]	tweenAlphaFade;
	private	UISprite		uiSpriteFade;

	public	bool			isEnd;

	#region UNITY_CALLBACKS
	void	Awake(){
		uiSpriteFade	= base.gameObject.transform.FindChild("FadeSprite").GetComponent<UISprite>();
		tweenAlphaFade	= base.gameObject.transform.FindChild("FadeSprite").GetComponents<TweenAlpha>();
		EventDelegate.Set(tweenAlphaFade[0].onFinished, new EventDelegate.Callback ( onFinishTweenFade ) );
		EventDelegate.Set(tweenAlphaFade[1].onFinished, new EventDelegate.Callback ( onFinishTweenFade ) );
	}
	void	Start(){
	}
	void	Update() {
	}
	#endregion

	/// <summary>
	/// フェードの開始
	/// </summary>
	/// <returns>IEnumerator</returns>
	/// <param name="FadeType">フェードタイプ IN/OUT</param>
	/// <param name="eDepth">カメラの深度</param>
	/// <param name="ColType">カラーのタイプ 白 or 黒</param>
	/// <param name="fTime">フェードの時間 デフォルト0.25f</param>
	public IEnumerator FadeStart(FadeInOut FadeType, 
	                             [Optional] [DefaultParameterValue(eCameraDepth.UI_FADE)] eCameraDepth eDepth,
	                             FadeCol ColType = FadeCol.BLACK, float fTime = 0.25f) {
		isEnd		= false;
		// The eCameraDepth value becomes the camera depth directly: UI_FADE gives 1 and
		// UI_TOP_FADE gives 3.
		m_Camera.depth = (int)eDepth;
		if (ColType == FadeCol.BLACK) {
			uiSpriteFade.color = Color.black;
		} else {
			uiSpriteFade.color = Color.white;
		}
		tweenAlphaFade [(int)FadeType].ResetToBeginning ();
		tweenAlphaFade [(int)FadeType].duration	= fTime;
		tweenAlphaFade[(int)FadeType].Play(true);

		// A finished tween disables itself, which ends this loop; onFinishTweenFade also sets
		// isEnd when the tween reports it has finished.
		while(tweenAlphaFade [(int)FadeType].enabled){
			yield return null;
		}

		isEnd		= true;
	}
	public IEnumerator FadeWait() {
		while(isEnd == false){
			yield return null;
		}
	}
	private void onFinishTweenFade() {
		isEnd		= true;
	}
}
