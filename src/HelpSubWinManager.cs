/*
 * Builds a scrolling help window from a list of help entries by stacking banners, link labels,
 * info text and buttons top to bottom under a running vertical offset. Entries with a subtitle
 * become tree buttons instead, each laying out its own content with a separate offset, and a click
 * on one toggles that tree open or shut. Banner textures are loaded through a size-limited cache
 * keyed by asset name that evicts the least recently used entry. Start must run before Open, and
 * Close fades out and then destroys everything Open built; bIsEnd reports when either has
 * finished.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HelpSubWinManager : MonoBehaviour {

	/// <summary>
	/// Pairs a loaded texture with the last time it was stored or read, which AddCache compares to
	/// pick the least recently used entry.
	/// </summary>
	class TextureCache
	{
		public Texture2D texture;
		public float time;
		
		public TextureCache(Texture2D tTexture, float tTime)
		{
			texture = tTexture;
			time = tTime;
		}
	}
	
	[SerializeField]
	private PopupPosAnimation m_TitleInOut;
	[SerializeField]
	private PopupAlphaAnimation m_WinInOut;

	[SerializeField]
	private GameObject m_uiLabelInfoObjBase;
	[SerializeField]
	private GameObject m_uiLabelUrlOBjBase;
	[SerializeField]
	private GameObject m_uiTextureObjBase;
	[SerializeField]
	private GameObject m_EmailButtonObj;
	[SerializeField]
	private GameObject m_uiTreeButtonBase;

	[SerializeField]
	private GameObject 	m_ParentObj;
	[SerializeField]
	private GameObject 	m_ParentObjTree;
	[SerializeField]
	private Transform 	m_ScrollViewTrans;
	[SerializeField]
	private UIPanel		m_ScrollViewPanel;

	[SerializeField]
	private float	m_fTreePosY = 0f;
	
	[SerializeField]
	private float m_fInfoPosX = 0f;
	[SerializeField]
	private float m_fTreeUrlPosX = 0f;

	[SerializeField]
	private float   m_fSpace = 20f;

	[SerializeField]
	private float	m_fEmailSizeY = 0f;
	[SerializeField]
	private float	m_fSpportSizeY = 0f;

	List<HelpSubWinBaseManager> m_TreeList;
	List<GameObject> m_ObjList;

	/// <summary>
	/// Keyed by asset bundle name and emptied in Close and EndQuit.
	/// </summary>
	private Dictionary<string, TextureCache> m_TextureCache = new Dictionary<string, TextureCache>();
	/// <summary>
	/// Once the cache holds this many entries, AddCache evicts the oldest before it adds.
	/// </summary>
	private int		m_TextureCacheMax = 20;

	/// <summary>
	/// False while Open or Close is running, and set true only after the fade finishes.
	/// </summary>
	bool	m_bIsEnd = false;
	public bool bIsEnd { get {return m_bIsEnd;} }

	/// <summary>
	/// Set on application quit so that OnDestroy does not repeat EndQuit.
	/// </summary>
	bool	m_Quit = false;

	#region "キャッシュ処理"

	/// <summary>
	/// The result comes back through tOutput[0], since a coroutine cannot return a value. A cache
	/// hit refreshes the entry's timestamp, and a miss loads the texture from the asset bundle.
	/// </summary>
	IEnumerator LoadFromCache(string tName, Texture2D[] tOutput, Dictionary<string, TextureCache> tCache, int tMax)
	{
		Texture2D tTexture = null;
		if(tCache.ContainsKey(tName))
		{
			tTexture = tCache[tName].texture;
			tCache[tName].time = Time.realtimeSinceStartup;
		}
		else
		{
			Texture2D[] tData = new Texture2D[1];
			yield return StartCoroutine(AssetBundleManager.Load<Texture2D>(tName, tData));
			tTexture = tData[0];

			// A null texture from a failed load is not cached, so the load is tried again later.
			if (tTexture != null)
			{
				AddCache(tName, tTexture, tCache, tMax);
			}
		}

		// When the caller passes no array, only the cache is updated.
		if(tOutput != null && tOutput.Length > 0)
		{
			tOutput[0] = tTexture;
		}
	}

	/// <summary>
	/// An existing key has its texture replaced and its time refreshed, and a new key is added
	/// directly while the cache is under tMax.
	/// </summary>
	void AddCache(string tName, Texture2D tTexture, Dictionary<string, TextureCache> tCache, int tMax)
	{
		float tNowTime = Time.realtimeSinceStartup;

		if(tCache.ContainsKey(tName))
		{
			tCache[tName].texture = tTexture;
			tCache[tName].time = tNowTime;
		}
		else
		{
			if(tCache.Count < tMax)
			{
				tCache.Add(tName, new TextureCache(tTexture, tNowTime));
			}
			else
			{
				// Each pass removes the one entry whose time is furthest before now. For example,
				// with tMax 20 and 20 entries, one removal leaves 19 and the loop ends.
				while(true)
				{
					string tDelName = null;
					float tDelTime = tNowTime;
					foreach(KeyValuePair<string, TextureCache> obj in tCache)
					{
						if(obj.Value.time < tDelTime)
						{
							tDelName = obj.Key;
							tDelTime = obj.Value.time;
						}
					}
					// Stays null when no entry is older than the current time.
					if(string.IsNullOrEmpty(tDelName) == false)
					{
						tCache.Remove(tDelName);
					}

					if(tCache.Count < tMax)
					{
						break;
					}
				}

				// Frees assets that evicted entries no longer reference.
				Resources.UnloadUnusedAssets();
				tCache.Add(tName, new TextureCache(tTexture, tNowTime));
			}
		}
		
	}



	#endregion

	// Use this for initialization
	void Start () {
	
		// Open and Close use these lists, so Start must run before either.
		m_TreeList = new List<HelpSubWinBaseManager>();
		m_ObjList = new List<GameObject>();

		//最初に作る用意をする
		m_uiLabelInfoObjBase.SetActive(false);
		// The templates stay hidden, and Open activates each copy explicitly after Instantiate.
		m_uiLabelUrlOBjBase.SetActive(false);
		m_uiTextureObjBase.SetActive(false);
		m_uiTreeButtonBase.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Assigns whatever the cache returns, so mainTexture is null when the load failed.
	/// </summary>
	IEnumerator GetTexture( string strFileName, UITexture text)
	{
		Texture2D[] tTexture = new Texture2D[1];
		yield return StartCoroutine(LoadFromCache(strFileName, tTexture, m_TextureCache, m_TextureCacheMax));

		text.mainTexture = tTexture[0];
	}

	/// <summary>
	/// Each element is placed at -FootsizeY, and then its height plus m_fSpace is added. For
	/// example, with m_fSpace 20, a 100-pixel banner sits at y 0, an info label 40 high sits at y
	/// -120, and FootsizeY ends at 180.
	/// </summary>
	public IEnumerator Open(List<HelpReceiver.HelpInfo> HelpInfo)
	{
		//NGUIの都合上下記のコードになる
		//スクロールのリセット
		Vector3 vScrollPos = m_ScrollViewTrans.localPosition;
		// Both the transform position and the clip offset are zeroed, so the view starts at its
		// top.
		vScrollPos.y = 0f;
		m_ScrollViewTrans.localPosition = vScrollPos;
		//エリアのリセット
		Vector2 vPanelPos = m_ScrollViewPanel.clipOffset;
		vPanelPos.y = 0f;
		m_ScrollViewPanel.clipOffset = vPanelPos;

		// Returns the tree container to its configured starting height.
		Vector3 vTreePos = m_ParentObjTree.transform.localPosition;
		vTreePos.y = m_fTreePosY;
		m_ParentObjTree.transform.localPosition = vTreePos;

		//サポートメールボタンはかくす
		m_EmailButtonObj.SetActive(false);

		//終了のオフ
		m_bIsEnd = false;

		// Both plain elements and tree buttons share this offset, even though tree buttons sit
		// under m_ParentObjTree.
		float FootsizeY = 0f;

		for (int i = 0; i < HelpInfo.Count; i++)
		{
			//ツリーでないものをサーチ
			if (string.IsNullOrEmpty(HelpInfo[i].m_strTitleSub) == true)
			{
				//バナーアセットがあるか
				if (String.IsNullOrEmpty(HelpInfo[i].m_strFileName) == false)
				{
					Texture2D[] tTexture = new Texture2D[1];
					yield return StartCoroutine(LoadFromCache(HelpInfo[i].m_strFileName, tTexture, m_TextureCache, m_TextureCacheMax));
					
					
					Texture2D texture = tTexture[0];
					
					// A banner that failed to load is left out.
					if (texture != null)
					{
						GameObject obj = Instantiate(m_uiTextureObjBase) as GameObject;
						obj.SetActive(true);
						obj.name = "BannerObj"+i.ToString();
						obj.transform.parent = m_ParentObj.transform;
						Vector3 vPos = obj.transform.localPosition;
						vPos = Vector3.zero;
						vPos.y = -FootsizeY;
						obj.transform.localPosition = vPos;
						obj.transform.localScale = Vector3.one;
					
						UITexture uitex = obj.GetComponent<UITexture>();
					
						uitex.mainTexture = texture;
						uitex.width = texture.width;
						uitex.height = texture.height;
						obj.SetActive(true);
					
						m_ObjList.Add(obj);
					
						// Banner spacing uses the texture's own height.
						FootsizeY += texture.height+m_fSpace;
					}
				}
				//URLが有るか
				if (String.IsNullOrEmpty(HelpInfo[i].m_strURL) == false )
				{
					GameObject obj = Instantiate(m_uiLabelUrlOBjBase) as GameObject;
					obj.SetActive(true);
					obj.name = "LabelURLObj"+i.ToString();
					obj.transform.parent = m_ParentObj.transform;
					Vector3 vPos = obj.transform.localPosition;
					vPos = Vector3.zero;
					vPos.y = -FootsizeY;
					obj.transform.localPosition = vPos;
					obj.transform.localScale = Vector3.one;
					
					UILabel uiLabel = obj.GetComponent<UILabel>();

					// NGUI [url] markup lets the label's URL be found at the click point.
					uiLabel.text = "[url="+HelpInfo[i].m_strURL+"]"+HelpInfo[i].m_strUrlTitle+"[/url].";

					// The height is read after the text is set, so the spacing follows the label's
					// content.
					FootsizeY += uiLabel.localSize.y+m_fSpace;
					
					m_ObjList.Add(obj);
				}
				//インフォメーションが有るか
				if (String.IsNullOrEmpty(HelpInfo[i].m_strInfo) == false)
				{
					GameObject obj = Instantiate(m_uiLabelInfoObjBase) as GameObject;
					obj.SetActive(true);
					obj.name = "LabelInfoObj"+i.ToString();
					obj.transform.parent = m_ParentObj.transform;
					Vector3 vPos = obj.transform.localPosition;
					vPos = Vector3.zero;
					vPos.x = m_fInfoPosX;
					vPos.y = -FootsizeY;
					obj.transform.localPosition = vPos;
					obj.transform.localScale = Vector3.one;
					
					UILabel uiLabel = obj.GetComponent<UILabel>();
					
					uiLabel.text = HelpInfo[i].m_strInfo;
					
					m_ObjList.Add(obj);
					
					FootsizeY += uiLabel.localSize.y+m_fSpace;
				}
				//メールボタンが必要か
				if(HelpInfo[i].m_iButtonFlag == 2)
				{
					m_EmailButtonObj.SetActive(true);

					Vector3 vPos = m_EmailButtonObj.transform.localPosition;
					vPos.y = -FootsizeY;
					m_EmailButtonObj.transform.localPosition = vPos;

					FootsizeY += m_fEmailSizeY + m_fSpace;
				}
			}
			else
			{
				// Measures content inside this tree only. The outer offset grows by a fixed amount
				// whatever this content adds up to.
				float FootsizeYTree = 0f;

				GameObject obj = Instantiate(m_uiTreeButtonBase) as GameObject;
				obj.SetActive(true);
				obj.name = "TreeButtonObj"+i.ToString();
				obj.transform.parent = m_ParentObjTree.transform;
				Vector3 vPos = obj.transform.localPosition;
				vPos = Vector3.zero;
				vPos.y = -FootsizeY;
				obj.transform.localPosition = vPos;
				obj.transform.localScale = Vector3.one;

				// The template must contain these child paths, or the lookups below fail.
				Transform trans = obj.transform.FindChild("Tween");

				UITexture tex = trans.FindChild("EventBanner").GetComponent<UITexture>();
				UILabel InfoLabel = trans.FindChild("InfoLabel").GetComponent<UILabel>();
				UILabel URLLabel = trans.FindChild("URLLabel").GetComponent<UILabel>();
				UILabel TitleLabel = obj.transform.FindChild("Label").GetComponent<UILabel>();
				TitleLabel.text = HelpInfo[i].m_strTitleSub;
				GameObject ButtonObj = obj.transform.FindChild("Tween/SpportButton").gameObject;

				ButtonActionColl actColl = obj.transform.FindChild("bgSprite").GetComponent<ButtonActionColl>();
				// Passes this tree's index in m_TreeList (it is added below).
				actColl.Set("OnClickTreeButton",  // 呼び出すメソッド名
				            m_TreeList.Count,         // 引数
				            ButtonActionColl.eArgumentType.INT,  // 引数の型
				            gameObject,
				            null	// ボタンのメソッドを使用する場合はボタンを渡す
				            );

				// Each tree button takes a fixed 60 units in the outer layout.
				FootsizeY += 60f + m_fSpace;
				
				m_ObjList.Add(obj);

				HelpSubWinBaseManager manager = obj.GetComponent<HelpSubWinBaseManager>();
				
				m_TreeList.Add(manager);

				// Inside the tree, the banner, URL, info text and support button stack down by
				// FootsizeYTree in that order.
				if(string.IsNullOrEmpty(HelpInfo[i].m_strFileName) == false)
				{
					yield return StartCoroutine(GetTexture(HelpInfo[i].m_strFileName, tex));
					// A banner that failed to load stays empty and takes no room.
					if (tex.mainTexture != null)
					{
						tex.width = tex.mainTexture.width;
						tex.height = tex.mainTexture.height;
						
						Vector3 vLocalPos = ( tex as UITexture).gameObject.transform.localPosition;
						vLocalPos.x = m_fTreeUrlPosX;
						FootsizeYTree += tex.height + m_fSpace;
					}
				
				}
				else 
				{
					(tex as UITexture).gameObject.SetActive(false);
				}

				if(string.IsNullOrEmpty(HelpInfo[i].m_strURL) == false)
				{
					Vector3 vLocalPos = URLLabel.gameObject.transform.localPosition;
					vLocalPos = Vector3.zero;
					vLocalPos.y = -FootsizeYTree;
					vLocalPos.x = m_fTreeUrlPosX;
					URLLabel.gameObject.transform.localPosition = vLocalPos;
					URLLabel.text = "[url="+HelpInfo[i].m_strURL+"]"+HelpInfo[i].m_strUrlTitle+"[/url].";
					FootsizeYTree += URLLabel.localSize.y + m_fSpace;
				}
				else
				{
					URLLabel.gameObject.SetActive(false);
				}
				
				if(string.IsNullOrEmpty(HelpInfo[i].m_strInfo) == false)
				{
					Vector3 vLocalPos = InfoLabel.gameObject.transform.localPosition;
					vLocalPos = Vector3.zero;
					vLocalPos.y = -FootsizeYTree;
					InfoLabel.gameObject.transform.localPosition = vLocalPos;
					InfoLabel.text = HelpInfo[i].m_strInfo;
					
					FootsizeYTree += InfoLabel.localSize.y + m_fSpace;

				}
				else
				{
					InfoLabel.gameObject.SetActive(false);
				}

				// Flag 1 shows the support button inside a tree, while flag 2 shows the email
				// button for plain entries.
				if(HelpInfo[i].m_iButtonFlag == 1)
				{
                    ButtonObj.SetActive(true);
                    Vector3 vLocalPos = ButtonObj.transform.localPosition;
                    vLocalPos.y = -FootsizeYTree;
                    ButtonObj.transform.localPosition = vLocalPos;
					FootsizeYTree += m_fSpportSizeY + m_fSpace;
				}
				else
				{
					ButtonObj.SetActive(false);
				}
				
			}
		}

		//モデルの表示
		StartCoroutine(m_WinInOut.FadeStart(PopupAlphaAnimation.FadeInOut.IN));

		// The fade runs as its own coroutine, so this polls until it reports done.
		while(m_WinInOut.IsEnd == false)
			yield return null;

		m_bIsEnd = true;
	}

	/// <summary>
	/// Fades out first so the content is destroyed only after it is invisible, then drops the cache
	/// and unloads the textures.
	/// </summary>
	public IEnumerator Close()
	{
		m_bIsEnd = false;

		StartCoroutine(m_WinInOut.FadeStart(PopupAlphaAnimation.FadeInOut.OUT));
		
		while(m_WinInOut.IsEnd == false)
			yield return null;

		m_TextureCache.Clear();

		Resources.UnloadUnusedAssets();

		for(int i = m_ObjList.Count-1; i >= 0; i--)
		{
			Destroy (m_ObjList[i]);
		}
		m_ObjList.Clear();
		// Clearing the list makes the next Open number its trees from 0 again, matching the
		// indices given to the new buttons.
		m_TreeList.Clear();

		m_bIsEnd = true;
	}

	void OnClickTreeButton(System.Object obj )
	{
		// The boxed int is the m_TreeList index registered in Open.
		int iNum = (int)obj;
		StartCoroutine(TreeMove(iNum));
	}

	IEnumerator TreeMove(int iNum)
	{
		// Camera events are switched off while the tree animates and back on once it finishes.
		SingletonMonoBehaviour<Applications>.Instance.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);

		// Toggles the tree according to its current open state.
		if( m_TreeList[iNum].bOpen == true)
		{
			yield return StartCoroutine(m_TreeList[iNum].CloseWindow());
		}
		else
		{
			yield return StartCoroutine(m_TreeList[iNum].OpenWindow());
		}

		SingletonMonoBehaviour<Applications>.Instance.ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.ON);
	}

	void OnDestroy()
	{
		// On quit, OnApplicationQuit has already cleaned up before Unity destroys the object.
		if(!m_Quit)
		{
			EndQuit();
		}
	}

	void OnApplicationQuit()
	{
		m_Quit = true;
		EndQuit();
	}

	void EndQuit()
	{
		m_TextureCache.Clear();
		
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Returns without opening mail when there is no "default" config, and the configured body text
	/// replaces the default only when it is non-empty.
	/// </summary>
	public void OnClickEmailButton()
	{
		//メールの内容
		string emailText = "ここより下に本文を書いてください";
		TableData.AppConfigTableData adata = TableData.AppConfigTableDataManager.Instance.GetData("default");
		if (adata != null)
		{
			if (!String.IsNullOrEmpty(adata.strEmailText))
			{
				emailText = adata.strEmailText;
			}
		}
		else
		{
			return;
		}
		
		//OSバージョン
		string strOSVersion = SystemInfo.operatingSystem;
		//ユーザーID
		string strUserID = SingletonMonoBehaviour<Applications>.Instance.AppUserData.iUserId.ToString();

		string title = Uri.EscapeDataString (adata.strEmailTitle);

		//アプリバージョンを取得
		string appVersion = BundleVersion.GetName();

		// Each line is escaped on its own and joined with a raw %0D%0A line break, so the break is
		// not escaped again.
		string body = Uri.EscapeDataString("OSバージョン:" + strOSVersion) + "%0D%0A" +
			Uri.EscapeDataString("ユーザーID:" + strUserID) + "%0D%0A" +
			Uri.EscapeDataString("アプリバージョン:" + appVersion) + "%0D%0A" +
			Uri.EscapeDataString(emailText) + "%0D%0A";


		// The address is inserted without escaping, unlike the subject and body.
		Application.OpenURL("mailto:"+ adata.strMailingAddress +"?subject="+title+"&body="+body);
	}
}
