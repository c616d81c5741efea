/*
 * Runs a screen fade or flash, chosen by the command's Action string, through
 * ctrl.m_EffectManager. The constructor maps each supported name to a colour and an eAction, and
 * Init looks the name up. Run starts the effect in state 0, waits in state 16 until the manager
 * reports completion when the command's wait flag is set, and finishes in state 32. A click during
 * the wait can cut the effect short if the manager allows skipping. Restoring from save data
 * replays only fade-outs.
 */
using UnityEngine;

public class CommandEffect : AdvCommand.CommandBase
{
    private class EffectInfo
    {
        public Color m_col;
        public eAction m_eAction;
        public EffectInfo(Color col, eAction act)
        {
            m_col = col;
            m_eAction = act;
        }
    }

    /// <summary>
    /// Set by Init on each use; it stays NONE when the Action string is not in the table.
    /// </summary>
    private eAction m_type;
    /// <summary>
    /// Keeps the previous colour when Init finds no entry, because only a match overwrites it.
    /// </summary>
    private Color m_Col;

    /// <summary>
    /// Keys are Action strings from the script; adding the same key twice would throw in the
    /// constructor.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, EffectInfo> m_ActionTypeDictionary = new System.Collections.Generic.Dictionary<string, EffectInfo>();

    public CommandEffect()
    {
        m_Col = Color.clear;

        EffectInfo eInfo = new EffectInfo(Color.black, eAction.FADE_OUT);
        m_ActionTypeDictionary.Add("ブラックアウト", eInfo );

        eInfo = new EffectInfo(Color.black, eAction.FADE_IN);
        m_ActionTypeDictionary.Add("ブラックイン", eInfo );

        eInfo = new EffectInfo(Color.white, eAction.FADE_OUT);
        m_ActionTypeDictionary.Add("ホワイトアウト", eInfo );

        eInfo = new EffectInfo(Color.white, eAction.FADE_IN);
        m_ActionTypeDictionary.Add("ホワイトイン", eInfo );

        eInfo = new EffectInfo(Color.white, eAction.FADE_FLASH);
        m_ActionTypeDictionary.Add("ホワイトフラッシュ", eInfo );

        eInfo = new EffectInfo(Color.red, eAction.FADE_FLASH);
        m_ActionTypeDictionary.Add("レッドフラッシュ", eInfo);
    }

    //==============================================

    public override void Init(AdvControllerState ctrl)
    {
        m_type = eAction.NONE;
        if (m_ActionTypeDictionary.ContainsKey( ctrl.m_Command.Action ) == true )
        {
            m_type = m_ActionTypeDictionary[ ctrl.m_Command.Action ].m_eAction;
            m_Col  = m_ActionTypeDictionary[ ctrl.m_Command.Action ].m_col;
        }
    }

    /// <summary>
    /// 通常実行
    /// </summary>
    public override bool Run(AdvControllerState ctrl) 
    {
        bool ret = false;

        switch ( ctrl.m_iState )
        {
        case 0:
            // While an earlier effect is still running, this command does not start. It logs a
            // warning and retries on every later call.
            if (ctrl.m_EffectManager.bIsRun)
            {
                Debug.LogWarning("※注意！！！！！ 以前に実行したコマンドがまだ終了していない！: Type = " + ctrl.m_Command.Type + "  Action = " + ctrl.m_Command.Action + " / " + ctrl.m_Command.IsTypeNullOrEmpty());
                return ret;
            }

            Init(ctrl);

            float Wait = 0.0f;
            // GetActionTime is converted to float and passed to the effect manager together with
            // the type and colour.
            Wait = (float)ctrl.m_Command.GetActionTime();
            ctrl.m_EffectManager.Action(m_type, m_Col, Wait);
            ctrl.m_iState = 16;
            // Without the wait flag the command ends on the next Run while the effect may still be
            // playing. A following effect command then waits in its own state 0 until bIsRun
            // clears.
            if ( ctrl.m_Command.GetWait() == false )
            {
                ctrl.m_iState = 32;
            }
            break;

        case 16:
            // フェード待ち
            if ( ctrl.m_EffectManager.bIsEnd == true )
            {
                ctrl.m_iState = 32;
            }
            break;

        case 32:
            End(ctrl);
            ret = true;
            break;
        }
        return ret;
    }

    /// <summary>
    /// 画面をクリック
    /// </summary>
    public override void ScreenClick(AdvControllerState ctrl)
    {
        // A click has an effect only while waiting in state 16, on an unfinished effect that the
        // manager marks as skippable.
        if (ctrl.m_iState == 16)
        {
            if (ctrl.m_EffectManager.bIsEnd == false)
            {
                if (ctrl.m_EffectManager.bIsSkip)
                {
                    float Wait = 0.0f;
                    Wait = (float)ctrl.m_Command.GetActionTime();
                    // ActionKill receives the current type and the action time, and the command
                    // moves straight to state 32.
                    ctrl.m_EffectManager.ActionKill(m_type, Wait);
                    ctrl.m_iState = 32;
                }
            }
        }
    }

    /// <param name="tIndex">コマンド番号</param>
    public override eSaveInfoState SetSaveDataInfo(AdvControllerState ctrl, int tIndex, string tBeforeType)
    {
        eSaveInfoState ret = eSaveInfoState.YES;

        Init(ctrl);

        // While restoring from save data, only FADE_OUT is replayed; for every other effect the
        // command just ends.
        if (m_type == eAction.FADE_OUT)
        {
            float Wait = 0.02f;
            Wait = (float)ctrl.m_Command.GetActionTime();
            ctrl.m_EffectManager.Action(m_type, m_Col, Wait);
        }

        End(ctrl);

        return ret;
    }

}
