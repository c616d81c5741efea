/*
 * Shows the intimacy window for the current character. The slider shows the user's total intimacy
 * divided by the character's maximum. The text and face image come from the highest intimacy tier
 * whose threshold that total reaches, and the open animation plays once the image has loaded.
 * Start caches the slider's collider and hides the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TableData;

public class AdvFriendlyWinManager : AdvMenuBaseWindow
{
	[SerializeField]
	private UILabel		m_uiLabelInfo	;//!< テキスト 
	[SerializeField]
	private UILabel		m_uiLabelName	;//!< 名前 
	[SerializeField]
	private UITexture	m_uiTextureChara;//!< キャラテクスチャ 
	[SerializeField]
	private UISlider	m_uiSlider		;//!< スライダー 
	private	BoxCollider	m_SliderBoxCollider;//!< スライダーのボックスコライダー 

	/**
	 * スタート
	 * @param なし
	 * @return なし
	 */
    void Start ()
	{
		// Cached so SetOpenWindow can disable it.
		m_SliderBoxCollider	=	m_uiSlider.GetComponent< BoxCollider >();
		gameObject.SetActive(false);
    }

	/**
	 * 毎フレーム処理
	 * @param なし
	 * @return なし
	 */
	void Update ()
	{

	}

	/**
	 * 親密度画面開く
	 * @param なし
	 * @return Coroutine
	 */
	public	IEnumerator	SetOpenWindow()
	{
		gameObject.SetActive( true );
		//! ヒロインテキストと名前
		int		iCount	=	0;
		int		iId		=	SingletonMonoBehaviour<Applications>.Instance.AppUserData.iCharId;
		var		Data	=	CharaInfoTableDataManager.Instance.GetData( iId );
		if( null != Data )
		{
			float	fNum		=	SingletonMonoBehaviour<Applications>.Instance.AppUserData.iIntimacyAll;
			// Starting below zero lets a tier with threshold 0 qualify.
			float	fNum_Min	=	-1.0f;
			// fNum is a float, so the division is not truncated; 30 of 120 gives 0.25.
			m_uiSlider.value	=	fNum / Data.iIntimacyMaxNum ;
			//! テキスト
			foreach( var item in CharaIntimacyInfoTableDataManager.Instance.Data )
			{
				// Keeps the row with the largest threshold not above fNum; with thresholds 0, 50
				// and 100 and a total of 70, the 50 row wins. If no row qualifies, row 0 is used.
				if( fNum >= item.Value.iIntimacyNum[ iId ] && fNum_Min < item.Value.iIntimacyNum[ iId ] )
				{
					iCount		=	item.Key;
					fNum_Min	=	item.Value.iIntimacyNum[ iId ];
				}
			}
			m_uiLabelName.text	=	Data.strCharaName;
			m_uiLabelInfo.text	=	CharaIntimacyInfoTableDataManager.Instance.GetData( iCount ).strSerif[ iId ];
			//! 顔画像の取得
			string			tImage		=	CharaIntimacyInfoTableDataManager.Instance.GetData( iCount ).strImage[ iId ];
			// A one-element array acts as the output slot that the loading coroutine fills.
			Texture2D[]		tTexture	=	new Texture2D[ 1 ];
			yield return StartCoroutine( AssetBundleManager.Load< Texture2D >( tImage, tTexture, false, false ) );
			// If loading yields nothing, the previous texture stays on screen.
			if( null != tTexture[ 0 ] )
			{
				m_uiTextureChara.mainTexture	=	tTexture[ 0 ];
			}
		}
		else
		{
			// With no character row, the slider is emptied and the labels and image are left
			// unchanged.
			m_uiSlider.value	=	0;
		}
		// The slider is for display only, so its collider is turned off to stop input.
		m_SliderBoxCollider.enabled	=	false ;
		
		//! 開く
		yield return StartCoroutine( OpenWindow() );
	}

	/**
	 * 閉じる選択時の動作
	 * @param なし
	 * @return Coroutine
	 */
	private	IEnumerator	ClickCloseWindow()
	{
		yield return StartCoroutine( CloseWindow() );
		gameObject.SetActive( false );
	}

	/**
	 * 閉じるボタン選択時の動作
	 * @param なし
	 * @return なし
	 */
	public 	void	OnClickCloseButton()
	{
		StartCoroutine( ClickCloseWindow() );
	}
}
