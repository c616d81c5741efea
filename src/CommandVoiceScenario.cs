/*
 * Starts a voice scenario part. It cancels fast-forward, autosaves unless resuming from saved
 * data, and shows the autosave indicator for AUTO_SAVE_WAIT_TIME. It then fills the yes and no
 * branch targets into ScriptInfoSelect[0] and [1] and sets the next scene to the voice-part start
 * selection. The recovery flag is set either by SetSaveDataInfo or when the next scene is the
 * album or event scene. It suppresses the autosave and the capture name and is cleared again in
 * state 16.
 */
using UnityEngine;


using ADVGameEditorScript;


public class CommandVoiceScenario : AdvCommand.CommandBase
{	
	private float			m_fTime;
	
	/// <summary>
	/// Persists between calls, so the flag set during a save restore is still seen when Run later
	/// reaches state 0.
	/// </summary>
	private bool 			m_RecoveryFromSaveData;

	//==============================================================================
	public CommandVoiceScenario()
	{
	}
	
	//------------------------------------------------------------------------------
	public override void Init( AdvControllerState ctrl )
	{
		m_fTime			= 0.0f;
	}
	
	//------------------------------------------------------------------------------
	public override bool	Run( AdvControllerState ctrl )
	{
		bool is_end	= false;
		
		switch( ctrl.m_iState )
		{
		//----------------------
		case 0:
			// スキップ強制解除させるためにここでもStateを止める
			if(Time.timeScale > 1.0f)
			{
				// A timeScale above 1 means skip speed is active; it is reset and the skip
				// indicator hidden before the autosave.
				Time.timeScale = 1.0f;
				ctrl.m_uiManager.SetShowHide(AdvUiManager.eObjectType.SKIP,false);
			}	
	
			Init( ctrl );
			
			if( Applications.Instance.NextSceneId == SceneID.ALBUM || Applications.Instance.NextSceneId == SceneID.EVENT )
			{
				m_RecoveryFromSaveData	= true;
			}
			
			if( !m_RecoveryFromSaveData )
			{
				Debug.LogWarning( "音声シナリオ開始のオートセーブ実行" );
				ctrl.m_uiManager.SetMenuButtonState( false );
				// The autosave records the command id held by the controller, so resuming returns
				// to this point.
				Applications.Instance.AutoSaveDataSave(ctrl.m_iAutoSaveCommandId);
				ctrl.m_uiManager.SetShowHide( AdvUiManager.eObjectType.AUTO_SAVE, true );
				
				ctrl.m_iState = 2;
			}
			else
			{
				ctrl.m_iState = 16;
			}
			break;
			
		//----------------------
		case 2:
			// Accumulates real frame time from the zero set by Init until the indicator wait has
			// passed.
			m_fTime += Time.deltaTime;
			
			if( m_fTime >= StaticDataInfo.AUTO_SAVE_WAIT_TIME )
			{
				ctrl.m_uiManager.SetShowHide( AdvUiManager.eObjectType.AUTO_SAVE, false );
				
				ctrl.m_iState = 16;
			}
			break;
			
		//----------------------
		case 16:
			AppUserData userData	= Applications.Instance.AppUserData;
			// 次のボイスＩＤを設定
			userData.iVoiceStartSelectId = (int)ctrl.m_Command.GetVoiceId();
			// ”はい”の遷移先ボイスシナリオシーンＩＤ・ラベル・ｃｈａｐｔｅｒ・ＳｃｅｎｅＩＤデータをセット
			userData.ScriptInfoSelect[ 0 ].strLabelId = ctrl.m_Command.GetYesLabel();
			userData.ScriptInfoSelect[ 0 ].iChapterId = (int)ctrl.m_Command.GetYesChapter();
			userData.ScriptInfoSelect[ 0 ].iSceneId = (int)ctrl.m_Command.GetYesScene();
			// “いいえ”の遷移先ボイスシナリオシーンＩＤ・ラベル・ｃｈａｐｔｅｒ・ＳｃｅｎｅＩＤデータをセット
			userData.ScriptInfoSelect[ 1 ].strLabelId = ctrl.m_Command.GetNoLabel();
			userData.ScriptInfoSelect[ 1 ].iChapterId = (int)ctrl.m_Command.GetNoChapter();
			userData.ScriptInfoSelect[ 1 ].iSceneId = (int)ctrl.m_Command.GetNoScene();
			// ボイスパートスタート時のデフォルト状態を設定する
			userData.eVoiceStartSelect = AppUserData.eSelect.MAX;
			
			// ボイスパート開始画像のセーブファイル名を設定する
			if( !m_RecoveryFromSaveData )
			{
				// The capture name is set only when an autosave was just taken; a recovery instead
				// clears the flag for the next run.
				Applications.Instance.voicePartCaptureName = "SaveId_Auto.png";
			}
			else
			{
				m_RecoveryFromSaveData	= false;
			}
			// 遷移先設定
			ctrl.m_SceneIdNext = SceneID.VOICE_PART_START_SELECT;

			ctrl.m_iState = 32;
			break;
		
		//----------------------
		case 32:
			End( ctrl );
			
			is_end = true;
			break;
		}
		
		return is_end;
	}

	//------------------------------------------------------------------------------
	public override AdvCommand.CommandBase.eSaveInfoState SetSaveDataInfo( AdvControllerState ctrl, int tIndex, string tBeforeType )
	{
		// ボイスシナリオオートセーブから復帰させる場合は、本シーンの前からロードを開始する
		Debug.LogWarning( "音声シナリオ開始のセーブデータからの復帰" );
		// Marks recovery only when the restored command id is this command's index.
		if( tIndex == Applications.Instance.AppUserData.iCommandId )
		{
			m_RecoveryFromSaveData	= true;
		}
		
		return AdvCommand.CommandBase.eSaveInfoState.YES;
	}
}
//	EOF
