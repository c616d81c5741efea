/*
 * Holds the shared state an adventure command interpreter works on: references to the scene's
 * managers, the loaded script resources and user parameters, the current command's argument
 * buffers, and flags for what happens when the adventure ends. Setup must be run to completion
 * first: it stores the managers, loads resources and user parameters through coroutines on
 * Applications.Instance, then calls Reset. WaitForFinish is polled afterwards to learn whether
 * every busy manager has gone idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using ADVGameEditorScript;

public class AdvControllerState
{
    /// <summary>
    /// Each argument buffer holds five values.
    /// </summary>
    private const int   ARGUMENT_MAX_NUM            = 5;

    // Mgr系

    // コマンド関連
    public CommandBase                  m_Command;                          // 現在のコマンド中
    /// <summary>
    /// Filled by Setup; commands reach the scene's objects through these references.
    /// </summary>
    public AdvUiManager                 m_uiManager;
    public AdvTextManager               m_textManager;
    public AdvBgManager                 m_BgManager;
    public AdvCharaManager              m_CharaManager;
    public AdvStillManager              m_StillManager;
    public AdvBackLogWinManager         m_BackLogManager;
    public AdvEffectManager             m_EffectManager;
    public AdvBranchManager             m_BranchManager;
    public AdvTitleStartManager         m_TitleStartManager;

	/// <summary>
	/// Emptied by Reset.
	/// </summary>
	public System.Collections.Generic.List<ADVGameEditorScript.CommandBase> m_BranchCommandList  = new System.Collections.Generic.List<ADVGameEditorScript.CommandBase>();

    // Script
    public ScriptResources              m_scriptResources       = new ScriptResources();

    //ユーザーセーブパラメータ
    public ADVGameEditor.UserParamManager  m_userParamManager      = new ADVGameEditor.UserParamManager();

    // コマンド制御用
    public int                          m_iState;                           // コマンドの状態管理パラメータ
    /// <summary>
    /// -1 after Setup and after Reset.
    /// </summary>
    public int                          m_iListId;
    public bool                         m_bClick;                           // クリック待ちかどうか

    // 引数管理
    public int[]                        m_iInts;
    public string[]                     m_strStrings;
    public float[]                      m_fFloats;

    // ADV終了後の処理
    public bool                         m_bEnd;                             // ADVを終了させるかどうか
    /// <summary>
    /// Empty after Setup.
    /// </summary>
    public string                       m_strJump;

    //自動セーブ用
    public int                          m_iAutoSaveCommandId;
    /// <summary>
    /// Set to NONE in Setup and left unchanged by Reset.
    /// </summary>
    public SceneID                      m_SceneIdNext;
    
    
    // 最初に行うコマンドの準備
    // 基本的にUIとかを管理してそれを共有させる
    // 音楽系はコマンドごとだから知らね
    public IEnumerator Setup(   AdvUiManager        ui ,            AdvTextManager      text
                              , AdvBgManager        bg ,            AdvCharaManager     chara
                              , AdvStillManager     still ,         AdvBackLogWinManager log
                              , AdvEffectManager    effect ,        AdvBranchManager    branch
                              , AdvTitleStartManager title
                            )
    {
        // These arrays are replaced again by Reset at the end of Setup.
        this.m_iInts        = new int[ARGUMENT_MAX_NUM];
        this.m_strStrings   = new string[ARGUMENT_MAX_NUM];
        this.m_fFloats      = new float[ARGUMENT_MAX_NUM];

        this.m_iState       = 0;
        this.m_iListId      = -1;

        // 各種管理者のクラスをセットしておく
        // UI
        this.m_uiManager    = ui;

        // テキスト
        this.m_textManager  = text;

        // 背景
        this.m_BgManager    = bg;

        // チーパラ
        this.m_CharaManager = chara;

        // 静止画
        this.m_StillManager = still;

        // バックログ
        this.m_BackLogManager = log;

        // エフェクト
        this.m_EffectManager = effect;

        //分岐
        this.m_BranchManager = branch;

        //タイトル開始演出
        this.m_TitleStartManager = title;

        // Each load fills a one-slot array, and the field keeps its initial object until that load
        // returns.
        ScriptResources[] tScriptResources = new ScriptResources[1];
		yield return Applications.Instance.StartCoroutine(ScriptResources.Load(tScriptResources, true));
		this.m_scriptResources = tScriptResources[0];

        ADVGameEditor.UserParamManager[] tUserParamManager = new ADVGameEditor.UserParamManager[1];
		yield return Applications.Instance.StartCoroutine(ADVGameEditor.UserParamManager.Load(tUserParamManager, true));
		this.m_userParamManager = tUserParamManager[0];

        this.m_bEnd = false;
        this.m_strJump = string.Empty;

        this.m_SceneIdNext = SceneID.NONE;

        // Reset runs last so the argument buffers, state and branch list start empty.
        Reset();
    }

	/// <summary>
	/// Checks managers in a fixed order and returns false at the first busy one, logging a warning
	/// with its name; true only when the text has ended and no other checked manager runs. The
	/// backlog and branch managers are not checked.
	/// </summary>
	public bool WaitForFinish()
	{
        if(!m_textManager.IsEnd())
        {
            Debug.LogWarning("m_textManager Running");
            return false;
        }
		
		if(m_BgManager.bIsRun)
        {
            Debug.LogWarning("m_BgManager Running");
            return false;
        }

        if(m_CharaManager.bIsRunAll())
        {
            Debug.LogWarning("m_CharaManager Running");
            return false;
        }

        if(m_StillManager.bIsRun)
        {
            Debug.LogWarning("m_StillManager Running");
            return false;
        }

        if (m_EffectManager.bIsRun)
        {
            Debug.LogWarning("m_EffectManager Running");
            return false;
        }
        if (m_TitleStartManager.bIsRun)
        {
            Debug.LogWarning("m_TitleStartManager Running");
            return false;
        }

        return true;
	}


    // ADVの開始と終了処理の初期化を行う
    public void Reset()
    {
        // Fresh arrays of five zeros or empty strings; anything still holding the earlier arrays
        // no longer sees these values.
        this.m_iInts        = Enumerable.Repeat(0, ARGUMENT_MAX_NUM).ToArray();
        this.m_strStrings   = Enumerable.Repeat(string.Empty, ARGUMENT_MAX_NUM).ToArray();
        this.m_fFloats      = Enumerable.Repeat(0.0f, ARGUMENT_MAX_NUM).ToArray();

        this.m_iState       = 0;
        this.m_iListId      = -1;
        // The auto-save id returns to 0, while m_bEnd, m_strJump and m_SceneIdNext keep their
        // values.
        this.m_iAutoSaveCommandId = 0;

        this.m_bClick       = false;

		m_BranchCommandList.Clear();
    }
}
