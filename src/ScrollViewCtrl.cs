/*
 * Runs an auto-advancing banner carousel that reuses three slot objects over a list of event
 * banners. SetEventData supplies the list and releases Start, which fills the slots and hooks the
 * wrap callback. Update then steps one item width in the MOVE_RIGHT direction every m_fWaitTime
 * seconds while the spring is idle, and ScrollMove also serves manual buttons. Each slot's texture
 * comes through a small least-recently-used cache keyed by banner name. Tapping a slot either
 * opens its link or stores the chosen event and jumps to the start-select or ranking scene, after
 * an optional callback coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScrollViewCtrl : MonoBehaviour {

	/// <summary>
	/// Number of slot objects reused by the wrap content; every per-slot array is sized by it.
	/// </summary>
	private const int BURNER_MAX = 3;

	private SpringPanel				m_SpringPanel;
	[SerializeField]
	private float					m_fWaitTime = 3.0f;
	/// <summary>
	/// Most net manual moves accepted while one spring motion is running; 0 turns the limit off.
	/// </summary>
	[SerializeField]
	private int						m_iScrollClickLimit = 0;

	/// <summary>
	/// Number of banners in the list; at 0, scrolling, auto-advance and slot filling all do
	/// nothing.
	/// </summary>
	[SerializeField]
	private int						m_iBurnerNum = 0;
	private List<TopReceiver.EventDataSet> m_EventDataSet = null;

	/// <summary>
	/// Accumulated spring target: each move adds one item width to it, and a finished scroll resets
	/// it to the actual position.
	/// </summary>
	[SerializeField]
	private Vector3					m_vTargetPos = new Vector3(0, 0, 0);

	/// <summary>
	/// Distance of one step, taken from the wrap content's item size in Start.
	/// </summary>
	[SerializeField]
	private float					m_fMove;
	private float					m_fNowTime;

    public delegate IEnumerator SceneCallback(SceneID eType);
    [System.NonSerialized]
    private SceneCallback m_Callback;
    public SceneCallback Callback
    {
        set
        {
            m_Callback = value;
        }
    }
    public enum eScrollMove
	{
		MOVE_LEFT,
		MOVE_RIGHT,
	};

	/// <summary>
	/// Net right-minus-left manual moves during the current spring motion.
	/// </summary>
	private int m_iCountNum;

	private GameObject[] BurnerObj		= new GameObject[BURNER_MAX];
	/// <summary>
	/// The event entry each slot currently shows; it is filled once the slot's texture has loaded
	/// and is read when the slot is tapped.
	/// </summary>
	private TopReceiver.EventDataSet[] m_ScrollEventDataList	= new TopReceiver.EventDataSet[BURNER_MAX];

	private BoxCollider[] m_BurrnerBoxCollider = new BoxCollider[BURNER_MAX];

	/// <summary>
	/// Per-slot load counter that lets a newer load for a slot supersede an older one still in
	/// flight.
	/// </summary>
	private int[] m_SlotLoadSeq = new int[BURNER_MAX];

	/// <summary>
	/// Set by SetEventData; Start waits on it.
	/// </summary>
	private bool bStart;

	/// <summary>
	/// キャッシュからテクスチャを取得する。無ければダウンロードしてキャッシュに登録する。
	/// </summary>
	/// <param name="tName">Name of URL</param>
	/// <param name="tOutput">Texture2D</param>
	/// <param name="tCache">Cache data</param>
	/// <param name="tMax">Max of Cache data</param>
	/// <returns></returns>
	private IEnumerator LoadFromCache (string tName, Texture2D[] tOutput, Dictionary<string, TextureCache> tCache, int tMax)
	{
		Texture2D tTexture = null;

		//すでにレストされていれば渡すだけ
		if (tCache.ContainsKey(tName))
		{
			tTexture = tCache[tName].texture;
			tCache[tName].time = Time.realtimeSinceStartup;
		//ダウンロード
		} else {
			Texture2D[] tData = new Texture2D[1];
			// Coroutines cannot return values, so both the loader and this method pass their
			// result back through a one-element array.
			yield return StartCoroutine(AssetBundleManager.Load<Texture2D>(tName, tData, false, false));
			tTexture = tData[0];
			// A failed load is not cached, so the next request for that name tries again; the
			// caller still receives null.
			if (tTexture != null)
			{
				AddCache(tName, tTexture, tCache, tMax);
			}
		}

		if (tOutput != null && tOutput.Length > 0)
		{
			tOutput[0] = tTexture;
		}
	}

	/// <summary>
	/// キャッシュに登録する。
	/// </summary>
	/// <param name="tName">Name of URL</param>
	/// <param name="tTexture">Texture2D</param>
	/// <param name="tCache">Cache data</param>
	/// <param name="tMax">Max of Cache data</param>
	private void AddCache (string tName, Texture2D tTexture, Dictionary<string, TextureCache> tCache, int tMax)
	{
		//現在の経過時間を取得
		float tTime = Time.realtimeSinceStartup;
		
		//すでにキャッシュがあったら上書きするだけ
		if (tCache.ContainsKey(tName))
		{
			tCache[tName].texture = tTexture;
			tCache[tName].time = tTime;
			return;
		}

		//最大を超えなければ追加するだけ
		if (tCache.Count < tMax)
		{
			tCache.Add(tName, new TextureCache(tTexture, tTime));
			return;
		}

		//最大を超えて以上消し不要なものが無くなるまで消す
		while (true)
		{
			// Each pass removes the entry whose last use is oldest and earlier than now, and
			// passes repeat until there is room. With a limit of 16 and 16 entries, one pass
			// leaves 15 and the new texture brings the count back to 16.
			string tKey = null;
			float tLeastTime = tTime;
			foreach(KeyValuePair<string, TextureCache> data in tCache)
			{
				if (data.Value.time < tLeastTime)
				{
					tKey = data.Key;
					tLeastTime = data.Value.time;
				}
			}

			if (!string.IsNullOrEmpty(tKey))
			{
				tCache.Remove(tKey);
			}

			if (tCache.Count < tMax)
			{
				break;
			}
		}
		// Lets Unity free textures that are no longer referenced after eviction.
		Resources.UnloadUnusedAssets();
		tCache.Add(tName, new TextureCache(tTexture, tTime));
	}

	/// <summary>
	/// Cache entry that pairs a texture with the realtime it was last stored or read; that time
	/// sets the eviction order.
	/// </summary>
	private class TextureCache
	{
		public Texture2D	texture;
		public float		time;

		public TextureCache(Texture2D tTexture, float tTime)
		{
			texture = tTexture;
			time = tTime;
		}
	}

	private Dictionary<string, TextureCache> m_TextureCache = new Dictionary<string, TextureCache>();
	/// <summary>
	/// Cache capacity passed to LoadFromCache.
	/// </summary>
	private int m_TextureCacheMax = 16;

	// Use this for initialization
	void Awake ()
	{
		bStart = false;

		GameObject obj = transform.FindChild ("WrapContent").gameObject;

		for (int i = 0; i < BURNER_MAX; i++)
		{
			BurnerObj [i] = obj.transform.FindChild ("Item" + i.ToString ()).gameObject;

			ButtonActionColl tBtn = BurnerObj [i].GetComponent<ButtonActionColl> ();
			// Each slot's button calls OnClickBurner with the slot index as its int argument.
			tBtn.Set ("OnClickBurner", i, ButtonActionColl.eArgumentType.INT, this.gameObject);

			m_BurrnerBoxCollider[i] = BurnerObj [i].GetComponent<BoxCollider> ();
		}

		UICenterOnChild Ucol = obj.GetComponent<UICenterOnChild>();
		// Both the centring component and the spring report completion to OnFinishScroll, which
		// keeps the target matched to where the panel stopped.
		Ucol.onFinished = new SpringPanel.OnFinished(this.OnFinishScroll);

		//なかったらSpringPanelを生成
		m_SpringPanel = this.gameObject.GetComponent<SpringPanel>();
		if (m_SpringPanel == null)
		{
			m_SpringPanel = this.gameObject.AddComponent<SpringPanel>();
		}

		m_SpringPanel.onFinished = new SpringPanel.OnFinished (OnFinishScroll);
		// The target starts at the current position, so the first move is relative to it.
		m_vTargetPos = this.transform.localPosition;
	}

	IEnumerator Start ()
	{
		//起動前待ち
		while (!bStart)
		{
			// Filling the slots needs the banner list, so Start idles here until SetEventData has
			// run.
			yield return null;
		}

		GameObject obj = transform.FindChild ("WrapContent").gameObject;

		for (int i = 0; i < BURNER_MAX; i++)
		{
			// The first fill uses the slot index as the list index, so slots 0 to 2 show banners 0
			// to 2, wrapped modulo the banner count.
			OnInitializeItem (BurnerObj [i], i, i);
		}

		UIWrapContent Wrap = obj.GetComponent<UIWrapContent>();
		Wrap.onInitializeItem = new UIWrapContent.OnInitializeItem(OnInitializeItem);

		// One step equals one item width, so each move advances exactly one banner.
		m_fMove = Wrap.itemSize;
	}

	// Update is called once per frame
	void Update ()
	{
		ScrollAuto ();
	}

	void OnDestroy()
	{
		// When OnApplicationQuit has already cleared the cache, OnDestroy skips a second clear.
		if (!m_Quit)
		{
			EndQuit();
		}
	}
	private bool m_Quit = false;
	void OnApplicationQuit()
	{
		m_Quit = true;
		EndQuit();
	}
	void EndQuit()
	{
		m_TextureCache.Clear();
	}
	/// <summary>
	/// 現在のバナーを自動遷移
	/// </summary>
	private void ScrollAuto()
	{
		//バナー無いの場合はスルー
		if (m_iBurnerNum == 0)
		{
			return;
		}

		//現在の経過時間を取得
		m_fNowTime += Time.deltaTime;

		//時間が立っていたら
		if (m_fNowTime >= m_fWaitTime)
		{

			// The timer resets even when the step is skipped because the panel is still moving, so
			// the next try comes a full wait later.
			m_fNowTime = 0;

			//移動していなかったらのみ
			if (!m_SpringPanel.enabled)
			{
				ScrollMove(eScrollMove.MOVE_RIGHT);
			}
		}
	}

	/// <summary>
	/// ボタンによる手動移動
	/// </summary>
	/// <param name="eMove">Direction.</param>
	public void ScrollMove(eScrollMove eMove)
	{
		//バナー無いの場合はスルー
		if (m_iBurnerNum == 0)
		{
			return;
		}

		//移動回数に制限があったら
		if (m_iScrollClickLimit > 0)
		{
			//移動していたら
			if (m_SpringPanel.enabled)
			{
				// While the spring is moving, right adds one and left subtracts one. With a limit
				// of 2, the click that starts a move plus two more during it go through, and the
				// next one is dropped.
				if (eMove == eScrollMove.MOVE_RIGHT)
				{
					m_iCountNum++;
				}
				else
				{
					m_iCountNum--;
				}

				//更新後の回数
				int iCount = System.Math.Abs(m_iCountNum);

				//回数の上限より上になったら
				if (iCount > m_iScrollClickLimit)
				{
					//キャンセル
					return;
				}
				//停止していたら
			}
			else
			{
				// Once the panel has stopped, the count restarts from zero and this move is not
				// counted.
				m_iCountNum = 0;
			}
		}	

		//移動量
		float fMove = m_fMove;

		//右方向であれば-（反対に動かす）
		if (eMove == eScrollMove.MOVE_RIGHT)
		{
			// Showing the next banner to the right means shifting the panel left, so the offset is
			// negated.
			fMove *= -1;
		}
	
		//現在の位置に移動量を足した数をターゲットに
		m_vTargetPos.x += fMove;

		//ターゲット地点へ移動
		m_SpringPanel = SpringPanel.Begin(this.gameObject, m_vTargetPos, 10.0f, 0.01f);
	}

	/// <summary>
	/// 移動完了した位置をターゲットポジションに設定する
	/// </summary>
	private void OnFinishScroll()
	{
		// Later moves then start from where the panel actually stopped rather than from the last
		// computed target.
		m_vTargetPos = this.transform.localPosition;
	}

	/// <summary>
	/// バナーのボタンを押されたときのコールバック
	/// </summary>
	/// <param name="obj">Obj.</param>
    private void OnClickBurner(object obj)
    {
		// obj is the slot index bound in Awake, not an index into the banner list.
		int id = (int)obj;

        // A direct-link banner with a URL only opens that URL and skips scene selection.
        if (m_ScrollEventDataList[id].DirectLinkFlg && !string.IsNullOrEmpty(m_ScrollEventDataList[id].InformationLinkUrl))
        {
            Application.OpenURL(m_ScrollEventDataList[id].InformationLinkUrl);
            return;
        }

        int iSelectId = m_ScrollEventDataList[id].EventID;

        //選択したイベントのIDを保存
        Applications.Instance.AppUserData.iVoiceStartSelectId = iSelectId;
        // For events, both selection entries get the chapter and scene from the table row for the
        // chosen id; any other information type jumps to the ranking scene instead.
        if (m_ScrollEventDataList[id].InformationType == TopReceiver.eInformationType.EVENT)
        {
            // パート選択は ScriptInfoSelect[0]、「次回から表示しない」は [1] の、どちらも同じ行のシーンから始まる
            TableData.VoiceStartSelectSerifTableData tSerifData = TableData.VoiceStartSelectSerifTableDataManager.Instance.GetData(iSelectId);
            for (int i = 0; i < 2; ++i)
            {
                AppUserData.ScriptInfo tInfo = new AppUserData.ScriptInfo();
                tInfo.iChapterId = tSerifData.iChapterId;
                tInfo.iSceneId = tSerifData.iSceneId;
                Applications.Instance.AppUserData.ScriptInfoSelect[i] = tInfo;
            }
        }

        // シーンのJump先を設定
        SceneID eSceneId = (m_ScrollEventDataList[id].InformationType == TopReceiver.eInformationType.EVENT ? SceneID.VOICE_PART_START_SELECT : SceneID.VOICE_PART_RANKING);

        StartCoroutine(SceneJump(eSceneId));
    }
    
    private IEnumerator SceneJump(SceneID sceneID)
    {
        if(m_Callback != null)
        {
            // The scene jump request is sent only after the callback coroutine completes.
            yield return StartCoroutine(m_Callback(sceneID));
        }
        Applications.Instance.SendMessage("SceneJump", sceneID); // シーン遷移要求を送る
    }

    

    /// <summary>
    /// コールバックを受けて呼ばれる
    /// すでに存在するものはリロードされる。
    /// </summary>
    /// <param name="obj">チェックするオブジェクト</param>
    /// <param name="wrapId">UIWrapContent から渡される Index</param>
    /// <param name="realId">List から数えた数</param>
    private void OnInitializeItem(GameObject obj, int wrapId, int realId)
	{
		// This runs as a coroutine because the texture may have to be downloaded first.
		StartCoroutine (InitializeItem (obj, wrapId, realId));
	}

	private IEnumerator InitializeItem(GameObject obj, int wrapId, int realId)
	{
		//バナー合った時
		if (m_iBurnerNum > 0)
		{
			// Labelコンポーネントを取得（子から取得する）
			UILabel uiLabel = obj.transform.FindChild("UILabel").GetComponent<UILabel>();

			//子から情報を取得する
			UITexture uiTexture = obj.transform.FindChild("UISlicedSprite").GetComponent<UITexture>();

			// 配列の要素番号を計算
			int Num = (realId % m_iBurnerNum);

			// 計算結果が負の場合は補正する
			if (Num < 0) {
				// C# % keeps the sign of realId: with 3 banners, realId -1 gives -1, which is
				// corrected here to 2, while realId 4 gives 1 directly.
				Num = m_iBurnerNum + Num;
			}

			// If the wrap reuses this slot before the load returns, the counter moves on and this
			// older load exits without touching the slot, so a stale banner cannot overwrite a
			// newer one.
			int tSeq = ++m_SlotLoadSeq[wrapId];
			Texture2D[] tTexture = new Texture2D[1];
			yield return StartCoroutine(LoadFromCache(m_EventDataSet[Num].BannerName, tTexture, m_TextureCache, m_TextureCacheMax));
			if (tSeq != m_SlotLoadSeq[wrapId])
			{
				yield break;
			}
			uiTexture.mainTexture = tTexture[0];

            uiLabel.text = " ";

			// Recording the entry only now keeps a tap matched to the banner that is actually
			// shown.
			m_ScrollEventDataList[wrapId] = m_EventDataSet[Num];
		}
	}

	/// <summary>
	/// バナーリストを受け取る
	/// </summary>
	/// <param name="dataSet">受け取るデータ</param>
	public void SetEventData(List<TopReceiver.EventDataSet> dataSet)
	{
        m_EventDataSet = dataSet;

		if (m_EventDataSet != null)
		{
			m_iBurnerNum = m_EventDataSet.Count;
            // A single placeholder banner leaves the slots visible but disables their colliders,
            // so they cannot be tapped.
            if (dataSet.Count == 1)
            {
                if (dataSet[0].BannerName == StaticDataInfo.STR_BANNER_NONE)
                {
                    for (int i = 0; i < BURNER_MAX; i++)
                    {
                        m_BurrnerBoxCollider[i].enabled = false;
                    }
                }
            }
        }
		else
		{
			// With no list, the slot objects are destroyed, and the zero count keeps the other
			// methods from touching them.
			m_iBurnerNum = 0;
			for (int i = 0; i < BURNER_MAX; i++)
			{
				Destroy (BurnerObj [i]);
			}
		}
		// Releases Start, so this call is required before the slots are ever filled.
		bStart = true;
	}
}
