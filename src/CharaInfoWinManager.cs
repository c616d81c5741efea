/*
 * Character profile window. OpenWindow fills the labels and sprites from the character table row
 * and fades in the character, plus the info panel when the type is ALL. Start preloads every
 * character's sample voices into a SoundManager cache whose limit is raised first, and EndQuit
 * clears those voices and restores the default limit. Voice buttons play the selected character's
 * sample by button index, logging an analytics event and masking input for one second.
 */
using UnityEngine;
using System.Collections;

public class CharaInfoWinManager : MonoBehaviour
{
	private bool m_bOpen;	//全て表示の有無
	/// <summary>
	/// True only after an ALL open finishes its info fade, and false again after an ALL close.
	/// </summary>
	public bool bOpen { get { return m_bOpen; } }

	public enum eType{
		CHARA,      //キャラ表示だけ
		ALL,    //全て表示
	}

// Unity側アクセス用変数
	//表示部分
	[SerializeField]
	private PopupAlphaAnimation m_CharaInOut;	//キャラ表示用
	[SerializeField]
	private PopupAlphaAnimation m_InfoInOut;	//キャラ情報表示用

	//キャラ画像部分
	[SerializeField]
	private UISprite m_uiSpriteChara;	//キャラ画像
	[SerializeField]
	private UISprite m_uiSpriteFace;	//キャラアップ画像
	[SerializeField]
	private UISprite m_uiSpritePhrase;	//キャラキャッチフレーズ
	[SerializeField]
	private UISprite m_uiSpriteBg;    //背景画像

	//キャラ情報部分
	[SerializeField]
	private UILabel m_uiLabelInfo;	//キャラ詳細
	[SerializeField]
	private UILabel m_uiLabelName;	//キャラ名
	[SerializeField]
	private UILabel m_uiLabelNameRuby;//キャラ名(ルビ)
	[SerializeField]
	private UILabel m_uiLabelCvName;	//CVE者名
	[SerializeField]
	private UILabel m_uiLabelBirthday;//誕生日
	[SerializeField]
	private UILabel m_uiLabelStature;//身長
	[SerializeField]
	private ButtonActionColl[] m_voiceButton; //ボイスボタン

