/*
 * Runs a choice command: it optionally auto-saves and captures a screenshot, opens the choice list
 * through ctrl.m_BranchManager, and on a pick either jumps to a label in the current scene or
 * queues a move to another chapter and scene, adding the option's points to intimacy.
 * m_RecoveryFromSaveData, set when the game resumes at this very command or comes from the album
 * or event scene, skips the auto-save and capture steps.
 */
using System.Collections.Generic;

using UnityEngine;

using ADVGameEditorScript;
using AdvCommand;

//選択肢
public class CommandBranch : AdvCommand.CommandBase
{
	//セーブデータから復帰したかのフラグ
	private bool m_RecoveryFromSaveData;
	
	//処理タイプ
	private eAction m_type;
	
	/// <summary>
	/// Seconds counted in state 2 while the auto-save indicator shows; Init sets it back to 0.
	/// </summary>
	private float m_fTime;

	//コンストラクタ
	public CommandBranch()
	{
	}
	
	//初期化
	public override void Init(AdvControllerState ctrl)
	{
		m_fTime = 0;
	}
	
	
	public override bool Run(AdvControllerState ctrl)
	{
		bool bRet = false;
		
		switch (ctrl.m_iState)
		{
		case 0:
			//======================================================
			//初期化
			//======================================================
			if (UnityEngine.Time.timeScale > 1.0f)
			{
				// Drops any fast-forward speed so the choice runs at normal speed, and hides the
				// skip indicator.
				UnityEngine.Time.timeScale = 1.0f;
				ctrl.m_uiManager.SetShowHide(AdvUiManager.eObjectType.SKIP, false);
			}
			Init(ctrl);
			
			if (SingletonMonoBehaviour<Applications>.Instance.NextSceneId == SceneID.ALBUM
				|| SingletonMonoBehaviour<Applications>.Instance.NextSceneId == SceneID.EVENT)
			{
				m_RecoveryFromSaveData = true;
			}
			
			if (!m_RecoveryFromSaveData)
			{
				ctrl.m_uiManager.SetMenuButtonState(false);
				Debug.LogWarning("選択肢のオートセーブ実行");
				//オートセーブ
				SingletonMonoBehaviour<Applications>.Instance.AutoSaveDataSave(ctrl.m_iAutoSaveCommandId);
				ctrl.m_uiManager.SetShowHide(AdvUiManager.eObjectType.AUTO_SAVE, true);
				ctrl.m_iState = 2;
			}
			else
			{
				ctrl.m_iState = 3;
			}
			break;
		case 2:
			// Uses scaled deltaTime; timeScale was capped at 1 in state 0, so the wait lasts at
			// least AUTO_SAVE_WAIT_TIME real seconds.
			m_fTime += Time.deltaTime;
			if (m_fTime >= StaticDataInfo.AUTO_SAVE_WAIT_TIME)
			{
				ctrl.m_uiManager.SetShowHide(AdvUiManager.eObjectType.AUTO_SAVE, false);
				ctrl.m_iState = 3;
			}
			break;
		case 3:
			//選択肢のメッセージのリスト
			List<string> strMsgList = new List<string>();
			for (int iCnt = 0; iCnt < ctrl.m_BranchCommandList.Count; ++iCnt)
			{
				strMsgList.Add(ctrl.m_BranchCommandList[iCnt].GetBranchMsg());
			}
			
			// Finds the first option with the highest positive point value; for points 0, 2, 2 the
			// index is 1, and if no option is above 0 it stays -1.
			int iMaxPoint = 0;
			int iPointChangeNumber = -1;
			
			for (int iCnt = 0; iCnt < ctrl.m_BranchCommandList.Count; ++iCnt)
			{
				if (iMaxPoint < (int)ctrl.m_BranchCommandList[iCnt].GetBranchParamNum())
				{
					iMaxPoint = (int)ctrl.m_BranchCommandList[iCnt].GetBranchParamNum();
					iPointChangeNumber = iCnt;
				}
			}
			
			ctrl.m_uiManager.SetMenuButtonState(true);//メニューボタン表示
			ctrl.m_BranchManager.Start(strMsgList, iPointChangeNumber);
			ctrl.m_iState = 5;
			break;
		case 5:
			if (ctrl.m_BranchManager.bOpen)
			{
				if (!m_RecoveryFromSaveData)
				{
					ctrl.m_uiManager.CaptureManager.AutoSaveCapture();
					ctrl.m_iState = 6;
				}
				else
				{
					// Cleared after one use, so a later Run of this command checks for a resume
					// afresh.
					m_RecoveryFromSaveData = false;
					ctrl.m_iState = 16;
				}
			}
			break;
		case 6:
			if (ctrl.m_uiManager.CaptureManager.bEnd)
			{
				ctrl.m_uiManager.CaptureManager.SaveCaptureSave("SaveId_Auto.png");//オートセーブ用のキャプチャを保存する
				ctrl.m_iState = 16;
			}
			break;
		case 16:
			//======================================================
			//出力待ち(選択肢　決定ボタンを押して終了を待つ)
			//======================================================
			if (ctrl.m_BranchManager.bIsEnd)
			{
				//コマンドに応じた処理を記述 //check branch
				AppUserData pData = SingletonMonoBehaviour<Applications>.Instance.AppUserData;
				int iSelect = ctrl.m_BranchManager.iSelectNum;
				ctrl.m_bEnd = true;
				
				// If the manager reports -1 the state stays 16, so bIsEnd is checked again on
				// later calls.
				if (iSelect != -1)
				{
					string strJumpLabel = ctrl.m_BranchCommandList[iSelect].GetBranchLabel();
					int iChapterNo = (int)ctrl.m_BranchCommandList[iSelect].GetBranchChapter();
					int iSceneNo = (int)ctrl.m_BranchCommandList[iSelect].GetBranchScene();
					
					// A target in the same chapter and scene only sets the jump label; otherwise
					// label, chapter and scene go into ScriptInfoSelect[0] and the next scene
					// becomes GAME_TO_ADV.
					if(pData.iChapterId == iChapterNo && pData.iSceneId == iSceneNo)
					{
						//同じシーン内での移動
						ctrl.m_strJump = strJumpLabel;
					}else
					{
						//別のシーンへ移動
						pData.iVoiceDramaId = 1;
						pData.eVoiceStartSelect = AppUserData.eSelect.YES;
						pData.ScriptInfoSelect[0].strLabelId = strJumpLabel;
						pData.ScriptInfoSelect[0].iChapterId = iChapterNo;
						pData.ScriptInfoSelect[0].iSceneId = iSceneNo;
						
						ctrl.m_SceneIdNext = SceneID.GAME_TO_ADV;
					}

					// The chosen option's points go to both totals, e.g. 2 points raise iIntimacy
					// from 5 to 7 and iIntimacyAll by the same 2.
					int iAddPoint = (int)ctrl.m_BranchCommandList[iSelect].GetBranchParamNum();
					SingletonMonoBehaviour<Applications>.Instance.AppUserData.iIntimacy += iAddPoint;
					SingletonMonoBehaviour<Applications>.Instance.AppUserData.iIntimacyAll += iAddPoint;
					
					ctrl.m_iState = 32;
				}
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
		Debug.LogWarning("選択肢のセーブデータからの復帰");
		// Only the command whose index matches the saved command id is marked as resumed; the
		// result is YES either way.
		if (tIndex == SingletonMonoBehaviour<Applications>.Instance.AppUserData.iCommandId)
		{
			m_RecoveryFromSaveData = true;
		}
		return eSaveInfoState.YES;
	}
}
