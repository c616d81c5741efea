/*
 * Album top menu. Once the table data and the base window's Receiver are ready, Start binds one
 * button per character and fills each button's name and CV labels from the character table. The
 * special button is greyed out and its collider disabled when Receiver has no movie ids and no
 * scenario entries. Every button closes this window and then sends WindowChange with its target
 * state to m_SendObj.
 */
using UnityEngine;
using System.Collections;

public class AlbumTopWinManager : AlbumBaseWindow
{
	//キャラ数値
	[SerializeField]
	private ButtonActionColl[] m_CharaButton;
	[SerializeField]
	private GameObject m_SendObj;
    [SerializeField]
    private GameObject m_SpButtonObj;

	private int m_iCharaNum;
	/// <summary>
	/// Index of the last character button tapped; it is set before the transition so the next
	/// window can read it.
	/// </summary>
	public int iCharaNum { get { return m_iCharaNum; } }

	IEnumerator Start ()
	{
        //設定ファイル読み込みまで回る
		while (!SingletonMonoBehaviour<TableData.TebleManager>.Instance.bLoading) yield return null;
        
        //シナリオ読み込みまで回る
        while (Receiver == null) yield return null;

		for(int i = 0; i < m_CharaButton.Length; i ++)
		{
			// Button i both sends index i and shows table row i, so the button order must match
			// the character table.
			m_CharaButton[i].Set("OnClickCharaButton", i, ButtonActionColl.eArgumentType.INT,this.gameObject,null);

			UILabel uiLabelName = m_CharaButton[i].transform.Find("UISliced/CharaNameLabel").GetComponent<UILabel>();
			UILabel uiLabelCvName = m_CharaButton[i].transform.Find("UISliced/CVLabel").GetComponent<UILabel>();

			TableData.CharaInfoTableData data = TableData.CharaInfoTableDataManager.Instance.GetData(i);

			uiLabelName.text = data.strCharaName;
			uiLabelCvName.text = data.strCvName;
		}

        UIButton button = m_SpButtonObj.GetComponent<UIButton>();
        BoxCollider boxColl = m_SpButtonObj.GetComponent<BoxCollider>();
        if (Receiver.m_iMovieId.Length == 0 && Receiver.m_AlbumScenarioInfoList.Count == 0)
        {
            button.defaultColor = button.disabledColor = Color.gray;       //無効時の色
            // Turning off the collider is what blocks taps; the grey colour only shows that the
            // button is disabled.
            boxColl.enabled = false;
        }
        else
        {
            button.defaultColor = button.disabledColor = Color.white;       //無効時の色
            boxColl.enabled = true;
        }
	}
	
	void Update ()
	{
		
	}

    //遷移
    private IEnumerator CharaWindowJump(AlbumScene.eState state)
    {
        // Input is masked before the close animation, and WindowChange is sent only after the
        // animation has finished.
        SingletonMonoBehaviour<Applications>.Instance.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);

		yield return StartCoroutine(CloseWindow());

		m_SendObj.SendMessage("WindowChange",state);
    }

	public IEnumerator OpenWindow()
	{
		gameObject.SetActive(true);

		yield return StartCoroutine(OpenAnimation(eAnimeType.ALL));
	}

	public override IEnumerator CloseWindow()
	{
			

		yield return StartCoroutine(CloseAnimation(eAnimeType.ALL));
	}

	//キャラ選択ボタンがクリック
	private void OnClickCharaButton(object obj)
	{
		m_iCharaNum = (int)obj;

		StartCoroutine(CharaWindowJump(AlbumScene.eState.CHARA));
	}

    //スペシャルボタンがタップされた
    public void OnClickSpButton()
    {
        StartCoroutine(CharaWindowJump(AlbumScene.eState.SPECIAL));
    }

    //クリアステータスボタンが押された
    public void OnClickClearButton()
    {
        StartCoroutine(CharaWindowJump(AlbumScene.eState.CLEAR_STATUS));
    }
}
