/*
 * Shows a single-button OK dialog in either a titled or an untitled layout and reports the tap.
 * SetMsgAndSend puts a given message into the untitled layout. SetInfo sizes and places the
 * window, the OK button and the labels from a DialogTableData row, taking text from the system
 * message table unless strMsg is given. Both store a SendMessage target and an optional callback
 * that OnClickOk invokes.
 */
using System;
using UnityEngine;
using TableData;

public class ResidentDialogWindow : BaseDialogWindow {

	[SerializeField] private GameObject	m_TitleObject;
	[SerializeField] private GameObject	m_NoTitleObject;

	// タイトル
	[SerializeField] private UILabel	m_uiLabelTitle;
	// タイトル説明
	[SerializeField] private UILabel	m_uiLabelTitleInfo;
	// 説明
	[SerializeField] private UILabel	m_uiLabelInfo;
	// タイトルの下の線
	[SerializeField] private UISprite	m_uiSpriteLien;

	// ウィンドウ背景
	[SerializeField] private UISprite	m_uiSpriteBg;
	[SerializeField] private GameObject	m_OkObj;

	/// <summary>
	/// Receiver and method name for SendMessage in OnClickOk. Both must be set for the message to
	/// be sent.
	/// </summary>
	private GameObject                  m_ObjectSend;
	private string		                m_strSendName;
	/// <summary>
	/// The callback is invoked after any SendMessage, so a caller may use either path or both.
	/// </summary>
	private Action<SelectType> 			m_Callback;
	[SerializeField] private BoxCollider	m_OkBoxCollider;

	#region UNITY_CALLBACKS
	void	Start(){
	}
	void	Update() {
	}
	#endregion

	// OKボタン
	public void OnClickOk(){
        // Disabling the collider first blocks further taps until SetMsgAndSend or SetInfo enables
        // it again.
        m_OkBoxCollider.enabled = false;
        if( m_ObjectSend != null && !string.IsNullOrEmpty(m_strSendName)){
			m_ObjectSend.SendMessage(m_strSendName, SelectType.OK);
		}
		if (m_Callback != null) {
			m_Callback (SelectType.OK);
		}
	}
	public void SetMsgAndSend(string strMsg, Action<SelectType> tCallback){
		// This overload passes a null target and name, so only the callback is notified on OK.
		SetMsgAndSend (strMsg, null, null, tCallback);
	}
	// ダイアログの表示
	public void SetMsgAndSend( string strMsg, GameObject obj, string strSendName, Action<SelectType> tCallback = null ) {
        m_OkBoxCollider.enabled = true;
        m_uiLabelInfo.text					= strMsg;
		m_ObjectSend				= obj;
		m_strSendName				= strSendName;
		m_Callback	= tCallback;

		// The title group is hidden and the no-title group shown, and the message is written to
		// m_uiLabelInfo, so the no-title layout is used.
		m_NoTitleObject.SetActive( true );
		m_TitleObject.SetActive( false );

		this.gameObject.SetActive( true );
	}
	public void SetMsg(string strMsg) {
		m_uiLabelInfo.text = strMsg;
	}

	public void SetInfo( DialogTableData tTableData, Action<SelectType> tCallback, string strMsg = null ) {
		SetInfo( tTableData, null, null, tCallback, strMsg );
	}

