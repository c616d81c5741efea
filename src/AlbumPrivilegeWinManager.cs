/*
 * Shows one character's privilege panel in the album and plays that character's cast comment
 * voice. Start preloads the comment voice of every character through SoundManager.
 * ChangeSelectChara fills the sprites, labels and balloon for a chosen index and decides whether
 * the comment can be tapped. OnClickCommentButton then plays the voice for the index stored in
 * m_iCharaId. OpenWindow and CloseWindow wrap the base class animations, and the close path stops
 * any playing voice. Loaded voices are cleared and unused assets unloaded once, either on destroy
 * or on application quit.
 */
using System.Collections;
using UnityEngine;

public class AlbumPrivilegeWinManager : AlbumBaseWindow
{
	/////////////////////////
	// define 
	//--------------------------
	// SerializeField
	//--------------------------
	[SerializeField]private BoxCollider	m_CommentBoxCollider	;
	[SerializeField]private UISprite	m_uiSpriteSdChara		;
	[SerializeField]private UILabel 	m_uiLabelInfo			;
	[SerializeField]private UILabel		m_uiLabelName			;
	[SerializeField]private UISprite	m_uiSpritePlay			;
	[SerializeField]private UILabel[]	m_uiLabelBalloon		;
	[SerializeField]private UIButton	m_PlayButton			;
	//--------------------------
	// private	
	//--------------------------
	private int		m_iCharaId;
	/// <summary>
	/// Sprite name shown while the comment plays; OnClickCommentButton swaps it in only when it is
	/// neither null nor empty.
	/// </summary>
	private string 	m_strPlayingName;
	/// <summary>
	/// Set by OnApplicationQuit so that the OnDestroy Unity sends during quit does not run EndQuit
	/// a second time.
	/// </summary>
	private bool	m_Quit;

	//---------------------------------------------------------------------------------
	/*!
	 * @brief コルーチン開始関数
	 * @return System.Collections.IEnumerator	コルーチン管理
	 */
	IEnumerator Start()
	{
		// Voices are loaded one after another, each awaited, for indices 0 to CHARA_MAX_NUM - 1.
		for (int i = 0; i < StaticDataInfo.CHARA_MAX_NUM; i++)
		{
			string strFileName = TableData.CharaInfoTableDataManager.Instance.GetData(i).strCvCommentFileName;
			// The table path carries a "voice/" prefix that LoadVoice does not take, so it is cut
			// off here, as it is for PlayVoice.
			strFileName = strFileName.Replace("voice/", string.Empty);
			yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadVoice(strFileName));
		}
	}
	//---------------------------------------------------------------------------------
	/*!
	 * @brief 更新
	 */
	void Update()
	{
	}
	//---------------------------------------------------------------------------------
	/*!
	 * @brief 破棄
	 */
	void OnDestroy()
	{
		if (!m_Quit)
		{
			EndQuit();
		}
	}
	//---------------------------------------------------------------------------------
	/*!
	 * @brief アプリ終了
	 */
	void OnApplicationQuit()
	{
		m_Quit = true;
		EndQuit();
	}
	//---------------------------------------------------------------------------------
	/*!
	 * @brief 終了処理
	 */
	private void EndQuit()
	{
		// When the SoundManager instance is null, voice clearing is skipped and only asset
		// unloading runs.
		if (SingletonMonoBehaviour<SoundManager>.Instance != null)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.ClearAllVoice();
		}

		Resources.UnloadUnusedAssets();
	}

	//---------------------------------------------------------------------------------
	/*!
	 * @brief キャラクター変更
	 * @param[in]	int	iNum　	キャラクター番号
	 * @return System.Collections.IEnumerator	コルーチン管理
	 */
