/*
 * Handles a label command. A label whose Action is "ジャンプ" redirects the script, and any other
 * label ends straight away. A jump inside the current chapter and scene hands the label name to
 * the controller through m_strJump. A jump to another chapter or scene stores the target in
 * AppUserData.ScriptInfoSelect[0] and requests the GAME_TO_ADV scene.
 */
using UnityEngine;

public class CommandLabel : AdvCommand.CommandBase
{
    public CommandLabel() { }

    //==============================================

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Init(AdvControllerState ctrl) { }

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

                if (ctrl.m_Command.Action == "ジャンプ")
                {
                    AppUserData appUserData = Applications.Instance.AppUserData;
                    int iChapterId = (int)ctrl.m_Command.GetLabelJumpChapter();
                    int iSceneId = (int)ctrl.m_Command.GetLabelJumpScene();
                    string strLabelId = ctrl.m_Command.GetLabelJumpLabel();
                    // Unlike the conditional branch command, this path never sets m_bEnd; it only
                    // records the target.
                    if (appUserData.iChapterId == iChapterId && appUserData.iSceneId == iSceneId)
                    {
                        ctrl.m_strJump = strLabelId;
                    }
                    else
                    {
                        appUserData.iVoiceDramaId = 1;
                        appUserData.eVoiceStartSelect = AppUserData.eSelect.YES;
                        appUserData.ScriptInfoSelect[0].strLabelId = strLabelId;
                        appUserData.ScriptInfoSelect[0].iChapterId = iChapterId;
                        appUserData.ScriptInfoSelect[0].iSceneId = iSceneId;

                        ctrl.m_SceneIdNext = SceneID.GAME_TO_ADV;
                    }

                    Debug.Log("ラベルジャンプ = " + ctrl.m_Command.GetName());
                }
                // Both a jump and a plain label go to state 32, so Run returns true on the
                // following call.
                ctrl.m_iState = 32;
                break;

            case 16:
                break;

            case 32:
                End(ctrl);
                ret = true;
                break;
        }
        return ret;
    }

}
