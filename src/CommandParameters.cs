/*
 * Adds the command's amount to a named user parameter and reacts to special parameters. The
 * parameter "章取得" is left unchanged and only sends an analytics event for the chapter reached.
 * After the addition, a value of 1 or more on one of the selected character's ending-clear names,
 * or on its harlem-open name, sets iClearFlag and starts an auto-save, and state 16 waits for that
 * save. In the harlem case, states 18 and 19 then fetch start-select data from the server,
 * retrying until it succeeds, before SendHarlemLog reports each harlem group that is fully
 * cleared.
 */
using UnityEngine;

public class CommandParameters : AdvCommand.CommandBase
{
    //==============================================
    public CommandParameters() { }

    //============================================
    private bool m_HarlemOpen = false;

    /// <summary>
    /// A new receiver is created for each request in state 18 and read in state 19 once the server
    /// is no longer busy.
    /// </summary>
    private StartSelectReceiver m_Receiver;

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

                string strPname = ctrl.m_Command.GetParametersName();
                Debug.LogWarning("------パラメータ名:" + strPname);
                int iParam = (int)ctrl.m_Command.GetParametersNum();
                ADVGameEditor.UserParameter param = ctrl.m_userParamManager.GetUserParameter(strPname);

                // An unknown parameter name ends the command with nothing changed.
                if (param == null)
                {
                    ctrl.m_iState = 32;
                    return ret;
                }

                if (param.Name == "章取得")
                {
                    Debug.LogWarning("パラメータコマンド:" + param.Name + " 例外処理:" + iParam);
                    string strCategory = "シナリオ";
                    string strMeasure1 = string.Empty;
                    // Example: iParam 3 gives "第3章開始"; 0 or a negative value gives "最終章開始".
                    if (iParam >= 1)
                    {
                        strMeasure1 = "第" + iParam + "章開始";
                    }
                    else 
                    {
                        strMeasure1 = "最終章開始";
                    }
                    string strMeasure2 = string.Empty;
                    if (Applications.Instance.AppUserData.bPrologueFlag)
                    {
                        strMeasure2 = "プロローグ";
                    }
                    else
                    {
                        int iCardCharId = Applications.Instance.AppUserData.iCharId;
                        // A negative character id gives the fixed text "キャラクター不明" instead of a
                        // name from the table.
                        if (iCardCharId >= 0)
                        {
                            strMeasure2 = TableData.CharaInfoTableDataManager.Instance.GetData(iCardCharId).strCharaName;
                        }
                        else 
                        {                   
                            strMeasure2 = "キャラクター不明";
                        }
                    }
                    Applications.Instance.GA_LogEvent(strCategory, strMeasure1, strMeasure2, 0);

                    ctrl.m_iState = 32;
                    return ret;
                }

                // The amount is added before the ending checks, so they see the new value; a
                // negative amount lowers it.
                param.Param += iParam;

