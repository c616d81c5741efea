using UnityEngine;

/// <summary>
/// フッターボタンの拡大縮小
/// </summary>
public class FooterButtonAction : MonoBehaviour
{
	[SerializeField]	private GameObject	m_GameObj	= null;

	private TweenScale[] m_TweenScales;				//TweenScale管理用配列

	/// <summary>
	/// Only IN and OUT are valid for FadeStart. NONE (-1) cannot be used as an index.
	/// </summary>
	public enum FadeInOut
	{
		NONE = -1,
		IN = 0,
		OUT,
	}

	void Start ()
	{
		// The component order on m_GameObj matters: index 0 is played for IN and index 1 for OUT.
		m_TweenScales = m_GameObj.GetComponents<TweenScale>();
	}


	void Update ()
	{
	}

	/// <summary>
	/// プレスされた時に実行
	/// </summary>
	void OnPress( bool isDown )
	{
		if (this.enabled)
		{
			if (isDown)
			{
				FadeStart(FadeInOut.IN);		//IN
			}
			else
			{
				FadeStart(FadeInOut.OUT);		//OUT
			}
		}
	}

	/// <summary>
	/// TweenScale再生関数
	/// </summary>
	/// <param name="FadeType"></param>
	public void FadeStart( FadeInOut FadeType ){
		//ゲームオブジェクトアクティブ化
		gameObject.SetActive(true);

		//TweenScaleリセット
		m_TweenScales[(int)FadeType].ResetToBeginning();

		//TweenScale再生
		m_TweenScales[(int)FadeType].Play(true);
	}
}
