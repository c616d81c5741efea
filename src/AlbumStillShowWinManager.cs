/*
 * Shows one album still full screen, either as a fixed portrait view or as a rotatable landscape
 * view with pinch zoom and bounded dragging. OpenWindow hides the surrounding UI, loads the
 * texture through ChangeStill (which sets m_bRotScreen), plays the open animation, then enables
 * the close collider and multi-touch. Update resizes the texture and UIRoot when the device
 * orientation changes and handles the pinch, while OnPress and OnDrag move the image. A tap closes
 * the window through CloseEnd, except the tap that ends a pinch, which m_eTwoTapState absorbs.
 */
using System.Collections;
using UnityEngine;

public class AlbumStillShowWinManager : AlbumBaseWindow
{
	private enum eTwoTapState
	{
		TAP,
		RELEASE,
		END,
	}

	//--------------------------
	// SerializeField
	//--------------------------
	[SerializeField]private UITexture 	m_StillTexture			;
	[SerializeField]private GameObject	StillObj				;
	[SerializeField]private BoxCollider	m_CloseButtonInBoxCollider;
	[SerializeField]private GameObject	m_SendObj				;
	[SerializeField]private UIRoot		m_uiRoot				;
	[SerializeField]private FooterButtons	m_FooterButton		;
	[SerializeField]private GameObject[]	m_ShowHideObj		;


	/// <summary>
	/// TAP while two fingers are down, RELEASE once they have lifted, END when idle; OnClick turns
	/// RELEASE into END instead of closing.
	/// </summary>
	private eTwoTapState					m_eTwoTapState = eTwoTapState.END;
	private bool							m_bRotScreen;
	// マルチタッチ
	private	float							m_fOldDist;
	/// <summary>
	/// Current zoom applied to StillObj; a pinch keeps it between 1 and 3, and StillReset sets it
	/// to 1.
	/// </summary>
	private	float 							m_Size; 
	private	bool							m_bPit;

	/// <summary>
	/// Pointer position at press and the texture's offset from it, which OnDrag uses to move the
	/// texture with the pointer.
	/// </summary>
	private Vector3 screenPoint;
	private Vector3 offset;

	//---------------------------------------------------------------------------------
	/*!
	 * @brief 開始
	 */
	void Start()
	{
		// The close collider stays off until OpenWindow has finished its animation.
		m_CloseButtonInBoxCollider.enabled	= false;
	}

	void SetStillScale( float fSize )
	{
		Vector3 vSize = StillObj.transform.localScale;
		vSize.x = fSize;
		vSize.y = fSize;
		StillObj.transform.localScale = vSize;
	}

	//---------------------------------------------------------------------------------
	/*!
	 * @brief 更新
	 */
	void Update()
	{
		if( m_bRotScreen == true )
		{
			if (Screen.orientation == ScreenOrientation.LandscapeLeft ||
				Screen.orientation == ScreenOrientation.LandscapeRight)
			{
				// Runs once per change into landscape. The width becomes SCREEN_H, the height
				// keeps the aspect ratio truncated to int, and UIRoot's manual size is swapped to
				// match.
				if( m_StillTexture.width != m_StillTexture.mainTexture.width )
				{
					float fRete = (float)StaticDataInfo.SCREEN_H/(float)m_StillTexture.mainTexture.width;
					m_StillTexture.width	= (int)((float)(m_StillTexture.mainTexture.width)*fRete);
					m_StillTexture.height	= (int)((float)(m_StillTexture.mainTexture.height)*fRete);

					m_uiRoot.manualWidth	= StaticDataInfo.SCREEN_H;
					m_uiRoot.manualHeight	= StaticDataInfo.SCREEN_W;
				}

				if (Input.touchCount >= 2)
				{
					if( m_eTwoTapState == eTwoTapState.END )
					{
						m_eTwoTapState = eTwoTapState.TAP;
					}
					// ２点のベクトルの長さを取る
					Vector2 t0 = Input.GetTouch(0).position;
					Vector2 t1 = Input.GetTouch(1).position;
					float fDist = Vector2.Distance(t0, t1);

					// fDistを比較
					if (!m_bPit)
					{
						m_fOldDist = fDist;
					}

					m_bPit = true;

					// Spreading the fingers by 50 pixels adds 0.5 to the size; pinching in shrinks
					// it.
					m_Size -= (m_fOldDist - fDist) * 0.01F;

					if (m_Size < 1.0f)
					{
						m_Size = 1.0f;
					}

					if (m_Size >= 3.0f)
					{
						m_Size = 3.0f;
					}

					Vector3 sz = StillObj.transform.localScale;
					sz.x = m_Size;
					sz.y = m_Size;

					StillObj.transform.localScale = sz;

					m_fOldDist = fDist;
				}
				else
				{
					if (m_bPit)
					{
						m_bPit = false;
					}
					// With fewer than two touches one of the fingers has ended, so the state moves
					// to RELEASE before a touch that is no longer there would be read.
					if( m_eTwoTapState == eTwoTapState.TAP )
					{
						if( Input.touchCount < 2 ||
							Input.GetTouch(0).phase == TouchPhase.Ended ||
							Input.GetTouch(1).phase == TouchPhase.Ended )
						{
							m_eTwoTapState = eTwoTapState.RELEASE;
						}
					}
				}
			}
			else if( Screen.orientation == ScreenOrientation.Portrait ||
					 Screen.orientation == ScreenOrientation.PortraitUpsideDown )
			{
				// Back in portrait, a texture still sized for landscape is scaled to SCREEN_W
				// wide, and the zoom, position and UIRoot size are restored.
				if( StaticDataInfo.SCREEN_W < m_StillTexture.width )
				{
					float fRete = (float)StaticDataInfo.SCREEN_W/(float)m_StillTexture.mainTexture.width;
					m_StillTexture.width	= (int)(m_StillTexture.mainTexture.width*fRete);
					m_StillTexture.height	= (int)(m_StillTexture.mainTexture.height*fRete);

					StillReset();
				}
			}
		}
	}

