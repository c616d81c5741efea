/*
 * Builds a vertical list of event rows from data that another component assigns, then fades the
 * list in. Start waits until selectedEventData is set. It clones a template row for each event,
 * loads each banner from an asset bundle, and wires the start and load buttons to send their row
 * index back to this object. Rows are stacked using a running height, and the list then scrolls to
 * the row matching the user's selected event. Start clicks forward the index as EventStart; load
 * clicks open a yes/no dialog, and its YES answer forwards the stored index as DataLoad. Unused
 * assets are unloaded on destroy, and on quit they are unloaded just once.
 */
using UnityEngine;
using System.Collections;

public class EventScrollWinManager : MonoBehaviour {

	[SerializeField]
	GameObject m_SendObj;
	[SerializeField]
	GameObject m_ParentObj;
	[SerializeField]
	GameObject m_ItemBaseObj;
	[SerializeField]
	GameObject m_ScrollObj;

	/// <summary>
	/// Running vertical offset of the next row; it grows by the cell height, or by the cell height
	/// minus 256 after a 256-tall banner.
	/// </summary>
	float m_fHeightSize;
	float m_fDefultSize;

	UIPanel m_uiPanelScroll;
	/// <summary>
	/// Resting y of the scroll panel, used to counter-shift the clip offset when jumping to the
	/// selected row.
	/// </summary>
	float m_fDefoultPos;

	int m_iItemNum;

	public NoticeReceiver.NoticeInfo[] selectedEventData { set{m_SelectedEventData=value;} }
	NoticeReceiver.NoticeInfo[] m_SelectedEventData;

	bool m_Quit;

	YesNoDialogSetWindow m_YesNoDialog;
	int m_iSelectNum;

	/// <summary>
	/// Children moved up by 256 when a banner is that tall.
	/// </summary>
	string[] strChild={ "InfoLabel", "StartButton", "LoadButton" };

