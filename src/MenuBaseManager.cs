/*
 * Shared open and close behaviour for popup menu windows. A subclass runs OpenAnimation or
 * CloseAnimation as a coroutine. That coroutine starts the position fade, the alpha fade or both
 * on whichever animation components are assigned, waits until each started one reports IsEnd, and
 * then records completion and the new open state. IsEnd and bOpen expose that state to callers.
 * CloseBaseWindow reads bOpen to skip the close animation on a window that is not open, then
 * deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuBaseManager : MonoBehaviour 
{
	/// <summary>
	/// ALL runs both fades, POS skips the alpha fade and ALPHA skips the position fade, as the !=
	/// tests below select.
	/// </summary>
	public enum eAnimeType
	{
		ALL,
		POS,
		ALPHA,
	};

	#region 変数

	[SerializeField] protected PopupAlphaAnimation m_PopupAlphaAnime; //ポップアップ用アニメ
	[SerializeField] protected PopupPosAnimation m_PopupPosAnimeWidth; //ポップアップ用アニメ
	
	//終了判定
	private bool m_bIsEnd = false;
	public bool IsEnd{ get{ return m_bIsEnd; } }

	// 開閉ステータス
	private bool m_bOpen = false;
	public virtual bool bOpen { get{ return m_bOpen; } }

	#endregion

	#region 標準関数

	//初期化
	void Start () 
	{
	}
	
	//動作
	void Update () 
	{
	}

	#endregion

	#region メソッド

	protected IEnumerator OpenAnimation(eAnimeType type = eAnimeType.ALL)
	{
		// IsEnd stays false for the whole run, so a caller polling it waits until both waits below
		// have finished.
		m_bIsEnd = false;
		if( type != eAnimeType.ALPHA ) {
			if( m_PopupPosAnimeWidth != null ) {
				StartCoroutine( m_PopupPosAnimeWidth.FadeStart( PopupPosAnimation.FadeInOut.IN, 0.0f ) );
			}
		}
		if( type != eAnimeType.POS ) {
			if( m_PopupAlphaAnime != null ) {
				StartCoroutine( m_PopupAlphaAnime.FadeStart( PopupAlphaAnimation.FadeInOut.IN, 0.0f ) );
			}
		}
		// 待機
		if( type != eAnimeType.ALPHA && m_PopupPosAnimeWidth != null ) {
			while( !m_PopupPosAnimeWidth.IsEnd ) {
				yield return null;
			}
		}
		if( type != eAnimeType.POS && m_PopupAlphaAnime != null ) {
			while( !m_PopupAlphaAnime.IsEnd ) {
				yield return null;
			}
		}
		m_bIsEnd = true;
		m_bOpen = true;
		yield break;
	}

	protected IEnumerator CloseAnimation(eAnimeType type = eAnimeType.ALL)
	{
		m_bIsEnd = false;
		if( type != eAnimeType.ALPHA ) {
			if( m_PopupPosAnimeWidth != null ) {
				StartCoroutine( m_PopupPosAnimeWidth.FadeStart( PopupPosAnimation.FadeInOut.OUT, 0.0f ) );
			}
		}
		if( type != eAnimeType.POS ) {
			if( m_PopupAlphaAnime != null ) {
				StartCoroutine( m_PopupAlphaAnime.FadeStart( PopupAlphaAnimation.FadeInOut.OUT, 0.0f ) );
			}
		}
		// 待機
		if( type != eAnimeType.ALPHA && m_PopupPosAnimeWidth != null ) {
			while( !m_PopupPosAnimeWidth.IsEnd ) {
				yield return null;
			}
		}
		if( type != eAnimeType.POS && m_PopupAlphaAnime != null ) {
			while( !m_PopupAlphaAnime.IsEnd ) {
				yield return null;
			}
		}
		m_bIsEnd = true;
		m_bOpen = false;
		yield break;
	}

	public virtual IEnumerator CloseBaseWindow()
	{
		if( m_bOpen ) {
			yield return StartCoroutine( CloseAnimation() );
		}
		// Runs whether or not the close animation ran, so the window always ends up inactive.
		this.gameObject.SetActive( false );
	}
	
	#endregion
}
