/*
 * Help window that is hidden after Start and shown with the full open animation by OpenWindow.
 * When the close button is pressed, it is hidden again after the close animation.
 */
using UnityEngine;
using System.Collections;

public class HelpWinManager : MenuBaseManager
{

    // Use this for initialization
    private void Start()
    {
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public IEnumerator OpenWindow()
    {
        gameObject.SetActive(true);
        yield return StartCoroutine(OpenAnimation(eAnimeType.ALL));
    }

    public IEnumerator CloseWindow()
    {
        yield return StartCoroutine(CloseAnimation(eAnimeType.ALL));
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 閉じるボタンを押したら
    /// </summary>
    public void OnClickCloseButton()
    {
        StartCoroutine(CloseWindow());
    }
}
