/*
 * Ticket-purchase info popup that fades itself in or out and, from its buy button, closes and then
 * asks m_SendObj to switch to the tickets scene.
 */
using System.Collections;
using System.Collections.Generic;

// チケットで何が買えるかの画面

using UnityEngine;

public class AlbumTicketsBuyWinManager : MonoBehaviour
{
	[SerializeField]
	private PopupAlphaAnimation m_InOut;
	[SerializeField]
	private GameObject m_SendObj;
	/// <summary>
	/// False while a fade runs, and true once the fade coroutine has finished.
	/// </summary>
	private bool m_bEnd;


	//　指定の変数アクセス用
	public bool bEnd
	{
		get { return m_bEnd; }
	}


	//　各関数
	// Use this for initialization
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	//画面OPEN
	public IEnumerator WindowOpen()
	{
		m_bEnd = false;
		yield return StartCoroutine(m_InOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN, 0f));
		m_bEnd = true;
	}

	//画面CLOSE
	public IEnumerator WindowClose()
	{
		m_bEnd = false;
		yield return StartCoroutine(m_InOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT, 0f));
		m_bEnd = true;
	}

	//　ボタン
	//閉じるボタン
	public void OnClickCloseButton()
	{
		StartCoroutine(WindowClose());
	}
	//購入画面へ
	public void OnClickBuyButton()
	{
		StartCoroutine(BuyJump());
	}


	private IEnumerator BuyJump()
	{
		// Input is masked before the popup closes so nothing can be tapped during the fade. The
		// message is sent only after the close fade finishes.
		SingletonMonoBehaviour<Applications>.Instance.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
		yield return StartCoroutine(WindowClose());

		//遷移
		m_SendObj.SendMessage("WindowChange", AlbumScene.eState.TICKETS_SCENE);
	}

}
