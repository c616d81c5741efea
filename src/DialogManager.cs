/*
 * Holds one dialog instance at a time under this object, built from one of three assigned prefabs
 * picked by name.
 */
using UnityEngine;

public class DialogManager : MonoBehaviour
{
	private GameObject m_DialogObject;
	public BaseDialogWindow m_BaseDialogWindow;				//ダイアログウィンドウベースクラス
	private Transform m_DialogWindowTrans;					//ウィンドウ位置情報参照
	/// <summary>
	/// ダイアログオブジェクト
	/// <summary>
	public GameObject DialogObject
	{
		get { return m_DialogObject; }
	}
	/// <summary>
	/// ダイアログオブジェクト
	/// <summary>
	public BaseDialogWindow DialogWindow
	{
		get { return m_BaseDialogWindow; }
	}
	/// <summary>
	/// ダイアログオブジェクト
	/// <summary>
	public Transform DialogWindowTrans
	{
		get { return m_DialogWindowTrans; }
	}
	
	[SerializeField] public GameObject yesNoDialogSet;
	[SerializeField] public GameObject yesNoDialog;
	[SerializeField] public GameObject OkDialogSet;
	
	string m_strPath;

	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void OnDestroy()
	{
		
	}

	void OnApplicationQuit()
	{

	}
	
	/// <summary>
	/// ダイアログオブジェクトのロード
	/// <summary>
	/// <param name="strPrefabName">ウィンドウプレハブの名前/<param>
	public bool LoadDialogWindow( string strPrefabName )
	{
		bool bResult = false;
		// The previous dialog is destroyed even when the name turns out to be unknown; in that
		// case the method returns false and the fields still refer to the destroyed object.
		if( m_DialogObject != null ) {
			Destroy( m_DialogObject );
		}
		GameObject bundleObj = null;
		if( strPrefabName == "YesNoDialogSet" )
		{
			bundleObj = yesNoDialogSet;
		}
		else if( strPrefabName == "YesNoDialog" )
		{
			bundleObj = yesNoDialog;
		}
		else if( strPrefabName == "OkDialogSet" )
		{
			bundleObj = OkDialogSet;
		}
		if( bundleObj != null ) 
		{
			Vector3 vec;
			vec = new Vector3();
			vec = Vector3.zero;
			m_DialogObject = GameObject.Instantiate ( bundleObj, vec, Quaternion.identity ) as GameObject;
			// The instance is renamed DialogWindow, parented here with unit scale, and left
			// inactive until a caller shows it; its BaseDialogWindow and child transform are kept
			// for DialogWindow and SetDialogWindowPos.
			m_DialogObject.name = "DialogWindow";
			m_DialogObject.transform.parent = transform;
			m_DialogObject.transform.localScale = Vector3.one;
			
			m_BaseDialogWindow = m_DialogObject.GetComponent<BaseDialogWindow>();
			m_DialogWindowTrans = m_DialogObject.transform.FindChild("DialogWindow");
			m_DialogObject.SetActive(false);
			bResult = true;
		}

		return bResult;

	}
	
	/// <summary>
	/// ダイアログオブジェクトの削除
	/// <summary>
	public void DialogWindowDestroy()
	{
		Destroy( m_DialogObject );
	}

	public void SetDialogWindowPos( Vector3 vPos )
	{
		// Needs a successful LoadDialogWindow first, since the child transform is only found
		// there.
		m_DialogWindowTrans.localPosition = vPos;
	}
}
