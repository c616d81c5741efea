using UnityEngine;
using System.Collections;

public class HelpTermsManager : MenuBaseManager {

	// Use this for initialization
	void Start () {

		// The window starts hidden and is shown only by OpenWindow.
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// 開く
	/// </summary>
	/// <returns>The window.</returns>
	public IEnumerator OpenWindow()
	{
		gameObject.SetActive(true);

		yield return StartCoroutine(OpenAnimation(eAnimeType.ALL));
	}
	
	/// <summary>
	/// 閉める
	/// </summary>
	/// <returns>The window.</returns>
	public IEnumerator CloseWindow()
	{
		// It is hidden only after the close animation ends, so the animation can be seen.
		yield return StartCoroutine(CloseAnimation(eAnimeType.ALL));;

		gameObject.SetActive(false);
	}

	public void OnClickCloseButton()
	{
		StartCoroutine(CloseWindow());
	}





}