	// Use this for initialization
	IEnumerator Start () {
		while( m_SelectedEventData == null ) yield return null;

		int iSelectNum = 0;
		m_fDefoultPos = m_ScrollObj.transform.localPosition.y;

		m_uiPanelScroll = m_ScrollObj.GetComponent<UIPanel>();
		m_fDefultSize = m_ParentObj.GetComponent<UIGrid>().cellHeight;
		//	サイズ増減計算
		m_fHeightSize=0.0f;

		//	初期アルファ
		m_uiPanelScroll.alpha = 0;

		//	項目数
		m_iItemNum = m_SelectedEventData.Length;

		//	複製用にアイテムのベースを有効にする
		m_ItemBaseObj.SetActive( true );
		// Keeps each row's offset as a positive value so the selected row can be scrolled to after
		// layout.
		float[] fItemPosY = new float[m_iItemNum];
		//	実際に作成
		for( int i=0;i<m_iItemNum;i++ ){
			//	実体化
			GameObject	obj=(GameObject)Instantiate( m_ItemBaseObj );
			obj.name = "EventObj"+i;
			//	親子付け
			obj.transform.parent = m_ParentObj.transform;
			//	座標修正
			Vector3	vPos=obj.transform.localPosition;
			// Position comes only from the running height; the clone's own position is discarded.
			vPos = Vector3.zero;
			vPos.y-=m_fHeightSize;
			obj.transform.localPosition=vPos;
			//	倍率
			obj.transform.localScale=Vector3.one;
			fItemPosY[i] = -vPos.y;
			
			//-----------------------------------------------------
			//  テキストを読み込んで各オブジェクトに情報を入れる
			//-----------------------------------------------------
			//	絵を読み込む
			UITexture uiText=obj.transform.FindChild("EventBanner").GetComponent<UITexture>();
			Texture2D[] tData=new Texture2D[1];
			// The texture is read out of the one-element array after the load coroutine finishes.
			yield return StartCoroutine( AssetBundleManager.Load<Texture2D>( m_SelectedEventData[i].strEventFileName,tData,false,false ) );

			uiText.mainTexture = tData[0];

			//	イベント情報
			UILabel Info=obj.transform.FindChild("InfoLabel").GetComponent<UILabel>();
			Info.text = m_SelectedEventData[i].strEventText;

			//	スタートボタン
			ButtonActionColl	coll=obj.transform.FindChild("StartButton").GetComponent<ButtonActionColl>();
			// Each button carries its row index i, which reaches the handler on this object as a
			// boxed object argument.
			coll.Set( "OnClickStartButton", i, ButtonActionColl.eArgumentType.INT, gameObject, null );

			//	ロードボタン
			coll=obj.transform.FindChild("LoadButton").GetComponent<ButtonActionColl>();
			coll.Set( "OnClickLoadButton", i, ButtonActionColl.eArgumentType.INT, gameObject, null );

			Debug.LogWarning( "-----iSaveChapterId:"+i+" "+m_SelectedEventData[i].iSaveChapterId );


			//	0以下だったらセーブ出来ないから空押し回避
			if( m_SelectedEventData[i].iSaveChapterId<1 ){
				//	ボタンを押せないようにする
				Transform	trans=obj.transform.FindChild("LoadButton");
				// Switching off the collider blocks clicks; the grey colours only change how the
				// button looks.
				BoxCollider box=trans.GetComponent<BoxCollider>();
				box.enabled=false;
				//	ボタンを灰色にする
				UIButton	loadButton=trans.GetComponent<UIButton>();
				loadButton.defaultColor = loadButton.disabledColor = Color.grey;
			}

			// If several events match, the last one wins; if none match, index 0 stays and no
			// scroll happens.
			if (m_SelectedEventData[i].iEventId == SingletonMonoBehaviour<Applications>.Instance.AppUserData.iSelectEventId) {
				iSelectNum = i;
			}

			// A banner that failed to load stays empty and its row keeps the default size.
			if( uiText.mainTexture!=null ){
				uiText.height=uiText.mainTexture.height;
				uiText.width=uiText.mainTexture.width;
			}
			// With a cell height of 512, a 256-tall banner moves its label and buttons up 256 and
			// advances the next row by 256; any other height advances it by 512.
			if( uiText.mainTexture!=null && uiText.mainTexture.height==256 ){
				for( int j = 0; j < strChild.Length; j++ ){
					GameObject childObj=obj.transform.FindChild(strChild[j]).gameObject;
					vPos=childObj.transform.localPosition;
					vPos.y+=256.0f;
					childObj.transform.localPosition=vPos;
				}
				m_fHeightSize+=m_fDefultSize-256.0f;
			}
			else{
				m_fHeightSize+=m_fDefultSize;
			}
		}
		//	親は見えなくする
		m_ItemBaseObj.SetActive( false );

		//	選択中のイベントまでスクロールする
		if( iSelectNum > 0 ){
			Vector3	vPos=m_ScrollObj.transform.localPosition;
			// Taken before the panel moves so the clip offset can be shifted back by the same
			// amount.
			float fPos = m_fDefoultPos + m_uiPanelScroll.clipOffset.y;
			// With default y 0, clip y 0 and a selected row offset of 512, the panel moves to y
			// 512 and clip y becomes -512, so the clip region stays put on screen while the
			// content shifts.
			vPos.y = fItemPosY[iSelectNum];
			Debug.Log( "SelectNum = "+iSelectNum+"height size = "+m_fDefultSize );
			m_ScrollObj.transform.localPosition = vPos;

			Vector2 vPos2=m_uiPanelScroll.clipOffset;
			vPos2.y=-vPos.y + fPos;
			m_uiPanelScroll.clipOffset = vPos2;
		}
		
		//	フェードイン
		float tFadeNow = 0;
		// The fade lasts 0.25 seconds; alpha rises with elapsed time and is clamped so the last
		// frame reaches exactly 1.
		float tFadeMax = (0.50f*0.5f);

		while(tFadeMax>tFadeNow){
			tFadeNow += Time.deltaTime;
			if(tFadeNow > tFadeMax){
				tFadeNow = tFadeMax;
			}
			
			float tAlpha = tFadeNow/tFadeMax;
			m_uiPanelScroll.alpha = tAlpha;

			yield return null;
		}

		m_uiPanelScroll.alpha = 1;
	}
	
