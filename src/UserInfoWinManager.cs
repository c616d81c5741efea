/*
 * Shows the user id and the app version. Start waits for the table flag, then resends the
 * user-info request until it returns 200, fills both labels, hooks the button camera and hides the
 * window. The close button turns events off, and CloseWindow turns them back on after the
 * animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TableData;

public class UserInfoWinManager : MenuBaseManager
{
	[SerializeField]
	private UILabel m_uiLabelUserId = null;
	[SerializeField]
	private UICamera m_ButtonCamera = null;
	[SerializeField]
	private LayerMask m_LayerMask;

	//ボタンエベントチェンジマネージャ
	private ButtonEventChange m_ButtonEventChange = new ButtonEventChange();

	[SerializeField]
	private UILabel m_VersionText;

	private IEnumerator Start()
	{
		//テーブルデータがロードされるまで待つ
		while( SingletonMonoBehaviour<TebleManager>.Instance.bLoading == false )
		{
			yield return null;
		}
		//リクエストから受け取ったIDを使用
		//ユーザー情報（ゲームデータ）をコールする。
		UserInfoReceiver Receiver = new UserInfoReceiver();
		// No retry limit or delay; every code other than 200 resends the request.
		while( Receiver.iError != 200 )
		{
			yield return StartCoroutine( SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive( Receiver ));
		}
		m_uiLabelUserId.text = SingletonMonoBehaviour<Applications>.Instance.AppUserData.iUserId.ToString();

		// メッセージ登録
		string appVersionText = TableData.SystemMsgTableDataManager.Instance.GetMessage( "app_version" ) ?? "[000000]Ver {0}";
		// The bundle version fills the {0} slot.
		m_VersionText.text = string.Format( appVersionText, BundleVersion.GetName() );

		m_ButtonEventChange.SetCamera( ref m_ButtonCamera, m_LayerMask );
		gameObject.SetActive( false );
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
	}
	
	/// <summary>
	/// ウィンドウオープン
	/// </summary>
	public IEnumerator OpenWindow()
	{
		gameObject.SetActive( true );
		yield return StartCoroutine( OpenAnimation( eAnimeType.ALL ) );
	}
	
	/// <summary>
	/// ウィンドウクローズ
	/// </summary>
	public IEnumerator CloseWindow()
	{
		yield return StartCoroutine( CloseAnimation( eAnimeType.ALL ) );
		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
		gameObject.SetActive( false );
	}
	
	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void OnClickCloseButton()
	{
		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );
		StartCoroutine( CloseWindow() );
	}

}
