using System.Collections;
using UnityEngine;

/// <summary>
/// Plays TweenPosition components indexed by FadeInOut, with IN first and OUT second in component
/// order.
/// </summary>
public class PopupPosAnimation : MonoBehaviour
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
	
	private TweenPosition[] m_TweenPos;
	// timescale補正前の再生時間
	private float[] m_BaseDuration;
	
	// アニメ再生終わり  スタートで落として　エンドで建てる
	private bool m_bIsEnd;		// アニメの終了判定
	public bool IsEnd{ get{ return m_bIsEnd; } }
	
	/// <summary>
	/// Tweenコンポーネント取得
	/// </summary>
	private void Awake()
	{
		m_TweenPos = gameObject.GetComponents<TweenPosition>();
		m_BaseDuration = new float[ m_TweenPos.Length ];
		for( int i = 0; i < m_TweenPos.Length; i++ )
		{
			m_BaseDuration[ i ] = m_TweenPos[ i ].duration;
		}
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
		m_TweenPos[ (int)FadeType ].ResetToBeginning();
		//上書きの時間が指定されていたらアサインする
		if( fTime > 0f )
		{
			m_BaseDuration[ (int)FadeType ] = fTime;
		}
		m_TweenPos[ (int)FadeType ].duration = m_BaseDuration[ (int)FadeType ];
		//アニメーション用の時間がtimescaleで動かないので足す
		if( Time.timeScale > 1f )
		{
			// Same rule as in the alpha animation: the duration is divided by time scales above 1,
			// starting from the unscaled duration on every call.
			m_TweenPos[ (int)FadeType ].duration = m_BaseDuration[ (int)FadeType ] / Time.timeScale;
		}
		
		m_TweenPos[ (int)FadeType ].Play( true );
		
		// TweenPositionが作動中の間ここを通る
		while( m_TweenPos[ (int)FadeType ].enabled == true )
		{
			yield return null;
		}
		// 再生し終わったよ
		m_bIsEnd = true;
	}

	/// <summary>
	/// ここで描写位置を決める
	/// </summary>
	public void PosChange( FadeInOut FadeType )
	{
		if( m_TweenPos != null )
		{
			// Jumps straight to the tween's end position, with no animation.
			gameObject.transform.localPosition = m_TweenPos[ (int)FadeType ].to;
		}
	}
}
