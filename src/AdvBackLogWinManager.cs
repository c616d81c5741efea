/*
 * Builds a scrollable backlog of past messages each time it is opened. It destroys the rows from
 * the previous opening and makes one row per entry in the application's message log, cloning a
 * template chosen by how many line breaks the entry has. Rows are stacked downward by their label
 * heights, the panel is scrolled so the last row is in view, and then the base-class open
 * animation runs. Start records the first template's position as the top-row anchor and hides the
 * object, so it must run before SetOpenWindow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdvBackLogWinManager : AdvMenuBaseWindow
{
	[SerializeField]
	//!< ログベースオブジェクト配列 
	private GameObject[] m_BaseObject;
	[SerializeField]
	//!< ログ親オブジェクト 
	private GameObject m_ParentObj;
	[SerializeField]
	//!< スクロールオブジェクト 
	private GameObject m_ScrollObj;
	//!< デフォルト位置 
	private Vector3 vDefultPos;
	//!< ログ情報群 
	private	List<LogInfo>	m_LogInfoList	=	new List<LogInfo>();

	//! ログ情報クラス 
	private class LogInfo
	{
		public GameObject	obj;//!< ログオブジェクト 
		public UILabel		uiLbelMsg;//!< ログラベル 
	}

	/**
	 * スタート
	 * @param なし
	 * @return なし
	 */
	void Start ()
	{
		// Every row starts from this position; only the first row keeps its y, and later rows take
		// theirs from the row above.
		vDefultPos	= m_BaseObject[ 0 ].transform.localPosition;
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
	 * バックログ画面開く
	 * @param なし
	 * @return Coroutine
	 */
	public	IEnumerator	SetOpenWindow()
	{		
		gameObject.SetActive( true );
		//! 全ログオブジェクトの削除
		for( int i = 0; i < m_LogInfoList.Count; i++ )
		{
			// Rows are rebuilt on every opening, so the list never holds objects from an earlier
			// opening.
			Destroy( m_LogInfoList[ i ].obj );
		}
		m_LogInfoList.Clear();
		//! メッセージの作成
		float	tLastY	=	0.0f;
		List<string>	tLogList	=	SingletonMonoBehaviour<Applications>.Instance.messageLog;
		for( int i = 0; i < tLogList.Count; i++ )
		{
			//! 改行文字の置換
			string	tLog	=	tLogList[ i ];
			int		l		=	tLog.Length;
			// Strips only trailing line breaks, working back from the end; for "ab\n\n", p goes 3
			// then 2 and the text becomes "ab", then 'b' stops the loop. An empty entry skips the
			// loop.
			int		p		=	l - 1;
			for( int num = 0; num < l; num++ )
			{
				if( '\n' == tLog[ p ] )
				{
					tLog	=	tLog.Substring( 0, p );
					p--;
				}
				else
				{
					break;
				}
			}
			//! 出力文字の改行文字数回数
			int		iid		=	0;
			int		iCount	=	0;
			// Counts the line breaks left inside the text, resuming one past each hit; "a\nb\nc"
			// gives 2, so template m_BaseObject[2] is cloned.
			while( -1 != iid )
			{
				iid	=	tLog.IndexOf( "\n", iid );
				if( iid >= 0 )
				{
					iid++;
					iCount++;
				}
			}

			//! 必要なベースログオブジェクトの出力
			if( iCount >= m_BaseObject.Length )
			{
				// Too many lines for the templates falls back to the last one, and the text is
				// still shown in full.
				Debug.LogWarning( "ログの行数に問題あり:" + iCount );	//!< 基本がバグ
				iCount	=	m_BaseObject.Length - 1;
			}
			GameObject		obj		=	Instantiate( m_BaseObject[ iCount ] ) as GameObject;
			obj.SetActive( true );
			obj.name				=	"logObject" +  i.ToString();
			obj.transform.parent	=	m_ParentObj.transform;
			LogInfo			info	=	new LogInfo();
			info.obj				=	obj;
			info.uiLbelMsg			=	info.obj.GetComponent< UILabel >();
			info.uiLbelMsg.text		=	tLog;
			Vector3			vPos	=	obj.transform.localPosition;
			// The localPosition just read is discarded; the anchor position is used instead.
			vPos					=	vDefultPos;
			if( 0 == i )
			{
				// Only a first row with exactly three line breaks gets a different starting y.
				if( 3 == iCount )
				{
					vPos.y	=	-16;
				}
			}
			else
			{
				LogInfo		oldInfo	=	m_LogInfoList[ i - 1 ];
				// Rows are placed centre to centre: half of each label's height plus a 52 gap, so
				// heights 40 and 80 put the new row 112 below the previous one.
				float		fy		=	( ( ( info.uiLbelMsg.localSize.y + oldInfo.uiLbelMsg.localSize.y ) / 2 ) + 52 );
				vPos.y				=	( oldInfo.obj.transform.localPosition.y  ) - fy ;
			}
			obj.transform.localPosition		=	vPos;
			obj.transform.localScale		=	Vector3.one;
			// Bottom edge of this row plus the gap; after the loop it refers to the last row, and
			// stays 0 when the log is empty.
			tLastY							=	( vPos.y ) - ( info.uiLbelMsg.localSize.y / 2 ) - 52;
			m_LogInfoList.Add( info );
		}

		//! スクロールパネルの設定
		UIPanel		tScrollPanel	=	m_ScrollObj.GetComponent< UIPanel >();
		if( null != tScrollPanel )
		{
			Vector4		v4	=	tScrollPanel.baseClipRegion;
			// When the content is taller than the clip height w, the panel moves up and the clip
			// offset moves down by the same amount; with tLastY -900 and w 600, py is -300, so the
			// panel y becomes 300 and the clip offset y becomes -300.
			if( -tLastY > v4.w )
			{
				float	py	=	v4.w + tLastY;
				Vector3 v3	= tScrollPanel.transform.localPosition;
				v3.y		=	-py;
				tScrollPanel.transform.localPosition	=	v3;
				Vector2 v2	=	tScrollPanel.clipOffset;
				v2.y		=	py;
				tScrollPanel.clipOffset					=	v2;

			}
			else
			{
				// Content that fits is shown from the top, with no scroll.
				Vector3 v3	= tScrollPanel.transform.localPosition;
				v3.y		=	0;
				tScrollPanel.transform.localPosition	=	v3;
				Vector2 v2	=	tScrollPanel.clipOffset;
				v2.y		=	0;
				tScrollPanel.clipOffset					=	v2;
			}
		}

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
		// The object is deactivated only after the close animation has finished.
		gameObject.SetActive( false );
	}

	/**
	 * 閉じるボタン選択時の動作
	 * @param なし
	 * @return なし
	 */
	public 	void	OnClickCloseButton()
	{
		// The button callback cannot yield, so the close sequence runs as its own coroutine.
		StartCoroutine( ClickCloseWindow() );
	}
}
