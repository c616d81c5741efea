/*
 * Shows the end-of-scenario popup. It fills the info text, character sprite, album button and at
 * most one speech balloon from one of three sources: a serial-code entry, an event's pop table
 * data, or the main scenario's character data. OpenWindow and CloseWindow fade the popup and flip
 * bIsEnd, which callers poll. Both buttons fade the popup out and then ask Applications to jump to
 * home or the album.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TableData;

public class AdvScenarioEndWinManager : MonoBehaviour
{
	[SerializeField]
	private PopupAlphaAnimation m_InOut = null;
	[SerializeField]
	private UILabel m_uiLabelInfo = null;
	[SerializeField]
	private UILabel[] m_uiLabelSerif = null;
	[SerializeField]
	private UIButton m_uiButtonAlbum = null;
	[SerializeField]
	private UISprite m_uiSpriteSD = null;
	[SerializeField]
	private string[] m_strSprite = null;

	private bool m_bIsEnd = false;
	public bool bIsEnd { get { return m_bIsEnd; } }

	void Start()
	{
		// The popup stays hidden until OpenWindow activates it.
		this.gameObject.SetActive(false);
	}

	void Update()
	{
	}

	/// <summary>
	/// Pop data for the user's current chapter and scene; the callers below handle a null result.
	/// </summary>
	private TableData.EventPopTableData GetPopData()
	{
		var data = Applications.Instance.AppUserData;
		return TableData.EventPopTableDataManager.Instance.GetActivePopData(data.iChapterId, data.iSceneId);
	}

	public IEnumerator OpenWindow()
	{
		m_bIsEnd = false;
		this.gameObject.SetActive(true);

		// serialcode経由でシナリオに入った場合
		if (Applications.Instance.AppUserData.bSerialCodeFlag){
      		// The serial-code flag is consumed here, so it affects one window only. Every balloon
      		// is hidden.
      		Applications.Instance.AppUserData.bSerialCodeFlag = false;
			m_uiLabelInfo.text = Applications.Instance.AppUserData.strScenarioEndInfo;

			for (int i = 0; i < m_uiLabelSerif.Length; i++) {
				m_uiLabelSerif[i].gameObject.SetActive (false);
			}

		// イベントの場合
		}else if(Applications.Instance.AppUserData.iSelectEventId > -1){
			var eventPopData = GetPopData();
			// With no pop data, the popup jumps home and deactivates without fading, leaving
			// bIsEnd false.
			if (eventPopData == null)
			{
				Applications.Instance.NextSceneId = SceneID.NONE;
				Applications.Instance.SendMessage("SceneJump", SceneID.TOP_TO_HOME);
				this.gameObject.SetActive(false);
				yield break;
			}
			m_uiLabelInfo.text = eventPopData.ClearComment;
      
			// PopFlag serves as the character id. Without character data the sprite falls back to
			// AllSd and no balloon is shown. ElementAtOrDefault yields null for an id outside
			// m_strSprite.
			var iCharaId = eventPopData.PopFlag;
			var tData = TableData.CharaInfoTableDataManager.Instance.GetData(iCharaId);
			m_uiSpriteSD.spriteName = tData == null ? "AllSd" : tData.strSdCharaFileName;
			m_uiButtonAlbum.normalSprite = m_strSprite.ElementAtOrDefault(iCharaId);
			for (int i = 0; i < m_uiLabelSerif.Length; i++) {
				// Only the balloon whose index equals iAlbumBalloonTextPos is shown.
				if( tData != null && i == tData.iAlbumBalloonTextPos){
					m_uiLabelSerif[i].gameObject.SetActive(true);
					m_uiLabelSerif[i].text = eventPopData.ClearCharComment;
				}else{
					m_uiLabelSerif[i].gameObject.SetActive(false);
				}
			}
		// メインシナリオ
		}else{
			int iCharaId = Applications.Instance.AppUserData.iCharId;
			var tData = TableData.CharaInfoTableDataManager.Instance.GetData(iCharaId);
			// Without character data, only the info text changes, taken from the pop data or left
			// empty.
			if (tData == null) {
				var popData = GetPopData();
				m_uiLabelInfo.text = popData == null ? "" : popData.ClearComment;
			} else {
				// キャラクター毎のSDを設定
				m_uiSpriteSD.spriteName = tData.strSdCharaFileName;
				// メインシナリオであればボイスシナリオにジャンプ
				Applications.Instance.NextSceneId = SceneID.VOICE_PART_START_SELECT;
				// Both buttons reset NextSceneId to NONE, which overrides this voice-part jump.
				Applications.Instance.iState = 1;  // ボイスパートであることを示す
				
				m_uiLabelInfo.text = tData.strEndInfo;
				m_uiButtonAlbum.normalSprite = m_strSprite [iCharaId];
				for (int i = 0; i < m_uiLabelSerif.Length; i++) {
					if (i == tData.iAlbumBalloonTextPos) {
						m_uiLabelSerif [i].gameObject.SetActive (true);
						m_uiLabelSerif [i].text = tData.strEndBalloonText;
					} else {
						m_uiLabelSerif [i].gameObject.SetActive (false);
					}
				}
			}
		}

		// Both fades pass a duration of 0.
		yield return StartCoroutine(m_InOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN, 0f));
		m_bIsEnd = true;
	}

	public IEnumerator CloseWindow()
	{
		m_bIsEnd = false;
		yield return StartCoroutine(m_InOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT, 0f));
		m_bIsEnd = true;
	}

    public void OnClickTopButton()
    {
		// Clears any next scene set by OpenWindow before jumping.
		Applications.Instance.NextSceneId = SceneID.NONE;
		StartCoroutine(SceneJump(SceneID.TOP_TO_HOME));
	}

	public void OnClickAlbumButton()
	{
		Applications.Instance.NextSceneId = SceneID.NONE;
		StartCoroutine(SceneJump(SceneID.ALBUM));
	}

	private IEnumerator SceneJump(SceneID nextId)
	{
		// The close fade finishes before the jump message is sent and the popup deactivated.
		yield return StartCoroutine(CloseWindow());
		Applications.Instance.SendMessage("SceneJump", nextId);
		this.gameObject.SetActive(false);
	}
}
