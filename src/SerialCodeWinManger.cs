/*
 * Builds a scrollable list of serial codes and opens the popup for the one that is tapped.
 * OpenWindow acts only on a receiver with code 200. It destroys the previous items and clones the
 * hidden template once per entry, spacing the clones by the grid cell height and wiring each
 * button to OnClickSerialButton with its list index. The window is shown only when at least one
 * item exists. A tap turns button events off and opens the popup with that entry, and CloseWindow
 * turns events back on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TableData;

public class SerialCodeWinManger : MenuBaseManager
{
	[SerializeField]
	private GameObject m_ParentObj = null;
	[SerializeField]
	GameObject m_ItemBaseObj = null;
	[SerializeField]
	GameObject m_ScrollObj = null;
	[SerializeField]
	private SerialCodePopupWinManager m_SerialCodePopUpWinMgr = null;
	[SerializeField]
	private UICamera m_ButtonCamera = null;
	[SerializeField]
	private LayerMask m_LayerMask;
	/// <summary>
	/// Entry count of the last successful list.
	/// </summary>
	private int m_iItemNum = 0;
	/// <summary>
	/// Grid cell height read in Start; it is the vertical step between items.
	/// </summary>
	private float m_fHeightSize = 0f;
	[SerializeField]
	private Dictionary< int, ItemInfo > m_ItemInfoDic = new Dictionary<int, ItemInfo>();
	private SerialCodeReceiver m_Receiver = null;
	private ButtonEventChange m_ButtonEventChange = new ButtonEventChange();

	/// <summary>
	/// アイテム情報
	/// </summary>
	public class ItemInfo
	{
		public GameObject obj;
		/// <summary>
		/// Holds the serial code id, not the list index.
		/// </summary>
		public int iId;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	// Use this for initialization
	void Start()
	{
		//高さサイズ取得
		m_fHeightSize = m_ParentObj.GetComponent<UIGrid>().cellHeight;
		m_ButtonEventChange.SetCamera( ref m_ButtonCamera, m_LayerMask );
		//非表示化
		m_ItemBaseObj.SetActive(false);
		// The window starts hidden until OpenWindow shows it.
		gameObject.SetActive( false );
	}
	
	// 更新処理
	// Update is called once per frame
	void Update()
	{
	
	}

	/// <summary>
	/// 相対位置変更
	/// </summary>
	void ScrollListItemPosChange( ref GameObject obj, int inum = 1 )
	{
		// Moves the item up by inum cell heights, with the object hidden during the move;
		// cellHeight 100 and inum 2 add 200 to y.
		obj.SetActive(false);
		Vector3 vpos = obj.transform.localPosition;
		vpos.y = vpos.y + (m_fHeightSize*inum);
		obj.transform.localPosition = vpos;
		obj.SetActive(true);
	}

	/// <summary>
	/// シリアルコードボタンが押された場合
	/// </summary>
	void OnClickSerialButton( object obj )
	{
		// The argument is the list index given in ButtonActionColl.Set and indexes
		// m_SerialCodeList.
		int iId = (int)obj;
		Debug.LogWarning( "-----シリアルコードのボタンが押されたのだが:" + iId );
		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );
		StartCoroutine( m_SerialCodePopUpWinMgr.OpenWindow(  m_Receiver.m_SerialCodeList[ iId ] ) );
	}

	/// <summary>
	/// ウィンドウオープン
	/// </summary>
	public IEnumerator OpenWindow( SerialCodeReceiver Receiver )
	{
		// Any other code keeps the previous receiver and items, so the window still opens if old
		// items remain.
		if( Receiver.iError == 200 )
		{
			m_Receiver = Receiver;
			//一度オブジェクトを破棄
			for( int i = 0; i < m_ItemInfoDic.Count; i++  )
			{
				// Works only because the keys are 0..Count-1 exactly as added below.
				Destroy( m_ItemInfoDic[i].obj );
			}
			m_ItemInfoDic.Clear();

			//アイテムがあった場合はアイテム分の生成をする
			if( Receiver.m_SerialCodeList.Count > 0 )
			{
				m_iItemNum = Receiver.m_SerialCodeList.Count;

				for( int i = 0; i < m_iItemNum; i++ )
				{
					//シナリオスクロールウィンドウから所得
					GameObject obj = Instantiate( m_ItemBaseObj ) as GameObject;
					obj.SetActive(true);
					obj.name = "PresentObj" + i.ToString();
					obj.transform.parent = m_ParentObj.transform;
					//座標を合わせるために
					Vector3 vPos = obj.transform.localPosition;
					vPos = Vector3.zero;
					// Items run downward from 0; with a cell height of 100, item 2 sits at y -200.
					vPos.y = -m_fHeightSize*i;
					obj.transform.localPosition = vPos;
					obj.transform.localScale = Vector3.one;

					//名前文字の取得
					UILabel Name = obj.transform.FindChild("ScaleObject/TitleLabel").GetComponent<UILabel>();
					UILabel Info = obj.transform.FindChild("LimitLabel").GetComponent<UILabel>();
					//くるのを情報をセット
					if( Receiver.m_SerialCodeList[i].m_bNoDate )
					{
						// Entries without a date show the title and an empty limit label.
						Name.text = Receiver.m_SerialCodeList[i].m_strTitle;
						//委譲期限なしにする
						Info.text = string.Empty;
					}
					else
					{
						// Dated entries show the detail text as the name and the close date in the
						// limit label.
						Name.text = Receiver.m_SerialCodeList[i].m_strDetail;

						string strDate = string.Format("期限:～{0} まで ", Receiver.m_SerialCodeList[i].m_strCloseDate );
						Info.text = strDate;
					}


					//ボタンアクションに情報を送る
					ButtonActionColl coll = obj.GetComponent<ButtonActionColl>();
					// The list index i is passed, not the code id.
					coll.Set( "OnClickSerialButton", i, ButtonActionColl.eArgumentType.INT, gameObject );

					//値の確保
					ItemInfo infoClass = new ItemInfo();
					infoClass.obj = obj;
					infoClass.iId = Receiver.m_SerialCodeList[i].m_iCodeId;
					m_ItemInfoDic.Add( i, infoClass );
				}
			}
		}
		//アイテムが一つ以上あった場合に表示させる
		if( m_ItemInfoDic.Count > 0 )
		{
			// With no items the window stays hidden and no animation runs.
			gameObject.SetActive( true );

			//UIウィンドウのオープン処理
			yield return StartCoroutine( OpenAnimation( eAnimeType.ALL ) );
		}
	}
	/// <summary>
	/// ウィンドウクローズ
	/// </summary>
	public IEnumerator CloseWindow()
	{
		yield return StartCoroutine( CloseAnimation( eAnimeType.ALL ) );
		// Turns button events back on after they were turned off by a tap or the close button.
		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
		gameObject.SetActive( false );
	}
	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void OnClickCloseButton()
	{
		m_ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.OFF );

		StartCoroutine( CloseWindow() );
	}
	/// <summary>
	/// 外側からウィンドウを閉じるとき。子供のウィンドウも閉じる
	/// </summary>
	public override IEnumerator CloseBaseWindow()
	{
		//子供を閉じる
		if( m_SerialCodePopUpWinMgr.bOpen  )
		{
			//シリアルコードの時だけ
			StartCoroutine( m_SerialCodePopUpWinMgr.CloseBaseWindow() );
		}
		StartCoroutine( CloseAnimation( eAnimeType.ALL) );
		// The popup is waited on only while it still reports bOpen.
		while(IsEnd == false || ( m_SerialCodePopUpWinMgr.bOpen == true && m_SerialCodePopUpWinMgr.IsEnd == false ) )
		{
			yield return null;
		}
	}

	/// <summary>
	/// ボタンが押された場合
	/// </summary>
	public IEnumerator CloseChildWindow()
	{
		// Closes the popup only if it is open; otherwise this ends at once.
		if( m_SerialCodePopUpWinMgr.bOpen )
		{
			//プレゼントウィンドウを閉じる
			yield return StartCoroutine( m_SerialCodePopUpWinMgr.CloseBaseWindow() );
		}
	}
}
