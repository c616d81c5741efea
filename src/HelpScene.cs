/*
 * Builds the help screen. After table data loads, it polls the server for top-screen flags until
 * it gets HTTP OK and uses them to set the footer's new icons. It then polls for the help list and
 * clones m_BaseObject into one button per help key, stacked downward by the grid's cell height.
 * Tapping a key swaps the title to that entry's title and opens the sub window with its list;
 * closing the sub window restores the saved top title. SceneCallback, handed to the footer and the
 * scenario window, fades the screen out before they change scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using TableData;

/// <summary>
/// ヘルプのシーン
/// </summary>
public class HelpScene : BaseScene {

	///========================================================================
	/// define
	///------------------------------------------------------------------------
	#region inspecter
	[SerializeField] private PopupPosAnimation m_TitleInOut		= null;
	[SerializeField] private PopupAlphaAnimation m_WinInOut		= null;
	[SerializeField] private FooterButtons m_FooterButtons		= null;
	[SerializeField] private GameObject m_BaseObject			= null;
	[SerializeField] private GameObject m_ParentObj				= null;
	[SerializeField] private HelpSubWinManager m_SubWinManager	= null;
	/// <summary>
	/// A key of the help dictionary, opened by the support button through SubWindowOpen.
	/// </summary>
	[SerializeField] private string m_strSpport					= "";
	[SerializeField] private SerialCodeScenarioWinManager m_ScenarioWinManager	= null;
	#endregion

	float m_fHeightSize 		= Constants.FLOAT_INIT;
	UILabel m_uiLabelName 		= null;
	/// <summary>
	/// The title text as set in the scene, restored when the sub window closes.
	/// </summary>
	string m_strTopName			= "";
	HelpReceiver m_HelpReceiver	= null;
	#region Unity methods

	IEnumerator Start () {
		StartOn();
		//ロードが終わるまで待機
		while(!SingletonMonoBehaviour<TebleManager>.Instance.bLoading)yield return null;

		m_uiLabelName = ((Transform)m_TitleInOut.transform.FindChild("Title/Label")).GetComponent<UILabel>();
		m_strTopName = m_uiLabelName.text;

		//トップ画面からの受信でNewアイコンをチェック
		TopReceiver toprec = new TopReceiver();
		// The request repeats until the receiver reports HTTP OK, with no limit on attempts.
		while(toprec.iError != NetDefine.iHTTP_STATUS_OK){
			yield return StartCoroutine(SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(toprec));
		}

		//メニューボタン
		m_FooterButtons.SetShowNewIcon(FooterButtons.eButtonType.ALBUM,toprec.bAlbum);
		m_FooterButtons.SetShowNewIcon(FooterButtons.eButtonType.TICKET,toprec.bPresent);
		m_FooterButtons.SetShowNewIcon(FooterButtons.eButtonType.MENU,toprec.bInfo);
		m_FooterButtons.Callback = SceneCallback;

		//シリアルコードやシナリオのコールバック処理
		m_ScenarioWinManager.Callback = SceneCallback;

		//中身のリスト
		m_HelpReceiver = new HelpReceiver();
		while(m_HelpReceiver.iError != NetDefine.iHTTP_STATUS_OK){
			yield return StartCoroutine(SingletonMonoBehaviour<ServerManager>.Instance.SendAndReceive(m_HelpReceiver));
		}
		//タイルのサイズ
		m_fHeightSize = m_ParentObj.GetComponent<UIGrid>().cellHeight;
		int iCount = 0;
		// Each key becomes one row, placed at -cellHeight * row. For example, with a cell height
		// of 80 the third row sits at -160.
		foreach(KeyValuePair<string, List<HelpReceiver.HelpInfo>> info in m_HelpReceiver.m_HelpInfoDic){
			GameObject obj = Instantiate(m_BaseObject) as GameObject;
			obj.name = "HelpObj" + iCount.ToString();
			obj.transform.parent = m_ParentObj.transform;
			Vector3 vPos = obj.transform.localPosition;
			vPos = Vector3.zero;
			vPos.y = -m_fHeightSize * iCount;
			obj.transform.localPosition = vPos;
			obj.transform.localScale = Vector3.one;
			UILabel uilabelTitle = ((Transform)obj.transform.FindChild("ScaleObject/Label")).GetComponent<UILabel>();
			uilabelTitle.text = info.Key;
			ButtonActionColl actColl = obj.GetComponent<ButtonActionColl>();
			// The key is passed as the argument when OnClickItemButton is invoked on this object.
			actColl.Set( "OnClickItemButton", info.Key , ButtonActionColl.eArgumentType.STRIGN , gameObject );
			iCount++;
		}
		// The template is hidden only after all the clones exist, so they are created active and
		// it does not show as an extra row.
		m_BaseObject.SetActive(false);
		yield return StartCoroutine(Open());
		StartOff();
		m_App.FooterFlag = true;
	}
	
	void Update () {
	}
	#endregion

	#region original methods
	/// <summary>
	/// For CHARA_INTRODUCTION the footer slides out at the same time as Close. The method then
	/// waits for the footer as well.
	/// </summary>
	public IEnumerator SceneCallback(SceneID eType){
		if(eType == SceneID.CHARA_INTRODUCTION){
			StartCoroutine(m_FooterButtons.ButtonInOut(PopupPosAnimation.FadeInOut.OUT));
		}
		yield return StartCoroutine(Close());
		if(eType == SceneID.CHARA_INTRODUCTION){
			while(!m_FooterButtons.InOutEnd()) yield return null;
		}
	}

	IEnumerator Open(){
		StartCoroutine(m_TitleInOut.FadeStart(PopupPosAnimation.FadeInOut.IN));
		StartCoroutine(m_WinInOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN));
				
		while(!m_TitleInOut.IsEnd || !m_WinInOut.IsEnd){
			yield return null;
		}
	}

	IEnumerator Close(){
		StartCoroutine(m_TitleInOut.FadeStart(PopupPosAnimation.FadeInOut.OUT));
		StartCoroutine(m_WinInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT));
				
		while(!m_TitleInOut.IsEnd || !m_WinInOut.IsEnd){
			yield return null;
		}
	}

	/// <summary>
	/// 中身を閉じます。
	/// </summary>
	IEnumerator CloseClick(){
		yield return StartCoroutine( Close() );
		m_App.SendMessage("SceneJump",SceneID.TOP_TO_HOME);
	}
	#endregion
	#region callback methods
	public void OnClickCloseButton(){
		StartCoroutine(CloseClick());
	}

	void OnClickItemButton( object obj ){
		string strItem = (string)obj;

		StartCoroutine(SubWindowOpen(strItem));

	}

	IEnumerator SubWindowOpen(string strKey){
		//下のウインドウをタップさせないようにマスク処理
		m_App.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);

		// The title slides out before its text changes, and the title comes from the first entry
		// of the key's list. The event mask is switched on again right after the sub window starts
		// opening, without waiting for it to finish.
		yield return StartCoroutine(m_TitleInOut.FadeStart(PopupPosAnimation.FadeInOut.OUT));
		m_uiLabelName.text = m_HelpReceiver.m_HelpInfoDic[strKey][0].m_strTitle;
		StartCoroutine(m_TitleInOut.FadeStart(PopupPosAnimation.FadeInOut.IN));
		StartCoroutine(m_SubWinManager.Open( m_HelpReceiver.m_HelpInfoDic[strKey] ));

		//マスク解除
		m_App.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);
	}
	/// <summary>
	/// サブウィンドウを閉じる
	/// </summary>
	public void OnClickSubWinCloseButton(){
		StartCoroutine(SubWindowClose());
	}

	IEnumerator SubWindowClose(){
		// The sub window close and the title slide-out run together. The top title is restored
		// only once both are done.
		StartCoroutine(m_SubWinManager.Close());
		yield return StartCoroutine(m_TitleInOut.FadeStart(PopupPosAnimation.FadeInOut.OUT));
		while(!m_SubWinManager.bIsEnd)yield return null;
		m_uiLabelName.text = m_strTopName;
		StartCoroutine(m_TitleInOut.FadeStart(PopupPosAnimation.FadeInOut.IN));
	}

	/// <summary>
	/// シリアルコードウインドを出す
	/// </summary>
	public void OnClickSpportButton(){
		StartCoroutine(SpportJump());
	}

	/// <summary>
	///　シリアルコードジャンプ
	/// </summary>
	IEnumerator SpportJump(){
		// The current sub window must finish closing before the support entry opens.
		yield return StartCoroutine(m_SubWinManager.Close());
		yield return StartCoroutine(SubWindowOpen(m_strSpport));
	}
	#endregion
}