                TableData.CharaInfoTableData charaInfoTableData = TableData.CharaInfoTableDataManager.Instance.GetData(Applications.Instance.AppUserData.iCharId);
                if (charaInfoTableData == null)
                {
                    // Without character data the addition still stands, but no ending or harlem
                    // check runs.
                    ctrl.m_iState = 32;
                    break;
                }
                for (int i = 0; i < StaticDataInfo.ENDING_NUM; i++)
                {
                    Debug.LogWarning("PN:" + param.Name + " CPN:" + charaInfoTableData.strEndingClearName[i] + " " + i);
                    if (param.Name == charaInfoTableData.strEndingClearName[i] && param.Param >= 1)
                    {
                        // CGフラグの更新
                        Applications.Instance.AppUserData.iClearFlag = 3 - i;
                        Debug.LogWarning("1_ClearFlag:" + Applications.Instance.AppUserData.iClearFlag);
                        // Analyticsにイベントを送る
                        string strCategory = "シナリオ";
                        string strMeasure = "クリア";
                        string strDetail = TableData.CharaInfoTableDataManager.Instance.GetData(Applications.Instance.AppUserData.iCharId).strCharaName
                            + ":" + charaInfoTableData.strEndingClearName[i].Replace("clear_", string.Empty);
                        Applications.Instance.GA_LogEvent(strCategory, strMeasure, strDetail, 0);
                        // クリアしたので、セーブを行う
                        Applications.Instance.AutoSaveCommand();

                        ctrl.m_iState = 16;
                        // This break only leaves the for loop, so the harlem check below still
                        // runs and can overwrite iClearFlag with 4.
                        break;
                    }
                }
                if (param.Name == charaInfoTableData.strHarlemOpen && param.Param >= 1)
                {
                    // CGフラグの更新
                    Applications.Instance.AppUserData.iClearFlag = 4;
                    Debug.LogWarning("2_ClearFlag:" + Applications.Instance.AppUserData.iClearFlag);
                    // クリアしたので、セーブを行う
                    Applications.Instance.AutoSaveCommand();
                    m_HarlemOpen = true;

                    ctrl.m_iState = 16;
                }
                // If the state is still 0, neither an ending nor the harlem name matched, so there
                // is no save to wait for.
                if (ctrl.m_iState == 0)
                {
                    ctrl.m_iState = 32;
                }
                break;

            case 16:

                // Waits for the auto-save started in state 0 to report back through
                // bAutoSaveReceiver.
                if (Applications.Instance.bAutoSaveReceiver)
                {
                    if (!m_HarlemOpen)
                    {
                        ctrl.m_iState = 32;
                    }
                    else
                    {
                        ctrl.m_iState = 18;
                    }
                }
                break;

            case 18:
                m_Receiver = new StartSelectReceiver();
                Applications.Instance.StartCoroutine(ServerManager.Instance.SendAndReceive(m_Receiver));
                ctrl.m_iState = 19;
                break;

            case 19:
                if (ServerManager.Instance.bBusy)
                {
                    return ret;
                }
                else
                {
                    // Any status other than 200 sends the request again from state 18, with no
                    // limit on the number of tries.
                    if (m_Receiver.iError != 200)
                    {
                        ctrl.m_iState = 18;
                        return ret;
                    }
                    else
                    {
                        SendHarlemLog(m_Receiver.CharaClearDic);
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

    /// <summary>
    /// ハーレム解放ログ送信
    /// </summary>
    private void SendHarlemLog(System.Collections.Generic.Dictionary<int, StartSelectReceiver.CharaClearInfo> tCharaClearInfoDic)
    {
        // チェック
        for (int i = 0; i < StaticDataInfo.HARLEM_NUM_MAX; ++i)
        {
            // Each harlem entry lists SD_NUM_MAX character ids; the entry is logged only when each
            // of them is present in the server data with m_bSpFlag set.
            TableData.HarlemTableData tHarlemTableData = TableData.HarlemTableDataManager.Instance.GetData(i);

            int tCheckCnt = 0;

            // 各SDキャラチェック
            for (int j = 0; j < StaticDataInfo.SD_NUM_MAX; ++j)
            {
                if (tCharaClearInfoDic.ContainsKey(tHarlemTableData.iCharaId[j]))
                {
                    // スペシャル状態じゃないならカウント
                    if (!tCharaClearInfoDic[tHarlemTableData.iCharaId[j]].m_bSpFlag)
                    {
                        tCheckCnt++;
                    }
                }
                // 解放されていないならカウント
                else
                {
                    tCheckCnt++;
                }
            }

            // クリアしているなら送信
            if (tCheckCnt == 0)
            {
                string strCategory = "シナリオ";
                string strMeasure = "ハーレム解放";
                string strDetail = tHarlemTableData.strName;
                Applications.Instance.GA_LogEvent(strCategory, strMeasure, strDetail, 0);
            }
        }
    }

}
