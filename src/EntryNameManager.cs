/*
 * Fills the name-entry form from the stored user data once the tables finish loading, and writes
 * the three names back when all are filled in. Start waits for the table manager before it calls
 * SetNameDataLabel, so the system message lookup runs only after loading. The FirstNameEntry
 * PlayerPrefs key is set on the first successful save, and from then on the title shows the saved
 * name instead of the default message.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 名前登録
/// </summary>
public class EntryNameManager : MonoBehaviour
{
	[SerializeField] private UILabel m_uiLabelName = null;
	[SerializeField] private UILabel m_uiLabelSurName = null;
	[SerializeField] private UILabel m_uiLabelPetName = null;
	[SerializeField] private UIInput m_uiInputName = null;
	[SerializeField] private UIInput m_uiInputSurName = null;
	[SerializeField] private UIInput m_uiInputPetName = null;
	[SerializeField] private UILabel m_uiLabelBgTitle = null;

	[SerializeField]private GameObject m_SendObj	  = null;


	IEnumerator Start ()
	{
		TableData.TebleManager tb = TableData.TebleManager.Instance;

		while( !tb.bLoading ){
			yield return null;
		}

		SetNameDataLabel();
	}


	void Update ()
	{
	}


	/// <summary>
	/// 名前設定
	/// </summary>
	public void SetNameDataLabel(){
		Applications app = Applications.Instance;
		TableData.SystemMsgTableDataManager sm = TableData.SystemMsgTableDataManager.Instance;

		m_uiInputSurName.value	= app.AppUserData.strSurName;
		m_uiInputName.value		= app.AppUserData.strFirstName;
		m_uiInputPetName.value	= app.AppUserData.strPetName;

		Debug.Log("Pet:" + m_uiInputPetName.value + " " + app.AppUserData.strPetName);

		// The default title is the table message. Once the key exists it becomes surname, a space,
		// then first name, so surname A and first name B show "A B".
		string strChangeMsg = sm.GetData("entry_name_none").strMsg;
		Debug.LogWarning( "名前の入力状況:" + SingletonMonoBehaviour<Applications>.Instance.AppUserData.ConfigCheck() + " " + SingletonMonoBehaviour<Applications>.Instance.AppUserData.bNameFlag );

		if (PlayerPrefs.HasKey("FirstNameEntry"))
		{
			strChangeMsg = app.AppUserData.strSurName + " " + app.AppUserData.strFirstName;
		}

		m_uiLabelBgTitle.text = strChangeMsg;

	}

	/// <summary>
	/// Returns false and changes nothing if any input is null or empty. Otherwise it copies the
	/// inputs, sets the key only on the first success, saves, sends NameChange to m_SendObj if one
	/// is assigned, and returns true.
	/// </summary>
	public bool SaveNameSetting(){
		bool bSave = false;
		if (!string.IsNullOrEmpty(m_uiInputName.value) &&
		    !string.IsNullOrEmpty(m_uiInputSurName.value) &&
		    !string.IsNullOrEmpty(m_uiInputPetName.value))
		{
			Applications app = Applications.Instance;

			app.AppUserData.strFirstName 		= m_uiInputName.value;
			app.AppUserData.strSurName	 		= m_uiInputSurName.value;
			app.AppUserData.strPetName	 		= m_uiInputPetName.value;

			if (!PlayerPrefs.HasKey("FirstNameEntry"))
			{
				PlayerPrefs.SetInt("FirstNameEntry", 1);
				PlayerPrefs.Save();
			}
			
			app.SavePlayerNameData();

			if (m_SendObj != null)
			{
				m_SendObj.SendMessage("NameChange");
			}
			bSave = true;
		}
		return bSave;
	}
}
