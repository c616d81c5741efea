/*
 * Base for dialog windows; it fades them using the TweenAlpha components on its child named
 * DialogWindow.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ダイアログ生成ベース
/// <summary>
public class BaseDialogWindow : MonoBehaviour
{
	public enum FadeInOut
	{
		NONE = -1,
		IN = 0,
		OUT = 1,
	}
	
	public enum SelectType
	{
		NONE,
		OK,
		YES,
		NO,
		ALL,
	}
	
	public enum eType
	{
		TITLE,
		NONE,
	}
	
	private TweenAlpha[] m_TweensMove;					//アルファブレンドを実行するオブジェクト
	
	// Use this for initialization
	void Awake () 
	{
		// Index 0 must be the fade-in tween and index 1 the fade-out, to match FadeInOut.IN and
		// OUT; NONE (-1) is out of range.
		m_TweensMove = transform.FindChild("DialogWindow").GetComponents<TweenAlpha>();
	}

	void Start () 
	{
	
	}
	void Update () 
	{

	}
	
	/// <summary>
	/// フェードを開始する
	/// <summary>
	/// <param name="fTime">アニメーションの時間/<param>
	public IEnumerator FadeStart( FadeInOut FadeType, float fTime = 0.2f )
	{
		gameObject.SetActive(true);
		m_TweensMove[(int)FadeType].ResetToBeginning();
		m_TweensMove[(int)FadeType].duration = fTime;
		
		m_TweensMove[(int)FadeType].Play(true);
		
		yield return null;
		while(true)
		{
			// Ends once the tween disables itself at its finish or has been destroyed.
			if(m_TweensMove[(int)FadeType] == null || m_TweensMove[(int)FadeType].enabled == false)
			{
				break;
			}
			
			yield return null;
		}
	}

	public void SetActive( bool bActive )
	{
		gameObject.SetActive( bActive );
	}
}
