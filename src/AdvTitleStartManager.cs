/*
 * Plays a chapter title card. FadeInOut starts Run, which fills the number and title labels, plays
 * the AdvTitleStart animation and waits until another object sets bIsPause to false. It then holds
 * for 1.5 seconds and plays AdvTitleEnd before hiding the view. ActionKill sets a finish flag that
 * cuts the hold and the end animation short, and progress is exposed through bIsRun, bIsEnd and
 * bIsSkip.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class AdvTitleStartManager : MonoBehaviour
{
	//------------------------------------------------------------------------
	//	変数
	//------------------------------------------------------------------------
	[SerializeField]
	private UILabel		m_uiNumber = null;			// 数字表示
	[SerializeField]
	private UILabel		m_uiTitle = null;			// タイトル表示
	[SerializeField]
	private Animation	m_Anime = null;
	[SerializeField]
	private GameObject	m_View = null;				// タイトル描画ノード
	// 演出中かどうか
	private bool		m_bIsRun = false;
	private bool		m_bIsEnd = false;
	private bool		m_bIsSkip = false;
	// ポーズ端
	private bool		m_bIsPause = false;
	// 演出終了の確認
	private bool		m_bIsFinish = false;

	//------------------------------------------------------------------------
	//	プロパティ
	//------------------------------------------------------------------------	
	public bool bIsPlaying
	{
		get
		{
			return m_Anime.isPlaying;
		}
	}	
	public bool bIsRun
	{
		get
		{
			return m_bIsRun;
		}
	}	
	public bool bIsEnd
	{
		get
		{
			return m_bIsEnd;
		}
	}	
	public bool bIsSkip
	{
		get
		{
			return m_bIsSkip;
		}
	}	
	public bool bIsPause
	{
		get
		{
			return m_bIsPause;
		}
		set
		{
			m_bIsPause = value;
		}
	}	
	
	//------------------------------------------------------------------------
	//	関数
	//------------------------------------------------------------------------
	void Start () 
	{
		// 非表示にする
		if (m_View != null)
		{
			m_View.SetActive(false);
		}
	}

	void Update () 
	{

	}

	//------------------------------------------------------------------------
	/// <summary>
	/// タイトル演出 実行関数
	/// </summary>
	IEnumerator Run(int iNum, string strName, double fWaitTime)
	{
		Debug.LogWarning("------章開始演出開始");
		m_bIsRun = true;
		m_bIsEnd = false;
		m_bIsSkip = false;

		if (m_View != null)
		{
			m_View.SetActive(true);
		}

		// 数字部分の設定(タイトル部分と2行になる事が確定してるので、数字部分は「第x章」文字列以外は却下)
		string strNum = iNum==0 ? string.Empty : string.Format("第{0}章", iNum);
		// 区切り子で分けられるか試す
		string[] titleText = strName.Split('@');
		// A name such as "Prologue@Opening" overrides the number: the number label shows
		// "Prologue" and the title shows "Opening", and any parts after a second @ are dropped.
		// Without @, iNum 3 gives 第3章 and iNum 0 gives an empty number.
		if(titleText.Length > 1){
			// 数字がある
			strNum = titleText[0];
			strName = titleText[1];	// タイトル名
		}

		m_uiNumber.text = strNum;
		m_uiTitle.text = strName;
		UISprite tBase = m_View.transform.FindChild("Base").gameObject.GetComponent<UISprite>();
		// 開始演出
		m_Anime.Play("AdvTitleStart");
		while(m_Anime.isPlaying){
			// The base sprite is invalidated every frame while the animation runs, so it is
			// redrawn with the values the animation changes.
			tBase.Invalidate(true);
			yield return null;
		}
		// 演出終了まで待つ
		m_bIsPause = true;
		// Run sets the pause flag itself and then waits for bIsPause to be set false from outside;
		// nothing in this class clears it.
		while(m_bIsPause){
			yield return null;
		}
		m_bIsSkip = true;
		// The finish flag is cleared only here, so an ActionKill call made before the pause ends
		// has no effect on the hold.
		m_bIsFinish = false;

		// 1.5秒足止めしたのち、終了演出へ
		float fTime = 0;
		float fWait = 1.5f;
		while( fTime < fWait ){
			fTime += Time.deltaTime;
			if( m_bIsFinish ){
				break;
			}
			yield return null;
		}
		if( !m_bIsFinish ){
			// 終了演出
			m_Anime.Play("AdvTitleEnd");
			while(m_Anime.isPlaying){
			
				tBase.Invalidate(true);
				if( m_bIsFinish ){
					m_Anime.Stop();
					break;
				}
				yield return null;
			}
		}

		// 終了したら非表示にする
		if (m_View != null)
		{
			m_View.SetActive(false);
		}

		m_bIsEnd = true;
		m_bIsRun = false;
	}

	//------------------------------------------------------------------------
	/// <summary>
	/// タイトル演出 実行関数
	/// </summary>
	public void FadeInOut(int iNum, string strTitle, double fWaitTime)
	{
		StartCoroutine(Run(iNum, strTitle, fWaitTime));
	}

	//--------------------------------------------------------------
	//	演出終了処理
	//--------------------------------------------------------------
	public void ActionKill(){
	
		Debug.LogWarning("------章開始演出スキップ");
		m_bIsFinish = true;
	}
}
