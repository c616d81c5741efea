using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This is the save confirmation window. Choosing Yes closes it and then starts the callback the
/// owner supplied.
/// </summary>
public class AdvSaveCheckWinManager : MonoBehaviour
{
	// ダイアログコールバック
	public delegate IEnumerator DialogOpenCallback();

	[SerializeField]
	private PopupAlphaAnimation		m_WinInOut		=	null;	//!< ウィンドウの表示演出
	[SerializeField]
	private UILabel					m_uiLabelTitle	=	null;	//!< セーブタイトル

	[System.NonSerialized]
	private DialogOpenCallback		m_Callback		=	null;	//!< ダイアログコールバック

	/**
	 * ダイアログコールバック
	 * @param	なし
	 * @return  なし
	 */
	public	DialogOpenCallback	Callback
	{
		set { m_Callback = value; }
	}
	
	/**
	 * スタート
	 * @param なし
	 * @return なし
	 */
	void Start ()
	{
		m_WinInOut.gameObject.SetActive( false );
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
	* このウインドウ
	* @param int iNum, 			//状況
	*  	  string strCharaName,	//ヒロイン
	*  	  string strSceneName	//番号
	* @return IEnumerator
	*/
	public IEnumerator SetOpenWindow(int iNum, string strCharaName, string strSceneName)
	{
		m_WinInOut.gameObject.SetActive(true);
		// The title has the number and heroine on the first line and the scene on the second. For
		// example, 3, "A", "B" gives "3 A\nB".
		string		strTitle	=	string.Format("{0} {1}\n{2}", iNum, strCharaName, strSceneName);
		m_uiLabelTitle.text		=	strTitle;
		yield return StartCoroutine(	m_WinInOut.FadeStart( PopupAlphaAnimation.FadeInOut.IN	, 0.0f)	);
	}

	/**
	 * このウインドウを閉じる
	 * @param なし
	 * @return Coroutine
	 */
	public IEnumerator CloseWindow()
	{
		yield return StartCoroutine( m_WinInOut.FadeStart( PopupAlphaAnimation.FadeInOut.OUT, 0.0f ) );
		m_WinInOut.gameObject.SetActive( false );
	}

	/**
	* 演出開始のダイアログ
	* @param	なし
	* @return  IEnumerator
	*/
	private	IEnumerator	DialogOpen()
	{
		yield return StartCoroutine( CloseWindow() );
		// The callback starts only after the fade-out has finished, and it is not waited on.
		// Callback must be set before Yes is pressed.
		StartCoroutine(  m_Callback() );
	}

	/**
	* はい選択時の動作
	* @param	なし
	* @return  なし
	*/
	public void OnClickYesButton()
	{
		StartCoroutine( DialogOpen() );
	}

	/**
	* いいえ選択時の動作
	* @param	なし
	* @return  なし
	*/
	public void OnClickNoButton()
	{
		// Choosing No only closes the window and never calls the callback.
		StartCoroutine( CloseWindow() );
	}
}
