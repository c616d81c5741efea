/*
 * Shows, hides, fades, moves or shakes a character on one display layer, handing the animation to
 * ctrl.m_CharaManager. Run resolves the character and style, cuts body and face file names out of
 * the style's paths, adds the character's initial offset to the command position, and starts the
 * action; the layer index is kept in m_iLayer so later states and ScreenClick query the same
 * layer. States follow the other commands: 0 start, 5 started, 16 waiting, 32 end. SetSaveDataInfo
 * replays the command almost instantly when rebuilding from save data.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ADVGameEditorScript;
using AdvCommand;

public class CommandCharacter : AdvCommand.CommandBase
{
	//処理タイプ
	private eAction m_type;
	/// <summary>
	/// Zero-based layer of the running action, set in state 0 and read in states 5 and 16 and in
	/// ScreenClick.
	/// </summary>
	private int m_iLayer;
	
	//対応するスクリプト上の文字列をマップに用意
	private Dictionary<string, eAction> m_ActionTypeDictionary = new Dictionary<string, eAction>();
	
	//コンストラクタ
	public CommandCharacter()
	{
		//スクリプト上の文字列に対応する型をマップに用意
		m_ActionTypeDictionary.Add("表示", eAction.SHOW);
		m_ActionTypeDictionary.Add("消去", eAction.HIDE);
		m_ActionTypeDictionary.Add("フェードイン", eAction.FADE_IN);
		m_ActionTypeDictionary.Add("フェードアウト", eAction.FADE_OUT);
		m_ActionTypeDictionary.Add("シェイク", eAction.QUAKE);
		m_ActionTypeDictionary.Add("移動", eAction.MOVE);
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
			//======================================================
			//初期化
			//======================================================
			int iLayer = (int)ctrl.m_Command.GetLayer() - 1;
			
			// The script layer is 1-based, so layer 1 is index 0; while that layer is busy Run
			// returns false and retries state 0 on the next call.
			if (ctrl.m_CharaManager.bIsRun(iLayer))
			{
				Debug.LogWarning("※注意！！！！！ 以前に実行したコマンドがまだ終了していない！: Type = "+ ctrl.m_Command.Type + "  Action = " + ctrl.m_Command.Action + " / " + ctrl.m_Command.IsTypeNullOrEmpty()+ " / Layer = " + iLayer);
				return bRet;
			}
			
			m_iLayer = iLayer;
			Init(ctrl);
			
			//アクションタイム（時間がかかるとき）
			float fActionTime = 0.0f;
			//強度（シェイク時）
			float fPower = 0.0f;
			
			//コマンドと対応するリソースを取得
			ScriptResourceChara charainfo;
			charainfo = ctrl.m_scriptResources.GetCharacter(ctrl.m_Command.GetCharaName());
			//ファイル名を取得
			string strStyle = ctrl.m_Command.GetStyleName();
			Debug.LogWarning("スタイル名:" + strStyle);
			
			
			ScriptResourceCharaStyle charastyleinfo;
			charastyleinfo = charainfo.GetStyle(strStyle);
			
			Debug.LogWarning("Style:" + charastyleinfo);
			if (charastyleinfo != null)
			{
				Debug.LogWarning("BodyParts:" + charastyleinfo.BodyParts);
				if (charastyleinfo.BodyParts != null)
				{
					Debug.LogWarning("FilePath:" + charastyleinfo.BodyParts.FilePath);
				}
			}
			
			string strFileName;
			// Body and face names use the same cut: Chara/A/body01.png gives /body01.png,
			// IndexOf(".") is 7, so Substring(1, 6) leaves body01.
			strFileName = charastyleinfo.BodyParts.FilePath.Replace("\\", "/");//ファイル名に / が入らないように変換
			int iLen = strFileName.LastIndexOf("/");//ファイル名を取得
			strFileName = strFileName.Substring(iLen);
			
			int iWritingNum = strFileName.IndexOf(".") - 1;
			strFileName = strFileName.Substring(1, iWritingNum);
			
			//ファイル名を取得
			string strFileName2;
			strFileName2 = charastyleinfo.FaceParts.FilePath.Replace("\\", "/");//ファイル名に / が入らないように変換
			iLen = strFileName2.LastIndexOf("/");//ファイル名を取得
			strFileName2 = strFileName2.Substring(iLen);
			
			iWritingNum = strFileName2.IndexOf(".") - 1;
			strFileName2 = strFileName2.Substring(1, iWritingNum);
			
			// Only the face name is checked; an empty one logs an error and ends the command
			// through state 32 with no action.
			if(!string.IsNullOrEmpty(strFileName2))
			{
				if(m_type != eAction.SHOW || m_type != eAction.HIDE)
				{
					fActionTime = (float)ctrl.m_Command.GetActionTime();
				}
				
				if(m_type == eAction.QUAKE)
				{  
					fPower = (float)ctrl.m_Command.GetActionPower();
				}
				
				// 入出力を制御してくれるのでそれを任せること！
				float _fPosX = (float)ctrl.m_Command.GetPosX();
				float _fPosY = (float)ctrl.m_Command.GetPosY();
				
				// Final position is the command position plus the character's initial offset, e.g.
				// X 100 with InitialPosX -40 gives 60.
				_fPosX += charainfo.InitialPosX;
				_fPosY += charainfo.InitialPosY;
				ctrl.m_CharaManager.Action(m_type, ctrl.m_Command.GetCharaName(), strFileName, strFileName2, iLayer, fActionTime, fPower, _fPosX, _fPosY);
				
				ctrl.m_iState = 5;
			}else
			{
				Debug.LogError("Error : " + strFileName2);
				//リソースの取得に失敗しているのでエラー
				ctrl.m_iState = 32;
			}
			break;
		case 5:
			// Passes once the action has ended or is marked skippable; the second half reduces to
			// bIsSkip alone.
			if(ctrl.m_CharaManager.bIsEnd(m_iLayer) || (!ctrl.m_CharaManager.bIsEnd(m_iLayer) && ctrl.m_CharaManager.bIsSkip(m_iLayer)))
			{
				// 振動はウエイトよっては時間を消費する場合が有るので、時間消費を考慮して終了を待つ
				if(m_type == eAction.QUAKE)
				{
					// A shake waits in state 16 even when wait is off.
					ctrl.m_iState = 16;
				}else
				{
					if(!ctrl.m_Command.GetWait())
					{
						ctrl.m_iState = 32;
					}else
					{
						ctrl.m_iState = 16;
					}
				}
			}
			break;
		case 16:
			//キャラの入出力が終わったら終了する
			if(ctrl.m_CharaManager.bIsEnd(m_iLayer))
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
		// A tap in state 16 on an unfinished, skippable action rebuilds position and layer from
		// the command, passes them to ActionKill, then ends the command without waiting for
		// bIsEnd.
		if (ctrl.m_iState == 16 && !ctrl.m_CharaManager.bIsEnd(m_iLayer) && ctrl.m_CharaManager.bIsSkip(m_iLayer))
		{
			//振動
			float fPower = 0.0f;
			
			if(m_type == eAction.QUAKE)
			{
				fPower = (float)ctrl.m_Command.GetActionTime();
			}
			
			float _fPosX = (float)ctrl.m_Command.GetPosX();
			float _fPosY = (float)ctrl.m_Command.GetPosY();
			
			ScriptResourceChara charainfo = ctrl.m_scriptResources.GetCharacter(ctrl.m_Command.GetCharaName());
			
			_fPosX += charainfo.InitialPosX;
			_fPosY += charainfo.InitialPosY;
			
			int iLayer = (int)ctrl.m_Command.GetLayer() - 1;
			Debug.Log(" pos x = " + ctrl.m_Command.GetPosX().ToString() + " type = " + m_type.ToString());
			Debug.Log(" layer = " + iLayer.ToString());
			
			ctrl.m_CharaManager.ActionKill(m_type, iLayer, fPower, _fPosX, _fPosY);
			
			ctrl.m_iState = 32;
		}
	}
	
		
	//回想ロード用
	public override eSaveInfoState SetSaveDataInfo(AdvControllerState ctrl, int tIndex, string tBeforeType)
	{
		eSaveInfoState eRet = eSaveInfoState.NO;
		
		// Init runs first so m_type reflects this command; a shake is then reported as NO with
		// nothing drawn.
		Init(ctrl);
		
		//クイック（時間ゼロ）で処理を行うから振動は行わない
		if(m_type != eAction.QUAKE)
		{
			Debug.LogWarning("キャラクター:セーブデータからの復帰:" + tIndex + " / " + SingletonMonoBehaviour<Applications>.Instance.AppUserData.iCommandId);
			
			//アクションタイム（時間がかかるとき）
			float fActionTime = 0.02f;
			//強度（シェイク時）
			float fPower = 0.0f;
			
			//コマンドと対応するリソースを取得
			ScriptResourceChara charainfo;
			charainfo = ctrl.m_scriptResources.GetCharacter(ctrl.m_Command.GetCharaName());
			
			ScriptResourceCharaStyle charastyleinfo;
			charastyleinfo = charainfo.GetStyle(ctrl.m_Command.GetStyleName());
			
			//ファイル名を取得
			//Body
			string strFileName;
			strFileName = charastyleinfo.BodyParts.FilePath.Replace("\\", "/");//ファイル名に / が入らないように変換
			int iLen = strFileName.LastIndexOf("/");//ファイル名を取得
			strFileName = strFileName.Substring(iLen);
			
			int iWritingNum = strFileName.IndexOf(".") - 1;
			strFileName = strFileName.Substring(1, iWritingNum);
			
			//ファイル名を取得
			//Face
			string strFileName2;
			strFileName2 = charastyleinfo.FaceParts.FilePath.Replace("\\", "/");//ファイル名に / が入らないように変換
			iLen = strFileName2.LastIndexOf("/");//ファイル名を取得
			strFileName2 = strFileName2.Substring(iLen);
			
			iWritingNum = strFileName2.IndexOf(".") - 1;
			strFileName2 = strFileName2.Substring(1, iWritingNum);
			
			if(!string.IsNullOrEmpty(strFileName2))
			{
				// Fades become plain show or hide, and with the 0.02 action time set above the
				// character appears or disappears almost at once.
				if(m_type == eAction.FADE_IN)
				{
					m_type = eAction.SHOW;
				}else if(m_type == eAction.FADE_OUT)
				{
					m_type = eAction.HIDE;
				}
				
				float _fPosX = (float)ctrl.m_Command.GetPosX();
				float _fPosY = (float)ctrl.m_Command.GetPosY();
				
				_fPosX += charainfo.InitialPosX;
				_fPosY += charainfo.InitialPosY;
				
				int iLayer = (int)ctrl.m_Command.GetLayer() - 1;
				
				ctrl.m_CharaManager.Action(m_type, ctrl.m_Command.GetCharaName(), strFileName, strFileName2, iLayer, fActionTime, fPower, _fPosX, _fPosY);
				
				// A move is still applied but reports NO; any other action that reached Action
				// reports YES.
				if(m_type != eAction.MOVE)
				{
					eRet = eSaveInfoState.YES;
				}
			}
		}
		
		// End runs on every path here, including the shake and empty-face cases.
		End(ctrl);
		
		return eRet;
	}
	
}
