/*
 * Help panel that opens and closes with the base menu animation. Its support button opens a mail
 * draft through a mailto link addressed and titled from inspector fields.
 */
using UnityEngine;
using System.Collections;

//ヘルプ
public class HelpSpportManaer : MenuBaseManager {
	[SerializeField]
	private string m_strSpportAddress;
	[SerializeField]
	private string m_strSpportTitle;
	// Use this for initialization
	void Start () {
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// 開くアニメーション.
	/// </summary>
	public IEnumerator OpenWindow()
	{
		gameObject.SetActive(true);
		yield return StartCoroutine( OpenAnimation( MenuBaseManager.eAnimeType.ALL ) );
	}

	public IEnumerator CloseWindow()
	{
		yield return StartCoroutine( CloseAnimation( MenuBaseManager.eAnimeType.ALL ) );
		gameObject.SetActive(false);
	}

	public void OnClickCloseButton()
	{
		StartCoroutine(CloseWindow());
	}

	public void OnClickSpportButton()
	{
		// This fixed body text is used unless the support_add system message exists and is not
		// empty.
		string mailText = "ここより下に本文を書いてください";
		
		TableData.SystemMsgTableData data = TableData.SystemMsgTableDataManager.Instance.GetData("support_add");
		if(data != null)
		{
			if(string.IsNullOrEmpty(data.strMsg) == false)
			{
				mailText = data.strMsg;
			}
		}
		string OS = SystemInfo.operatingSystem;
		string UserID = Applications.Instance.AppUserData.iUserId.ToString();
		string DevceInfo = SystemInfo.deviceModel;
		
		// %0D%0A is a URL-encoded line break, so the body lists device model, OS and user id on
		// separate lines, followed by the message text.
		string spportAdd = string.Format("mailto:{0}?subject={1}&body=機種:{2}%0D%0AOSバージョン:{3}%0D%0AユーザーID:{4}%0D%0A"
										 + mailText + "%0D%0A"
						                 ,m_strSpportAddress
						                 ,m_strSpportTitle
						                 ,DevceInfo
						                 ,OS
						                 ,UserID);
		
		Application.OpenURL(spportAdd);
	}
}
