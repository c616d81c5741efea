/*
 * Plays the start-up logos and then moves on to the scene that was queued before this one. Start
 * copies the queued scene from m_App.NextSceneId, using TITLE when none is queued, and clears the
 * queue. It then runs LogoShow. LogoShow fades the first logo in and out, swaps the sprite to
 * m_strIbLogo and fades that in and out, then asks Applications to jump to the queued scene.
 * m_eState records the current step, and OnClickScreenButton reads it so a tap during the second
 * logo can skip ahead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// データ引き継ぎ
/// </summary>
public class DataTakeOverScene : BaseScene
{
	[SerializeField] private PopupAlphaAnimation m_FadeInOut;//ロゴのフェードイン・アウト

	[SerializeField] private UISprite m_uiSpriteLogo;		//ロゴ

	[SerializeField] private string m_strIbLogo;			//IBロゴ

	private enum eState
	{
		LOGO_NONE,				//ロゴ無し
		LOGO_IN,
		LOGO_OUT,
		LOGO_IB,				//IBロゴ
		LOGO_IB_IN,
		LOGO_IB_OUT,
		LOGO_END,
	}
	private eState	m_eState;
	private SceneID	m_NextId;

	/// <summary>
	/// 初期化
	/// </summary>
	private IEnumerator Start()
	{
		// ロゴ表示後に遷移するシーンを受け取る
		m_NextId = m_App.NextSceneId;

		// 遷移先が無ければタイトルへ
		if (m_NextId == SceneID.NONE)
		{
			m_NextId = SceneID.TITLE;
		}
		// Clearing the queue after copying it means the destination is used once and does not leak
		// into a later transition.
		m_App.NextSceneId = SceneID.NONE;

		StartOn();

		// ロゴ表示
		yield return StartCoroutine(LogoShow());

		StartOff();
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
	}

	/// <summary>
	/// スクリーンボタンクリック
	/// </summary>
	public void OnClickScreenButton()
	{
		// Taps during the first logo leave the state as LOGO_IN or LOGO_OUT, which the switch
		// ignores, so only the second logo can be skipped.
		if (m_eState != eState.LOGO_END)
		{
			switch (m_eState)
			{
				case eState.LOGO_IB_IN:
					m_FadeInOut.Kill(PopupAlphaAnimation.FadeInOut.IN);
					m_FadeInOut.ShowHide(PopupAlphaAnimation.FadeInOut.OUT);
					m_eState = eState.LOGO_END;
					break;
				case eState.LOGO_IB_OUT:
					m_FadeInOut.Kill(PopupAlphaAnimation.FadeInOut.OUT);
					m_FadeInOut.ShowHide(PopupAlphaAnimation.FadeInOut.OUT);
					m_eState = eState.LOGO_END;
					break;
			}
		}
	}

	/// <summary>
	/// ロゴ表示
	/// </summary>
	private IEnumerator LogoShow()
	{
		// ロゴのフェードインして消す
		//フェードイン処理
		StartCoroutine(m_FadeInOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN, 0));
		m_eState = eState.LOGO_IN;
		while (!m_FadeInOut.IsEnd)
		{
			yield return null;
		}

		if (m_eState == eState.LOGO_IN)
		{
			Debug.Log("logo out");
			//フェードアウト処理
			StartCoroutine(m_FadeInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT, 0));
			m_eState = eState.LOGO_OUT;
			while (!m_FadeInOut.IsEnd)
			{
				yield return null;
			}
			m_eState = eState.LOGO_IB;
		}

		if (m_eState == eState.LOGO_IB)
		{
			Debug.Log("ib logo in");

			// IBロゴの設定
			m_uiSpriteLogo.spriteName = m_strIbLogo;

			// IBロゴのフェードインして消す
			//フェードイン処理
			StartCoroutine(m_FadeInOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN, 0));
			m_eState = eState.LOGO_IB_IN;
			while (!m_FadeInOut.IsEnd)
			{
				yield return null;
			}
		}

		// A tap during the second fade-in sets LOGO_END, so this block is skipped and control goes
		// straight to the jump once the current fade finishes.
		if (m_eState == eState.LOGO_IB_IN)
		{
			Debug.Log("ib logo out");

			//フェードアウト処理
			StartCoroutine(m_FadeInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT, 0));
			m_eState = eState.LOGO_IB_OUT;
			while (!m_FadeInOut.IsEnd)
			{
				yield return null;
			}
		}

		Debug.Log("loading");
		// m_NextId cannot be NONE here because Start replaced NONE with TITLE.
		SingletonMonoBehaviour<Applications>.Instance.SendMessage("SceneJump", m_NextId);
	}
}
