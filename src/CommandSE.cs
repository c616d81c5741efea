/*
 * A script command that plays or stops a sound effect, run once per call as a state machine over
 * ctrl.m_iState. State 0 resolves the action and the resource, 5 waits for the asynchronous load,
 * 6 starts playback, 16 optionally waits for the sound to finish, and 32 ends the command. Run
 * returns true only on the call that handles state 32. The clip name and the playback handle are
 * carried between states in m_strStrings[0] and m_iInts[0].
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using ADVGameEditorScript;


public class CommandSE : AdvCommand.CommandBase
{
	private	eAction	m_type;
	
	/// <summary>
	/// Maps the script's Japanese action words (play, stop) to actions.
	/// </summary>
	private Dictionary<string, eAction> m_ActionTypeDictionary = new Dictionary<string, eAction>();
	
	//==============================================================================
	public CommandSE()
	{
		m_ActionTypeDictionary.Add( "再生",         eAction.PLAY );
		m_ActionTypeDictionary.Add( "停止",       eAction.STOP );
	}
	
	//------------------------------------------------------------------------------
	public override void Init( AdvControllerState ctrl )
	{
		// Reset on every Init so a leftover action never applies to a new command.
		m_type					= eAction.NONE;
		
		// デフォルト設定
		if( string.IsNullOrEmpty( ctrl.m_Command.Action ) == true )
		{
			// "再生"
			ctrl.m_Command.Action = "再生";
		}
			
		// An unrecognized word leaves NONE; Run then treats anything but PLAY as a stop.
		if( m_ActionTypeDictionary.ContainsKey( ctrl.m_Command.Action ) == true )
		{
			m_type = m_ActionTypeDictionary[ ctrl.m_Command.Action ];
		}
		
		if( m_type == eAction.NONE )
		{
			Debug.LogWarning( "Command Still Action Error" );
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
		
			ScriptResourceSE r = ctrl.m_scriptResources.GetSE( ctrl.m_Command.GetName() );
			
			// A missing resource or empty path jumps to 32; this call returns false, and the next
			// call ends the command.
			if( ( r == null ) || ( r != null && string.IsNullOrEmpty( r.FilePath ) == true ) )
			{
				// 指定したファイルが無いので終了する
				ctrl.m_iState = 32;
				return is_end;
			}
			
			// Extracts the file stem: "Sound\SE\door.wav" becomes "Sound/SE/door.wav", the
			// substring "/door.wav" gives dot index 5, so i = 4 and the name is "door". The path
			// needs at least one separator.
			string str = r.FilePath.Replace( @"\", "/" );
			int i = str.LastIndexOf( @"/" );
			str = str.Substring( i );
			i = str.IndexOf( "." ) - 1;
			string name = str.Substring( 1, i );
			Debug.LogWarning( "再生するＳＥの名前:" + name );

			if ( m_type == eAction.PLAY )
			{
				// 再生
				SoundManager.Instance.LoadSEAsync( name );
				ctrl.m_strStrings[ 0 ] = name;
				
				ctrl.m_iState = 5;
			}
			else
			{
				// 停止
				SoundManager.Instance.StopSE( name );
				
				ctrl.m_iState = 32;
			}
			break;
			
		//----------------------
		case 5:
			if( SoundManager.Instance.isSeLoaded == true )
			{
				ctrl.m_iState = 6;
			}
			break;
		
		//----------------------
		case 6:
			// Keeps the handle PlaySE returns so state 16 polls this particular sound.
			ctrl.m_iInts[ 0 ] = SoundManager.Instance.PlaySE( ctrl.m_strStrings[ 0 ] );
			
			ctrl.m_iState = 16;
			
			// Without wait the command ends right away while the sound keeps playing.
			if( ctrl.m_Command.GetWait() == false )
			{
				ctrl.m_iState = 32;
			}
			break;
			
		//----------------------
		case 16:
			if( SoundManager.Instance.IsPlayingSE( ctrl.m_iInts[ 0 ] ) == false )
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
}
//	EOF
