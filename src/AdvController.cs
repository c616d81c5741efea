/*
 * Runs a scenario script as a per-frame state machine. SetStateType loads a SceneData, sets the
 * command index and arms the machine. Update then walks INIT, RUN and END_CHECK for each command
 * until the list ends or a next scene is requested, and END stops sound and clears bRun. Each
 * command's Type string picks its handler from m_SptCmd, and all handlers share one
 * AdvControllerState that carries the current command, the click flag, jump labels and the branch
 * list. That state is created in Start, so bStart must be true before SetStateType or Update's
 * INIT uses it. When continuing from a save, SetStateType first replays earlier commands backwards
 * to rebuild the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


using ADVGameEditorScript;

public class AdvController : SingletonMonoBehaviour<AdvController>
{
	// EditorComponent
	[SerializeField]
	private AdvUiManager m_uiManager = null;
	[SerializeField]
	private AdvTextManager m_textManager = null;
	[SerializeField]
	private AdvBgManager m_BgManager = null;
	[SerializeField]
	private AdvCharaManager m_CharaManager = null;
	[SerializeField]
	private AdvStillManager m_StillManager = null;
	[SerializeField]
	private AdvBackLogWinManager m_BackLogWinManager = null;
	[SerializeField]
	private AdvEffectManager m_EffectManager = null;
	[SerializeField]
	private AdvBranchManager m_BranchManager = null;
	[SerializeField]
	private AdvTitleStartManager m_TitleStartManager = null;

	// Member
	AdvControllerState m_AdvCtrlState = null;

	public enum eStateType
	{
		INIT,
		RUN,
		END_CHECK,
		END,
		NONE,
	}

	private eStateType m_eStateType = eStateType.NONE;

	/// <summary>
	/// Index into m_SceneData of the command being handled. END_CHECK advances it by one and resets
	/// it to 0 when the scene ends.
	/// </summary>
	private int m_iCommandCount = 0;

	/// <summary>
	/// Holds whatever scene SetStateType last loaded.
	/// </summary>
	private SceneData m_SceneData = new SceneData();
	/// <summary>
	/// Maps a command's Type string to its handler. Lookups must match Type exactly, and INIT skips
	/// a Type that is missing here.
	/// </summary>
	private Dictionary<string, AdvCommand.CommandBase> m_SptCmd = new Dictionary<string, AdvCommand.CommandBase>();
	/// <summary>
	/// Categories restored when continuing from a save, each flagged true once restored. Character
	/// commands are split by layer into two keys; see SetStateType.
	/// </summary>
	private Dictionary<string, bool> m_SptCmdSaveCheck = new Dictionary<string, bool>();

	public AdvControllerState AdvStrlState { get { return m_AdvCtrlState; } }
	public SceneData GetSceneData { get { return m_SceneData; } }

	/// <summary>
	/// bRun is set by Init for INIT and cleared by EndProcess. Nothing in this class clears
	/// bReturn.
	/// </summary>
	private bool m_bRun = false, m_bReturn = false;
	public bool bRun { get { return m_bRun; } }
	public bool bReturn { get { return m_bReturn; } }

	private bool m_bStart = false;
	public bool bStart { get { return m_bStart; } }

	//==============================================================
	void Awake()
	{
		// Dictionary.Add throws on a duplicate key, so each type string can be registered once.
		m_SptCmd.Add("メッセージ", new CommandMessage());
		m_SptCmd.Add("背景", new CommandBg());
		m_SptCmd.Add("キャラクタ", new CommandCharacter());
		m_SptCmd.Add("メッセージボード", new CommandMessageBoard());
		m_SptCmd.Add("スチル", new CommandStill());
		m_SptCmd.Add("BGM", new CommandBGM());
		m_SptCmd.Add("SE", new CommandSE());
		m_SptCmd.Add("ボイス", new CommandVoice());
		m_SptCmd.Add("エフェクト", new CommandEffect());
		m_SptCmd.Add("ムービー", new CommandMovie());
		m_SptCmd.Add("音声シナリオ開始", new CommandVoiceScenario());
		m_SptCmd.Add("音声ドラマ開始", new CommandVoiceDrama());
		m_SptCmd.Add("ラベル", new CommandLabel());
		m_SptCmd.Add("オートセーブ", new CommandAutoSave());
		m_SptCmd.Add("選択分岐", new CommandBranch());
		m_SptCmd.Add("条件分岐", new CommandConditionalBranch());
		m_SptCmd.Add("キャラクター選択", new CommandSelectChara());
		m_SptCmd.Add("章開始", new CommandChapterStart());
		m_SptCmd.Add("パラメータ", new CommandParameters());
		

		// These 13 keys are the restore categories. キャラクタ1 and キャラクタ2 come from the character type
		// plus its layer number, so each layer is restored separately. SetStateType stops scanning
		// once every key is restored.
		m_SptCmdSaveCheck.Add("メッセージ"		, false);
		m_SptCmdSaveCheck.Add("背景"			, false);
		m_SptCmdSaveCheck.Add("キャラクタ1", false);
		m_SptCmdSaveCheck.Add("メッセージボード", false);
		m_SptCmdSaveCheck.Add("BGM"			, false);
		m_SptCmdSaveCheck.Add("スチル"		, false);
		m_SptCmdSaveCheck.Add("キャラクタ2", false);
		m_SptCmdSaveCheck.Add("エフェクト"		, false);
		m_SptCmdSaveCheck.Add("ボイス"		, false);
		m_SptCmdSaveCheck.Add("オートセーブ"	, false);
		
		m_SptCmdSaveCheck.Add("章開始", false);
		m_SptCmdSaveCheck.Add("選択分岐", false);
		m_SptCmdSaveCheck.Add("音声シナリオ開始", false);
	}

    //==============================================================
	// Use this for initialization
	IEnumerator Start()
    {
		m_bStart = false;
		// ステート初期化
		m_AdvCtrlState = new AdvControllerState();
		
		// Setup runs as a nested coroutine, so bStart turns true only after every manager has been
		// handed to the state.
		yield return StartCoroutine(m_AdvCtrlState.Setup(
			m_uiManager,
			m_textManager,
			m_BgManager,
			m_CharaManager,
			m_StillManager,
			m_BackLogWinManager,
			m_EffectManager,
			m_BranchManager,
			m_TitleStartManager
			));

		m_bStart = true;
    }
    //==============================================================
    // Update is called once per frame
    void Update()
    {
		// Moves at most one step per frame: INIT picks a command, RUN polls its handler, END_CHECK
		// moves the index, and END shuts down. NONE, the starting value, does nothing until Init
		// sets a state.
		switch (m_eStateType)
		{
			case eStateType.INIT:
				{
					// saveInGame is cleared for every command and turned back on only for 選択分岐 and
					// メッセージ.
					SingletonMonoBehaviour<Applications>.Instance.saveInGame = false;
					m_AdvCtrlState.m_Command = m_SceneData.GetCommand(m_iCommandCount);
					
					// A command whose Status is not ENABLE is not run; it goes straight to END_CHECK
					// and the counter moves on.
					if(m_AdvCtrlState.m_Command.Status != CommandBase.COMMAND_STATUS.ENABLE)
					{
						m_eStateType = eStateType.END_CHECK;
					}
					else if(!m_AdvCtrlState.m_Command.IsTypeNullOrEmpty())
					{
						// A Type with no registered handler falls through to END_CHECK without
						// running.
						if (m_SptCmd.ContainsKey(m_AdvCtrlState.m_Command.Type))
						{
							// 章開始
							if (m_AdvCtrlState.m_Command.Type == "章開始")
							{
								// m_iAutoSaveCommandId records the position of 章開始, 音声シナリオ開始 and
								// 選択分岐 commands; for a branch run it records the first branch.
								m_AdvCtrlState.m_iAutoSaveCommandId = m_iCommandCount;
							}
							// 音声付きシナリオ開始
							else if (m_AdvCtrlState.m_Command.Type == "音声シナリオ開始")
							{
								m_AdvCtrlState.m_iAutoSaveCommandId = m_iCommandCount;
							}
							// 選択分岐(複数チェック)
							else if(m_AdvCtrlState.m_Command.Type == "選択分岐")
							{
								SingletonMonoBehaviour<Applications>.Instance.saveInGame = true;
								m_AdvCtrlState.m_iAutoSaveCommandId = m_iCommandCount;
								
								//分岐リスト初期化
								m_AdvCtrlState.m_BranchCommandList.Clear();
								
								// Consecutive 選択分岐 commands form one choice set. The enabled ones
								// are gathered, and the index moves to the last of the run.
								// Example: branches at 10, 11 and 12 with a message at 13 leave
								// count at 13 when the loop exits, then 12 after the decrement, so
								// END_CHECK resumes at 13. If the run reaches the end of the list,
								// count stops at CommandNum and the decrement lands on the last
								// index.
								int count = m_iCommandCount;
								CommandBase tCommand = m_AdvCtrlState.m_Command;
								while(tCommand != null && tCommand.Type == "選択分岐")
								{
									if(tCommand.Status == CommandBase.COMMAND_STATUS.ENABLE){
										// 実行コマンドを退避
										m_AdvCtrlState.m_BranchCommandList.Add(tCommand);
									}
									
									count++;
									// 総数以上ならおしまい
									if(count >= m_SceneData.CommandNum)
										break;
									
									//次コマンド取得
									tCommand = m_SceneData.GetCommand(count);
								}

								if(count > 0){
									count--;
								}
								//選択肢を持っている場所を保存
								m_iCommandCount = count;
							}
							// キャラクター選択(複数チェック)
							else if(m_AdvCtrlState.m_Command.Type == "キャラクター選択")
							{
								//分岐リスト初期化
								m_AdvCtrlState.m_BranchCommandList.Clear();
								
								// Same grouping for consecutive キャラクター選択 commands, but it leaves
								// the autosave id and saveInGame alone.
								int count = m_iCommandCount;
								CommandBase tCommand = m_AdvCtrlState.m_Command;
								while(tCommand != null && tCommand.Type == "キャラクター選択")
								{
									if(tCommand.Status == CommandBase.COMMAND_STATUS.ENABLE){
										// 実行コマンドを退避
										m_AdvCtrlState.m_BranchCommandList.Add(tCommand);
									}
									
									count++;
									// 総数以上ならおしまい
									if(count >= m_SceneData.CommandNum)
										break;
									
									//次コマンド取得
									tCommand = m_SceneData.GetCommand(count);
								}
								
								if(count > 0){
									count--;
								}
								//選択肢を持っている場所を保存
								m_iCommandCount = count;
							}
							// ボイスシナリオ内テキスト表示時はAutoセーブのためフラグを立てる
							else if(m_AdvCtrlState.m_Command.Type == "メッセージ") {
								SingletonMonoBehaviour<Applications>.Instance.saveInGame = true;
							}

							m_eStateType = eStateType.RUN;
							// m_bClick lets screen clicks reach the handler while the command
							// runs.
							m_AdvCtrlState.m_bClick = true;
						}
						else
						{
							m_eStateType = eStateType.END_CHECK;
						}
					}
					else
					{
						m_eStateType = eStateType.END_CHECK;
					}
					break;
				}
			// The handler is polled every frame until Run returns true.
			case eStateType.RUN:
				{
					// 各スクリプトの処理を呼び出し
					if (ScriptCommandUpdate())
					{
						m_eStateType = eStateType.END_CHECK;
					}
					break;
				}
			case eStateType.END_CHECK:
				{
					if (EndCheck())
					{
						m_eStateType = eStateType.END;
					}
					else
					{
						m_eStateType = eStateType.INIT;
					}
					break;
				}
			case eStateType.END:
				{
					EndProcess();

					// The machine idles here until SetStateType arms it again.
					m_eStateType = eStateType.NONE;
					break;
				}
		}
    }
    //==============================================================
	// コマンドごとの処理
	private bool ScriptCommandUpdate()
	{
		// Run receives the shared state and returns true once the command is finished. Type is
		// known to be a key, because INIT checked it before entering RUN.
		bool bIsEnd = m_SptCmd[m_AdvCtrlState.m_Command.Type].Run(m_AdvCtrlState);
		return bIsEnd;
	}
	//==============================================================
	// 終了チェック
	private bool EndCheck()
	{
		// A pending jump moves the index onto the first matching ラベル/セット command. The increment
		// below then makes the command after the label run next. An unmatched label leaves the
		// index unchanged, so play just continues. The jump label is cleared either way.
		bool bIsEnd = false;
		
		// ラベルジャンプ
		if(!string.IsNullOrEmpty(m_AdvCtrlState.m_strJump)){
			Debug.Log("ラベルジャンプ:" + m_AdvCtrlState.m_strJump);
			
			// ラベルを検索してコマンド位置を設定
			for (int i = 0; i < m_SceneData.CommandList.Count; i++) { 
				CommandBase tCommandBase = m_SceneData.GetCommand(i);
				if( tCommandBase.Type == "ラベル"	&&
					tCommandBase.Action == "セット" && 
					tCommandBase.GetLabel() == m_AdvCtrlState.m_strJump)
				{
					m_iCommandCount = i;
					Debug.Log("ラベルセット = " + tCommandBase.GetLabel());
					break;
				}
			}
			
			m_AdvCtrlState.m_strJump = string.Empty;
		}

		// Reaching the end, or a requested next scene, resets the index to 0.
		m_iCommandCount += 1;

		// コマンドが終了に達した
		if (m_iCommandCount >= m_SceneData.CommandNum || m_AdvCtrlState.m_SceneIdNext != SceneID.NONE)
		{
			bIsEnd = true;
			m_iCommandCount = 0;
		}
		// The stored id is therefore the next command to run, or 0 after the scene ends.
		SingletonMonoBehaviour<Applications>.Instance.AppUserData.iCommandId = m_iCommandCount;
		return bIsEnd;
	}
	//==============================================================
	// ADV終了
	private void EndProcess()
	{
		// BGM fades over 0.2, voice stops at once, and timeScale is restored to 1.
		SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(0.2f);
		if (SingletonMonoBehaviour<SoundManager>.Instance.IsPlayVoice())
		{
			SingletonMonoBehaviour<SoundManager>.Instance.StopVoice(0.0f);
		}
		Time.timeScale = 1.0f;
		m_bRun = false;
	}
	//==============================================================
	// 画面クリック
	private void ScreenClick()
	{
		if (m_AdvCtrlState.m_bClick)
		{
			m_SptCmd[m_AdvCtrlState.m_Command.Type].ScreenClick(m_AdvCtrlState);
		}
	}
	//==============================================================
	// ADV実行状態初期化
	public IEnumerator SetStateType( string tName ,int iChapterId, int iSceneId, int iCount = 0, eStateType type = eStateType.INIT)
	{
		// Starts at iCount. SceneData.Load fills a one-element array, because a coroutine cannot
		// return the loaded value.
		m_iCommandCount = iCount;
		SceneData[] tData = { null };
		yield return StartCoroutine( SceneData.Load( iChapterId, iSceneId, tData, false));
		m_SceneData = tData[0];

		string tBeforeType = null;
		int iNum = 0;
		// 続きから開始の場合
		if (SingletonMonoBehaviour<Applications>.Instance.AppUserData.iSaveId != -1)
		{
			// While continuing from a save, the ADV camera panel is made transparent and the
			// loading screen is shown as earlier commands replay.
			UIPanel tRoot = transform.FindChild("GameToAdvRoot/Camera").GetComponent<UIPanel>();
			tRoot.alpha = 0.0f;
			SingletonMonoBehaviour<Applications>.Instance.ShowHideLoading(true, 0.0f);

			//-------------------------------------------------------------------
			// リセット付きコマンド処理を行う
			for (int i = m_iCommandCount; i >= 0; i--)
			{
				// Walks backwards from the saved index, so the latest command of each category is
				// the one restored; earlier commands of an already-flagged key are passed over.
				m_AdvCtrlState.m_Command = m_SceneData.GetCommand(i);
				if (m_AdvCtrlState.m_Command.Status == CommandBase.COMMAND_STATUS.ENABLE)
				{
					string strKey = m_AdvCtrlState.m_Command.Type;
					if (m_AdvCtrlState.m_Command.Type == "キャラクタ")
					{
						// The layer number is appended to the character type; layer 2 gives
						// キャラクタ2.
						int ilayer = (int)m_AdvCtrlState.m_Command.GetLayer();
						strKey += ilayer.ToString();
					}

					if (m_SptCmdSaveCheck.ContainsKey(strKey))
					{
						if (m_SptCmdSaveCheck[strKey] == false)
						{
							AdvCommand.CommandBase.eSaveInfoState eSaveState = AdvCommand.CommandBase.eSaveInfoState.PLAY;
							while (eSaveState == AdvCommand.CommandBase.eSaveInfoState.PLAY)
							{
								// SetSaveDataInfo is polled one frame at a time while it returns
								// PLAY. Only YES marks the key done and counts toward iNum.
								eSaveState = m_SptCmd[m_AdvCtrlState.m_Command.Type].SetSaveDataInfo(m_AdvCtrlState, i, tBeforeType);
								yield return null;
							}
							if (eSaveState == AdvCommand.CommandBase.eSaveInfoState.YES)
							{
								m_SptCmdSaveCheck[strKey] = true;
								iNum++;

								if (iNum == m_SptCmdSaveCheck.Count)
								{
									break;
								}
							}
						}
					}
					// The next call receives this key as tBeforeType: the key of the enabled
					// command just after it in script order.
					tBeforeType = strKey;
					
					// Only the first iteration can match. If the saved command is itself 音声シナリオ開始,
					// the rest of the replay, the wait and the fade are skipped, and the panel is
					// shown at once.
					if(i == m_iCommandCount && strKey == "音声シナリオ開始"){
						SingletonMonoBehaviour<Applications>.Instance.ShowHideLoading(false, 0.0f);
						tRoot.alpha = 1.0f;
						Init(type);
						yield break;
					}
				}
			}

			// コルーチン実施中は待つ
			while (!m_AdvCtrlState.WaitForFinish())
			{
				// Waits frame by frame until the state reports its restore work finished.
				yield return null;
			}
			
			SingletonMonoBehaviour<Applications>.Instance.ShowHideLoading(false, 0.0f);
			// Fades the panel in over 0.2 s, about 12 frames at 60 fps. fTime is clamped so alpha
			// ends exactly at 1.
			float fTime = 0.0f;
			float fTimeMax = 0.2f;
			while (fTime < fTimeMax)
			{
				fTime += Time.deltaTime;
				if (fTime > fTimeMax)
					fTime = fTimeMax;
				tRoot.alpha = fTime / fTimeMax;
				yield return null;
			}
			tRoot.alpha = 1.0f;
			
		}


		// With no save, or after the replay, the machine starts in the given state.
		Init(type);
	}
	
	//==============================================================
	// ADV実行状態初期化
	public IEnumerator SetStateType(string tName ,int iChapterId, int iSceneId, string strLabel)
	{
		SceneData[] tData = { null };
		yield return StartCoroutine(SceneData.Load(iChapterId, iSceneId, tData, false));
		m_SceneData = tData[0];
		// The index goes to the first ラベル/セット command carrying strLabel, so INIT runs the label
		// command itself first. An empty or unmatched label starts at 0.
		m_iCommandCount = 0;

		if(!string.IsNullOrEmpty(strLabel))
		{
			for (int i = 0; i < m_SceneData.CommandList.Count; i++)
			{
				CommandBase data = m_SceneData.GetCommand(i);
				if( data.Type == "ラベル" &&
					data.Action == "セット" &&
					data.GetLabel() == strLabel)
				{
					m_iCommandCount = i;
					break;
				}
			}
		}

		Init(eStateType.INIT);
	}
	
	//==============================================================
	// ADV実行状態初期化
	private void Init(eStateType type = eStateType.INIT)
	{
		// Only INIT marks the run active; any other state is set without touching bRun or bReturn.
		m_eStateType = type;
		if (m_eStateType == eStateType.INIT)
		{
			m_bReturn = true;
			m_bRun = true;
		}
	}
	
	//==============================================================
	// 分岐フラグ取得
	public bool GetBranchFlag()
	{
		// After INIT groups a choice set, m_Command is still the first branch of the run, so this
		// stays true while the choice runs.
		bool bFlag = false;
		if (m_AdvCtrlState.m_Command.Type == "選択分岐")
			bFlag = true;
		return bFlag;
	}
}
