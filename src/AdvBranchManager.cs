/*
 * Presents choices as vertically stacked buttons drawn from a pool of nine clones of one template,
 * and asks for yes/no confirmation before accepting one. The Unity Start builds the pool, and the
 * public Start(list, id) overload then runs Open, which lays the buttons out and animates them in
 * one by one before setting bOpen. A click brings the button forward and opens a dialog whose
 * answer comes back to DialogYesNoClick. Yes runs Close, which may play a particle effect and then
 * sets bIsEnd, while no restores the button. Callers read the result from iSelectNum.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AdvCommand;

public class AdvBranchManager : MonoBehaviour
{
	/// <summary>
	/// 選択肢の元オブジェクト
	/// </summary>
	[SerializeField] private GameObject m_BaseObj;

	/// <summary>
	/// クロスフェード最前面表示用
	/// </summary>
	[SerializeField] private UISprite uiSpriteFadeButtom;

	/// <summary>
	/// クロスフェード最前面表示用
	/// </summary>
	[SerializeField] private UISprite uiSpriteFadeTop;

	/// <summary>
	/// メインパネル
	/// </summary>
	[SerializeField] private UIPanel m_uiPanelMenu;

	/// <summary>
	/// 選択肢情報
	/// </summary>
	private BranchInfo[] m_BranchInfo;

	/// <summary>
	/// 開閉中
	/// </summary>
	private bool m_bOpen = false;

	/// <summary>
	/// 表示数
	/// </summary>
	private int m_iShowNum = 0;

	/// <summary>
	/// 終了したかどうか
	/// </summary>
	private bool m_bIsEnd = false;

	/// <summary>
	/// 表示パネルの番号
	/// </summary>
	private int m_iPanelNum = 3;

	/// <summary>
	/// 最大表示数
	/// </summary>
	private int m_iNumMax = 9;

	/// <summary>
	/// オフセット座標
	/// </summary>
	private float m_fOffsetPos = 120.0f;

	/// <summary>
	/// 選択肢の間隔
	/// </summary>
	private float m_fDefultSize = 140.0f;

	/// <summary>
	/// 選択した番号
	/// </summary>
	private int m_iSelectNum = -1;

	/// <summary>
	/// 表示する明るさになるdepth差
	/// </summary>
	private int m_iDepthLabel;
	/// <summary>
	/// Baseline label and background depths, read from the first clone in Start; Open and a No
	/// answer restore them after a click has raised them.
	/// </summary>
	private int m_iDepthBg;

	/// <summary>
	/// 揚がる演出の設定
	/// </summary>
	private int m_iEffectShowId;

	/// <summary>
	/// ダイアログウィンドウ
	/// </summary>
	private YesNoDialogSetWindow m_YesNoDialog;

	public bool bOpen { get { return m_bOpen; } }
	public int iSelectNum { get { return m_iSelectNum; } }
	public bool bIsEnd { get { return m_bIsEnd; } }

	/// <summary>
	/// Holds references found under one cloned button, so code after Start does not search the
	/// hierarchy again.
	/// </summary>
	private class BranchInfo
	{
		public UILabel		 m_uiLabelMsg;			// 表示メッセージ
		public UISprite		m_uiSpriteBg;			// 背景
		public GameObject		m_obj;					// オブジェクト
		public PopupPosAnimation m_FadeInOut;	// フェードインアウトスクリプト
		public ButtonActionColl	m_buttonAct;	// ダイアログで聞くためにいる
		public ParticleSystem	m_EffParticle;		// エフェクト
		public string m_strDefultBgName;			// デフォのSprite名
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Start()
	{
		// 初期化
		m_BranchInfo = new BranchInfo[ m_iNumMax ];
		// The pool is fixed at m_iNumMax buttons, so a list passed to Open may hold at most that
		// many entries.
		for( int iCnt=0; iCnt < m_iNumMax; iCnt++ ) {

			m_BranchInfo[ iCnt ] = new BranchInfo();

			// オブジェクトをコピー
			GameObject coll = Instantiate( m_BaseObj ) as GameObject;
			// Clones start inactive, and Open activates only as many as there are choices.
			coll.SetActive( false );
			coll.name = "BranchObj" + iCnt.ToString();
			// Local position and scale are reset after reparenting so every clone starts at this
			// object's origin at unit scale.
			coll.transform.parent = this.transform;
			Vector3 pos = coll.transform.localPosition;
			pos = Vector3.zero;
			coll.transform.localPosition = pos;
			coll.transform.localScale = Vector3.one;

			m_BranchInfo[ iCnt ].m_obj = coll;
			m_BranchInfo[ iCnt ].m_uiLabelMsg = coll.transform.FindChild( "ItemInOut/Label" ).GetComponent<UILabel>();
			m_BranchInfo[ iCnt ].m_uiSpriteBg = coll.transform.FindChild( "ItemInOut/Background" ).GetComponent<UISprite>();
			m_BranchInfo[ iCnt ].m_buttonAct = coll.transform.FindChild( "ItemInOut/Background" ).GetComponent<ButtonActionColl>();
			// The button is given the method name, its index iCnt and the INT argument type;
			// OnClickBranchButton unboxes that index from its object argument.
			m_BranchInfo[ iCnt ].m_buttonAct.Set( "OnClickBranchButton", iCnt, ButtonActionColl.eArgumentType.INT, this.gameObject, null );
			// The template's sprite name is kept so the pressed sprite set on click can be undone.
			m_BranchInfo[ iCnt ].m_strDefultBgName = m_BranchInfo[ iCnt ].m_uiSpriteBg.spriteName;
			m_BranchInfo[ iCnt ].m_FadeInOut = coll.transform.FindChild( "ItemInOut" ).GetComponent<PopupPosAnimation>();
			m_BranchInfo[ iCnt ].m_EffParticle = coll.transform.FindChild( "ItemInOut/AdvBestSelectEff/Eff" ).GetComponent<ParticleSystem>();
		}
		// All clones come from one template, so the first clone's depths serve as the baseline for
		// every button.
		m_iDepthLabel = m_BranchInfo[ 0 ].m_uiLabelMsg.depth;
		m_iDepthBg = m_BranchInfo[ 0 ].m_uiSpriteBg.depth;

		// この2つは外にある時は非表示にする
		uiSpriteFadeButtom.gameObject.SetActive( false );
		uiSpriteFadeTop.gameObject.SetActive( false );
	}

	void Update()
	{
		// なにもしていない
	}

	/// <summary>
	/// 開く
	/// </summary>
	public void Start( List<string> strList, int iId )
	{
		// bOpen stays false until Open has animated every choice in; iId picks which choice plays
		// the particle effect when confirmed.
		m_bOpen = false;
		m_iEffectShowId = iId;
		StartCoroutine( Open( strList ) );
	}

	/// <summary>
	/// 開く
	/// </summary>
	private IEnumerator Open( List<string> strList )
	{
		// The panel depth is reset here because a click lowers it to 1.
		m_uiPanelMenu.depth = m_iPanelNum;
		uiSpriteFadeButtom.gameObject.SetActive( true );
		m_bIsEnd = false;
		m_iShowNum = strList.Count;
		m_iSelectNum = -1;

		// 選択肢の位置
		float fOffset = m_fOffsetPos + ( (m_fDefultSize/2)*(m_iShowNum-1) );

		// 選択肢を表示していく
		for( int iCnt=0; iCnt < m_iShowNum; iCnt++ ) {
			// 動かして
			m_BranchInfo[ iCnt ].m_obj.SetActive( true );
			Vector3 vPos = m_BranchInfo[ iCnt ].m_obj.transform.localPosition;
			// Buttons are 140 apart and centred on 120. Example: three choices give fOffset 120 +
			// 70 × 2 = 260, so their y values are 260, 120 and -20.
			vPos.y = fOffset - ( iCnt * m_fDefultSize );
			m_BranchInfo[ iCnt ].m_obj.transform.localPosition = vPos;

			// 状態もデフォに戻す
			// メッセージを代入
			m_BranchInfo[ iCnt ].m_uiLabelMsg.text = strList[ iCnt ];
			// Sprite, colour and depths are reset because an earlier click may have left this
			// pooled button in its pressed look.
			m_BranchInfo[ iCnt ].m_uiSpriteBg.spriteName = m_BranchInfo[ iCnt ].m_strDefultBgName;
			m_BranchInfo[ iCnt ].m_uiLabelMsg.color = Color.white;			// 前面に行く演出で文字の色も黒くなる
			m_BranchInfo[ iCnt ].m_uiLabelMsg.depth = m_iDepthLabel;		// 前面に行く演出でDepthが変わる
			m_BranchInfo[ iCnt ].m_uiSpriteBg.depth = m_iDepthBg;			// 前面に行く演出でDepthが変わる
			// 当たり判定をいれる
			BoxCollider tCollider = m_BranchInfo[ iCnt ].m_uiSpriteBg.GetComponent< BoxCollider >();
			// Colliders are turned back on here because Close and a click disable them.
			if( tCollider != null )	{
				tCollider.enabled = true;
			}
			// 演出開始
			yield return StartCoroutine( m_BranchInfo[ iCnt ].m_FadeInOut.FadeStart( PopupPosAnimation.FadeInOut.IN, 0.0f ) );
		}

		m_bOpen = true;
	}

	/// <summary>
	/// With bTop true, the effect is skipped and bIsEnd is not set, so callers polling bIsEnd do
	/// not treat the close as a confirmed choice.
	/// </summary>
	public IEnumerator Close( bool bTop = false )
	{
		// 当たり判定をすべて解除
		for( int iCnt=0; iCnt < m_BranchInfo.Length; iCnt++ ) {
			// Every pooled button is covered, not only the shown ones, so none keeps its collider
			// while closing.
			BoxCollider tCollider = m_BranchInfo[ iCnt ].m_uiSpriteBg.GetComponent< BoxCollider >();
			if( tCollider != null )	{
				tCollider.enabled = false;
			}
		}

		// 片付ける前にちょい演出をいれる
		if( bTop == false && m_iEffectShowId == m_iSelectNum ) {
			// 揚がる演出
			m_BranchInfo[ m_iSelectNum ].m_EffParticle.gameObject.SetActive( true );
			// The effect plays only for the choice whose index equals the iId given to Start, and
			// closing waits until the particle system stops.
			m_BranchInfo[ m_iSelectNum ].m_EffParticle.Play();
			while( m_BranchInfo[ m_iSelectNum ].m_EffParticle.isPlaying == true ){
				yield return null;
			}
		}
		// 選択肢を非表示にする
		for( int iCnt=0; iCnt < m_iShowNum; iCnt++ ) {
			// 演出開始
			yield return StartCoroutine( m_BranchInfo[ iCnt ].m_FadeInOut.FadeStart( PopupPosAnimation.FadeInOut.OUT, 0.0f ) );
		}

		uiSpriteFadeButtom.gameObject.SetActive( false );

		if( bTop == false ) {
			m_bIsEnd = true;
		}

		m_bOpen = false;
		// Puts the panel depth back to m_iPanelNum after the 1 set on click.
		m_uiPanelMenu.depth = m_iPanelNum;
	}

	/// <summary>
	/// 選択肢がクリックされた
	/// </summary>
	private void OnClickBranchButton( object obj )
	{
		Applications aApp = SingletonMonoBehaviour<Applications>.Instance;

		// 番号を取得
		int iNum = (int)obj;
		
		// 選択した番号
		m_iSelectNum = iNum;
		
		// 前面に押し出して選択されている事が伝わりやすいようにする
		m_BranchInfo[ iNum ].m_uiSpriteBg.spriteName = m_BranchInfo[ iNum ].m_buttonAct.strClickSprite;
		m_BranchInfo[ iNum ].m_uiLabelMsg.color = Color.black;									// 文字の色を変える
		// Label and background are lifted above uiSpriteFadeTop by their baseline depths, which
		// keeps the label above its background while both draw over that sprite.
		m_BranchInfo[ iNum ].m_uiLabelMsg.depth = uiSpriteFadeTop.depth + 1 + m_iDepthLabel;	// 前面に行く演出でDepth
		m_BranchInfo[ iNum ].m_uiSpriteBg.depth = uiSpriteFadeTop.depth + 1 + m_iDepthBg;		// 前面に行く演出でDepth
		
		// 当たり判定を解除する（ボタンが動くのを防ぐため）
		BoxCollider tCollider = m_BranchInfo[ iNum ].m_uiSpriteBg.GetComponent< BoxCollider >();
		if( tCollider != null )	{
			tCollider.enabled = false;
		}
		
		// 選択肢の決定でいい？のダイアログ起動
		TableData.DialogTableData tDialogData = TableData.DialogTableDataManager.Instance.GetData( "AdvBranch" );
		
		// The dialog is set up only if its window loads; it is given this object and the method
		// name DialogYesNoClick to report the answer.
		if( aApp.DialogMgr.LoadDialogWindow( tDialogData.strDialogFileName ) == true )
		{
			m_YesNoDialog = aApp.DialogMgr.m_BaseDialogWindow as YesNoDialogSetWindow;
			m_YesNoDialog.SetShowHideFade( false );
			m_YesNoDialog.SetInfo( tDialogData, this.gameObject, "DialogYesNoClick", string.Empty );
			m_YesNoDialog.enabled = true;
			StartCoroutine( m_YesNoDialog.FadeStart( BaseDialogWindow.FadeInOut.IN, 0.2f ) );
		}
		// ダイアログよりも前面にする
		uiSpriteFadeTop.gameObject.SetActive( true );

		// The menu panel drops from depth 3 to 1 while the dialog is open; Close and a No answer
		// set it back.
		m_uiPanelMenu.depth = 1;
	}

	IEnumerator DialogYesNoClick( BaseDialogWindow.SelectType type )
	{
		// The dialog finishes fading out before the answer is acted on.
		yield return StartCoroutine( m_YesNoDialog.FadeStart( BaseDialogWindow.FadeInOut.OUT, 0.2f ) );
		m_YesNoDialog.SetActive( false );

		// Close is started, not awaited, so bIsEnd turns true only after the effect and fade-out
		// animations finish.
		if( type == BaseDialogWindow.SelectType.YES ) {
			// 終了
			// 完了
			StartCoroutine( Close() );
		}
		else
		{
			// 元に戻す
			m_BranchInfo[ m_iSelectNum ].m_uiLabelMsg.color = Color.white;
			// A No answer undoes what OnClickBranchButton changed: sprite, colour, depths,
			// collider and panel depth.
			m_BranchInfo[ m_iSelectNum ].m_uiSpriteBg.spriteName = m_BranchInfo[ m_iSelectNum ].m_strDefultBgName;
			m_BranchInfo[ m_iSelectNum ].m_uiLabelMsg.depth = m_iDepthLabel;
			m_BranchInfo[ m_iSelectNum ].m_uiSpriteBg.depth = m_iDepthBg;

			// 当たり判定をいれる
			BoxCollider tCollider = m_BranchInfo[ m_iSelectNum ].m_uiSpriteBg.GetComponent< BoxCollider >();
			if( tCollider != null )	{
				tCollider.enabled = true;
			}
			m_uiPanelMenu.depth = m_iPanelNum;
		}
		// The top sprite is hidden for either answer.
		uiSpriteFadeTop.gameObject.SetActive( false );
	}
}
