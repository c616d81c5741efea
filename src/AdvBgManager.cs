/*
 * Shows a background image on two stacked UITexture layers and applies one effect per command:
 * fade in, fade out, show, hide, cross-fade between the layers, or a shake. FadeInOut starts the
 * Run coroutine, which reports progress through bIsRun, bIsSkip and bIsEnd so callers can poll it.
 * ActionKill cuts a running effect short through the same current-layer reference, m_NumFadeInfo.
 * Textures are fetched by asset path through LoadFromCache, which keeps up to m_TextureCacheMax of
 * them and evicts the least recently used. Start must have run before any command because it
 * builds the layer table, and the cache is emptied on destroy or quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdvBgManager : SingletonMonoBehaviour<AdvBgManager>
{
	/// <summary>
	/// テキストオブジェクト(0:手前 1:奥)
	/// </summary>
	[SerializeField] private GameObject[] m_TextObj;

	/// <summary>
	/// フェードイン情報
	/// </summary>
	private FadeInfo[] m_FadeInfo;

	/// <summary>
	/// 数値を切り替える
	/// </summary>
	private FadeInfo m_NumFadeInfo;

	/// <summary>
	/// 実行間かどうか
	/// </summary>
	private bool m_bIsRun = false;

	/// <summary>
	/// 終了したかどうか
	/// </summary>
	private bool m_bIsEnd = false;

	/// <summary>
	/// スキップ出来るかどうか
	/// </summary>
	private bool m_bIsSkip = false;

	/// <summary>
	/// 表示用Depth
	/// </summary>
	private int m_iDepthShowNum = 0;

	/// <summary>
	/// Time計算用
	/// </summary>
	private float m_fTimeCount = 0;

	/// <summary>
	/// Texture のキャッシュ
	/// </summary>
	Dictionary< string, TextureCache > m_TextureCache = new Dictionary<string, TextureCache>();
	
	/// <summary>
	/// Textureキャッシュの最大値
	/// </summary>
	int						m_TextureCacheMax = 4;
	
	/// <summary>
	/// ゲーム終了時かどうか
	/// </summary>
	bool					m_Quit = false;

	/// <summary>
	/// 実行中確認
	/// </summary>
	public bool bIsRun { get { return m_bIsRun; } }
	/// <summary>
	/// Set when Run reaches its end and reset to false when the next Run starts.
	/// </summary>
	public bool bIsEnd { get { return m_bIsEnd; } }
	/// <summary>
	/// Turns true only once Run has reached the animated part of an effect; SHOW and HIDE leave it
	/// false.
	/// </summary>
	public bool bIsSkip { get { return m_bIsSkip; } }

	/// <summary>
	/// Pairs the two components taken from one layer object in Start, so a layer can be retextured
	/// and animated through one reference.
	/// </summary>
	private class FadeInfo
	{
		public AdvTextureInOut FadeInOut;		// フェードインアウトスクリプト
		public UITexture uiTexture;					// UITexture
	}

	//------------------------------------------------------------------------
	// Texture のキャッシュ.
	//------------------------------------------------------------------------
	IEnumerator LoadFromCache(
		string											tName,		// アセットのパス.
		Texture2D[]										tOutput,	// 出力配列.
		Dictionary< string, TextureCache >	tCache,		// キャッシュ.
		int														tMax		// Textureのキャッシュ最大値
	)
	{
		// Stays null if the load yields nothing; that null is returned but not cached.
		Texture2D	tTexture = null;

		// On a hit nothing is loaded and only the time stamp moves, which pushes this path to the
		// back of AddCache's eviction order.
		if(  tCache.ContainsKey( tName ) == true  )
		{
			// 所有.
			tTexture = tCache[ tName ].texture;

			// 日付を更新しておく.
			tCache[ tName ].time = Time.realtimeSinceStartup;
		}
		else
		{
			// キャッシュになし.

			Texture2D[]	tData = new Texture2D[]{  null  };

			// ロード.
			yield return StartCoroutine( AssetBundleManager.Load< Texture2D >(
				tName,	// テクスチャ名
				tData,	// データ取得用
				false,	// キャッシュに残さな
				false	// シーン切り替えで消さない
			) );

			// Iterators cannot take out parameters, so both the load coroutine and this one hand
			// back their result through the first slot of an array.
			tTexture = tData[0];

			// 入れ込んでおく.
			if( tTexture != null )
			{
				AddCache( tName, tTexture, tCache, tMax );
			}
		}

		// The caller's slot is written on hits and misses alike; a null or empty array discards
		// the result, though a loaded texture is still cached.
		if(	tOutput != null && tOutput.Length > 0 )
		{
			tOutput[ 0 ] = tTexture;
		}
	}

	//------------------------------------------------------------------------
	// テクスチャをキャッシュに追加する.
	//------------------------------------------------------------------------
	void AddCache(
		string											tName,		// アセットのパス.
		Texture2D										tTexture,	// テクスチャ.
		Dictionary< string, TextureCache >	tCache,		// キャッシュ.
		int														tMax		// Textureのキャッシュ最大値
	)
	{
		// One time stamp serves both as the new entry's time and as the starting bound for the
		// oldest-entry search.
		float	tCurTime = Time.realtimeSinceStartup;

		// Re-adding a known path swaps its texture and refreshes its time without changing the
		// entry count.
		if(  tCache.ContainsKey( tName ) == true  )
		{
			// パスが存在する場合は入れ替える.
			tCache[ tName ].texture	= tTexture;
			tCache[ tName ].time		= tCurTime;

			// 終わり.
			return;
		}
		
		// With the default maximum of 4, the first four distinct paths are added here without any
		// eviction.
		if(  tCache.Count < tMax  )
		{
			// 数に余裕がある場合は単純に追加.
			tCache.Add(  tName,  new TextureCache( tTexture, tCurTime )  );

			// 終わり.
			return;
		}

		//------------------------------------------------------------------------
		// 古いキャッシュから消去して新しいキャッシュを追加する.
		while( true )
		{
			// The search starts at the current time, and only strictly older entries replace the
			// candidate, so the oldest stamp wins. Example: with stamps 1.0, 2.0, 3.0 and 4.0 at a
			// current time of 5.0, the 1.0 entry is removed, the count drops to 3 and the loop
			// ends.
			string	tDeleteFile = null;
			float	  tDeleteTime = tCurTime;

			// 最も古いキャッシュを見つける.
			foreach(  KeyValuePair< string, TextureCache > tKeyValue in tCache  )
			{
				if( tKeyValue.Value.time < tDeleteTime )
				{
					// 現在の最古畑この時間より古い.

					tDeleteFile = tKeyValue.Key;
					tDeleteTime = tKeyValue.Value.time;
				}
			}

			// ファイル名が指定されていたら最古のキャッシュが見つかったことになる.
			if(  !string.IsNullOrEmpty( tDeleteFile ) == true  )
			{
				// 消去.
				tCache.Remove( tDeleteFile );
			}

			// Removal repeats until there is room for one entry, so the count does not exceed the
			// maximum after the add below.
			if ( tCache.Count < tMax )
			{
				break;
			}
		}

		// 使われていないリソースを開放
		Resources.UnloadUnusedAssets();
		
		// 最古のキャッシュを消去完了.
		tCache.Add(  tName, new TextureCache( tTexture, tCurTime )  );
	}
	
	void Start()
	{
		// 初期化
		m_FadeInfo = new FadeInfo[ m_TextObj.Length ];
		// Builds one entry per serialized object, in array order; cross-fading and ActionKill
		// index entries 0 and 1 directly, so the array needs at least two objects.
		for( int iCnt=0; iCnt < m_TextObj.Length; iCnt++ ) {
			m_FadeInfo[ iCnt ] = new FadeInfo();
			m_FadeInfo[ iCnt ].uiTexture = m_TextObj[ iCnt ].GetComponent<UITexture>();
			m_FadeInfo[ iCnt ].FadeInOut = m_TextObj[ iCnt ].GetComponent<AdvTextureInOut>();
		}
		// 最初は0
		m_NumFadeInfo = m_FadeInfo[ 0 ];
		// The shown depth is one above layer 0's initial depth. Example: if layer 0 starts at
		// depth 5, a cross-fade puts the incoming layer at 6 and the outgoing one at 5.
		m_iDepthShowNum = m_NumFadeInfo.uiTexture.depth + 1;
	}

	void Update()
	{
	}
	
	void OnDestroy()
	{
		// On quit, OnApplicationQuit has already cleared the cache and set m_Quit, so destroy
		// skips a second cleanup.
		if( m_Quit == false )
		{
			EndQuit();
		}
	}
	
	/// <summary>
	/// ゲーム終了時.
	/// </summary>
	void OnApplicationQuit()
	{
		m_Quit = true;
		EndQuit();
	}
	
	void EndQuit()
	{
    // テクスチャのキャッシュ削除
    m_TextureCache.Clear();

    // アンロード
    Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Action types not handled below fall straight through to the end and only toggle the flags;
	/// fTime is the effect duration and fQuake the shake offset in local units.
	/// </summary>
	IEnumerator Run( AdvCommand.CommandBase.eAction type, string tName, float fTime = 0.0f, float fQuake = 0.0f )
	{
		m_bIsRun = true;
		m_bIsEnd = false;
		m_bIsSkip = false;

		if( type == AdvCommand.CommandBase.eAction.FADE_IN )
		{
			Texture2D[]	tTexture = new Texture2D[]{  null  };
			yield return StartCoroutine( LoadFromCache( tName, tTexture, m_TextureCache, m_TextureCacheMax ) );

			// TextureCache から Texture を取り出してくる.
			m_NumFadeInfo.uiTexture.mainTexture = tTexture[ 0 ];

			// bIsSkip turns true only after the new texture is assigned, for the duration of the
			// fade.
			m_bIsSkip = true;

			yield return StartCoroutine( m_NumFadeInfo.FadeInOut.FadeStart( PopupAlphaAnimation.FadeInOut.IN, fTime ) );
		}
		else if( type == AdvCommand.CommandBase.eAction.FADE_OUT )
		{
			m_bIsSkip = true;

			yield return StartCoroutine( m_NumFadeInfo.FadeInOut.FadeStart( PopupAlphaAnimation.FadeInOut.OUT, fTime ) );
		}
		else if( type == AdvCommand.CommandBase.eAction.SHOW )
		{
			Texture2D[]	tTexture = new Texture2D[]{  null  };
			yield return StartCoroutine( LoadFromCache( tName, tTexture, m_TextureCache, m_TextureCacheMax ) );

			// TextureCache から Texture を取り出してくる.
			m_NumFadeInfo.uiTexture.mainTexture = tTexture[ 0 ];

			// SHOW and HIDE switch visibility at once without waiting, so Run ends as soon as the
			// texture is ready.
			m_NumFadeInfo.FadeInOut.ShowHide( true );
		}
		else if( type == AdvCommand.CommandBase.eAction.HIDE )
		{
			m_NumFadeInfo.FadeInOut.ShowHide( false );
		}
		else if( type == AdvCommand.CommandBase.eAction.CROSS_FADE )
		{
			Texture2D[]	tTexture = new Texture2D[]{  null  };
			yield return StartCoroutine( LoadFromCache( tName, tTexture, m_TextureCache, m_TextureCacheMax ) );

			Texture2D tChgTexture = tTexture[ 0 ];

			m_bIsSkip = true;

			// The current layer fades out while the other fades in one depth step in front of it.
			// m_NumFadeInfo then points at the incoming layer, so successive cross-fades alternate
			// between the two layers.
			if( m_NumFadeInfo == m_FadeInfo[ 0 ] ) {
				m_FadeInfo[ 0 ].uiTexture.depth = m_iDepthShowNum - 1;
				m_FadeInfo[ 1 ].uiTexture.depth = m_iDepthShowNum;
				m_FadeInfo[ 1 ].uiTexture.mainTexture = tChgTexture;
				StartCoroutine( m_FadeInfo[ 0 ].FadeInOut.FadeStart( PopupAlphaAnimation.FadeInOut.OUT, fTime ) );
				StartCoroutine( m_FadeInfo[ 1 ].FadeInOut.FadeStart( PopupAlphaAnimation.FadeInOut.IN, fTime ) );
				m_NumFadeInfo = m_FadeInfo[ 1 ];
			}
			else
			{
				m_FadeInfo[ 0 ].uiTexture.depth = m_iDepthShowNum;
				m_FadeInfo[ 1 ].uiTexture.depth = m_iDepthShowNum - 1;
				m_FadeInfo[ 0 ].uiTexture.mainTexture = tChgTexture;
				StartCoroutine( m_FadeInfo[ 0 ].FadeInOut.FadeStart( PopupAlphaAnimation.FadeInOut.IN, fTime ) );
				StartCoroutine( m_FadeInfo[ 1 ].FadeInOut.FadeStart( PopupAlphaAnimation.FadeInOut.OUT, fTime ) );
				m_NumFadeInfo = m_FadeInfo[ 0 ];
			}
			// Both fades were started without waiting, so completion is detected by polling each
			// layer's IsEnd flag every frame.
			while( m_FadeInfo[ 0 ].FadeInOut.IsEnd == false ){
				yield return null;
			}
			while( m_FadeInfo[ 1 ].FadeInOut.IsEnd == false ){
				yield return null;
			}
		}
		else if( type == AdvCommand.CommandBase.eAction.QUAKE )
		{
			// Only time scales above 1 shorten fTime; for example, fTime 1.0 at a scale of 2
			// becomes 0.5.
			m_bIsSkip = true;

			// Timescaleが変更されて間延びする事があるのでその対策
			if( Time.timeScale > 1 ) {
				// 指定時間を補える感じにする
				fTime = fTime / Time.timeScale;
			}

			m_fTimeCount = 0.0f;
			// The start position is saved so it can be restored however the loop exits.
			Vector3 vPos = m_NumFadeInfo.FadeInOut.gameObject.transform.localPosition;
			// Each step moves the layer by fQuake, waits 0.01 s and adds 0.01 to the counter, so
			// the loop runs about fTime / 0.01 steps; up, down, left and right cancel out over
			// four steps.
			while( m_fTimeCount < fTime )
			{
				// 上に移動
				m_NumFadeInfo.FadeInOut.gameObject.transform.localPosition += new Vector3( 0.0f, fQuake, 0.0f );
				yield return new WaitForSeconds( 0.01f );
				m_fTimeCount += 0.01f;
				if( m_fTimeCount >= fTime ) {
					break;
				}

				// 下に移動
				m_NumFadeInfo.FadeInOut.gameObject.transform.localPosition += new Vector3( 0.0f, -fQuake, 0.0f );
				yield return new WaitForSeconds( 0.01f );
				m_fTimeCount += 0.01f;
				if( m_fTimeCount >= fTime ) {
					break;
				}

				// 左に移動
				m_NumFadeInfo.FadeInOut.gameObject.transform.localPosition += new Vector3( -fQuake, 0.0f, 0.0f );
				yield return new WaitForSeconds( 0.01f );
				m_fTimeCount += 0.01f;
				if( m_fTimeCount >= fTime ) {
					break;
				}

				// 右に移動
				m_NumFadeInfo.FadeInOut.gameObject.transform.localPosition += new Vector3( fQuake, 0.0f, 0.0f );
				yield return new WaitForSeconds( 0.01f );
				m_fTimeCount += 0.01f;
				if( m_fTimeCount >= fTime ) {
					break;
				}
			}
			// Restores the saved position because the loop may stop partway through a cycle with
			// the layer still offset.
			m_NumFadeInfo.FadeInOut.gameObject.transform.localPosition = vPos;
		}

		m_bIsEnd = true;
		m_bIsRun = false;
		Debug.Log( "背景マネージャ完了" );
	}

	/// <summary>
	/// Completion is observed through bIsRun and bIsEnd rather than through a returned handle.
	/// </summary>
	public void FadeInOut( AdvCommand.CommandBase.eAction type, string strName, float fTime = 0.0f, float fQuake = 0.0f )
	{
		StartCoroutine( Run( type, strName, fTime, fQuake ) );
	}

	public void ActionKill( AdvCommand.CommandBase.eAction type, float fTime )
	{
		// For fades, the current layer's running animation is stopped and ShowHide is called with
		// the same direction.
		if( type == AdvCommand.CommandBase.eAction.FADE_IN )
		{
			// 再生中のアニメーションを止める
			m_NumFadeInfo.FadeInOut.Kill( PopupAlphaAnimation.FadeInOut.IN );
			// フェードインを再生させる
			m_NumFadeInfo.FadeInOut.ShowHide( PopupAlphaAnimation.FadeInOut.IN );
		}
		else if( type == AdvCommand.CommandBase.eAction.FADE_OUT )
		{
			m_NumFadeInfo.FadeInOut.Kill( PopupAlphaAnimation.FadeInOut.OUT );
			// フェードアウトを再生させる
			m_NumFadeInfo.FadeInOut.ShowHide( PopupAlphaAnimation.FadeInOut.OUT );
		}
		else if( type == AdvCommand.CommandBase.eAction.CROSS_FADE )
		{
			// Run has already moved m_NumFadeInfo to the incoming layer, so the current layer gets
			// the fade-in treatment and the other the fade-out, matching the cross-fade that was
			// started.
			if( m_NumFadeInfo == m_FadeInfo[ 0 ] ) {
				m_FadeInfo[ 0 ].FadeInOut.Kill( PopupAlphaAnimation.FadeInOut.IN );
				m_FadeInfo[ 0 ].FadeInOut.ShowHide( PopupAlphaAnimation.FadeInOut.IN );
				m_FadeInfo[ 1 ].FadeInOut.Kill( PopupAlphaAnimation.FadeInOut.OUT );
				m_FadeInfo[ 1 ].FadeInOut.ShowHide( PopupAlphaAnimation.FadeInOut.OUT );
			}
			else
			{
				m_FadeInfo[ 1 ].FadeInOut.Kill( PopupAlphaAnimation.FadeInOut.IN );
				m_FadeInfo[ 1 ].FadeInOut.ShowHide( PopupAlphaAnimation.FadeInOut.IN );
				m_FadeInfo[ 0 ].FadeInOut.Kill( PopupAlphaAnimation.FadeInOut.OUT );
				m_FadeInfo[ 0 ].FadeInOut.ShowHide( PopupAlphaAnimation.FadeInOut.OUT );
			}
		}
		else if( type == AdvCommand.CommandBase.eAction.QUAKE )
		{
			// Advances the shake counter by fTime; once the counter reaches the duration, the loop
			// exits at its next check and the position is restored.
			m_fTimeCount += fTime;
		}
	}

	/// <summary>
	/// テクスチャ情報
	/// </summary>
	private class TextureCache
	{
		///UIテクスチャ
		public Texture2D				texture;
		/// キャッシュした時間
		public float					 time;

		/// <summary>
		/// time holds Time.realtimeSinceStartup from the last add or hit and is the key used for
		/// eviction.
		/// </summary>
		public TextureCache( Texture2D tTexture, float tTime )
		{
			texture	= tTexture;
			time	= tTime;
		}
	}
}
