/*
 * Holds app-wide state and services on one Unity object that survives scene loads. Awake can wipe
 * caches, player prefs and save images depending on inspector flags, then sets cache limits and
 * finds the fade, dialog and GPS components under its own hierarchy. Start waits for the table
 * manager before initialising billing and the frame rate. Callers share the single AppUserData,
 * jump scenes behind a black fade, and show a delayed loading indicator. Server requests run as
 * coroutines that clear a bool, retry, and set it when done, so callers poll that bool.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using TableData;





/// <summary>
///  アプリケーションを管理するクラス.
/// </summary>
public class Applications : SingletonMonoBehaviour<Applications>
{
    /// <summary> Application Version </summary>
    [SerializeField]
    private double m_AppVersion = 1.0;

    /// <summary> ApiServer URL </summary>
    [SerializeField]
    private API_SERVER m_ApiServer = API_SERVER.DEVELOPMENT;

    /// <summary> Resource Server URL </summary>
    [SerializeField]
    private RESOURCE_SERVER m_ResourceServer;

    /// <summary> Resource Folder Path </summary>
    [SerializeField]
    private string m_ResourceFolder = string.Empty;

    /// <summary>
    /// Applied in Start, after the table manager reports loading, rather than in Awake.
    /// </summary>
    private const int FRAME_RATE = 60;

    /// <summary> キャッシュサイズ </summary>
    [SerializeField]
    private int m_CacheSize = 500;

    /// <summary> Runtime時にキャッシュをクリアにする </summary>
    [SerializeField]
    private bool m_ClearCache = false;

    /// <summary> ムービーフォルダを削除する. </summary>
    [SerializeField]
    private bool m_ClearMovie = false;

    /// <summary> デバッグ用 Playerッ 初期化 </summary>
    [SerializeField]
    private bool m_ClearPlayer = false;

    /// <summary> デバッグ用 苗字名前 Delete </summary>
    [SerializeField]
    private bool m_ClearName = false;

    /// <summary> RunInBground </summary>
    [SerializeField]
    private bool m_RunInBackground = false;

    /// <summary> デバッグ用 DebugUserId </summary>
    [SerializeField]
    private int m_DebugUserId;

    /// <summary> スキップ速度 </summary>
    [SerializeField]
    private float m_SkipSpeed = 20.0f;

    /// <summary> デバッグ用の実行環境を指定する。[Android,iOS] </summary>
    [SerializeField]
    private DEBUG_PLATFORM m_DebugPlatform;

    /// <summary> 外枠オブジェクト </summary>
    [SerializeField]
    private GameObject m_OuterFrameObject;

    /// <summary> ローディング画像表示 </summary>
    [SerializeField]
    private GameObject m_LoadingObject;

    /// <summary>
    /// Created once with this object and handed out by the AppUserData property, so every caller
    /// reads and changes the same instance; SetDefultData, ADVStartInit and AutoSaveDataSave all
    /// write into it.
    /// </summary>
    private AppUserData m_AppUserData = new AppUserData();   //各クラスで使用するユーザーデータ

    /// <summary>
    /// Assigned in Awake; prevSceneId returns SceneID.NONE while it is still null, but the scene
    /// jump and back methods call it directly and so need Awake to have run.
    /// </summary>
    private SceneManaer m_SceneManager = null;
    /// <summary>
    /// This field and the dialog manager below are looked up by child path in Awake and stay null
    /// until then.
    /// </summary>
    private FadeManager m_FadeManager = null;
    private DialogManager m_DialogManager = null;
    private GpsManager m_GpsManager = null;
    /// <summary>
    /// Scene jump methods set its camera event mask to OFF before loading, so input is blocked
    /// while a jump is under way.
    /// </summary>
    private ButtonEventChange m_ButtonEventChange = new ButtonEventChange();   //各クラスでボタン操作制限

    private bool m_bFooterFlag = false;
    /// <summary>
    /// Stays false until SetDefultData has filled AppUserData from PlayerPrefs and the config
    /// table, and is set true as its last step.
    /// </summary>
    private bool m_bLoadFlag = false;				//データ読み込みフラグ

    [SerializeField]
    private ResidentDialogWindow m_ResidentDialogWindow;	//常駐ウィンドウ

    /// <summary>
    /// Found in Awake under SystemRoot/Camera; SetMultiTouch writes through it, so it needs Awake
    /// to have run.
    /// </summary>
    private UICamera m_uiCamera = null;
    /// <summary>
    /// Only stored and returned here; this class never reads it.
    /// </summary>
    private SceneID m_NextSceneId = SceneID.NONE;		//新しく生成したらだめだから共通で一つ置く

    /// <summary>ボタン追加の時はこの数値書き換えないとだめ</summary>
    private int m_iState = -1;

    /// <summary>
    /// Serialized and exposed read-only through strMsg; nothing in this class writes it at runtime.
    /// </summary>
    [SerializeField]
    private string m_strMsg = string.Empty;				//エラーメッセージ

    /// <summary>
    /// Holds purchase detail text: BuyEventData stores it unchanged, while
    /// BuyEventDataGooglePurchase escapes its double quotes first.
    /// </summary>
    private string m_strJsonData = string.Empty;

    /// <summary>
    /// Starts at -1; both purchase-detail callbacks set it to 2 only after the detail fields are
    /// filled, so a caller that waits for 2 can read them.
    /// </summary>
    private int m_iBuyState = -1;							//購入状態
    /// <summary>
    /// Stays -1 until SetBuyEventResponse records a code, and nothing here resets it.
    /// </summary>
    private int m_BuyResponseCode = -1;
    private string m_BuyErrorMessage = string.Empty;

    /// <summary> 選択されたイベントデータ </summary>
    public NoticeReceiver.NoticeInfo[] selectdEventData;

    /// <summary> 選択されたイベント名 </summary>
    public string selectedEventName;

    /// <summary> ボイスパートのキャプチャ名 </summary>
    public string voicePartCaptureName;

    /// <summary> ゲーム中のセーブ </summary>
    public bool saveInGame;

    [SerializeField]
    private GoogleAnalyticsV4 m_GoogleAnalytics = null;

    /// <summary>
    /// Set by OnApplicationQuit so that OnDestroy, which also runs on quit, skips EndQuit instead
    /// of running it a second time.
    /// </summary>
    private bool m_Quit = false;

    /// <summary>
    /// Seconds to wait before showing the loading object; 0 means no show is pending. The base
    /// below holds Time.realtimeSinceStartup when the show was requested.
    /// </summary>
    private float m_LoadingAnimationWait = 0.0f;
    private float m_LoadingAnimationBase = 0.0f;

    [SerializeField]
    private string m_GoogleIABKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

    /// <summary> ベリファイ用署名 </summary>
    private string m_strSignature = string.Empty;

    /// <summary> ６５０メッセージログ </summary>
    private List<string> m_MessageLog = new List<string>();

    // パーティトラック情報
    [SerializeField]
    private int m_PT_Id_Android = 0;
    [SerializeField]
    private string m_PT_Key_Android = "YOUR_PARTYTRACK_APP_KEY_ANDROID";
    [SerializeField]
    private int m_PT_Id_iOS = 0;
    [SerializeField]
    private string m_PT_Key_iOS = "YOUR_PARTYTRACK_APP_KEY_IOS";

    /// <summary>
    /// Maps an asset name to the object GetGlobalData loaded for it, so later requests for that
    /// name skip the asset bundle load; EndQuit clears it.
    /// </summary>
    private Dictionary<string, System.Object> m_GlobalDataCache = new Dictionary<string, System.Object>();

    /// <summary>
    ///  アプリケーションバージョン.
    /// </summary>
    /// <value>アプリケーションバージョン</value>
    public double appVersion
    {
        get { return m_AppVersion; }
    }

    /// <summary>
    ///  サーバー種別.
    /// </summary>
    /// <value>サーバー種別</value>
    public API_SERVER apiServer
    {
        get { return m_ApiServer; }
    }

    /// <summary>
    ///  リソースサーバー種別.
    /// </summary>
    /// <value>リソースサーバー種別</value>
    public RESOURCE_SERVER resourceServer
    {
        get { return m_ResourceServer; }
    }

    /// <summary>
    /// リソースフォルダ.
    /// </summary>
    /// <value>リソースフォルダ</value>
    public string resourceFolder
    {
        get { return m_ResourceFolder; }
    }

    /// <summary>
    /// 苗字名前リセットチェック
    /// </summary>
    /// <value>リセットチェック</value>
    public bool clearName
    {
        get { return m_ClearName; }
    }

    /// <summary>
    /// デバッグ用 パーティトラック test_user_id
    /// </summary>
    /// <value>test_user_id</value>
    public int debugUserId
    {
        get { return m_DebugUserId; }
    }

    /// <summary>
    /// スキップ速度
    /// </summary>
    /// <value>1セリフの時間</value>
    public float skipSpeed
    {
        get { return m_SkipSpeed; }
    }

    /// <summary>
    /// デバッグ用の実行環境を返す
    /// </summary>
    /// <value>実行環境</value>
    public DEBUG_PLATFORM debubPlatform
    {
        get { return m_DebugPlatform; }
    }

    /// <summary>
    /// 暗転マネージャ取得
    /// </summary>
    /// <value>暗転マネージャ</value>
    public FadeManager FadeMgr
    {
        get { return m_FadeManager; }
    }

    /// <summary>
    /// ダイアログマネージャ取得
    /// </summary>
    /// <value>ダイアログマネージャ</value>
    public DialogManager DialogMgr
    {
        get { return m_DialogManager; }
    }

    /// <summary>
    /// GPS取得
    /// </summary>
    /// <value>GPSマネージャ</value>
    public GpsManager GpsMgr
    {
        get { return m_GpsManager; }
    }

    /// <summary>
    /// ユーザーデータ
    /// </summary>
    /// <value>ユーザーデータマネージャ</value>
    public AppUserData AppUserData
    {
        get { return m_AppUserData; }
    }

    /// <summary>
    /// ボタンイベント
    /// </summary>
    /// <value>ボタンイベント</value>
    public ButtonEventChange ButtonEventChange
    {
        get { return m_ButtonEventChange; }
    }

    /// <summary>
    /// フッターフラグ
    /// </summary>
    /// <value>true:表示 false:非表示</value>
    public bool FooterFlag
    {
        get { return m_bFooterFlag; }
        set { m_bFooterFlag = value; }
    }

    /// <summary>
    /// データロードフラグ
    /// </summary>
    /// <value>true:OK false:ロード中</value>
    public bool bLoadFlag
    {
        get { return m_bLoadFlag; }
        set { m_bLoadFlag = value; }
    }

    /// <summary>
    /// ジャンプ予定シーン
    /// </summary>
    /// <value>シーンID</value>
    public SceneID NextSceneId
    {
        get { return m_NextSceneId; }
        set { m_NextSceneId = value; }
    }

    /// <summary>
    /// 　発生状態
    /// </summary>
    public int iState
    {
        get { return m_iState; }
        set { m_iState = value; }
    }

    /// <summary>
    /// 1つ前のシーンID
    /// </summary>
    /// <value>リプレイのシーンID</value>
    public SceneID prevSceneId
    {
        // Guarded so reading the previous scene before Awake gives NONE instead of a null
        // dereference.
        get { return m_SceneManager == null ? SceneID.NONE : m_SceneManager.prevSceneId; }
    }

    /// <summary>
    /// 常駐用ウィンドウ
    /// </summary>
    public ResidentDialogWindow ResidentDialogWindow
    {
        get { return m_ResidentDialogWindow; }
        set { m_ResidentDialogWindow = value; }
    }

    /// <summary>
    /// エラーメッセージ
    /// </summary>
    public string strMsg
    {
        get { return m_strMsg; }
    }

    /// <summary>
    /// 購入データ送り
    /// </summary>
    /// <value>送るデータ</value>
    public string strJsonData
    {
        get { return m_strJsonData; }
        set { m_strJsonData = value; }
    }

    /// <summary>
    /// ベリファイ用署名送り
    /// </summary>
    /// <value>送るデータ</value>
    public string strSignature
    {
        get { return m_strSignature; }
        set { m_strSignature = value; }
    }

    /// <summary>
    ///  課金状態.
    /// </summary>
    /// <value>課金状態</value>
    public int iBuyState
    {
        get { return m_iBuyState; }
        set { m_iBuyState = value; }
    }

    /// <summary>
    /// 購入処理、成功したときに発動
    /// </summary>
    /// <param name="iNum">購入成功</param>
    void BuyEvent(int iNum)
    {
        // Stores whatever number it receives as the purchase state; elsewhere in this class 2
        // marks a completed purchase.
        iBuyState = iNum;
    }

    /// <summary>
    /// 課金アイテムレスポンスコード
    /// </summary>
    /// <value>レスポンスコード</value>
    public int buyResponseCode
    {
        get { return m_BuyResponseCode; }
    }

    /// <summary>
    /// 課金アイテムエラーレスポンス
    /// </summary>
    /// <value>エラーレスポンスメッセージ</value>
    public string buyErrorMessage
    {
        get { return m_BuyErrorMessage; }
    }

    /// <summary>
    /// 購入処理、失敗したときに発動
    /// </summary>
    public void SetBuyEventResponse(int tResponseCode, string tErrorMessage)
    {
        // Records only the code and message; iBuyState and bBuyError are left as they are.
        m_BuyResponseCode = tResponseCode;
        m_BuyErrorMessage = tErrorMessage;
    }

    /// <summary>
    ///  購入処理、成功したときに発動
    /// </summary>
    /// <param name="strInfo">詳細データ</param>
    void BuyEventData(string strInfo)
    {
        //データの詳細
        strJsonData = strInfo;

        //購入処理完了状態
        iBuyState = 2;
    }

    /// <summary>
    /// 購入処理、失敗したときに発動
    /// </summary>
    bool m_bBuyError = false;
    /// <summary>
    /// BuyErrorPurchaseProduct sets this true, and nothing in this class clears it; callers reset
    /// it through the setter.
    /// </summary>
    public bool bBuyError
    {
        get { return m_bBuyError; }
        set { m_bBuyError = value; }
    }
    /// <summary>
    /// Sets only the error flag; the purchase state, code and message are left unchanged.
    /// </summary>
    void BuyErrorPurchaseProduct()
    {
        m_bBuyError = true;
    }

    /// <summary>
    /// メッセージログ.
    /// </summary>
    /// <value>メッセージログ</value>
    public List<string> messageLog
    {
        get { return m_MessageLog; }
    }

    /// <summary>
    /// メッセージログに追加する.
    /// </summary>
    /// <param name="tMessage">メッセージ</param>
    public void AddMessageLog(string tMessage)
    {
        // Keeps at most MESSAGE_LOG_MAX_NUM entries by dropping the oldest: with a max of 3 and
        // [a,b,c], adding d gives [b,c,d]. Only one entry is removed per call, so the cap holds
        // only while entries are added through this method.
        int tMax = StaticDataInfo.MESSAGE_LOG_MAX_NUM;
        m_MessageLog.Add(tMessage);

        if (m_MessageLog.Count > tMax)
        {
            m_MessageLog.RemoveAt(0);
        }
    }

    /// <summary>
    /// メッセージログをクリアする.
    /// </summary>
    public void ClearMessageLog()
    {
        m_MessageLog.Clear();
    }

    /// <summary>
    /// リソースのクリア.
    /// </summary>
    private void ClearResource()
    {
        // Caching.CleanCache empties Unity's asset bundle cache on disk.
        if (m_ClearCache)
        {
            Caching.CleanCache();
        }

        if (m_ClearMovie)
        {
            // The movie list is parsed by AssetbundleVerManager.SetVerDictionary into
            // name-to-version pairs; each name is treated as a stored file and removed if it
            // exists, and then the list itself is removed. An empty list file is left in place.
            string tListFileName = "MovieList.txt";

            if (StorageManager.IsExist(tListFileName))
            {
                string tList = StorageManager.LoadText(tListFileName);

                if (!string.IsNullOrEmpty(tList))
                {
                    Dictionary<string, int> tDic = new Dictionary<string, int>();
                    AssetbundleVerManager.SetVerDictionary(tList, tDic);

                    foreach (KeyValuePair<string, int> tData in tDic)
                    {
                        string tFileName = tData.Key;

                        if (StorageManager.IsExist(tFileName))
                        {
                            StorageManager.Remove(tFileName);
                        }
                    }

                    StorageManager.Remove(tListFileName);
                }
            }
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    new private void Awake()
    {
        // Logs the persistent data folder so the stored files can be found during testing.
        Debug.LogWarning("Data Folder Path : " + Application.persistentDataPath);

        // キャッシュクリア
        ClearResource();


        // Debug reset: clears the stored UserId, marks the game as not initialized, deletes the
        // player keys and every save image, then clears the flag so it runs once per object
        // lifetime.
        if (m_ClearPlayer == true)
        {
            PlayerPrefs.SetString("UserId", string.Empty);
            // ゲームの起動判定
            PlayerPrefs.SetInt("Initialized", 0);
            PlayerPrefs.Save();
            DeleteLocalPlayerData();
            DeleteSaveImage();
            m_ClearPlayer = false;
        }

        // Unlike the player flag, this one is not cleared, and it is also exposed through the
        // clearName property for other code to read.
        if (m_ClearName == true)
        {
            DeletePlayerNameData();
        }

        // NeverSleep stops the device from dimming and locking the screen while the app runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;    //スクリーンスリープさせない

        //キャッシュのサイズをMB指定で決めているので計算足す
        Caching.maximumAvailableDiskSpace = 1048576L * m_CacheSize;	//500MB

        // キャッシュの保持期間を制御
        Caching.expirationDelay = (int)60 * 60 * 24 * 150;

        //	パーティトラック初期化
        Partytrack.start(m_PT_Id_Android, m_PT_Key_Android);

        // Keeps this object and its children alive across scene loads, which is why the managers
        // found below can be held in fields.
        DontDestroyOnLoad(this);                    //シーンが切り替わっても破棄しない

        // The child paths must exist under this object; a missing child makes FindChild return
        // null, and the GetComponent call on it then throws.
        m_SceneManager = SceneManaer.Instance;												//シーンマネージャー生成
        m_FadeManager = gameObject.transform.FindChild("SystemRoot/Camera/SystemFade").GetComponent<FadeManager>() as FadeManager;				//暗転マネージャー生成
        m_DialogManager = gameObject.transform.FindChild("SystemRoot/Camera/SystemDialogWindows").GetComponent<DialogManager>() as DialogManager;	//ダイアログマネージャー生成
        m_GpsManager = gameObject.GetComponent<GpsManager>();	//GPSマネージャー生成

        m_uiCamera = transform.FindChild("SystemRoot/Camera").GetComponent<UICamera>() as UICamera;
        // The field is overwritten with false before it is applied, so the inspector value has no
        // effect on Application.runInBackground.
        m_RunInBackground = false;
        Application.runInBackground = m_RunInBackground;

        // Superpowers Google Analytics セッション開始
        if (m_GoogleAnalytics != null)
        {
            // A session starts only when an analytics component is assigned; EndQuit stops it
            // under the same check.
            m_GoogleAnalytics.StartSession();
        }
    }

    /// <summary>
    /// ログ送信
    /// </summary>
    /// <param name="tScreen">スクリーン名</param>
    /// <returns>true:成功 false:早期リターン</returns>
    public bool GA_LogScreen(string tScreen)
    {
        // Returns false only when no analytics component is assigned; true means the call was
        // made, not that the screen view was delivered.
        if (m_GoogleAnalytics == null)
        {
            return false;
        }

        m_GoogleAnalytics.LogScreen(tScreen);
        return true;
    }

    /// <summary>
    /// イベントの送信
    /// </summary>
    /// <param name="tCategory">カテゴリ</param>
    /// <param name="tAction">アクション</param>
    /// <param name="tLabel">ラベル</param>
    /// <param name="tValue">値</param>
    /// <returns>true:成功 false:失敗</returns>
    public bool GA_LogEvent(string tCategory, string tAction, string tLabel, int tValue = 0)
    {
        if (m_GoogleAnalytics == null)
        {
            return false;
        }

        // Category and action are chained into the fields: ("Shop","Buy","Gem",5) logs category
        // "Shop", action "Shop:Buy", label "Buy:Gem" and value 5.
        m_GoogleAnalytics.LogEvent(
            tCategory,
            tCategory + ":" + tAction,
            tAction + ":" + tLabel,
            tValue
        );

        return true;
    }

    /// <summary>
    /// 開始
    /// </summary>
    IEnumerator Start()
    {
        // Yields one frame at a time until TebleManager.Instance.bLoading turns true; billing and
        // the frame rate are only set after that.
        while (TebleManager.Instance.bLoading == false)
        {
            yield return null;
        }

        GoogleIAB.init(m_GoogleIABKey);

        // スマートフォンの場合60FPSに制限かけておく
        Application.targetFrameRate = FRAME_RATE;
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        //　ローディング表示
        if (m_LoadingAnimationWait > 0.0f)
        {
            // Uses realtimeSinceStartup, so Time.timeScale has no effect. Example: a show
            // requested at 10.0 s with a 0.5 s wait appears on the first frame at or after 10.5 s,
            // and the pending values are then cleared.
            if (Time.realtimeSinceStartup - m_LoadingAnimationBase >= m_LoadingAnimationWait)
            {
                if (m_LoadingObject.activeSelf == false)
                {
                    m_LoadingObject.SetActive(true);
                }
                m_LoadingAnimationWait = 0.0f;
                m_LoadingAnimationBase = 0.0f;
            }
        }
    }


    /// <summary>
    /// デストロイ
    /// </summary>
    void OnDestroy()
    {
        // Covers destruction without a quit, for example when the object is destroyed directly; on
        // quit the flag is already set and this is skipped.
        if (m_Quit == false)
        {
            EndQuit();
        }
    }

    /// <summary>
    /// アプリケーション終了
    /// </summary>
    void OnApplicationQuit()
    {
        m_Quit = true;
        EndQuit();
    }

    /// <summary>
    /// アプリケーション終了
    /// </summary>
    void EndQuit()
    {
        // Superpowers Google Analytics セッション終了
        if (m_GoogleAnalytics != null)
        {
            m_GoogleAnalytics.StopSession();
        }

        // Google 課金
        GoogleIAB.unbindService();

        // グローバルデータキャッシュクリア
        m_GlobalDataCache.Clear();

        // Assetのアンロード
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// グローバルデータ取得
    /// </summary>
    /// <typeparam name="T">取得する型</typeparam>
    /// <param name="tName">取得する名前</param>
    /// <param name="tData">取得する場所</param>
    /// <returns>コルーチン</returns>
    public IEnumerator GetGlobalData<T>(string tName, T[] tData) where T : UnityEngine.Object
    {
        // キャッシュにあれば、キャッシュから取得
        if (m_GlobalDataCache.ContainsKey(tName) && tData != null && tData.Length > 0)
        {
            // A coroutine cannot return a value, so the result goes into tData[0]. The cache is
            // used only when tData is non-null and non-empty, and `as T` yields null if the cached
            // object is not a T.
            tData[0] = m_GlobalDataCache[tName] as T;
            yield break;
        }

        // データをロード
        yield return StartCoroutine(AssetBundleManager.Load<T>(tName, tData, true, false));

        // キャッシュに追加
        if (tData[0] != null)
        {
            m_GlobalDataCache[tName] = tData[0];
        }
    }

    /// <summary>
    /// 購入データ詳細、失敗した場合はメッセージにする。
    /// </summary>
    void BuyEventDataGooglePurchase(GooglePurchase info)
    {
        //データの詳細
        strJsonData = info.originalJson.Replace("\"", "\\\"");

        //サイン
        m_strSignature = info.signature;

        //購入処理完了状態
        iBuyState = 2;
    }

    /// <summary>
    /// Google課金全件取得
    /// </summary>
    void AndroidQueryInventory()
    {
        //取得するアイテムの個数を設定
        int iNum = ItemBuyTableDataManager.Instance.Data.Count;
        // One product ID per row of the item-buy table, read by index 0 to Count-1; an empty table
        // sends an empty array to queryInventory.
        string[] strKey = new string[iNum];

        //探したいアイテムの個数のデータ作成
        for (int i = 0; i < iNum; i++)
        {
            strKey[i] = ItemBuyTableDataManager.Instance.GetData(i).strProductId;
        }

        //アイテムの全件取得
        GoogleIAB.queryInventory(strKey);
    }

    /// <summary>
    /// Amazon値段取得完了イベント（見てない）
    /// </summary>
    public void ProductListReceived()
    {
    }

    /// <summary>
    /// サーバーからテーブルデータを取得してその後にセーブデータの初期設定を行う
    /// </summary>
    public IEnumerator SetTableDataAndSaveData()
    {
        // サーバーからのテーブルロード
        yield return StartCoroutine(SingletonMonoBehaviour<TebleManager>.Instance.LoadTable());

        // デフォルトの設定
        SetDefultData();

        // ボリュームの設定
        SetVolume();
    }

    /// <summary>
    /// VDevice 外枠表示.
    /// </summary>
    /// <param name="bShow">true:表示 false:非表示</param>
    public void SetShowHideOuterFrame(bool bShow)
    {
        // m_OuterFrameObject must be assigned in the inspector, or this throws.
        m_OuterFrameObject.SetActive(bShow);
    }

    /// <summary>
    ///　ローディング表示.
    /// </summary>
    /// <param name="bShow">true:表示 false:非表示</param>
    /// <param name="tWait">表示までの時間 waitの後bQueが渡されるため、呼ぼとするGUIが上がりきっているなら不要</param>
    public void ShowHideLoading(bool bShow, float tWait = 0)
    {
        // 表示状態が同一であるならば、
        if (bShow && m_LoadingObject.activeSelf)
        {
            // すでに、表示されているため保留されているアニメーションを削除
            m_LoadingAnimationWait = 0.0f;
            m_LoadingAnimationBase = 0.0f;
        }
        else
        {
            if (bShow)
            {
                m_LoadingAnimationWait = tWait;
                m_LoadingAnimationBase = Time.realtimeSinceStartup;

                if (m_LoadingAnimationWait == 0)
                {
                    m_LoadingObject.SetActive(true);
                }
            }
            else
            {
                m_LoadingObject.SetActive(false);
                m_LoadingAnimationWait = 0.0f;
                m_LoadingAnimationBase = 0.0f;
            }
        }
    }

    /// <summary>
    /// ローディング表示のオンオフを返す
    /// </summary>
    /// <returns>true:表示 false:非表示</returns>
    public bool IsShowHideLoading()
    {
        // Reports the object's real active state, so it is false while a delayed show is still
        // waiting.
        return m_LoadingObject.activeSelf;
    }

    /// <summary>
    /// ボタンエベントを制御しながらシーンジャンプ
    /// </summary>
    public void SceneJump(SceneID JumpId)
    {
        // Input on the camera is switched off before the load starts, so taps are not handled
        // during the jump.
        ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);

        // シーンのロード
        m_SceneManager.SceneJump(JumpId);
    }

    /// <summary>
    /// ボタンエベントを制御しながら、フェードと同時にシーンジャンプ
    /// フェードの色は黒固定
    /// </summary>
    public IEnumerator SceneJumpFadeOut(SceneID JumpId)
    {
        // The 0.25 s black fade-out is awaited fully before the jump, so the new scene loads
        // behind a black screen.
        ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);

        // 画面を隠しておく。
        yield return StartCoroutine(
            m_FadeManager.FadeStart(
                FadeManager.FadeInOut.OUT,
                FadeManager.eCameraDepth.UI_FADE,
                FadeManager.FadeCol.BLACK,
                0.25f
            )
        );

        // シーンのロード
        m_SceneManager.SceneJump(JumpId);
    }

    /// <summary>
    /// ボタンエベントを制御しながら、フェードと同時にシーンジャンプ
    /// フェードの色は黒固定
    /// </summary>
    public IEnumerator SceneJumpFadeOut(SceneJumpInfo jumpInfo)
    {
        // Same sequence as the SceneID overload, except that the fade depth and the target scene
        // come from jumpInfo.
        ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);

        // 画面を隠しておく。
        yield return StartCoroutine(
            m_FadeManager.FadeStart(
                FadeManager.FadeInOut.OUT,
                jumpInfo.eDepth,
                FadeManager.FadeCol.BLACK,
                0.25f
            )
        );

        // シーンのロード
        m_SceneManager.SceneJump(jumpInfo.m_iD);
    }

    /// <summary>
    /// ボタンエベントを制御しながらシーンバック
    /// </summary>
    public void SceneBack()
    {
        // Unlike the fade variant, this leaves the camera event mask unchanged and goes back
        // without a fade.
        m_SceneManager.SceneBack();
    }

    /// <summary>
    /// ボタンエベントを制御しながら、フェードと同時にシーンバック
    /// フェードの色は黒固定
    /// </summary>
    public IEnumerator SceneBackFadeOut()
    {
        ButtonEventChange.SetCameraEventMask(ButtonEventChange.eOnOff.OFF);

        // 画面を隠しておく。
        yield return StartCoroutine(
            m_FadeManager.FadeStart(
                FadeManager.FadeInOut.OUT,
                FadeManager.eCameraDepth.UI_FADE,
                FadeManager.FadeCol.BLACK,
                0.25f
            )
        );

        // シーンバック
        m_SceneManager.SceneBack();
    }

    /// <summary>
    /// PlayerPrefsInit
    /// </summary>
    public void PlayerPrefsInit()
    {
        // After the keys are deleted, SetDefultData finds nothing stored, so names and volumes
        // fall back to the config table and the auto-save fields to -1 or 0. The config table must
        // already be loaded.
        DeleteLocalPlayerData();
        SetDefultData();
    }

    /// <summary>
    /// ローカルデータのplayerの保存された連想配列を全部削除する
    /// </summary>
    private void DeleteLocalPlayerData()
    {
        // Only deletes keys, without PlayerPrefs.Save, and leaves UserId and Initialized
        // untouched; Awake handles those separately.
        PlayerPrefs.DeleteKey("SurName");
        PlayerPrefs.DeleteKey("FirstName");
        PlayerPrefs.DeleteKey("PetName");
        PlayerPrefs.DeleteKey("NameFlag");
        PlayerPrefs.DeleteKey("FirstNameEntry");

        // 音量関係
        PlayerPrefs.DeleteKey("BgmVol");
        PlayerPrefs.DeleteKey("SeVol");
        PlayerPrefs.DeleteKey("VoiceVol");
        PlayerPrefs.DeleteKey("TextSpeed");

        // These are the auto-save keys that AutoSaveDataSave writes and SetDefultData reads back.
        PlayerPrefs.DeleteKey("ich");
        PlayerPrefs.DeleteKey("isc");
        PlayerPrefs.DeleteKey("ico");
        PlayerPrefs.DeleteKey("icm");
        PlayerPrefs.DeleteKey("iChara");

        PlayerPrefs.DeleteKey("iIntimacyAll");

        PlayerPrefs.DeleteKey("iVoiceScenario");
        PlayerPrefs.DeleteKey("iPrologue");
    }

    /// <summary>
    /// SaveImageをすべて削除
    /// </summary>
    public void DeleteSaveImage()
    {
        int i;

        StorageManager.Remove("SaveId_Auto.png");
        // Removes slots 1 to 30; "{0:D2}" pads to two digits, so 5 becomes SaveId05.png and 30
        // becomes SaveId30.png.
        for (i = 1; i <= 30; i++)
        {
            StorageManager.Remove("SaveId" + string.Format("{0:D2}", i) + ".png");
        }
    }

    /// <summary>
    /// PlayrePrefsからランダムキーの取り出し
    /// </summary>
    public void LoadAppKey()
    {
        // An empty string means no key is stored; a stored value is Base64 and is decoded below,
        // and Convert.FromBase64String throws FormatException if it is not valid Base64.
        m_AppUserData.strRandKey = PlayerPrefs.GetString("UserId", string.Empty);
        Debug.LogWarning("PalyerPref の UserId 読み込み:" + (string.IsNullOrEmpty(m_AppUserData.strRandKey) ? "なし" : "あり"));

        if (!string.IsNullOrEmpty(m_AppUserData.strRandKey))
        {
            m_AppUserData.strRandKey = StringFromBase64(m_AppUserData.strRandKey);
        }
    }

    /// <summary>
    /// PlayrePrefsにランダムキーのセーブ
    /// </summary>
    public void SaveAppKey()
    {
        // PlayerPrefsにランダムキーをセーブ
        PlayerPrefs.SetString("UserId", StringToBase64(m_AppUserData.strRandKey));
        // strRandKey must not be null, since Encoding.UTF8.GetBytes throws on null.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// PlayrePrefsに苗字名前のセーブ
    /// </summary>
    public void SavePlayerNameData()
    {
        // Names are stored as Base64 of their UTF-8 bytes, so any characters, Japanese included,
        // round-trip through StringFromBase64 in SetDefultData.
        PlayerPrefs.SetString("SurName", StringToBase64(m_AppUserData.strSurName));		//苗字保存
        PlayerPrefs.SetString("FirstName", StringToBase64(m_AppUserData.strFirstName));	//名前保存
        PlayerPrefs.SetString("PetName", StringToBase64(m_AppUserData.strPetName));		//苗字保存(呼び名)
        int tName;
        tName = (m_AppUserData.bNameFlag == true) ? 1 : 0;
        // Stored as 1 or 0; SetDefultData treats only 1 as true.
        PlayerPrefs.SetInt("NameFlag", tName);											//名前入力フラッグ
        PlayerPrefs.Save();
    }

    /// <summary>
    /// PlayrePrefsに苗字名前の削除
    /// </summary>
    public void DeletePlayerNameData()
    {
        if (PlayerPrefs.HasKey("SurName"))
        {
            PlayerPrefs.DeleteKey("SurName");
        }
        if (PlayerPrefs.HasKey("FirstName"))
        {
            PlayerPrefs.DeleteKey("FirstName");
        }
        if (PlayerPrefs.HasKey("PetName"))
        {
            PlayerPrefs.DeleteKey("PetName");
        }
        if (PlayerPrefs.HasKey("NameFlag"))
        {
            PlayerPrefs.DeleteKey("NameFlag");
        }
        if (PlayerPrefs.HasKey("FirstNameEntry"))
        {
            PlayerPrefs.DeleteKey("FirstNameEntry");
        }
    }

    /// <summary>
    /// ボリューム・文字速度セーブ
    /// </summary>
    public void ConfigDataSave()
    {
        // Writes the four settings as integers; SetVolume divides the volumes by 100, so they are
        // on a 0–100 scale.
        Debug.LogWarning("セーブしたBgmVol:" + m_AppUserData.iBgmVol);
        PlayerPrefs.SetInt("BgmVol", m_AppUserData.iBgmVol);		//BGMボリューム保存

        Debug.LogWarning("セーブしたSeVol:" + m_AppUserData.iSeVol);
        PlayerPrefs.SetInt("SeVol", m_AppUserData.iSeVol);			//SEボリューム保存

        Debug.LogWarning("セーブしたVoiceVol:" + m_AppUserData.iVoiceVol);
        PlayerPrefs.SetInt("VoiceVol", m_AppUserData.iVoiceVol);	//GAMEボリューム保存

        Debug.LogWarning("セーブしたTextSpeed:" + m_AppUserData.iTextSpeed);
        PlayerPrefs.SetInt("TextSpeed", m_AppUserData.iTextSpeed);	//テキスト速度

        PlayerPrefs.Save();
    }

    /// <summary>
    /// デフォルトのデータ格納
    /// 苗字・下の名前・呼び名・BGM・SE・GAME 音声・文字速度・名前フラグ・オートセーブ
    /// </summary>
    private void SetDefultData()
    {
        AppConfigTableData tAppConfig = AppConfigTableDataManager.Instance.GetData("default");

        // 苗字 //
        string strname = PlayerPrefs.GetString("SurName", string.Empty);
        // A missing or empty stored value falls back to the config default; anything else is
        // decoded from Base64.
        if (string.IsNullOrEmpty(strname))
        {
            m_AppUserData.strSurName = tAppConfig.strSurName;
        }
        else
        {
            m_AppUserData.strSurName = StringFromBase64(strname);
        }

        // 名前 //
        strname = PlayerPrefs.GetString("FirstName", string.Empty);
        if (string.IsNullOrEmpty(strname))
        {
            m_AppUserData.strFirstName = tAppConfig.strFirstName;
        }
        else
        {
            m_AppUserData.strFirstName = StringFromBase64(strname);
        }

        // 呼び名 //
        strname = PlayerPrefs.GetString("PetName", string.Empty);
        if (string.IsNullOrEmpty(strname))
        {
            m_AppUserData.strPetName = tAppConfig.strPetName;
        }
        else
        {
            m_AppUserData.strPetName = StringFromBase64(strname);
        }

        // BGMボリューム //
        m_AppUserData.iBgmVol = PlayerPrefs.GetInt("BgmVol", tAppConfig.iBgmVol);
        Debug.Log("デフォルトＢＧＭボリューム:" + m_AppUserData.iBgmVol);

        // SEボリューム //
        m_AppUserData.iSeVol = PlayerPrefs.GetInt("SeVol", tAppConfig.iSeVol);
        Debug.Log("デフォルトＳＥボリューム:" + m_AppUserData.iSeVol);

        // GAMEボリューム //
        m_AppUserData.iVoiceVol = PlayerPrefs.GetInt("VoiceVol", tAppConfig.iVoiceVol);
        Debug.Log("デフォルトＶＯＩＣＥボリューム:" + m_AppUserData.iVoiceVol);

        // テキスト速度 //
        m_AppUserData.iTextSpeed = PlayerPrefs.GetInt("TextSpeed", tAppConfig.iTextSpeed);
        Debug.Log("デフォルトテキストスピード:" + m_AppUserData.iTextSpeed);

        // 名前フラグ //
        int tName = 0;
        tName = PlayerPrefs.GetInt("NameFlag", tName);
        // Only an exact 1 gives true, so a missing key (0) or any other number reads as false.
        m_AppUserData.bNameFlag = (tName == 1) ? true : false;

        // オートセーブデータ取り出し
        m_AppUserData.iCommandMsgId	= PlayerPrefs.GetInt("icm", -1);			//(タップ待ち値に使用)

        m_AppUserData.iAutoChapterId = PlayerPrefs.GetInt("ich", -1);
        m_AppUserData.iAutoCharaId	 = PlayerPrefs.GetInt("iChara", -1);
        m_AppUserData.iAutoSceneId	 = PlayerPrefs.GetInt("isc", -1);
        m_AppUserData.iAutoCommandId = PlayerPrefs.GetInt("ico", -1);

        m_AppUserData.iAutoIntimacyAll = PlayerPrefs.GetInt("iIntimacyAll", 0);

        int tVDv = PlayerPrefs.GetInt("iVoiceScenario", 0);
        Debug.LogWarning("オートセーブされたボイスシナリオフラグを読みました:" + tVDv);
        // Any non-zero stored value reads as true, while AutoSaveDataSave only ever writes 0 or 1.
        m_AppUserData.bAutoVoiceScenarioFlag = (tVDv == 0) ? false : true;

        int tPrc = PlayerPrefs.GetInt("iPrologue", 0);
        Debug.LogWarning("オートセーブされたプロローグフラグを読みました:" + tPrc);
        m_AppUserData.bAutoPrologueFlag = (tPrc == 0) ? false : true;

        // Set last, so the flag turns true only after every field above has been filled.
        m_bLoadFlag = true;
    }

    /// <summary>
    /// セーブされたボリュームを代入したい。
    /// </summary>
    private void SetVolume()
    {
        // サウンド
        SoundManager soundManager = SoundManager.Instance;
        // Integer percentages become floats: 80 gives 0.8f. Dividing by 100f avoids integer
        // division, which would give 0 for anything under 100.
        soundManager.SetVolumeBgmSe(m_AppUserData.iBgmVol / 100f);
        soundManager.SetVolumeVoice(m_AppUserData.iVoiceVol / 100f);
    }

    /// <summary>
    /// Stringをベース64に
    /// </summary>
    /// <param name="strTo">変換する場所指定</param>
    private static string StringToBase64(string strTo)
    {
        // Example: "Tom" is UTF-8 bytes 54 6F 6D, which encode to "VG9t".
        byte[] buf = Encoding.UTF8.GetBytes(strTo);
        return Convert.ToBase64String(buf);
    }

    /// <summary>
    /// Base64をString
    /// </summary>
    /// <param name="strFrom">変換する場所指定</param>
    private static string StringFromBase64(string strFrom)
    {
        // Reverses StringToBase64; "VG9t" decodes back to "Tom", and text that is not valid Base64
        // makes Convert.FromBase64String throw FormatException.
        byte[] buf = Convert.FromBase64String(strFrom);
        return Encoding.UTF8.GetString(buf);
    }


    /// <summary>
    /// オートセーブデータをローカルに保存
    /// </summary>
    /// <param name="iCommandId">CommandIdの場所</param>
    public void AutoSaveDataSave(int iCommandId = -1)
    {
        //オートセーブ用もろもろ確保
        PlayerPrefs.SetInt("ich", m_AppUserData.iChapterId);
        // These writes mirror the keys SetDefultData reads back at startup.
        PlayerPrefs.SetInt("isc", m_AppUserData.iSceneId);

        // -1 means no position was passed: AutoSaveDataSave() with a current iCommandId of 12
        // stores 12, while AutoSaveDataSave(7) stores 7.
        if (iCommandId == -1)							//コマンド情報が取ってこれなかったらCommandPlayの現在値使う
        {
            iCommandId = m_AppUserData.iCommandId;
        }

        Debug.LogWarning("オートセーブする最終的なコマンド位置:" + iCommandId);

        PlayerPrefs.SetInt("ico", iCommandId);
        PlayerPrefs.SetInt("icm", m_AppUserData.iCommandMsgId);
        PlayerPrefs.SetInt("iChara", m_AppUserData.iCharId);
        PlayerPrefs.SetInt("iIntimacyAll", m_AppUserData.iIntimacyAll);

        int tVDv = m_AppUserData.bVoiceScenarioFlag == false ? 0 : 1;
        PlayerPrefs.SetInt("iVoiceScenario", tVDv);

        int tPrv = m_AppUserData.bPrologueFlag == false ? 0 : 1;
        PlayerPrefs.SetInt("iPrologue", tPrv);
        Debug.LogWarning("オートセーブするプロローグ値:" + m_AppUserData.bPrologueFlag + " -> " + tPrv);

        // オートセーブしたものを保存しておく
        m_AppUserData.iAutoCommandId	= iCommandId;
        m_AppUserData.iAutoChapterId	= m_AppUserData.iChapterId;
        m_AppUserData.iAutoCharaId		= m_AppUserData.iCharId;
        m_AppUserData.iAutoSceneId		= m_AppUserData.iSceneId;
        m_AppUserData.iAutoIntimacyAll	= m_AppUserData.iIntimacyAll;
        m_AppUserData.bAutoVoiceScenarioFlag	= m_AppUserData.bVoiceScenarioFlag;
        m_AppUserData.bAutoPrologueFlag		= m_AppUserData.bPrologueFlag;

        // PlayerPrefs.Save flushes all the keys above to disk in one call.
        PlayerPrefs.Save();
    }

    // サーバー通信用
    private bool m_bAutoSaveReceiver = false;				//オートセーブ

    public bool bAutoSaveReceiver
    {
        get { return m_bAutoSaveReceiver; }
        set { m_bAutoSaveReceiver = value; }
    }

    /// <summary>
    /// オートセーブ用サーバー送信
    /// </summary>
    public void AutoSaveCommand()
    {
        // Cleared before the coroutine starts, so a caller polling bAutoSaveReceiver waits for
        // this request rather than seeing an earlier result.
        m_bAutoSaveReceiver = false;
        StartCoroutine(AutoSaveReceiver());
    }

    /// <summary>
    /// オートセーブシーケンス
    /// </summary>
    private IEnumerator AutoSaveReceiver()
    {
        // The receiver is built once from the values at call time and resent until iError is 200,
        // yielding on each attempt; later changes to AppUserData are not sent.
        AdvAutoSaveReceiver Receiver = new AdvAutoSaveReceiver(m_AppUserData.iCharId, m_AppUserData.iChapterId, m_AppUserData.iSceneId, m_AppUserData.iCommandId);

        //200値反応するまでループ
        while (Receiver.iError != 200)
        {
            yield return StartCoroutine(ServerManager.Instance.SendAndReceive(Receiver));
        }

        m_bAutoSaveReceiver = true;
    }

    // サーバー通信用 vdevice_getのオブジェクト取得させてもらう
    private bool m_bVoiceOpenId = false;								//ボイス取得
    /// <summary>
    /// Kept in a field so callers can read the server's reply through VoiceOpenIdReceiver once
    /// bVoiceOpenId is true.
    /// </summary>
    private AdvVoiceStartReceiver m_VoiceOpenIdReceiver = null;

    public bool bVoiceOpenId
    {
        get { return m_bVoiceOpenId; }
    }
    public AdvVoiceStartReceiver VoiceOpenIdReceiver
    {
        get { return m_VoiceOpenIdReceiver; }
    }

    /// <summary>
    /// ボイスcgオブジェクト送信
    /// </summary>
    public void GetVoiceOpenId()
    {
        // Cleared before the request starts, so callers poll until this request finishes.
        m_bVoiceOpenId = false;
        StartCoroutine(VoiceIdReceiver());
    }

    /// <summary>
    /// ボイスCGオブジェクトシーケンス
    /// </summary>
    private IEnumerator VoiceIdReceiver()
    {
        // Built from the character ID at call time and reused for every resend.
        m_VoiceOpenIdReceiver = new AdvVoiceStartReceiver(m_AppUserData.iCharId);

        //200値反応するまでループ
        while (m_VoiceOpenIdReceiver.iError != 200)
        {
            yield return StartCoroutine(ServerManager.Instance.SendAndReceive(m_VoiceOpenIdReceiver));
        }

        m_bVoiceOpenId = true;
    }

    //サーバー通信用　スチル開放
    private bool m_bIsEndStillReceiver = false;				//終了したかどうか
    public bool bIsEndStillReceiver
    {
        get { return m_bIsEndStillReceiver; }
    }

    /// <summary>
    /// スチル開放送信
    /// </summary>
    /// <param name="iCharaId">キャラクターID</param>
    /// <param name="iStillId">スチルID</param>
    public void StillCommand(int iCharaId, int iStillId)
    {
        // Cleared before the request starts; it turns true either on a plain success or when the
        // player answers NO in the dialog.
        m_bIsEndStillReceiver = false;
        StartCoroutine(StillIdReceiver(iCharaId, iStillId));
    }

    /// <summary>
    /// These remember the still that was sent, so a YES in the dialog can call StillCommand again
    /// with the same IDs.
    /// </summary>
    private int m_iStillCharaId = 0;
    private int m_iStillStillId = 0;

    /// <summary>
    /// スチルCG開放シーケンス
    /// </summary>
    /// <param name="iCharaId">キャラクターID</param>
    /// <param name="iStillId">スチルID</param>
    private IEnumerator StillIdReceiver(int iCharaId, int iStillId)
    {
        //200 OR 3008値反応するまでループ
        bool bLoop = true;
        Debug.LogWarning("-----ここきた？スチル:" + iCharaId + " " + iStillId);

        StillReceiver Receiver = new StillReceiver(iCharaId, iStillId);
        while (bLoop)
        {
            yield return StartCoroutine(ServerManager.Instance.SendAndReceive(Receiver));
            // Any other code resends the same receiver; only 200 or 3008 ends the loop.
            if (Receiver.iError == 200 || Receiver.iError == 3008)
            {
                bLoop = false;
            }
        }

        //すでに開放済み
        if (Receiver.iError == 3008)
        {
            // In this branch the end flag stays false; it is settled later by DialogYesNoClick,
            // which is why the IDs are stored first.
            m_iStillStillId = iStillId;
            m_iStillCharaId = iCharaId;

            DialogTableData tDialogTableData = DialogTableDataManager.Instance.GetData("StillError");
            if (Applications.Instance.DialogMgr.LoadDialogWindow(tDialogTableData.strDialogFileName))
            {
                m_YesNoDialog = Applications.Instance.DialogMgr.m_BaseDialogWindow as YesNoDialogSetWindow;
                m_YesNoDialog.SetShowHideFade(false);
                // Passes this object and the method name DialogYesNoClick, the handler below that
                // reads m_eDialogType to decide what to retry.
                m_YesNoDialog.SetInfo(tDialogTableData, gameObject, "DialogYesNoClick", string.Empty);
                m_YesNoDialog.enabled = true;
                StartCoroutine(m_YesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f));

                // Tells DialogYesNoClick that this dialog belongs to the still request.
                m_eDialogType = eDialogType.STILL;
            }
        }
        else
        {
            m_bIsEndStillReceiver = true;
        }
    }

    //サーバー通信用　ムービー開放
    private bool m_bIsEndMovieReceiver = false;				//終了したかどうか
    public bool bIsEndMovieReceiver
    {
        get { return m_bIsEndMovieReceiver; }
    }

    /// <summary>
    /// ムービー開放送信
    /// </summary>
    public void MovieCommand(int iMovieId)
    {
        // Cleared before the request starts; it turns true on success or when the player answers
        // NO.
        m_bIsEndMovieReceiver = false;
        StartCoroutine(MovieIdReceiver(iMovieId));
    }

    /// <summary>
    /// Remembers the movie that was sent, so a YES in the dialog can resend it.
    /// </summary>
    private int m_iMovieMovieId = 0;

    /// <summary>
    /// ムービーCG開放シーケンス
    /// </summary>
    private IEnumerator MovieIdReceiver(int iMovieId)
    {
        //200 OR 3009値反応するまでループ
        bool bLoop = true;

        MovieReceiver Receiver = new MovieReceiver(iMovieId);
        while (bLoop)
        {
            yield return StartCoroutine(ServerManager.Instance.SendAndReceive(Receiver));
            // Any other code resends; only 200 or 3009 ends the loop.
            if (Receiver.iError == 200 || Receiver.iError == 3009)
            {
                bLoop = false;
            }
        }

        //すでに開放済み
        if (Receiver.iError == 3009)
        {
            // As with stills, the end flag stays false here until the dialog is answered.
            m_iMovieMovieId = iMovieId;
            DialogTableData tDialogTableData = DialogTableDataManager.Instance.GetData("MovieError");

            if (Applications.Instance.DialogMgr.LoadDialogWindow(tDialogTableData.strDialogFileName))
            {
                m_YesNoDialog = Applications.Instance.DialogMgr.m_BaseDialogWindow as YesNoDialogSetWindow;
                m_YesNoDialog.SetShowHideFade(false);
                m_YesNoDialog.SetInfo(tDialogTableData, gameObject, "DialogYesNoClick", string.Empty);
                m_YesNoDialog.enabled = true;
                // Marks the dialog as the movie case for DialogYesNoClick.
                m_eDialogType = eDialogType.MOVIE;
                StartCoroutine(m_YesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.IN, 0.2f));
            }
        }
        else
        {
            m_bIsEndMovieReceiver = true;
        }
    }

    /// <summary>
    /// ダイアログのタイプ
    /// </summary>
    private enum eDialogType
    {
        STILL,
        MOVIE,
    }
    /// <summary>
    /// Still and movie share this field and m_YesNoDialog, so only one such dialog can be tracked
    /// at a time.
    /// </summary>
    private eDialogType m_eDialogType = eDialogType.STILL;

    
    private YesNoDialogSetWindow m_YesNoDialog = null;
    /// <summary>
    /// Fades the dialog out over 0.2 s and deactivates it. YES sends the stored still or movie
    /// request again, which clears its end flag and may reopen the dialog. NO sets the matching end
    /// flag, so a caller polling it stops waiting.
    /// </summary>
    private IEnumerator DialogYesNoClick(BaseDialogWindow.SelectType type)
    {
        yield return StartCoroutine(m_YesNoDialog.FadeStart(BaseDialogWindow.FadeInOut.OUT, 0.2f));
        m_YesNoDialog.SetActive(false);

        if (type == BaseDialogWindow.SelectType.YES)
        {
            switch (m_eDialogType)
            {
                case eDialogType.STILL:
                    StillCommand(m_iStillCharaId, m_iStillStillId);
                    break;
                case eDialogType.MOVIE:
                    MovieCommand(m_iMovieMovieId);
                    break;
            }
        }
        else
        {
            switch (m_eDialogType)
            {
                case eDialogType.STILL:
                    m_bIsEndStillReceiver = true;
                    break;
                case eDialogType.MOVIE:
                    m_bIsEndMovieReceiver = true;
                    break;
            }
        }
    }

    /// <summary>
    /// マルチタッチ許可設定
    /// </summary>
    public void SetMultiTouch(bool bSet)
	{
		// m_uiCamera comes from Awake, so this needs Awake to have run first.
		m_uiCamera.allowMultiTouch = bSet;
	}

    /// <summary>
    /// ゲームリスタートする前に変数を初期化しておく
    /// </summary>
    public void ADVStartInit()
    {
        // Resets progress for a new run: chapter and scene start at 1, command at 0, and -1 marks
        // no character, message position, save slot or selected event. The auto-save copies and
        // PlayerPrefs are left untouched.
        m_AppUserData.iCharId = -1;				// キャラクターID
        m_AppUserData.iChapterId = 1;			// チャプターID
        m_AppUserData.iSceneId = 1;				// シーンID
        m_AppUserData.iCommandId = 0;			// コマンド
        m_AppUserData.iIntimacyAll = 0;			// 親密度
        m_AppUserData.iCommandMsgId = -1;		// コマンドのメッセージ位置
        m_AppUserData.iMovieId = 0;				// ムービーID
        m_AppUserData.iClearFlag = 0;			// クリアフラグ
        m_AppUserData.bPrologueFlag = false;	// プロローグフラグ
        m_AppUserData.iSaveId = -1;				// セーブ中のID
        m_AppUserData.bSerialCodeFlag = false;	// シリアルコードフラグ
        m_AppUserData.bVoiceScenarioFlag = false;	// チュートリアル始めた時点でのVDvの結果
        m_AppUserData.strScenarioEndInfo = string.Empty;		// シナリオ最後の台詞情報
        m_AppUserData.iSelectEventId = -1;		//　選択肢ごとにIDを発行
    }

    /// <summary>
    /// APIサーバー種別
    /// </summary>
    public enum API_SERVER
    {
        ORIGIN,
        DEVELOPMENT,
        PUBLICITY,
        QUASATIA,
        STAGING,
        PRODUCTION,
    }

    /// <summary>
    /// DEBUG用　デバッグ用の実行環境を指定する。
    /// </summary>
    public enum DEBUG_PLATFORM
    {
        Android,
        iOS
    }

    /// <summary>
    /// リソースサーバー種別
    /// </summary>
    public enum RESOURCE_SERVER
    {
        AUTOMATIC,
        LOCAL,
        IB_DEVELOPMENT,
        IB_RELEASE,
        DEVELOPMENT,
        STAGING,
        PRODUCTION,
        /// <summary>
        /// Has the same underlying value as AUTOMATIC, so the two names compare equal; a field set
        /// to either one reads back as the same value, which is also the default of
        /// m_ResourceServer.
        /// </summary>
        URL = AUTOMATIC,    // the resource URL the server sends
    }

    /// <summary>
    /// What the app is doing, kept in iState (-1 none, 1 voice part)
    /// </summary>
    public enum eApp
    {
        ADV,    // a special scenario started from the album
    }

}
