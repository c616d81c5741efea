using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VoicePartStartSelectScene : BaseScene
{
	//ウィンドウ
	[SerializeField]
	private VoicePartWinManager m_VoicePartWinManager;
	[SerializeField]
	private VoicePartStartSelectEventPassHelpWinManager
		m_EventPassHelpWinManager;
	[SerializeField]
	private VoicePartStartSelectVoicePartHelpWinManager
		m_VoicePartHelpWinManager;
	[SerializeField]
	private VoicePartStartSelectUseTicketWinManager m_UseTicketWinManager;
	[SerializeField]
	private VoicePartStartSelectTicketsBuyWinManager m_TicketBuyWinManager;
	[SerializeField]
	private UILabel m_uiLabelTicketsNum;
	[SerializeField]
	private UILabel m_uiLabelPresentNum;
	[SerializeField]
	private BoxCollider m_PBoxCollider;
	[SerializeField]
	private PresentsGetWinManager m_PresentsGetWinMgr;
	[SerializeField]
	private UILabel m_uiLabelBuyInfo;

	//内部変数
	private UIButton m_UIButtonPBox;

	//現在の値
	private YesNoDialogSetWindow m_YesNoDialog;
	private int m_iId = 1;
	private AdvVoiceStartReceiver m_Receiver;
	private AdvVoiceStartReceiver[] m_ProReceiver;

	// Use this for initialization
	private IEnumerator Start()
	{
		StartOn();

		//Loadingを表示
		SingletonMonoBehaviour<Applications>.Instance.ShowHideLoading(true, 0);

		//Tableのロード待ち
		while (!TableData.TebleManager.Instance.bLoading)
		{
			yield return null;
		}

		//選択IDを受け取る
		if (m_App.AppUserData.iVoiceStartSelectId > -1)
		{
			m_iId = m_App.AppUserData.iVoiceStartSelectId;
		}

		//ボイスIDを取得
		var voiceData = TableData.VoiceStartSelectSerifTableDataManager.Instance.GetData(m_iId);

		//プロローグボイスの場合は全キャラ取得
		//プロローグパート判定
		if (m_App.AppUserData.bPrologueFlag)
		{
			m_ProReceiver = new AdvVoiceStartReceiver[voiceData.iNum];

			for (int i = 0; i < voiceData.iNum; i++)
			{
				m_ProReceiver[i] = new AdvVoiceStartReceiver(voiceData.iCharaId[i]);

				while (m_ProReceiver[i].iError != 200)
				{
					yield return StartCoroutine(
						SingletonMonoBehaviour<ServerManager>
							.Instance.SendAndReceive(m_ProReceiver[i]));
				}
			}
		}
		else
		{
			//プロローグ以外による補正
			if (voiceData.iCharaId.Length > 0)
			{
				//ボイスパート解放確認
				m_ProReceiver = new AdvVoiceStartReceiver[voiceData.iNum];

				for (int i = 0; i < voiceData.iNum; i++)
				{
					m_ProReceiver[i] = new AdvVoiceStartReceiver(voiceData.iCharaId[i]);

					while (m_ProReceiver[i].iError != 200)
					{
						yield return StartCoroutine(
							SingletonMonoBehaviour<ServerManager>
								.Instance.SendAndReceive(m_ProReceiver[i]));
					}
				}
			}
			else
			{
				//ボイスパート開放確認
				m_ProReceiver = new AdvVoiceStartReceiver[1];
				m_ProReceiver[0] = 
					new AdvVoiceStartReceiver(
					                          SingletonMonoBehaviour<Applications>
					                          	.Instance.AppUserData.iCharId
					                          );

				while (m_ProReceiver[0].iError != 200)
				{
					yield return StartCoroutine(
						SingletonMonoBehaviour<ServerManager>
							.Instance.SendAndReceive(m_ProReceiver[0]));
				}
			}

			//ボイス再生済みチェック
			m_Receiver = new AdvVoiceStartReceiver(
				SingletonMonoBehaviour<Applications>
					.Instance.AppUserData.iCharId
			);

			while (m_Receiver.iError != 200)
			{
				yield return StartCoroutine(
					SingletonMonoBehaviour<ServerManager>
						.Instance.SendAndReceive(m_Receiver));
			}

		}

		//IDを送る
		m_VoicePartWinManager.iId = m_iId;

		//チケット使用中のbool値初期化
		m_UseTicketWinManager.bOk = true;
		m_TicketBuyWinManager.bOk = true;

		//長押しプレゼント所持数の初期化
		PresentNumReceiver Receiver = new PresentNumReceiver();

		while (Receiver.iError != 200)
		{
			yield return StartCoroutine(
				SingletonMonoBehaviour<ServerManager>
					.Instance.SendAndReceive(Receiver));
		}

		m_UIButtonPBox =
			m_PBoxCollider.gameObject.GetComponent<UIButton>();

		m_uiLabelPresentNum.text = "×" + Receiver.iNum.ToString();

		if (Receiver.iNum == 0)
		{
			m_PBoxCollider.enabled = false;
			m_UIButtonPBox.defaultColor = m_UIButtonPBox.disabledColor = Color.grey;
		}

		//課金している可能性がある場合は確認する.
		if (m_App.AppUserData.iTicketNum <= 0)
		{
			yield return StartCoroutine(PurchaseOverChecker.UpdatePurchaseData());
		}

		//Loadingを非表示
		SingletonMonoBehaviour<Applications>.Instance.ShowHideLoading(false, 0);

		//窓を開ける
		yield return StartCoroutine(m_VoicePartWinManager.OpenWindow());

		//ボイスパートからの遷移
		if (!string.IsNullOrEmpty(SingletonMonoBehaviour<Applications>.Instance.voicePartCaptureName))
		{
			yield return StartCoroutine(SaveCapture(SingletonMonoBehaviour<Applications>.Instance.voicePartCaptureName));
			SingletonMonoBehaviour<Applications>.Instance.voicePartCaptureName = null;
		}

		// 課金して手に入れたボイス情報
		var msgData = 
			TableData.SystemMsgTableDataManager.Instance.GetData("buy_info");
		m_uiLabelBuyInfo.text = msgData.strMsg;

		StartOff();
	}

	public IEnumerator SaveCapture(string tName)
	{
		yield return new WaitForEndOfFrame();

		//アプリ画像を生成
		int w1 = Screen.width;
		int h1 = Screen.height;
		var t1 = new Texture2D(w1, h1, TextureFormat.ARGB32, false);
		t1.ReadPixels(new Rect(0, 0, w1, h1), 0, 0);
		t1.Apply();
		Debug.LogWarning("テクスチャサイズ:" + t1.width + " " + t1.height);

		int w2 = w1 / 4;
		int h2 = h1 / 4;

		//ソース用バイト配列
		var ca1 = t1.GetPixels32();
		//ワーク用配列
		var ca2 = new Color32[w2 * h2];

		//フレーム内同期読み込み
		int p1 = 0;
		int p2 = 0;
		for (int y = 0; y < h2; ++y)
		{
			//読み込み位置を備忘
			int pb = p1;
			for (int x = 0; x < w2; ++x)
			{
				ca2[p2] = ca1[p1];
				p1 += 4;
				++p2;
			}

			//一段飛ばす
			p1 = pb;
			p1 += w1 * 4;
		}

		//書き込み準備
		for (int i = 0; i < ca2.Length; ++i)
		{
			ca2[i].a = 255;
		}

		//ネイティブ処理
		var t2 = new Texture2D(w2, h2, TextureFormat.ARGB32, false);
		t2.SetPixels32(ca2);
		t2.Apply();
		var tBytes = t2.EncodeToPNG();
		Destroy(t2);
		Destroy(t1);

		yield return new WaitForEndOfFrame();

		//デバイスに保存
		var filePath = StaticDataURL.GetDataFolderPath() + tName;
		System.IO.File.WriteAllBytes(filePath, tBytes);
	}

	// Update is called once per frame
	private void Update()
	{
	}

	//シーン遷移
	private IEnumerator SceneJump(SceneID NextId)
	{
		yield return StartCoroutine(m_VoicePartWinManager.CloseWindow());

		m_App.SendMessage("SceneJump", NextId);
	}

	//ADVパートにボイス流し方を設定
	private void SetVoiceScenario()
	{
		m_App.AppUserData.eVoiceStartSelect = AppUserData.eSelect.YES;
	}

	//長押しプレゼントボタン
	public void OnClickPBoxButton()
	{
		StartCoroutine(GetAllReceiver());
	}

	private IEnumerator GetAllReceiver()
	{
		//アイテムを獲得
		List<string> strItem = new List<string>();
		TopGiftGetTogetherReceiver GetTogether = new TopGiftGetTogetherReceiver();
		while (GetTogether.iError != 200)
		{
			yield return StartCoroutine(
				SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(GetTogether));
		}
	
		for (int i = 0; i < GetTogether.InfoList.Length; ++i)
		{
			//获得アイテムリストへ格納
			SingletonMonoBehaviour<Applications>.Instance.AppUserData.iFreeTicketNum +=
				GetTogether.InfoList[i].m_iNum;
			strItem.Add(GetTogether.InfoList[i].m_strInfo);

		}
		m_uiLabelTicketsNum.text = m_App.AppUserData.iTicketNum.ToString();
		StartCoroutine(m_PresentsGetWinMgr.OpenWindow(strItem));

		//長押しの数を確認
		PresentNumReceiver Receiver = new PresentNumReceiver();

		while (Receiver.iError != 200)
		{
			yield return StartCoroutine(
				SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(Receiver));
		}
		m_uiLabelPresentNum.text = "×" + Receiver.iNum.ToString();
		if (Receiver.iNum == 0)
		{
			m_PBoxCollider.enabled = false;
			m_UIButtonPBox.defaultColor = m_UIButtonPBox.disabledColor = Color.grey;
		}

		//New情報を更新
		NewIconReceiver NewReceiver =
			new NewIconReceiver(StaticDataURL.strURL((int)StaticDataURL.eType.TICKET_NEW));
		while (NewReceiver.iError != 200)
		{
			yield return StartCoroutine(
				SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(NewReceiver));
		}
	}

	//「イベントパートへ」ボタン
	public void OnClickStartButton()
	{
		Debug.LogWarning("「イベントパートへ」ボタンを押した");

		//ボイスIDを取得
		var voiceData = TableData.VoiceStartSelectSerifTableDataManager.Instance.GetData(m_iId);

		//無料のボイスかどうか確認
		bool bFree = voiceData.iFree;
		bool bFreeReceiver = true;
		Dictionary<int, TableData.AlbumTitleTableData> tTable = TableData.AlbumTitleTableDataManager.Instance.Data;
		int iId = -1;
		Debug.LogWarning("-----プロローグ値:" + m_App.AppUserData.bPrologueFlag);
		if (m_App.AppUserData.bPrologueFlag)
		{
			Debug.LogWarning("プロローグフラグが立っているよ！！");
		}
		else
		{
			//自キャラボイス情報だけ取得.
			for (int i = 0; i < tTable.Count; i++)
			{
				if (tTable[i].iScenarioId[GetFirstCharaId(voiceData)] == m_iId)
				{
					iId = i;
					break;
				}
			}
		}

		//再生済みのボイスは無料
		for (int i = 0; i < m_ProReceiver.Length; i++)
		{
			if (m_ProReceiver[i].iVoiceId != null &&
			    Array.IndexOf(m_ProReceiver[i].iVoiceId.ToArray(), iId) != -1)
			{
				bFree = true;
				bFreeReceiver = false;
				break;
			}
		}

		if (bFree)
		{
			m_App.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
			StartCoroutine(FreeSceneJump(bFreeReceiver));
		}
		else
		{
			//チケット使用の確認窓を開く
			StartCoroutine(m_UseTicketWinManager.OpenWindow());
		}
	}

	//無料ボイスでの遷移
	private IEnumerator FreeSceneJump(bool bFree)
	{
		if (bFree)
		{
			yield return StartCoroutine(VoiceReceiverFreeCheck(bFree));
		}

		SetVoiceScenario();
		StartCoroutine(SceneJump(SceneID.GAME_TO_ADV));
	}

	//「ワンポイントアドバイス」ボタン
	public void OnClickEventPassButton()
	{
		StartCoroutine(m_EventPassHelpWinManager.OpenWindow());
	}

	//「ボイスパートって何？」ボタン
	public void OnClickVoicePartButton()
	{
		StartCoroutine(m_VoicePartHelpWinManager.OpenWindow());
	}

	//「次回から表示しない」ボタン
	public void OnClickDoNotAskButton()
	{
		m_App.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
		StartCoroutine(DoNotAskReceiver());
	}

	//スクリプト飛ばしのレシーバーを送る
	private IEnumerator DoNotAskReceiver()
	{
		SceneID nextId = SceneID.GAME_TO_ADV;

		//アルバムから来た場合は
		if (m_App.NextSceneId == SceneID.ALBUM)
		{
			nextId = SceneID.ALBUM;
			m_App.NextSceneId = SceneID.VOICE_PART_START_SELECT;
			m_App.AppUserData.iVoiceStartSelectId = -1;
		}
		else
		{
			//演出非表示処理
			//ボイスIDを取得
			var voiceData = TableData.VoiceStartSelectSerifTableDataManager.Instance.GetData(m_iId);

			//無料のボイスかどうか確認
			bool bFree = voiceData.iFree;
			bool bFreeReceiver = true;
			Dictionary<int, TableData.AlbumTitleTableData> tTable = TableData.AlbumTitleTableDataManager.Instance.Data;
			int iId = -1;
			if (!m_App.AppUserData.bPrologueFlag)
			{
				//自キャラボイス情報だけ取得.
				for (int i = 0; i < tTable.Count; ++i)
				{
					if (tTable[i].iScenarioId[GetFirstCharaId(voiceData)] == m_iId)
					{
						iId = i;
						break;
					}
				}
			}

			for (int i = 0; i < m_ProReceiver.Length; i++)
			{
				if (m_ProReceiver[i].iVoiceId != null &&
				              Array.IndexOf(m_ProReceiver[i].iVoiceId.ToArray(), iId) != -1)
				{
					bFree = true;
					bFreeReceiver = false;
					break;
				}
			}

			//イベントを選択してない場合は演出非表示の情報を送る
			if (m_App.AppUserData.iSelectEventId == -1 && bFreeReceiver)
			{
				//プロローグパートかどうか
				if (m_App.AppUserData.bPrologueFlag)
				{
					//演出非表示項目を送る
					for (int i = 0; i < voiceData.iNum; ++i)
					{
						yield return StartCoroutine(
							DoNotAdvVoiTicketReceiver(voiceData.iCharaId[i], bFree));
					}
				}
				else
				{
					//演出非表示項目を送る
					if (voiceData.iCharaId.Length > 1)
					{
						yield return StartCoroutine(
							DoNotAdvVoiTicketReceiver(voiceData.iCharaId, bFree));
					}
					else
					{
						yield return StartCoroutine(
							DoNotAdvVoiTicketReceiver(GetFirstCharaId(voiceData), bFree));
					}

				}
			}

			m_App.AppUserData.eVoiceStartSelect = AppUserData.eSelect.NO;
		}

		StartCoroutine(SceneJump(nextId));
	}

	// The row's first character; a row that names none stands for the player's own, as in Start.
	private int GetFirstCharaId(TableData.VoiceStartSelectSerifTableData voiceData)
	{
		return voiceData.iCharaId.Length > 0 ? voiceData.iCharaId[0] : m_App.AppUserData.iCharId;
	}

	//演出非表示用レシーバー
	private IEnumerator DoNotAdvVoiTicketReceiver(int iCharaId, bool isFree)
	{
		yield return StartCoroutine(DoNotAdvVoiTicketReceiver(new[] { iCharaId }, isFree));
	}

	//↑の配列に対応したオーバーロード
	private IEnumerator DoNotAdvVoiTicketReceiver(int[] iCharaId, bool isFree)
	{
		var data = TableData.AlbumTitleTableDataManager.Instance.Data;
		var iId = Enumerable.Repeat(-1, iCharaId.Length).ToArray();

		//開放判定
		for (int i = 0; i < data.Count; ++i)
		{
			for (int j = 0; j < iCharaId.Length; j++)
			{
				if (data[i].iScenarioId[
					    iCharaId[j]
				    ] == m_iId)
				{
					iId[j] = i;
				}
			}
		}

		//プロローグ以外ならば
		if (iId.All(x => x != -1))
		{
			//演出非表示項目を送る
			AdvVoiceTicketCheckReceiver Receiver =
				new AdvVoiceTicketCheckReceiver(
					iCharaId, iId,
					isFree ? 1 : 0, 0);

			while (Receiver.iError != 200)
			{
				yield return StartCoroutine(
					SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(Receiver));
			}
		}
	}

	//「チケットを使う時に出る確認窓を「はい」にした時に実行する関数.
	private void UseTicketWinYesClick()
	{
		StartCoroutine(m_UseTicketWinManager.CloseWindow());

		//ボイスチケットを持っている場合
		if (SingletonMonoBehaviour<Applications>.Instance.AppUserData.iTicketNum > 0)
		{
			//チケット使用・ボイス送りのレシーバーを送信する.
			StartCoroutine(TickettUse());
		}
		else
		{
			//ダイアログ表示
			TableData.DialogTableData DialogData = TableData.DialogTableDataManager.Instance.GetData("VoicePartStartSelectTicketBuy");
			if (m_App.DialogMgr.LoadDialogWindow(DialogData.strDialogFileName) == true)
			{
				//プロパティの設定する為に処理
				m_YesNoDialog = (YesNoDialogSetWindow)m_App.DialogMgr.m_BaseDialogWindow;

				//データ渡し
				m_YesNoDialog.SetInfo(DialogData, this.gameObject, "DialogYesNoClick", string.Empty);

				//起動
				m_YesNoDialog.enabled = true;
				StartCoroutine(m_YesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f));
			}
		}
	}

	//ボイスチケットの使用.
	private IEnumerator TickettUse()
	{
		//ボイスサーバー側にメッセージを送り、シナリオを流す送り方を設定する...という命令を行えばOK.
		//ボイスIDを取得
		var voiceData = TableData.VoiceStartSelectSerifTableDataManager.Instance.GetData(m_iId);

		Debug.Log("LogEvent:ボイスシナリオ チケット使用 " + voiceData.strTitle + " " + 0);
		string tGA_Category = "チケット";
		string tGA_Action = "使用";
		string tGA_Label = voiceData.strTitle;
		SingletonMonoBehaviour<Applications>.Instance.GA_LogEvent (tGA_Category, tGA_Action, tGA_Label /* Action Value */, 1 /* Value */);

		int iNormalNum = TableData.AlbumTitleTableDataManager.Instance.NormalDic.Count;
		//最後のボイスかどうか確認
		if (m_Receiver != null && m_Receiver.iVoiceId.Count == iNormalNum)
		{
			NewIconReceiver NewReceiver =
				new NewIconReceiver(StaticDataURL.strURL((int)StaticDataURL.eType.SAVE_NEW));
			while (NewReceiver.iError != 200)
			{
				yield return StartCoroutine(
					SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(NewReceiver));
			}
		}

		yield return StartCoroutine(VoiceReceiverFreeCheck(false));
		SetVoiceScenario();
		StartCoroutine(SceneJump(SceneID.GAME_TO_ADV));
	}

	//ボイス送りの「はい」「いいえ」を判定
	private IEnumerator DialogYesNoClick(BaseDialogWindow.SelectType type)
	{
		yield return StartCoroutine(m_YesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.OUT, 0.2f));
		m_YesNoDialog.SetActive(false);

		//はい
		if (type == BaseDialogWindow.SelectType.YES)
		{
			//「チケット購入」窓を開く。
			StartCoroutine(m_TicketBuyWinManager.OpenWindow());
		}
	}

	//共通の開放確認方 iItemId = 0 = current,1 = free,2 = buy
	private IEnumerator VoiceReceiverFreeCheck(bool bFree)
	{
		//ボイスIDを取得
		var voiceData = TableData.VoiceStartSelectSerifTableDataManager.Instance.GetData(m_iId);

		if (bFree)
		{
			//無料チケットを使用しているかプロローグパートかどうか
			if (m_App.AppUserData.bPrologueFlag)
			{
				for (int i = 0; i < voiceData.iNum; ++i)
				{
					yield return StartCoroutine(VoiceReceiver(voiceData.iCharaId[i], 0));
				}
			}
			else
			{
				//キャラに対応したボイスが再生されている可能性があるためボイスの対応キャラを送る
				if (voiceData.iCharaId.Length > 1)
				{
					yield return StartCoroutine(VoiceReceiver(voiceData.iCharaId, 0));
				}
				else
				{
					yield return StartCoroutine(VoiceReceiver(GetFirstCharaId(voiceData), 0));
				}
			}
		}
		else
		{
			//無料チケットを使用しているかどうか
			var iItemId = m_App.AppUserData.iFreeTicketNum > 0 ? 1 : 2;

			//キャラに対応したボイスが再生されている可能性があるためボイスの対応キャラを送る
			if (voiceData.iCharaId.Length > 1)
			{
				yield return StartCoroutine(VoiceReceiver(voiceData.iCharaId, iItemId));
			}
			else
			{
				yield return StartCoroutine(VoiceReceiver(GetFirstCharaId(voiceData), iItemId));
			}
		}
	}

	private IEnumerator VoiceReceiver(int iCharaId, int iItemId)
	{
		yield return StartCoroutine(VoiceReceiver(new [] { iCharaId }, iItemId));
	}

	private IEnumerator VoiceReceiver(int[] iCharaId, int iItemId)
	{
		var data = TableData.AlbumTitleTableDataManager.Instance.Data;
		var iId = Enumerable.Repeat(-1, iCharaId.Length).ToArray();

		//開放判定
		for (int i = 0; i < data.Count; ++i)
		{
			for (int j = 0; j < iCharaId.Length; j++)
			{
				if (data[i].iScenarioId[
					iCharaId[j]
					] == m_iId)
				{
					iId[j] = i;
				}
			}
		}

		//プロローグ以外ならば
		if (iId.All(x => x != -1))
		{
			//指定されたボイスを再生済みにする
			AdvVoiceTicketCheckReceiver Receiver =
				new AdvVoiceTicketCheckReceiver(
					iCharaId, iId, 1, iItemId);

			while (Receiver.iError != 200)
			{
				yield return StartCoroutine(
					SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(Receiver));
			}
		}

		// 課金したことがあるかを保存します
		PurchaseOverChecker.PurchasedDrama();
	}
}

