/*
 * Runs the startup version check. It waits for Unity's cache, downloads the asset-bundle version
 * list as text and passes it to AssetBundleManager, then downloads the movie version list and
 * compares it with the copy saved on the previous run to decide which movie files to queue and
 * which stored ones to delete. Every download goes through DownloadFile, which retries after an
 * error or timeout dialog, and the list downloaders retry again when the data comes back empty.
 * Coroutines return results through one-element arrays, and m_ErrorDialog is the flag that every
 * wait loop polls until a dialog button clears it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class AssetbundleVerManager : SingletonMonoBehaviour<AssetbundleVerManager>
{
	/// <summary>
	/// Reset to false when AssetbundleVerUpdate starts and set true only after its last step, so
	/// callers can poll bVerCheckOk to learn that the whole sequence, including the table-data
	/// load, has finished.
	/// </summary>
	private bool m_bVerCheckOk = false;
	public bool bVerCheckOk {get{return m_bVerCheckOk;}}
	/// <summary>
	/// Set true just before a dialog is shown; OnClickDLError sets it false, which releases the
	/// `while (m_ErrorDialog)` loops. DownloadFile also clears it at the start of each attempt.
	/// </summary>
	private bool m_ErrorDialog;

	private string m_AssetBundleList = "AssetBundleList.txt";
	private string m_MovieList = "MovieList.txt";

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public IEnumerator AssetbundleVerUpdate()
	{
		// バージョンチェックが終わってない場合は[false]する.
		m_bVerCheckOk = false;
		
		// Cachingの初期化待ち.
		while ( !Caching.ready )
		{
			yield return null;
		}

		//---------- AssetBundle
		// AssetbundleのList取得.
		string tAssetBundleListPath = AssetBundleManager.domainName + m_AssetBundleList;
		// Iterator methods cannot take out or ref parameters, so a one-element array acts as the
		// output slot and the downloader writes into element 0.
		string[] tAssetBundleListText = new string[]{ string.Empty };
		yield return StartCoroutine( DownloadAssetBundleListFileTextVersion( tAssetBundleListPath, tAssetBundleListText ) );

		// バージョンリスト生成.
		AssetBundleManager.SetVersionList( tAssetBundleListText[0] );
		
		//---------- 動画.
		// 動画Listの取得.
		string tMovieListPath = AssetBundleManager.domainName + m_MovieList;
		string[] tMovieListText = new string[1];
		yield return StartCoroutine (DownloadMovieListFile (tMovieListPath, tMovieListText));
		
		string tNewMovieListText = tMovieListText[0];

		// DL情報からバージョン情報リストを生成.
		Dictionary<string, int> tNewMovieList = new Dictionary<string, int> ();
		if (!string.IsNullOrEmpty (tNewMovieListText))
		{
			// If the list text is empty, tNewMovieList stays empty, so no movie is queued and the
			// deletion pass below removes nothing.
			SetVerDictionary (tNewMovieListText, tNewMovieList);
		}

		AssetBundleManager.SetFirstMovieCount (tNewMovieList.Count);

		// 手持ちを取得.
		Dictionary<string, int> tOldMovieList = new Dictionary<string, int>();
		if (StorageManager.IsExist (m_MovieList))
		{
			string tOldMovieListText = StorageManager.LoadText (m_MovieList);
			if (!string.IsNullOrEmpty (tOldMovieListText))
			{
				SetVerDictionary (tOldMovieListText, tOldMovieList);
			}
		}
		// The server list overwrites the saved copy before the comparison, so the next run
		// compares against this list.
		StorageManager.SaveText (m_MovieList, tNewMovieListText);

		// movieFileNameListの初期化.
		AssetBundleManager.movieFileNameList.Clear ();

		// 今の情報から古い情報を探し、バージョンが違っていたらリストに追加.
		if (tNewMovieList.Count > 0)
		{
			foreach (KeyValuePair<string, int> tMovie in tNewMovieList)
			{
				// 新しい側から検索.
				string tName = tMovie.Key;
				int tVersion = tMovie.Value;
				
				// [false]だったら無かったことにする.
				bool tDownload = true;
				
				// 古い側から検索.
				if (StorageManager.IsExist (tName) && tOldMovieList.Count > 0 && tOldMovieList.ContainsKey (tName))
				{
					// 比較.
					// バージョンが同じならダウンロードしない.
					if (tOldMovieList[ tName ] == tVersion)
					{
						tDownload = false;
					}
					else
					{
						// 古い動画を削除.
						StorageManager.Remove (tName);
					}
				}
				
				// ダウンロードリストに存在するかチェック.
				if (tDownload && ! AssetBundleManager.movieFileNameList.Contains (tName))
				{
					AssetBundleManager.movieFileNameList.Add (tName);
				}
			}
		}
		
		// 新しい側に無いものを削除.
		if (tOldMovieList.Count > 0)
		{
			foreach (KeyValuePair<string, int> tMovie in tOldMovieList)
			{
				// 古い側から検索.
				string tName = tMovie.Key;
				// Removes stored movies that the server list no longer names; this never happens
				// while the server list is empty.
				if (StorageManager.IsExist (tName) && tNewMovieList.Count > 0 && ! tNewMovieList.ContainsKey (tName))
				{
					// 古いものを削除.
					StorageManager.Remove (tName);
				}
			}
		}
		
		// Runs after the movie lists are settled, and bVerCheckOk turns true only once this
		// coroutine finishes.
		yield return StartCoroutine( Applications.Instance.SetTableDataAndSaveData() );

		// OK.
		m_bVerCheckOk = true;
	}
	
	/// <summary>
	/// Reads the downloaded bytes as an asset bundle whose main asset is a TextAsset, looping until
	/// non-empty text is obtained; each failure shows a dialog and waits for OK before downloading
	/// again.
	/// </summary>
	private IEnumerator DownloadAssetBundleListFile( string tPath, string[] tText )
	{
		if ( tText == null || tText.Length == 0 )
		{
			yield break;
		}
		
		byte[][] tData = new byte[1][];
		
		while( true )
		{
			tData[0] = null;
			yield return StartCoroutine( DownloadFile( tPath, tData ) );
			if ( tData[0] == null || tData[0].Length == 0 )
			{
				m_ErrorDialog = true;
				Applications.Instance.ResidentDialogWindow.SetMsgAndSend( "[000000]通信が行えませんでした。\n電波の良い所で再度お試し下さい。", this.gameObject, "OnClickResidentDialogOkButtonOfFileDownload");
				Applications.Instance.ResidentDialogWindow.FadeStart( BaseDialogWindow.FadeInOut.IN , 0.2f );
				while( m_ErrorDialog )
				{
					yield return null;
				}
				continue;
			}
			else
			{
				AssetBundleCreateRequest tABCR = AssetBundle.CreateFromMemory( tData[0] );
				yield return tABCR;
				if ( tABCR.isDone )
				{
					TextAsset tTextAsset = tABCR.assetBundle.mainAsset as TextAsset;
					if ( tTextAsset != null && !string.IsNullOrEmpty( tTextAsset.text ) )
					{
						tText[0] = tTextAsset.text;
					}
					// Unload(false) frees the bundle while keeping the TextAsset already read from
					// it.
					tABCR.assetBundle.Unload( false );
				}
				if ( string.IsNullOrEmpty( tText[0] ) )
				{
					m_ErrorDialog = true;
					Applications.Instance.ResidentDialogWindow.SetMsgAndSend( "[000000]通信が行えませんでした。\n電波の良い所で再度お試し下さい。",
					                                                this.gameObject, "OnClickResidentDialogOkButtonOfFileDownload" );
					Applications.Instance.ResidentDialogWindow.FadeStart( BaseDialogWindow.FadeInOut.IN , 0.2f );
					while( m_ErrorDialog )
					{
						yield return null;
					}
					continue;
				}
				yield break;
			}
		}
	}
	
	/// <summary>
	/// Uses the same retry loop but decodes the raw bytes as UTF-8; zero bytes bring up the dialog
	/// and another download.
	/// </summary>
	private IEnumerator DownloadAssetBundleListFileTextVersion( string tPath, string[] tText )
	{
		if ( tText == null || tText.Length == 0 )
		{
			yield break;
		}
		
		byte[][] tData = new byte[1][];
		
		while( true )
		{
			tData[0] = null;
			yield return StartCoroutine( DownloadFile( tPath, tData ) );
			if ( tData[0] == null || tData[0].Length == 0 )
			{
				m_ErrorDialog = true;
				Applications.Instance.ResidentDialogWindow.SetMsgAndSend( "[000000]通信が行えませんでした。\n電波の良い所で再度お試し下さい。",
				                                                          this.gameObject, "OnClickResidentDialogOkButtonOfFileDownload");
				Applications.Instance.ResidentDialogWindow.FadeStart( BaseDialogWindow.FadeInOut.IN , 0.2f );
				while( m_ErrorDialog )
				{
					yield return null;
				}
				continue;
			}
			else
			{
				tText[0] = System.Text.Encoding.UTF8.GetString( tData[0] );
				yield break;
			}
		}
	}
	
	/// <summary>
	/// Fetches the movie list the same way as the text asset-bundle list and returns UTF-8 text.
	/// </summary>
	private IEnumerator DownloadMovieListFile( string tPath, string[] tText )
	{
		if ( tText == null || tText.Length == 0 )
		{
			yield break;
		}
		byte[][] tData = new byte[1][];
		
		while( true )
		{
			tData[0] = null;
			yield return StartCoroutine( DownloadFile( tPath, tData ) );
			if ( tData[0] == null || tData[0].Length == 0 )
			{
				m_ErrorDialog = true;
				Applications.Instance.ResidentDialogWindow.SetMsgAndSend( "[000000]通信が行えませんでした。\n電波の良い所で再度お試し下さい。",
				                                                          this.gameObject, "OnClickResidentDialogOkButtonOfFileDownload");
				Applications.Instance.ResidentDialogWindow.FadeStart( BaseDialogWindow.FadeInOut.IN , 0.2f );
				while( m_ErrorDialog )
				{
					yield return null;
				}
				continue;
			}
			else
			{
				tText[0] = System.Text.Encoding.UTF8.GetString( tData[0] );
				yield break;
			}
		}
	}
	
	/// <summary>
	/// Returns only after a successful download; each failed attempt disposes the request, shows a
	/// retry dialog and waits for its button before trying again.
	/// </summary>
	private IEnumerator DownloadFile( string tPath, byte[][] tData )
	{
		if ( tData == null || tData.Length == 0 )
		{
			yield break;
		}
		
		float tLimitTime = 30f; // タイムアウト時間.
		string tErrorMessage = null;
		
		while( true )
		{
			m_ErrorDialog = false;
			tErrorMessage = null;
			float tStartTime = Time.realtimeSinceStartup;
			float tProgress = 0f;
			
			// Appends the client time as a query parameter on every attempt.
			string tTime = "?time=" + StaticDataURL.GetClientTime().ToString();
			
			WWW tWWW = new WWW( tPath + tTime );
			
			while( !tWWW.isDone )
			{
				// 途中で失敗した場合はダイアログ表示.
				if ( !string.IsNullOrEmpty( tWWW.error ) )
				{
					tErrorMessage = tWWW.error;
					break;
				}
				
				// タイムアウトチェック.
				if ( Time.realtimeSinceStartup - tStartTime > tLimitTime )
				{
					tErrorMessage = "Time Out";
					break;
				}
				
				// ダウンロードの進捗に変化があったら、タイムアウト判定時間をクリアする.
				float tProgressNow = tWWW.progress;
				// The timeout measures time without progress, not total time. Example: if progress
				// stays at 0.4 from second 10, the attempt fails with "Time Out" just after second
				// 40.
				if ( tProgressNow != tProgress )
				{
					tProgress = tProgressNow;
					tStartTime = Time.realtimeSinceStartup;
				}
				yield return null;
			}
			
			// A request that finished but reports an error still counts as a failure.
			if ( string.IsNullOrEmpty( tErrorMessage ) && !string.IsNullOrEmpty( tWWW.error ) )
			{
				tErrorMessage = tWWW.error;
			}
			
			// エラーメッセージがあればErrorダイアログ表示.
			if ( !string.IsNullOrEmpty( tErrorMessage ) )
			{
				tWWW.Dispose();
				tWWW = null;
				
				// ダウンロードに失敗したので、再取得リトライ.
				m_ErrorDialog = true;
				Applications.Instance.ResidentDialogWindow.SetMsgAndSend( "[000000]ダウンロードに失敗しました\n再ダウンロードを行います\n電波環境の良いところで\n通信を行ってください",
				                                                          new Action<BaseDialogWindow.SelectType>(OnClickDLError));
				Applications.Instance.ResidentDialogWindow.FadeStart( BaseDialogWindow.FadeInOut.IN , 0.2f );
				while( m_ErrorDialog )
				{
					yield return null;
				}
			}
			// DLに成功している.
			else
			{
				// tData[0] is written only on success, so callers see null until a download
				// completes.
				tData[0] = tWWW.bytes;
				tWWW.Dispose();
				tWWW = null;
				yield break;
			}
		}
	}
	
	/// <summary>
	/// Handles both the retry dialog and the empty-list dialog: it hides the dialog and clears the
	/// flag so the waiting loop can continue.
	/// </summary>
	private void OnClickDLError( BaseDialogWindow.SelectType type )
	{
		Applications.Instance.ResidentDialogWindow.gameObject.SetActive( false );
		m_ErrorDialog = false;
	}
	
	// OK of the dialog shown for an empty list: close it and let the download loop retry.
	private void OnClickResidentDialogOkButtonOfFileDownload( BaseDialogWindow.SelectType type )
	{
		OnClickDLError( type );
	}
	
	// ,(カンマ)で数値分割した文字列をdicにセットする.
	public static void SetVerDictionary( string strBase, Dictionary<string, int> dic )
	{
		// Each line has the form name,version, with '\n' or "\r\n" endings. Example:
		// "a,3\r\nb,5\na,2" gives a=3, b=5.
		while ( !string.IsNullOrEmpty( strBase ) )
		{
			string readStr = ",";
			int offset = strBase.IndexOf("\n");
			
			string str1;
			if( offset == -1 )
			{
				str1 = strBase.TrimEnd( '\r' );
				strBase = string.Empty;
			}
			else
			{
				// Drops a '\r' just before '\n', if there is one.
				str1 = strBase.Substring (0, offset).TrimEnd( '\r' );
				// Skips past the '\n'; readStr is one character long, the same length as "\n".
				strBase = strBase.Substring (offset + readStr.Length);
			}
			offset = str1.IndexOf(readStr);
			// Lines with no comma, or with the comma first, are ignored.
			if( offset > 0 )
			{
				string str2 = str1.Substring (0, offset);
				str1 = str1.Substring (offset+readStr.Length);
				// A version that is not an integer makes int.Parse throw.
				int num = int.Parse( str1 );
				if( dic.ContainsKey( str2 ) )
				{
					// For a name that appears more than once, the highest version is kept.
					if(  dic[ str2 ] < num )
					{
						dic[ str2 ] = num;
					}
				}
				else
				{
					dic.Add (str2, num);
				}
			}
		}
	}
}
