/*
 * Base popup behaviour for album windows. It plays open and close animations on optional position
 * and alpha popup components and tracks whether the window is open. OpenAnimation and
 * CloseAnimation start the selected fades together, then wait for each one's IsEnd; IsEnd reads
 * false while they play. CloseBaseWindow plays the close animation only if the window finished
 * opening, then deactivates the object. OpenWindow, CloseWindow and ChangeSelectChara are empty
 * coroutines for subclasses to override.
 */
using UnityEngine;
using System.Collections;

public class AlbumBaseWindow : MonoBehaviour
{
	//アニメーション関係
	[SerializeField] protected PopupAlphaAnimation m_PopupAlphaAnime;
	[SerializeField] protected PopupPosAnimation m_PopupPosAnimeWidth;
	/// <summary>
	/// ALL plays both animations, POS skips the alpha fade and ALPHA skips the position fade,
	/// because each check excludes only the opposite type.
	/// </summary>
	public enum eAnimeType
	{
		ALL		= 0,
		POS,
		ALPHA
	}
	private bool m_bIsEnd;
	public bool IsEnd
	{
		get
		{
			return m_bIsEnd;
		}
	}
	private bool m_bOpen;
	public virtual bool bOpen
	{
		get
		{
			return m_bOpen;
		}
	}

	//レシーバーのプロパティ
	private AlbumReceiver m_Receiver;
	public AlbumReceiver Receiver
	{
		get
		{
			return m_Receiver;
		}
		set
		{
			m_Receiver = value;
		}
	}

	//スクリプトデータプロパティ
	private ADVGameEditorScript.ScriptResources m_ScriptRes;
	public ADVGameEditorScript.ScriptResources ScriptRes
	{
		get
		{
			return m_ScriptRes;
		}
		set
		{
			m_ScriptRes = value;
		}
	}
	void Start()
	{}
	void Update()
	{}
	/// <summary>
	/// 開くアニメーション再生
	/// </summary>
	protected IEnumerator OpenAnimation( eAnimeType type = eAnimeType.ALL )
	{
		m_bIsEnd = false;
		
		// Both fades are started before either wait loop, so they run at the same time; a null
		// component is skipped both here and in its wait loop.
		if( type != eAnimeType.ALPHA && m_PopupPosAnimeWidth != null )
		{
			StartCoroutine( m_PopupPosAnimeWidth.FadeStart( PopupPosAnimation.FadeInOut.IN, 0.0f ) );
		}
		
		if( type != eAnimeType.POS && m_PopupAlphaAnime != null )
		{
			StartCoroutine( m_PopupAlphaAnime.FadeStart( PopupAlphaAnimation.FadeInOut.IN, 0.0f ) );
		}

		// Position is awaited before alpha, but both are already running, so the total wait is the
		// longer of the two fades.
		if( type != eAnimeType.ALPHA && m_PopupPosAnimeWidth != null )
		{
			while ( m_PopupPosAnimeWidth.IsEnd == false )
			{
				yield return null;
			}
		}
		if( type != eAnimeType.POS && m_PopupAlphaAnime != null )
		{
			while ( m_PopupAlphaAnime.IsEnd == false )
			{
				yield return null;
			}
		}
		m_bIsEnd = true;
		// bOpen turns true only after every selected fade ends, so a CloseBaseWindow call during
		// opening skips the close animation.
		m_bOpen = true;
	}
	/// <summary>
	/// 閉じるアニメーション再生
	/// </summary>
	protected IEnumerator CloseAnimation( eAnimeType type = eAnimeType.ALL )
	{
		m_bIsEnd = false;

		if( type != eAnimeType.ALPHA && m_PopupPosAnimeWidth != null )
		{
			StartCoroutine( m_PopupPosAnimeWidth.FadeStart( PopupPosAnimation.FadeInOut.OUT, 0.0f ) );
		}
		
		if( type != eAnimeType.POS && m_PopupAlphaAnime != null )
		{
			StartCoroutine( m_PopupAlphaAnime.FadeStart( PopupAlphaAnimation.FadeInOut.OUT, 0.0f ) );
		}
		if( type != eAnimeType.ALPHA && m_PopupPosAnimeWidth != null )
		{
			while ( m_PopupPosAnimeWidth.IsEnd == false )
			{
				yield return null;
			}
		}
		if( type != eAnimeType.POS && m_PopupAlphaAnime != null )
		{
			while ( m_PopupAlphaAnime.IsEnd == false )
			{
				yield return null;
			}
		}
		m_bIsEnd = true;
		m_bOpen = false;
	}
	/// <summary>
	/// 共通ウィンドウを閉じる
	/// </summary>
	public virtual IEnumerator CloseBaseWindow()
	{
		// A window that is not open is deactivated at once, with no close animation.
		if( m_bOpen == true )
		{
			//終了待ち
			//閉じるアニメーション開始
			yield return StartCoroutine( CloseAnimation() );
		}
		//非アクティブに
		this.gameObject.SetActive(false);
	}
	/// <summary>
	/// パーツを開く
	/// </summary>
	public virtual IEnumerator OpenWindow( int iNum )
	{
		yield return null;
	}
	/// <summary>
	/// パーツを閉じる
	/// </summary>
	public virtual IEnumerator CloseWindow()
	{
		yield return null;
	}
	/// <summary>
	/// キャラ切り替え
	/// </summary>
	/// <param name="iNum">キャラクターナンバー</param>
	public virtual IEnumerator ChangeSelectChara( int iNum )
	{
		yield return null;
	}
}
