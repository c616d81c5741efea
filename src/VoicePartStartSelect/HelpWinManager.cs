/*
 * Opens and closes a help window by running its alpha fade and title slide together and waiting
 * until both have finished. bIsEnd is false while either animation plays, and bOpen changes only
 * once both have ended. The animation and label fields are protected so that derived windows can
 * set their own text.
 */
using UnityEngine;
using System.Collections;

namespace VoicePartStartSelect
{
	/// <summary>
	/// ヘルプウインドウ管理クラス
	/// </summary>
	public class HelpWinManager : MonoBehaviour 
	{
		[SerializeField]
		protected PopupAlphaAnimation	m_WinInOut;
		[SerializeField]
		protected PopupPosAnimation		m_TitleInOut;
		[SerializeField]
		protected UILabel				m_uiLabelInfo;

		private bool 					m_bIsEnd;		// アニメーションが終了したかどうか.
		public bool bIsEnd
		{
			get { return m_bIsEnd; }
		}
		private bool					m_bOpen;
		public bool bOpen 
		{
			get { return m_bOpen; }
		}

		// Use this for initialization
		void Start () 
		{

		}
		
		// Update is called once per frame
		void Update () 
		{

		}

		public IEnumerator OpenWindow()
		{
			m_bIsEnd = false;

			StartCoroutine(m_WinInOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN, 0.0f));
			StartCoroutine(m_TitleInOut.FadeStart(PopupPosAnimation.FadeInOut.IN, 0.0f));

			// The two animations already run in parallel, so waiting on them in turn ends when the
			// slower one does.
			while (!m_WinInOut.IsEnd)
			{
				yield return null;
			}
			while (!m_TitleInOut.IsEnd)
			{
				yield return null;
			}
			m_bIsEnd = true;
			m_bOpen = true;
		}

		public IEnumerator CloseWindow()
		{
			m_bIsEnd = false;

			StartCoroutine(m_WinInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT, 0.0f));
			StartCoroutine(m_TitleInOut.FadeStart(PopupPosAnimation.FadeInOut.OUT, 0.0f));

			while (!m_WinInOut.IsEnd)
			{
				yield return null;
			}
			while (!m_TitleInOut.IsEnd)
			{
				yield return null;
			}
			m_bIsEnd = true;
			m_bOpen = false;
		}
	}
}
