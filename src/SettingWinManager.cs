/*
 * Settings window for the BGM/SE and voice volume sliders and the text-speed choice. Start runs as
 * a coroutine: it loads the volume voice, wires the four speed buttons, applies saved settings,
 * hooks the button camera and hides the window, and only then sets m_bRun. Slider moves change
 * SoundManager volumes at once. OK writes the values to user data as 0–100 integers and saves,
 * while Close restores the volumes from user data. Moving the voice slider plays a sample voice,
 * and Update clears m_VoiceName when it stops. EndQuit runs once, from OnDestroy or
 * OnApplicationQuit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TableData;

public class SettingWinManager : MenuBaseManager
{
	/// <summary>
	/// One button per speed; the array index is the TextSpeedType value, so it needs MAX (4)
	/// entries.
	/// </summary>
	[SerializeField]
	private GameObject[] m_ButtonObject = new GameObject[ (int)TextSpeedType.MAX ];
	[SerializeField]
	private EntryNameWinManager m_EntryNameWinMgr = null;
	[SerializeField]
	private UISlider m_BgmSeSlider = null;
	[SerializeField]
	private UISlider m_VoiceSlider = null;
	[SerializeField]
	private GameObject m_SendObj = null;
	[SerializeField]
	private UICamera m_ButtonCamera = null;
	[SerializeField]
	private LayerMask m_LayerMask;

	/// <summary>
	/// テキストスピードの識別ID
	/// </summary>
	public enum TextSpeedType
	{
		SLOW = 0,	// 遅い
		NOMAL,		// 普通
		FAST,		// 速い
		BULK,		// 一括
		MAX,
	};
	/// <summary>
	/// Selected speed as a TextSpeedType value; it reaches user data only through OK.
	/// </summary>
	private int m_iTextSpeed = 0;
	private Applications m_App;
	private UILabel m_uiLabelNameInfo = null;

	/// <summary>
	/// False until Start finishes, so slider callbacks raised earlier, including while Start
	/// assigns saved values, are ignored.
	/// </summary>
	private bool m_bRun;
	//バグ取り用のボイス再生中の名前
	private string m_VoiceName;

	/// <summary>
	/// Keeps EndQuit to a single run when both OnDestroy and OnApplicationQuit fire.
	/// </summary>
	private bool m_Quit = false;

	//ボタンエベントチェンジマネージャ
	private ButtonEventChange m_ButtonEventChange = new ButtonEventChange();
	//ボタンアクションで使用するスクリプトコンポーネント
	private List< ButtonActionColl > m_ButtonActCollList = new List<ButtonActionColl>();

	//ボイスボリュームの取得
	private string m_strVolFileName = "volume";

	/// <summary>
	/// 初期化
	/// </summary>
	private IEnumerator Start()
	{
		m_App = SingletonMonoBehaviour<Applications>.Instance;

		//ボリュームのボイス情報を読み込む
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadVoice( m_strVolFileName ) );

		for( int i = 0; i < (int)TextSpeedType.MAX; i++ )
		{
			ButtonActionColl coll = m_ButtonObject[i].GetComponent<ButtonActionColl>();
			UIButton button = m_ButtonObject[i].GetComponent<UIButton>();
			// The loop index is the argument, so OnClickSpeedButton receives the TextSpeedType
			// value.
			coll.Set( "OnClickSpeedButton", i, ButtonActionColl.eArgumentType.INT, gameObject, button );
			m_ButtonActCollList.Add( coll );
		}


		//ユーザーの設定をセットする
		UserSetting();

		//変更した場合反映する	スクロールの中に入っているためこのオブジェクトもスクロールする
		Transform trans = transform.FindChild( "SettingInOut/ScrollView/UIGrid/NameChangeItem/InfoLabel");
		// The name label is optional; when it is missing, the message is not set.
		if( trans != null )
		{
			m_uiLabelNameInfo = trans.GetComponent<UILabel>();
			SystemMsgTableDataManager msgMgr = SystemMsgTableDataManager.Instance;
			m_uiLabelNameInfo.text = msgMgr.GetData("player_name").strMsg;
		}
		//カメラ取得
		if( m_ButtonCamera != null )
		{
			m_ButtonEventChange.SetCamera( ref m_ButtonCamera, m_LayerMask );
		}
		// Hidden here; OpenWindow shows it.
		gameObject.SetActive( false );
		//初期化したのでここで回す
		m_bRun = true;
	}
	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// When the tracked voice stops, the name is cleared so the next voice-slider move plays
		// the sample again.
		if( m_bRun == true && string.IsNullOrEmpty( m_VoiceName ) == false )
		{
			if( SingletonMonoBehaviour<SoundManager>.Instance.IsPlayVoice() == false )
			{
				m_VoiceName = null;
			}
		}
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	void OnDestroy()
	{
		if( m_Quit == false ) EndQuit();
	}

	/// <summary>
	/// アプリケーション終了イベント
	/// </summary>
	void OnApplicationQuit()
	{
		if( m_Quit == false ) EndQuit();
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	void EndQuit()
	{
		m_Quit = true;
		// サウンドマネージャがnullになる対策
		if( SingletonMonoBehaviour<SoundManager>.Instance != null )
		{
			SingletonMonoBehaviour<SoundManager>.Instance.ClearVoice( m_strVolFileName );
		}
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// ボタンの選択を変更する
	/// </summary>
	void ButtonSelectChange()
	{
		// Exactly one button, the one at m_iTextSpeed, is marked selected.
		for( int k = 0; k < (int)TextSpeedType.MAX; k++ )
		{
			if( k == m_iTextSpeed )
			{
				m_ButtonActCollList[k].ChangeTexture( ButtonActionColl.eSelectType.YES );
			}
			else
			{
				m_ButtonActCollList[k].ChangeTexture( ButtonActionColl.eSelectType.NO );
			}
		}
	}


	/// <summary>
	/// ユーザーの設定を設定する -ユーザーが選んだものを反映する
	/// </summary>
	void UserSetting()
	{
		//ユーザーが選んだオーディオ設定を反映させる
		m_BgmSeSlider.value = m_App.AppUserData.iBgmVol/100f;
		m_VoiceSlider.value = m_App.AppUserData.iVoiceVol/100f;
		//最後の設定を反映させる
		m_iTextSpeed = m_App.AppUserData.iTextSpeed;
		ButtonSelectChange();
	}

	
	/// <summary>
	/// ウィンドウオープン
	/// </summary>
	public IEnumerator OpenWindow()
	{
		gameObject.SetActive( true );
		// Reloaded on every open, so changes left unconfirmed by the last close are discarded.
		UserSetting();

		yield return StartCoroutine( OpenAnimation( eAnimeType.ALL ) );
	}

	/// <summary>
	/// ウィンドウクローズ
	/// </summary>
	public IEnumerator CloseWindow()
	{
		// 音声再生中はとめる
		if( string.IsNullOrEmpty( m_VoiceName ) == false && SingletonMonoBehaviour<SoundManager>.Instance.IsPlayVoice() == true )
		{
			// Only a voice started through this window is stopped.
			SingletonMonoBehaviour<SoundManager>.Instance.StopVoice();
			m_VoiceName = null;
		}

		yield return StartCoroutine( CloseAnimation( eAnimeType.ALL ) );
		if( m_ButtonCamera != null )
		{
			m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
		}
		gameObject.SetActive( false );
	}

	/// <summary>
	/// シーンのボタンが押された場合
	/// </summary>
	public void OnClickInitButton()
	{
		//デフォルトの設定を読み込んで、多霊においていく
		AppConfigTableData data = AppConfigTableDataManager.Instance.GetData("default");

		//ゲーム中の詳細設定（オーディオ、言語など）はこちらに記録される。
		m_BgmSeSlider.value = data.iBgmVol/100f; //標準を取り込んだので100で回す
		m_VoiceSlider.value = data.iVoiceVol/100f;
		//サウンドマネージャにセットする
		SingletonMonoBehaviour<SoundManager>.Instance.SetVolumeBgmSe( m_BgmSeSlider.value ); //ここは0~で1で上限
		SingletonMonoBehaviour<SoundManager>.Instance.SetVolumeVoice( m_VoiceSlider.value ); //ここは0~で1で上限
		//最後の設定
		m_iTextSpeed = data.iTextSpeed;

		ButtonSelectChange();
	}

	/// <summary>
	/// Okボタン
	/// </summary>
	public void OnClickOkButton()
	{
		if( m_ButtonCamera != null )
		{
			m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );
		}
		//ユーザーが選んだオーディオ設定を反映させる
		m_App.AppUserData.iBgmVol = (int)( m_BgmSeSlider.value * 100f);
		m_App.AppUserData.iVoiceVol = (int)( m_VoiceSlider.value * 100f);
		SingletonMonoBehaviour<SoundManager>.Instance.SetVolumeBgmSe( m_BgmSeSlider.value ); //ここは0~で1で上限
		SingletonMonoBehaviour<SoundManager>.Instance.SetVolumeVoice( m_VoiceSlider.value ); //ここは0~で1で上限
		m_App.AppUserData.iTextSpeed = m_iTextSpeed;
		m_App.ConfigDataSave();
		
		if( m_SendObj != null )
		{
			// Tells the listener that the text speed may have changed.
			m_SendObj.SendMessage("ChangeSpeed");
		}
		StartCoroutine( CloseWindow() );
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void OnClickCloseButton()
	{
		//元の設定に戻す
		SingletonMonoBehaviour<SoundManager>.Instance.SetVolumeBgmSe( m_App.AppUserData.iBgmVol/100f );
		SingletonMonoBehaviour<SoundManager>.Instance.SetVolumeVoice( m_App.AppUserData.iVoiceVol/100f );

		StartCoroutine( CloseWindow() );
	}

	/// <summary>
	/// ゲスト名決定のボタン
	/// </summary>
	public void OnClickNameEntryButton()
	{
		StartCoroutine( m_EntryNameWinMgr.OpenWindow() );
	}

	/// <summary>
	/// テキスト表示速度のボタンが押された場合
	/// </summary>
	private void OnClickSpeedButton( object obj )
	{
		// The argument is the button's index from Start.
		int iNum = (int)obj;
		m_iTextSpeed = iNum;
		ButtonSelectChange();
	}
	/// <summary>
	/// リセットボタン
	/// </summary>
	public void OnClickResetButton()
	{
	}
	public void OnValueBgm()
	{
		// Ignored until Start has finished.
		if( m_bRun == true )
		{
			SingletonMonoBehaviour<SoundManager>.Instance.SetVolumeBgmSe( m_BgmSeSlider.value );
		}
	}
	public void OnValueVoice()
	{
		if( m_bRun == true )
		{
			//バグ取り用
			m_VoiceName = SingletonMonoBehaviour<SoundManager>.Instance.GetPlayingVoiceName();
			if( string.IsNullOrEmpty( m_VoiceName ) == true )
			{
				SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice( m_strVolFileName );
			}
			SingletonMonoBehaviour<SoundManager>.Instance.SetVolumeVoice( m_VoiceSlider.value );
		}
	}
}
