/*
 * Runs the download screen shown before the next scene. Start resets the gauge, runs the asset
 * bundle version update only when no next scene is queued, waits for the tables, and preloads
 * three sample voices per character button. It then fills each button's labels and image, fades
 * the panel in and starts Execute. Execute sizes one file's share of the gauge, downloads pending
 * asset bundles and then movies, and jumps to m_App.NextSceneId. Both download loops retry a
 * failed file until it succeeds, pausing on an error dialog whose callback clears m_ErrorDialog.
 * m_iCount is the completed-file index shared by both loops and UpdateProgress.
 */
using System.Collections;
using TableData;
using UnityEngine;

/// <summary>
/// ダウンロード画面
/// </summary>
public class LoadingToDLScene: BaseScene
{
    /// <summary>ロード中パネル</summary>
    [SerializeField]
    private PopupAlphaAnimation DLWinInOut;
    /// <summary>プログレスバー</summary>
    [SerializeField]
    UISlider m_uiSliderDLBar;
    /// <summary>パーセンテージ表示ラベル</summary>
    [SerializeField]
    UILabel m_uiLabelRate;
	
	[SerializeField]
	DLCharaScrollCtrl m_CharaScrollCtrl = null;

    /// <summary>キャラ選択のための各キャラのセリフボタン</summary>
    [SerializeField]
    ButtonActionColl[] m_CharaVoiceButton;
    
    int m_OldCharacterNumber; // 前回のキャラ番号[0-3]
    int m_VoiceNumber; // 選択キャラのボイス番号[0-2]
	
	/// <summary>
	/// Fraction of the gauge one file occupies, set to 1 / total file count in Execute.
	/// </summary>
	float m_fRange;
	/// <summary>
	/// Count of files treated as finished; it starts at total minus pending, so files already
	/// present fill the gauge from the outset.
	/// </summary>
	int m_iCount;
    bool m_Quit;
    /// <summary>
    /// True while the download error dialog is open; the download loops spin on it and
    /// OnClickOfDLError clears it.
    /// </summary>
    bool m_ErrorDialog;

	IEnumerator Start()
	{
        if (m_uiSliderDLBar != null && m_uiLabelRate != null)
        {
            m_uiSliderDLBar.value = 0;
            m_uiLabelRate.text = ((int)(m_uiSliderDLBar.value * 100)).ToString();
        }
        m_App.ShowHideLoading(true);
		
        // 表示を始める
		StartOn();

        // The version update runs only when no next scene is queued; SceneJump resets NextSceneId
        // to NONE after jumping.
        if (m_App.NextSceneId == SceneID.NONE)
        {
            yield return StartCoroutine(AssetbundleVerManager.Instance.AssetbundleVerUpdate());
        }

		// テーブルの初期化
		while ( !TebleManager.Instance.bLoading ) yield return null;
        
        // キャラ説明文のロード
        m_OldCharacterNumber = -1;
        m_VoiceNumber = 0;
        // Room for six voices per character button, while three sample voices per character are
        // loaded below.
        SoundManager.Instance.voiceCacheMax = m_CharaVoiceButton.Length * 6;
        for (int i = 0; i < m_CharaVoiceButton.Length; ++i)
        {
            // Table data is fetched by button index, so the button array order must match the
            // character table ids.
            CharaInfoTableData charaData = CharaInfoTableDataManager.Instance.GetData(i);
            // Exactly three sample voices are loaded, matching the 0-2 cycle in
            // OnClickVoicePlayButton.
            for (int j = 0; j < 3; ++j)
            {
                yield return StartCoroutine(SoundManager.Instance.LoadVoice(charaData.strSampleVoice[j]));
            }
        }
        
        for (int i = 0; i < m_CharaVoiceButton.Length; ++i)
        {
            CharaInfoTableData charaData = CharaInfoTableDataManager.Instance.GetData(i);
            // The button index i is passed back as the INT argument to OnClickVoicePlayButton.
            m_CharaVoiceButton[i].Set("OnClickVoicePlayButton", i, ButtonActionColl.eArgumentType.INT, gameObject);
            Transform trans = m_CharaVoiceButton[i].transform.FindChild("CharaIntroductionBox");

            UILabel uiLabelName = trans.FindChild("CharaNameLabel").GetComponent<UILabel>();
            uiLabelName.text = charaData.strCharaName;

            UILabel uiLabelRuby = trans.FindChild("CharaNameRubyLabel").GetComponent<UILabel>();
            uiLabelRuby.text = charaData.strCharaNameRuby;

            UILabel uiLabelInfo = trans.FindChild("InfoLabel").GetComponent<UILabel>();
            uiLabelInfo.text = charaData.strCharaInfoDL;

            UILabel uiLabelCvName = trans.FindChild("CVLabel").GetComponent<UILabel>();
            uiLabelCvName.text = charaData.strCvName;

            Transform uiCharImage = m_CharaVoiceButton[i].transform.FindChild("CharImage");
            // A button without a CharImage child keeps its labels; only its image load is skipped.
            if (!uiCharImage) continue;
            UITexture uiCharTexture = uiCharImage.GetComponent<UITexture>();
            
            // One-element array used as the output slot that the Load coroutine fills, since an
            // iterator cannot return a value.
            Texture2D[] charTex = new Texture2D[1];
            yield return StartCoroutine(AssetBundleManager.Load<Texture2D>(charaData.strDLBackGroundImageName, charTex));
            uiCharTexture.mainTexture = charTex[0];
        }
		
		// ダウンロード画面を表示
        yield return StartCoroutine(DLWinInOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN));