	void SetShowHideEtc( bool bShow )
	{
		for( int i = 0; i < m_ShowHideObj.Length; i++ )
		{
			m_ShowHideObj[i].SetActive( bShow );
		}
	}

	/// <summary>
	/// Restores the portrait UIRoot size, a zoom of 1 and a centred texture.
	/// </summary>
	void StillReset()
	{
		m_uiRoot.manualWidth	= StaticDataInfo.SCREEN_W;
		m_uiRoot.manualHeight	= StaticDataInfo.SCREEN_H;

		m_Size = 1.0f;
		SetStillScale( m_Size );

		Vector3 vPos = m_StillTexture.transform.localPosition;
		vPos = Vector3.zero;
		m_StillTexture.transform.localPosition = vPos;

	}

	//---------------------------------------------------------------------------------
	/*!
	 * @brief スティルチェンジ
	 * @param[in]	string	strName　	スティルのファイル名
	 * @return System.Collections.IEnumerator	コルーチン管理
	 */
	IEnumerator ChangeStill( string strName )
	{
		Texture2D[] tData = new Texture2D[1];
		yield return (StartCoroutine(AssetBundleManager.Load<Texture2D>(strName, tData)));
		Texture2D text = tData[0];
		m_StillTexture.mainTexture = text;
		// A still that failed to load stays empty, locked to portrait.
		if( text == null )
		{
			Screen.orientation = ScreenOrientation.Portrait;
			m_bRotScreen = false;
			yield break;
		}

		// A texture at least SCREEN_H - 1 wide is treated as landscape and scaled to SCREEN_W
		// wide, and the screen may rotate. For example, 2000x1000 with a SCREEN_W of 1000 becomes
		// 1000x500. Narrower textures keep their own size and stay in portrait.
		if( StaticDataInfo.SCREEN_H-1 <= text.width )
		{
			float fRete = (float)StaticDataInfo.SCREEN_W/(float)text.width;
			m_StillTexture.width	= (int)((float)(text.width)*fRete);
			m_StillTexture.height	= (int)((float)(text.height)*fRete);

			Screen.orientation = ScreenOrientation.AutoRotation;
			m_bRotScreen = true;
		}
		else
		{
			m_StillTexture.width	= text.width;
			m_StillTexture.height	= text.height;

			Screen.orientation = ScreenOrientation.Portrait;
			m_bRotScreen = false;
		}
	}