	public void SetInfo( DialogTableData TableData, GameObject obj, string strSendName, Action<SelectType> tCallback = null,string strMsg=null) {
		// The serialized collider may be unassigned; in that case it is taken from the OK button
		// object.
		if (m_OkBoxCollider == null) {
			m_OkBoxCollider = m_OkObj.GetComponent<BoxCollider>();
		}
		m_OkBoxCollider.enabled = true;

		SystemMsgTableDataManager tSystemMsg = SystemMsgTableDataManager.Instance;

		// 位置を調整
		Vector3 tJustPos = new Vector3( TableData.iDialogPosX, TableData.iDialogPosY, this.transform.localPosition.z );
		this.transform.localPosition = tJustPos;
		
		// スケールを調整
		m_uiSpriteBg.width	 = TableData.iDialogSizeX;
		m_uiSpriteBg.height  = TableData.iDialogSizeY;

		// The OK button is placed using the table's Yes-button coordinates.
		Vector3 tOKPos = new Vector3( TableData.iYesPosX, TableData.iYesPosY, m_OkObj.transform.localPosition.z );
		m_OkObj.transform.localPosition = tOKPos;

		// タイトル無し
		if (TableData.iType == 1) {
			m_NoTitleObject.SetActive ( true );
			m_TitleObject.SetActive ( false );
			// A null or empty strMsg falls back to the text of the table's strInfoId message.
			if (string.IsNullOrEmpty ( strMsg )) {
				m_uiLabelInfo.text					= tSystemMsg.GetData( TableData.strInfoId ).strMsg;
			} else {
				m_uiLabelInfo.text					= strMsg;
			}

			// Only this branch sizes and places m_uiLabelInfo; the titled branch sets the same
			// fields on m_uiLabelTitleInfo instead.
			m_uiLabelInfo.fontSize				= TableData.iInfoFontSize;
			m_uiLabelInfo.width					= TableData.iInfoSizeX;
			m_uiLabelInfo.height				= TableData.iInfoSizeY;

			Vector3 tJustInfoPos = new Vector3( TableData.iInfoLabelPosX, TableData.iInfoLabelPosY, m_uiLabelInfo.transform.localPosition.z );
			m_uiLabelInfo.transform.localPosition = tJustInfoPos;

		} else {
			//　タイトル有り
			m_TitleObject.SetActive ( true );
			m_NoTitleObject.SetActive ( false );
			// The title always comes from strTitleId; strMsg can only replace the body text.
			m_uiLabelTitle.text					= tSystemMsg.GetData( TableData.strTitleId ).strMsg;
			if (string.IsNullOrEmpty ( strMsg )) {
				m_uiLabelTitleInfo.text				= tSystemMsg.GetData( TableData.strInfoId ).strMsg;
			} else {
				m_uiLabelTitleInfo.text				= strMsg;
			}
			m_uiLabelTitleInfo.fontSize			= TableData.iInfoFontSize;

			m_uiLabelTitle.fontSize				= TableData.iTitleFontSize;
			m_uiLabelTitle.width				= TableData.iTitleLabelSizeX;
			m_uiLabelTitle.height				= TableData.iTitleLabelSizeY;
			m_uiLabelTitleInfo.width			= TableData.iInfoSizeX;
			m_uiLabelTitleInfo.height			= TableData.iInfoSizeY;

			m_uiSpriteLien.width				= TableData.iTitleLienSizeX;
			m_uiSpriteLien.height				= TableData.iTitleLienSizeY;

			Vector3 tJustTitle = new Vector3( TableData.iTitleLabelPosX, TableData.iTitleLabelPosY, m_uiLabelTitle.transform.localPosition.z );
			m_uiLabelTitle.transform.localPosition = tJustTitle;

			Vector3 tJustTitleInfo = new Vector3( TableData.iInfoLabelPosX, TableData.iInfoLabelPosY, m_uiLabelTitleInfo.transform.localPosition.z );
			m_uiLabelTitleInfo.transform.localPosition = tJustTitleInfo;

			Vector3 tJustLine = new Vector3( TableData.iTitleLinePosX, TableData.iTitleLinePosY, m_uiSpriteLien.transform.localPosition.z );
			m_uiSpriteLien.transform.localPosition = tJustLine;
		}

		// The target, name and callback from any earlier call are overwritten here, even with
		// null.
		m_ObjectSend				= obj;
		m_strSendName				= strSendName;
		m_Callback					= tCallback;

		// The window is activated only after all layout is set.
		this.gameObject.SetActive( true );
	}
}
