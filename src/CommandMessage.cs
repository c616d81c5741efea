/*
 * Shows one line of dialogue. It resolves the speaker's display name, replaces player-name tags in
 * the text, extracts ruby markup into a separate string, and hands all three to ctrl.m_textManager
 * while adding the line to the message log. Run waits in state 16 for the text to finish, or goes
 * to state 21 to complete it at once on a click, then waits in state 32 for a click or
 * fast-forward before ending in state 48. On save-data restore, SetSaveDataInfo shows the text
 * already completed; for the saved command itself it flags the next Run to skip straight to state
 * 32. Every Run also keeps the voice mark in step with voice playback.
 */
using UnityEngine;

public class CommandMessage : AdvCommand.CommandBase
{
    /// <summary>
    /// Set by SetSaveDataInfo for the command that matches the saved command id, and cleared by the
    /// first Run so the restored text is not shown a second time.
    /// </summary>
    private bool m_RecoveryFromSaveData;
    /// <summary>
    /// Ruby string built by GetDisplayText; SetTextRuby has to run after GetDisplayText to receive
    /// the ruby for the current text.
    /// </summary>
    private string m_strRuby;
    /// <summary>
    /// Records whether HideVoiceMark has already been called, so it runs once each time the voice
    /// stops rather than on every call.
    /// </summary>
    private bool m_VoiceMarkHide;

    //==============================================

    public CommandMessage()
    {
    }

    //==============================================

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Init(AdvControllerState ctrl)
    {
    }

    /// <summary>
    /// Handles the first "#&lt;ruby,TARGET,N&gt;" tag in strBase. strRubyBefore receives the text
    /// before the tag, strRubyAfter the text after it, and the return value is the ruby fragment.
    /// An empty return means no tag was found or the tag is at position 0.
    /// </summary>
    private string GetRubyText( string strBase, ref string strRubyBefore, ref string strRubyAfter )
    {
        string strRet = string.Empty;

        string strDeco = "#<ruby,";

        int stm_iRubyHeadPos = strBase.IndexOf(strDeco);
        // A tag at position 0 is treated as if there were no tag.
        if ( stm_iRubyHeadPos <= 0 )
        {
            return strRet;
        }
        string stm_strRubyBefore = strRubyBefore = strBase.Substring( 0, stm_iRubyHeadPos );
        string stm_strRubyHEAD = strBase.Substring( stm_iRubyHeadPos + strDeco.Length );

        int stm_iRubyTailPos = stm_strRubyHEAD.IndexOf(">");

        string stm_strRubyBody = stm_strRubyHEAD.Substring( 0, stm_iRubyTailPos );
        
        int stm_iSplitPos = stm_strRubyBody.IndexOf( "," );

        string stm_strRubyTarget = stm_strRubyBody.Substring( 0, stm_iSplitPos );

        string stm_strHikazu     = stm_strRubyBody.Substring( stm_iSplitPos + 1 );
        // N is the number of characters, counted back from the tag, that the ruby is placed over.
        int stm_iRubyHikazu = int.Parse( stm_strHikazu );

        strRubyAfter = stm_strRubyHEAD.Substring( stm_iRubyTailPos + 1 );

        // ルビは消してるんで
        strRet = "[00000000]" + stm_strRubyBefore.Substring( 0, stm_strRubyBefore.Length - stm_iRubyHikazu ) + "[ffffffff][sup]" + stm_strRubyTarget + "[/sup]";

        return strRet;
    }

    /// <summary>
    /// The speaker "主人公" is shown as the player's surname and first name separated by a space.
    /// Other speakers come from the script's character resources, and an unknown or empty speaker
    /// gives an empty name.
    /// </summary>
    public string GetDisplayName(ADVGameEditorScript.CommandBase command, ADVGameEditorScript.ScriptResources scriptEes)
    {
        string strName = string.Empty;

        AppUserData appUserData = Applications.Instance.AppUserData;

        string strTemp = command.GetMessageName();
        if (!string.IsNullOrEmpty(strTemp))
        {
            if (strTemp == "主人公")
            {
                strName = appUserData.strSurName + " " + appUserData.strFirstName;
            }
            else
            {
                ADVGameEditorScript.ScriptResourceChara scriptResourceChara = scriptEes.GetCharacter(strTemp);
                if (scriptResourceChara != null)
                {
                    strName = scriptResourceChara.DisplayName;
                }
            }
        }

        return strName;
    }

