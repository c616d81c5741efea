/*
 * A notice window that hides itself at start and activates itself before running the full open
 * animation. Closing runs the animation first and then deactivates the object, and the close
 * button starts that close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NoticeWinManager : MenuBaseManager 
{
	#region 変数
	#endregion

	#region 標準関数

	//初期化
	void Start () 
	{
		this.gameObject.SetActive( false );
	}
	
	//動作
	void Update () 
	{
	}

	#endregion

	#region メソッド

	//ウィンドウを開く
	public IEnumerator OpenWindow()
	{			
		this.gameObject.SetActive( true );
		yield return StartCoroutine( OpenAnimation() );
	}

	//ウィンドウを閉じる
	public IEnumerator CloseWindow()
	{
		yield return StartCoroutine( CloseAnimation() );
		this.gameObject.SetActive( false );
	}

	//閉じるボタン
	public void OnClickCloseButton()
	{
		StartCoroutine( CloseWindow() );
	}
	
	#endregion
}
