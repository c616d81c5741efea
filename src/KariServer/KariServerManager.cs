/*
 * Keeps client-side lists of serial-code, present-box, album and save-slot data in a lazily
 * created singleton. The first read of Instance runs Init, which fills seven serial-code entries,
 * twenty presents and one AlbumInfo per character. PresentsAdd appends further presents with ids
 * counted up from PRESENTS_MAX.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KariServer {
	public class SerialCodeInfo {
		private int		m_iId;
		/// <summary>
		/// This flag has a setter and the id does not, so an entry can be marked acquired in place.
		/// </summary>
		private bool	m_bAcquiredFlag;
		
		public SerialCodeInfo( int iId, bool bFlag = false ) {
			m_iId				= iId;
			m_bAcquiredFlag 	= bFlag;
		}
		public int iId{
			get { return m_iId; }
		}
		public bool bAcquiredFlag {
			get { return m_bAcquiredFlag; }
			set { m_bAcquiredFlag = value; }
		}
	}
	
	public class PresentsInfo {
		private int		m_iId;
		private int		m_iItemId;
		private int		m_iNum;
		
		/// <summary>
		/// The parameter order is id, count, item id, and the item id defaults to 1.
		/// </summary>
		public PresentsInfo( int id, int num, int itemId = 1 ) {
			m_iId 		= id;
			m_iItemId 	= itemId;
			m_iNum		= num;
		}
		public int iId{
			get { return m_iId; }
		}
		public int iItemId {
			get { return m_iItemId; }
		}
		public int iNum {
			get { return m_iNum; }
		}
	}
	public class AlbumInfo {
		public	Dictionary<int,int> m_StillDict;		//	picture_num, alb_title_id
		public	Dictionary<int,int> m_VoiceDict;
		public	Dictionary<int,int> m_Clear;
		
		public	AlbumInfo() {
			m_StillDict		= new Dictionary<int, int>();
			m_VoiceDict		= new Dictionary<int, int>();
			m_Clear			= new Dictionary<int, int>();
		}
	}
	
	/// <summary>
	/// かりサーバーマネージャ.
	/// </summary>
	public class KariServerManager {
	
		#region SINGLETON_PATTERN
		private static KariServerManager mInstance;
		
		private KariServerManager() { Debug.Log("Create KariServerManager Singleton instance."); Init(); }
		
		public static KariServerManager Instance {
			get {
				if(mInstance == null) {
					mInstance = new KariServerManager();
				}
				return mInstance;
			}
		}
		
		#endregion SINGLETON_PATTERN
		
		/// <summary>
		/// Next id that PresentsAdd hands out. It is post-incremented, so the first call creates id
		/// 30 and the next call 31.
		/// </summary>
		private	int			PRESENTS_MAX = 30;	// プレゼント最大数;
		
		//　鑑賞モードデータ
		public List<AlbumInfo>				m_AlbumInfo	                = new List<AlbumInfo>();

		// シリアルコード メール送信用の情報
		public List<SerialCodeInfo>			m_SerialCodeInfoList		= new List<SerialCodeInfo>();
		
		//　プレゼントボックスの情報
		public List<PresentsInfo>			m_PresentsInfoList			= new List<PresentsInfo>();
		
		public	List<StartSaveSelectReceiver.SaveInfo>	m_SaveInfoList	= new List<StartSaveSelectReceiver.SaveInfo>();
		
	
		public void PresentsAdd() {
			PresentsInfo	aInfo		= new PresentsInfo( PRESENTS_MAX++, 1, 1 );
			m_PresentsInfoList.Add( aInfo );
		}
		
		
		// 各情報を作っておく シリアルコード配信は7種類あるのでリストに7個作る
		private void	Init(){
			for ( int i = 0 ; i < 7; i++ ) {
				SerialCodeInfo	aInfo		= new SerialCodeInfo(i, false);
				m_SerialCodeInfoList.Add( aInfo );
			}
			for ( int i = 0 ; i < 20 ; i ++ ) {
				// Ids run from 10 to 29, and counts cycle 1, 2, 3 through i % 3 + 1 (i = 4 gives
				// 2).
				PresentsInfo	aInfo		= new PresentsInfo( i + 10, i % 3 + 1, 1 );
				m_PresentsInfoList.Add( aInfo );
			}
			// One AlbumInfo is created per character, so m_AlbumInfo is indexed from 0 to
			// CHARA_MAX_NUM - 1.
			for( int i = 0 ; i < StaticDataInfo.CHARA_MAX_NUM; i++ ){
				AlbumInfo	aInfo	= new AlbumInfo();
				m_AlbumInfo.Add( aInfo );
			}
		}

	}
}
