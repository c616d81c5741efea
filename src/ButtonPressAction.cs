/*
 * Plays scale tweens when a button is pressed and released. TweenScale index 0 is used on press
 * and index 1 on release, and bIsEnd reports when the release tween has finished.
 */
using UnityEngine;
using System.Collections;

/*===================================================
	ボタンを押されたときのアクション
===================================================*/
public class ButtonPressAction : MonoBehaviour
{
	public enum FadeInOut
	{
		NONE = -1,
		IN = 0,
		OUT = 1,
	}

	private enum eType
	{
		ALL,
		ONLY,
		NONE,
	}

	[SerializeField] private GameObject m_ScaleObject;
	private TweenScale[] m_TweenScales;

	[SerializeField] private eType m_eType = eType.NONE;
	private bool m_bIsEnd;

	public bool bIsEnd 
	{
		get{return m_bIsEnd;}
	}
	// Use this for initialization
	void Start () 
	{
		if( m_ScaleObject != null )
		{
			m_TweenScales = m_ScaleObject.GetComponents<TweenScale>();
		}
		else
		{
			m_TweenScales = gameObject.GetComponents<TweenScale>();
		}
		// With fewer than two tweens on the scale object, the UIButton's tween target is searched
		// instead; ONLY is set when exactly two are found there, otherwise the serialized type is
		// kept.
		if( m_TweenScales.Length < 2 )
		{
			GameObject obj = gameObject.GetComponent<UIButton>().tweenTarget;
			m_TweenScales = obj.GetComponents<TweenScale>();
			if( m_TweenScales.Length == 2 )
			{
				m_eType = eType.ONLY;
			}
		}
		else
		{
			m_eType = eType.ALL;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnPress( bool isDown ) 
	{ 
		if( enabled ) 
		{ 
			if( isDown )
			{
                StartCoroutine( FadeStart( FadeInOut.IN ) );
			}
			else
			{
				// Cleared on release and set again by FadeStart once the release tween stops.
				m_bIsEnd = false;
				StartCoroutine( FadeStart( FadeInOut.OUT ) );
			}
		} 
	}
	
	public IEnumerator FadeStart( FadeInOut FadeType )
	{
		if( m_eType != eType.NONE )
		{
			gameObject.SetActive(true);
			m_TweenScales[(int)FadeType].ResetToBeginning();
			m_TweenScales[(int)FadeType].Play(true);
			
			if( FadeType == FadeInOut.OUT )
			{
				while( m_TweenScales[(int)FadeType].enabled )
				{
					yield return null;
				}
				m_bIsEnd = true;
			}
		}
	}
}
