/*
 * Plays the title intro: loads and loops bgm001, fades the background and key visual in together,
 * then brings in the logo and finally the button one after the other. Pressing new game fades out
 * everything except the background, then asks the application to jump to TOP_TO_HOME.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class TitleScene : BaseScene
{
	[SerializeField]
	private PopupAlphaAnimation	m_BgInOut = null;
	[SerializeField]
	private	PopupAlphaAnimation	m_KeyVisualInOut = null;
	[SerializeField]
	private	PopupAlphaAnimation	m_TitleLogoInOut = null;
	[SerializeField]
	private	PopupAlphaAnimation	m_ButtonInOut = null;

	IEnumerator Start()
	{
		StartOn();

		string strFileName = "bgm001";

		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadBGM( strFileName ) );
		yield return StartCoroutine ( AssetBundleManager.UpdateTimeStamp( strFileName ) );
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM( strFileName, true );


		StartCoroutine( m_BgInOut.FadeStart( PopupAlphaAnimation.FadeInOut.IN ) );
		StartCoroutine( m_KeyVisualInOut.FadeStart( PopupAlphaAnimation.FadeInOut.IN ) );

		while( !m_BgInOut.IsEnd )
		{
			yield return null;
		}
		while( !m_KeyVisualInOut.IsEnd )
		{
			yield return null;
		}
		// The logo waits for both earlier fades and the button waits for the logo, so the button
		// appears last and StartOff runs only once it is fully shown.
		yield return StartCoroutine( m_TitleLogoInOut.FadeStart( PopupAlphaAnimation.FadeInOut.IN ) );
		yield return StartCoroutine( m_ButtonInOut.FadeStart( PopupAlphaAnimation.FadeInOut.IN ) );

		StartOff();
	}

	// Update is called once per frame
	void Update()
	{

	}

	private IEnumerator SceneJump()
	{
		StartCoroutine( m_KeyVisualInOut.FadeStart( PopupAlphaAnimation.FadeInOut.OUT ) );
		StartCoroutine( m_TitleLogoInOut.FadeStart( PopupAlphaAnimation.FadeInOut.OUT ) );
		StartCoroutine( m_ButtonInOut.FadeStart( PopupAlphaAnimation.FadeInOut.OUT ) );

		while( !m_KeyVisualInOut.IsEnd )
		{
			yield return null;
		}
		while( !m_TitleLogoInOut.IsEnd )
		{
			yield return null;
		}
		while( !m_ButtonInOut.IsEnd )
		{
			yield return null;
		}

		// The background is left as it is; the jump is requested only after all three fades report
		// IsEnd.
		m_App.SendMessage( "SceneJump", SceneID.TOP_TO_HOME );
	}

	public void OnClickNewGame()
	{
		StartCoroutine( SceneJump() );
	}
}
