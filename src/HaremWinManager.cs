using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds the harem selection rows once a receiver has supplied per-character clear info through
/// CharaClearInfoDic. Start polls until that dictionary has entries. It then walks each table row
/// and finds the row's child objects by name. It counts the row's characters that are not cleared
/// and swaps their SD sprites to the "off" names. A row can be pressed only when every character is
/// cleared. A row is hidden behind the seal icon when none are cleared. A click forwards the row's
/// HaremInfo to m_SendObj. FadeInOut runs the title and window fades together and drives bEnd.
/// </summary>
public class HaremWinManager : MonoBehaviour {

	//============================================
	// DATA
	//============================================
	private	Dictionary<int,StartSelectReceiver.CharaClearInfo>	m_CharaClearInfoDic = new Dictionary<int, StartSelectReceiver.CharaClearInfo>();
	
	/// <summary>
	/// The property is write-only. Start keeps waiting while the assigned dictionary is empty.
	/// </summary>
	public Dictionary<int,StartSelectReceiver.CharaClearInfo> CharaClearInfoDic
	{
		set{ m_CharaClearInfoDic = value;}
	}
	
	[SerializeField]	private	PopupAlphaAnimation m_InOut;
	[SerializeField]	private PopupPosAnimation	m_TitleInOut;
	[SerializeField]	private	GameObject			m_SendObj;

	/// <summary>
	/// Indexed by the character id from the harem table, so it needs an entry for every id that
	/// appears in HarlemTableData.iCharaId.
	/// </summary>
	[SerializeField]	private	string[]			m_strOffSdName;
	 
	private	string[]			m_strOnSdName;

	/// <summary>
	/// One entry per table row, filled in Start. OnClickHaremButton indexes it with the row number.
	/// </summary>
	private	HaremInfo[]		m_HaremInfo = new HaremInfo[StaticDataInfo.HARLEM_NUM_MAX];

	/// <summary>
	/// False while FadeInOut runs, and true once both the window and title animations have
	/// finished.
	/// </summary>
	private	bool			m_bEnd	= false;
	public	bool	bEnd{ get{return m_bEnd;} }


	//============================================
	// CLASS
	//============================================
	public class HaremInfo
	{
		public	UILabel				m_HaremTitleLabel;
		public	GameObject			m_OffTitleObj;
		public	GameObject			m_QuestionObj;
		public	UISprite[]			m_uiSpriteSd	= new UISprite[StaticDataInfo.SD_NUM_MAX];
		public	ButtonActionColl	m_ButtonAct;
		public	ButtonPressAction	m_PressAct;
		public	int					m_iChapterId;
		public	int					m_iSceneId;
	};

	//============================================
	// FUNC
	//============================================