    public string GetDisplayText(ADVGameEditorScript.CommandBase command)
    {
        AppUserData appUserData = Applications.Instance.AppUserData;

        // セリフで姓、名を指定した場合の個別対応
        string strText = command.GetMessageText();
        if (string.IsNullOrEmpty(strText))
        {
            return strText;
        }

        // Each tag has a "#" form and a "!" form, and both are replaced. fullname joins surname
        // and first name with no space, unlike the name box for "主人公".
        strText = System.Text.RegularExpressions.Regex.Replace(strText, "#<firstname>", appUserData.strFirstName);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, "!<firstname>", appUserData.strFirstName);

        strText = System.Text.RegularExpressions.Regex.Replace(strText, "#<lastname>", appUserData.strSurName);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, "!<lastname>", appUserData.strSurName);

        strText = System.Text.RegularExpressions.Regex.Replace(strText, "#<fullname>", appUserData.strSurName + appUserData.strFirstName);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, "!<fullname>", appUserData.strSurName + appUserData.strFirstName);

        strText = System.Text.RegularExpressions.Regex.Replace(strText, "#<nickname>", appUserData.strPetName);
        strText = System.Text.RegularExpressions.Regex.Replace(strText, "!<nickname>", appUserData.strPetName);

        string strRet = string.Empty;
        string strRubyAssemble = string.Empty;

        string strCheck = strText;
        bool isFinish = false;
        string strLoopOutPutHead = string.Empty;
        string stm_strBuzz = string.Empty;
        // Each pass handles one ruby tag. The text before the tag goes into strRet and the ruby
        // fragment into strRubyAssemble, and the loop continues on the text after the tag; the
        // pass that finds no tag appends the rest. Example: "abc#<ruby,X,2>d" returns "abcd", with
        // ruby "[00000000]a[ffffffff][sup]X[/sup]".
        while (isFinish == false)
        {
            strLoopOutPutHead = string.Empty;
            stm_strBuzz = string.Empty;
            string strCurrentRuby = GetRubyText(strCheck, ref strLoopOutPutHead, ref stm_strBuzz);
            isFinish = string.IsNullOrEmpty(strCurrentRuby);
            strRubyAssemble += strCurrentRuby;
            strRet += strLoopOutPutHead;
            if (isFinish)
            {
                // 全部つなぐ
                strRet += strCheck;
            }
            else
            {
                // ルビを消した状態をとる
                strCheck = stm_strBuzz;
            }
        }
        // The ruby is stored rather than returned, so callers read m_strRuby after calling this
        // method.
        m_strRuby = strRubyAssemble;

        return strRet;
    }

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

                // A restored message was already shown completed by SetSaveDataInfo, so it goes
                // straight to state 32 and waits for a click.
                if (m_RecoveryFromSaveData)
                {
                    m_RecoveryFromSaveData = false;
                    ctrl.m_iState = 32;
                    return ret;
                }

                string tSerifName = GetDisplayName(ctrl.m_Command, ctrl.m_scriptResources);
                string tSerifText = GetDisplayText(ctrl.m_Command);
                string tVoiceColor = string.Empty;

                // In voice scenarios, when the UI sets a voice icon for this speaker, the name is
                // passed with the colour code [000000].
                if (Applications.Instance.AppUserData.bVoiceScenarioFlag)
                {
                    if (ctrl.m_uiManager.SetNameBoxAndVoiceIcon(tSerifName))
                    {
                        tVoiceColor = "[000000]";
                    }
                }

                ctrl.m_textManager.SetName(tSerifName,tVoiceColor);
                ctrl.m_textManager.SetText(tSerifText);
                ctrl.m_textManager.SetTextRuby(m_strRuby);

                string log = tSerifText;
                if (!string.IsNullOrEmpty(tSerifName))
                {
                    log = tSerifName + "\n" + log;
                }
                Applications.Instance.AddMessageLog(log);
                // iCommandMsgId is set to the current command id each time a message is shown,
                // both here and on restore.
                Applications.Instance.AppUserData.iCommandMsgId = Applications.Instance.AppUserData.iCommandId;

                ctrl.m_iState = 16;
                break;

            case 16:
                if (ctrl.m_textManager.IsEnd())
                {
                    ctrl.m_iState = 32;
                }
                break;

            // Reached only from ScreenClick while the text is still being shown; text and ruby are
            // both finished at once.
            case 21:
                ctrl.m_textManager.TextFinish();
                ctrl.m_textManager.TextRubyFinish();
                ctrl.m_iState = 32;
                break;

            case 32:

                // 早送り中ならボイスを止めて次へ
                if (Time.timeScale > 1)
                {
                    ctrl.m_iState = 48;
                    StopVoice();
                }

                break;

            // No path in this class sets state 37.
            case 37:
                break;

            case 48:
                End(ctrl);
                ret = true;
                break;
        }

        // VoiceシナリオのVoiceMarkを動かす処理
        if (Applications.Instance.AppUserData.bVoiceScenarioFlag)
        {
            bool isVoicePlaying = SoundManager.Instance.IsPlayVoice();
            if (isVoicePlaying)
            {
                ctrl.m_uiManager.UpdateVoiceMark();
                m_VoiceMarkHide = false;
            }
            else if (m_VoiceMarkHide == false)
            {
                ctrl.m_uiManager.HideVoiceMark();
                m_VoiceMarkHide = true;
            }
        }

        return ret;
    }

    /// <summary>
    /// 画面をクリック
    /// </summary>
    public override void ScreenClick(AdvControllerState ctrl)
    {
        // A click while the text is being shown only completes it. State 21 is not 32, so the same
        // click cannot also end the command.
        if (ctrl.m_iState == 16)
        {
            if (ctrl.m_textManager.IsEnd() == false)
            {
                ctrl.m_iState = 21;
            }
        }
        // A click in state 32 stops any playing voice and ends the command on the next Run.
        if (ctrl.m_iState == 32)
        {
            ctrl.m_iState = 48;
            StopVoice();

            // voiceマークを消す処理
            if (Applications.Instance.AppUserData.bVoiceScenarioFlag == true)
            {
                if (m_VoiceMarkHide == false)
                {
                    ctrl.m_uiManager.HideVoiceMark();
                    m_VoiceMarkHide = true;
                }
            }
        }
    }

    private void StopVoice()
    {
        if (SoundManager.Instance.IsPlayVoice() == true)
        {
            SoundManager.Instance.StopVoice(0.0f);
        }
    }

    /// <param name="tIndex">コマンド番号</param>
    public override eSaveInfoState SetSaveDataInfo(AdvControllerState ctrl, int tIndex, string tBeforeType)
    {
        eSaveInfoState ret = eSaveInfoState.YES;

        // テキストは、必ず処理させて内部テキストを更新する
        string tSerifName = GetDisplayName(ctrl.m_Command, ctrl.m_scriptResources);
        string tSerifText = GetDisplayText(ctrl.m_Command);
        Debug.LogWarning("テキスト:セーブデータからの復帰:" + tSerifName + " " + tSerifText + " " + tIndex + " / " + Applications.Instance.AppUserData.iCommandId );
        string tVoiceColor = string.Empty;
        if (Applications.Instance.AppUserData.bVoiceScenarioFlag)
        {
            if (ctrl.m_uiManager.SetNameBoxAndVoiceIcon(tSerifName))
            {
                tVoiceColor = "[000000]";
            }
        }
        ctrl.m_textManager.SetName(tSerifName, tVoiceColor);
        ctrl.m_textManager.SetText(tSerifText);
        ctrl.m_textManager.SetTextRuby(m_strRuby);

        string log = tSerifText;
        if (!string.IsNullOrEmpty(tSerifName))
        {
            log = tSerifName + "\n" + log;
        }
        Applications.Instance.AddMessageLog(log);

        // 完了した状態にさせておく
        ctrl.m_textManager.TextFinish();
        ctrl.m_textManager.TextRubyFinish();
        Applications.Instance.AppUserData.iCommandMsgId = Applications.Instance.AppUserData.iCommandId;

        // 実行対象のコマンド＝セーブデータとして保持したコマンドなら、復帰させるんやで。
        if (tIndex == Applications.Instance.AppUserData.iCommandId)
        {
            m_RecoveryFromSaveData = true;
        }

        return ret;
    }

}
