/*
 * Drives the character layers of an adventure scene, where each entry of m_TextObj is one layer
 * holding a body texture and a face texture under a fade animation. Action starts the Run
 * coroutine for one layer. Run sets that layer's run, end and skip flags and loads textures
 * through a small least-recently-used cache keyed by asset name. It then fades, shows or hides
 * instantly, tweens a move or shakes the layer, and finally marks the layer as ended. ActionKill
 * cuts an action short, and Start must run before any Action because it builds the per-layer
 * arrays and hides every layer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdvCharaManager : SingletonMonoBehaviour<AdvCharaManager>
{
    /// <summary>
    /// One layer's display parts: the fade component on the layer object, the body and face
    /// textures under it, the tween made by the last move, and the name the layer was last shown
    /// under, which GetIdToName matches.
    /// </summary>
    class FadeInfo
    {
        public PopupAlphaAnimation          FadeInOut;              // キャラクターを色々起動させるやつ
        public UITexture                    uiTextureBoby;
        public UITexture                    uiTextureFace;
        public TweenPosition                m_TweenPos;             // キャラの移動を行う
        public string                       strName;                // キャラの名前	
    }

	/// <summary>
	/// Cache entry pairing a loaded texture with the real time it was last stored or read; AddCache
	/// evicts by the oldest time.
	/// </summary>
	class TextureCache{
		public Texture2D texture;
		public float time;

		public TextureCache(Texture2D tTexture, float tTime){
			texture = tTexture;
			time = tTime;
		}
	}

    [SerializeField]
    private GameObject[]                m_TextObj = new GameObject[2];

    private FadeInfo[]					m_FadeInfo;				// 上記のクラス
    private bool []						m_bIsRun;					// 自身の処理が実行中かどうか
    private bool []						m_bIsEnd;					// コマンドの処理が終わっているかどうかの判定用（コマンドから参照する関係上）
    private bool []						m_bIsSkip;					// 処理のスキップをさせてもOKかチェックする
    /// <summary>
    /// Replaced in Start by layer 0's local position; shows, fade-ins and moves place a layer at
    /// this base plus the command's X and Y.
    /// </summary>
    private Vector3                     vOffsetPos = new Vector3( 0.0f , 0.0f , 0.0f );
    
    /// <summary>
    /// Elapsed time of the running shake; one counter for all layers, which ActionKill raises to
    /// end a shake early.
    /// </summary>
    private float                       m_fTimeCount;                   //Timerを計算する
    /// <summary>
    /// Set on application quit so OnDestroy does not run the cleanup a second time.
    /// </summary>
    private bool                        m_Quit;

	private Dictionary<string, TextureCache> m_TextureCache = new Dictionary<string, TextureCache>();
	/// <summary>
	/// Above 16 textures, adding a new name first evicts the least recently used entries.
	/// </summary>
	private int m_TextureCacheMax = 16;


	public bool bIsRun( int iLayer ) {	return m_bIsRun[iLayer];	}
	/// <summary>
	/// True while any layer's Run coroutine has not finished; the controller waits on this before
	/// moving on.
	/// </summary>
	public bool bIsRunAll()
	{
		for ( int i = 0 ; i < m_bIsRun.Length ; ++i )
		{
			if ( m_bIsRun[i] )
			{
				return true;
			}
		}
		return false;
	}
	public bool bIsEnd( int iLayer ) {	return m_bIsEnd[iLayer];	}
	public bool bIsSkip( int iLayer ) {	return m_bIsSkip[iLayer];	}

	// キャッシュを使って読み込む
	IEnumerator LoadFromCache(string tName, Texture2D[] tOutput, Dictionary<string, TextureCache> tCache, int tMax){

		// A hit refreshes the entry's time so it counts as recently used; the texture, or null
		// after a failed load, is handed back in slot 0 of tOutput because a coroutine cannot
		// return a value.
		Texture2D tTexture = null;
		if(tCache.ContainsKey(tName)){
			tTexture = tCache[tName].texture;
			tCache[tName].time = Time.realtimeSinceStartup;
		}else{
			Texture2D[] tData = new Texture2D[1];
			// A miss loads from the asset bundle and caches the result only when a texture came
			// back, so a failed load is tried again on the next request for that name.
			yield return StartCoroutine(AssetBundleManager.Load<Texture2D>(tName, tData, false, false));
			tTexture = tData[0];
			if(tTexture != null){
				AddCache(tName, tTexture, tCache, tMax);
			}
		}

		// With a null or empty output array the texture is still loaded and cached, only not
		// handed back.
		if(tOutput != null && 0 < tOutput.Length){
			tOutput[0] = tTexture;
		}
	}

	/// <summary>
	/// A known name is overwritten in place with a fresh time; under the limit a new entry is
	/// added; otherwise the loop removes the entry with the oldest time on each pass until there is
	/// room. For example, with 16 entries the one read longest ago goes, leaving 15, and the new
	/// texture makes 16 again.
	/// </summary>
	void AddCache(string tName, Texture2D tTexture, Dictionary<string, TextureCache> tCache, int tMax){

		float tTime = Time.realtimeSinceStartup;

		if(tCache.ContainsKey(tName)){
			tCache[tName].texture = tTexture;
			tCache[tName].time = tTime;
			return;
		}

		if(tCache.Count < tMax){
			tCache.Add(tName, new TextureCache(tTexture, tTime));
			return;
		}

		while(true){
			string tKey = null;
			// Starting the search at the current time means only entries stamped strictly earlier
			// can be picked for removal.
			float tBufTime = tTime;
			foreach(KeyValuePair<string, TextureCache> tData in tCache){
				if(tData.Value.time < tBufTime){
					tKey = tData.Key;
					tBufTime = tData.Value.time;
				}
			}
			
			if(!string.IsNullOrEmpty(tKey)){
				tCache.Remove(tKey);
			}
			
			if(tCache.Count < tMax){
				break;
			}
		}
		
		// Eviction only drops dictionary references; this asks Unity to free assets nothing else
		// still references.
		Resources.UnloadUnusedAssets();
		
		tCache.Add(tName, new TextureCache(tTexture, tTime));
	}

    void Start()
	{
        // キャラクターの数は2固定
        int iCharaMax = m_TextObj.Length;
        m_bIsRun    = new bool[iCharaMax];       // 自身の処理が実行中かどうか
        m_bIsEnd    = new bool[iCharaMax];       // コマンドの処理が終わっているかどうかの判定用（コマンドから参照する関係上）
        m_bIsSkip   = new bool[iCharaMax];       // 処理のスキップをさせてもOKかチェックする

        // Every layer object is hidden at start, so GetShowOkId sees all layers as free.
        this.m_FadeInfo = new FadeInfo[iCharaMax];
        for (int i = 0; i < iCharaMax; ++i)
        {
            this.m_bIsRun[i] = false;
            this.m_bIsEnd[i] = false;
            this.m_bIsSkip[i] = false;

            this.m_FadeInfo[i] = new FadeInfo();
            this.m_FadeInfo[i].FadeInOut        = this.m_TextObj[i].GetComponent<PopupAlphaAnimation>();
            this.m_FadeInfo[i].uiTextureFace    = m_TextObj[i].transform.FindChild("TextureFace").GetComponent<UITexture>();
            this.m_FadeInfo[i].uiTextureBoby    = m_TextObj[i].transform.FindChild("TextureBoby").GetComponent<UITexture>();

            this.m_FadeInfo[i].FadeInOut.gameObject.SetActive(false);
        }
        // The base position comes from layer 0 alone, and all layers use it as the origin for
        // their X and Y offsets.
        vOffsetPos = this.m_FadeInfo[0].FadeInOut.gameObject.transform.localPosition;
    }

    void Update()
	{
	}

    // 終了処理
    void OnDestroy () {
        // OnDestroy also follows a quit, so the flag stops EndQuit running twice.
        if(!m_Quit) {
            EndQuit();
        }
    }

    void OnApplicationQuit() {
        m_Quit = true;
        EndQuit();
    }

    /// <summary>
    /// Drops every cached texture, then lets Unity unload the assets left unreferenced.
    /// </summary>
    void EndQuit() {
		m_TextureCache.Clear();
		Resources.UnloadUnusedAssets ();
    }

    /// <summary>
    /// ずっと非表示 or 非表示時間がある間を探す
    /// </summary>
    private int GetShowOkId()
	{
        // Returns the first layer whose object is inactive in the hierarchy, or -1 when every
        // layer is showing.
        int iId = -1;       // 戻り値用

        // キャラ毎に調べていく
        for (int i = 0; i < this.m_FadeInfo.Length; ++i )
        {
            if (!this.m_FadeInfo[i].FadeInOut.gameObject.activeInHierarchy)
            {
                iId = i;        // 見つけた
                break;          // 探索を終了
            }
        }
        return iId;
    }

	/// <summary>
    /// 名前が一致するものを探す
    /// </summary>
    private int GetIdToName( string strName)
	{
        // Only active layers match, so a hidden layer keeps its old name but is never found; -1
        // when no layer matches.
        int iId = -1;       // 戻り値用

        // キャラ毎に調べていく
        for ( int i = 0 ; i < this.m_FadeInfo.Length ; ++i )
		{
            if ( this.m_FadeInfo[i].FadeInOut.gameObject.activeInHierarchy  && this.m_FadeInfo[i].strName == strName )
			{
                iId = i;        // 見つけた
                break;          // 探索を終了
            }
        }
        return iId;
    }

    // テクスチャを読み込んで表示にセットする
    private IEnumerator SetCharaTexture( int iLayer, string strBodyPath , string strFacePath )
    {
        // データ取得する
        Texture2D[] tTexture = new Texture2D[1];
		// Body and face load in turn into the same one-slot array, so each result is copied out
		// before the next load overwrites it.
		yield return StartCoroutine(LoadFromCache(strBodyPath, tTexture, m_TextureCache, m_TextureCacheMax));
		Texture2D tBodyTexture = tTexture[0];

		yield return StartCoroutine(LoadFromCache(strFacePath, tTexture, m_TextureCache, m_TextureCacheMax));
		Texture2D tFaceTexture = tTexture[0];

        // UI表示
        m_FadeInfo[iLayer].uiTextureBoby.mainTexture = tBodyTexture;
        m_FadeInfo[iLayer].uiTextureFace.mainTexture = tFaceTexture;
        // A body or face that failed to load leaves the sizes and the face's place as they were.
        if (tBodyTexture == null || tFaceTexture == null)
        {
            yield break;
        }

        Vector3     vPos = m_FadeInfo[iLayer].uiTextureFace.gameObject.transform.localPosition;
        // The face sits at a local y equal to the body texture's pixel height, for example 600 for
        // a 600-pixel-tall body.
        vPos.y = m_FadeInfo[iLayer].uiTextureBoby.mainTexture.height;
        m_FadeInfo[iLayer].uiTextureFace.gameObject.transform.localPosition = vPos;

        // サイズを合わせる
        m_FadeInfo[iLayer].uiTextureBoby.width  = m_FadeInfo[iLayer].uiTextureBoby.mainTexture.width;
        m_FadeInfo[iLayer].uiTextureBoby.height = m_FadeInfo[iLayer].uiTextureBoby.mainTexture.height;
        Debug.Log (" Boby w = " + m_FadeInfo[iLayer].uiTextureBoby.width + " h = " + m_FadeInfo[iLayer].uiTextureBoby.height );
        // サイズを合わせる
        m_FadeInfo[iLayer].uiTextureFace.width  = m_FadeInfo[iLayer].uiTextureFace.mainTexture.width;
        m_FadeInfo[iLayer].uiTextureFace.height = m_FadeInfo[iLayer].uiTextureFace.mainTexture.height;
        Debug.Log (" Face w = " + m_FadeInfo[iLayer].uiTextureFace.width + " h = " + m_FadeInfo[iLayer].uiTextureFace.height );
    }


    // 実際に動かす
    private IEnumerator Run( AdvCommand.CommandBase.eAction type , string strName , string strBodyPath, string strFacePath, int iLayer , float fTime = 0.0f,float fQuake = 0.0f, float fPosX = 0.0f, float fPosY = 0.0f )
	{
        // 実行中フラグを所定の位置にあげる
        this.m_bIsRun[iLayer]   = true;              
        // Flags reset on every call: skip goes true only once a fade, move or shake begins, and
        // every branch ends by setting end true and then run false.
        this.m_bIsEnd[iLayer]   = false;
        this.m_bIsSkip[iLayer]  = false;

        //フェードイン
        if (type == AdvCommand.CommandBase.eAction.FADE_IN)
		{
            //テクスチャ読込
			yield return StartCoroutine( SetCharaTexture( iLayer , strBodyPath , strFacePath ) );
            
            // Target is the base plus offsets; for example, base (0,-100,0) with fPosX 200 and
            // fPosY 0 gives (200,-100,0).
            Vector3 vPos = new Vector3( vOffsetPos.x + fPosX , vOffsetPos.y + fPosY , vOffsetPos.z );
            // ここで座標を変更 
            this.m_FadeInfo[iLayer].FadeInOut.gameObject.transform.localPosition = vPos;
            // The name is stored before activation so GetIdToName can find this layer once it is
            // visible.
            this.m_FadeInfo[iLayer].strName = strName;
            this.m_FadeInfo[iLayer].FadeInOut.gameObject.SetActive(true);

            this.m_bIsSkip[iLayer]      = true;
			// Waiting here keeps the end flag down until the fade-in finishes.
			yield return StartCoroutine(this.m_FadeInfo[iLayer].FadeInOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN, fTime));
		}
		else if (type == AdvCommand.CommandBase.eAction.FADE_OUT)
		{                
            //フェードアウト
            if (this.m_FadeInfo[iLayer].FadeInOut.gameObject.activeSelf)
            {
                // Only a layer that is active fades out; otherwise Run goes straight to the end
                // flags without waiting.
                this.m_bIsSkip[iLayer] = true;
                yield return StartCoroutine(this.m_FadeInfo[iLayer].FadeInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT, fTime));
                // Deactivating after the fade marks the layer as free again for GetShowOkId.
                this.m_FadeInfo[iLayer].FadeInOut.gameObject.SetActive(false);
            }
        }
        else if (type == AdvCommand.CommandBase.eAction.SHOW)
		{
            //即表示
            yield return StartCoroutine(SetCharaTexture(iLayer, strBodyPath, strFacePath));
            
            Vector3 vPos = new Vector3( vOffsetPos.x + fPosX , vOffsetPos.y + fPosY , vOffsetPos.z );
            // ここで座標を変更 
            this.m_FadeInfo[iLayer].FadeInOut.gameObject.transform.localPosition = vPos;
            // ShowHide sets the final visibility at once, with no fade and no skip flag.
            this.m_FadeInfo[iLayer].FadeInOut.ShowHide(PopupAlphaAnimation.FadeInOut.IN);

            this.m_FadeInfo[iLayer].FadeInOut.gameObject.SetActive(true);
        }
        else if (type == AdvCommand.CommandBase.eAction.HIDE)
		{
            //即消去
            this.m_FadeInfo[iLayer].FadeInOut.ShowHide(PopupAlphaAnimation.FadeInOut.OUT);
            this.m_FadeInfo[iLayer].FadeInOut.gameObject.SetActive(false);
        }
		// 移動？
		else if(type == AdvCommand.CommandBase.eAction.MOVE)
		{
			this.m_bIsSkip[iLayer]      = true;
			// A zero duration becomes 0.2 seconds, and above normal game speed it is divided by
			// timeScale, so 0.4 at timeScale 2 becomes 0.2.
			if ( fTime == 0.0f ) { fTime = 0.2f; }
			//Idle時間を飛ばして処理を行う
			if (Time.timeScale > 1.0f) { fTime /= Time.timeScale; }
            
            Vector3 vPos = new Vector3( vOffsetPos.x + fPosX , vOffsetPos.y + fPosY , vOffsetPos.z );
            // The returned tween is kept so ActionKill can disable it; the loop polls each frame
            // until the tween has turned itself off.
            this.m_FadeInfo[iLayer].m_TweenPos = TweenPosition.Begin( this.m_FadeInfo[iLayer].FadeInOut.gameObject , fTime , vPos );

            // 終わるまで待つ
            while ( this.m_FadeInfo[iLayer].m_TweenPos.enabled ) { yield return null; }
		}
		// 震動？
		else if( type == AdvCommand.CommandBase.eAction.QUAKE )
		{
			this.m_bIsSkip[iLayer]      = true;

			//Idle時間を飛ばして処理を行う
			if (Time.timeScale > 1.0f) { fTime /= Time.timeScale; }

			// Each pass steps up, down, left, then right, waiting 0.01 seconds and adding 0.01 to
			// the counter after each step, and checks the limit after every step, so a shake can
			// stop mid-cycle.
			m_fTimeCount = 0.0f;
			// The starting position is saved so the layer always ends where it began, even when
			// stopped between steps.
			Vector3 vPos = this.m_FadeInfo[iLayer].FadeInOut.gameObject.transform.localPosition;
			while ( m_fTimeCount < fTime )
			{
				this.m_FadeInfo[iLayer].FadeInOut.gameObject.transform.localPosition += new Vector3( 0 , fQuake , 0 );
				yield return new WaitForSeconds( 0.01f );
				m_fTimeCount += 0.01f;
				
				if ( m_fTimeCount >= fTime)
				{
					break;
				}
				
				this.m_FadeInfo[iLayer].FadeInOut.gameObject.transform.localPosition += new Vector3( 0 , -fQuake , 0 );
				yield return new WaitForSeconds( 0.01f );
				m_fTimeCount += 0.01f;
				
				if ( m_fTimeCount >= fTime)
				{
					break;
				}
				
				this.m_FadeInfo[iLayer].FadeInOut.gameObject.transform.localPosition += new Vector3( -fQuake , 0 , 0 );
				yield return new WaitForSeconds( 0.01f );
				m_fTimeCount += 0.01f;
				
				if ( m_fTimeCount >= fTime)
				{
					break;
				}
				
				this.m_FadeInfo[iLayer].FadeInOut.gameObject.transform.localPosition += new Vector3( fQuake , 0 , 0 );
				yield return new WaitForSeconds( 0.01f );
				m_fTimeCount += 0.01f;
				
				if ( m_fTimeCount >= fTime)
				{
					break;
				}
			}
			// 座標を戻す
			this.m_FadeInfo[iLayer].FadeInOut.gameObject.transform.localPosition = vPos;
		}		

        // 完了フラグを戻す
        this.m_bIsEnd[iLayer]   = true;
        this.m_bIsRun[iLayer]   = false;
        
        Debug.Log("キャラクターマネージャ完了:" + iLayer);
    }

    // 開始に使うコール
    public void Action( AdvCommand.CommandBase.eAction type , string strName , string strBodyPath, string strFacePath,int iLayer , float fTime = 0.0f,float fQuake = 0.0f, float fPosX = 0.0f, float fPosY = 0.0f)
	{
        // コルーチンの起動
        StartCoroutine( Run( type , strName , strBodyPath , strFacePath , iLayer , fTime , fQuake ,fPosX ,fPosY));
    }

    // 強制的に終わらせる
    public void ActionKill( AdvCommand.CommandBase.eAction type,int iLayer, float fTime, float fPosX, float fPosY)
	{
        // Fades are killed and snapped to their final visibility; a move's tween is disabled and
        // the layer placed at the target computed as in Run; a shake's counter is pushed past its
        // limit so Run leaves the loop at its next check. Run still sets the end flags itself.
        if (type == AdvCommand.CommandBase.eAction.FADE_IN)
        {
            this.m_FadeInfo[iLayer].FadeInOut.Kill( PopupAlphaAnimation.FadeInOut.IN );
            this.m_FadeInfo[iLayer].FadeInOut.ShowHide(PopupAlphaAnimation.FadeInOut.IN);
		}
		else if (type == AdvCommand.CommandBase.eAction.FADE_OUT)
		{
            this.m_FadeInfo[iLayer].FadeInOut.Kill( PopupAlphaAnimation.FadeInOut.OUT );
            this.m_FadeInfo[iLayer].FadeInOut.ShowHide(PopupAlphaAnimation.FadeInOut.OUT);
		}
		else if ( type == AdvCommand.CommandBase.eAction.MOVE )
		{
			this.m_FadeInfo[iLayer].m_TweenPos.enabled = false;
			Vector3 vPos = new Vector3( vOffsetPos.x + fPosX , vOffsetPos.y + fPosY , vOffsetPos.z );
			this.m_FadeInfo[iLayer].FadeInOut.gameObject.transform.localPosition = vPos;		// 移動先を強制的に終わらせる
		}
		else if ( type == AdvCommand.CommandBase.eAction.QUAKE )
		{
			// The counter is never negative, so adding the full duration brings it to at least the
			// limit Run checks against.
			m_fTimeCount += fTime;	// 無理やり終了させる
		}
    }
}