internal static class StaticDataInfo
{
	/// <summary>キャラの数</summary>
	public static int	CHARA_MAX_NUM	= 6;
	/// <summary>スクリーンの横サイズ</summary>
	public static int	SCREEN_W		= 750;
	/// <summary>スクリーンの縦サイズ</summary>
	public static int	SCREEN_H		= 1334;
	/// <summary>ハーレムの数</summary>
	public static int	HAREM_MAX_NUM	= 5;
	/// <summary>エンディングの数</summary>
	public static int	ENDING_NUM		= 3;
	/// <summary>エンディングの数</summary>
	public static int	ENDING_MAX_NUM	= CHARA_MAX_NUM * ENDING_NUM;
	/// <summary>キャラのIDがReceiverと同期するためのオフセット値</summary>
	public static int	CHARA_OFFSET_RECEIVER = 1;	//プロローグ未サポートのキャラ分
	/// <summary>不要なプレゼントバナーURL</summary>
	public static string	STR_BANNER_NONE	= "tbanner000";
	/// <summary>オートセーブの間隔</summary>
	public static float	AUTO_SAVE_WAIT_TIME = 2.0f;
	/// <summary>ログの記録数</summary>
	public static int	MESSAGE_LOG_MAX_NUM = 50;
	/// <summary>ハーレムの保持数</summary>
	public static int	HARLEM_NUM_MAX = 15;
	/// <summary>SDの保持数</summary>
	public static int	SD_NUM_MAX = 2;
	/// <summary>ローディング画像表示時間（短縮）</summary>
	public static float LOADING_ANIMATION_WAIT_FAST = 1.0f;
	/// <summary>ローディング画像表示時間</summary>
	public static float LOADING_ANIMATION_WAIT = 3.0f;

