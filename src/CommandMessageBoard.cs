/*
 * Shows, hides or fades the message board through ctrl.m_uiManager. The command's Action string is
 * mapped to an eAction by the constructor's table. Run starts the action in state 0, waits in
 * state 16 for bIsEnd when the command's wait flag is set, and ends in state 32.
 */
using UnityEngine;

public class CommandMessageBoard : AdvCommand.CommandBase
{
    private eAction m_type;

    /// <summary>
    /// An Action name missing from this table leaves m_type as NONE, which is still passed to the
    /// UI manager.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, eAction> m_ActionTypeDictionary = new System.Collections.Generic.Dictionary<string, eAction>();

    public CommandMessageBoard()
    {
        m_ActionTypeDictionary.Add("表示", eAction.SHOW);
        m_ActionTypeDictionary.Add("非表示", eAction.HIDE);
        m_ActionTypeDictionary.Add("フェードイン", eAction.FADE_IN);
        m_ActionTypeDictionary.Add("フェードアウト", eAction.FADE_OUT);
    }

    public override void Init(AdvControllerState ctrl)
    {
        m_type = eAction.NONE;
        if (m_ActionTypeDictionary.ContainsKey(ctrl.m_Command.Action) == true)
        {
            m_type = m_ActionTypeDictionary[ctrl.m_Command.Action];
        }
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

                // The time argument is always 0, whatever the command specifies.
                ctrl.m_uiManager.Action(m_type, 0.0f);

                ctrl.m_iState = 16;
                if (ctrl.m_Command.GetWait() == false)
                {
                    ctrl.m_iState = 32;
                }
                break;

            case 16:
                // フェード待ち
                if (ctrl.m_uiManager.bIsEnd == true)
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

    /// <param name="tIndex">コマンド番号</param>
    public override eSaveInfoState SetSaveDataInfo(AdvControllerState ctrl, int tIndex, string tBeforeType)
    {
        eSaveInfoState ret = eSaveInfoState.YES;

        Init(ctrl);

        // 非同期させてたらダメだよ。

        ctrl.m_uiManager.Action(m_type, 0.0f);

        End(ctrl);

        return ret;
    }

}
