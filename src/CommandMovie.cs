/*
 * Plays a full-screen movie named by the command, in steps that are checked on each call. It turns
 * off fast-forward, hides the GameToAdvRoot panel and frees memory, then waits for the
 * controller's managers and switches to landscape. It records the movie id in the save data and
 * requests the movie through Applications, waits for that request to complete, and starts playback
 * by file name. Afterwards it returns to portrait and restores the panel. Most steps first wait
 * 0.2 seconds, measured with mWaitTime.
 */
using UnityEngine;

public class CommandMovie : AdvCommand.CommandBase
{
    //==============================================

    private eAction m_type;
    public CommandMovie() { }

    //==============================================

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Init(AdvControllerState ctrl) { }

    /// <summary>
    /// Reset to 0 when each timed step begins; Time.deltaTime is added on each call until the total
    /// reaches 0.2 seconds.
    /// </summary>
    private float mWaitTime;

    /// <summary>
    /// 通常実行
    /// </summary>
    public override bool Run(AdvControllerState ctrl)
    {
        bool ret = false;

        switch (ctrl.m_iState)
        {
            case 0:
                Init(ctrl);

                // 早送り中
                if (Time.timeScale > 1.0f)
                {
                    // 実行速度を元に戻す
                    Time.timeScale = 1.0f;
                    // Setting timeScale back to 1 also stops fast-forward from shortening the 0.2
                    // second waits, since Time.deltaTime is scaled. The skip indicator is hidden
                    // to match.
                    ctrl.m_uiManager.SetShowHide(AdvUiManager.eObjectType.SKIP, false );
                }

                // GameToAdvRootを一時的に消す
                AdvController tAdvController = AdvController.Instance;
                if (tAdvController != null)
                {
                    Transform GameToAdvRoot = tAdvController.transform.FindChild("GameToAdvRoot");
                    if (GameToAdvRoot != null)
                    {
                        UIPanel tUiPanel = GameToAdvRoot.GetComponent<UIPanel>();
                        if (tUiPanel != null)
                        {
                            // Alpha 0 hides the panel while the movie plays; state 17 sets it back
                            // to 1.
                            tUiPanel.alpha = 0f;
                        }
                    }
                }

                // Garbage collection and unloading of unused assets run here before the movie, and
                // again in state 3 once the request has completed.
                System.GC.Collect();
                Resources.UnloadUnusedAssets();

                mWaitTime = 0.0f;
                ctrl.m_iState = 1;
                break;

            case 1:
                mWaitTime += Time.deltaTime;
                // Returning false keeps the same state, so the timer keeps growing on each call.
                // Example: at 60 frames per second, about 12 frames pass before 0.2 seconds is
                // reached.
                if (mWaitTime < 0.2f)
                {
                    return ret;
                }

                // The log reports that the managers are still busy; the movie steps wait until
                // they have finished.
                if (!ctrl.WaitForFinish())
                {
                    Debug.Log("-----ムービー再生コマンドで全てのマネージャが完了するのを待つ");
                    return ret;
                }

                // Landscape is set only after WaitForFinish reports that every manager has
                // finished.
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                mWaitTime = 0.0f;
                ctrl.m_iState = 2;
                break;

            case 2:
                mWaitTime += Time.deltaTime;
                if (mWaitTime < 0.2f)
                {
                    return ret;
                }

                ADVGameEditorScript.ScriptResourceMovie movie = ctrl.m_scriptResources.GetMovie( ctrl.m_Command.GetName() );
                // An unknown movie name skips playback and goes to state 16, which still restores
                // portrait and the panel.
                if (movie == null)
                {
                    ctrl.m_iState = 16;
                    return ret;
                }

                // セーブデータにムービーIDを書き込み
                Applications.Instance.AppUserData.iMovieId = movie.Id;

                // ムービー再生リクエスト
                Applications.Instance.MovieCommand(movie.Id);

                ctrl.m_iState = 3;
                break;

            case 3:
                // 書き込み処理の終了待ち
                if (Applications.Instance.bIsEndMovieReceiver == false)
                {
                    return ret;
                }

                System.GC.Collect();
                Resources.UnloadUnusedAssets();

                mWaitTime = 0.0f;
                ctrl.m_iState = 5;
                break;

            case 5:
                mWaitTime += Time.deltaTime;
                if (mWaitTime < 0.2f)
                {
                    return ret;
                }

                // The resource is looked up again because the local from state 2 is not kept
                // across calls; state 2 has already confirmed that it exists.
                movie = ctrl.m_scriptResources.GetMovie(ctrl.m_Command.GetName());

                // Only the part after the last backslash is passed. Example: "a\b\c.mp4" gives
                // "c.mp4". With no backslash, LastIndexOf returns -1, the start index becomes 0
                // and the whole path is used.
                int beforeIndex = movie.FilePath.LastIndexOf("\\") + 1;
                string FileName = movie.FilePath.Substring(beforeIndex);
                // After PlayMovie returns, the next step waits only 0.2 seconds before it restores
                // portrait.
                MovieManager.Instance.PlayMovie(FileName, true);

                mWaitTime = 0.0f;
                ctrl.m_iState = 16;
                break;

            case 16:
                mWaitTime += Time.deltaTime;
                if (mWaitTime < 0.2f)
                {
                    return ret;
                }

                Screen.orientation = ScreenOrientation.Portrait;
                
                mWaitTime = 0.0f;
                ctrl.m_iState = 17;
                break;

            case 17:

                mWaitTime += Time.deltaTime;
                if (mWaitTime < 0.2f)
                {
                    return ret;
                }

                // GameToAdvRootを元に戻す
                tAdvController = AdvController.Instance;
                if (tAdvController != null)
                {
                    Transform GameToAdvRoot = tAdvController.transform.FindChild("GameToAdvRoot");

                    if (GameToAdvRoot != null)
                    {
                        UIPanel tUiPanel = GameToAdvRoot.GetComponent<UIPanel>();
                        if (tUiPanel != null)
                        {
                            tUiPanel.alpha = 1f;
                        }
                    }
                }

                ctrl.m_iState = 32;
                break;

            case 32:
                End(ctrl);
                ret = true;
                break;
        }
        return ret;
    }
}
