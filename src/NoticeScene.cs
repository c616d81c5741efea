/*
 * Builds the notices screen. Start fetches top info, retrying until iError is 200, to set the
 * footer new-badges, then fetches the notice list. It clones one item per notice from a template,
 * stacking banner, event button, link and text and adding each item's height to m_fHeightSize.
 * Banners load through a texture cache capped at m_TextureCacheMax and evicted by oldest access
 * time. After layout it scrolls to the item whose event id matches the user's selected one, then
 * fades the title and list in. Closing fades both out before sending SceneJump.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// お知らせ
/// </summary>
public class NoticeScene : BaseScene
{
    /// <summary>タイトルの位置</summary>
    [SerializeField]
    private PopupPosAnimation m_TitleInOut;
	/// <summary>お知らせアルファ</summary>
	[SerializeField]
	private PopupAlphaAnimation m_NoticeInOut;

    /// <summary>親オブジェクト</summary>
    [SerializeField]
    private GameObject m_ParentObj;

    /// <summary>アイテムの雛形</summary>
    [SerializeField]
    private GameObject m_ItemBaseObj;

    /// <summary>
    /// Scroll panel object; its position and UIPanel clipOffset are moved together to scroll to the
    /// selected notice.
    /// </summary>
    [SerializeField]
    private GameObject m_ScrollObj;


    [SerializeField]
    private float m_fHeightSize;

    [SerializeField]
    private UnityEngine.Vector3 vPosDefult;

    [SerializeField]
    private FooterButtons m_FooterButtons;
    

    [SerializeField]
    SerialCodeScenarioWinManager m_ScenarioWinManager;

    /// <summary>
    /// Gap of 10 units added below each visible element of an item.
    /// </summary>
    private float m_fAsobi = 10f;

    int m_iItemNum;

    /// <summary>
    /// Notice list handed to the event scene; it stays null when the list is empty.
    /// </summary>
    NoticeReceiver.NoticeInfo[] m_InfoList;

    /// <summary>終了したかどうか</summary>
    bool m_Quit;

    /// <summary>テクスチャキャッシュ</summary>
    Dictionary<string, TextureCache> m_TextureCache = new Dictionary<string, TextureCache>();
    int m_TextureCacheMax = 16;
    /// <summary>キャッシュからテクスチャを作る</summary>
    IEnumerator LoadFromCache(string tName, Texture2D[] tOutput, Dictionary<string, TextureCache> tCache, int tMax)
    {
        // A hit refreshes the entry's time; a miss loads from AssetBundleManager and caches only
        // non-null textures.
        Texture2D tTexture = null;

        if (tCache.ContainsKey(tName))
        {
            // 取り出す
            tTexture = tCache[tName].texture;

            // タイムを更新
            tCache[tName].time = Time.realtimeSinceStartup;
        }
        else
        {
            Texture2D[] tData = new Texture2D[1];
            yield return StartCoroutine(AssetBundleManager.Load<Texture2D>(tName, tData));
            tTexture = tData[0];

            // キャッシュに追加
            if (tTexture != null)
            {
                AddCache(tName, tTexture, tCache, tMax);
            }
        }

        // 出力
        if (tOutput != null && tOutput.Length > 0)
        {
            tOutput[0] = tTexture;
        }
    }

    /// <summary>キャッシュに追加</summary>
    void AddCache(string tName, Texture2D tTexture, Dictionary<string, TextureCache> tCache, int tMax)
    {
        // Same timestamp for the stored entry and the eviction comparison below.
        float tTime = Time.realtimeSinceStartup;

        // 既に格納済みの場合
        if (tCache.ContainsKey(tName))
        {
            tCache[tName].texture = tTexture;
            tCache[tName].time = tTime;
            return;
        }

        // まだ容量に空きがある場合
        if (tCache.Count < tMax)
        {
            tCache.Add(tName, new TextureCache(tTexture, tTime));
            return;
        }

        // 古い順から削除する
        while ( true )
        {
            string tName2 = null;
            float time = tTime;
            // Each pass finds the entry with the smallest time older than now and removes it.
            // Example: tMax 16 with 16 entries removes the oldest once, leaving 15, then the add
            // brings it back to 16.
            foreach (KeyValuePair<string, TextureCache> data in tCache)
            {
                // 時間で比べる
                if (data.Value.time < time)
                {
                    // 削除対象の確保
                    tName2 = data.Key;
                    time = data.Value.time;
                }
            }

            if (!string.IsNullOrEmpty(tName2))
            {
                // 実際に削除
                tCache.Remove(tName2);
            }

            if (tCache.Count < tMax)
            {
                // 格納できる容量ができた場合
                break;
            }
        }

        // 参照を解除したアセットを削除する
        Resources.UnloadUnusedAssets();
        tCache.Add(tName, new TextureCache(tTexture, tTime));
    }
	
	
	IEnumerator Start()
	{
		// 表示を始める
		StartOn();

        // 情報を構築待ち
        TopReceiver topReceiver = new TopReceiver();
        // Retries with no limit until the server returns 200.
        while ( topReceiver.iError != 200 )
        {
            yield return StartCoroutine(ServerManager.Instance.SendAndReceive(topReceiver));
        }

        m_FooterButtons.SetShowNewIcon(FooterButtons.eButtonType.ALBUM, topReceiver.bAlbum);
        m_FooterButtons.SetShowNewIcon(FooterButtons.eButtonType.TICKET, topReceiver.bPresent);
        m_FooterButtons.SetShowNewIcon(FooterButtons.eButtonType.MENU, topReceiver.bInfo);
        m_FooterButtons.Callback = SceneCallback;

        m_ScenarioWinManager.Callback = SceneCallback;

        m_fHeightSize=0;
        // The template's position is the top slot every clone is offset from.
        vPosDefult = m_ItemBaseObj.transform.localPosition;

        NoticeReceiver Receiver = new NoticeReceiver();

        while (Receiver.iError != 200)
        {
            yield return StartCoroutine(ServerManager.Instance.SendAndReceive(Receiver));
        }

        
         
        // Always true here, because the loop above exits only on 200.
        if (Receiver.iError == 200)
        {
            m_iItemNum = Receiver.m_NoticeInfoList.Count;
            if (m_iItemNum > 0)
            {
                m_InfoList = Receiver.m_NoticeInfoList.ToArray();
                Debug.LogWarning("お知らせリストを保存した:" + m_InfoList);
            }

            // Current ticks compared with each notice's lOpenTicks to decide whether its event
            // button is shown.
            long lNowTIcks = DateTime.Now.Ticks;
            float m_fDefoultPos = m_ScrollObj.transform.localPosition.y;
            UIPanel m_uiPanelScroll = m_ScrollObj.GetComponent<UIPanel>();
            // Positive distance of each item from the top, used as the scroll target.
            float[] fItemPosY = new float[m_iItemNum];
            int iSelectNum = 0;

            for (int i = 0; i < m_iItemNum; ++i)
            {
                float fLocalSize = 0;

                GameObject obj = Instantiate(m_ItemBaseObj) as GameObject;
                obj.SetActive(true);

                obj.name = "NoticeObj" + i.ToString();
                obj.transform.parent = m_ParentObj.transform;

                Vector3 vPos = vPosDefult;
                // Each clone sits m_fHeightSize below the first item's position.
                vPos.y -= m_fHeightSize;
                obj.transform.localPosition = vPos;
                obj.transform.localScale = Vector3.one;

                fItemPosY[i] = -vPos.y;

                UITexture uiText = obj.transform.FindChild("Banner").GetComponent<UITexture>();

                if (!string.IsNullOrEmpty(Receiver.m_NoticeInfoList[i].strInformationFileName))
                {
                    // テクスチャをロード
                    Texture2D[] tTexture = new Texture2D[1];
                    yield return StartCoroutine(LoadFromCache(Receiver.m_NoticeInfoList[i].strInformationFileName, tTexture, m_TextureCache, m_TextureCacheMax));
                    uiText.mainTexture = tTexture[0];
                    // A banner that failed to load stays empty and takes no room.
                    if (uiText.mainTexture != null)
                    {
                        uiText.width = uiText.mainTexture.width;
                        uiText.height = uiText.mainTexture.height;
                        fLocalSize += uiText.height + m_fAsobi;
                    }
                }
                else
                {
                    uiText.gameObject.SetActive(false);
                }

                GameObject buttonObj = obj.transform.FindChild("EventButton").gameObject;
                // The event button is hidden when the chapter id is 0 or the open time is still
                // ahead; otherwise it sits below the banner and takes 120 units plus the gap.
                if ((Receiver.m_NoticeInfoList[i].iFirstChapterId == 0) ||(lNowTIcks < Receiver.m_NoticeInfoList[i].lOpenTicks))
                {
                    //章IDがゼロは配布するじゃないよ^^;
                    //時間に到達していない場合は非表示にする
                    buttonObj.SetActive(false);
                }
                else
                {
                    vPos = buttonObj.transform.localPosition;
                    vPos.y = -fLocalSize;
                    buttonObj.transform.localPosition = vPos;
                    fLocalSize += 120f + m_fAsobi;
                }

                UILabel uiLabelURl = obj.transform.FindChild("URLLabel").GetComponent<UILabel>();
                if (!string.IsNullOrEmpty(Receiver.m_NoticeInfoList[i].strInformationLinkURL))
                {
                    string strUrl = Receiver.m_NoticeInfoList[i].strInformationLinkURL;
                    string strTitle = Receiver.m_NoticeInfoList[i].strInformationLinkTitle;

                    // NGUI url and underline markup makes the title a clickable link.
                    uiLabelURl.text = "[url=" + strUrl + "][u]" + strTitle + "[/u][/url].";

                    Vector3 vLocalPos = uiLabelURl.transform.localPosition;
                    vLocalPos.y = -fLocalSize;
                    uiLabelURl.transform.localPosition = vLocalPos;
                    // Label heights come from localSize after the text is set, so later elements
                    // are stacked below it.
                    fLocalSize += uiLabelURl.localSize.y + m_fAsobi;
                }
                else
                {
                    uiLabelURl.gameObject.SetActive(false);
                }
                UILabel Info = obj.transform.FindChild("InfoLabel").GetComponent<UILabel>();
                if (!string.IsNullOrEmpty(Receiver.m_NoticeInfoList[i].strInformationText))
                {
                    Info.text = Receiver.m_NoticeInfoList[i].strInformationText;

                    Vector3 vLocalPos = Info.transform.localPosition;
                    vLocalPos.y = -fLocalSize;
                    Info.transform.localPosition = vLocalPos;
                    fLocalSize += Info.localSize.y + m_fAsobi;
                }
                else
                {
                    Info.gameObject.SetActive(false);
                }
                ButtonActionColl coll = obj.transform.FindChild("EventButton/Background").GetComponent<ButtonActionColl>();
                coll.Set("OnClickEventButton",Receiver.m_NoticeInfoList[i].iEventId , ButtonActionColl.eArgumentType.INT, gameObject);

                m_fHeightSize += fLocalSize;

                // Remembers the item for the user's selected event; if several match, the last one
                // wins.
                if (Receiver.m_NoticeInfoList[i].iEventId == SingletonMonoBehaviour<Applications>.Instance.AppUserData.iSelectEventId)
                {
                    iSelectNum = i;
                }
            }

            // Index 0 is already at the top, so only a later item needs scrolling.
            if (iSelectNum > 0)
            {
                // The scroll object moves up by the item offset while clipOffset shifts the other
                // way, keeping the clipped view over the target item.
                float fPos = m_fDefoultPos + m_uiPanelScroll.clipOffset.y;
                Vector3 vPos = m_ScrollObj.transform.localPosition;
                vPos.y = vPos.y + fItemPosY[iSelectNum];
                m_ScrollObj.transform.localPosition = vPos;

                Vector2 vPos2 = m_uiPanelScroll.clipOffset;
                vPos2.y = -vPos.y + fPos;
                m_uiPanelScroll.clipOffset = vPos2;
            }
            
            // The template is hidden after all clones are made from it.
            m_ItemBaseObj.SetActive(false);

            // 開く
            yield return StartCoroutine(Open());

            // 表示を終了
            StartOff();

            m_App.FooterFlag = true;
        }
	}

    
	private void Update()
	{
	}
    
	/// <summary>破棄したとき</summary>
	void OnDestroy()
	{
        // m_Quit keeps OnDestroy from repeating the cleanup after OnApplicationQuit has run it.
        if (false == m_Quit)
        {
            EndQuit();
        }
    }

    /// <summary>アプリケーション終了時</summary>
    void OnApplicationQuit()
    {
        m_Quit = true;
        EndQuit();
    }

    void EndQuit()
    {
        // テクスチャキャッシュの開放
        m_TextureCache.Clear();
        Resources.UnloadUnusedAssets();
    }

    
    /// <summary>
    /// Given to the footer and scenario window; fades the list out and, for the character
    /// introduction, also slides the footer out and waits for it to finish.
    /// </summary>
    public IEnumerator SceneCallback(SceneID eType)
    {
        if (eType== SceneID.CHARA_INTRODUCTION)
        {
            StartCoroutine(m_FooterButtons.ButtonInOut(PopupPosAnimation.FadeInOut.OUT));
        }

        yield return StartCoroutine(Close());

        if (eType == SceneID.CHARA_INTRODUCTION)
        {
            while (m_FooterButtons.InOutEnd() != true)
            {
                yield return null;
            }
        }

        yield break;
    }

	/// <summary>アイテム欄を開く</summary>
    IEnumerator Open()
    {
        // Both fades run in parallel; the loop waits until both report IsEnd.
        StartCoroutine(m_TitleInOut.FadeStart(PopupPosAnimation.FadeInOut.IN));
        StartCoroutine(m_NoticeInOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN));

        while ( !m_TitleInOut.IsEnd || !m_NoticeInOut.IsEnd ) yield return null;
    }
	
	/// <summary>アイテム欄を閉じる</summary>
    IEnumerator Close()
    {
        StartCoroutine(m_TitleInOut.FadeStart(PopupPosAnimation.FadeInOut.OUT));
        StartCoroutine(m_NoticeInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT));

        while ( !m_TitleInOut.IsEnd || !m_NoticeInOut.IsEnd ) yield return null;
    }
	
	/// <summary>閉じるボタンを押したとき</summary>
	IEnumerator CloseClick(SceneID nextId)
    {
        yield return StartCoroutine(Close());
        // The jump is sent only after the close fades finish.
        m_App.SendMessage("SceneJump", nextId);
    }

	/// <summary>閉じるボタンを押したとき</summary>
    public void OnClickCloseButton()
	{
		StartCoroutine(CloseClick(SceneID.TOP_TO_HOME));
	}

    /// <summary> お知らせの画像を押したとき</summary>
    private void OnClickEventButton(System.Object obj)
    {
        // Event id passed from the button set up in Start.
        int iID = (int)obj;

        SingletonMonoBehaviour<Applications>.Instance.AppUserData.iSelectEventId = iID;
        // The whole notice list is passed on with the chosen id.
        SingletonMonoBehaviour<Applications>.Instance.selectdEventData = m_InfoList;
        
        StartCoroutine(CloseClick(SceneID.EVENT));

    }

    /// <summary>テクスチャキャッシュ</summary>
    private class TextureCache
    {
        public Texture2D texture;
        /// <summary>
        /// Last access time; AddCache evicts the entry with the smallest value.
        /// </summary>
        public float time;

        public TextureCache(Texture2D tTexture, float tTime)
        {
            texture = tTexture;
            time = tTime;
        }
    }
}
