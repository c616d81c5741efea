/*
 * A still-image (CG) command that shows, hides, fades, moves or shakes an image through the still
 * manager and records the still in user data by character. Run is a state machine. State 0
 * resolves the resource, records it and starts the action. State 5 waits for the still to arrive
 * for show and fade-in, then hides the loading display. State 16 waits for the manager to finish,
 * and state 32 ends the command. ScreenClick can cut state 16 short, and SetSaveDataInfo replays
 * the still almost instantly when a save is restored.
 */
using UnityEngine;

using System;
using System.IO;
using System.Collections.Generic;

using ADVGameEditorScript;


public class CommandStill : AdvCommand.CommandBase
{
	private	eAction	m_type;
	
	/// <summary>
	/// Maps the script's Japanese action words (show, hide, fade in, fade out, move, shake) to
	/// actions.
	/// </summary>
	private Dictionary<string, eAction> m_ActionTypeDictionary = new Dictionary<string, eAction>();
	
	//==============================================================================
	public CommandStill()
	{
		m_ActionTypeDictionary.Add( "表示",        	eAction.SHOW );
		m_ActionTypeDictionary.Add( "非表示",        eAction.HIDE );
		m_ActionTypeDictionary.Add( "フェードイン",   eAction.FADE_IN );
		m_ActionTypeDictionary.Add( "フェードアウト", eAction.FADE_OUT );
		m_ActionTypeDictionary.Add( "移動",        	eAction.MOVE );
		m_ActionTypeDictionary.Add( "シェイク",      eAction.QUAKE );
	}