	//列挙型

	// テキスト表示速度
	public enum eTextSpeed
	{
		SLOW,
		NORMAL,
		HIGH,
		ALL,
		MAX
	};

	public enum eClearState
	{
		NONE,
		SWEET,
		HAPPY,
		NORMAL,
		HARLEM
	};

	// Codes set when a request fails to send (the values ServerManager and the callers' loops expect)
	public enum ERROR
	{
		ANY					= BaseReceiver.eErrorType.SEND_NONE_ERROR,	// -1
		AS_STILL			= BaseReceiver.eErrorType.STILL_ERROR,		// 3008
		SS_COMMUNICATION	= BaseReceiver.eErrorType.SEND_START_ERROR,	// -2
	};
}
internal static class StaticDataURL
{
	//API用のURL
	public static string apiUrl = string.Empty;
	private static string[] m_strURL = new[] {
		//ユーザー初期化
		"user/create/",							//(0)
		
		//長押しプレゼント
		"present/get/",							//(1)
		"present/accept/",						//(2)
		

		//セーブロード、割増チケット
		"save/get/",							//(3)
		"save/set/",							//(4)
		"save/set_auto/",						//(5)
		
		//アルバム、ギャラリー
		"album/get_intimate/",					//(6)
		"album/get/",							//(7)
		
		//トップ
		"top/get/",							//(8)
		"user/get_save_data/",					//(9)

		//タイトル情報
		"user/get_info/",						//(10)

		//データ引越し
		"transfer/create/",						//(11)
		"transfer/auth/",						//(12)

		//シリアルコード
		"scerial/auth/",							//(13)
		"scerial/get/",							//(14)

		//おしらせ
		"information/get/",						//(15)
		
		//予約受付対応
		"save/get_voice_part/",					//(16)
		"save/set_voice_part/",					//(17)

		//イベントセーブデータ対応
		"event/get_save/",						//(18)
		"event/set_save/",						//(19)

		//RMT対応
		"payment/set_purchase_notice/",			//(20)
		"payment/set_purchase_exec/",			//(21)

		//New対応
		"top/set_new_icon_album/",				//(22)
		"top/set_new_icon_present/",			//(23)
		"top/set_new_icon_information/",		//(24)

		//長押しプレゼント個数
		"top/set_new_icon_present/",    		//(25)

		//公式へ
		"outlink/get/",                    		//(26)
		
		//Assetbundle用の参照URL受信
		"assetbundle/get_version/",				//(27)

		//プレゼント窓の個数受信
		"payment/get_item_num/",        		//(28)

		//インフォメーション取得処理
		"help/get/",							//(29)

		//ギャラリー・静止画保存
		"save/set_still/",						//(30),

		//ギャラリー・動画保存
		"save/set_movie/",						//(31),

		//シリアルコード対応報酬獲得
		"scerial/get_clear_reword/",			//(32),

		//イベントクリア報酬
		"event/get_clear_reword/",				//(33),

		//名前変更
		"user/update_name/",                    //(34),

		"initial/get/",                         //(35),

		"initial/purchase_get"					//(36)
	};

