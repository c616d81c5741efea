/*
 * Lists the special events and starts or resumes one. Start waits for the tables, then takes the
 * event list cached in Applications.selectdEventData or fetches it from the server, retrying until
 * status 200. It keeps only type-2 entries, hands them to the scroll window and clears the cache.
 * EventStart and DataLoad take an index into that filtered array, write the chapter and scene to
 * start from into user data, then AdvJump fades out, sets NextSceneId to EVENT and jumps to ADV.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//特殊イベント選択シーンのスクリプト
public class EventScene : BaseScene
{
	[SerializeField] private PopupPosAnimation m_TitleInOut;			//タイトルフォントのフェードイン・アウト

	[SerializeField] private PopupAlphaAnimation m_EventInOut;			//リストのフェードイン・アウト

	[SerializeField] private EventScrollWinManager m_ScrollWinManager;	//イベント一覧情報を管理するクラス

	private NoticeReceiver.NoticeInfo[] m_SelectedEventData;			//選択中のイベントデータ

	//フェードパラメーター用
	private enum eFadeInOut
	{
		IN,
		OUT,
	}

	// Use this for initialization
	private IEnumerator Start ()
	{
		StartOn();

		//テーブルデータの読込が終わるまでウェイトさせる
		while(!SingletonMonoBehaviour<TableData.TebleManager>.Instance.bLoading)
		{
			yield return null;
		}

		NoticeReceiver.NoticeInfo[] tEventDataAll;
		// The cache is read once: it is set back to null below, so the next visit fetches from the
		// server.
		if (((Applications)Applications.Instance).selectdEventData == null)
		{
			NoticeReceiver tReceiver = new NoticeReceiver();
			while (tReceiver.iError != 200)
			{
				yield return StartCoroutine(((ServerManager)ServerManager.Instance).SendAndReceive(tReceiver));
			}
			tEventDataAll = tReceiver.m_NoticeInfoList.ToArray();
		}
		else
		{
			tEventDataAll = ((Applications)Applications.Instance).selectdEventData;
		}
		//特殊イベントだけ入れる
		List<NoticeReceiver.NoticeInfo> tSelectedEventData = new List<NoticeReceiver.NoticeInfo>();
		for (int i = 0; i < tEventDataAll.Length; i++)
		{
			// Indices passed to EventStart and DataLoad refer to this filtered array, not to the
			// full list.
			if (tEventDataAll[i].iType == 2)
			{
				tSelectedEventData.Add(tEventDataAll[i]);
			}
		}
		//スクロールウィンドウへの引渡し
		m_SelectedEventData = tSelectedEventData.ToArray();
		m_ScrollWinManager.selectedEventData = m_SelectedEventData;
		((Applications)Applications.Instance).selectdEventData = null;

		//データロードだった場合終了情報を引き継がないためにこのタイミングで初期化する。
		if (m_App.NextSceneId == SceneID.VOICE_PART_START_SELECT)
		{
			m_App.NextSceneId = SceneID.NONE;
		}

		//リストをフェードインさせる
		yield return StartCoroutine(EventListFade(eFadeInOut.IN));

		StartOff();

		//フッターを有効化
		m_App.FooterFlag = true;
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	void Update ()
	{

	}

	public void InputOnOff(bool bOnOff)
	{
		if (bOnOff)
		{
			StartOn();
		}
		else
		{
			StartOff();
		}
	}

	//リストのフェードイン・アウト
	private IEnumerator EventListFade(eFadeInOut inout)
	{
		//タイトルフォントをフェードイン・アウトさせる
		StartCoroutine(m_TitleInOut.FadeStart((PopupPosAnimation.FadeInOut)inout, 0));
		//リストをフェードイン・アウトさせる
		StartCoroutine(m_EventInOut.FadeStart((PopupAlphaAnimation.FadeInOut)inout, 0));
		//終了するまで待つ
		while (!m_TitleInOut.IsEnd)
		{
			yield return null;
		}
		while (!m_EventInOut.IsEnd)
		{
			yield return null;
		}
	}

	//ADVシーンに飛ばす
	private IEnumerator AdvJump()
	{
		//フェードイン・アウト処理(ボタンだけ消して表示切換え)
		yield return StartCoroutine(EventListFade(eFadeInOut.OUT));

		// GameToADVScene reads EVENT when the script ends with no next scene, and then requests
		// event clear info.
		m_App.NextSceneId = SceneID.EVENT;
		//シーンを飛ばす
		m_App.SendMessage("SceneJump", SceneID.GAME_TO_ADV);
	}

	//タイトルシーンに飛ばす
	private IEnumerator TopToHomeJump()
	{
		//フェードイン・アウト処理(ボタンだけ消して表示切換え)
		yield return StartCoroutine(EventListFade(eFadeInOut.OUT));

		//シーンを飛ばす
		m_App.SendMessage("SceneJump", SceneID.TOP_TO_HOME);
	}

	//特殊イベント開始前処理
	public void EventStart(int tIndex)
	{
		SingletonMonoBehaviour<Applications>.Instance.ADVStartInit();

		Debug.LogWarning("-----特殊イベント開始(開始):" + tIndex);
		//選ばれたイベントの開始シーン
		m_App.AppUserData.iChapterId = m_SelectedEventData[tIndex].iFirstChapterId;
		m_App.AppUserData.iSceneId = m_SelectedEventData[tIndex].iFirstSceneId;
		m_App.AppUserData.iSelectEventId = m_SelectedEventData[tIndex].iEventId;
		string category = "イベント";
		string action = "開始";
		string label = m_SelectedEventData[tIndex].strTitle;
		SingletonMonoBehaviour<Applications>.Instance.GA_LogEvent(category, action, label, 0);
		SingletonMonoBehaviour<Applications>.Instance.selectedEventName = m_SelectedEventData[tIndex].strTitle;
		StartCoroutine(AdvJump());
	}
	//特殊イベントのデータロード
	public void DataLoad(int tIndex)
	{
		SingletonMonoBehaviour<Applications>.Instance.ADVStartInit();

		Debug.LogWarning("-----特殊イベント開始(継続):" + tIndex);
		Debug.LogWarning("m_iSaveChapterId:" + m_SelectedEventData[tIndex].iSaveChapterId);
		Debug.LogWarning("m_iSaveSceneId:" + m_SelectedEventData[tIndex].iSaveSceneId);
		Debug.LogWarning("m_iSaveCommandId:" + m_SelectedEventData[tIndex].iSaveCommandId);
		Debug.LogWarning("m_iSaveCharaId:" + m_SelectedEventData[tIndex].iSaveCharaId);
		Debug.LogWarning("m_iVoiceFlag:" + m_SelectedEventData[tIndex].iVoiceFlag);
		//中断データの引き継ぎ
		m_App.AppUserData.iSaveId = 1;
		m_App.AppUserData.iChapterId = m_SelectedEventData[tIndex].iSaveChapterId;
		m_App.AppUserData.iSceneId = m_SelectedEventData[tIndex].iSaveSceneId;
		m_App.AppUserData.iCommandId = m_SelectedEventData[tIndex].iSaveCommandId;
		m_App.AppUserData.iCharId = m_SelectedEventData[tIndex].iSaveCharaId;
		// Any non-zero iVoiceFlag turns voice scenario playback on.
		if (m_SelectedEventData[tIndex].iVoiceFlag == 0)
		{
			m_App.AppUserData.bVoiceScenarioFlag = false;
		}
		else
		{
			m_App.AppUserData.bVoiceScenarioFlag = true;
		}
		m_App.AppUserData.iSelectEventId = m_SelectedEventData[tIndex].iEventId;
		SingletonMonoBehaviour<Applications>.Instance.selectedEventName = m_SelectedEventData[tIndex].strTitle;
		StartCoroutine(AdvJump());
	}

	//------ボタンの制御 ------//
	//もどるボタンが押された時
	public void OnClickBackButton()
	{
		//タイトルシーンに飛ばす
		StartCoroutine(TopToHomeJump());
	}
	/// <summary>
	/// ADVに飛ぶやつ
	/// </summary>
	public void OnClickADVButton()
	{
		//ADVシーンに飛ばす
		m_App.SendMessage("SceneJump", SceneID.GAME_TO_ADV);
	}
}
