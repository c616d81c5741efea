/*
 * A voice command that loads a voice clip asynchronously, plays it, and, when the command waits,
 * unloads the clip and frees unused assets once playback stops. Run follows the same 0, 5, 6, 16,
 * 32 state path as the sound command and keeps the clip name in m_strStrings[0]. SetSaveDataInfo
 * replays the voice when a save in a voice scenario resumes right after a message. It returns PLAY
 * while loading, YES once played or when replay does not apply, and RETRY when the resource is
 * missing.
 */
using UnityEngine;

using System;

using ADVGameEditorScript;




public class CommandVoice : AdvCommand.CommandBase
{
	private	eAction	m_type;
	
	//==============================================================================
	public CommandVoice()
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
			
			ScriptResourceVoice r = ctrl.m_scriptResources.GetVoice( ctrl.m_Command.GetName() );

			if( r == null )
			{
				// A missing voice skips straight to ending on the next call.
				ctrl.m_iState = 32;
				
				return is_end;
			}
			
			// Extracts the file stem the same way as the other commands, e.g. "Voice/v001.ogg"
			// gives "v001".
			string str = r.FilePath.Replace( @"\", "/" );
			int i = str.LastIndexOf( @"/" );
			str = str.Substring( i );
			i = str.IndexOf( "." ) - 1;
			string name = str.Substring( 1, i );
			Debug.LogWarning( "ボイスを再生する:" + name );
			
			SoundManager.Instance.LoadVoiceAsync( name );
			ctrl.m_strStrings[ 0 ] = name;
			ctrl.m_iState = 5;
			break;
		
		//----------------------
		case 5:
			// Waits for the asynchronous load started in state 0 before playing.
			if( SoundManager.Instance.isVoiceLoaded == true )
			{
				ctrl.m_iState = 6;
			}
			break;
		
		//----------------------
		case 6:
			// No handle is kept; state 16 asks whether any voice is still playing.
			SoundManager.Instance.PlayVoice( ctrl.m_strStrings[ 0 ] );
			
			ctrl.m_iState = 16;
			
			// Without wait the command ends and the clip is not unloaded by this command.
			if( ctrl.m_Command.GetWait() == false )
			{
				ctrl.m_iState = 32;
			}
			break;
		
		//----------------------
		case 16:
			if( SoundManager.Instance.IsPlayVoice() == false )
			{
				// Android端末で再生が終わってもアンロードされない現象が発生しているため
				// このタイミングでアンロードを呼ぶ
				SoundManager.Instance.ClearVoice( ctrl.m_strStrings[ 0 ] );
				
				// シナリオ中にボイスを再生するとメモリが常時を大きくなるため
				// ボイス再生が終わったタイミングでリソースの解放をする
				Resources.UnloadUnusedAssets();
						
				ctrl.m_iState = 32;
			}
			break;
		
		//----------------------
		case 32:
			End( ctrl );
			
			is_end = true;
			break;
		}
		
		return is_end;
	}

	//----------------------------------------------------------------------------
	public override AdvCommand.CommandBase.eSaveInfoState SetSaveDataInfo( AdvControllerState ctrl, int tIndex, string tBeforeType )
	{
		// ボイスシナリオ中でなければ何もしない
		if( Applications.Instance.AppUserData.bVoiceScenarioFlag == false )
		{
			// Outside a voice scenario no replay is needed, so the command counts as restored.
			return eSaveInfoState.YES;
		}
		
		// ボイスシナリオ復帰時、状態を判定する
		// 前回の文Id ＝ ボイスIdのボイスシナリオ時="メッセージ"と、その行の前の行であればボイスを再生
		if( tBeforeType != "メッセージ" || tIndex != Applications.Instance.AppUserData.iCommandId - 1 )
		{
			Debug.LogWarning( "しかしボイス復帰再生の条件を満たしていない:" + tBeforeType + " " + tIndex + " / " + Applications.Instance.AppUserData.iCommandId );
			return eSaveInfoState.YES;
		}
                		
		// Stays PLAY through states 0 and 16 until the clip has loaded and started.
		AdvCommand.CommandBase.eSaveInfoState ret	= eSaveInfoState.PLAY;
		
		switch( ctrl.m_iState )
		{
		//----------------------
		case 0:
			Init( ctrl );
			
			ScriptResourceVoice r = ctrl.m_scriptResources.GetVoice( ctrl.m_Command.GetName() );

			if( r == null )
			{
				End( ctrl );
				
				// End is called before RETRY is returned, so the state machine does not continue
				// for this command.
				ret = eSaveInfoState.RETRY;
				return ret;
			}
			
			string str = r.FilePath.Replace( @"\", "/" );
			int i = str.LastIndexOf( @"/" );
			str = str.Substring( i );
			i = str.IndexOf( "." ) - 1;
			string name = str.Substring( 1, i );
			Debug.LogWarning( "復帰ボイスファイル名:" + name );
			
			SoundManager.Instance.LoadVoiceAsync( name );
			ctrl.m_strStrings[ 0 ] = name;
			
			// Goes straight to 16, which combines the load check with playback.
			ctrl.m_iState = 16;
			break;
			
		//----------------------
		case 16:
			if( SoundManager.Instance.isVoiceLoaded == true )
			{
				SoundManager.Instance.PlayVoice( ctrl.m_strStrings[ 0 ] );
				
				ret	= eSaveInfoState.YES;
				
				// Ends the command right after playback starts, without waiting for it to finish.
				End( ctrl );
			}
			break;
		}

		return ret;
	}
}
//	EOF
