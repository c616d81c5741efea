/*
 * Drives a horizontal character-card scroll view. Swipe callbacks and ScrollMove shift a target
 * position by one item width, spring the panel there and block input. When the spring or the
 * centering helper finishes, FinishScroll reads the settled position and finds the item whose x is
 * its negation. If that item is a new selection, it waits for the select window's CharaChange,
 * then re-enables scrolling and input. Start waits for table loading, then fills each card's name
 * and CV labels by index.
 */
using UnityEngine;
using System.Collections;

public class AlbumCharaScrollCtrl : MonoBehaviour
{
	SpringPanel		m_SpringPanel;
	[SerializeField]
	Vector3			m_vTargetPos				= new Vector3(0.0f, 0.0f, 0.0f);
	
	[SerializeField]
	AlbumCharaSelectWinManager m_CharaSelectWinMgr;

	[SerializeField]
	GameObject		m_SendObj;
	[SerializeField]
	GameObject		m_InputSendObj;

	[SerializeField]
	float			m_fMove;		//カードを切り替える量

	[SerializeField]
	GameObject[]	m_ItemObject;	//各WrapContentItemObject

	[SerializeField]
	float			m_fMagnitude;

	private int		m_iSelectNum;

	[SerializeField]
	float			m_ScrollStartVal	= 0.03f;

	//プロパティ
	private UIScrollView	m_uiScrollView;

	public enum eScrollMove
	{
		MOVE_LEFT = 0,
		MOVE_RIGHT
	}

	public int	iSelectNum
	{
		get{ return m_iSelectNum; }
		set{ m_iSelectNum = value; }
	}

	void Awake()
	{
		m_uiScrollView = GetComponent<UIScrollView>();

		GameObject Wrap = this.transform.FindChild("WrapContent").gameObject;
		UICenterOnChild centeronChild = Wrap.GetComponent<UICenterOnChild>();
		// The centering helper and the spring both report completion here, so whichever one
		// settles the panel triggers the selection update.
		centeronChild.onFinished = OnFinishScroll;

		m_SpringPanel = this.gameObject.GetComponent<SpringPanel>();
		if( m_SpringPanel == null )
		{
			this.m_SpringPanel = this.gameObject.AddComponent<SpringPanel>();
		}
		m_SpringPanel.onFinished = OnFinishScroll;

		m_vTargetPos = this.transform.localPosition;
		
		UIWrapContent WrapCont = Wrap.GetComponent<UIWrapContent>();
		// One item width, so each ScrollMove moves exactly one card.
		m_fMove = WrapCont.itemSize;

		m_uiScrollView.Callback = ScrollCallback;
		m_uiScrollView.m_fScrollVal = m_ScrollStartVal;
	}

	// Use this for initialization
	IEnumerator Start () {

		// The loop ends once bLoading becomes true; the table rows are read only after that.
		while( TableData.TebleManager.Instance.bLoading == false )
		{
			yield return null;
		}

		for( int i=0; i<m_ItemObject.Length; i++ )
		{
			UILabel uiLabelName = m_ItemObject[i].transform.FindChild("UISliced/CharaNameLabel").GetComponent<UILabel>();
			UILabel uiLabelCvName = m_ItemObject[i].transform.FindChild("UISliced/CVLabel").GetComponent<UILabel>();

			// Card index i is the character table key, so the order of m_ItemObject must match the
			// table.
			TableData.CharaInfoTableData data = TableData.CharaInfoTableDataManager.Instance.GetData( i );

			uiLabelName.text = data.strCharaName;
			uiLabelCvName.text = data.strCvName;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	void ScrollCallback( int iLR )
	{
		// Positive iLR maps to MOVE_RIGHT; zero or negative maps to MOVE_LEFT.
		if( iLR > 0 )
		{
			ScrollMove( eScrollMove.MOVE_RIGHT );
		}
		else
		{
			ScrollMove( eScrollMove.MOVE_LEFT );
		}
	}

	/// <summary>
	/// スクロールさせる
	/// </summary>
	/// <param name="eMove">Move.</param>
	public void ScrollMove( eScrollMove eMove )
	{
		float fMove = m_fMove;

		if( eMove == eScrollMove.MOVE_RIGHT )
		{
			// Example: with itemSize 200, MOVE_RIGHT lowers the target x by 200 and MOVE_LEFT
			// raises it by 200.
			fMove *= -1;
		}

		m_vTargetPos.x += fMove;

		// The offset adds to the stored target rather than to the live position, so calls made
		// before FinishScroll resyncs it add up.
		m_SpringPanel = SpringPanel.Begin( this.gameObject, m_vTargetPos, 10.0f, m_fMagnitude );
		m_SpringPanel.onFinished = OnFinishScroll;

		//入力できないように
		m_InputSendObj.SendMessage("InputOnOff", true);
	}

	//選択アイテムから各親を切り替えます
	public void ScrollSelectItemChange( int iNum )
	{
		//選択キャラの座標にする
		Vector3 vPos = m_uiScrollView.transform.localPosition;
		// Negating the item's x centres that item. This is the same relation FinishScroll uses to
		// detect the selection.
		vPos.x = -m_ItemObject[iNum].transform.localPosition.x;
		m_uiScrollView.transform.localPosition = vPos;
		//パネルの描画位置を同期
		Vector2 vClipOffset = m_uiScrollView.panel.clipOffset;
		// The clip offset mirrors the panel position, so the visible area follows the jump.
		vClipOffset.x = -m_uiScrollView.transform.localPosition.x;
		m_uiScrollView.panel.clipOffset = vClipOffset;

		m_vTargetPos = vPos;
	}

	//スクロール終了時に呼ばれます
	void OnFinishScroll()
	{
		StartCoroutine( FinishScroll() );
	}

	IEnumerator FinishScroll()
	{
		// Resyncing to the actual position keeps later ScrollMove offsets relative to where the
		// spring stopped.
		m_vTargetPos = this.transform.localPosition;

		//選択アイテムを切り替えます
		for( int i=0; i<m_ItemObject.Length; i++ )
		{
			// Matching uses exact float equality, so a selection changes only when the panel
			// settles exactly on an item's negated x.
			if( -m_vTargetPos.x == m_ItemObject[i].transform.localPosition.x )
			{
				// Landing on the current item skips CharaChange. Otherwise input stays blocked
				// until CharaChange completes.
				if( m_iSelectNum != i )
				{
					m_iSelectNum = i;

					//キャラ選択ウィンドウのキャラチェンジ処理を行います
					yield return StartCoroutine( m_CharaSelectWinMgr.CharaChange( m_iSelectNum) );
				}
			}
		}

		//動かすことができるように
		m_uiScrollView.m_eScrollState	= UIScrollView.eScrollState.MOVE_NONE;
		//入力できるように
		m_InputSendObj.SendMessage("InputOnOff", false);
	}
}
