/*
 * Runs the first startup scene. It shows the logo for up to one second or until the screen is
 * tapped, then asks the server for the API and resource addresses, retrying until HTTP OK. If the
 * server demands a forced update, it shows a dialog whose button opens the download page, and
 * startup stops there. Otherwise it loads the app key, or requests a new one, and updates asset
 * bundle versions. Finally it picks the next scene from the first-launch flag and pending
 * downloads, waits for the app's load flag, and jumps.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// 最初のロゴシーン
/// </summary>
public class InitLogoScene : BaseScene
{

	///========================================================================
	/// define
	///------------------------------------------------------------------------
	enum eState{
		LOGO_NONE,
		LOGO_IN,
		LOGO_OUT,
		LOGO_END,
	}
		
	#region inspecter
	[SerializeField] private PopupAlphaAnimation m_FadeInOut	= null;
	#endregion

	/// <summary>
	/// LOGO_IN while the logo is waiting. A tap or the timeout changes it to LOGO_OUT, which ends
	/// the wait in ShowLogo.
	/// </summary>
	private eState m_eState;
	/// <summary>
	/// Used when the server sends an empty forceUpdateUrl.
	/// </summary>
	private string m_ForceUpdateUrl = "http://www.google.co.jp/";
	#region Unity methods
	IEnumerator Start ()
	{
		//表示開始
		yield return StartCoroutine(ShowLogo(1.0f));
		SceneID tNexId = SceneID.NONE;
		StartOn();

		Input.multiTouchEnabled = false;//マルチタッチを防ぐ

		//サーバーからのURLを受信する処理
		Debug.LogWarning("-----実際の通信先を取得！");
		// The bundle version code is parsed as a double and truncated to an int. It is sent with
		// the platform name.
		int tClientVersion = (int)(Double.Parse(BundleVersion.GetCode(SingletonMonoBehaviour<Applications>.Instance.appVersion.ToString())));
		string tPlatformName = StaticDataURL.GetPlatformName();

		AccessUrlReceiver receiver = new AccessUrlReceiver(tClientVersion , tPlatformName);

		// Retries with no limit until HTTP OK, showing the loading animation during each request.
		while(receiver.iError != NetDefine.iHTTP_STATUS_OK){
			m_App.ShowHideLoading(true,StaticDataInfo.LOADING_ANIMATION_WAIT);
			yield return StartCoroutine(SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(receiver));
			m_App.ShowHideLoading(false);

		}
		StaticDataURL.apiUrl = receiver.apiUrl;
		AssetBundleManager.resourceUrl = receiver.resourceUrl;
		Debug.LogWarning("ＡＰＩ通信先:" + StaticDataURL.apiUrl);
		Debug.LogWarning("データ通信先:" + AssetBundleManager.resourceUrl);

		int tForceUpdate = receiver.forceUpdate;
		// Any nonzero value stops startup: yield break leaves the coroutine, so no scene jump
		// happens.
		if(tForceUpdate != 0){
			StartOff();
			//強制アップデートエラー
			//古いバージョンでアクセスした時HTTPステータスコードでみれば成功になるのですが、レスポンスの中身にエラーコードを入れてくるらしいので、レスポンスの中身でみてます
			//また、強制アップデートで窓が表示された際には、この窓を消すと、音の制御がことごとくおかしくなります

			if (string.IsNullOrEmpty(receiver.forceUpdateUrl) == false)
			{
				m_ForceUpdateUrl = receiver.forceUpdateUrl;
			}

			//ダウンロードサイトを開くよ
			SingletonMonoBehaviour<Applications>.Instance.ResidentDialogWindow.SetMsgAndSend(
				"[000000]最新バージョンのアプリを\nダウンロードサイトから入手してください\nボタンを押すと\nダウンロードサイトを開きます",
				OnClickDLError
				);
			SingletonMonoBehaviour<Applications>.Instance.ResidentDialogWindow.FadeStart(BaseDialogWindow.FadeInOut.IN , 0.2f);
			yield break;
		}
		StartOff();

		//ロード
		SingletonMonoBehaviour<Applications>.Instance.LoadAppKey();
		//ランダムキーがnullの時は受信　
		if(string.IsNullOrEmpty(SingletonMonoBehaviour<Applications>.Instance.AppUserData.strRandKey)){
			StartUpReceiver userReceiver = new StartUpReceiver();
			//ステータスコードが-2だったら無限ループ！
			yield return StartCoroutine(SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(userReceiver));
			// After the first send, the request repeats for as long as the status is -2, with no
			// limit.
			while(userReceiver.iError == -2){
				m_App.ShowHideLoading(true,StaticDataInfo.LOADING_ANIMATION_WAIT);
				yield return StartCoroutine(SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(userReceiver));
				m_App.ShowHideLoading(false);
			}
			//ステータスコードが200だったらセーブして起動
			if(userReceiver.iError == NetDefine.iHTTP_STATUS_OK){
				SingletonMonoBehaviour<Applications>.Instance.SaveAppKey();
			}else{
				//1000だったら５回試行する
				while(userReceiver.iError == 1000 && userReceiver.iRandKeyCount < 5){
					m_App.ShowHideLoading(true,StaticDataInfo.LOADING_ANIMATION_WAIT);
					yield return StartCoroutine(SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(userReceiver));
					m_App.ShowHideLoading(false);
				}
			}
		}
	
		yield return StartCoroutine( SingletonMonoBehaviour<AssetbundleVerManager>.Instance.AssetbundleVerUpdate() );

		//初起動かどうかのフラグ
		int tInitialized = PlayerPrefs.GetInt("Initialized",0);
		// A missing "Initialized" key reads as 0, which sends a first launch to TITLE.
		if(tInitialized == 0){
			tNexId = SceneID.TITLE;
			m_App.NextSceneId = SceneID.TITLE;
		}else{
			tNexId = SceneID.TOP_TO_HOME;
			m_App.NextSceneId = SceneID.TOP_TO_HOME;
		}
			
		//もしも、アセットバンドルを取得していなかったら
		if(AssetBundleManager.assetBundleFileNameList.Count +  AssetBundleManager.movieFileNameList.Count > 0){
			tNexId = SceneID.LOADING_TO_DL;
		}
		while( ! m_App.bLoadFlag) yield return null;
		Debug.LogWarning("InitLogoScene End:次のシーン:" + tNexId + " その次のシーン:" + m_App.NextSceneId);
		SingletonMonoBehaviour<Applications>.Instance.SendMessage("SceneJump",tNexId);
	}

	/// <summary>
	/// Hides the dialog and opens the stored address. The selected button type is ignored.
	/// </summary>
	void OnClickDLError(BaseDialogWindow.SelectType type)
	{
		SingletonMonoBehaviour<Applications>.Instance.ResidentDialogWindow.gameObject.SetActive(false);
		Debug.LogWarning("ダウンロードサイトを開きます:" + m_ForceUpdateUrl);
		Application.OpenURL(m_ForceUpdateUrl);
	}
	#endregion

	#region original methods
	/// <summary>
	/// 画面タップでロゴ表示を終える
	/// </summary>
	public void OnClickScreenButton(){
		// A tap ends the logo only while it is still in the waiting phase.
		if(m_eState == eState.LOGO_IN){
			m_eState = eState.LOGO_OUT;
		}
	}
	/// <summary>
	/// IN,出して、ロゴを止める、もしくは時間になったらフェードアウトして
	/// </summary>
	/// <returns>The logo.</returns>
	/// <param name="tWait">T wait.</param>
	IEnumerator ShowLogo(float tWait){

		m_eState = eState.LOGO_IN;

		float tTime = 0.0f;
		while(tTime < tWait && m_eState == eState.LOGO_IN){
			tTime += Time.deltaTime;
			yield return null;
		}
		m_eState = eState.LOGO_OUT;
		yield return StartCoroutine(m_FadeInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT) );

	}

	#endregion

}
