using UnityEngine;
using System.Collections;

//ヘルプ
public class HelpHowToPlayManager : MenuBaseManager {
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
		// Deactivate after the animation so it plays fully.
		gameObject.SetActive(false);
	}

	public void OnClickCloseButton()
	{
		StartCoroutine(CloseWindow());
	}
}