	// Update is called once per frame
	void Update () {
	}


	/// <summary>
	/// リソースをクリアにする
	/// </summary>
	void OnDestroy(){
		// Skipped after OnApplicationQuit, which has already unloaded.
		if( m_Quit == false ){
			EndQuit();
		}
	}
	
	/// <summary>
	///  アプリ終了
	/// </summary>
	void OnApplicationQuit(){
		m_Quit=true;
		EndQuit();
	}


	/// <summary>
	/// アプリ終了時の処理
	/// </summary>
	void EndQuit(){
		//	メモリを無駄に使わせない
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// イベント選択時
	/// </summary>
	/// <param name="obj">Object.</param>
	void OnClickStartButton( object obj ){
		// The boxed int that Start gave this row's ButtonActionColl.
		int EventNum=(int)obj;

		//	イベントを開始させる
		Debug.LogWarning( "普通にイベント開始はこちら:"+EventNum );
		m_SendObj.SendMessage( "EventStart",EventNum );
	}

	/// <summary>
	/// ロードボタンを押した時
	/// </summary>
	/// <param name="obj">Object.</param>
	void OnClickLoadButton( object obj ){
		Debug.LogWarning( "イベント用のセーブデータをロードする:"+(int)obj );
		//*************************
		//	ロードの確認ダイアログ出す。
		//*************************
		//	Yes or No ダイアログ
		TableData.DialogTableData	DialogData=TableData.DialogTableDataManager.Instance.GetData( "EventSaveDataStart" );
		// The dialog is set up only if its window loads, but the index below is stored either way.
		if( SingletonMonoBehaviour<Applications>.Instance.DialogMgr.LoadDialogWindow( DialogData.strDialogFileName ) ){
			m_YesNoDialog=(YesNoDialogSetWindow)SingletonMonoBehaviour<Applications>.Instance.DialogMgr.m_BaseDialogWindow;
			//	ショー/ハイドでのフェードはしない
			m_YesNoDialog.SetShowHideFade( false );
			//	表示するダイアログの情報を設定
			m_YesNoDialog.SetInfo( DialogData,gameObject,"DialogYesNoClick",string.Empty );

			m_YesNoDialog.enabled = true;
			//	フェードイン
			StartCoroutine( m_YesNoDialog.FadeStart( BaseDialogWindow.FadeInOut.IN, 0.2f ) );
		}
		//	セーブ番号記憶
		m_iSelectNum=(int)obj;
	}



	/// <summary>
	/// ダイアログ用のYesNo時に作るメソッド名は自由だけどこんな風に作る以外はやめてね
	/// type
	/// </summary>
	/// <returns>The yes no click.</returns>
	/// <param name="type">Type.</param>
	IEnumerator	DialogYesNoClick( BaseDialogWindow.SelectType type ){
		//	フェードアウトしてから閉じる。
		yield return StartCoroutine( m_YesNoDialog.FadeStart( BaseDialogWindow.FadeInOut.OUT, 0.2f ) );
		// Hidden only after the fade-out has finished.
		m_YesNoDialog.SetActive( false );

		// Only YES forwards the index stored by OnClickLoadButton as DataLoad; any other answer
		// just closes the dialog.
		if( type==BaseDialogWindow.SelectType.YES ){
			//	押したのはイベントだけど、実際にロードするのはスタートの番号をロードする
			int	iNum=m_iSelectNum;
			Debug.LogWarning( "-----開始するイベント番号:"+iNum );

			//	ロードゲームにDataLoadメソッドに情報を伝達する
			//	その後ロード中にEventLoadメソッドを使いイベントを起動する。
			m_SendObj.SendMessage( "DataLoad",iNum);
		}
	}
}
