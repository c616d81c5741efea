/*
 * Prepares a jump to a voice drama. State 0 stores the next voice drama id and puts the command's
 * label, chapter and scene in slot 0 of the select info. It then marks the start prompt as
 * answered yes and sets the next scene to the voice drama. State 32 ends the command on the
 * following call.
 */
using UnityEngine;


using ADVGameEditorScript;


public class CommandVoiceDrama : AdvCommand.CommandBase
{
	//==============================================================================
	public CommandVoiceDrama()
	{
	}
	
	//------------------------------------------------------------------------------
	public override void Init( AdvControllerState ctrl )
	{
	}
	
	//------------------------------------------------------------------------------
	public override bool	Run( AdvControllerState ctrl )
	{
		bool is_end	= false;
		
		switch( ctrl.m_iState )
		{
		//----------------------
		case 0:
			Init( ctrl );

			AppUserData userData	= Applications.Instance.AppUserData;
			// 次のボイスドラマＩＤを設定
			Applications.Instance.AppUserData.iVoiceDramaId = (int)ctrl.m_Command.GetVoiceId();
			// キャラ選択時のラベル情報をセットする
			userData.ScriptInfoSelect[0].strLabelId = ctrl.m_Command.GetVoiceLabel();
			userData.ScriptInfoSelect[0].iChapterId = (int)ctrl.m_Command.GetVoiceChapter();
			userData.ScriptInfoSelect[0].iSceneId = (int)ctrl.m_Command.GetVoiceScene();
			// ボイスドラマスタート画面のはい
			Applications.Instance.AppUserData.eVoiceStartSelect = AppUserData.eSelect.YES;
			// 遷移先設定
			ctrl.m_SceneIdNext = SceneID.GAME_TO_VOICE_DRAMA;

			// State 16 is never set here, so the command always goes from 0 to 32.
			ctrl.m_iState = 32;
			break;
						
		//----------------------
		case 16:
			break;
		
		//----------------------
		case 32:
			End( ctrl );
			
			is_end = true;
			break;
		}
		
		return is_end;
	}
}
//	EOF
