/*
 * Runs an auto-save as a small state machine held in ctrl.m_iState, and Run returns true only once
 * state 32 has called End. Unless the next scene is the album or event scene, it resets fast play,
 * saves, and shows the auto-save indicator for StaticDataInfo.AUTO_SAVE_WAIT_TIME seconds. It then
 * captures the screen and stores it as SaveId_Auto.png. SetSaveDataInfo marks a resume at this
 * very command, and Run then skips the save and finishes at once.
 */
using AdvCommand;
using UnityEngine;
using ADVGameEditorScript;

public class CommandAutoSave : AdvCommand.CommandBase
{
    //セーブデータからの復帰はTrueに、それ以外はFalse
    private bool m_RecoveryFromSaveData;
    /// <summary>
    /// Seconds the indicator has been shown; Init resets it and state 2 adds Time.deltaTime to it.
    /// </summary>
    private float m_fTime;

    public CommandAutoSave()
        : base()
    {
    }

    public override void Init(AdvControllerState ctrl)
    {
        m_fTime = 0;
    }

    public override bool Run(AdvControllerState ctrl)
    {
        bool ret = false;

        switch (ctrl.m_iState)
        {
            case 0:
                //シーン遷移判定　showevent　ギャラリーモードから戻る時のシーン遷移　AutoSave抜けの時はステート32にする
                if (SingletonMonoBehaviour<Applications>.Instance.NextSceneId == SceneID.ALBUM ||
                    SingletonMonoBehaviour<Applications>.Instance.NextSceneId == SceneID.EVENT)
                {
                    Init(ctrl);
                    ctrl.m_iState = 32;
                }
                else
                {
                    // Any time scale above 1 is reset to 1, and the skip UI is hidden before
                    // saving.
                    if(UnityEngine.Time.timeScale > 1.0f)
                    {
                        UnityEngine.Time.timeScale = 1.0f;
                        ctrl.m_uiManager.SetShowHide(AdvUiManager.eObjectType.SKIP, false);
                    }

                    Init(ctrl);

                    if (m_RecoveryFromSaveData == false)
                    {
                        //セーブ時にメニュー開放不能だったとき用の処理
                        ctrl.m_uiManager.SetMenuButtonState(false);

                        UnityEngine.Debug.LogWarning("オートセーブのオートセーブ実行");
                        //セーブデータを更新
                        SingletonMonoBehaviour<Applications>.Instance.AutoSaveDataSave(-1);

                        ctrl.m_uiManager.SetShowHide(AdvUiManager.eObjectType.AUTO_SAVE, true);
                        // Menu buttons stay disabled until state 6 has stored the capture.
                        ctrl.m_iState = 2;
                    }
                    else
                    {
                        // Clearing the flag lets a later run of this command save normally.
                        m_RecoveryFromSaveData = false;
                        ctrl.m_iState = 32;
                    }
                }
                break;

            case 2:
                m_fTime += Time.deltaTime;
                // オートセーブ表示ウェイト
                if (m_fTime >= StaticDataInfo.AUTO_SAVE_WAIT_TIME)
                {
                    ctrl.m_uiManager.SetShowHide(AdvUiManager.eObjectType.AUTO_SAVE, false);
                    ctrl.m_iState = 5;
                }
                break;

            case 5:
                if (m_RecoveryFromSaveData == false)
                {
                    //画面キャプチャ
                    ctrl.m_uiManager.CaptureManager.AutoSaveCapture();
                    ctrl.m_iState = 6;
                }
                else
                {
                    m_RecoveryFromSaveData = false;
                    ctrl.m_iState = 32;
                }
                break;

            case 6:
                // Waits over repeated Run calls until the capture manager reports the image ready.
                if (ctrl.m_uiManager.CaptureManager.bEnd)
                {
                    ctrl.m_uiManager.CaptureManager.SaveCaptureSave("SaveId_Auto.png");
                    //メニューボタン禁止解除
                    ctrl.m_uiManager.SetMenuButtonState(true);
                    ctrl.m_iState = 32;
                }
                break;

            case 32:
                End(ctrl);
                ret = true;
                break;

            default:
                break;
        }

        return ret;
    }


    /// <summary>
    /// セーブデータから復帰する場合に実行
    /// </summary>
    public override AdvCommand.CommandBase.eSaveInfoState SetSaveDataInfo(AdvControllerState ctrl, int tIndex, string tBeforeType)
    {
        UnityEngine.Debug.LogWarning("オートセーブのセーブデータからの復帰");

        // Only a resume index equal to the stored command id sets the flag; the result is YES
        // either way.
        if (tIndex == SingletonMonoBehaviour<Applications>.Instance.AppUserData.iCommandId)
        {
            m_RecoveryFromSaveData = true;
        }

        return AdvCommand.CommandBase.eSaveInfoState.YES;
    }
}