	private static DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);
	//
	//列挙型
	//
	//データのタイプ指定
	public enum eType
	{
		START_UP,					//(0)
		TOP_P_BOX,					//(1)
		TOP_GIFT_GET,				//(2)
		START_SAVE_SELECT,			//(3)
		ADV_SAVE_CHECK,				//(4)
		ADV_AUTO_SAVE,				//(5)
		ADV_CLOSENESS,				//(6)
		ALBUM,						//(7)
		TOP,						//(8)
		START_SELECT,				//(9)
		USER_INFO,					//(10)
		DATA_TAKEOVER_CODE_CHECK,	//(11)
		DATA_TAKEOVER_INPUT_CHECK,  //(12)
		SERIAL_CODE_SENDING,		//(13)
		SERIAL_CODE,				//(14)
		NOTICE,						//(15)
		VOICE_PART_TICKET_GET,		//(16) VoicePartTicketGet
		VOICE_PART_TICKET_USE,		//(17) VoicePartTicketUse
		EVENT_SAVE_DATA_GET,		//(18) EventSaveDataGet
		EVENT_SAVE_DATA_SAVE,		//(19) EventSaveDataSave
		BUY_SELECT,					//(20) BuySelect
		BUY_SELECT_AFTER,			//(21) BuySelectAfter
		ALBUM_NEW,					//(22) AlbumNew
		TICKET_NEW,					//(23) TicketNew
		NOTICE_NEW,					//(24) NoticeNew
		SAVE_NEW,					//(25) SaveNew
		LINK_URL,					//(26) リンクURL
		ASSETBUNDLE_URL,			//(27) Assetbundle用の参照URL受信
		PRESENT_NUM,				//(28) 長押しプレゼント個数取得
		HELP,						//(29)　インフォメーション取得
		STILL,						//(30) 静止画保存
		MOVIE,						//(31) 動画保存
		SERIAL_CLEAR,				//(32) シリアルコード対応
		EVENT_CLEAR,				//(33) イベントクリア報酬
		UPDATE_NAME,				//(34) プレイヤー名の変更
		ACCESS_URL,					//(35) アクセスURL
		PURCHASE_GET,				//(36) 初回課金チェック
	};

	// Other names the callers give the slots of eType (each member has its slot's value)
	public enum URL
	{
		GAME_START_UP			= eType.START_UP,
		TOP_PBOX				= eType.TOP_P_BOX,
		TOP_GIFT_GET			= eType.TOP_GIFT_GET,
		OPENING_SELECT_LOAD		= eType.START_SAVE_SELECT,
		TOP						= eType.TOP,
		OPENING_START_SELECT2	= eType.START_SELECT,
		SERIAL_CODE_SENDING		= eType.SERIAL_CODE_SENDING,
		SERIAL_CODE				= eType.SERIAL_CODE,
		STORY_SELECT_READ		= eType.STILL,
		SERIAL_CLEAR_INFO		= eType.SERIAL_CLEAR,
		PURCHASEGET_INFO		= eType.PURCHASE_GET,
	};

	public enum URL_TYPE
	{
		DATA_SAVE				= eType.ADV_SAVE_CHECK,
		DATA_AUTOSAVE			= eType.ADV_AUTO_SAVE,
		DATA_INTIMACY_OPEN		= eType.ADV_CLOSENESS,
		DATA_ALBUM				= eType.ALBUM,
		DRAW_START				= eType.VOICE_PART_TICKET_GET,
		VOICE_CHECK				= eType.VOICE_PART_TICKET_USE,
		BUY_SELECT				= eType.BUY_SELECT,
		BUY_TO_SELECT			= eType.BUY_SELECT_AFTER,
		ASSETBUNDLE_VERSION		= eType.ASSETBUNDLE_URL,
		ACCESS_INFO				= eType.ACCESS_URL,
	};

	public enum emURL
	{
		EM_DATA_TAKEOVER_CODE_CHECK		= eType.DATA_TAKEOVER_CODE_CHECK,
		EM_DATA_TAKEOVER_INPUT_CHECK	= eType.DATA_TAKEOVER_INPUT_CHECK,
		EM_INFORMATION_NOTICE			= eType.NOTICE,
		EM_EVENT_LOAD_DATA				= eType.EVENT_SAVE_DATA_GET,
		EM_EVENT_SAVE_DATA_SET			= eType.EVENT_SAVE_DATA_SAVE,
		EM_USER_MENU_LINK_DATA			= eType.LINK_URL,
		EM_PRESENTS_COUNT				= eType.PRESENT_NUM,
		EM_HELP_NOTICE_DATA				= eType.HELP,
		EM_MOVIE_DATA					= eType.MOVIE,
		EM_EVENT_CLEAR_INFO				= eType.EVENT_CLEAR,
		EM_USER_UPDATE_NAME				= eType.UPDATE_NAME,
	};

	public enum eURL
	{
		USER_INFO_GET			= eType.USER_INFO,
		ICON_ALBUM				= eType.ALBUM_NEW,
		ICON_TICKET				= eType.TICKET_NEW,
	};

	//送信先URLの取得
	public static string strURL(int tIndex)
	{
		string url = "http://api-default.example/";

		//API用のリストが読み込まれていない場合は独自の物を使用する。
		if (string.IsNullOrEmpty(apiUrl))
		{
			//各サーバー毎に変更
			if (Applications.Instance.apiServer == Applications.API_SERVER.DEVELOPMENT)
			{
				url = "http://api-dev.example/";
			}
			else if (Applications.Instance.apiServer == Applications.API_SERVER.QUASATIA)
			{
				url = "http://api-local.example/";
			}
			else if (Applications.Instance.apiServer == Applications.API_SERVER.STAGING)
			{
				url = "http://api-staging.example/";
			}
			else if (Applications.Instance.apiServer == Applications.API_SERVER.PRODUCTION)
			{
				url = "https://api.example/";
			}
			else if (Applications.Instance.apiServer == Applications.API_SERVER.PUBLICITY)
			{
				url = "http://api-publicity.example/";
			}
		}
		else
		{
			url = apiUrl;
		}

		return url + m_strURL[tIndex];
	}
	// The same, selected by one of the other names of the slots
	public static string strURL(URL tType) { return strURL((int)tType); }
	public static string strURL(URL_TYPE tType) { return strURL((int)tType); }
	public static string strURL(emURL tType) { return strURL((int)tType); }
	public static string strURL(eURL tType) { return strURL((int)tType); }
		
	//フォルダの取得・管理
	public static string GetDataFolderPath()
	{
		//端末による違いを管理する必要あり。
		string strPath = string.Empty;

		//IOS
#if UNITY_IOS
		strPath = Application.persistentDataPath;
#endif
		//Android
#if UNITY_ANDROID
		strPath = Application.persistentDataPath;
#endif

		return strPath + "/";;
	}

	public static string dataFolderPath
	{
		get
		{
			return GetDataFolderPath();
		}
	}

	/**
	 * <summary>サーバー時間に合わせたクライアント時間を取得する.</summary>
	 */
	public static int GetClientTime()
	{
		var utc = DateTime.UtcNow;
		utc = utc.ToUniversalTime();

		return (int)(utc - UNIX_EPOCH).TotalSeconds;
	}

	/**
	 * <summary>プラットフォームの名称を決定する</summary>
	 */
	public static string GetPlatformName()
	{
		var str = "Unknown";
#if UNITY_IOS
		str = "ios";
#endif
#if UNITY_ANDROID
		str = "android";
#endif
		return str;
	}
}
