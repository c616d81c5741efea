/*
 * Shows a Yes/No dialog in a titled or untitled layout and sends the choice through SendMessage.
 * One SetInfo overload fills the text from given strings. The other also sizes and places the
 * window, both buttons, a fade sprite and the labels from a DialogTableData row, using
 * system-message text unless strMsg is given. Each SetInfo re-enables both buttons, and a tap
 * disables them until the next SetInfo.
 */
using UnityEngine;
using TableData;

public class YesNoDialogSetWindow : BaseDialogWindow {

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
	[SerializeField] private GameObject	m_YesObj;
	[SerializeField] private GameObject	m_NoObj;
	/// <summary>
	/// Fade object that the table overload places and sizes and that SetShowHideFade shows or
	/// hides.
	/// </summary>
	[SerializeField] private GameObject	m_FadeObj;

	/// <summary>
	/// SendMessage receiver and method name for both buttons. Either SetInfo sets them, and they
	/// must be set before a button is tapped.
	/// </summary>
	private GameObject                  m_ObjectSend;
	private string		                m_strSendName;

	private BoxCollider					m_YesBoxCollider;
	private BoxCollider					m_NoBoxCollider;

	#region UNITY_CALLBACKS
	void	Start(){
        GetBoxCollider();
    }
	void	Update() {
	}
	#endregion
	/// <summary>
	/// Each collider is looked up only while its cached field is null, and then both are enabled.
	/// As a result, every call from Start or SetInfo reopens the buttons.
	/// </summary>
	private void GetBoxCollider(){
		if (m_YesBoxCollider == null)	{
			m_YesBoxCollider = m_YesObj.GetComponent<BoxCollider>();
		}
		if (m_NoBoxCollider == null)	{
			m_NoBoxCollider = m_NoObj.GetComponent<BoxCollider>();
		}
		SetBoxCollider(true);
	}
	private void SetBoxCollider(bool bEnabled){
		m_YesBoxCollider.enabled	= bEnabled;
		m_NoBoxCollider.enabled		= bEnabled;
	}

	// YESボタン
	public void OnClickYes(){
		// Both buttons are disabled before sending, so a second tap cannot send another choice.
		SetBoxCollider(false);
		m_ObjectSend.SendMessage(m_strSendName, SelectType.YES);
	}
	// NOボタン
	public void OnClickNo(){
		SetBoxCollider(false);
		m_ObjectSend.SendMessage(m_strSendName, SelectType.NO);
	}

	/// <summary>
	/// eType.NONE gives the untitled layout with strMsg as the body. Any other type shows strTitle
	/// and strMsg in the titled layout. Positions and sizes are left as they are.
	/// </summary>
	public void SetInfo(eType type, GameObject obj, string strSendName, string strMsg, string strTitle="" ) {
		GetBoxCollider();
		if (type == eType.NONE) {
			m_NoTitleObject.SetActive ( true );
			m_TitleObject.SetActive ( false );
			m_uiLabelInfo.text					= strMsg;
		}
		else {
			m_TitleObject.SetActive ( true );
			m_NoTitleObject.SetActive ( false );
			m_uiLabelTitle.text					= strTitle;
			m_uiLabelTitleInfo.text				= strMsg;
		}
		m_ObjectSend				= obj;
		m_strSendName				= strSendName;
	}

	/// <summary>
	/// In this overload the layout comes entirely from the table row. An empty strMsg, which is the
	/// default, falls back to the strInfoId message.
	/// </summary>
	public void SetInfo(DialogTableData TableData,GameObject obj, string strSendName, string strMsg="") {
		GetBoxCollider();

        SystemMsgTableDataManager tSystemMsg = SystemMsgTableDataManager.Instance;

		// 位置を調整
		Vector3 tJustPos = new Vector3( TableData.iDialogPosX, TableData.iDialogPosY, this.transform.localPosition.z );
		this.transform.localPosition = tJustPos;
		
		// スケールを調整
		m_uiSpriteBg.width	 = TableData.iDialogSizeX;
		m_uiSpriteBg.height  = TableData.iDialogSizeY;

		Vector3 tYesPos = new Vector3( TableData.iYesPosX, TableData.iYesPosY, m_YesObj.transform.localPosition.z );
		m_YesObj.transform.localPosition = tYesPos;

		Vector3 tNoPos = new Vector3( TableData.iNoPosX, TableData.iNoPosY, m_NoObj.transform.localPosition.z );
		m_NoObj.transform.localPosition = tNoPos;

		Vector3 tFadePos = new Vector3( TableData.iFadePosX, TableData.iFadePosY, m_FadeObj.transform.localPosition.z );
		m_FadeObj.transform.localPosition = tFadePos;

		// The fade object must carry a UISprite; its size comes from iFadeSizeX and iFadeSizeY.
		UISprite tFadeSprite = m_FadeObj.GetComponent<UISprite>();

		tFadeSprite.width	= TableData.iFadeSizeX;
		tFadeSprite.height  = TableData.iFadeSizeY;
		// タイトル無し
		if (TableData.iType == 1) {
			m_NoTitleObject.SetActive ( true );
			m_TitleObject.SetActive ( false );
			if (string.IsNullOrEmpty ( strMsg )) {
				m_uiLabelInfo.text					= tSystemMsg.GetData( TableData.strInfoId ).strMsg;
			} else {
				m_uiLabelInfo.text					= strMsg;
			}
			m_uiLabelInfo.fontSize				= TableData.iInfoFontSize;
			m_uiLabelInfo.width					= TableData.iInfoSizeX;
			m_uiLabelInfo.height				= TableData.iInfoSizeY;
			
			Vector3 tJustInfoPos = new Vector3( TableData.iInfoLabelPosX, TableData.iInfoLabelPosY, m_uiLabelInfo.transform.localPosition.z );
			m_uiLabelInfo.transform.localPosition = tJustInfoPos;
			
		} else {
			//　タイトル有り
			m_TitleObject.SetActive ( true );
			m_NoTitleObject.SetActive ( false );
			// The title text always comes from strTitleId; strMsg replaces only the body.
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

		// Neither SetInfo overload activates this GameObject, unlike ResidentDialogWindow.
		m_ObjectSend				= obj;
		m_strSendName				= strSendName;
	}
	public void SetShowHideFade(bool bShow){
		// This only toggles the fade object; its position and size stay as the last table SetInfo
		// left them.
		m_FadeObj.SetActive (bShow);
	}
}
