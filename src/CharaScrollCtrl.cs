/*
 * Runs a looping horizontal character carousel and keeps a detail panel matched to whichever item
 * sits in the middle. Awake hooks the centring and spring finish callbacks and reads the step
 * size. Start waits for the table manager's loading flag, then CharaSet gives each item object a
 * character sprite. After that, Update colours and layers each item by its distance from the view
 * centre and refreshes the labels when the centred character changes. ScrollMove moves a target
 * position one item at a time, and OnFinishScroll resyncs that target and sends InputOnOff false
 * once motion ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CharaScrollCtrl : MonoBehaviour {
	/// <summary>
	/// スクロールの動き
	/// </summary>
	public enum eScrollMove {
		MOVE_LEFT=0,
		MOVE_RIGHT,
	}
	
	private SpringPanel		m_SpringPanel;
	[SerializeField]
	private float			m_fMove;
	[SerializeField]
	private UILabel			m_uiLabelTextName;
	[SerializeField]
	private UILabel			m_uiLabelName;
	[SerializeField]
	private UILabel			m_uiLabelCvName;
	[SerializeField]
	private UILabel			m_uiLabelDetailName;
	[SerializeField]
	private UILabel			m_uiLabelDetailCvName;
	[SerializeField]
	private UILabel			m_uiLabelDetailInfo;
	[SerializeField]
	private UISprite		m_uiSpriteDetailChara;
	[SerializeField]
	private GameObject[]	m_ItemObject;
	private UISprite[]		m_uiSpriteItem;
	[SerializeField]
	private Vector3			m_vTargetPos=new Vector3( 0.0f, 0.0f, 0.0f );
	/// <summary>
	/// Starts at -1, which matches no list index, so the first centred item always fills the
	/// labels.
	/// </summary>
	private int				m_iCharaNum=-1;
	[SerializeField]
	private float			m_ScrollStartVal;
	[SerializeField]
	private float			m_ScrollEndVal;
	
	[SerializeField]
	private GameObject		m_SendObj;
	private UIScrollView	m_uiScrollViewItem;
	/// <summary>
	/// Base depth copied from the first item's sprite; the centred item is drawn one above it.
	/// </summary>
	private int				m_CharaDepth;

	/// <summary>
	/// キャラ色設定
	/// </summary>
	private Color col = new Color( 0.5f, 0.5f, 0.5f, 1.0f );

	/// <summary>
	/// キャラナンバー（読み込み）
	/// </summary>
	public int iCharaNum{
		get{ return m_iCharaNum; }
	}
	/// <summary>
	/// 起動準備完了
	/// </summary>
	private bool bStartFlag;
	private List<AppUserData.SelectCharaInfo> m_CharaInfoList;
	
	
	
	void Awake(){
		GameObject	obj=transform.FindChild("WrapContent").gameObject;
		//	必須SCRIPT
		UICenterOnChild	scriptCenterOnChild=obj.GetComponent<UICenterOnChild>();
		//	ループがスクロール終了した後にコール（通常のドラッグも含む）
		scriptCenterOnChild.onFinished=OnFinishScroll;

		//	スクロール自動調整追加
		m_SpringPanel=gameObject.GetComponent<SpringPanel>();
		//	無ければSCRIPTを追加する
		if( m_SpringPanel==null ){
			m_SpringPanel=gameObject.AddComponent<SpringPanel>();
		}
		//	必ず置き換える
		m_SpringPanel.onFinished=OnFinishScroll;

		// Seeds the spring target from the current position so the first ScrollMove steps from
		// where the view really is.
		m_vTargetPos=this.transform.localPosition;

		//	サイズ
		UIWrapContent	scriptWrapContent=obj.GetComponent<UIWrapContent>();
		//	ドラッグ １項目の大きさ
		m_fMove=scriptWrapContent.itemSize;

		m_uiScrollViewItem=GetComponent<UIScrollView>();
		m_uiScrollViewItem.Callback=ScrollCallback;
		// The scroll view gets the serialized start value here, while ScrollCallback passes the
		// end value as the spring magnitude.
		m_uiScrollViewItem.m_fScrollVal=m_ScrollStartVal;
	}
	/// <summary>
	/// Start this instance.
	/// </summary>
	IEnumerator Start(){
		//	読み込み完了待ち
		while( SingletonMonoBehaviour<TableData.TebleManager>.Instance.bLoading==false ){
			yield return( null );
		}
		CharaSet();
	}
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update(){
		// CharaSet sets this flag, so nothing below reads the sprite array or character list
		// before they exist.
		if( bStartFlag==true ){
			for( int i=0;i<m_uiSpriteItem.Length;i++ ){

				// Items wrap over the list: with 5 item objects and 3 characters, items 0 to 4
				// show characters 0, 1, 2, 0, 1.
				int	iCharaNum=i%m_CharaInfoList.Count;
				AppUserData.SelectCharaInfo	SelectCharaInfo=m_CharaInfoList[ iCharaNum ];

				//	真ん中に来たかを判定して表示を切り替える
				float	fPosX=m_ItemObject[i].transform.localPosition.x;
				// Negated because the view moves opposite to its content; an item at x 400 counts
				// as centred while the view x is between -550 and -250.
				float	fScrollPosX=-m_uiScrollViewItem.transform.localPosition.x;
				if( fPosX-150.0f<fScrollPosX && fPosX+150.0f>fScrollPosX ){
					m_uiSpriteItem[i].color=Color.white;
					m_uiSpriteItem[i].depth=m_CharaDepth+1;

					//	数が違う場合は中央のキャラが変わった
					if( m_iCharaNum!=iCharaNum ){
						m_iCharaNum=iCharaNum;
						//	キャラ情報
						TableData.CharaInfoTableData	Data=TableData.CharaInfoTableDataManager.Instance.GetData( SelectCharaInfo.m_strCharaName );
						//	テキスト情報
						m_uiLabelTextName.text=Data.strCharaName;

						//	説明の左上にあるテキスト
						m_uiLabelName.text=Data.strCharaName;
						//	説明の左上にあるテキスト(CV)
						m_uiLabelCvName.text=Data.strCvName;

						//	説明の左側に表示するテキスト
						m_uiLabelDetailName.text=Data.strCharaName;
						//	説明の左側に表示するCVテキスト
						m_uiLabelDetailCvName.text=Data.strCvName;

						//	説明文の先頭にキャラ名があれば省いて表記する
						string	strCharaName=Data.strCharaName;
						string	strInfoName=SelectCharaInfo.m_strInfo;

						// The name is removed only when the description starts with it: name "AB"
						// and text "ABC" leave "C".
						int		Index=strInfoName.IndexOf( strCharaName );
						//	先頭にキャラ名が有るか？
						if( Index==0 ){
							strInfoName=strInfoName.Substring( strCharaName.Length );
						}

						//	説明のテキスト
						m_uiLabelDetailInfo.text=strInfoName;
Debug.LogWarning( "説明テキスト:"+ strInfoName );

						//	キャラの説明に表示してる画像
						m_uiSpriteDetailChara.spriteName=Data.strCharaSelectFileName;
					}
				}
				else{
					m_uiSpriteItem[i].color=col;
					m_uiSpriteItem[i].depth=m_CharaDepth;
				}
			}
		}
	}

	/// <summary>
	/// スクロールの向き
	/// </summary>
	/// <param name="iLR">正なら右、それ以外は左.</param>
	private void ScrollCallback( int iLR ){
		//	スクロールの動き
		if( iLR>0.0f ){
			//	右へ移動
			ScrollMove( eScrollMove.MOVE_RIGHT,30.0f, m_ScrollEndVal );
		}
		else{
			//	左へ移動
			ScrollMove( eScrollMove.MOVE_LEFT,30.0f, m_ScrollEndVal );
		}
		// OnFinishScroll sends false when the move ends, so the receiver sees input switched on
		// and off around each callback-driven scroll.
		m_SendObj.SendMessage( "InputOnOff",true );
	}
	/// <summary>
	/// スクロールを動かす
	/// </summary>
	/// <param name="eMove">E move.</param>
	/// <param name="fStrength">キメ細かさ.</param>
	/// <param name="fMagnitude">早さ.</param>
	public void ScrollMove( eScrollMove eMove,float fStrength=10.0f,float fMagnitude=0.01f ){
		//	項目の移動；
		float	fMoveVal=m_fMove;
		// Moving right shifts the target left: with a step of 200, target x goes from 0 to -200.
		if( eMove==eScrollMove.MOVE_RIGHT ){
			fMoveVal*=-1.0f;
		}

		//	移動
		m_vTargetPos.x+=fMoveVal;

		//	移動処理
		m_SpringPanel=SpringPanel.Begin( gameObject,m_vTargetPos, fStrength, fMagnitude );
		// Attached to the component Begin returns, so every button-driven move also ends in
		// OnFinishScroll.
		m_SpringPanel.onFinished=OnFinishScroll;
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	public void CharaSet(){
		//	持っているキャラを出す
		bStartFlag=true;

		// Only characters with a non-null description are listed; the list needs at least one
		// entry, or the modulo below throws.
		int	iMax=m_ItemObject.Length;

		//	持っているキャラの表示
		m_CharaInfoList=SingletonMonoBehaviour<Applications>.Instance.AppUserData.SelectCharaInfoList.Where(x=>x.m_strInfo!=null).ToList();

		//	描画オブジェクトを登録
		m_uiSpriteItem=new UISprite[iMax];
		for( int i=0;i<iMax;i++ ){
			int	iCharaNum=i%m_CharaInfoList.Count;
			// Each item object needs a child named UISlicedSprite that holds a UISprite.
			m_uiSpriteItem[i]=m_ItemObject[i].transform.FindChild("UISlicedSprite").GetComponent<UISprite>();
			string	CharaName=m_CharaInfoList[iCharaNum].m_strCharaName;
			m_uiSpriteItem[i].spriteName=TableData.CharaInfoTableDataManager.Instance.GetData(CharaName).strCharaSelectCharaFileName;
		}
		m_CharaDepth=m_uiSpriteItem[0].depth;
	}

	/// <summary>
	/// スクロール終了時
	/// </summary>
	private void OnFinishScroll(){
		//	スクロール初期化
		m_uiScrollViewItem.m_eScrollState=UIScrollView.eScrollState.MOVE_NONE;

		//	トランスフォームに位置を合わせる
		m_SendObj.SendMessage( "InputOnOff",false );
		// Resyncing to the real position after a drag or spring keeps the next step aligned with
		// the item that is showing.
		m_vTargetPos=this.transform.localPosition;
	}
}
