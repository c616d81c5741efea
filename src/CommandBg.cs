/*
 * Shows, hides, fades, cross-fades or shakes the background for one script command, handing the
 * animation to ctrl.m_BgManager and tracking progress in ctrl.m_iState (0 start, 5 started, 16
 * waiting, 32 end). Run waits in state 0 while the manager is still busy with an earlier command,
 * and a tap in state 16 can cut a skippable action short through ScreenClick. SetSaveDataInfo
 * replays the command almost instantly when rebuilding from save data.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ADVGameEditorScript;
using AdvCommand;

public class CommandBg : AdvCommand.CommandBase
{
	//処理タイプ
	private eAction m_type;
	
	//対応するスクリプト上の文字列をマップに用意
	private Dictionary<string, eAction> m_ActionTypeDictionary = new Dictionary<string, eAction>();
	
	//コンストラクタ
	public CommandBg()
	{
		//スクリプト上の文字列に対応する型をマップに用意
		m_ActionTypeDictionary.Add("表示", eAction.SHOW);
		m_ActionTypeDictionary.Add("消去", eAction.HIDE);
		m_ActionTypeDictionary.Add("フェードイン", eAction.FADE_IN);
		m_ActionTypeDictionary.Add("フェードアウト", eAction.FADE_OUT);
		m_ActionTypeDictionary.Add("シェイク", eAction.QUAKE);
		m_ActionTypeDictionary.Add("クロスフェード", eAction.CROSS_FADE);
	}
	
	
	//初期化
	public override void Init(AdvControllerState ctrl)
	{
		m_type = eAction.NONE;
		
		//スクリプト上の文字列から型を取得
		if(m_ActionTypeDictionary.ContainsKey(ctrl.m_Command.Action))
		{
			m_type = m_ActionTypeDictionary[ctrl.m_Command.Action];
		}
	}
	
	public override bool Run(AdvControllerState ctrl)
	{
		bool bRet = false;
		
		switch (ctrl.m_iState)
		{
		case 0:
			// While the manager still runs an earlier action, this returns false without changing
			// state, so the same check repeats on the next call.
			if (ctrl.m_BgManager.bIsRun)
			{
				Debug.LogWarning("※注意！！！！！ 以前に実行したコマンドがまだ終了していない！: Type = "+ ctrl.m_Command.Type + "  Action = " + ctrl.m_Command.Action + " / " + ctrl.m_Command.IsTypeNullOrEmpty());
				break;
			}
			
			//======================================================
			//初期化
			//======================================================
			
			Init(ctrl);

			//アクションタイム（時間がかかるとき）
			float fActionTime = 0.0f;
			//強度（シェイク時）
			float fPower = 0.0f;
			
			// An empty background name is not an error: the command just ends through state 32.
			string strFileName = string.Empty;
			
			// 背景オブジェクトの処理
			if(!string.IsNullOrEmpty(ctrl.m_Command.GetBGName()))
			{
				//描画と同時にテクスチャを読み込むからリソース確認時にリソースが取得できない
				//コマンドと対応するリソースを取得
				ScriptResourceBG info;
				info = ctrl.m_scriptResources.GetBackGround(ctrl.m_Command.GetBGName());
				
				if(info == null)
				{
					ctrl.m_iState = 32;
					break;
				}
				
				//ファイル名を取得
				strFileName = info.FilePath.Replace("\\", "/");//ファイル名に / が入らないように変換
				// Same cut as the other commands: BG/room.png gives /room.png, IndexOf(".") is 5,
				// so Substring(1, 4) leaves room.
				int iLen = strFileName.LastIndexOf("/");//ファイル名を取得
				strFileName = strFileName.Substring(iLen);
				
				int iWritingNum = strFileName.IndexOf(".") - 1;
				strFileName = strFileName.Substring(1, iWritingNum);
				
				if(m_type != eAction.SHOW || m_type != eAction.HIDE)
				{
					fActionTime = (float)ctrl.m_Command.GetActionTime();
				}
				
				if(m_type == eAction.QUAKE)
				{  
					// Power is read only for a shake; every other action passes 0.
					fPower = (float)ctrl.m_Command.GetActionPower();
				}
				
				// 入出力を制御してくれるのでそれを任せること！
				ctrl.m_BgManager.FadeInOut(m_type, strFileName, fActionTime, fPower);
				
				ctrl.m_iState = 5;
				break;
			}
			else
			{
				//背景はないので終了させる
				ctrl.m_iState = 32;
				break;
			}
		case 5:
			// Passes once the action has ended or is marked skippable; with wait off the script
			// continues while the manager's action may still be running.
			if(ctrl.m_BgManager.bIsEnd || (!ctrl.m_BgManager.bIsEnd && ctrl.m_BgManager.bIsSkip))
			{
				if(!ctrl.m_Command.GetWait())
				{
					ctrl.m_iState = 32;
				}
				else
				{
					ctrl.m_iState = 16;
				}
			}
			break;
		case 16://背景の入出力が終わったら終了する
			if(ctrl.m_BgManager.bIsEnd)
			{
				ctrl.m_iState = 32;
			}
			break;
		case 32:
			//======================================================
			//終了
			//======================================================
			End(ctrl);
			
			Debug.LogWarning("背景コマンド終了:");
			bRet = true;
			break;
		}
		
		return bRet;
	}
	
	//画面タップ時
	public override void ScreenClick(AdvControllerState ctrl)
	{
		// A tap counts only while waiting in state 16 on an unfinished, skippable action;
		// ActionKill gets the same type and action time, and the command ends without waiting for
		// bIsEnd.
		if (ctrl.m_iState == 16 && !ctrl.m_BgManager.bIsEnd && ctrl.m_BgManager.bIsSkip)
		{
			//アクションタイム（時間がかかるとき）
			float fActionTime = 0.0f;
			
			if(m_type != eAction.SHOW || m_type != eAction.HIDE)
			{
				fActionTime = (float)ctrl.m_Command.GetActionTime();
			}
			
			// 入出力を制御してくれるのでそれを任せること！
			ctrl.m_BgManager.ActionKill(m_type, fActionTime);
			
			ctrl.m_iState = 32;
		}
	}
	
	//セーブデータからの復帰用
	public override eSaveInfoState SetSaveDataInfo(AdvControllerState ctrl, int tIndex, string tBeforeType)
	{
		// Stays NO for a shake or an empty background name, which restore nothing.
		eSaveInfoState eRet = eSaveInfoState.NO;
		
		Init(ctrl);
		
		//アクションタイム（時間がかかるとき）
		float fActionTime = 0.02f;
		//強度（シェイク時）
		float fPower = 0.0f;
		
		//クイック（時間ゼロ）で処理を行うから振動は行わない
		if(m_type != eAction.QUAKE)
		{
			string strFileName = string.Empty;
			
			Debug.LogWarning("背景:セーブデータからの復帰:" + tIndex + " / " + SingletonMonoBehaviour<Applications>.Instance.AppUserData.iCommandId);
			
			// 背景オブジェクトの処理
			if(!string.IsNullOrEmpty(ctrl.m_Command.GetBGName()))
			{
				//描画と同時にテクスチャを読み込むからリソース確認時にリソースが取得できない
				//コマンドと対応するリソースを取得
				ScriptResourceBG info;
				info = ctrl.m_scriptResources.GetBackGround(ctrl.m_Command.GetBGName());
				
				if(info == null)
				{
					End(ctrl);
					return eRet;
				}
				
				//ファイル名を取得
				strFileName = info.FilePath.Replace("\\", "/");//ファイル名に / が入らないように変換
				int iLen = strFileName.LastIndexOf("/");//ファイル名を取得
				strFileName = strFileName.Substring(iLen);
				
				int iWritingNum = strFileName.IndexOf(".") - 1;
				strFileName = strFileName.Substring(1, iWritingNum);
				
				// Fades become plain show or hide and the time is 0.02 instead of the command's
				// own, so the restored background appears almost at once.
				if(m_type == eAction.FADE_IN)
				{
					m_type = eAction.SHOW;
				}else if(m_type == eAction.FADE_OUT)
				{
					m_type = eAction.HIDE;
				}
				
				// 入出力を制御してくれるのでそれを任せること！
				ctrl.m_BgManager.FadeInOut(m_type, strFileName, fActionTime, fPower);
					
				eRet = eSaveInfoState.YES;
			}
			
			End(ctrl);
		}
		
		return eRet;
	}
}