	public IEnumerator OpenWindow(string strFileName)
	{
		SetShowHideEtc(false);
		SingletonMonoBehaviour<Applications>.Instance.SetShowHideOuterFrame(false);
		// The still is loaded before the window is activated, so the open animation shows the
		// final image.
		yield return (StartCoroutine(ChangeStill(strFileName)));
		this.gameObject.SetActive(true);
		yield return StartCoroutine(OpenAnimation(AlbumBaseWindow.eAnimeType.ALL));

		m_CloseButtonInBoxCollider.enabled = true;
		//ピンチング許可
		SingletonMonoBehaviour<Applications>.Instance.SetMultiTouch(true);
		Input.multiTouchEnabled = true;
	}

	public override IEnumerator CloseWindow()
	{
		//ピンチング禁止
		SingletonMonoBehaviour<Applications>.Instance.SetMultiTouch(false);
		Input.multiTouchEnabled = false;

		yield return StartCoroutine(CloseAnimation(AlbumBaseWindow.eAnimeType.ALL));
		SetShowHideEtc(true);
		SingletonMonoBehaviour<Applications>.Instance.SetShowHideOuterFrame(true);
		m_CloseButtonInBoxCollider.enabled = false;
		Resources.UnloadUnusedAssets();
	}

	//---------------------------------------------------------------------------------
	/*!
	 * @brief クリック
	 */
	void OnClick()
	{
		if( m_eTwoTapState == eTwoTapState.END )
		{
			StartCoroutine(CloseEnd());
		}
		else if( m_eTwoTapState == eTwoTapState.RELEASE )
		{
			m_eTwoTapState = eTwoTapState.END;
		}
	}

	//---------------------------------------------------------------------------------
	/*!
	 * @brief プレス
	 * @param[in]	bool	isDown　	プレスしたらtrue、プレスをやめたらfalse
	 */
	void OnPress( bool isDown  )
	{
		if (isDown)
		{
			// Only the press is handled; the next press recomputes the offset.
			screenPoint = new Vector3( Input.mousePosition.x, Input.mousePosition.y,
										m_StillTexture.transform.localPosition.z );
			offset = m_StillTexture.transform.localPosition - screenPoint;
		}

	}

	void OnDrag( Vector2 delta )
	{
		// Dragging works only for a rotatable still while the screen is not in portrait.
		if( m_bRotScreen == true )
		{
			if( Screen.orientation != ScreenOrientation.Portrait &&
				Screen.orientation != ScreenOrientation.PortraitUpsideDown )
			{
				float fScreenH = StaticDataInfo.SCREEN_H/2f;
				float fScreenW = StaticDataInfo.SCREEN_W/2f;

				Vector3 curScreenPoint = new Vector3(Input.mousePosition.x , Input.mousePosition.y ,
					m_StillTexture.transform.localPosition.z );
				Vector3 curPosition = curScreenPoint + offset;
				m_StillTexture.transform.localPosition = curPosition;

				
				// Half the scaled texture size is compared with half the landscape screen, whose
				// axes are swapped to SCREEN_H/2 across and SCREEN_W/2 down. The clamps keep the
				// texture edges at or beyond the screen edges. A 1600-wide texture at scale 1 with
				// a SCREEN_H of 1280 can move x only between -160 and 160.
				float fTw = m_StillTexture.transform.localScale.x*m_StillTexture.width/2f;
				float fTh = m_StillTexture.transform.localScale.y*m_StillTexture.height/2f;

				Vector3 vPos = m_StillTexture.transform.localPosition;
				if( -(fTw) > vPos.x-fScreenH )
				{
					vPos.x = -(fTw) + fScreenH;
				}

				if( (fTw) < vPos.x+fScreenH )
				{
					vPos.x = fTw - fScreenH;
				}

				if( -(fTh) > vPos.y - fScreenW )
				{
					vPos.y = -(fTh) + fScreenW;
				}

				if( (fTh) < vPos.y + fScreenW )
				{
					vPos.y = fTh - fScreenW;
				}
			
				m_StillTexture.transform.localPosition = vPos;
			}		
		}
	}

	private IEnumerator CloseEnd()
	{
		// Portrait and zoom are restored before the close animation. Afterwards the footer buttons
		// slide back in and m_SendObj gets StillWindowOpen.
		Screen.orientation = ScreenOrientation.Portrait;
		m_bRotScreen = false;
		StillReset();
		yield return( StartCoroutine( CloseWindow() ) );
		StartCoroutine(m_FooterButton.ButtonInOut(PopupPosAnimation.FadeInOut.IN));
		m_SendObj.SendMessage("StillWindowOpen");
	}

	public void OnClickCloseButton()
	{
		StartCoroutine( CloseEnd() );
	}	
}
