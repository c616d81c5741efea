/*
 * Name registration screen. Start waits for the table data, then polls the server for top data
 * until it gets status 200 and uses the result to set the footer's new-icons. It fills the inputs
 * from saved user data, routes the footer and scenario-window callbacks to SceneCallback, and
 * fades the title and entry window in. The Decision button opens a confirmation window only when
 * all three inputs are filled. Yes saves the names locally, sends them to the server and jumps to
 * ADV; No returns to input. m_eState records whether the confirmation window is open, so exits
 * also fade it out.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// タイトルシーン 名前登録画面
/// </summary>
public class EntryNameScene : BaseScene
{

	[SerializeField] private PopupPosAnimation m_TitleInOut;			//タイトルフォントのフェードイン・アウト
	[SerializeField] private PopupAlphaAnimation m_EntryNameWinInOut;	//名前登録画面のフェードイン・アウト
	[SerializeField] private PopupAlphaAnimation m_CheckNameWinInOut;	//登録名前確認画面のフェードイン・アウト

	[SerializeField] private UILabel m_uiLabelName;			//名名前確認用
	[SerializeField] private UILabel m_uiLabelSurName;		//姓名前確認用
	[SerializeField] private UILabel m_uiLabelPetName;		//呼び方名前確認用
	[SerializeField] private UIInput m_uiInputName;			//名名前入力用
	[SerializeField] private UIInput m_uiInputSurName;		//姓名前入力用
	[SerializeField] private UIInput m_uiInputPetName;		//呼び方名前入力用
	[SerializeField] private UILabel m_uiLabelBgTitle;		//バナーに表示する姓名前

	[SerializeField] private FooterButtons m_FooterButtons;	//フッターボタン専用クラス

	[SerializeField] private SerialCodeScenarioWinManager m_ScenarioWinManager;	//シナリオウィンドウ表示管理専用クラス

	//ステート管理用
	private enum eState
	{
		NAME_INPUT,		//名前入力中
		NAME_CHECK,		//名前確認中
	}
	private eState	m_eState;

	//フェードパラメーター用
	private enum eInOut
	{
		IN, OUT,
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	private IEnumerator Start()
	{
		StartOn();

		//テーブルデータの読込が終わるまでウェイトさせる
		while (!((TableData.TebleManager)TableData.TebleManager.Instance).bLoading)
		{
			yield return null;
		}

		//バナー用データ受信
		TopReceiver tTopReceiver = new TopReceiver();
		// There is no retry limit, so a server that never answers 200 keeps the scene waiting
		// here.
		while (tTopReceiver.iError != 200)
		{
			yield return StartCoroutine(((ServerManager)ServerManager.Instance).SendAndReceive(tTopReceiver));
		}
		m_FooterButtons.SetShowNewIcon(FooterButtons.eButtonType.ALBUM, tTopReceiver.bAlbum);
		m_FooterButtons.SetShowNewIcon(FooterButtons.eButtonType.TICKET, tTopReceiver.bPresent);
		m_FooterButtons.SetShowNewIcon(FooterButtons.eButtonType.MENU, tTopReceiver.bInfo);

		m_eState = eState.NAME_INPUT;
		SetLabelDeflut();
		// The footer buttons and the scenario window share SceneCallback, so any transition they
		// start fades this screen out first.
		m_FooterButtons.Callback = new FooterButtons.SceneCallback(SceneCallback);
		m_ScenarioWinManager.Callback = new SerialCodeScenarioWinManager.SceneCallback(SceneCallback);

		yield return StartCoroutine(WindowInOut(eInOut.IN));

		while (!m_TitleInOut.IsEnd)
		{
			yield return null;
		}
		while (!m_EntryNameWinInOut.IsEnd)
		{
			yield return null;
		}

		StartOff();

		//フッターを有効化
		m_App.FooterFlag = true;
	}

	/// <summary>
	/// 毎描画
	/// </summary>
	void Update()
	{
	}

	//前回保存してあった名前をセットする
	//保存していないならnoname
	private void SetLabelDeflut()
	{
		NameChange();
	}

	//フェードイン・アウト処理(ボタン消して表示切換え)
	private IEnumerator WindowInOut(eInOut inout)
	{
		//タイトルフォントをフェードイン・アウトさせる
		StartCoroutine(m_TitleInOut.FadeStart((PopupPosAnimation.FadeInOut)inout, 0));
		//名前登録画面をフェードイン・アウトさせる
		StartCoroutine(m_EntryNameWinInOut.FadeStart((PopupAlphaAnimation.FadeInOut)inout, 0));
		//終了するまで待つ
		while (!m_TitleInOut.IsEnd)
		{
			yield return null;
		}
		while (!m_EntryNameWinInOut.IsEnd)
		{
			yield return null;
		}
	}

	//フェードイン・アウト処理
	private IEnumerator CheckWindowInOut(eInOut inout)
	{
		//名前確認画面をフェードイン・アウトさせる
		yield return StartCoroutine(m_CheckNameWinInOut.FadeStart((PopupAlphaAnimation.FadeInOut)inout, 0));
	}

	//シーンの遷移先を決める
	private IEnumerator SceneJump(SceneID NextId)
	{
		//フェードイン・アウト処理(ボタンだけ消して表示切換え)
		if (NextId == SceneID.TOP_TO_HOME)
		{
			//名前の確認が使用されていない場合
			yield return StartCoroutine(WindowInOut(eInOut.OUT));
		}
		//名前の確認が使用されている場合
		else
		{
			//名前の確認以外はすべてフェードイン・アウト
			yield return StartCoroutine(WindowInOut(eInOut.OUT));
			//名前の確認ウィンドウをフェードイン・アウト
			yield return StartCoroutine(CheckWindowInOut(eInOut.OUT));
		}
		//シーンを飛ばす
		m_App.SendMessage("SceneJump", NextId);
	}

	//名前を変える
	private void NameChange()
	{
		m_uiInputName.value = m_App.AppUserData.strFirstName;
		m_uiInputSurName.value = m_App.AppUserData.strSurName;
		m_uiInputPetName.value = m_App.AppUserData.strPetName;

		TableData.SystemMsgTableDataManager bannerData = TableData.SystemMsgTableDataManager.Instance;
		string str = bannerData.GetData("entry_name_none").strMsg;
		// The banner shows surname followed by first name with no separator only once the
		// FirstNameEntry key exists in PlayerPrefs. For example, surname "A" and first name "B"
		// give "AB". Otherwise it shows the entry_name_none system message.
		if (PlayerPrefs.HasKey("FirstNameEntry"))
		{
			str = m_App.AppUserData.strSurName + m_App.AppUserData.strFirstName;
		}
		m_uiLabelBgTitle.text = str;
	}

	//------ボタンの制御 ------//

	//決定ボタンが押された時
	public void OnClickDecisionButton()
	{
		//姓名前、名名前、呼び方名前のどれかが空なら反応しない
		if ((!string.IsNullOrEmpty(m_uiInputName.value)) && (!string.IsNullOrEmpty(m_uiInputSurName.value))
			&& (!string.IsNullOrEmpty(m_uiInputPetName.value)))
		{
			//確認画面に入る
			m_eState = eState.NAME_CHECK;
			//確認画面の文字列を変更する
			m_uiLabelName.text = m_uiInputName.value;
			m_uiLabelSurName.text = m_uiInputSurName.value;
			m_uiLabelPetName.text = m_uiInputPetName.value;
			//確認画面に遷移
			StartCoroutine(CheckWindowInOut(eInOut.IN));
		}
	}

	//もどるボタンが押された時
	public void OnClickBackButton()
	{
		//タイトルシーンに飛ばす
		StartCoroutine(SceneJump(SceneID.TOP_TO_HOME));
	}

	//はいボタンが押された時(確認画面)
	public void OnClickYesButton()
	{
		SingletonMonoBehaviour<Applications>.Instance.ADVStartInit();

		//名前を保存しておく
		m_App.AppUserData.strFirstName = m_uiInputName.value;
		m_App.AppUserData.strSurName = m_uiInputSurName.value;
		m_App.AppUserData.strPetName = m_uiInputPetName.value;
		m_App.AppUserData.bNameFlag = true;
		m_App.SavePlayerNameData();

		//プロローグに入ったフラグをtrueにしておく
		m_App.AppUserData.bPrologueFlag = true;
		// The names are saved locally before sending, so they stay saved even while the server
		// request keeps failing.
		StartCoroutine(SendName());
	}
	private IEnumerator SendName()
	{
		NameUpdateReceiver tReceiver = new NameUpdateReceiver(SingletonMonoBehaviour<Applications>.Instance.AppUserData.strSurName, SingletonMonoBehaviour<Applications>.Instance.AppUserData.strFirstName, SingletonMonoBehaviour<Applications>.Instance.AppUserData.strPetName);
		// The loading indicator is shown around each attempt, and the loop retries until the
		// status is 200 before jumping to ADV.
		while (tReceiver.iError != 200)
		{
			SingletonMonoBehaviour<Applications>.Instance.ShowHideLoading(true, 0.0f);
			yield return StartCoroutine(((ServerManager)ServerManager.Instance).SendAndReceive(tReceiver));
			SingletonMonoBehaviour<Applications>.Instance.ShowHideLoading(false, 0.0f);
		}
		// ADVシーンに遷移する
		yield return StartCoroutine(SceneJump(SceneID.GAME_TO_ADV));
	}

	//いいえボタンが押された時(確認画面)
	public void OnClickNoButton()
	{
		//戻す画面に戻る
		m_eState = eState.NAME_INPUT;
		// Only the confirmation window is faded out; the input fields keep the values the user
		// typed.
		StartCoroutine(CheckWindowInOut(eInOut.OUT));
	}

	//シーン遷移コールバック関数
	public IEnumerator SceneCallback( SceneID eType )
	{
		// For CHARA_INTRODUCTION the footer slide-out is started without waiting, so it runs
		// alongside the window fades and is only awaited at the end.
		if (eType == SceneID.CHARA_INTRODUCTION)
		{
			StartCoroutine(m_FooterButtons.ButtonInOut(PopupPosAnimation.FadeInOut.OUT));
		}
		yield return StartCoroutine(WindowInOut(eInOut.OUT));
		if (m_eState == eState.NAME_CHECK)
		{
			yield return StartCoroutine(CheckWindowInOut(eInOut.OUT));
		}
		if (eType == SceneID.CHARA_INTRODUCTION)
		{
			while (!m_FooterButtons.InOutEnd())
			{
				yield return null;
			}
		}
	}
}
