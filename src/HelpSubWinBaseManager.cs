using System.Collections;

using UnityEngine;


/// <summary>
/// Shared state for a help sub-window whose open and close are a rotating popup animation.
/// </summary>
public class HelpSubWinBaseManager : MonoBehaviour {
	[SerializeField]
	private PopupRotAnimation m_PopupRotAnime;
	private bool m_bIsEnd;	//!< エフェクトがおわたら
	private bool m_bOpen;	//!< 設定画面が開いてるかどうか
	public bool IsEnd
	{
		get
		{
			return m_bIsEnd;
		}
	}
	public bool bOpen
	{
		get
		{
			return m_bOpen;
		}
		set
		{
			m_bOpen = value;
		}
	}

	// Use this for initialization
	void Start () {


	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// 開くアニメーション.
	/// </summary>
	public IEnumerator OpenWindow()
	{
		//エフェクトがおわるまでcloseしてほしくない
		m_bIsEnd = false;
		// IsEnd stays false while the animation runs so callers can wait before closing.
		yield return StartCoroutine( m_PopupRotAnime.FadeStart(PopupRotAnimation.FadeInOut.IN,0f) );
		m_bIsEnd = true;
		m_bOpen = true;
	}

	/// <summary>
	/// 閉じいてるアニメーション.
	/// </summary>
	public IEnumerator CloseWindow()
	{
		m_bIsEnd = false;
		yield return StartCoroutine( m_PopupRotAnime.FadeStart(PopupRotAnimation.FadeInOut.OUT,0f) );
		// bOpen changes only after the animation has completed in either direction.
		m_bIsEnd = true;
		m_bOpen = false;
	}
}
