/*
 * Shows a confirmation window for joining an event, with the user's ticket count and a prompt,
 * faded by one alpha animation. Start waits for bOk before filling the count and the text, and
 * OpenWindow refreshes the count each time it opens. Yes is forwarded to m_SendObj as
 * UseTicketWinYesClick, while No only closes the window.
 */
using UnityEngine;
using System.Collections;

public class VoicePartStartSelectUseTicketWinManager : MonoBehaviour
{
	[SerializeField] private PopupAlphaAnimation m_WinInOut = null;
	[SerializeField] private UILabel m_uiLbaelTicketNum		= null;
	[SerializeField] private GameObject m_SendObj			= null;

	// テキスト文
	[SerializeField] private UILabel m_uiLabelOpenText		= null;

	bool m_bOk = false;
	public bool bOk
	{
		set{
			m_bOk = value;
		}
	}

	IEnumerator Start ()
	{
		while( !m_bOk ){
			yield return null;
		}

		m_uiLbaelTicketNum.text = Applications.Instance.AppUserData.iTicketNum.ToString();
		m_uiLabelOpenText.text = TableData.SystemMsgTableDataManager.Instance.GetMessage("event_open_confirmation");
	}


	void Update ()
	{
	}


	/// <summary>
	/// イベント参加確認ウィンドウ 開ける
	/// </summary>
	public IEnumerator OpenWindow()
	{
		// Refreshed on every open because the count can change after Start filled it.
		m_uiLbaelTicketNum.text = Applications.Instance.AppUserData.iTicketNum.ToString();
		yield return StartCoroutine( m_WinInOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN, 0) );
	}

	/// <summary>
	/// イベント参加確認ウィンドウ 閉じる
	/// </summary>
	public IEnumerator CloseWindow()
	{
		Debug.Log("イベント閉じる");
		yield return StartCoroutine( m_WinInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT, 0) );
	}

	/// <summary>
	/// はい入力
	/// </summary>
	public void OnClickYesButton()
	{
		m_SendObj.SendMessage( "UseTicketWinYesClick" );
	}

	/// <summary>
	/// いいえ入力
	/// </summary>
	public void OnClickNoButton()
	{
		// イベント参加確認ウィンドウを閉じる
		StartCoroutine(CloseWindow());
	}
}
