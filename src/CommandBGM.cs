/*
 * Plays, fades and stops background music for one script command as a state machine over
 * ctrl.m_iState: 0 reads the action and resource and starts an async load or a stop, 5 waits for
 * the load, 6 plays, 16 waits until no BGM is playing, and 32 ends. The file name, fade time and
 * loop flag travel between states in ctrl.m_strStrings[0], ctrl.m_fFloats[0] and ctrl.m_iInts[1],
 * since Run's locals are gone by the next call. SetSaveDataInfo replays the same command without
 * fades when state is rebuilt from save data.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ADVGameEditorScript;
using AdvCommand;

//BGMを演出するクラス
public class CommandBGM : AdvCommand.CommandBase
{
	
	//======================================================
	//メンバー変数
	//======================================================
	
	//処理タイプ
	private eAction m_type;
	
	//対応するスクリプト上の文字列をマップに用意
	private Dictionary<string, eAction> m_ActionTypeDictionary = new Dictionary<string, eAction>();
	
	
	//======================================================
	//メンバー関数
	//======================================================
	
	//コンストラクタ
	public CommandBGM()
	{
		//スクリプト上の文字列に対応する型をマップに用意
		m_ActionTypeDictionary.Add("再生", eAction.PLAY);
		m_ActionTypeDictionary.Add("停止", eAction.STOP);
		m_ActionTypeDictionary.Add("フェードイン", eAction.FADE_IN);
		m_ActionTypeDictionary.Add("フェードアウト", eAction.FADE_OUT);
		m_ActionTypeDictionary.Add("クロスフェード", eAction.CROSS_FADE);
	}
	
	
	//初期化
	public override void Init(AdvControllerState ctrl)
	{
		// Reset on every call so an action string missing from the map never keeps the action of
		// an earlier command; the warning below flags that case.
		m_type = eAction.NONE;
		
		//スクリプト上の文字列から型を取得
		if(m_ActionTypeDictionary.ContainsKey(ctrl.m_Command.Action))
		{
			m_type = m_ActionTypeDictionary[ctrl.m_Command.Action];
		}
		
		if(m_type == eAction.NONE)
		{
			Debug.LogWarning("Command Still Action Error");
		}
	}
	
	
	/// <summary>
	/// Advances at most one state per call and returns true only from state 32, after End has reset
	/// the controller state.
	/// </summary>
	public override bool Run(AdvControllerState ctrl)
	{
		bool bRet = false;
		
		switch (ctrl.m_iState)
		{
		case 0:
			//======================================================
			//初期化
			//======================================================
			
			Init(ctrl);
			
			//コマンドと対応するリソースを取得
			ScriptResourceBGM pRes;
			pRes = ctrl.m_scriptResources.GetBGM(ctrl.m_Command.GetName());
			if(pRes == null)
			{
				// A missing resource sends the command straight to the end state without touching
				// the sound manager.
				ctrl.m_iState = 32;
				break;
			}
			
			//ファイル名を取得
			string strFileName;
			// Cuts the bare name out of the path: Sound\BGM\title.ogg becomes Sound/BGM/title.ogg,
			// the cut from the last slash gives /title.ogg, IndexOf(".") is 6, so Substring(1, 5)
			// drops the slash and extension and leaves title.
			strFileName = pRes.FilePath.Replace("\\", "/");//ファイル名に / が入らないように変換
			int iLen = strFileName.LastIndexOf("/");//ファイル名を取得
			strFileName = strFileName.Substring(iLen);
			
			int iWritingNum = strFileName.IndexOf(".") - 1;
			string strLoadFileName = strFileName.Substring(1, iWritingNum);
			
			//ループするかどうか
			bool bLoop = false;
			bLoop = ctrl.m_Command.GetBgmLoop();
			
			//アクションタイム（時間がかかるとき）
			float fActionTime = 0.0f;
			fActionTime = (float)ctrl.m_Command.GetActionTime();
			
			// PLAY, FADE_IN and CROSS_FADE start the same load and differ only in the fade time
			// stored for state 6 and the BGM type chosen there.
			if(m_type == eAction.PLAY)
			{
				//コマンドに応じた処理を記述
				SingletonMonoBehaviour<SoundManager>.Instance.LoadBGMAsync(strLoadFileName);
				ctrl.m_strStrings[0] = strLoadFileName;
				// Plain play uses a fade time of zero.
				ctrl.m_fFloats[0] = 0;
				ctrl.m_iInts[1] = bLoop ? 1: 0;
				ctrl.m_iState = 5;
			}
			else if(m_type == eAction.STOP)
			{
				// フェードアウトで停止
				SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(0);
				// With a zero fade time there is no fade to wait for, so the command goes directly
				// to the end state.
				ctrl.m_iState = 32;
			}
			else if(m_type == eAction.FADE_IN)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.LoadBGMAsync(strLoadFileName);
				ctrl.m_strStrings[0] = strLoadFileName;
				ctrl.m_fFloats[0] = fActionTime;
				ctrl.m_iInts[1] = bLoop ? 1: 0;
				ctrl.m_iState = 5;
			}
			else if(m_type == eAction.FADE_OUT)
			{
				// フェードアウト
				SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(fActionTime);
				// With wait set, state 16 holds the command until IsPlayingBGM reports false;
				// without it the script moves on while the fade-out runs.
				ctrl.m_iState = 16;
				if(!ctrl.m_Command.GetWait())
				{
					ctrl.m_iState = 32;
				}
			}
			else if(m_type == eAction.CROSS_FADE)
			{
				//コマンドに応じた処理を記述
				SingletonMonoBehaviour<SoundManager>.Instance.LoadBGMAsync(strLoadFileName);
				ctrl.m_strStrings[0] = strLoadFileName;
				Debug.Log("クロスフェードタイム = " + fActionTime);
				ctrl.m_fFloats[0] = fActionTime;
				ctrl.m_iInts[1] = bLoop ? 1 : 0;
				ctrl.m_iState = 5;
			}
			break;
		case 5:
			// Polled once per call; the command stays in state 5 until the load started in state 0
			// reports done.
			if(SingletonMonoBehaviour<SoundManager>.Instance.isBgmLoaded)
			{
				ctrl.m_iState = 6;
			}
			break;
		case 6:
			//コマンドに応じた処置を記述
			SoundManager.eBgmType eType = SoundManager.eBgmType.DEFULT;
			// Only CROSS_FADE passes the CROSS type; PLAY and FADE_IN both use DEFULT and differ
			// only by the stored fade time, which is 0 for PLAY.
			if (m_type == eAction.CROSS_FADE)
			{
				eType = SoundManager.eBgmType.CROSS;
			}
			
			//コマンドに応じた処置を記述
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(ctrl.m_strStrings[0], ctrl.m_iInts[1] == 1 ? true : false, ctrl.m_fFloats[0], eType);
			
			ctrl.m_iState = 16;
			if(!ctrl.m_Command.GetWait())
			{
				ctrl.m_iState = 32;
			}
			
			break;
		case 16:
			//BGMが止まっているかチェック
			if(!SingletonMonoBehaviour<SoundManager>.Instance.IsPlayingBGM())
			{
				ctrl.m_iState = 32;
			}
			break;
		case 32:
			//======================================================
			//終了
			//======================================================
			
			End(ctrl);
			bRet = true;
			break;
		}
		
		return bRet;
	}
	

	
	//セーブデータからの復帰用
	public override eSaveInfoState SetSaveDataInfo(AdvControllerState ctrl, int tIndex, string tBeforeType)
	{
		// Starts as PLAY so each call still waiting on the load tells the caller to call again.
		eSaveInfoState eRet = eSaveInfoState.PLAY;
		
		switch(ctrl.m_iState)
		{
		case 0:
			Init(ctrl);
			
			//コマンドと対応するリソースを取得
			ScriptResourceBGM pRes;
			pRes = ctrl.m_scriptResources.GetBGM(ctrl.m_Command.GetName());
			if(pRes == null)
			{
				// A missing resource ends the command and reports NO rather than RETRY.
				End(ctrl);
				return eSaveInfoState.NO;
			}
			
			//ファイル名を取得
			string strFileName;
			strFileName = pRes.FilePath.Replace("\\", "/");//ファイル名に / が入らないように変換
			int iLen = strFileName.LastIndexOf("/");//ファイル名を取得
			strFileName = strFileName.Substring(iLen);
			
			int iWritingNum = strFileName.IndexOf(".") - 1;
			string strLoadFileName = strFileName.Substring(1, iWritingNum);
			
			//ループするかどうか
			bool bLoop = false;
			bLoop = ctrl.m_Command.GetBgmLoop();
			
			// Every starting action is restored as one plain play: the load starts here and state
			// 16 plays it with fade time 0 and type DEFULT.
			if(m_type == eAction.PLAY || m_type == eAction.FADE_IN || m_type == eAction.CROSS_FADE)
			{
				//コマンドに応じた処理を記述
				SingletonMonoBehaviour<SoundManager>.Instance.LoadBGMAsync(strLoadFileName);
				ctrl.m_strStrings[0] = strLoadFileName;
				ctrl.m_iInts[1] = bLoop ? 1: 0;
				// Here state 16 is the load wait, unlike in Run where 16 waits for playback to
				// stop.
				ctrl.m_iState = 16;
			}
			else if(m_type == eAction.STOP || m_type == eAction.FADE_OUT)
			{
				// フェードアウトで停止
				SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(0);
				eRet = eSaveInfoState.YES;
				End(ctrl);
			}
			else
			{
				// An unmapped action, left as NONE by Init, reports NO.
				eRet = eSaveInfoState.NO;
				End(ctrl);
			}
			break;
		case 16:
			//SE,BGMロード完了待ち
			if (SingletonMonoBehaviour<SoundManager>.Instance.isBgmLoaded)
			{
				//コマンドに応じた処理を記述
				//クロスフェード自体はからないので、ここで実行
				SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(ctrl.m_strStrings[0], ctrl.m_iInts[1] == 1 ? true : false, 0, SoundManager.eBgmType.DEFULT);
				
				eRet = eSaveInfoState.YES;
				End(ctrl);
			}
			break;
		default:
			break;
		}
		
		return eRet;
	}
}
