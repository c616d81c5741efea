/*
 * Keeps a version table for asset bundles, built from a server list, and loads bundles either from
 * Unity's cache or from the resource server. The main asset is handed back through an array that
 * the caller supplies. SetVersionList fills the table and the list of bundles that still need
 * fetching. Load and UpdateTimeStamp read the table, and Load also adds entries for bundles it
 * loads that the list did not name. Both coroutines share one busy flag, so only one runs its body
 * at a time while the others wait frame by frame. Loaded assets can be kept in a cache keyed by
 * name, which the ClearCache methods empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アセットバンドル管理
/// </summary>
/// <remarks>
/// AssetBundleのバージョン情報を管理する
/// アセットバンドルの読み込みを行う
/// アセットバンドルのキャッシュを削除する
/// 更新対象リストアセットバンドルの読み込みを行う
/// </remarks>
public static class AssetBundleManager {
	/// <summary>
	/// Maps each bundle name to its highest listed version and a download mark; every
	/// SetVersionList call rebuilds it.
	/// </summary>
	private static Dictionary<string, AssetBundleVersion> m_AssetBundleVersion = new Dictionary<string, AssetBundleVersion>();

	/// <summary>
	/// Names marked for download whose listed version was not in Unity's cache at the last
	/// SetVersionList call.
	/// </summary>
	private static List<string> m_AssetBundleFileNameList = new List<string>();

	private static List<string> m_MovieFileNameList = new List<string>();

	public static int m_FirstMovieCount = 0;
	
	/// <summary>
	/// Used as the base address only in URL server mode, and only when it is not empty.
	/// </summary>
	public static string resourceUrl = string.Empty;

	/// <summary>
	/// Busy flag shared by Load and UpdateTimeStamp; each of their exit paths resets it, so any new
	/// early return must clear it too or later calls wait forever.
	/// </summary>
	private static bool mLockFlag = false;

	/// <summary>
	/// Assets that Load kept because tCaching was set; looked up by bundle name before any cache or
	/// network access.
	/// </summary>
	private static Dictionary<string, Object> mResourceCache = new Dictionary<string, Object>();

	/// <summary>
	/// Set while the download error dialog is open; Load waits until OnClickDLError clears it and
	/// then retries.
	/// </summary>
	private static bool m_ErrorDialog = false;

	public class AssetBundleVersion
	{
		public int version;
		public bool download;

		public AssetBundleVersion( int tVersion, bool tDownload )
		{
			version = tVersion;
			download = tDownload;
		}
	}

	public static List<string> assetBundleFileNameList
	{
		get{ return m_AssetBundleFileNameList; }
	}

	/// <summary>
	/// リソース情報セット
	/// </summary>
	/// <param name="tText">アセットバンドル一覧テキスト</param>
	public static void SetVersionList( string tText )
	{
		// The old table is dropped before parsing, so an entry survives only if the new text lists
		// it again.
		m_AssetBundleVersion.Clear();
		while( !string.IsNullOrEmpty(tText) ){
			string tSplitText = ",";
			// Each pass cuts one line off the front of the text; a line with no newline is the
			// last one, and skipping zero extra characters leaves the text empty so the loop ends.
			int tIndex = tText.IndexOf("\n");
			int tNextLine = 1;
			if( tIndex == -1 ){
				if( tText.Length > 0 ){
					tIndex = tText.Length;
				}
				tNextLine = 0;
			}
			// A trailing carriage return before the line break is removed for CRLF text.
			string tLine = tText.Substring( 0, tIndex ).TrimEnd( '\r' );
			tText = tText.Substring( tIndex+tNextLine );
			tIndex = tLine.IndexOf( tSplitText );
			// Lines with no comma, or with a comma first (an empty name), are ignored. For
			// "chara01,3,1" the name is chara01, the version is 3 and the third field is 1.
			if( tIndex > 0 ){
				string rName = tLine.Substring( 0, tIndex );
				tLine = tLine.Substring( tIndex+tSplitText.Length );
				string tText2 = string.Empty;
				tIndex = tLine.IndexOf( tSplitText );
				if( tIndex >= 0 ){
					tText2 = tLine.Substring( 0, tIndex );
					tLine = tLine.Substring( tIndex+tSplitText.Length );
				}else{
					tText2 = tLine;
					tLine = string.Empty;
				}
				// int.Parse throws on a version field that is not a whole number, which stops the
				// parse and leaves the table partly filled.
				int rVersion = int.Parse( tText2 );
				string rOnly = string.Empty;
				if( !string.IsNullOrEmpty( tLine ) ){
					tIndex = tLine.IndexOf( tSplitText );
					if( tIndex >= 0 ){
						tText2 = tLine.Substring( 0, tIndex );
						tLine = tLine.Substring( tIndex+tSplitText.Length );
					}else{
						rOnly = tLine;
						tLine = string.Empty;
					}
				}
                bool tDownload = false;
				// Only a non-empty third field that ends the line marks the bundle for download;
				// "bg,2" gives version 2 with no download mark.
				if( !string.IsNullOrEmpty(rOnly) ){
					tDownload = true;
				}
				// A name listed twice keeps its higher version, and its download mark stays set
				// once any of its lines sets it.
				if( m_AssetBundleVersion.ContainsKey( rName ) ){
					if( m_AssetBundleVersion[rName].version < rVersion ){
						m_AssetBundleVersion[rName].version = rVersion;
					}
					if( tDownload ){
						m_AssetBundleVersion[rName].download = true;
					}
				}else{
					m_AssetBundleVersion.Add( rName, new AssetBundleVersion(rVersion,tDownload) );
				}
			}
		}
		m_AssetBundleFileNameList.Clear();
		// Download-marked bundles whose listed version is missing from the cache go into the fetch
		// list; bundles already cached at that version are left out of it.
		foreach( System.Collections.Generic.KeyValuePair<string, AssetBundleVersion> tItem in m_AssetBundleVersion ){
			if( tItem.Value.download ){
				string tName = tItem.Key;
				int tVersion = tItem.Value.version;
				string tPath = GetUrlOfAssetBundle( tName );
				if( !Caching.IsVersionCached(tPath,tVersion) ){
					m_AssetBundleFileNameList.Add( tName );
				}else{
                    UpdateTimeStamp(tName);
				}
			}
		}
	}

	/// <summary>
	/// バージョン情報の取得
	/// </summary>
	public static int GetVersion( string tName )
	{
		// Names not in the table give -1.
		if( !m_AssetBundleVersion.ContainsKey( tName ) ){
			return -1;
		}
		return m_AssetBundleVersion[tName].version;
	}

	/// <summary>
	/// 最初に使用するアセットバンドル数を取得
	/// </summary>
	/// <returns>最初に使用するアセットバンドル数</returns>
	public static int GetFirstAssetBundleCount()
	{
		int tCount = 0;
		// Counts every download-marked bundle, cached or not, so the count can be larger than the
		// fetch list.
		foreach( System.Collections.Generic.KeyValuePair<string,AssetBundleVersion> tItem in m_AssetBundleVersion ){
			if( tItem.Value.download ){
				tCount++;
			}
		}
		return tCount;
	}

	public static List<string> movieFileNameList
	{
		get{ return m_MovieFileNameList; }
	}

	/// <summary>
	/// 最初に使用するムービー数を設定
	/// </summary>
	/// <param name="tFirstMovieCount">最初に使用するムービー数</param>
	public static void SetFirstMovieCount( int tFirstMovieCount ) 
	{
		m_FirstMovieCount = tFirstMovieCount;
	}

	/// <summary>
	/// 最初に使用するムービー数を取得
	/// </summary>
	/// <returns>最初に使用するムービー数</returns>
	public static int GetFirstMovieCount()
	{
		return m_FirstMovieCount;
	}

	/// <summary>
	/// リソースサーバのドメイン取得
	/// </summary>
	public static string domainName
	{
		get{
			// デフォルト
			string rDomainName = "https://test.resources.example/";

			// URL mode falls back to the default base when resourceUrl is empty, and LOCAL also
			// keeps the default; each other server mode picks its own fixed base.
			if( SingletonMonoBehaviour<Applications>.Instance.resourceServer == Applications.RESOURCE_SERVER.URL ){
				// URLを使用
				if( !string.IsNullOrEmpty(resourceUrl) ){
					rDomainName = resourceUrl;
				}
			}else{
				if( SingletonMonoBehaviour<Applications>.Instance.resourceServer == Applications.RESOURCE_SERVER.LOCAL ){
				}else if( SingletonMonoBehaviour<Applications>.Instance.resourceServer == Applications.RESOURCE_SERVER.IB_DEVELOPMENT ){
					rDomainName = "http://internal.example/DearGirl/Development/";
				}else if( SingletonMonoBehaviour<Applications>.Instance.resourceServer == Applications.RESOURCE_SERVER.IB_RELEASE ){
					rDomainName = "http://internal.example/DearGirl/Release/";
				}else if( SingletonMonoBehaviour<Applications>.Instance.resourceServer == Applications.RESOURCE_SERVER.DEVELOPMENT ){
					rDomainName = "https://test.resources.example/";
				}else if( SingletonMonoBehaviour<Applications>.Instance.resourceServer == Applications.RESOURCE_SERVER.STAGING ){
					rDomainName = "https://staging.resources.example/";
				}else if( SingletonMonoBehaviour<Applications>.Instance.resourceServer == Applications.RESOURCE_SERVER.PRODUCTION ){
					rDomainName = "https://production.resources.example/";
				}
			}
			string tFolder = SingletonMonoBehaviour<Applications>.Instance.resourceFolder;
			// A non-empty resource folder is added with a closing slash so that GetUrl can append
			// the platform path directly.
			if( !string.IsNullOrEmpty(tFolder) ){
				rDomainName = rDomainName+tFolder+"/";
			}
			return rDomainName;
		}
	}

	/// <summary>
	///  アセットバンドルのURLを取得
	/// </summary>
	/// <param name="tName">リソースの名前</param>
	public static string GetUrlOfAssetBundle(string tName)
	{
		// For "bg" this gives the domain base followed by "Android/bg.unity3d"; the same string is
		// the key used with Unity's cache.
		return GetUrl(tName)+".unity3d";
	}

	/// <summary>
	///  更新対象リストのアセットバンドルのURLを取得
	/// </summary>
	/// <param name="tName">リソースの名前</param>
	public static string GetUrl(string tName)
	{
		string rPath = domainName;
		// The platform folder is fixed to Android whatever platform is running.
		rPath = rPath+"Android/"+tName;
		return rPath;
	}

	public static bool lockFlag
	{
		get{ return mLockFlag; }
	}

	/// <summary>
	/// アセットバンドルのキャッシュを更新（新しい日付に更新）する
	/// </summary>
	/// <remarks>
	/// アセットバンドルのキャッシュを更新（新しい日付に更新）する
	/// </remarks>
	/// <param name="tName">アセットバンドルの名前</param>
	/// <returns>アセットバンドルのキャッシュ更新</returns>
	public static IEnumerator UpdateTimeStamp(string tName)
	{
		// Waits until any Load or other timestamp update releases the shared flag before claiming
		// it.
		while( mLockFlag ){
			yield return null;
		}
		mLockFlag = true;
		if( !m_AssetBundleVersion.ContainsKey( tName ) ){
			mLockFlag = false;
			yield break;
		}
		int tVersion = m_AssetBundleVersion[tName].version;
		// Unity's cache cannot be queried until Caching.ready is true, so this polls once per
		// frame while holding the lock.
		while( !Caching.ready ){
			yield return null;
		}
		{
			// The cached copy is marked as used only when that exact version is present, which
			// refreshes its age in the cache.
			string tPath = GetUrlOfAssetBundle( tName );

			// アセットバンドルのタイムスタンプを更新
			if( Caching.IsVersionCached( tPath, tVersion ) 
			   && Caching.MarkAsUsed( tPath, tVersion )){
			}
		}
		mLockFlag = false;
	}

	/// <summary>
	/// リソースの読み込み
	/// </summary>
	public static IEnumerator Load<T>( string tName, T[] tObject=null, bool tUpdateTimeStamp=false, bool tCaching=false )
		where T:UnityEngine.Object
	{
		// Load is a coroutine, so it returns its asset by writing slot 0 of tObject when that
		// array is non-null and non-empty. It first waits for the shared flag, then tries the
		// resource cache, then Unity's cache, and otherwise downloads with retries.
		while( mLockFlag ){
			yield return null;
		}
		mLockFlag = true;
		// すでにロードしている
		if( mResourceCache.ContainsKey( tName ) ){
			// リソースの取得に成功
			if( tObject != null && tObject.Length > 0 ){
				// A cached object that is not a T is written as null.
				tObject[0] = mResourceCache[tName] as T;
			}
			mLockFlag = false;
			yield break;
		}
		// リソースのバージョン
		int tVersion = 1;
		// バージョンの取得
		if( m_AssetBundleVersion.ContainsKey( tName ) ){
			// Bundles missing from the table load as version 1.
			tVersion = m_AssetBundleVersion[tName].version;
		}
		while( !Caching.ready ){
			yield return null;
		}
		{
			// アセットパスの取得
			string tPath = GetUrlOfAssetBundle( tName );
			// キャッシュに入ってる
			if( Caching.IsVersionCached( tPath, tVersion ) ){
				// WWWの取得
				WWW tWWW = WWW.LoadFromCacheOrDownload( tPath, tVersion );
				// The cached path loads without the time query, so the URL matches the cache key.
				yield return tWWW;
				// アセットバンドルの取得
				AssetBundle tAssetBundle = tWWW.assetBundle;
				tWWW.Dispose();
				tWWW = null;
				// A cached bundle that fails to load ends the call quietly, leaving the slot
				// untouched, with no retry and no dialog.
				if( tAssetBundle == null ){
					mLockFlag = false;
					yield break;
				}
				
				// The cache age is refreshed only when the caller asks for it.
				if( tUpdateTimeStamp ){
					// アセットバンドルのタイムスタンプを更新
					if( Caching.MarkAsUsed( tPath, tVersion ) ){
					}
				}
				// The main asset is cast to T; an asset of another type is skipped, so nothing is
				// returned, cached or registered.
				T tAsset = tAssetBundle.mainAsset as T;
				if( tAsset != null ) {
					// アセットの取得
					if( tObject != null && tObject.Length > 0 ){
						// リソースの取得に成功
						tObject[0] = tAsset;
					}
					// Add cannot meet an existing key, because the lock has been held since the
					// check at the top and only Load adds entries.
					if( tCaching ){
						// キャッシュに登録
						mResourceCache.Add( tName, tAsset );
					}
					// アセットバンドル情報に未登録ならば登録する
					if( !m_AssetBundleVersion.ContainsKey( tName ) ){
						// バージョンが不明で更新対象リストだけ入っている場合がある。しかしそれは使われないことになってる
						m_AssetBundleVersion.Add( tName, new AssetBundleVersion(tVersion,false) );
					}
				}
				// アセットバンドルの解放(falseでメモリ上のアセットバンドルの画像情報を残す)
				tAssetBundle.Unload( false );
				mLockFlag = false;
				yield break;
			}else{
				// Each attempt gives up after 30 seconds with no change in progress. The loading
				// animation shows after 1 second unless one was already showing when Load reached
				// this point.
				float tLimitTime = 30f;
				string tErrorMessage = null;
				float tBreakTime = 1f;
				bool tLoadingAnime = SingletonMonoBehaviour<Applications>.Instance.IsShowHideLoading();
				while( true ){
					tErrorMessage = null;
					// 通信エラー時
					m_ErrorDialog = false;
					float tStartTime = Time.realtimeSinceStartup;
					float tProgress = 0f;
					float tAnimeTime = Time.realtimeSinceStartup;
					bool tLoadingAnimeOn = false;
					// キャッシュ対策
					string tTime = "?time="
						+StaticDataURL.GetClientTime();
					// The time query is added only to the requested URL; tVersion alone decides
					// which entry Unity's cache uses.
					Debug.LogWarning("=====更新対象のアセットバンドルです:"+tPath+tTime+" "+tVersion);
					WWW tWWW = WWW.LoadFromCacheOrDownload( tPath+tTime, tVersion );
					while( !tWWW.isDone ){
						if( !string.IsNullOrEmpty(tWWW.error) ){
							tErrorMessage = tWWW.error;
							break;
						}
						// The 30-second limit counts from the last change in progress, because
						// tStartTime is reset below whenever progress moves, so a slow download
						// that keeps moving never times out.
						if( (Time.realtimeSinceStartup - tStartTime) > tLimitTime ){
							tErrorMessage = "Time Out";
							break;
						}
						float tProgressNow = tWWW.progress;
						if( tProgressNow != tProgress ){
							tProgress = tProgressNow;
							tStartTime = Time.realtimeSinceStartup;
						}
						// tAnimeTime is never reset, so the animation appears once the attempt has
						// run for 1 second and is hidden again after the wait loop ends.
						if( (Time.realtimeSinceStartup - tAnimeTime) > tBreakTime ){
							if( !tLoadingAnime
							   && !tLoadingAnimeOn ){
								SingletonMonoBehaviour<Applications>.Instance.ShowHideLoading( true );
								tLoadingAnimeOn = true;
							}
						}
						yield return null;
					}
					if( tLoadingAnimeOn ){
						tLoadingAnimeOn = false;
						SingletonMonoBehaviour<Applications>.Instance.ShowHideLoading( false );
					}
					// An error that appears only as the request finishes is caught here as well.
					if( string.IsNullOrEmpty(tErrorMessage) 
					   && !string.IsNullOrEmpty(tWWW.error) ){
						tErrorMessage = tWWW.error;
					}
					// On failure a dialog asks the player to retry, and a new attempt starts once
					// it is dismissed; there is no retry limit, and the lock stays held meanwhile.
					if( !string.IsNullOrEmpty(tErrorMessage) ){
						tWWW.Dispose();
						tWWW = null;
						m_ErrorDialog = true;
						SingletonMonoBehaviour<Applications>.Instance.ResidentDialogWindow.SetMsgAndSend(
							"[000000]ダウンロードに失敗しました\n再ダウンロードを行います\n電波環境の良いところで\n通信を行ってください",OnClickDLError);
						SingletonMonoBehaviour<Applications>.Instance.ResidentDialogWindow.FadeStart( BaseDialogWindow.FadeInOut.IN );
						while( m_ErrorDialog ){
							yield return null;
						}
					}else{
						// アセットバンドルの取得
						AssetBundle tAssetBundle = tWWW.assetBundle;
						tWWW.Dispose();
						tWWW = null;
						T tAsset = tAssetBundle.mainAsset as T;
						// Handled the same way as on the cached path: fill the slot, cache the
						// asset if asked, and register an unknown bundle with download off.
						if( tAsset != null ) {
							// アセットの取得
							if( tObject != null && tObject.Length > 0 ){
								// リソースの取得に成功
								tObject[0] = tAsset;
							}
							if( tCaching ){
								// キャッシュに登録
								mResourceCache.Add( tName, tAsset );
							}
							// アセットバンドル情報に未登録ならば登録する
							if( !m_AssetBundleVersion.ContainsKey( tName ) ){
								// バージョンが不明で更新対象リストだけ入っている場合がある。しかしそれは使われないことになってる
								m_AssetBundleVersion.Add( tName, new AssetBundleVersion(tVersion,false) );
							}
						}
						// アセットバンドルの解放(falseでメモリ上のアセットバンドルの画像情報を残す)
						tAssetBundle.Unload( false );
						mLockFlag = false;
						yield break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Dialog callback that hides the dialog and clears the flag holding Load's retry loop.
	/// </summary>
	private static void OnClickDLError(BaseDialogWindow.SelectType type)
	{
		SingletonMonoBehaviour<Applications>.Instance.ResidentDialogWindow.gameObject.SetActive(false);
		m_ErrorDialog = false;
	}

	/// <summary>
	/// Only forgets cached references; with tFlag set, Resources.UnloadUnusedAssets also frees
	/// assets that nothing else still references.
	/// </summary>
	public static void ClearAllCache( bool tFlag = false )
	{
		mResourceCache.Clear();
		if (tFlag)
		{
			Resources.UnloadUnusedAssets();
		}

	}

	/// <summary>
	/// アセットバンドルキャッシュの解放
	/// </summary>
	/// <param name="tName">リソースの名前</param>
	public static void ClearCache( string tName, bool tFlag = false )
	{
		// Null, empty or unknown names are skipped without error.
		if( !string.IsNullOrEmpty( tName )
		   && mResourceCache.ContainsKey( tName ) ){
			mResourceCache.Remove( tName );
		}
		if (tFlag)
		{
			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// アセットバンドルキャッシュの解放
	/// </summary>
	/// <param name="tList">リソースの名前リスト</param>
    public static void ClearCache( string[] tList, bool tFlag = false )
	{
		// A null or empty list removes nothing, but tFlag still unloads unused assets.
		if( tList != null
		   && tList.Length > 0 ){
			int tCount = tList.Length;
			for( int i=0; i<tCount; i++ ){
				string tName = tList[i];
				if( !string.IsNullOrEmpty( tName )
				   && mResourceCache.ContainsKey( tName ) ){
					mResourceCache.Remove( tName );
				}
			}
		}
		if (tFlag)
		{
			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// アセットバンドルキャッシュの解放
	/// </summary>
	/// <param name="tList">リソースの名前リスト</param>
    public static void ClearCache( List<string> tList, bool tFlag = false)
	{
		// Behaves the same as the array overload.
		if( tList != null
		   && tList.Count > 0 ){
			int tCount = tList.Count;
			for( int i=0; i<tCount; i++ ){
				string tName = tList[i];
				if( !string.IsNullOrEmpty( tName )
				   && mResourceCache.ContainsKey( tName ) ){
					mResourceCache.Remove( tName );
				}
			}
		}
		if (tFlag)
		{
			Resources.UnloadUnusedAssets();
		}
	}
}
