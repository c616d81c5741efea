using System.Collections;
using UnityEngine;

/// <summary>
/// Plays TweenRotation components indexed by FadeInOut, with IN first and OUT second in component
/// order.
/// </summary>
public class PopupRotAnimation : MonoBehaviour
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
	
	private TweenRotation[] m_TweenRot;
	
	// アニメ再生終わり  スタートで落として　エンドで建てる
	private bool m_bIsEnd;		// アニメの終了判定
	public bool IsEnd{ get{ return m_bIsEnd; } }
	
	/// <summary>
	/// Tweenコンポーネント取得
	/// </summary>
	private void Awake()
	{
		m_TweenRot = gameObject.GetComponents<TweenRotation>();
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
		//これをつけとかないとタイムスケールが2で回した場合最初の1回に作動画しない
		gameObject.SetActive( true );
		//最初に戻す
		m_TweenRot[ (int)FadeType ].ResetToBeginning();
		//上書きの時間が指定されていたらアサインする
		if( fTime > 0f )
		{
			// Unlike the alpha and position animations, no time scale adjustment is made here.
			m_TweenRot[ (int)FadeType ].duration = fTime; 
		}
		
		m_TweenRot[ (int)FadeType ].Play( true );
		
		// TweenRotationが作動中の間ここを通る
		while( m_TweenRot[ (int)FadeType ].enabled == true )
		{
			yield return null;
		}
		// 再生し終わったよ
		m_bIsEnd = true;
	}
}