	IEnumerator Start ()
	{
		for(int i = 0; i < m_voiceButton.Length; i ++)
		{
			// Each voice button sends its index, which also selects the entry in strSampleVoice.
			m_voiceButton[i].Set("OnClickVoiceButton",i, ButtonActionColl.eArgumentType.INT, this.gameObject, null);
		}
		SingletonMonoBehaviour<SoundManager>.Instance.voiceCacheMax = StaticDataInfo.CHARA_MAX_NUM * 6;
		// Loads run one after another for every character and button index. Each strSampleVoice
		// list therefore needs at least as many entries as there are voice buttons.
		for (int i = 0; i < StaticDataInfo.CHARA_MAX_NUM; ++i)
		{
			for(int j = 0; j < m_voiceButton.Length; j ++)
			{
				string strFileName = TableData.CharaInfoTableDataManager.Instance.GetData(i).strSampleVoice[j];
				// Drops the "voice/" folder prefix for loading; PlayVoice gets the same name.
				strFileName = strFileName.Replace("voice/", string.Empty);
				yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadVoice(strFileName));
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	//基本的なデストロイで取れないのでこっちで
	private bool m_Quit;
	/// <summary>
	/// Skipped after OnApplicationQuit has already cleaned up, so the cleanup runs once.
	/// </summary>
	private void OnDestroy(){
		if(!m_Quit){
			EndQuit ();
		}
	}

	private void OnApplicationQuit(){
		m_Quit = true;
		EndQuit ();
	}

	//アプリ終了、画面遷移時に呼ぶ
	private void EndQuit(){
		SingletonMonoBehaviour<SoundManager>.Instance.ClearAllVoice();
		Resources.UnloadUnusedAssets ();
		SingletonMonoBehaviour<SoundManager>.Instance.SetVoiceCacheMaxDefault();
	}

	//キャラ画像の変更
	private void CharaSpriteChange(int iNum)
	{
		TableData.CharaInfoTableData data = TableData.CharaInfoTableDataManager.Instance.GetData(iNum);
		m_uiSpriteChara.spriteName = data.strCharaInfoWinCharaFileName;
		m_uiSpriteBg.spriteName = data.strCharaInfoWinCharaBgFileName;
		m_uiSpriteFace.spriteName = data.strCharaInfoWinFaceUpFileName;
		m_uiSpritePhrase.spriteName = data.strCharaInfoWinCatchphraseFileName;
	}

	//キャラデータの変更
	private void CharaInfoChange(int iNum)
	{
		TableData.CharaInfoTableData data = TableData.CharaInfoTableDataManager.Instance.GetData(iNum);

		m_uiLabelInfo.text	 = data.strCharaInfo;
		m_uiLabelName.text	 = data.strCharaName;
		m_uiLabelNameRuby.text = data.strCharaNameRuby;
		m_uiLabelCvName.text	 = data.strCvName;
		m_uiLabelBirthday.text = data.strBirthday;
		m_uiLabelStature.text = data.strStature;
	}

	public IEnumerator OpenWindow(int iNum, CharaInfoWinManager.eType type)
	{
		// Remembered so that voice clicks play and log the character currently shown.
		m_iCharaSelectNum = iNum;
		CharaInfoChange (iNum);
		CharaSpriteChange (iNum);

		//キャラ表示
		StartCoroutine (m_CharaInOut.FadeStart (PopupAlphaAnimation.FadeInOut.IN));

		//情報表示
		if(type == eType.ALL)
		{
			yield return StartCoroutine (m_InfoInOut.FadeStart (PopupAlphaAnimation.FadeInOut.IN));
			m_bOpen = true;
		}

		while (!m_CharaInOut.IsEnd) yield return null;
	}

	public IEnumerator CloseWindow(CharaInfoWinManager.eType type)
	{
		StartCoroutine (m_CharaInOut.FadeStart (PopupAlphaAnimation.FadeInOut.OUT));
		if(type == eType.ALL)
		{
			yield return StartCoroutine (m_InfoInOut.FadeStart (PopupAlphaAnimation.FadeInOut.OUT));
			// A CHARA-only close leaves m_bOpen as it was.
			m_bOpen = false;
		}
		while (!m_CharaInOut.IsEnd) yield return null;
	}

	private int m_iCharaSelectNum;
	//ボイスボタンクリック
	public void OnClickVoiceButton(object obj)
	{
		int iNum = (int)obj;
		StartCoroutine (ClickVoiceWait(iNum));
	}

	private IEnumerator ClickVoiceWait(int iNum)
	{
		SingletonMonoBehaviour<Applications>.Instance.ButtonEventChange.SetCameraEventMask (ButtonEventChange.eOnOff.OFF);

		if(SingletonMonoBehaviour<SoundManager>.Instance.IsPlayVoice())
		{
			SingletonMonoBehaviour<SoundManager>.Instance.StopVoice(0.0f);
		}

		//ＧＡ解析用
		string tGA_Category = "キャラ紹介";
		string tGA_Action = "サンプルボイス";
		// The button index is shown 1-based, so button 0 is logged as "name:1".
		string tGA_Label = TableData.CharaInfoTableDataManager.Instance.GetData(m_iCharaSelectNum).strCharaName + ":" + (1 + iNum);
		SingletonMonoBehaviour<Applications>.Instance.GA_LogEvent(tGA_Category, tGA_Action, tGA_Label);

		TableData.CharaInfoTableData data = TableData.CharaInfoTableDataManager.Instance.GetData(m_iCharaSelectNum);
		// The "voice/" prefix is removed the same way as in Start, so the name matches the
		// preloaded cache entry.
		SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice(data.strSampleVoice[iNum].Replace("voice/", string.Empty));
		// Input stays masked for one second after playback starts before taps are accepted again.
		yield return new WaitForSeconds(1f);
		SingletonMonoBehaviour<Applications>.Instance.ButtonEventChange.SetCameraEventMask (ButtonEventChange.eOnOff.ON);
	}
}
