/*
 * Evaluates a scenario branch condition through a small state machine driven by ctrl.m_iState. In
 * state 0 it reads a user parameter, compares it with the command's threshold, and either jumps to
 * a label or moves to state 32, where End is called and Run returns true. When the parameter's
 * name matches one of the selected character's ending names, the decision is put off: state 0
 * requests voice-unlock data and stores threshold and value in ctrl.m_iInts, and state 1 waits for
 * that data before deciding. A jump inside the current chapter and scene sets ctrl.m_strJump. A
 * jump elsewhere writes the target into AppUserData.ScriptInfoSelect[0] and requests the
 * GAME_TO_ADV scene.
 */
using UnityEngine;

/// <summary>
/// コマンド 条件分岐
/// </summary>
public class CommandConditionalBranch : AdvCommand.CommandBase
{
    public CommandConditionalBranch() { }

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
        // Run returns true only from state 32, after End has been called; every other path returns
        // false, so the same command is run again on a later call.
        bool ret = false;

        switch (ctrl.m_iState)
        {
            case 0:

                Init(ctrl);
                bool jmp = false;
                string strPname = ctrl.m_Command.GetTermsParaName();
                string strSymbol = ctrl.m_Command.GetTermsMoreFollow();
                // The cast truncates the threshold to int, so a fractional value such as 2.7 is
                // compared as 2.
                int iCondition = (int)ctrl.m_Command.GetTermsParaNum();
                ADVGameEditor.UserParameter param = ctrl.m_userParamManager.GetUserParameter(strPname);
                // iValue starts as the stored parameter value and is replaced below for affinity
                // parameters.
                int iValue = param.Param;
                // A parameter whose name contains "好感度" is named as a character name, then "：",
                // then the rest. The part before the separator picks the character, and the stored
                // value is ignored in favour of AppUserData.iIntimacyAll or 0.
                if (strPname.IndexOf("好感度") > -1)
                {
                    int index = strPname.IndexOf("：");
                    // Example: for the name "X：好感度", index is 1 and strCharaName is "X".
                    string strCharaName = strPname.Substring( 0, index );
                    int iCardCharId = TableData.CharaInfoTableDataManager.Instance.GetId(strCharaName);

                    if (iCardCharId != -1)
                    {
                        // 同じキャラなら
                        if (iCardCharId == Applications.Instance.AppUserData.iCharId)
                        {
                            // Only the selected character's affinity is used, and it comes from
                            // the single total iIntimacyAll.
                            iValue = Applications.Instance.AppUserData.iIntimacyAll;
                        }
                        else
                        {
                            // Another character's affinity counts as 0, so a threshold of 1 or
                            // more with "以上" never jumps.
                            iValue = 0;
                        }
                    }
                    else
                    {
                        // 強制的に避ける
                        iValue = 0;
                    }
                }

                // Looked up from the selected character id; with none selected (GetData gives null)
                // no parameter is an ending parameter.
                TableData.CharaInfoTableData charaInfoTableData = TableData.CharaInfoTableDataManager.Instance.GetData(Applications.Instance.AppUserData.iCharId);

                bool isEndingPram = false;
                // The loop starts at index 1, so strEndingName[0] is never treated as an ending
                // parameter.
                for (int i = 1; charaInfoTableData != null && i < StaticDataInfo.ENDING_NUM; i++)
                {
                    if (param.Name == charaInfoTableData.strEndingName[i])
                    {
                        // Starts the voice-unlock request; case 1 waits on
                        // Applications.Instance.bVoiceOpenId before it reads the result.
                        Applications.Instance.GetVoiceOpenId();
                        // m_iInts carries the threshold and the value across calls, because the
                        // locals of case 0 no longer exist when state 1 runs.
                        ctrl.m_iInts[0] = iCondition;
                        ctrl.m_iInts[1] = iValue;
                        ctrl.m_iState = 1;
                        isEndingPram = true;
                        break;
                    }
                }

                // Any symbol other than "以上" or "以下" falls through to the strict less-than test
                // below.
                if (!isEndingPram)
                {
                    if (strSymbol == "以上")
                    {
                        // Example: with threshold 3 and value 3, "以上" and "以下" both jump. The
                        // default case jumps only when the value is 2 or less.
                        if (iCondition <= iValue)
                        {
                            jmp = true;
                        }
                    }
                    else if (strSymbol == "以下")
                    {
                        if (iCondition >= iValue)
                        {
                            jmp = true;
                        }
                    }
                    else
                    {
                        if (iCondition > iValue)
                        {
                            jmp = true;
                        }
                    }

                    if (jmp == true)
                    {
                        AppUserData appUserData = Applications.Instance.AppUserData;
                        string strLabelId = ctrl.m_Command.GetTermsLabel();
                        int iChapterId = (int)ctrl.m_Command.GetTermsChapter();
                        int iSceneId = (int)ctrl.m_Command.GetTermsScene();
                        // In the same chapter and scene, the label name is handed to the
                        // controller in m_strJump. Otherwise the target is stored in
                        // ScriptInfoSelect[0] and the GAME_TO_ADV scene is requested.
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
                        // m_bEnd is set on both jump paths and is left unchanged when the
                        // condition fails.
                        ctrl.m_bEnd = true;
                    }
                    // Reached on both outcomes of a normal comparison; an ending parameter leaves
                    // state 1 set instead.
                    ctrl.m_iState = 32;
                }
                break;

            // ----------------------------------
            // ここからエンディングラベル時の処理
            // ----------------------------------

            case 1:

                // ボイス解放情報が取れてない時は待機
                if (Applications.Instance.bVoiceOpenId == false)
                {
                    // Returning false keeps the command in state 1, so the check repeats on the
                    // next call.
                    return ret;
                }

                // Becomes true when at least one unlocked voice maps, for the selected character,
                // to a start-select serif entry whose iFree is false.
                bool isHoldEndingLabelVoice = false;
                // ボイスIDリスト
                System.Collections.Generic.List<int> tVoiceIdList = Applications.Instance.VoiceOpenIdReceiver.iVoiceId;
                // 選択中のキャラのID
                int tCharaIndex = Applications.Instance.AppUserData.iCharId;
                for (int i = 0; i < tVoiceIdList.Count; i++)
                {
                    // iScenarioId is indexed by the selected character id, so each album title
                    // holds one scenario id per character.
                    int tScenarioId = TableData.AlbumTitleTableDataManager.Instance.GetData(tVoiceIdList[i]).iScenarioId[tCharaIndex];
                    TableData.VoiceStartSelectSerifTableData tVoiceStartSelectSerifTableData = TableData.VoiceStartSelectSerifTableDataManager.Instance.GetData(tScenarioId);

                    if (tVoiceStartSelectSerifTableData.iFree == false)
                    {
                        isHoldEndingLabelVoice = true;
                        break;
                    }
                }

                // Uses the same test as the "以上" branch of case 0, applied to the saved threshold
                // and value, and also requires a held voice. The command's symbol is not consulted
                // here.
                if (ctrl.m_iInts[0] <= ctrl.m_iInts[1] && isHoldEndingLabelVoice)
                {
                    AppUserData appUserData = Applications.Instance.AppUserData;
                    string strLabelId = ctrl.m_Command.GetTermsLabel();
                    int iChapterId = (int)ctrl.m_Command.GetTermsChapter();
                    int iSceneId = (int)ctrl.m_Command.GetTermsScene();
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
                    ctrl.m_bEnd = true;
                }
                ctrl.m_iState = 32;
                break;

            // ----------------------------------
            // ここまでエンディングラベル時の処理
            // ----------------------------------

            case 16:
                break;

            // End is called once, on the call that returns true.
            case 32:
                End(ctrl);
                ret = true;
                break;
        }
        return ret;
    }
}
