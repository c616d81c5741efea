using UnityEngine;
using System.Collections;

/// <summary>
/// Shows a popup with the given message and fades it in or out through PopupAlphaAnimation. bIsEnd
/// is false during a fade and true once it completes, so callers can poll it or simply yield on the
/// coroutine.
/// </summary>
public class SaveDataDeciisionWinManager : MonoBehaviour {

	
	//============================================
	// DATA
	//============================================
	[SerializeField]
	private	PopupAlphaAnimation	m_WinInOut;

	[SerializeField]
	private UILabel				m_uiLabelInfo;

	private	bool				m_bIsEnd	= false;

	public bool	bIsEnd{ get{ return m_bIsEnd;}}


	//============================================
	// FUNC
	//============================================

	//---------------------------------------------
	// 起動
	//---------------------------------------------
	void Start () {

	
	}
	
	void Update () {
	
	}

	//---------------------------------------------
	// ウィンドウを開く
	//---------------------------------------------
	public IEnumerator OpenWindow( string strInfo )
	{
		m_bIsEnd	= false;


		// The text is set before the fade starts, so the new message is visible from the first
		// frame of the fade.
		m_uiLabelInfo.text	= strInfo;

		yield return StartCoroutine(m_WinInOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN, 0) );

		m_bIsEnd	= true;

	}


	//---------------------------------------------
	// ウィンドウを閉じる
	//---------------------------------------------
	public IEnumerator CloseWindow()
	{
		// Leaves the label text unchanged. OpenWindow replaces it on the next open.
		m_bIsEnd	= false;

		yield return StartCoroutine(m_WinInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT, 0) );

		m_bIsEnd	= true;

	}

}
