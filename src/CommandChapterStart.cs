/*
 * Shows the chapter-start title through ctrl.m_TitleStartManager, first auto-saving unless the
 * command is being resumed, entered from the album or event scene, or has a wait time under 3.
 * State 6 waits for the manager to raise bIsPause, takes the auto-save screenshot when one is due,
 * then clears bIsPause; state 16 waits for the title to end, which a tap can shorten through
 * ScreenClick.
 */
using UnityEngine;

using ADVGameEditorScript;
using AdvCommand;

//章開始
public class CommandChapterStart : AdvCommand.CommandBase
{
	//セーブデータから復帰したかのフラグ
	private bool m_RecoveryFromSaveData;
	private float m_fTime;
	/// <summary>
	/// Wait time read from the command in state 0 and passed to FadeInOut; a value under 3 also
	/// suppresses the auto-save.
	/// </summary>
	private double m_fWaitTime;
		
	//コンストラクタ
	public CommandChapterStart()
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
				UnityEngine.Time.timeScale = 1.0f;
				ctrl.m_uiManager.SetShowHide(AdvUiManager.eObjectType.SKIP, false);
			}
			Init(ctrl);
			m_fWaitTime = ctrl.m_Command.GetChapterStartWaitTime();
			
			if (SingletonMonoBehaviour<Applications>.Instance.NextSceneId == SceneID.ALBUM
			|| SingletonMonoBehaviour<Applications>.Instance.NextSceneId == SceneID.EVENT
			|| m_fWaitTime < 3)
			{
				// A short title, wait under 3, is handled like a resume and gets no auto-save or
				// capture.
				m_RecoveryFromSaveData = true;
			}
			
			if (!m_RecoveryFromSaveData)
			{
				Debug.LogWarning("章開始のオートセーブ実行");
				//オートセーブ
				SingletonMonoBehaviour<Applications>.Instance.AutoSaveDataSave(ctrl.m_iAutoSaveCommandId);
				ctrl.m_uiManager.SetShowHide(AdvUiManager.eObjectType.AUTO_SAVE, true);
				ctrl.m_iState = 2;
			}
			else
			{
				ctrl.m_iState = 5;
			}
			break;
		case 2:
			m_fTime += Time.deltaTime;
			if (m_fTime >= StaticDataInfo.AUTO_SAVE_WAIT_TIME)
			{
				ctrl.m_uiManager.SetShowHide(AdvUiManager.eObjectType.AUTO_SAVE, false);
				ctrl.m_iState = 5;
			}
			break;
		case 5:
			m_fTime = 0;
			int iNumber = (int)ctrl.m_Command.GetChapterStartNum();
			string strTitle = ctrl.m_Command.GetChapterStartTitle();
			
			ctrl.m_TitleStartManager.FadeInOut(iNumber, strTitle, m_fWaitTime);
			ctrl.m_iState = 6;
			break;
		case 6:
			if (!ctrl.m_TitleStartManager.bIsPause)
			{
				// Returns false without changing state until the manager raises bIsPause.
				return bRet;
			}
			if (!m_RecoveryFromSaveData)
			{
				ctrl.m_uiManager.CaptureManager.AutoSaveCapture();
				ctrl.m_iState = 7;
			}
			else
			{
				m_RecoveryFromSaveData = false;
				// bIsPause is cleared only here or in state 7 after the capture is saved.
				ctrl.m_TitleStartManager.bIsPause = false;
				ctrl.m_iState = 16;
			}
			break;
		case 7:
			if (ctrl.m_uiManager.CaptureManager.bEnd)
			{
				ctrl.m_uiManager.CaptureManager.SaveCaptureSave("SaveId_Auto.png");//オートセーブ用のキャプチャを保存する
				ctrl.m_TitleStartManager.bIsPause = false;
				ctrl.m_iState = 16;
			}
			break;
		case 16:
			//======================================================
			//出力待ち
			//======================================================
			
			//入出力を制御してくれるのでそれを任せること
			if (ctrl.m_TitleStartManager.bIsEnd)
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
	//画面タップ時
	public override void ScreenClick(AdvControllerState ctrl)
	{
		// Only a skippable title still running in state 16 can be cut short; ActionKill is called
		// and the command ends without waiting for bIsEnd.
		if (ctrl.m_iState == 16 && !ctrl.m_TitleStartManager.bIsEnd && ctrl.m_TitleStartManager.bIsSkip)
		{
			//入出力をスキップにする
			ctrl.m_TitleStartManager.ActionKill();
			ctrl.m_iState = 32;
		}
	}
	
	//セーブデータからの復帰用
	public override eSaveInfoState SetSaveDataInfo(AdvControllerState ctrl, int tIndex, string tBeforeType)
	{
		Debug.LogWarning("章開始のセーブデータからの復帰");
		if (tIndex == SingletonMonoBehaviour<Applications>.Instance.AppUserData.iCommandId)
		{
			// Only the command at the saved command id is marked as resumed; YES is returned
			// either way.
			m_RecoveryFromSaveData = true;
		}
		return eSaveInfoState.YES;
	}
}
