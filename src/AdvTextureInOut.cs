/*
 * Fade component for a UITexture picture; besides the inherited animation, ShowHide jumps the
 * texture straight to the end alpha of the fade-in or fade-out tween.
 */
using UnityEngine;


/// <summary>
/// 立ち絵フェードクラス
/// </summary>
public class AdvTextureInOut : PopupAlphaAnimation
{
	//	UITextureバージョン
	// 変数宣言
	private UITexture m_uiTexture = null;	

	//----------------------------------
	// 開始時実行
	//----------------------------------
	void Awake ()
	{
		base.Awake();
		
		// コンポーネントを取る
		m_uiTexture = gameObject.GetComponent<UITexture>();
	}

	void Start ()
	{
	}

	void Update ()
	{
	}

	//-----------------------------------------
	// 表示・非表示処理
	//-----------------------------------------
	public void ShowHide(bool bShow)
	{
		// Index 0 is the show tween and index 1 the hide tween.
		int i = 1;
		if (bShow)
		{
			i = 0;
		}
		// 透明度を取る
		Color color = m_uiTexture.color;
		// 透明度を設定
		color.a = tweenAlphaFade[i].to;
		// 色を設定
		m_uiTexture.color = color;
	}
}
