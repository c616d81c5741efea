using System.Collections;
using UnityEngine;

/// <summary>
/// Plays TweenAlpha components indexed by FadeInOut; the object must carry the IN tween first and
/// the OUT tween second, in component order.
/// </summary>
public class PopupAlphaAnimation : MonoBehaviour
{
	/// <summary>
	/// フェードの種類
	/// </summary>
	public enum FadeInOut
	{
		NONE	= -1,	// 空
		IN,				// 表示
		OUT,			// 非表示
	};

	protected TweenAlpha[] tweenAlphaFade;
	// timescale補正前の再生時間
	private float[] m_BaseDuration;
	private UISprite uiSpriteBase;
	private UITexture uiTextBase;

	// アニメ再生終わり  スタートで落として　エンドで建てる
	private bool m_bIsEnd;		// アニメの終了判定
	public bool IsEnd{ get{ return m_bIsEnd; } }

	/// <summary>
	/// Tweenコンポーネント取得
	/// </summary>
	public void Awake()
	{
		tweenAlphaFade = gameObject.GetComponents<TweenAlpha>();
		m_BaseDuration = new float[ tweenAlphaFade.Length ];
		for( int i = 0; i < tweenAlphaFade.Length; i++ )
		{
			m_BaseDuration[ i ] = tweenAlphaFade[ i ].duration;
		}
		uiSpriteBase = gameObject.GetComponent<UISprite>();
		uiTextBase = gameObject.GetComponent<UITexture>();
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start() 
	{
	}
	
	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
	}

	/// <summary>
	/// アニメ開始
	/// </summary>
	public IEnumerator FadeStart( FadeInOut FadeType, float fTime = 0f )
	{
		// まだ再生し終わってないよ( copyより)
		m_bIsEnd = false;
		//最初に戻す
		tweenAlphaFade[ (int)FadeType ].ResetToBeginning();
		//上書きの時間が指定されていたらアサインする
		if( fTime > 0f )
		{
			m_BaseDuration[ (int)FadeType ] = fTime;
		}
		tweenAlphaFade[ (int)FadeType ].duration = m_BaseDuration[ (int)FadeType ];
		//アニメーション用の時間がtimescaleで動かないので足す
		if( Time.timeScale > 1f )
		{
			// With a time scale above 1 the duration is divided, e.g. 0.4 s at timeScale 2 becomes
			// 0.2 s, starting from the unscaled duration on every call.
			tweenAlphaFade[ (int)FadeType ].duration = m_BaseDuration[ (int)FadeType ] / Time.timeScale;
		}

		tweenAlphaFade[ (int)FadeType ].Play( true );

		// TweenAlphaが作動中の間ここを通る
		while( tweenAlphaFade[ (int)FadeType ].enabled == true )
		{
			yield return null;
		}
		// 再生し終わったよ
		m_bIsEnd = true;
	}

	/// <summary>
	/// 0 絶対値で非表示にする エフェクトなしで表示する FadeType はフェードタイプのほうの IN OUTを指定
	/// </summary>
	public void ShowHide( FadeInOut FadeType )
	{
		if( uiSpriteBase != null )
		{
			Color cData = uiSpriteBase.color;
			// Sets alpha straight to the tween's end value; a sprite takes priority over a
			// texture.
			cData.a = tweenAlphaFade[ (int)FadeType ].to;
			uiSpriteBase.color = cData;
		}
		else if( uiTextBase != null )
		{
			Color cData = uiTextBase.color;
			cData.a = tweenAlphaFade[ (int)FadeType ].to;
			uiTextBase.color = cData;
		}
	}

	/// <summary>
	/// トゥイーンを絶対止める処理（アクション終了）
	/// </summary>
	public void Kill( FadeInOut FadeType )
	{
		tweenAlphaFade[ (int)FadeType ].StopAllCoroutines();
		tweenAlphaFade[ (int)FadeType ].enabled = false;
		m_bIsEnd = true;
	}
}
