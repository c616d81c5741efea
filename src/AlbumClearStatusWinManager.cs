/*
 * Shows, for each character, which of three endings are cleared by switching a sprite between an
 * on name and an off name. Start waits for Receiver and collects the three ending sprites from
 * every m_ClearStatusObj entry, setting each to its off name. It then calls ChangeClearStatus,
 * which lights a sprite when the character's clear id list contains that ending's number. The back
 * button closes the window and then sends WindowChange with TOP to m_SendObj.
 */
using UnityEngine;

public class AlbumClearStatusWinManager : AlbumBaseWindow
{

    /// <summary>
    /// Holds the three ending sprites of one character, in the order HappyEnd, NormalEnd, BadEnd.
    /// </summary>
    class CharaInfo
    {
        public UISprite[] uiSpriteEnd;

        public CharaInfo()
        {
            uiSpriteEnd = new UISprite[3];
        }
    }

    private const int CLEAR_MAX = 3;

    [SerializeField]
    private GameObject m_SendObj;

    [SerializeField]
    private GameObject[] m_ClearStatusObj;

    /// <summary>
    /// m_strOn and m_strOff are indexed by ending slot 0 to 2, so each needs at least three
    /// entries.
    /// </summary>
    [SerializeField]
    private string[] m_strOn;

    [SerializeField]
    private string[] m_strOff;

    private System.Collections.Generic.List<CharaInfo> m_CharaInfoList = new System.Collections.Generic.List<CharaInfo>();

    private System.Collections.IEnumerator Start()
    {
        while (Receiver == null)
        {
            yield return null;
        }
        string[] strEnd = new string[3] { "HappyEnd","NormalEnd","BadEnd" };
        for ( int j = 0; j < m_ClearStatusObj.Length; j++ )
        {
            CharaInfo info = new CharaInfo();
            for ( int k = 0; k < CLEAR_MAX; k++ )
            {
                // Each status object must have children with exactly these names and a UISprite on
                // each.
                info.uiSpriteEnd[k] = m_ClearStatusObj[j].transform.FindChild(strEnd[k]).GetComponent<UISprite>();
                info.uiSpriteEnd[k].spriteName = m_strOff[k];
            }
            m_CharaInfoList.Add(info);
        }
        //クリア状況の変更
        ChangeClearStatus();
    }
    private void Update()
    {
    
    }

    /// <summary>
    /// TOPへ戻る
    /// </summary>
    private System.Collections.IEnumerator CharaWindowJump(AlbumScene.eState state)
    {
        yield return StartCoroutine(CloseWindow());
        m_SendObj.SendMessage("WindowChange", state);
    }

    /// <summary>
    /// アンロック状態の変更
    /// </summary>
    public void ChangeClearStatus()
    {
        // Indexes both m_CharaInfoList and the receiver list up to CHARA_MAX_NUM, so there must be
        // one m_ClearStatusObj per character, in the same order.
        for ( int i = 0; i < StaticDataInfo.CHARA_MAX_NUM; i++ )
        {
            //キャラの情報取得 
            int[] iClearArray = Receiver.m_AlbumCharaInfoList[i].m_iClearId;
            for ( int j = 0; j < 3; j++ )
            {
                // Clear ids are 1-based: slot j lights up when id j+1 is present. For example,
                // {1,3} lights slots 0 and 2 and leaves slot 1 off. A null array leaves all three
                // off.
                if ( iClearArray != null &&
                    System.Array.IndexOf(iClearArray, j + 1) != -1 )
                {
                    m_CharaInfoList[i].uiSpriteEnd[j].spriteName = m_strOn[j];
                }
                else
                {
                    m_CharaInfoList[i].uiSpriteEnd[j].spriteName = m_strOff[j];
                }
            }
        }
    }

    /// <summary>
    /// ウインドウを開く
    /// </summary>
    public System.Collections.IEnumerator OpenWindow()
    {
        // Activated before animating, because the animation coroutine cannot run on an inactive
        // object.
        gameObject.SetActive(true);
        yield return StartCoroutine(OpenAnimation(eAnimeType.ALL));
    }

    /// <summary>
    /// ウインドウを閉じる
    /// </summary>
    public override System.Collections.IEnumerator CloseWindow()
    {
        yield return StartCoroutine(CloseAnimation(eAnimeType.ALL));
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void OnClickBackButton()
    {
        // The transition is sent only after the close animation has finished.
        StartCoroutine(CharaWindowJump(AlbumScene.eState.TOP));
    }
}
