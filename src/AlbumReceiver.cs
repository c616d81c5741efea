/*
 * Loads album data for all characters at once and turns the reply into a summary for each
 * character. Send posts a fixed list of ids. When error_code is 200, Reception builds one
 * AlbumCharaInfo for each entry of the "char" array, in reply order, from its bought and unbought
 * voice ids, still ids and clear ids. It also reads the optional movie ids, special scenario
 * entries and ticket counts. Each AlbumCharaInfo derives its totals and flags in its constructor
 * from the actor-voice table in AlbumTitleTableDataManager.
 */
using System.Collections;
using System.Collections.Generic;
using TableData;
using UnityEngine;

public class AlbumReceiver : BaseReceiver
{

    public const int iDefultStillNum = 10;
    public List<AlbumCharaInfo> m_AlbumCharaInfoList;
    public int[] m_iMovieId;
    public List<AlbumScenarioInfo> m_AlbumScenarioInfoList;

    //コンストラクタ
    public AlbumReceiver( )
	{
        m_AlbumScenarioInfoList = new List<AlbumScenarioInfo>();
		m_AlbumCharaInfoList = new List<AlbumCharaInfo>();
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL_TYPE.DATA_ALBUM);
	}
	
	//送信
	public override IEnumerator Send()
	{
		WWWForm form = new WWWForm();
		JSONObject json = CommunicationJson();

		// The character ids are sent as one comma-separated string, not as a JSON array.
		json.AddField("char_id", "1,2,3,4,5,6");

		form.AddField("json", json.ToString());
		
		m_wwwGetText = new WWW( m_strUrl, form );
		yield return m_wwwGetText;
		
		if(!string.IsNullOrEmpty(m_wwwGetText.error))
		{
			m_iError = -1;
			yield break;
		}
	}

	//受信
	public override void Reception()
	{
		JSONObject jo;
		
		jo = new JSONObject(m_wwwGetText.text,-2,false,false);
		if(jo) 
		{
			m_iError = (int)jo.GetField("error_code").n;
			
			if(m_iError == 200)
			{
				JSONObject jsonChara = jo.GetField("char");

				int[] iSectionId;
                int[] iClearId;
				List<VoiceInfo> iVoiceId = new List<VoiceInfo>();

				for(int i = 0; i < jsonChara.list.Count; i++)
				{
                    JSONObject json = jsonChara.list[i].GetField("pay_voice_id");
                    JSONObject jsonNone = jsonChara.list[i].GetField("none_voice_id");

					int iPayNum = json.list.Count;
					int iNoneNum = jsonNone.list.Count;

					// A list holding a single 0 stands for an empty list, so its count is taken as
					// 0. For example, [0] gives no voices, while [0, 5] still walks both entries
					// and the 0 is skipped below.
					if( (json.list.Count == 1) &&
						((int)json.list[0].n == 0) )
					{
						iPayNum = 0;
					}

					if( (jsonNone.list.Count==1) &&
						((int)jsonNone.list[0].n == 0) )
					{
						iNoneNum = 0;
					}

					// The same list is reused for every character; this works because
					// AlbumCharaInfo copies it into its own list before the next Clear.
					iVoiceId.Clear();
					for(int j = 0; j < iPayNum; j++)
					{
						// Only positive ids become entries. Ids are stored with the receiver
						// offset subtracted, and m_bBuy marks whether the voice is bought.
						if((int)json.list[j].n > 0)
						{
							// ボイスは解放済み
							VoiceInfo info = new VoiceInfo();
							info.m_bBuy = true;
							info.m_iId = (int)json.list[j].n - StaticDataInfo.CHARA_OFFSET_RECEIVER;
							iVoiceId.Add(info);
						}
					}

					for(int j = 0; j < iNoneNum; j++)
					{
						if((int)jsonNone.list[j].n > 0)
						{
							VoiceInfo info = new VoiceInfo();
							info.m_bBuy = false;
							info.m_iId = (int)jsonNone.list[j].n - StaticDataInfo.CHARA_OFFSET_RECEIVER;
							
							iVoiceId.Add(info);
						}
					}

					json = jsonChara.list[i].GetField("still_id");
					iSectionId = new int[json.list.Count];
					for(int j = 0; j < json.list.Count; j++)
					{
						iSectionId[j] = (int)json.list[j].n;
					}

					json = jsonChara.list[i].GetField("clear_id");
					iClearId = new int[json.list.Count];
					for(int j = 0; j < json.list.Count; j++)
					{
						iClearId[j] = (int)json.list[j].n;
					}

					AlbumCharaInfo info1 = new AlbumCharaInfo(iSectionId, iVoiceId, iClearId);
					m_AlbumCharaInfoList.Add(info1);
				}

				// m_iMovieId stays null when the reply has no movie_id field.
				JSONObject json1 = jo.GetField("movie_id");
				if(json1 != null)
				{
					m_iMovieId = new int[json1.list.Count];
					for(int j = 0; j < json1.list.Count; j++)
					{
						m_iMovieId[j] = (int)json1.list[j].n;
					}
				}

				json1 = jo.GetField("sp_scenario");
                if (json1 != null)
                {
                    for (int i = 0; i < json1.list.Count; i++)
                    {
                        AlbumScenarioInfo info1 = new AlbumScenarioInfo();

                        info1.m_iSceneId = (int)json1.list[i].GetField("scene_id").n;
                        info1.m_iChapterId = (int)json1.list[i].GetField("chapter_id").n;
                        info1.m_strTitleTextureName = json1.list[i].GetField("title_texture_name").str;
                        info1.m_strBannerTextureName = json1.list[i].GetField("banner_texture_name").str;
                        info1.m_strAlbumTextureName = json1.list[i].GetField("album_texture_name").str;
                        info1.m_strInfo = json1.list[i].GetField("text").str;
                        info1.m_iSerialCodeId = (int)json1.list[i].GetField("scerial_id").n;

                        m_AlbumScenarioInfoList.Add(info1);
                    }
				}
				
				json1 = jo.GetField("item");
				if(json1 != null)
				{
					for(int i = 0; i < json1.list.Count; i++)
					{
						int iId = (int)json1.list[i].GetField("item_id").n;
						int iNum = (int)json1.list[i].GetField("num").n;
						
						// Item id 1 sets the free ticket count and item id 2 the toll ticket count
						// in the shared user data.
						if(iId == 1)
						{
							Applications.Instance.AppUserData.iFreeTicketNum = iNum;
						}
						else if(iId == 2)
						{
							Applications.Instance.AppUserData.iTollTicketNum = iNum;
						}
					}
				}
			}
		}
	}

	public class VoiceInfo
	{
		public bool m_bBuy; // false : 未解放
		public int m_iId;
	}

	public class AlbumCharaInfo
	{
		public int[] m_iStillId;
		public List<VoiceInfo> m_iVoiceList;
		public bool m_bActorVoiceFlag;
		public int[] m_iClearId;
		public int m_iStillNum;
		public int m_iVoiceNum;
		public bool m_bClearFlag;

		/// <summary>
		/// Voices are sorted by ascending id. The voice total starts at the actor-voice table size
		/// plus StaticDataInfo.HAREM_MAX_NUM and grows by one for each voice whose id is at or
		/// above that value. For example, with 5 actor voices and a maximum of 2, ids 3, 7 and 9
		/// give a total of 9. The still total is always iDefultStillNum.
		/// </summary>
		public AlbumCharaInfo(int[] iSectionId = null, List<VoiceInfo> voiceList = null, int[] iClearId = null, bool bVoiceFlag = false)
		{
			m_iVoiceList = new List<VoiceInfo>(voiceList);

			m_iVoiceList.Sort((a, b)=> a.m_iId - b.m_iId );

			int iActorVoiceNum = AlbumTitleTableDataManager.Instance.NormalDic.Count;
			int iNoneVoiceStart = iActorVoiceNum + StaticDataInfo.HAREM_MAX_NUM;
			m_iStillNum = iDefultStillNum;
			m_iVoiceNum = iActorVoiceNum + StaticDataInfo.HAREM_MAX_NUM;

			m_iStillId = iSectionId;
			m_bActorVoiceFlag = bVoiceFlag;
			ActorVoiceFlagCheck();

			m_iClearId = iClearId;
			m_bClearFlag = false;
			// The character counts as cleared if any clear id equals the NORMAL or the TRUE clear
			// type.
			for(int i=0; i<iClearId.Length; i++)
			{
				if(iClearId[i] == (int)CHAR_CLEAR_TYPE.NORMAL
				   || iClearId[i] == (int)CHAR_CLEAR_TYPE.TRUE )
				{
					m_bClearFlag = true;

					break;
				}
			}

			foreach(VoiceInfo info in m_iVoiceList)
			{
				if(info.m_iId >= iNoneVoiceStart)
				{
					m_iVoiceNum++;
				}
			}
		}
		
		/// <summary>
		/// Counts the actor-voice table entries whose id matches a bought voice and sets the flag
		/// when all of them match. It only ever sets true, so a flag passed in as true stays true,
		/// and an empty table also gives true.
		/// </summary>
		public void ActorVoiceFlagCheck()
		{
			int iRelease = 0;
			foreach (var info in AlbumTitleTableDataManager.Instance.NormalDic) 
			{
                // 全部のアクターボイスが解放されたかチェック
                VoiceInfo albumInfo = m_iVoiceList.Find(x => x.m_iId == info.Value.iId);

                if (albumInfo != null)
                {
                    if (albumInfo.m_bBuy)
                    {
                        iRelease++;
                    }
                }
            }

			// 全部解放されたらフラグをセットする
			if (iRelease == AlbumTitleTableDataManager.Instance.NormalDic.Count)
			{
				m_bActorVoiceFlag = true;
			}
		}
	}

    public class AlbumScenarioInfo
    {
        public int m_iSceneId;
        public int m_iChapterId;
        public string m_strTitleTextureName;
        public string m_strBannerTextureName;
        public string m_strAlbumTextureName;
        public string m_strInfo;
        public int m_iSerialCodeId;
    }
}
