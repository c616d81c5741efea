/*
 * Base for menu sub-windows. OpenWindow and CloseWindow start the title position animation and the
 * window alpha animation together, then wait for both to end before setting bIsEnd and bOpen.
 * bIsEnd is false while either animation is running, so callers can poll it.
 */
using UnityEngine;
using System.Collections;

public class AdvMenuBaseWindow : MonoBehaviour
{
	[SerializeField]
	private PopupPosAnimation m_TitleInOut;//!< 演出タイトルの表示演出 
	[SerializeField]
	private PopupAlphaAnimation m_WinInOut;//!< ウィンドウの表示演出 

	private bool m_bIsEnd = false;//!< 終了したか 
	public bool bIsEnd{ get{ return m_bIsEnd; } }

	private bool m_bOpen = false;//!< 開いているか 
	public bool bOpen{ get{ return m_bOpen; } }

	/**
	 * スタート
	 * @param なし
	 * @return なし
	 */
	void Start () 
	{
		
	}

	/**
	 * 毎フレーム処理
	 * @param なし
	 * @return なし
	 */
	void Update ()
	{
	}

	/**
	 * ウィンドウ開く
	 * @param なし
	 * @return Coroutine
	 */
	public	IEnumerator	OpenWindow()
	{
		m_bIsEnd	=	false;
		// Both animations are started without waiting, so they run in parallel.
		StartCoroutine( m_TitleInOut.FadeStart( PopupPosAnimation.FadeInOut.IN, 0.0f )	);
		StartCoroutine( m_WinInOut.FadeStart( PopupAlphaAnimation.FadeInOut.IN, 0.0f )				);
		// Waiting on the title first and then the window does not add time, because both are
		// already running.
		while( !m_TitleInOut.IsEnd )
		{
			yield return null;
		}
		while( !m_WinInOut.IsEnd )
		{
			yield return null;
		}
		m_bIsEnd	=	true;
		// bOpen becomes true only after the opening has completely finished.
		m_bOpen		=	true;
	}

	/**
	 * ウィンドウ閉じる
	 * @param なし
	 * @return Coroutine
	 */
	public	IEnumerator	CloseWindow()
	{
		m_bIsEnd	=	false;
		StartCoroutine( m_TitleInOut.FadeStart( PopupPosAnimation.FadeInOut.OUT, 0.0f	)	);
		StartCoroutine( m_WinInOut.FadeStart( PopupAlphaAnimation.FadeInOut.OUT, 0.0f				)	);
		while( !m_TitleInOut.IsEnd )
		{
			yield return null;
		}
		while( !m_WinInOut.IsEnd )
		{
			yield return null;
		}
		m_bIsEnd	=	true;
		m_bOpen		=	false;
	}
}
