/*
 * Runs an ADV script and then leaves the scene. Start stops any playing BGM with a 0.2s fade. If
 * the controller is not yet running, it waits for bStart and chooses the script in priority order:
 * voice-start selection, voice drama, a character-selection label, or the chapter, scene and
 * command in user data. Start then waits for bRun before entering PLAYING. Update watches for the
 * script to stop and calls SceneAdvJump. SceneAdvJump uses the script's next scene, or for events
 * fetches clear info from the server, or otherwise opens the end window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameToADVScene : BaseScene
{
	//ステート管理用
	private enum eState
	{
		INIT,			//初期化中
		PLAYING,		//再生中
		SCENE_JUMP,		//シーン移動中
		END,			//終了
	}
	private eState m_eState;

	[SerializeField] private AdvScenarioEndWinManager m_EndWinManager;
	[SerializeField] private AdvController m_SptCtrl;

	private YesNoDialogSetWindow m_YesNoDialog;

	//初期化
	private void Awake()
	{
		base.Awake();
		m_eState = eState.INIT;
	}

	//初期化
	private IEnumerator Start()
	{
		StartOn();
		if( SingletonMonoBehaviour<SoundManager>.Instance.IsPlayingBGM() )
		{	// BGMが流れている場合
			SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(0.2f);
			// The wait matches the BGM stop fade, so the script does not start under fading music.
			yield return new WaitForSeconds(0.2f);
		}		
		// If the controller is already running, script selection is skipped and Start only waits
		// for bRun.
		if( m_SptCtrl.bRun == false)
		{
			//スクリプト制御の準備ができるまで待つ
			while (!m_SptCtrl.bStart)
			{
				yield return null;
			}
			Debug.LogWarning("フラグ状況");
			Debug.LogWarning("iVoiceStartSelectId:" + m_App.AppUserData.iVoiceStartSelectId);
			Debug.LogWarning("iVoiceDramaId:" + m_App.AppUserData.iVoiceDramaId);
			Debug.LogWarning("SelectCharaInfoList.Count:" + m_App.AppUserData.SelectCharaInfoList.Count);
			Debug.LogWarning("bPrologueFlag:" + m_App.AppUserData.bPrologueFlag);

			// -1 means no selection. It is reset so the selection is used once, and
			// eVoiceStartSelect cast to int indexes ScriptInfoSelect.
			if (m_App.AppUserData.iVoiceStartSelectId != -1)//チュートリアル入った
			{
				m_App.AppUserData.iVoiceStartSelectId = -1;
				if (m_App.AppUserData.eVoiceStartSelect == AppUserData.eSelect.YES)
				{
					m_App.AppUserData.bVoiceScenarioFlag = true;
				}
				yield return StartCoroutine(StartScript(true, m_App.AppUserData.ScriptInfoSelect[(int)m_App.AppUserData.eVoiceStartSelect].strLabelId));
			}
			else if (m_App.AppUserData.iVoiceDramaId != -1)
			{
				Debug.LogWarning("---ここで再生する:" + m_App.AppUserData.eVoiceStartSelect + " " + m_App.AppUserData.ScriptInfoSelect[(int)m_App.AppUserData.eVoiceStartSelect].strLabelId);
				m_App.AppUserData.bVoiceScenarioFlag = false;
				SingletonMonoBehaviour<Applications>.Instance.AppUserData.iVoiceDramaId = -1;
				yield return StartCoroutine(StartScript(true, m_App.AppUserData.ScriptInfoSelect[(int)m_App.AppUserData.eVoiceStartSelect].strLabelId));
			}
			else if (m_App.AppUserData.SelectCharaInfoList.Count > 0)//キャラ選択で選択キャラのみ遊んでいる
			{
				yield return StartCoroutine(StartScript(false, m_App.AppUserData.strLabel));
				// The character selection is cleared only after StartScript has finished loading.
				m_App.AppUserData.SelectCharaInfoList.Clear();
			}
			else
			{
				//今回起動するスクリプトを入れる-----
				string strFileName = "Chapter" + m_App.AppUserData.iChapterId.ToString("D3") + "_Scene" + m_App.AppUserData.iSceneId.ToString("D3");
				yield return StartCoroutine(m_SptCtrl.SetStateType(strFileName, m_App.AppUserData.iChapterId, m_App.AppUserData.iSceneId, m_App.AppUserData.iCommandId, AdvController.eStateType.INIT));
			}
			//スクリプトのフラグをボイス再生にする
			if (SingletonMonoBehaviour<Applications>.Instance.NextSceneId == SceneID.ALBUM)
			{
				m_App.AppUserData.bVoiceScenarioFlag = true;
			}
			Debug.LogWarning("-----bVoiceScenarioFlag:" + m_App.AppUserData.bVoiceScenarioFlag);
		}

		//ファイル読込が終わるまでは、シーンはフェードを開始しない
		while (!m_SptCtrl.bRun)
		{
			yield return null;
		}

		m_eState = eState.PLAYING;		//再生開始

		StartOff();
	}

	//スクリプト再生中の場合
	private void Update()
	{
		switch (m_eState)
		{
			case eState.PLAYING:
				//スクリプト再生中止したらシーン移動
				if (m_SptCtrl.bRun == false)
				{
					// Going through SCENE_JUMP and then END over two frames means SceneAdvJump
					// runs once per playback.
					m_eState = eState.SCENE_JUMP;
				}
				break;

			case eState.SCENE_JUMP:
				m_eState = eState.END;
				//シーン移動
				SceneAdvJump();
				break;

			//終了
			case eState.END:
				break;
		}
	}
	/// <summary>
	/// With bSetSceneId true, the chapter and scene in user data are overwritten from
	/// ScriptInfoSelect before the file name is built.
	/// </summary>
	private IEnumerator StartScript(bool bSetSceneId, string strLabel)
	{
		Debug.LogWarning("bSetSceneId:" + bSetSceneId + " strLabel:" + strLabel);
		if (bSetSceneId)
		{
			Debug.LogWarning("m_App.AppUserData.eVoiceStartSelect:" + m_App.AppUserData.eVoiceStartSelect);
			m_App.AppUserData.iChapterId = m_App.AppUserData.ScriptInfoSelect[(int)m_App.AppUserData.eVoiceStartSelect].iChapterId;
			m_App.AppUserData.iSceneId = m_App.AppUserData.ScriptInfoSelect[(int)m_App.AppUserData.eVoiceStartSelect].iSceneId;
			Debug.LogWarning("m_App.AppUserData.iChapterId:" + m_App.AppUserData.iChapterId);
			Debug.LogWarning("m_App.AppUserData.iSceneId:" + m_App.AppUserData.iSceneId);
		}
		Debug.LogWarning("ロードするスクリプトのシーンID:" + m_App.AppUserData.iSceneId);
		string strFileName = "Chapter" + m_App.AppUserData.iChapterId.ToString("D3") + "_Scene" + m_App.AppUserData.iSceneId.ToString("D3");
		yield return StartCoroutine(m_SptCtrl.SetStateType(strFileName, m_App.AppUserData.iChapterId, m_App.AppUserData.iSceneId, strLabel));
		Debug.Log("音声後 スクリプト = " + strFileName);
	}
	//シーン移動
	private void SceneAdvJump()
	{
		//次のシーンを調べる
		SceneID eNext = m_SptCtrl.AdvStrlState.m_SceneIdNext;
		// NONE means the script gave no next scene, so the fallback depends on whether this run
		// came from EventScene.
		if (eNext == SceneID.NONE)
		{
			if (m_App.NextSceneId == SceneID.EVENT)
			{
				eNext = m_App.NextSceneId;
				Debug.Log("next Jump SceneId = " + eNext.ToString());
				// EventScene clears this value on its next Start.
				m_App.NextSceneId = SceneID.VOICE_PART_START_SELECT;
				StartCoroutine(EventEndMsgReceiver());
			}
			else
			{
				eNext = SceneID.TOP_TO_HOME;
			}
		}

		// TOP_TO_HOME opens the end window instead of jumping. EVENT neither jumps nor opens a
		// window here, because EventEndMsgReceiver handles that path.
		if (eNext == SceneID.TOP_TO_HOME)
		{
			StartCoroutine(m_EndWinManager.OpenWindow());
		}
		else if (eNext != SceneID.EVENT)
		{
			// An open dialog is hidden before the jump.
			if (SingletonMonoBehaviour<Applications>.Instance.DialogMgr.m_BaseDialogWindow != null)
			{
				SingletonMonoBehaviour<Applications>.Instance.DialogMgr.m_BaseDialogWindow.SetActive(false);
			}
			Debug.LogWarning("シーンを遷移する:" + eNext);
			SingletonMonoBehaviour<Applications>.Instance.SendMessage("SceneJump", eNext);
		}
	}

	private IEnumerator EventEndMsgReceiver()
	{
		bool bLoop = true;
		EventClearInfoReceiver Receiver = new EventClearInfoReceiver();
		while (bLoop)
		{
			yield return StartCoroutine(((ServerManager)ServerManager.Instance).SendAndReceive(Receiver));
			// Only 200 or 10002 end the loop; any other status sends the request again.
			if (
				(Receiver.iError == 200)
				|| (Receiver.iError == 10002)
			)
			{
				bLoop = false;
			}
		}

		if (Receiver.iError == 10002)
		{
			//エラーダイアログを表示する
			TableData.DialogTableData dData = TableData.DialogTableDataManager.Instance.GetData("SerialErrorAlbum");
			if (SingletonMonoBehaviour<Applications>.Instance.DialogMgr.LoadDialogWindow(dData.strDialogFileName))
			{
				m_YesNoDialog = (YesNoDialogSetWindow)SingletonMonoBehaviour<Applications>.Instance.DialogMgr.m_BaseDialogWindow;
				m_YesNoDialog.SetShowHideFade(false);
				// "DialogYesNoClick" names the method below, which the dialog calls with the
				// user's choice.
				m_YesNoDialog.SetInfo(dData, this.gameObject, "DialogYesNoClick", string.Empty);
				m_YesNoDialog.enabled = true;
				StartCoroutine(m_YesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f));
			}

		}
		else
		{
			//アルバムエンドシナリオ追加機能用
			SingletonMonoBehaviour<Applications>.Instance.AppUserData.strScenarioEndInfo = Receiver.strInfo;
			SingletonMonoBehaviour<Applications>.Instance.AppUserData.strScenarioEndSerif = Receiver.strCharDetail;
			StartCoroutine(m_EndWinManager.OpenWindow());
		}
	}

	private IEnumerator DialogYesNoClick(BaseDialogWindow.SelectType type)
	{
		yield return StartCoroutine(m_YesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.OUT, 0.2f));
		m_YesNoDialog.SetActive(false);

		// Yes runs the whole request again, which can show this dialog again. Any other choice
		// returns to TOP_TO_HOME.
		if (type == BaseDialogWindow.SelectType.YES)
		{
			StartCoroutine(EventEndMsgReceiver());
		}
		else
		{
			SingletonMonoBehaviour<Applications>.Instance.SendMessage("SceneJump", SceneID.TOP_TO_HOME);
		}
	}
}