#region キャラクター変更 ChangeSelectChara

	public override IEnumerator ChangeSelectChara(int iNum)
	{
		TableData.CharaInfoTableData data = TableData.CharaInfoTableDataManager.Instance.GetData(iNum);
		m_uiSpriteSdChara.spriteName = data.strSdCharaFileName;
		m_uiLabelName.text = data.strCharaName;
		m_uiLabelInfo.text = data.strCvCommentInfo;
		m_iCharaId = iNum;

		// The actor voice flag gates the comment. When it is set, the comment collider takes taps
		// and the play button shows white. Otherwise the collider is off and both button colours
		// are gray.
		if (Receiver.m_AlbumCharaInfoList[iNum].m_bActorVoiceFlag)
		{
			m_CommentBoxCollider.enabled = true;
			m_PlayButton.defaultColor = m_PlayButton.disabledColor = Color.white;
		}
		else
		{
			m_CommentBoxCollider.enabled = false;
			m_PlayButton.defaultColor = m_PlayButton.disabledColor = Color.gray;
		}

		m_uiSpritePlay.spriteName = data.strAlbumPlayFileName;
		m_strPlayingName = data.strAlbumPlayingFileName;
		// Only the balloon label whose index equals iAlbumBalloonTextPos is shown with the text. A
		// position of 1 with three labels shows label 1 and hides labels 0 and 2, and a position
		// outside the array hides all of them.
		for( int i=0; i<m_uiLabelBalloon.Length; i++)
		{
			if( data.iAlbumBalloonTextPos == i)
			{
				m_uiLabelBalloon[i].gameObject.SetActive( true );
				m_uiLabelBalloon[i].text = data.strAlbumBalloonText;
			}
			else
			{
				m_uiLabelBalloon[i].gameObject.SetActive( false );
			}
		}

		yield return null;
	}

#endregion
	//---------------------------------------------------------------------------------
	/*!
	 * @brief ボイス停止
	 */
	void VoiceStop()
	{
		// Shared by the close path and the comment tap, so a repeated tap stops the current voice
		// before the next one starts.
		if (SingletonMonoBehaviour<SoundManager>.Instance.IsPlayVoice())
		{
			SingletonMonoBehaviour<SoundManager>.Instance.StopVoice(0f);
		}
	}
	//---------------------------------------------------------------------------------
	/*!
	 * @brief キャラクター特権シーンオープンウインドウ
	 * @param[in]	int	　	キャラクター番号
	 * @return System.Collections.IEnumerator	コルーチン管理
	 */
#region キャラクター特権シーンオープンウインドウ OpenWindow(int iNum)

	public override IEnumerator OpenWindow(int iNum)
	{
		// Activated first, as a coroutine cannot start on an inactive object. Not awaited:
		// ChangeSelectChara finishes all of its work before its first yield, so the labels are
		// already filled when the open animation starts.
		this.gameObject.SetActive(true);
		StartCoroutine(ChangeSelectChara(iNum));
		m_iCharaId = iNum;
		yield return StartCoroutine(OpenAnimation(AlbumBaseWindow.eAnimeType.ALL));
	}

#endregion
	//---------------------------------------------------------------------------------
	/*!
	 * @brief  キャラクター特権シーンクローズアニメーション
	 * @return System.Collections.IEnumerator	コルーチン管理
	 */
#region 特権シーンクローズアニメーション  CloseAnimation()

	public override IEnumerator CloseWindow()
	{
		// The voice is stopped only after the close animation has finished, so it keeps playing
		// while the panel animates out.
		yield return StartCoroutine(CloseAnimation(AlbumBaseWindow.eAnimeType.ALL));
		VoiceStop();
	}

#endregion
	//---------------------------------------------------------------------------------
	/*!
	 * @brief キャラクターコメントボタンクリック処理
	 */
#region キャラクターコメントボタンクリック OnClickCommentButton()

	public void OnClickCommentButton()
	{
		//表示のUISpriteを"停止"中の画像名で上書き
		if (!string.IsNullOrEmpty(m_strPlayingName))
		{
			m_uiSpritePlay.spriteName = m_strPlayingName;
		}

		//再生中のボイスがいたら停止
		VoiceStop();

		//googleAnalyticsのエントリー
		const string strCategory = "アルバム";
		const string strAction = "キャストコメント";
		string strLabel = TableData.CharaInfoTableDataManager.Instance.GetData(m_iCharaId).strCharaName;
		// Logs the tap with the character name as the label and a value of 0.
		SingletonMonoBehaviour<Applications>.Instance.GA_LogEvent(strCategory, strAction, strLabel, 0);

		//ボイス再生
		string strFileName = TableData.CharaInfoTableDataManager.Instance.GetData(m_iCharaId).strCvCommentFileName;
		// m_iCharaId must already be set by ChangeSelectChara. The same prefix cut as in Start
		// makes the name match the one loaded there.
		SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice(strFileName.Replace("voice/", string.Empty));
	}	

#endregion
}