	//---------------------------------------------
	// 起動
	//---------------------------------------------
	IEnumerator Start() {

		//レシーバからデータを受け取るのを待つ
		while( m_CharaClearInfoDic.Count == 0 )
		{
			// Waits one frame at a time until the setter has supplied data.
			yield return null;
		}
	
		//目的 : ハーレムのタイトル付きのテーブル情報を生成
		
		Transform		trans	= transform.FindChild( "HaremSelectInOut/ScrollView/Grid" );
		// Row i is matched to the child "Item" + i, so the scene needs as many Item children as
		// HARLEM_NUM_MAX.
		for( int i = 0; i < StaticDataInfo.HARLEM_NUM_MAX; ++i )
		{
			TableData.HarlemTableData	HData	= TableData.HarlemTableDataManager.Instance.GetData( i );

			Transform		ItemTrans	= trans.FindChild( "Item" + i );
						
			Transform		ScaleTrans	= ItemTrans.FindChild( "ScaleObject" );
			

			//==================================================
			// テーブル情報をm_HaremInfoにコピペ
			//==================================================
			m_HaremInfo[i] = new HaremInfo();
			m_HaremInfo[i].m_iChapterId	= HData.iChapterId;
			m_HaremInfo[i].m_iSceneId	= HData.iSceneId;

			//==================================================
			// ハーレムタイトルのUIラベルコンポーネントを取得
			//==================================================
			UILabel			HaremTitleLabel	= ScaleTrans.FindChild( "HaremTitleLabelOn" ).GetComponent<UILabel>();
			GameObject		OffTitleObj		= ScaleTrans.FindChild( "HaremTitleLabelOff" ).gameObject;
			GameObject		QuestionObj		= ScaleTrans.FindChild( "SealIcon" ).gameObject;


			m_HaremInfo[i].m_PressAct = ItemTrans.GetComponent<ButtonPressAction>();

			//==================================================
			// ハーレムタイトルを押した時の挙動
			//==================================================
			ButtonActionColl	ButtonAct	= ItemTrans.GetComponent<ButtonActionColl>();
			// Registers the row index i as an int argument, so the click handler knows which row
			// was pressed.
			ButtonAct.Set( "OnClickHaremButton", i, ButtonActionColl.eArgumentType.INT , gameObject );

			// Counts the characters in this row that are not cleared.
			int iNoTitle	= 0;
			for( int j = 0; j < StaticDataInfo.SD_NUM_MAX; j++ )
			{
				// The SD children are numbered from 1, so j = 0 looks up "SDChara1".
				int iNum = j + 1;

				//==================================================
				// おふぁーSDキャラのUIスプライトコンポーネントを取得
				//==================================================
				UISprite	uiSpriteSd = ScaleTrans.FindChild( "SDChara" + iNum ).GetComponent<UISprite>();
				
				
				// A character counts as not cleared when it is absent from the dictionary or its
				// m_bSpFlag is false. Only those characters get the off sprite. Cleared characters
				// keep the sprite already set on the prefab.
				if( m_CharaClearInfoDic.ContainsKey( HData.iCharaId[j] ) )
				{
					if( !m_CharaClearInfoDic[HData.iCharaId[j]].m_bSpFlag )
					{
						uiSpriteSd.spriteName = m_strOffSdName[HData.iCharaId[j]];
						iNoTitle++;
					}
				}
				else
				{
					uiSpriteSd.spriteName = m_strOffSdName[HData.iCharaId[j]];
					iNoTitle++;
				}
			
			}
			
			// The press action's enabled flag is the unlock check read by OnClickHaremButton. A
			// single character that is not cleared makes iNoTitle at least 1, which locks the row.
			if( iNoTitle == 0 )
			{
				m_HaremInfo[i].m_PressAct.enabled = true;
			}
			else
			{
				m_HaremInfo[i].m_PressAct.enabled =false;

			}

			// The title is hidden only when every character is not cleared. A partly cleared row
			// still shows HData.strName but stays unpressable.
			if( iNoTitle == StaticDataInfo.SD_NUM_MAX )
			{
				QuestionObj.SetActive( true );

				OffTitleObj.SetActive( true );
				HaremTitleLabel.gameObject.SetActive( false );
				
			}
			else
			{
				QuestionObj.SetActive( false );

				OffTitleObj.SetActive( false );
				HaremTitleLabel.gameObject.SetActive( true );


				//==================================================
				// UIタイトルのタイトルを代入
				//==================================================
				HaremTitleLabel.text	= HData.strName;
				
			}
		}





	}

	void Update() {

	}

	//---------------------------------------------
	// ユーザーが解放しているキャラのハーレムボタンを押した時
	//---------------------------------------------
	void OnClickHaremButton(object obj)
	{
		// The boxed int is the row index registered through ButtonAct.Set in Start.
		int iNo	= (int)obj;

		// Clicks on locked rows are ignored, because enabled was set from the clear count.
		if( m_HaremInfo[iNo].m_PressAct.enabled )
		{
			m_SendObj.SendMessage( "HaremStart", m_HaremInfo[iNo] );
		
		}

	}

	//---------------------------------------------
	// フェードインアウト
	//---------------------------------------------
	public IEnumerator FadeInOut(PopupAlphaAnimation.FadeInOut inout)
	{
		m_bEnd	= false;

		// The title animation is started without waiting, so it runs alongside the alpha fade. The
		// cast needs PopupAlphaAnimation.FadeInOut and PopupPosAnimation.FadeInOut to share
		// numeric values.
		StartCoroutine(m_TitleInOut.FadeStart((PopupPosAnimation.FadeInOut)inout, 0.0f));
		
		yield return StartCoroutine(m_InOut.FadeStart(inout, 0.0f));
		
					
		// The title animation may outlast the alpha fade, so bEnd is set only after both are done.
		while( !m_TitleInOut.IsEnd )
		{
			yield return null;
		}
		
		m_bEnd	= true;
	}
}
