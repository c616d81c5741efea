/*
 * Copies every branch command's select-character data (name, chapter, scene, label, parameter name
 * and number, info text) into entries appended to the user data list. It then requests a move to
 * the character select scene. All the work happens in state 0. State 32 ends the command on the
 * next call, and state 16 does nothing.
 */
using UnityEngine;


using ADVGameEditorScript;

public class CommandSelectChara : AdvCommand.CommandBase
{
	//==============================================================================
	public CommandSelectChara()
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

			// One entry per branch command, in list order.
			for( int iCnt = 0; iCnt < ctrl.m_BranchCommandList.Count; iCnt++ )
			{
				// セレクトキャラシーン用の分岐先情報をセットする
				AppUserData.SelectCharaInfo selectCharaInfo	= new AppUserData.SelectCharaInfo();
				selectCharaInfo.m_strCharaName	= ctrl.m_BranchCommandList[ iCnt ].GetSelectCharaName();
				// Getter results are cast to int to fit the entry's fields.
				selectCharaInfo.m_iChapter		= (int)ctrl.m_BranchCommandList[ iCnt ].GetSelectCharaChapter();
				selectCharaInfo.m_iScene		= (int)ctrl.m_BranchCommandList[ iCnt ].GetSelectCharaScene();
				selectCharaInfo.m_strLabel		= ctrl.m_BranchCommandList[ iCnt ].GetSelectCharaLabel();
				selectCharaInfo.m_strParaName	= ctrl.m_BranchCommandList[ iCnt ].GetSelectCharaParaName();
				selectCharaInfo.m_iParaNum		= (int)ctrl.m_BranchCommandList[ iCnt ].GetSelectCharaParaNum();
				selectCharaInfo.m_strInfo		= ctrl.m_BranchCommandList[ iCnt ].GetSelectCharaInfo();
				// キャラの名前を先頭につける
				if( !string.IsNullOrEmpty( selectCharaInfo.m_strInfo ) )
				{
					// The character name is prefixed only when info text exists, e.g. name "A" and
					// info "X" give "AX"; empty info stays empty.
					selectCharaInfo.m_strInfo = selectCharaInfo.m_strCharaName + selectCharaInfo.m_strInfo;
				}

				// Entries are appended, not replaced, so anything already in the list stays ahead
				// of them.
				userData.SelectCharaInfoList.Add( selectCharaInfo );
			}
			// セレクトキャラシーンに飛ぶ
			ctrl.m_SceneIdNext = SceneID.CHARA_SELECT;
			
			// The scene change is only recorded in m_SceneIdNext; the command finishes through
			// state 32 on the next call.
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
