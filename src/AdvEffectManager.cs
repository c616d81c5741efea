/*
 * Plays full-screen colour effects on one object through its PopupAlphaAnimation. Action starts
 * the Run coroutine and returns at once, and callers poll bIsRun, bIsEnd and bIsSkip. ActionKill
 * stops a running animation and applies its IN or OUT state directly. Start caches the components
 * and hides the object, so it must run before any Action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class AdvEffectManager : SingletonMonoBehaviour<AdvEffectManager> 
{
	[SerializeField]
	private GameObject m_EffectObj = null;



	/// <summary>
	/// Holds the components that Start caches from m_EffectObj.
	/// </summary>
	private class EffectInfo
	{
		public PopupAlphaAnimation FadeInOut;
		public UISprite uiSpriteEffect;
    }

    private bool m_bIsRun = false;
	public bool bIsRun { get { return m_bIsRun; } }

	private bool m_bIsEnd = false;
	public bool bIsEnd { get { return m_bIsEnd; } }
	
    private bool m_bIsSkip = false;
    public bool bIsSkip { get { return m_bIsSkip; } }

    private EffectInfo m_EffectInfo = new EffectInfo();

    //==============================================================
    // Use this for initialization
    void Start ()
	{
		m_EffectInfo.FadeInOut = m_EffectObj.GetComponent<PopupAlphaAnimation>();
		m_EffectInfo.uiSpriteEffect = m_EffectObj.GetComponent<UISprite>();
		m_EffectObj.SetActive(false);
	}

	//==============================================================
    // Update is called once per frame
    void Update ()
	{

	}

	//==============================================================
	private IEnumerator Run(AdvCommand.CommandBase.eAction type, Color col, float fTime)
	{
		m_bIsRun = true;
		m_bIsEnd = false;
		m_bIsSkip = false;

		// Color.clear means the sprite keeps its current colour.
		if (col != Color.clear)
		{
			m_EffectInfo.uiSpriteEffect.color = col;
		}
		
		//==============================================================
		// フェードイン
		if (type == AdvCommand.CommandBase.eAction.FADE_IN)
		{
			// bIsSkip is set only for the three handled types; any other type ends at once with it
			// still false.
			m_bIsSkip = true;
			yield return StartCoroutine(m_EffectInfo.FadeInOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN, fTime));
			m_EffectObj.SetActive(false);
		} 
		//==============================================================
		// フェードアウト
		else if (type == AdvCommand.CommandBase.eAction.FADE_OUT)
		{
			// The object is activated before OUT and stays active afterwards. A later FADE_IN
			// therefore starts with it visible and deactivates it at the end.
			m_bIsSkip = true;
			m_EffectObj.SetActive(true);
			yield return StartCoroutine(m_EffectInfo.FadeInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT, fTime));
		} 
		//==============================================================
		// フラッシュ
		else if (type == AdvCommand.CommandBase.eAction.FADE_FLASH)
		{
			// A flash plays OUT and then IN, each taking fTime, so fTime 0.5 gives about 1 s in
			// all.
			m_bIsSkip = true;
			m_EffectObj.SetActive(true);
			yield return StartCoroutine(m_EffectInfo.FadeInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT, fTime));
			yield return StartCoroutine(m_EffectInfo.FadeInOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN, fTime));
			m_EffectObj.SetActive(false);
		}

		m_bIsEnd = true;
		m_bIsRun = false;
	}
	//==============================================================
	public void Action(AdvCommand.CommandBase.eAction type, Color col, float fTime)
	{
		StartCoroutine(Run(type, col, fTime));
	}
	//==============================================================
	public void ActionKill(AdvCommand.CommandBase.eAction type, float fTime)
	{
		// FADE_IN and FADE_FLASH both stop the IN animation, apply its state and deactivate the
		// object. FADE_OUT applies the OUT state and leaves the object as it is.
		if (type == AdvCommand.CommandBase.eAction.FADE_IN)
		{
			m_EffectInfo.FadeInOut.Kill(PopupAlphaAnimation.FadeInOut.IN);
			m_EffectInfo.FadeInOut.ShowHide(PopupAlphaAnimation.FadeInOut.IN);
   
			m_EffectObj.SetActive(false);
		}
		else if (type == AdvCommand.CommandBase.eAction.FADE_OUT)
		{
			m_EffectInfo.FadeInOut.Kill(PopupAlphaAnimation.FadeInOut.OUT);
			m_EffectInfo.FadeInOut.ShowHide(PopupAlphaAnimation.FadeInOut.OUT);
		}
		else if (type == AdvCommand.CommandBase.eAction.FADE_FLASH)
		{
			m_EffectInfo.FadeInOut.Kill(PopupAlphaAnimation.FadeInOut.IN);
			m_EffectInfo.FadeInOut.ShowHide(PopupAlphaAnimation.FadeInOut.IN);

			m_EffectObj.SetActive(false);
		}
	}
}
