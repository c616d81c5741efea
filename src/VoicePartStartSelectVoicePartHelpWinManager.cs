/*
 * Help window for voice parts that loads one sample voice and lets the user play or stop it. Start
 * waits for the tables, loads the voice, sets the help text and hides the stop button. Play shows
 * the stop button, pauses BGM and stores the voice id. Either the stop button or Update, once
 * playback has ended, reverses those steps. The voice is cleared and unused assets are unloaded on
 * quit or on destroy.
 */
using UnityEngine;
using System.Collections;

public class VoicePartStartSelectVoicePartHelpWinManager : VoicePartStartSelect.HelpWinManager
{
	[SerializeField] private GameObject			m_VoiceEndButtonObj	= null;

	[SerializeField] private ButtonActionColl m_VoicePlayButton		= null;//ボイス再生ボタン用コンポーネント

	/// <summary>
	/// -1 means no sample is playing. Update and the stop button check it before stopping anything.
	/// </summary>
	private int m_iVoiceId		= -1;								//ボイスID
	private int m_iAssetNum		= 0;								//アセットナンバー

	private string m_strVoiceFileName = "drama_sample";
	private bool m_Quit = false;

	IEnumerator Start ()
	{
		TableData.TebleManager tb = TableData.TebleManager.Instance;
		while( !tb.bLoading ){
			yield return null;
		}

		//ボイスファイルロード
		yield return StartCoroutine(SoundManager.Instance.LoadVoice(m_strVoiceFileName));

		//ボイスの説明文を表示用ラベルに表示する
		m_uiLabelInfo.text = TableData.SystemMsgTableDataManager.Instance.GetData("voice_part_help").strMsg;

		m_VoicePlayButton.Set();

		//貼りつけてあったボイスストップボタンは隠しておく
		m_VoiceEndButtonObj.SetActive(false);
	}


	void Update ()
	{
		//ボイスが終わっていたらボイス再生終了
		if( m_iVoiceId != -1 && (!SoundManager.Instance.IsPlayVoice()) ){
			SoundManager.Instance.StopVoice(0);

			m_VoiceEndButtonObj.SetActive(false);
			m_iVoiceId = -1;

			m_VoicePlayButton.ChangeTexture( ButtonActionColl.eSelectType.NO );
			SoundManager.Instance.PauseResetPlayBGM();
		}
	}

	void OnDestroy()
	{
		// m_Quit skips a second cleanup when OnApplicationQuit has already run EndQuit.
		if( !m_Quit ) EndQuit();
	}
	
	void OnApplicationQuit()
	{
		m_Quit = true;
		EndQuit();
	}
	
	private void EndQuit()
	{
		SoundManager.Instance.ClearVoice( m_strVoiceFileName );
		Resources.UnloadUnusedAssets();
	}

	public void OnClickCloseButton()
	{
		m_VoiceEndButtonObj.SetActive(false);

		m_VoicePlayButton.ChangeTexture( ButtonActionColl.eSelectType.NO );

		//ボイスキャラ選択操作を開始する為、説明ウィンドウを閉じる
		StartCoroutine( CloseWindow() );	//Window閉じる
	}

	public void OnClickVoicePlayButton()
	{
		//停止ボタン表示
		m_VoiceEndButtonObj.SetActive(true);

		//playボタンのモードを変更する　モード変更を行う
		m_VoicePlayButton.ChangeTexture( ButtonActionColl.eSelectType.YES );

		//ボイスを再生する
		m_iVoiceId = SoundManager.Instance.PlayVoice( "drama_sample" );

		Debug.Log("Voice id = " + m_iVoiceId );
		SoundManager.Instance.PauseBGM();

	}

	public void OnClickVoiceEndButton()
	{
		//ボイスを停止する
		Debug.Log("Voice Stop");
		if( m_iVoiceId != -1 ){
			SoundManager.Instance.StopVoice(0);

			m_VoiceEndButtonObj.SetActive(false);
			m_iVoiceId = -1;

			m_VoicePlayButton.ChangeTexture( ButtonActionColl.eSelectType.NO );
			SoundManager.Instance.PauseResetPlayBGM();
		}
	}

}