	//------------------------------------------------------------------------------
	public override void Init( AdvControllerState ctrl )
	{
		// Unlike the sound command, an empty or unknown action is not defaulted and stays NONE.
		m_type					= eAction.NONE;
		
		// デフォルト設定
		if( m_ActionTypeDictionary.ContainsKey( ctrl.m_Command.Action ) == true )
		{
			m_type = m_ActionTypeDictionary[ ctrl.m_Command.Action ];
		}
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
			string path = string.Empty;
			ScriptResourceStill r = ctrl.m_scriptResources.GetStill( ctrl.m_Command.GetName() );

			if( r == null )
			{
				// 指定したファイルが無いので終了する
				ctrl.m_iState = 32;
				return is_end;
			}
			
			// Defaults to waiting on the manager; show and fade-in override this with the loading
			// wait below.
			ctrl.m_iState = 16;

			// キャラIDとCGIDを設定する
			AppUserData userData	= Applications.Instance.AppUserData;
			// Each still Id is recorded once under its character, so showing it again adds
			// nothing.
			if( !userData.StillDict[r.CharacterID].ContainsKey(r.Id))
			{
				userData.StillDict[r.CharacterID].Add(r.Id,r.Id);
			}


			if( m_type == eAction.SHOW || 
                m_type == eAction.FADE_IN )
            {      
                // CACHE追加
                Applications.Instance.StillCommand(r.CharacterID, r.Id);
				
				// ローディングＯＮ
				ctrl.m_iState = 5;
            }

			// Reduces the path to its file stem, e.g. "CG/ev01.png" leads to "/ev01.png" and then
			// "ev01".
			path = r.FilePath.Replace( @"\", "/" );
			int i = path.LastIndexOf( "/" );
			path = path.Substring( i );
			i = path.IndexOf( "." ) - 1;
			path = path.Substring( 1, i );

			float fTime		= 0.0f;
			float fPower	= 0.0f;
			float fPosX		= 0.0f;
			float fPosY		= 0.0f;
			if( m_type != eAction.SHOW || m_type != eAction.HIDE )
			{
				fTime		= (float)ctrl.m_Command.GetActionTime();
			}
			// Shake strength is read only for QUAKE; every other action passes 0.
			if( m_type == eAction.QUAKE )
			{
				fPower		= (float)ctrl.m_Command.GetActionPower();
			}
			fPosX			= (float)ctrl.m_Command.GetPosX();
			fPosY			= (float)ctrl.m_Command.GetPosY();
			
			// The manager runs the action; state 16 polls its bIsEnd flag.
			ctrl.m_StillManager.Action( m_type, path, fTime, fPower, fPosX, fPosY );
			break;

		//----------------------
		case 5:
			// 通信終了したらＯＦＦする
			if( Applications.Instance.bIsEndStillReceiver )
			{
				// The loading display is turned off before the wait for the action to end.
				Applications.Instance.ShowHideLoading( false, 0.0f );
				
				ctrl.m_iState = 16;
			}
			break;

		//----------------------
		case 16:
			if( ctrl.m_StillManager.bIsEnd == true )
			{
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
	
	//------------------------------------------------------------------------------
	public override void ScreenClick( AdvControllerState ctrl )
	{
		// 画像タイマーの実行・スキップがＯＫの場合
		if(ctrl.m_iState == 16 && ctrl.m_StillManager.bIsEnd == false && ctrl.m_StillManager.bIsSkip == true)
        {
			float fTime		= 0.0f;
			float fPosX		= 0.0f;
			float fPosY		= 0.0f;
			if( m_type != eAction.SHOW || m_type != eAction.HIDE )
			{
				fTime		= (float)ctrl.m_Command.GetActionTime();
			}
			fPosX			= (float)ctrl.m_Command.GetPosX();
			fPosY			= (float)ctrl.m_Command.GetPosY();
			
			//倍速で処理を流しているので、フェードなどのアクションキル時間を通常に戻しておく
			fTime		= (float)ctrl.m_Command.GetActionTime();
			// Jumps the still to its end state and then finishes the command without waiting.
			ctrl.m_StillManager.ActionKill( m_type, fTime, fPosX, fPosY );
			ctrl.m_iState = 32;			
        }
    }

	//------------------------------------------------------------------------------
	public override AdvCommand.CommandBase.eSaveInfoState SetSaveDataInfo( AdvControllerState ctrl, int tIndex, string tBeforeType )
	{
		AdvCommand.CommandBase.eSaveInfoState result = eSaveInfoState.NO;
		
		// Init fills m_type from the command's action before the checks below.
		Init( ctrl );

		// Shake is skipped when restoring, and the result stays NO.
		if( m_type != eAction.QUAKE )
		{
			string path = string.Empty;
			ScriptResourceStill r = ctrl.m_scriptResources.GetStill( ctrl.m_Command.GetName() );
			if( r == null )
			{
				Debug.Log(" Still Null");
				ctrl.m_iState = 32;
				// A missing resource leaves the still unchanged and returns NO.
				return result;
			}
			
			// キャラIDとCGIDを設定する
			AppUserData userData	= Applications.Instance.AppUserData;
			if( !userData.StillDict[r.CharacterID].ContainsKey(r.Id))
			{
				userData.StillDict[r.CharacterID].Add(r.Id,r.Id);
			}
			
			Debug.Log(" Still FilePath = " + r.FilePath);
			path = r.FilePath.Replace( @"\", "/" );
			int i = path.LastIndexOf( "/" );
			path = path.Substring( i );
			i = path.IndexOf( "." ) - 1;
			path = path.Substring( 1, i );

			Debug.Log(" Still Path " + path);
			// A 0.02 second duration makes the restored still appear almost at once.
			float fTime		= 0.02f;
			float fPower	= 0.0f;
			float fPosX		= (float)ctrl.m_Command.GetPosX();
			float fPosY		= (float)ctrl.m_Command.GetPosY();
			
			ctrl.m_StillManager.Action( m_type, path, fTime, fPower, fPosX, fPosY );
			
			// MOVE still runs but returns NO; the other restored actions return YES.
			if( m_type != eAction.MOVE )
			{
				result = eSaveInfoState.YES;
			}
		}
		return result;
	}
}
//	EOF
