/*
 * Shows a small popup with an event name that fades in and out by alpha. bEnd is false while a
 * fade runs and true once it finishes. The event button forwards a SetEvent message to m_SendObj.
 */
using UnityEngine;

public class AlbumEventPartWinManager : MonoBehaviour
{
	[SerializeField]
	private PopupAlphaAnimation m_InOut;

	[SerializeField]
	private UILabel m_uiLabel;
	
	[SerializeField]
	private UILabel m_openMessageLabel;
	
	[SerializeField]
	private GameObject m_SendObj;
	/// <summary>
	/// Callers can poll bEnd to wait for the current fade.
	/// </summary>
	private bool       m_bEnd;

	public bool bEnd { get { return m_bEnd; } }

	// Use this for initialization
	private void Start ()
	{
	
	}
	
	// Update is called once per frame
	private void Update ()
	{
	
	}
	
	public System.Collections.IEnumerator WindowOpen(string strEvenName)
	{
		m_bEnd     = false;
		
		m_uiLabel.text = strEvenName;

		yield return StartCoroutine(m_InOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN,0f));

		m_bEnd = true;
	}
	
	public System.Collections.IEnumerator WindowClose()
	{
		m_bEnd     = false;
		
		yield return StartCoroutine(m_InOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT,0f));

		m_bEnd = true;
	}
	
	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void OnClickCloseButton()
	{
		StartCoroutine(WindowClose());
	}
	
	/// <summary>
	/// Sends the SetEvent message by name to m_SendObj, so that object must have a method with that
	/// name.
	/// </summary>
	public void OnClickEventButton()
	{
		m_SendObj.SendMessage("SetEvent");
	}
}
