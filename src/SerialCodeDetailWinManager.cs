/*
 * Detail window for one serial code. OpenWindow only logs an error and yields once, without
 * showing anything. CloseWindow runs the alpha-only close animation and then deactivates the
 * object, and the close button starts it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TableData;

public class SerialCodeDetailWinManager : MenuBaseManager 
{
	#region 変数

	[SerializeField] private UILabel m_uiLabelInfo;	//管理番号

	#endregion

	#region 標準関数

	//初期化
	void Start () 
	{

	}
	
	//動作
	void Update () 
	{
	}

	#endregion

	#region メソッド

	//ウィンドウを開く
	public IEnumerator OpenWindow( int iId )
	{

		Debug.LogError( "-----呼ばれてはいけないメソッドが呼ばれた！！！" );
		yield return null;
	}

	//ウィンドウを閉じる
	public IEnumerator CloseWindow()
	{
		yield return StartCoroutine( CloseAnimation( eAnimeType.ALPHA ) );
		this.gameObject.SetActive( false );
	}

	//閉じるボタン
	public void OnClickCloseButton()
	{
		StartCoroutine( CloseWindow() );
	}


	#endregion
}
