/*
 * Drives a snapping horizontal carousel of character items. Awake wires OnFinishScroll to both the
 * child UICenterOnChild and the SpringPanel, takes the step distance from UIWrapContent.itemSize,
 * and registers ScrollCallback with the UIScrollView. When a drag is released, ScrollCallback
 * moves one item step through ScrollMove and sends InputOnOff true. When the movement finishes,
 * OnFinishScroll picks the item whose x equals the negated panel x, stops any voice if the
 * selection changed, resets the scroll state, and sends InputOnOff false.
 */
using UnityEngine;

public class DLCharaScrollCtrl : MonoBehaviour {

	// スクロール移動方向
	public enum eScrollMove
	{
		MOVE_LEFT,
		MOVE_RIGHT
	}

	////////////////////////////////////////////////////
	// スクロールの移動先の座標
	[SerializeField]
	private Vector3 m_vTargetPos = new Vector3(0.0f, 0.0f, 0.0f);
	/////////////////////////////////////////////////////	
	////////////////////////////////////////////////////


	// ぐりぐり感を取るのに使います。
	private SpringPanel		m_SpringPanel;
	////////////////////////////////////////////////////
	// スクロールで移動する距離
	[SerializeField]
	private float			m_fMove;
	// スクロールで移動するオブジェクト
	[SerializeField]
	private GameObject[]	m_ItemObject;
	/////////////////////////////////////////////////////	
	////////////////////////////////////////////////////

	/////////////////////////////////////////////////////
	// スワイプ開始時の値
	[SerializeField]
	private float m_ScrollStartVal;
	// スワイプ終了時の値
	[SerializeField]
	private float m_ScrollEndVal;

	[SerializeField]
	private GameObject m_SendObj;

	// スクロールが止まった時にキャラそれぞれ決めてある数値を入手する
	private int m_iSelectNum;
	// 現在選択しているのは何番目か取得できる
	public int iSelectNum
	{
		get{ return m_iSelectNum; }
	}

	// スクロールだと思う
	private UIScrollView m_uiScrollViewItem;

	void Awake(){
		// This throws in Awake if the child WrapContent or its UICenterOnChild is missing.
		GameObject WrapContent = this.transform.FindChild("WrapContent").gameObject;
		UICenterOnChild icoc = WrapContent.GetComponent<UICenterOnChild>();
		icoc.onFinished = OnFinishScroll;

		m_SpringPanel = this.gameObject.GetComponent<SpringPanel>();
		if(m_SpringPanel == null){
			// スクロール用意しておく
			m_SpringPanel = this.gameObject.AddComponent<SpringPanel>();
		}

		m_SpringPanel.onFinished = OnFinishScroll;	// コールバック
		m_vTargetPos = this.transform.localPosition;

		UIWrapContent uiWrapContent = WrapContent.GetComponent<UIWrapContent>();
		m_fMove = (uiWrapContent.itemSize );

		// スクロールが止まったかやスワイプの開始終了の判定スクロール大きさチェック
		m_uiScrollViewItem = this.GetComponent<UIScrollView> ();
		m_uiScrollViewItem.Callback = ScrollCallback;
		// m_ScrollStartVal is applied here, while m_ScrollEndVal is used only as the spring
		// magnitude in ScrollCallback.
		m_uiScrollViewItem.m_fScrollVal = m_ScrollStartVal;	// 通常状態
	}

	void Start () {
	}
	
	void Update () {
	
	}

	//////////////////////////////////////////////////////////////////////
	// 指でドラッグ停止時の値を受け取る、LRはどの方向にスクロールしているか
	private void ScrollCallback(int iLR){
		// A positive iLR steps right, which moves the panel left by one item; zero or a negative
		// value steps left.
		if(iLR > 0 ){
			ScrollMove (eScrollMove.MOVE_RIGHT, 30.0f, m_ScrollEndVal);
		}else{
			ScrollMove (eScrollMove.MOVE_LEFT, 30.0f, m_ScrollEndVal);
		}

		m_SendObj.SendMessage ("InputOnOff", true);
	}

	//////////////////////////////////////////////////////////////////////
	// スワイプで移動する
	public void ScrollMove(eScrollMove eMove , float fStrength = 10.0f , float fMagnitude = 0.01f )
	{
		float move = m_fMove;
		if(eMove == eScrollMove.MOVE_RIGHT){
			move *= -1.0f;
		}

		// Adds to the stored target rather than the live position. For example, with itemSize 200,
		// two right moves before any finish aim at x -400.
		m_vTargetPos.x += move;
		// Springを作成して、スクロールの速度、移動先の座標を入れて有効にする
		m_SpringPanel = SpringPanel.Begin( this.gameObject, m_vTargetPos , fStrength , fMagnitude );
		// スクロールが終わったら、コールバックで終了処理を動かす
		m_SpringPanel.onFinished = OnFinishScroll;
	}

	private void OnFinishScroll()
	{
		int previousSelectNum = m_iSelectNum;
		// Resyncs the target to where the panel actually stopped, so the next ScrollMove starts
		// from there.
		m_vTargetPos = this.transform.localPosition;

		// キャラを移動させたら選択しているキャラがどれかを示す
		for(int i = 0 ; i < m_ItemObject.Length ; ++i ){
			// Exact float equality selects an item only if the panel stopped exactly on it; if
			// none match, the previous index is kept.
			if( -m_vTargetPos.x == m_ItemObject[i].transform.localPosition.x )
			{
				m_iSelectNum = i;
			}
		}

		// キャラがスクロールして変わった場合、ボイスが再生されたままだと複数でるので、動かす前に止める
		if ( previousSelectNum != m_iSelectNum  ) {
			// サウンドマネージャーの音声を停止する
			SoundManager.Instance.StopVoice( 0.0f );
		}

		// スクロールが止まったことにする
		m_uiScrollViewItem.m_eScrollState = UIScrollView.eScrollState.MOVE_NONE;

		m_SendObj.SendMessage ("InputOnOff", false);
	}




}