        m_App.ShowHideLoading(false);

        if (DLWinInOut != null)
        {
            Transform tTrans = DLWinInOut.transform.FindChild("LoadingObject/LoadingRunSprite");
            if (tTrans != null)
            {
                Animator tAnim = tTrans.GetComponent<Animator>();
                if (tAnim != null)
                {
                    // Plays the loading animation at 1.5x speed while downloads run.
                    tAnim.speed = 1.5f;
                }
            }
        }

		StartOff();
		
		// ダウンロード開始
        StartCoroutine(Execute());
	}

    IEnumerator Execute()
    {
        // 全ファイル数
        int tNeed = AssetBundleManager.assetBundleFileNameList.Count + AssetBundleManager.movieFileNameList.Count;
        // Full count of bundles plus movies; tNeed is the part still to download.
        int tFull = AssetBundleManager.GetFirstAssetBundleCount() + AssetBundleManager.GetFirstMovieCount();

        // 範囲
		m_fRange = 1f / tFull;
		// Example: tFull 10 and tNeed 4 give m_fRange 0.1 and m_iCount 6, so the gauge starts at
		// 60%.
		m_iCount = tFull - tNeed;

        if (AssetBundleManager.assetBundleFileNameList.Count > 0)
        {
    		// アセットバンドルのダウンロード
    		yield return StartCoroutine(DownloadAssetBundleFile());
        }

        if (AssetBundleManager.movieFileNameList.Count > 0)
        {
    		// 動画のダウンロード
    		yield return StartCoroutine(DownloadMoveFile());
        }
		
        // A range of 0 makes UpdateProgress set the gauge to 100% before the jump.
        UpdateProgress(0, 0, 0);

		// 待つ
		yield return null;

		// スキップ停止
		StartOn();

		// ジャンプ
		yield return StartCoroutine(SceneJump());

		// スキップ再開
		StartOff();
    }

    void OnDestroy()
    {
        if (false == m_Quit)
        {
            EndQuit();
        }
    }

    void OnApplicationQuit()
    {
        m_Quit = true;
        EndQuit();
    }

    /// <summary>アセットバンドルのダウンロード</summary>
	IEnumerator DownloadAssetBundleFile()
	{
        // Waits while AssetBundleManager holds lockFlag before reading the file list.
        while (AssetBundleManager.lockFlag)
        {
            yield return null;
        }

		int l = AssetBundleManager.assetBundleFileNameList.Count;
		// Timeout in seconds without any change in progress; the timer restarts whenever progress
		// moves.
		float tLimitTime = 30f;
		string tErrorMessage = null;
		
		for ( int i = 0; i < l; i++ )
		{
			// キャッシュが有効になるまで待つ
			while ( false == Caching.ready ) yield return null;
		
			string tName = AssetBundleManager.assetBundleFileNameList[i];
			int tVersion = AssetBundleManager.GetVersion(tName);
			string tPath = AssetBundleManager.GetUrlOfAssetBundle(tName);
			
			// ファイルがキャッシュされているか
			if ( !Caching.IsVersionCached(tPath, tVersion) )
			{
				while (true)
				{
					tErrorMessage = null;
					
                    m_ErrorDialog = false;
					
					// 開始時間
					float tStartTime = Time.realtimeSinceStartup;
					
					// 進行具合確認用
					float tProgress = 0f;

                    // 時間を追加
                    string tTime = "?time=" + StaticDataURL.GetClientTime();

					// ダウンロード開始
					WWW tWWW = WWW.LoadFromCacheOrDownload(tPath + tTime, tVersion);
					// Each frame the gauge shows m_iCount whole files plus the current file's
					// fraction.
					while ( !tWWW.isDone )
					{
                        UpdateProgress(m_iCount, tWWW.progress, m_fRange);
                        
						// エラーの場合
						if ( !string.IsNullOrEmpty(tWWW.error) )
						{
							tErrorMessage = tWWW.error;
							break;
						}

						// 制限時間を超えた場合
						if ( Time.realtimeSinceStartup - tStartTime > tLimitTime )
						{
							tErrorMessage = "Time Out";
							break;
						}
						
						// 経過時間
						float tProgressNow = tWWW.progress;
						// Any change in progress resets the start time, so only a 30 second stall
						// counts as Time Out.
						if ( tProgressNow != tProgress )
						{
							tProgress = tProgressNow;
							tStartTime = Time.realtimeSinceStartup;
						}
						
						// 待つ
						yield return null;
					}
					
					// エラーの抽出
					if ( string.IsNullOrEmpty(tErrorMessage) && !string.IsNullOrEmpty(tWWW.error) )
					{
						tErrorMessage = tWWW.error;
					}
					
					// エラーがある場合
					if ( !string.IsNullOrEmpty(tErrorMessage) )
					{
                        // Drops the failed file's partial progress from the gauge.
                        UpdateProgress(m_iCount, 0, m_fRange);

						tWWW.Dispose();
						tWWW = null;

                        m_ErrorDialog = true;

                        SingletonMonoBehaviour<Applications>.Instance.ResidentDialogWindow.SetMsgAndSend("[000000]ダウンロードに失敗しました\n再ダウンロードを行います\n電波環境の良いところで\n通信を行ってください", OnClickOfDLError);
                        SingletonMonoBehaviour<Applications>.Instance.ResidentDialogWindow.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f);

                        // Blocks until the dialog callback clears the flag; the outer while(true)
                        // then retries the same file.
                        while (m_ErrorDialog)
                        {
                            yield return null;
                        }
					}
					else
					{
                        tWWW.Dispose();
                        tWWW = null;

                        // ダウンロード終了
                        UpdateProgress(m_iCount + 1, 0, m_fRange);
                        break;
                    }
				}
			}
            else
            {
                // 途中終了対応
                UpdateProgress(m_iCount + 1, 0, m_fRange);
            }
			
			// 加算
			m_iCount++;
		}
	}
	
	/// <summary>動画のダウンロード</summary>
	IEnumerator DownloadMoveFile()
	{
		// Unlike bundles, movies get no cache check, so every listed movie is downloaded.
		int l = AssetBundleManager.movieFileNameList.Count;
		float tLimitTime = 30f;
		string tErrorMessage = null;

        for ( int i = 0; i < l; i++ )
		{
			string tName = AssetBundleManager.movieFileNameList[i];
			// The URL is the domain name joined directly with the file name.
			string tPath = AssetBundleManager.domainName + tName;
	
            while (true)
            {
                // 無効文字列化
                tErrorMessage = null;

                m_ErrorDialog = false;

                // 開始時間
                float tStartTime = Time.realtimeSinceStartup;

                // 進行具合確認用
                float tProgress = 0f;

                // 時間を追加
                string tTime = "?time=" + StaticDataURL.GetClientTime();

                // ダウンロード開始
                WWW tWWW = new WWW(tPath + tTime);
                while (!tWWW.isDone)
                {
                    UpdateProgress(m_iCount, tWWW.progress, m_fRange);

                    // エラーの場合
                    if (!string.IsNullOrEmpty(tWWW.error))
                    {
                        tErrorMessage = tWWW.error;
                        break;
                    }

                    // 制限時間を超えた場合
                    if (Time.realtimeSinceStartup - tStartTime > tLimitTime)
                    {
                        tErrorMessage = "Time Out";
                        break;
                    }

                    // 経過時間
                    float tProgressNow = tWWW.progress;
                    if (tProgressNow != tProgress)
                    {
                        tProgress = tProgressNow;
                        tStartTime = Time.realtimeSinceStartup;
                    }

                    // 待つ
                    yield return null;
                }

                // エラーの抽出
                if (string.IsNullOrEmpty(tErrorMessage) && !string.IsNullOrEmpty(tWWW.error))
                {
                    tErrorMessage = tWWW.error;
                }

                // エラーがある場合
                if (!string.IsNullOrEmpty(tErrorMessage))
                {
                    UpdateProgress(m_iCount, 0, m_fRange);

                    tWWW.Dispose();
                    tWWW = null;

                    // 処理を止める
                    m_ErrorDialog = true;

                    SingletonMonoBehaviour<Applications>.Instance.ResidentDialogWindow.SetMsgAndSend("[000000]ダウンロードに失敗しました\n再ダウンロードを行います\n電波環境の良いところで\n通信を行ってください", OnClickOfDLError);
                    SingletonMonoBehaviour<Applications>.Instance.ResidentDialogWindow.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f);

                    while (m_ErrorDialog)
                    {
                        yield return null;
                    }
                }
                else
                {
                    // The received bytes are saved under the plain file name only when there is no
                    // error.
                    StorageManager.SaveData(tName, tWWW.bytes);

                    tWWW.Dispose();
                    tWWW = null;
					
					// ダウンロード終了
					UpdateProgress(m_iCount + 1, 0, m_fRange);
                    break;
                }
            }
			
            // 加算
            m_iCount++;
        }
	}

    /// <summary>ゲージ表示の更新</summary>
	void UpdateProgress(int tICount, float tFCount, float tRange)
	{
        // Gauge value is range × (whole files + fraction). Example: range 0.1, count 6, fraction
        // 0.5 give 0.65 and the label "65".
        if (m_uiSliderDLBar != null && m_uiLabelRate != null)
        {
            if (tRange > 0f)
            {
                m_uiSliderDLBar.value = (tRange * tICount) + (tRange * tFCount);
            }
            else
            {
                // A non-positive range shows the gauge as full.
                m_uiSliderDLBar.value = 1;
            }

            m_uiLabelRate.text = ((int)(m_uiSliderDLBar.value * 100)).ToString();
        }
    }

    // DLING失敗確定メッセージ終了時処理
    void OnClickOfDLError(BaseDialogWindow.SelectType type)
    {
        // 出さなかった事にしてしまう
        SingletonMonoBehaviour<Applications>.Instance.ResidentDialogWindow.gameObject.SetActive(false);
        // Clearing the flag releases the waiting download loop so it retries.
        m_ErrorDialog = false;
    }

    /// <summary>
    /// Public switch that forwards to StartOn or StartOff.
    /// </summary>
    public void InputOnOff(bool bOnOff)
    {
        if (bOnOff)
        {
            StartOn();
        }
        else
        {
            StartOff();
        }
    }

    /// <summary>
    /// Clears preloaded voices, frees unused assets and restores the default voice cache size set
    /// in Start.
    /// </summary>
    void EndQuit()
    {
        // 掃除
        SoundManager.Instance.ClearAllVoice();
        Resources.UnloadUnusedAssets();

        // セリフ用キャッシュ最大数のデフォルト設定
        SoundManager.Instance.SetVoiceCacheMaxDefault();
    }

    /// <summary>SCENE切り替え</summary>
    IEnumerator SceneJump()
    {
        if (SoundManager.Instance.IsPlayVoice())
        {
            SoundManager.Instance.StopVoice();
        }

        // フェードアウト
        yield return StartCoroutine(DLWinInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT));

        // The next scene id is cleared after the jump, so a later Start of this scene runs the
        // version update again.
        m_App.SendMessage("SceneJump", m_App.NextSceneId);
        m_App.NextSceneId = SceneID.NONE;
    }

    public void OnClickLeftButton()
    {
        MoveLR(DLCharaScrollCtrl.eScrollMove.MOVE_LEFT);
    }

    public void OnClickRightButton()
    {
        MoveLR(DLCharaScrollCtrl.eScrollMove.MOVE_RIGHT);
    }

    private void MoveLR(DLCharaScrollCtrl.eScrollMove tMove)
    {
        // Stops any playing sample voice before the character list scrolls.
        if (SoundManager.Instance.IsPlayVoice())
        {
            SoundManager.Instance.StopVoice();
        }

        m_CharaScrollCtrl.ScrollMove(tMove);
    }

    private void OnClickVoicePlayButton(System.Object tObject)
    {
        int tWantCharaNumber = (int)tObject;
        // Picking a different character restarts at voice 0; pressing the same one again steps
        // 0→1→2→0.
        if (m_OldCharacterNumber != tWantCharaNumber)
        {
            // 前回選択キャラクター違い
            m_OldCharacterNumber = tWantCharaNumber;
            m_VoiceNumber = 0;
        }

        SoundManager.Instance.StopVoice();
        CharaInfoTableData charaData = CharaInfoTableDataManager.Instance.GetData(tWantCharaNumber);
        SoundManager.Instance.PlayVoice(charaData.strSampleVoice[m_VoiceNumber]);
        m_VoiceNumber = (m_VoiceNumber + 1) % 3;
    }
}
