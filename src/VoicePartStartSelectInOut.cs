/*
 * Plays a button's fade and slide animations in or out together, reporting progress through bIsEnd
 * and open state through bOpen. On start, it gives the button a back-button look when the next
 * scene is the album.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ヘルプウィンドウ開閉ボタン管理クラス
/// </summary>
public class VoicePartStartSelectInOut : MonoBehaviour 
{
	[SerializeField]
	private PopupAlphaAnimation m_FadeInOut;
	[SerializeField]
	private PopupPosAnimation	m_MoveInOut;
	[SerializeField]
	private UIButton			m_uiButton;
	[SerializeField]
	private GameObject			m_uiLabelObj;

	private bool				m_bIsEnd;		// アニメーションが終了したかどうか.
	public bool bIsEnd
	{
		get { return m_bIsEnd; }
	}

	private bool				m_bOpen;
	public bool bOpen
	{
		get
		{
			return m_bOpen;
		}
	}

	// Use this for initialization
	void Start () 
	{
		// アルバムから来た場合ボタンを戻るボタンに変更
		if (Applications.Instance.NextSceneId == SceneID.ALBUM)
		{
			// Either reference may be left unassigned in the inspector, so each one is checked
			// before use.
			if(m_uiLabelObj != null)
			{
				m_uiLabelObj.SetActive(false);
			}

			if(m_uiButton != null)
			{
				m_uiButton.normalSprite = "album_back_button";
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public IEnumerator OpenWindow()
	{
		m_bIsEnd = false;

		StartCoroutine(m_FadeInOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN, 0.0f));
		StartCoroutine(m_MoveInOut.FadeStart(PopupPosAnimation.FadeInOut.IN, 0.0f));

		// The two animations play at once, and the coroutine resumes only after both report IsEnd.
		// Only then is the window marked open.
		while (!m_FadeInOut.IsEnd)
		{
			yield return null;
		}
		while (!m_MoveInOut.IsEnd)
		{
			yield return null;
		}
		m_bIsEnd = true;
		m_bOpen = true;
	}

	public IEnumerator CloseWindow()
	{
		m_bIsEnd = false;

		StartCoroutine(m_FadeInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT, 0.0f));
		StartCoroutine(m_MoveInOut.FadeStart(PopupPosAnimation.FadeInOut.OUT, 0.0f));

		while (!m_FadeInOut.IsEnd)
		{
			yield return null;
		}
		while (!m_MoveInOut.IsEnd)
		{
			yield return null;
		}
		m_bIsEnd = true;
		m_bOpen = false;
	}
}
