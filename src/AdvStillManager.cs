/*
 * Shows one still picture for adventure scenes and runs fades, instant show or hide, moves and
 * shakes on it. Action starts the Run coroutine. Run sets the picture through SetCharaTexture,
 * which gets the texture from LoadFromCache and its two-entry least-recently-used cache, kept by
 * AddCache. SetCharaTexture leaves offsets in m_fOffsetX and m_fOffsetY, and both Run and
 * ActionKill use them to turn a requested position into localPosition. Run reports progress
 * through the bIsRun, bIsEnd and bIsSkip flags, and ActionKill jumps a running action to its end
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AdvStillManager : SingletonMonoBehaviour<AdvStillManager>
{
	//------------------------------------------------------------------------
	//	定義
	//------------------------------------------------------------------------
	// 表示情報構造体
	private class StillInfo
	{
		public PopupAlphaAnimation	FadeInOut = null;	// 表示アニメ
		public UITexture			StillTexture = null;// 立絵テクスチャ
		public TweenPosition		TweenPos = null;	// 移動アニメ
	}

	// キャッシュ情報構造体
	private class TextureCache
	{
		public Texture2D texture;
		/// <summary>
		/// Last-use time in Time.realtimeSinceStartup seconds; AddCache evicts the entry with the
		/// smallest value.
		/// </summary>
		public float time;

		public TextureCache(Texture2D tTexture, float tTime)
		{
			texture = tTexture;
			time = tTime;
		}
	}

	//------------------------------------------------------------------------
	//	変数
	//------------------------------------------------------------------------
	[SerializeField]
	private GameObject			m_StillObj = null;
	// 演出時にズレないようにオフセット値を作成
	private float m_fOffsetX = 0;
	private float m_fOffsetY = 0;
	// 演出中かどうか
	private bool m_bIsRun = false;
	/// <summary>
	/// Run sets bIsRun and clears bIsEnd and bIsSkip on entry, and sets bIsEnd and clears bIsRun
	/// when it finishes.
	/// </summary>
	private bool m_bIsEnd = false;
	private bool m_bIsSkip = false;
	// 時間カウント
	private float m_fTimeCount = 0f;
	// 立絵情報
	private StillInfo m_StillInfo = new StillInfo();
	//------------------------------------------------------------------------
	// テクスチャキャッシュ管理
	//------------------------------------------------------------------------
	Dictionary<string, TextureCache> m_TextureCache = new Dictionary<string, TextureCache>();
	/// <summary>
	/// At most this many textures stay cached, so a third distinct name evicts the least recently
	/// used one.
	/// </summary>
	int m_TextureCacheMax = 2;
	//------------------------------------------------------------------------

	// アプリケーション終了フラグ
	bool m_Quit = false;

	//------------------------------------------------------------------------
	//	プロパティ
	//------------------------------------------------------------------------	
	public bool bIsRun
	{
		get
		{
			return m_bIsRun;
		}
	}	
	public bool bIsEnd
	{
		get
		{
			return m_bIsEnd;
		}
	}	
	public bool bIsSkip
	{
		get
		{
			return m_bIsSkip;
		}
	}	

	//------------------------------------------------------------------------
	//	関数
	//------------------------------------------------------------------------

	//-----------------------------------------
	// テクスチャキャッシュ読み込み関数
	//-----------------------------------------
	IEnumerator LoadFromCache(string tName, Texture2D[] tOutput, Dictionary<string, TextureCache> tCache, int tMax)
	{
		// A coroutine cannot return a value, so the texture is handed back in tOutput[0]; a cache
		// hit skips the load and only refreshes the entry's last-use time.
		Texture2D tTexture = null;
	
		// テクスチャがキャッシュに登録されているか確認
		if (tCache.ContainsKey(tName))
		{
			// テクスチャ取得
			tTexture = tCache[tName].texture;
			tCache[tName].time = Time.realtimeSinceStartup;
		}
		else
		{
			// キャッシュされていないので読み込む
			Texture2D[] tData = new Texture2D[1] {null};
			// The loader writes its result into tData[0]; a failed load leaves null, which is not
			// cached, so the next request tries the load again.
			yield return StartCoroutine(AssetBundleManager.Load<Texture2D>(tName, tData ,false, false));
			tTexture = tData[0];
			
			// キャッシュに登録
			if (tTexture != null)
			{
				AddCache(tName, tTexture, tCache, tMax);
			}
		}

		// テクスチャ返却
		if (tOutput != null && tOutput.Length > 0)
		{
			tOutput[0] = tTexture;
		}
	}
	
	//-----------------------------------------
	// キャッシュに追加する関数
	//-----------------------------------------
	void AddCache(string tName, Texture2D tTexture, Dictionary<string, TextureCache> tCache, int tMax)
	{
		float tRealtimeSinceStartup = Time.realtimeSinceStartup;
		
		// 入れようと思っているものが後に使われやすそうなので、キャッシュの登録時間を更新
		if (tCache.ContainsKey(tName))
		{
			// A name already present is overwritten in place and its time refreshed, so the entry
			// count does not grow.
			tCache[tName].texture = tTexture;
			tCache[tName].time = tRealtimeSinceStartup;
			return;
		}
		
		// キャッシュ数の範囲内であれば追加
		if (tCache.Count < tMax)
		{
			tCache.Add(tName, new TextureCache(tTexture, tRealtimeSinceStartup));
			return;
		}
		
		// 範囲を超えていたら一番昔使われていないものを消す
		while(true)
		{
			// Each pass finds the entry whose time is oldest and strictly earlier than now and
			// removes it, repeating until the count is below tMax. Example with tMax 2: A used at
			// 5 s and B at 9 s, adding C at 12 s removes A, leaving one entry, and C is then added
			// beside B.
			string tKey = null;
			float tTime = tRealtimeSinceStartup;
			foreach(KeyValuePair<string, TextureCache> pair in tCache)
			{
				if (pair.Value.time < tTime)
				{
					tKey = pair.Key;
					tTime = pair.Value.time;
				}
			}

			// 消したいキーがあれば消す
			if (!string.IsNullOrEmpty(tKey))
			{
				// Removed entries are only released from memory by the
				// Resources.UnloadUnusedAssets call after the loop, which frees assets nothing
				// else still references.
				tCache.Remove(tKey);
			}

			// 範囲内に収まったら終了
			if (tCache.Count < tMax)
				break;
		}
		
		// メモリが溢れるので一旦全部破棄
		Resources.UnloadUnusedAssets();
		
		// キャッシュに登録
		tCache.Add(tName, new TextureCache(tTexture, tRealtimeSinceStartup));
	}

	/// <summary>
	/// m_StillObj must carry a PopupAlphaAnimation and a child named StillTexture with a UITexture;
	/// the object starts hidden until Run shows it.
	/// </summary>
	void Start ()
	{
		// コンポーネント取得
		{
			m_StillInfo.FadeInOut = m_StillObj.GetComponent<PopupAlphaAnimation>();
			m_StillInfo.StillTexture = m_StillObj.transform.FindChild("StillTexture").GetComponent<UITexture>();
		}

		// 初期化
		{
			// 非表示にする
			m_StillObj.SetActive(false);
		}
	}

	void Update()
	{

	}

	void OnDestroy()
	{
		// On shutdown OnApplicationQuit runs before OnDestroy and sets m_Quit, so the cache clear
		// and unload run once there instead of twice.
		if (!m_Quit)
		{
			EndQuit();
		}
	}

	//-----------------------------------------
	//	アプリケーション終了時
	//-----------------------------------------
	void OnApplicationQuit()
	{
		m_Quit = true;

		EndQuit();
	}

	//-----------------------------------------
	//	終了関数
	//-----------------------------------------
	void EndQuit()
	{
		// テクスチャキャッシュ開放
		m_TextureCache.Clear();
		Resources.UnloadUnusedAssets();
	}
	//------------------------------------------------------------------------
	/// <summary>
	/// 背景テクスチャ設定
	/// </summary>
	IEnumerator SetCharaTexture(string strPathName)
	{
		// テクスチャ取得
		Texture2D[] tTexture = new Texture2D[1] {null};
		//	キャッシュから取得
		yield return StartCoroutine(LoadFromCache(strPathName, tTexture, m_TextureCache, m_TextureCacheMax));

		// A null texture from a failed load leaves the picture empty and its size as it was.
		m_StillInfo.StillTexture.mainTexture = tTexture[0];
		if (tTexture[0] == null)
		{
			yield break;
		}
		// 画像のサイズを取る
		int tw = m_StillInfo.StillTexture.mainTexture.width;
		int th = m_StillInfo.StillTexture.mainTexture.height;

		// 画像のサイズを表示エリアの大きさに合わせる
		{
			int sw = StaticDataInfo.SCREEN_W;
			int sh = StaticDataInfo.SCREEN_H;
			// 縦を基準にして横を合わせる
			int	vw;
			int	vh;
			// The picture is scaled only when it is shorter than the screen: it is stretched to
			// screen height with the width kept in proportion, multiplying before dividing to keep
			// integer precision. If the screen height were 1200, an 800x600 picture would become
			// 800*1200/600 = 1600 by 1200. A picture at least as tall as the screen keeps its own
			// size.
			if(th < sh){
				vw = tw*sh/th;
				vh = sh;
			}else{
				vw = tw;
				vh = th;
			}
			// The offsets below are half the overflow on each axis; continuing the example with a
			// screen width of 640 gives (1600-640)/2 = 480. Run places the picture at (offsetX -
			// fPosX, fPosY - offsetY), so at zero position it shifts right by 480, a larger fPosX
			// moves it left and a larger fPosY moves it up.
			m_StillInfo.StillTexture.width = vw;
			m_StillInfo.StillTexture.height = vh;

			// オフセット値を作る
			m_fOffsetX = (vw - sw) / 2f;
			m_fOffsetY = (vh - sh) / 2f;
		}
	}

	//------------------------------------------------------------------------
	/// <summary>
	/// アドベンチャー 実行関数
	/// </summary>
	IEnumerator Run( 	AdvCommand.CommandBase.eAction 	type, 
						string							strName,
						float							fTime = 0f,
						float							fQuake = 0f,
						float							fPosX = 0f,
						float							fPosY = 0f)
	{
		// Each call resets all three flags first, so a new action overwrites the state left by any
		// earlier one.
		m_bIsRun = true;
		m_bIsEnd = false;
		m_bIsSkip = false;
		if( type == AdvCommand.CommandBase.eAction.FADE_IN ){

			// The texture is loaded and sized before positioning, because the position uses the
			// offsets that SetCharaTexture computes.
			yield return StartCoroutine(SetCharaTexture(strName));
			// 座標設定
			m_StillObj.transform.localPosition = new Vector3( m_fOffsetX - fPosX, -(m_fOffsetY - fPosY), 0 );
			// 立絵画像を表示する
			m_StillObj.SetActive(true);
			// bIsSkip turns true only once a timed fade, move or quake has begun; SHOW and HIDE
			// never set it.
			m_bIsSkip = true;

			yield return StartCoroutine(m_StillInfo.FadeInOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN, fTime));
			
		}else
		if(type == AdvCommand.CommandBase.eAction.FADE_OUT){

			// 立絵画像を表示する
			m_StillObj.SetActive(true);
			// FADE_OUT reuses the texture already set and hides the object only after the fade
			// finishes.
			m_bIsSkip = true;
			yield return StartCoroutine(m_StillInfo.FadeInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT, fTime));
			// 立絵画像を非表示にする
			m_StillObj.SetActive(false);

		}else 
		if(type == AdvCommand.CommandBase.eAction.SHOW){
			yield return StartCoroutine(SetCharaTexture(strName));
			// 座標設定
			m_StillObj.transform.localPosition = new Vector3( m_fOffsetX - fPosX, -(m_fOffsetY - fPosY), 0 );
			
			// 立絵画像を表示する
			m_StillObj.SetActive(true);
			// ShowHide sets the final alpha directly with no fade.
			m_StillInfo.FadeInOut.ShowHide(PopupAlphaAnimation.FadeInOut.IN);
		}else
		if(type == AdvCommand.CommandBase.eAction.HIDE){
			
			// 立絵画像を非表示にする
			m_StillInfo.FadeInOut.ShowHide(PopupAlphaAnimation.FadeInOut.OUT);
			m_StillObj.SetActive(false);

		}else 
		if(type == AdvCommand.CommandBase.eAction.MOVE){
		
			m_bIsSkip = true;
			// While Time.timeScale is above 1 the duration is divided by it, e.g. 2 s at scale 4
			// becomes 0.5 s; at 1 or below it is used as given.
			if( Time.timeScale > 1f ){
				fTime = fTime / Time.timeScale;
			}
			m_StillInfo.TweenPos = TweenPosition.Begin( m_StillObj, fTime, 
								new Vector3( m_fOffsetX - fPosX, -(m_fOffsetY - fPosY), 0 ));
			
			// TweenPositionが終わるまで待ち
			while( m_StillInfo.TweenPos.enabled ){
				// The tween disables itself when done, and ActionKill disables it too, so either
				// one ends this wait.
				yield return null;
			}

		}else
		if(type ==AdvCommand.CommandBase.eAction.QUAKE){
		
			m_bIsSkip = true;
			if( Time.timeScale > 1f ){
				fTime = fTime / Time.timeScale;
			}
			// The counter is a field so that ActionKill can push it past fTime and end the shake
			// early.
			m_fTimeCount = 0;
			// The start position is saved so the shake always ends exactly where it began,
			// whichever step it stopped on.
			Vector3 vPos = m_StillObj.transform.localPosition;

			// Each 0.01 s step nudges the picture up, down, left, then right by fQuake and adds
			// 0.01 to the counter, checking after every step; fTime 0.04 gives about one full
			// cycle. WaitForSeconds follows Time.timeScale, so the steps also speed up during
			// fast-forward.
			while( m_fTimeCount < fTime ){

				m_StillObj.transform.localPosition = m_StillObj.transform.localPosition + new Vector3( 0, fQuake, 0 );
				yield return new WaitForSeconds(0.01f);
				m_fTimeCount += 0.01f;
				if( m_fTimeCount >= fTime ){
					break;
				}

				m_StillObj.transform.localPosition = m_StillObj.transform.localPosition + new Vector3( 0, -fQuake, 0 );
				yield return new WaitForSeconds(0.01f);
				m_fTimeCount += 0.01f;
				if( m_fTimeCount >= fTime ){
					break;
				}

				m_StillObj.transform.localPosition = m_StillObj.transform.localPosition + new Vector3( -fQuake, 0, 0 );
				yield return new WaitForSeconds(0.01f);
				m_fTimeCount += 0.01f;
				if( m_fTimeCount >= fTime ){
					break;
				}

				m_StillObj.transform.localPosition = m_StillObj.transform.localPosition + new Vector3( fQuake, 0, 0 );
				yield return new WaitForSeconds(0.01f);
				m_fTimeCount += 0.01f;
				if( m_fTimeCount >= fTime ){
					break;
				}
			}

			m_StillObj.transform.localPosition = vPos;
		}
		m_bIsEnd = true;
		m_bIsRun = false;
	}

	//------------------------------------------------------------------------
	/// <summary>
	/// 立ち絵アクション実行関数
	/// </summary>
	public void Action( 	AdvCommand.CommandBase.eAction 	type, 
						string							strName,
						float							fTime = 0f,
						float							fQuake = 0f,
						float							fPosX = 0f,
						float							fPosY = 0f)
	{
		// Returns at once; progress is reported only through the bIsRun, bIsEnd and bIsSkip flags.
		StartCoroutine(Run(type, strName, fTime, fQuake, fPosX, fPosY));
	}

	//--------------------------------------------------------------
	//	立ち絵演出キャンセル処理
	//--------------------------------------------------------------
	public void ActionKill( AdvCommand.CommandBase.eAction type, float fTime, float fPosX, float fPosY ){
	
		// FADE_IN and FADE_OUT stop the running fade and set its final alpha directly.
		if(type == AdvCommand.CommandBase.eAction.FADE_IN){
			m_StillInfo.FadeInOut.Kill(PopupAlphaAnimation.FadeInOut.IN);
			m_StillInfo.FadeInOut.ShowHide(PopupAlphaAnimation.FadeInOut.IN);
		}else
		if(type == AdvCommand.CommandBase.eAction.FADE_OUT){
			m_StillInfo.FadeInOut.Kill(PopupAlphaAnimation.FadeInOut.OUT);
			m_StillInfo.FadeInOut.ShowHide(PopupAlphaAnimation.FadeInOut.OUT);
		}else
		if(type == AdvCommand.CommandBase.eAction.MOVE){

			// Disabling the tween also ends Run's wait loop, and the picture is then snapped to
			// the same end point Run passed to TweenPosition.Begin.
			m_StillInfo.TweenPos.StopAllCoroutines();
			m_StillInfo.TweenPos.enabled = false;
			// 終点に設定
			Vector3 EndPos = new Vector3( m_fOffsetX - fPosX, -(m_fOffsetY - fPosY), 0 );
			m_StillInfo.TweenPos.gameObject.transform.localPosition = EndPos;

		}else
		if(type ==AdvCommand.CommandBase.eAction.QUAKE){

			// Adding fTime makes the counter reach the limit at the next check, so Run's loop
			// exits and restores the saved position; SHOW and HIDE are ignored here.
			m_fTimeCount += fTime;
		}
	}

}
