/*
 * Shows a one-button confirmation dialog whose layout comes from a DialogTableData row. SetInfo
 * places the window and the OK button, picks the titled or untitled layout, and fills the text
 * either from the caller or from SystemMsgTableDataManager by id. It also stores where to send the
 * result. OnClickOk then sends SelectType.OK to that receiver once, because it disables the
 * button's collider until the next SetInfo.
 */
using UnityEngine;
using TableData;

/// <summary>
/// 確認ダイアログクラス
/// <summary>
public class OkDialogSetWindow : BaseDialogWindow
{
	[SerializeField] private GameObject m_TitleObject;			//タイトル有のダイアログ
	[SerializeField] private GameObject m_NoTitleObject;		//タイトルなしのダイアログ
	[SerializeField] private UILabel m_uiLabelTitle;			//Titleのラベル
	[SerializeField] private UILabel m_uiLabelTitleInfo;		//Titleの説明文
	[SerializeField] private UILabel m_uiLabelInfo;				//タイトルなしの説明文
	[SerializeField] private UISprite m_uiSpriteLien;			//Titleの下の線
	[SerializeField] private UISprite m_uiSpriteBg;				//ダイアログの背景
	[SerializeField] private GameObject m_OkObj;				//OKボタンのオブジェクト
	
	private GameObject m_ObjectSend;							//メッセージを送る相手のオブジェクト
	private string m_strSendName;								//メッセージを送る時の受け取り先のファンクションの名前
	
	private BoxCollider m_OkBoxCollider;						//OKボタンのコライダー

	void Start () 
	{
		// SetInfo fetches the collider itself when it runs before Start.
		m_OkBoxCollider = m_OkObj.GetComponent<BoxCollider>();
	}
	
	void Update () 
	{
	}

	/// <summary>
	/// OKボタンを押した時の処理
	/// <summary>
	public void OnClickOk()
	{
		m_OkBoxCollider.enabled = false;
		// SendMessage calls the stored method name on the stored object, so SetInfo must have run
		// first to set both.
		m_ObjectSend.SendMessage( m_strSendName, BaseDialogWindow.SelectType.OK );
	}
	
	public void SetMsg( string strMsg )
	{
		// Both labels get the text, so it shows in whichever layout is active.
		m_uiLabelInfo.text = m_uiLabelTitleInfo.text = strMsg;
	}
	
	/// <summary>
	/// OkダイアログSet用情報セッター
	/// <summary>
	/// <param name="TableData">テーブルに書いてあるデータを格納するクラス/<param>
	/// <param name="obj">メッセージを送る相手/<param>
	/// <param name="strSendName">メッセージを送る時の受け取り先のファンクションの名前/<param>
	/// <param name="strMsg">表示するメッセージ/<param>
	public void SetInfo( DialogTableData TableData, GameObject obj, string strSendName, string strMsg = null )
	{
		if( m_OkBoxCollider == null )
		{
			m_OkBoxCollider = m_OkObj.GetComponent<BoxCollider>();
		}
		m_OkBoxCollider.enabled = true;

		SystemMsgTableDataManager MsgDataManager = SystemMsgTableDataManager.Instance;
		
		// Table values replace x and y, while each object keeps its own z.
		Vector3 vec = new Vector3(TableData.iDialogPosX, TableData.iDialogPosY, base.transform.localPosition.z);
		
		base.transform.localPosition = vec;
		m_uiSpriteBg.width = TableData.iDialogSizeX;
		m_uiSpriteBg.height = TableData.iDialogSizeY;
		Vector3 Okvec = new Vector3( TableData.iYesPosX, TableData.iYesPosY, m_OkObj.transform.localPosition.z );
		m_OkObj.transform.localPosition = Okvec;
		
		// The base class eType decides the layout: NONE shows the untitled group, and any other
		// value shows the titled group with its title text, underline and positions.
		if( TableData.iType == (int)eType.NONE )
		{
			m_NoTitleObject.SetActive( true );
			m_TitleObject.SetActive( false );

			// A non-empty strMsg overrides the table message looked up by strInfoId.
			if( string.IsNullOrEmpty(strMsg) )
			{
				m_uiLabelInfo.text = MsgDataManager.GetData( TableData.strInfoId ).strMsg;
			}
			else
			{
				m_uiLabelInfo.text = strMsg;
			}
			m_uiLabelInfo.fontSize = TableData.iInfoFontSize;
			m_uiLabelInfo.width = TableData.iInfoSizeX;
			m_uiLabelInfo.height = TableData.iInfoSizeY;
			Vector3 InfoLabelvec = new Vector3( TableData.iInfoLabelPosX, TableData.iInfoLabelPosY, m_uiLabelInfo.transform.localPosition.z );
			m_uiLabelInfo.transform.localPosition = InfoLabelvec;
		}
		else
		{
			m_TitleObject.SetActive( true );
			m_NoTitleObject.SetActive( false );
			m_uiLabelTitle.text = MsgDataManager.GetData( TableData.strTitleId ).strMsg;

			if( string.IsNullOrEmpty(strMsg) )
			{
				m_uiLabelTitleInfo.text = MsgDataManager.GetData( TableData.strInfoId ).strMsg;
			}
			else
			{
				m_uiLabelTitleInfo.text = strMsg;
			}
			m_uiLabelTitleInfo.fontSize = TableData.iInfoFontSize;
			m_uiLabelTitle.fontSize = TableData.iTitleFontSize;
			m_uiLabelTitle.width = TableData.iTitleLabelSizeX;
			m_uiLabelTitle.height = TableData.iTitleLabelSizeY;
			m_uiLabelTitleInfo.width = TableData.iInfoSizeX;
			m_uiLabelTitleInfo.height = TableData.iInfoSizeY;
			m_uiSpriteLien.width = TableData.iTitleLienSizeX;
			m_uiSpriteLien.height = TableData.iTitleLienSizeY;
			Vector3 TitleLabelvec = new Vector3( TableData.iTitleLabelPosX, TableData.iTitleLabelPosY, m_uiLabelTitle.transform.localPosition.z );
			m_uiLabelTitle.transform.localPosition = TitleLabelvec;
			Vector3 InfoLabelvec = new Vector3( TableData.iInfoLabelPosX, TableData.iInfoLabelPosY, m_uiLabelTitleInfo.transform.localPosition.z );
			m_uiLabelTitleInfo.transform.localPosition = InfoLabelvec;
			Vector3 TitleLinevec = new Vector3( TableData.iTitleLinePosX, TableData.iTitleLinePosY, m_uiSpriteLien.transform.localPosition.z );
			m_uiSpriteLien.transform.localPosition = TitleLinevec;
		}
		
		m_ObjectSend = obj;
		m_strSendName = strSendName;
	}
}
