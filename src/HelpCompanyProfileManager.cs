using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//ヘルプ
public class HelpCompanyProfileManager : MenuBaseManager {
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
		yield return StartCoroutine( OpenAnimation(MenuBaseManager.eAnimeType.ALL) );
	}
	/// <summary>
	/// 閉じいてるアニメーション.
	/// </summary>
	public IEnumerator CloseWindow()
	{
		yield return StartCoroutine( CloseAnimation(MenuBaseManager.eAnimeType.ALL) );
		// Deactivated only after the close animation, or the animation would be cut off.
		gameObject.SetActive(false);
	}

	public void OnClickCloseButton()
	{
		StartCoroutine(CloseWindow());
	}
}
