/*
 * Footer row of character buttons. The pressed button's collider is disabled so it cannot be
 * pressed again, the previously pressed one is re-enabled, and any playing voice is stopped. The
 * change is reported through a coroutine callback supplied by the owner, which is started and not
 * waited for.
 */
using UnityEngine;
using System.Collections;

public class CharaFooterButtonWinManager : MonoBehaviour
{
	/// <summary>
	/// Callback started as a coroutine with the pressed button's index whenever the selection
	/// changes.
	/// </summary>
	public delegate IEnumerator SceneCallback(int iId);

	[SerializeField]
	private PopupPosAnimation m_FooterInOut;
	[SerializeField]
	private ButtonActionColl[] m_ButtonAction;

	[System.NonSerialized]	//変更があったときに呼んでもらう
	private SceneCallback m_Callback;
	private BoxCollider[] m_CharaButtonBoxCollider;

	/// <summary>
	/// -1 means no button is selected, so there is no collider to re-enable.
	/// </summary>
	private int m_iSelectId = -1;

	// 公開
	public SceneCallback Callback { set { m_Callback = value; } }
	public bool IsEnd{ get { return m_FooterInOut.IsEnd; } }

	void Start ()
	{
		m_CharaButtonBoxCollider = new BoxCollider[m_ButtonAction.Length];
		for(int i = 0; i < m_ButtonAction.Length; i ++)
		{
			m_ButtonAction[i].Set("OnClickCharaButton",i, ButtonActionColl.eArgumentType.INT, this.gameObject, null);
			m_CharaButtonBoxCollider[i] = m_ButtonAction[i].GetComponent<BoxCollider>();
		}

	}
	
	void Update ()
	{
		
	}



	//フッター開く
	public IEnumerator OpenWindow()
	{
		// The fade is started and then polled through IsEnd instead of being awaited directly.
		StartCoroutine(m_FooterInOut.FadeStart(PopupPosAnimation.FadeInOut.IN));
        while (!m_FooterInOut.IsEnd) yield return null;
	}

	//フッター閉じる
	public IEnumerator CloseWindow()
	{
		StartCoroutine(m_FooterInOut.FadeStart(PopupPosAnimation.FadeInOut.OUT));
        while (!m_FooterInOut.IsEnd) yield return null;
	}

	
	//キャラ選択ボタンがクリックされた
	private void OnClickCharaButton(object obj)
	{
		int iId = (int)obj;

		if(m_iSelectId != -1){
			m_CharaButtonBoxCollider[m_iSelectId].enabled = true;
		}

        m_CharaButtonBoxCollider[iId].enabled = false;	//現在押さえているボタンを押せなくする

		// With no callback set, the selection still changes but nothing is notified.
		if(m_Callback != null) StartCoroutine(m_Callback(iId));

		m_iSelectId = iId;

		if(SingletonMonoBehaviour<SoundManager>.Instance.IsPlayVoice())
		{
			SingletonMonoBehaviour<SoundManager>.Instance.StopVoice(0.0f);
		}
	}

	public void CharaButtonClickReset()
	{
		// Re-enables the last pressed button and clears the selection back to -1.
		m_CharaButtonBoxCollider[m_iSelectId].enabled = true;
		m_iSelectId = -1;
	}
}
