/*
 * Builds and refreshes the list of voice drama rows for the selected character. Start clones
 * m_ItemBaseObj into a UIGrid parent: one row per normal title, then a divider and a note, then
 * HAREM_MAX_NUM harem rows, then the event divider and note. Each item sits at y = -cellHeight ×
 * slot. ChangeSelectChara adds or removes rows to match the character's voice count, then fills
 * each row from the receiver's voice list and gives it a CLOSE, OPEN or BUY state. That state
 * decides what a click does: BUY plays the drama, OPEN goes to part selection, CLOSE does nothing.
 * Scene changes go to m_SendObj as WindowChange messages.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlbumDramaWinManager : AlbumBaseWindow
{
	/// <summary>
	/// CLOSE rows are locked. OPEN rows are unlocked but unpurchased. BUY rows are purchased and
	/// can be played.
	/// </summary>
	enum eState
	{
		BUY,
		OPEN,
		CLOSE
	}	
	
	/// <summary>
	/// One list row with its cached child components. iId is the album title id taken from the
	/// receiver's voice entry.
	/// </summary>
	class DramaInfo
	{
		public GameObject Obj;
		public UILabel uiLabel;
		public ButtonActionColl buttonAction;
		public eState eStateBuy;
		public int iId;
		public UISprite uiSpriteIcon;
	}

	[SerializeField]
	private PopupPosAnimation m_TicketsInOut;
	
	[SerializeField]
	private UILabel m_uiLabelTicketNum;

	[SerializeField]
	private GameObject m_ParentObj;

	[SerializeField]
	private GameObject m_ItemBaseObj;
	
	[SerializeField]
	private GameObject m_SendObj;

	[SerializeField]
	private GameObject m_LineObj;

	[SerializeField]
	private UILabel m_uiLabelHaremInfo;

	[SerializeField]
	private GameObject m_EventLineObj;

	[SerializeField]
	private UILabel m_uiLabelEventInfo;

	[SerializeField]
	private string m_strVoicedramaNotPurchase;



	/// <summary>
	/// Grid cell height, the spacing between row slots.
	/// </summary>
	private float m_fSizeItemH;

	private YesNoDialogSetWindow  m_YesNoDialog;


	[SerializeField]
	private AlbumEventPartWinManager m_EventPartWinManager;

	[SerializeField]
	private AlbumTicketsBuyWinManager m_TicketsBuyWinManager;

	/// <summary>
	/// After Start this counts the normal rows plus the harem rows. Rows at or past it are treated
	/// as event rows.
	/// </summary>
	private int m_iNoramlNum;

	private int m_iCharaId;

	/// <summary>
	/// Row index equals the int that the row's button sends to OnClickDramaButton.
	/// </summary>
	private List<DramaInfo> m_DramaList = new List<DramaInfo>();

	private int m_iSelectNum;

	// Use this for initialization
	private System.Collections.IEnumerator Start ()
	{
        // Waits until the table manager reports loading is done, because the row count and labels
        // below come from table data.
        while (!TableData.TebleManager.Instance.bLoading)
        {
			yield return null;
        }
        m_fSizeItemH = m_ParentObj.GetComponent<UIGrid>().cellHeight;

		////////// 通常ドラマの設定 ///////////////
		
		//注記表記
		m_uiLabelHaremInfo.text = TableData.SystemMsgTableDataManager.Instance.GetData("album_drama_open_info").strMsg;
		m_uiLabelEventInfo.text = TableData.SystemMsgTableDataManager.Instance.GetData("album_event_open_info").strMsg;
		
		//テーブルデータに合わせて生成
		Dictionary<int,TableData.AlbumTitleTableData> titleData = TableData.AlbumTitleTableDataManager.Instance.NormalDic;
		// One row per entry in the normal title dictionary. The loop index i becomes both the row
		// slot and the button argument.
		m_iNoramlNum = titleData.Count;
		for(int i = 0;i < titleData.Count;i++)
		{
			DramaInfo info = new DramaInfo();
			GameObject obj = Instantiate(m_ItemBaseObj) as GameObject;
			obj.name = "Drama" + i.ToString();
			obj.transform.parent = m_ParentObj.transform;
			//位置補正
			Vector3 vPos = obj.transform.localPosition;
			vPos = Vector3.zero;
			vPos.y = -m_fSizeItemH * i;
			
			obj.transform.localPosition = vPos;
			obj.transform.localScale = Vector3.one;
			info.Obj = obj;
			info.eStateBuy = eState.CLOSE;
			info.uiLabel = info.Obj.transform.FindChild("Label").GetComponent<UILabel>();
			info.uiSpriteIcon = info.Obj.transform.FindChild("IconObject").GetComponent<UISprite>();
			info.uiSpriteIcon.gameObject.SetActive(false);
			info.buttonAction = info.Obj.GetComponent<ButtonActionColl>();
			
			//イベント登録
			info.buttonAction.Set("OnClickDramaButton", i,ButtonActionColl.eArgumentType.INT,gameObject,null);
			
			m_DramaList.Add(info);
			
		}
		//ラインとなるオブジェを下げる
		SetPos(-m_fSizeItemH * m_iNoramlNum,m_LineObj);
		// Slots are counted in cell heights. With 5 normal rows and a height of 100, the rows take
		// y 0 to -400, the divider -500 and the note -600.
		SetPos(-m_fSizeItemH * (m_iNoramlNum + 1),m_uiLabelHaremInfo.gameObject);
		////////////////////////////////////////////////////////////////
		///////////// ハーレム用は固定数で登録 /////////////////////
		////////////////////////////////////////////////////////////////
		int iBaseNum = m_iNoramlNum;
		// Harem rows skip the two slots used by the divider and note. With 5 normal rows, row i=5
		// sits at slot 7, so y = -700.
		for(int i = iBaseNum; i < iBaseNum + StaticDataInfo.HAREM_MAX_NUM ;i++)
		{
			DramaInfo info = new DramaInfo();
			GameObject obj = Instantiate(m_ItemBaseObj) as GameObject;
			obj.name = "Drama" + i.ToString();
			obj.transform.parent = m_ParentObj.transform;
			//位置補正
			Vector3 vPos = obj.transform.localPosition;
			vPos = Vector3.zero;
			vPos.y = -m_fSizeItemH * (i + 2);
			
			obj.transform.localPosition = vPos;
			obj.transform.localScale = Vector3.one;
			info.Obj = obj;
			info.eStateBuy = eState.CLOSE;
			info.uiLabel = info.Obj.transform.FindChild("Label").GetComponent<UILabel>();
			info.uiSpriteIcon = info.Obj.transform.FindChild("IconObject").GetComponent<UISprite>();
			info.uiSpriteIcon.gameObject.SetActive(false);
			info.buttonAction = info.Obj.GetComponent<ButtonActionColl>();
			
			//イベント登録
			info.buttonAction.Set("OnClickDramaButton", i,ButtonActionColl.eArgumentType.INT,gameObject,null);
			
			m_DramaList.Add(info);
			
		}
		m_iNoramlNum += StaticDataInfo.HAREM_MAX_NUM;
		// m_iNoramlNum now includes the harem rows. With 5 + 2 rows, the event divider goes to
		// slot 9 and its note to slot 10.
		SetPos(-m_fSizeItemH * (m_iNoramlNum + 2),m_EventLineObj);
		SetPos(-m_fSizeItemH * (m_iNoramlNum + 3),m_uiLabelEventInfo.gameObject);
		//コピー元のゲームオブジェが残っているので消しておく
		m_ItemBaseObj.SetActive(false);
	}
	
	void SetPos(float fPos,GameObject obj)
	{
		Vector3 setPos = obj.transform.localPosition;
		setPos.y = fPos;
		obj.transform.localPosition = setPos;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public override System.Collections.IEnumerator ChangeSelectChara(int iNum)
	{
		//入ってくるスクロールの数が上回った場合、増やす
		m_iCharaId = iNum;
		// Makes the row count equal m_iVoiceNum for this character, adding event rows or removing
		// rows from the end.
		if ( Receiver.m_AlbumCharaInfoList[iNum].m_iVoiceNum > m_DramaList.Count )
		{
			int iCount = m_DramaList.Count ;
			for ( int i = iCount; i < Receiver.m_AlbumCharaInfoList[iNum].m_iVoiceNum; i++ )
			{
				
				GameObject obj = Instantiate(m_ItemBaseObj) as GameObject;
				obj.name = "Drama" + i.ToString();
				obj.transform.parent = m_ParentObj.transform;
				//位置補正
				Vector3 vPos = obj.transform.localPosition;
				vPos = Vector3.zero;
				// Added rows are placed after the event divider and note. With m_iNoramlNum at 7,
				// row i=7 goes to slot 11.
				vPos.y = -m_fSizeItemH * (i + 4);
				
				obj.transform.localPosition = vPos;
				obj.transform.localScale = Vector3.one;
				//リサイズ処理をするためonoffしてみる
				obj.SetActive(false);
				obj.SetActive(true);
				
				DramaInfo info = new DramaInfo();
				
				info.Obj       = obj;
				
				info.uiLabel   = info.Obj.transform.FindChild("Label").GetComponent<UILabel>();
				info.uiSpriteIcon = info.Obj.transform.FindChild("IconObject").GetComponent<UISprite>();
				info.uiSpriteIcon.gameObject.SetActive(false);
				info.buttonAction = info.Obj.GetComponent<ButtonActionColl>();
				
				//イベント登録
				info.buttonAction.Set("OnClickDramaButton", i,ButtonActionColl.eArgumentType.INT,gameObject,null);
				info.Obj = obj;
				
				m_DramaList.Add(info);
			}
		}
		else if ( Receiver.m_AlbumCharaInfoList[iNum].m_iVoiceNum < m_DramaList.Count )
		{
			// Walks down from the last row to index m_iVoiceNum, so with 12 rows and a voice count
			// of 9, rows 11, 10 and 9 are destroyed and removed.
			int iCount = m_DramaList.Count - 1;
			
			for ( int i = iCount; i >= Receiver.m_AlbumCharaInfoList[iNum].m_iVoiceNum; i-- )
			{
				//サイズや位置はdestroyで戻らない
				//ゲームオブジェ消す
				Destroy(m_DramaList[i].Obj);
				//リストのデータ消す
				m_DramaList.Remove(m_DramaList[i]);
			}
		}
		//ハーレムが増えたパターン
		if ( m_iNoramlNum < m_DramaList.Count )
		{
			// The event divider and note are shown only while at least one row lies past the
			// normal and harem rows.
			m_EventLineObj.SetActive(true);
			m_uiLabelEventInfo.gameObject.SetActive(true);
		}
		//減った
		else
		{
			m_EventLineObj.SetActive(false);
			m_uiLabelEventInfo.gameObject.SetActive(false);
		}
		
		//0のときはハレームは絶対見れない
		bool tHarlemOpenFlag = false;
		TableData.AppConfigTableData tConfig = TableData.AppConfigTableDataManager.Instance.GetData("default");
		// A harem setting of 0 in the "default" config keeps harem titles (iScenarioFlag 1) locked
		// even when the receiver lists them.
		if(tConfig.iHaremEnable == 0)
		{
			tHarlemOpenFlag = false;
		}
		else
		{
			tHarlemOpenFlag = true;
		}
		// Counts the voice entries used so far. Event rows use it as a running index into the
		// voice list.
		int iSetNum = 0;
		for ( int i = 0; i < m_DramaList.Count; i++ )
		{
			List<AlbumReceiver.VoiceInfo> voiceList = Receiver.m_AlbumCharaInfoList[iNum].m_iVoiceList;
		
			//通常ボイスドラマ
			if ( i < m_iNoramlNum )
			{
					//開いている中から探す
					AlbumReceiver.VoiceInfo info = voiceList.Find(x=> x.m_iId == i);
					if(info != null)
					{
						TableData.AlbumTitleTableData tData = TableData.AlbumTitleTableDataManager.Instance.GetData(info.m_iId);
						//ハーレムでかつ、開いていないパターン
						if(tData.iScenarioFlag == 1 && !tHarlemOpenFlag)
						{
                            m_DramaList[i].uiSpriteIcon.gameObject.SetActive(false);
                            m_DramaList[i].buttonAction.ChangeTexture(ButtonActionColl.eSelectType.NO);
							m_DramaList[i].uiLabel.text = TableData.AlbumTitleTableDataManager.Instance.GetData(i).strNotOpenTitle;
							m_DramaList[i].eStateBuy = eState.CLOSE;
							iSetNum ++;
						}
						else
						{
							if(info.m_bBuy)
							{
								//アイコンの変更
								m_DramaList[i].uiSpriteIcon.spriteName = tData.strOpenIconSpriteName;
								m_DramaList[i].eStateBuy = eState.BUY;
							}
							else
							{
								//アイコンの変更
								m_DramaList[i].uiSpriteIcon.spriteName = m_strVoicedramaNotPurchase;
								m_DramaList[i].eStateBuy = eState.OPEN;
							}
							iSetNum ++;
							m_DramaList[i].buttonAction.ChangeTexture(ButtonActionColl.eSelectType.YES);
							m_DramaList[i].uiSpriteIcon.gameObject.SetActive(true);
							// Titles are indexed by the character index, so each character can
							// have its own title text.
							m_DramaList[i].uiLabel.text = tData.strTitle[iNum];
							m_DramaList[i].iId      = info.m_iId;
						}
					}
					//死んでるのを開く
					else
					{
						m_DramaList[i].uiSpriteIcon.gameObject.SetActive(false);
						m_DramaList[i].buttonAction.ChangeTexture(ButtonActionColl.eSelectType.NO);
						m_DramaList[i].uiLabel.text = TableData.AlbumTitleTableDataManager.Instance.GetData(i).strNotOpenTitle;
						m_DramaList[i].eStateBuy = eState.CLOSE;
					}
					
			}
			//イベントボイスドラマ
			else
			{
					// Event rows take entries in list order, starting after as many entries as
					// were matched above. If 3 rows matched, the first event row reads
					// voiceList[3] and the next reads voiceList[4].
					AlbumReceiver.VoiceInfo info = voiceList[iSetNum];
					TableData.AlbumTitleTableData tData = TableData.AlbumTitleTableDataManager.Instance.GetData(info.m_iId);
					if(info.m_bBuy)
					{
						m_DramaList[i].uiSpriteIcon.spriteName = tData.strOpenIconSpriteName;
						m_DramaList[i].eStateBuy = eState.BUY;
					}
					else
					{
						m_DramaList[i].uiSpriteIcon.spriteName = m_strVoicedramaNotPurchase;
						m_DramaList[i].eStateBuy = eState.OPEN;
					}
					//生きてるのを開く
					m_DramaList[i].buttonAction.ChangeTexture(ButtonActionColl.eSelectType.YES);
					m_DramaList[i].uiSpriteIcon.gameObject.SetActive(true);
					m_DramaList[i].iId      = info.m_iId;
					m_DramaList[i].uiLabel.text = tData.strTitle[iNum];
					iSetNum ++;
			}
			
		}
		
		yield return null;
	}
	
	/// <summary>
	/// ドラマへ
	/// </summary>
	private void DramaJump(AlbumScene.eState state)
	{
		// Turns the camera event mask off before handing the state to m_SendObj.
		Debug.LogWarning("ドラマへ遷移:" + m_SendObj.name + " " + state);
		Applications.Instance.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);
		m_SendObj.SendMessage("WindowChange", state);

	}



	
	private void OnClickDramaButton(object obj)
	{
		// m_iSelectNum is kept so SetEvent and the dialog handler later work on the same row.
		int iNum = (int)obj;
		m_iSelectNum = iNum;
		//購入済みのときはイベント開始
		if ( m_DramaList[iNum].eStateBuy == eState.BUY )
		{
			SetEvent();
		}
		//未購入のものはパート選択へ
		else if ( m_DramaList[iNum].eStateBuy == eState.OPEN )
		{
			// The scenario id comes from the row's title id and the current character. Its chapter
			// and scene are placed in ScriptInfoSelect[0] for the part selection screen.
			SingletonMonoBehaviour<Applications>.Instance.iState = 1;
			int iSciID = TableData.AlbumTitleTableDataManager.Instance.GetData(m_DramaList[m_iSelectNum].iId).iScenarioId[m_iCharaId];
			TableData.VoiceStartSelectSerifTableData tVoiceStartSelectSerifData = TableData.VoiceStartSelectSerifTableDataManager.Instance.GetData(iSciID);
			SingletonMonoBehaviour<Applications>.Instance.AppUserData.iVoiceStartSelectId = iSciID;
			AppUserData.ScriptInfo tInfo = new AppUserData.ScriptInfo();
			tInfo.iChapterId = tVoiceStartSelectSerifData.iChapterId;
			tInfo.iSceneId = tVoiceStartSelectSerifData.iSceneId;
			SingletonMonoBehaviour<Applications>.Instance.AppUserData.ScriptInfoSelect[0] = tInfo;
			DramaJump(AlbumScene.eState.VOICE_PART_SELECT);
		}
		//閉じていた場合はイベント登録しない
		else
		{
			return;
		}
	}

	/// <summary>
	/// Its name matches the message AlbumEventPartWinManager sends. It sets chapter, scene and
	/// character in AppUserData before going to the ADV scene.
	/// </summary>
	void SetEvent()
	{
		Applications.Instance.ADVStartInit();
		SingletonMonoBehaviour<Applications>.Instance.iState = 1;
		int iSciID = TableData.AlbumTitleTableDataManager.Instance.GetData(m_DramaList[m_iSelectNum].iId).iScenarioId[m_iCharaId];
		TableData.VoiceStartSelectSerifTableData tVoiceStartSelectSerifData = TableData.VoiceStartSelectSerifTableDataManager.Instance.GetData(iSciID);
		Applications.Instance.AppUserData.iChapterId = tVoiceStartSelectSerifData.iChapterId;
		Applications.Instance.AppUserData.iSceneId = tVoiceStartSelectSerifData.iSceneId;
		Applications.Instance.AppUserData.iCharId = m_iCharaId;


		//GoogleAnalytics ドラマ再生
		string tGA_Category = "アルバム";
		string tGA_Action = "ドラマ再生";
		string tGA_Label = TableData.CharaInfoTableDataManager.Instance.GetData( m_iCharaId ).strCharaName;
		// Logs playback to analytics, with the character name as the label.
		Applications.Instance.GA_LogEvent(tGA_Category,tGA_Action,tGA_Label,0);
		
		//イベント起こしてから送る
		DramaJump(AlbumScene.eState.ADV_SCENE);
		
	}

	
	private System.Collections.IEnumerator DialogYesNoClick(BaseDialogWindow.SelectType type)
	{	
		// The dialog fades out for either answer. Only YES changes anything.
		yield return StartCoroutine(m_YesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.OUT,0.2f));
		m_YesNoDialog.SetActive(false);
		if(type == BaseDialogWindow.SelectType.YES)
		{

			// The row is marked BUY locally before the server calls below complete.
			Receiver.m_AlbumCharaInfoList[m_iCharaId].ActorVoiceFlagCheck();
			TableData.AlbumTitleTableData tData = TableData.AlbumTitleTableDataManager.Instance.GetData(m_DramaList[m_iSelectNum].iId);
			m_DramaList[m_iSelectNum].uiSpriteIcon.spriteName = tData.strOpenIconSpriteName;
			m_DramaList[m_iSelectNum].buttonAction.ChangeTexture(ButtonActionColl.eSelectType.YES);
			m_DramaList[m_iSelectNum].eStateBuy = eState.BUY;
			//イベント登録パート
			StartCoroutine(
				m_EventPartWinManager.WindowOpen(
					m_DramaList[m_iSelectNum].uiLabel.text
					));
			//通信してからオープン情報をとってくるパターン
			int iItemId = (Applications.Instance.AppUserData.iFreeTicketNum > 0 ? 1:2);
			AdvVoiceTicketCheckReceiver ticketReceiver = new AdvVoiceTicketCheckReceiver(m_iCharaId,
			                                             m_DramaList[m_iSelectNum].iId,
			                                             1,
			                                             iItemId);
			// The request is sent again until iError is 200. Only then is a new AlbumReceiver
			// built and fetched the same way, replacing this window's Receiver.
			while (ticketReceiver.iError != 200)
			{
				yield return StartCoroutine(ServerManager.Instance.SendAndReceive(ticketReceiver));
			}
			Receiver = new AlbumReceiver();
			while (Receiver.iError != 200)
			{
				yield return StartCoroutine(ServerManager.Instance.SendAndReceive(Receiver));
			}


			Debug.Log( "LogEvent:ボイスシナリオ チケット使用 " + tData.strTitle[m_iCharaId] + " " + 0);



			string tGA_Category = "チケット";
			string tGA_Action = "使用";
			string tGA_Label = tData.strTitle[m_iCharaId];
			// The ticket use is logged with the title for the current character as its label.
			Applications.Instance.GA_LogEvent(tGA_Category,tGA_Action,tGA_Label,1);
		}
	}

	public void OnClickTicketsButton()
	{
		// Moves to the ticket scene without closing this window first.
		DramaJump(AlbumScene.eState.TICKETS_SCENE);
	}
	
	public override System.Collections.IEnumerator OpenWindow(int iNum)
	{
		//チケット数の表示
		m_uiLabelTicketNum.text = Applications.Instance.AppUserData.iTicketNum.ToString();
		// Rows are rebuilt at the same time as the open animation runs, without waiting for them
		// (on the object activated first, as a coroutine cannot start on an inactive one).
		gameObject.SetActive(true);
		// Not awaited, so rows fill in while the open animation plays.
		StartCoroutine(ChangeSelectChara(iNum));
		//チケット欄スライドイン
		StartCoroutine(m_TicketsInOut.FadeStart(PopupPosAnimation.FadeInOut.IN,0f));
		yield return StartCoroutine(OpenAnimation(eAnimeType.ALL));
		// The ticket panel slide runs separately, so the method also waits for it to end.
		while(!m_TicketsInOut.IsEnd)
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// The ticket panel slides out alongside the close animation, and the method waits for both to
	/// finish.
	/// </summary>
	public override System.Collections.IEnumerator CloseWindow()
	{
		//閉じるのを見やすいようにこれを始めに持ってきました
		StartCoroutine(m_TicketsInOut.FadeStart(PopupPosAnimation.FadeInOut.OUT,0f));
		yield return StartCoroutine(CloseAnimation(eAnimeType.ALL));
		while(!m_TicketsInOut.IsEnd)
		{
			yield return null;
		}
	}
}
