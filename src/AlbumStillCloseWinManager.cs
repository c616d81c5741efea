/*
 * Drives the top and bottom bars of the still viewer's close overlay and places its belts and back
 * button for portrait or landscape. OpenWinodw and CloseWIndow start both PopupPosAnimation fades
 * together and wait until both report IsEnd, then set IsEnd and bOpen. SetStatus picks the belt
 * and button positions from m_fClosePosW and m_fClosePosH.
 */
using System.Collections;
using UnityEngine;

public class AlbumStillCloseWinManager : MonoBehaviour
{
	public enum eVH
	{
		VERTICALLY,
		HORIZONTALLY,
	}

	//////////////////////////
	// define
	//--------------------------
	// SerializeField 変数
	//--------------------------
	[SerializeField]protected PopupPosAnimation	m_TopInOut				;
	[SerializeField]protected PopupPosAnimation	m_ButtomInOut			;
	[SerializeField]private GameObject[]		m_BeltObj				;
	[SerializeField]private GameObject			m_BackButtonObj			;
	[SerializeField]private float				m_fClosePosW = 325f		;
	[SerializeField]private float				m_fClosePosH = 617f		;


	//--------------------------
	// private変数
	//--------------------------
	private bool		m_bIsEnd			;
	private bool		m_bOpen				;

	//---------------------------------------------------------------------------------
	/*!
	 * @brief 終了判定
	 */
#region 終了判定 IsEnd

	public bool IsEnd
	{
		get {return (m_bIsEnd);}
	}             
                  
	public bool bOpen
	{
		get {return (m_bOpen);}
	}             

#endregion
	//---------------------------------------------------------------------------------
	/*!
	 * @brief 開始した時に1度だけ実行
	 */
#region 開始 Start()

	void Start()
	{
	}

#endregion
	//---------------------------------------------------------------------------------
	/*!
	 * @brief 更新                                               
	 */
#region 更新 Update()

	void Update()
	{

	}

#endregion
	//---------------------------------------------------------------------------------
	/*!
	 * @brief ウインドウが開く
	 * @return System.Collections.IEnumerator	コルーチン管理
	 */
#region ウインドウが開く OpenWinodw()

	public IEnumerator OpenWinodw()
	{
		m_bIsEnd = false;

		// アニメーション開始
		StartCoroutine(m_TopInOut.FadeStart(PopupPosAnimation.FadeInOut.IN , 0f ));
		StartCoroutine(m_ButtomInOut.FadeStart(PopupPosAnimation.FadeInOut.IN , 0f ));

		// アニメーションの終了とシーン移行
		while (!m_TopInOut.IsEnd){yield return null;}
		while (!m_ButtomInOut.IsEnd){yield return null;}
		
		m_bIsEnd = true;
		m_bOpen = true;
	}

#endregion
	//---------------------------------------------------------------------------------
	/*!
	 * @brief ウインドウが閉じる
	 * @return System.Collections.IEnumerator	コルーチン管理
	 */
#region ウインドウが閉じる CloseWIndow()

	public IEnumerator CloseWIndow()
	{
		m_bIsEnd = false;

		// アニメーション開始
		StartCoroutine(m_TopInOut.FadeStart(PopupPosAnimation.FadeInOut.OUT , 0f ));
		StartCoroutine(m_ButtomInOut.FadeStart(PopupPosAnimation.FadeInOut.OUT , 0f ));

		// アニメーションの終了とシーン移行
		while (!m_TopInOut.IsEnd){yield return null;}
		while (!m_ButtomInOut.IsEnd){yield return null;}

		m_bIsEnd = true;
		
		m_bOpen = false;
	}

#endregion

	//---------------------------------------------------------------------------------
	/*!
	 * @brief セットステータス
	 * @param[in]	eVH	set	
	 */
#region セットステータス SetStatus

	public void SetStatus( eVH set )
	{
		// With the default field values, VERTICALLY puts the belts at y ±617 with x scale 1 and
		// the button at (325, 617). Any other value swaps the two numbers, giving belts at y ±325
		// with x scale 2 and the button at (617, 325).
		switch( set )
		{
		case eVH.VERTICALLY:
			SetBeltPosSize(m_fClosePosH, 1.0f );
			SetPosButton(m_fClosePosW, m_fClosePosH );
			break;
		default:
			SetBeltPosSize(m_fClosePosW, 2.0f );
			SetPosButton(m_fClosePosH, m_fClosePosW );
			break;
		}
	}	
	
	private void SetBeltPosSize( float fPos, float fSize )
	{
		// Needs at least two belts. Belt 0 goes to +fPos and belt 1 to -fPos, with belt 1 also
		// taking belt 0's x and z, and every belt gets the same scale.
		Vector3 vPos = m_BeltObj[0].transform.localPosition;
		vPos.y = fPos;
		m_BeltObj[0].transform.localPosition = vPos;
		vPos.y = -fPos;
		m_BeltObj[1].transform.localPosition = vPos;

		Vector3 vSize = new Vector3( fSize, 1f, 1f );
		for( int i = 0; i < m_BeltObj.Length; i++ )
		{
			m_BeltObj[i].transform.localScale = vSize;
		}
	}

	private void SetPosButton( float fPosX, float fPosY )
	{
		Vector3 vPos = m_BackButtonObj.transform.localPosition;
		vPos.x = fPosX;
		vPos.y = fPosY;
		m_BackButtonObj.transform.localPosition = vPos;
	}

#endregion

}
