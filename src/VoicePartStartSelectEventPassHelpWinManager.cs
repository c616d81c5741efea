using UnityEngine;
using System.Collections;
using VoicePartStartSelect;

/// <summary>
/// イベントパス説明用ウインドウ管理クラス
/// </summary>
public class VoicePartStartSelectEventPassHelpWinManager
 : VoicePartStartSelect.HelpWinManager 
{
	// Use this for initialization
	IEnumerator Start () 
	{
		// データロード待ち
		while( !TableData.TebleManager.Instance.bLoading )
		{
			yield return null;
		}

		m_uiLabelInfo.text = TableData.SystemMsgTableDataManager.Instance.GetData( "event_pass_help" ).strMsg;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// 閉じるボタンタップ
	/// </summary>
	public void OnClickCloseButton()
	{
		StartCoroutine (CloseWindow ());
	}
}
