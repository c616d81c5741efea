/*
 * Uploads a manual save to a numbered save slot: the scenario position, the character, the voice
 * and prologue flags, intimacy, any pending movie and clear ids, and the still ids for each
 * character. Unlike the auto-save, the voice and prologue flags come from the constructor instead
 * of the shared user data, and intimacy is always sent, as 0 by default. After a successful
 * request Send calls AdvAutoSaveReceiver.ClearSent with its snapshot, so both save paths consume
 * the same pending data.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// セーブデータの確認
/// </summary>
public class AdvSaveCheckReceiver : BaseReceiver
{	
	private int m_iSaveId;
	private int m_iCharId;
	private int m_iSectionId;
	private int m_iChapterId;
	private int m_iCommandId;
	private int m_iVoiceFlag;
	private int m_iPrologueFlag;
	private int m_iIntimate;
	//コンストラクタ
	public AdvSaveCheckReceiver( int iSaveId, int iChapterId, int iSectionId, int iCommandId, int iCharId, bool iVoiceFlag,bool iPrologueFlag, int intimate = 0 )
	{
		m_iSaveId = iSaveId;
		m_iSectionId = iSectionId;
		m_iChapterId = iChapterId;
		m_iCommandId = iCommandId;
		m_iCharId = iCharId + StaticDataInfo.CHARA_OFFSET_RECEIVER;
		// The flags are sent to the server as integers, 1 for true and 0 for false.
		if (!iVoiceFlag)
		{
			this.m_iVoiceFlag = 0;
		}
		else
		{
			this.m_iVoiceFlag = 1;
		}

		if( !iPrologueFlag)
		{
			this.m_iPrologueFlag = 0;
		}
		else
		{
			this.m_iPrologueFlag = 1;
		}
		
		this.m_iIntimate = intimate;
		 
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL_TYPE.DATA_SAVE);
	}
	
	//送信
	public override IEnumerator Send()
	{
		Debug.LogWarning("セーブ送信");
		WWWForm form = new WWWForm();
		JSONObject json = CommunicationJson();
		AppUserData userData = Applications.Instance.AppUserData;

		json.AddField("user_save_id", m_iSaveId);
		json.AddField("chapter_id", m_iChapterId);
		json.AddField("scene_id", m_iSectionId);
		json.AddField("command_id", m_iCommandId);
		json.AddField("char_id", m_iCharId);
		json.AddField("voice_flg", m_iVoiceFlag);
		json.AddField("prologue_flg", m_iPrologueFlag);
		json.AddField("intimate", m_iIntimate);

		// A pending movie id and clear flag are consumed here as in the auto-save, once the send
		// succeeds, so whichever save is delivered first carries them.
		int iSentMovieId = Applications.Instance.AppUserData.iMovieId;
		int iSentClearFlag = Applications.Instance.AppUserData.iClearFlag;
		if(Applications.Instance.AppUserData.iMovieId != 0)
		{
			json.AddField("movie_id", Applications.Instance.AppUserData.iMovieId);
		}

		if(Applications.Instance.AppUserData.iClearFlag != 0)
		{
			json.AddField("clear_id", Applications.Instance.AppUserData.iClearFlag);
		}

		// 立ち絵
		JSONObject jsonList = new JSONObject(JSONObject.Type.ARRAY);
		json.AddField( "still", jsonList );
		// Snapshot of the still keys being sent for each slot; slots with none stay null, so
		// ClearSent skips them.
		int[][] iSentStillKeys = new int[ StaticDataInfo.CHARA_MAX_NUM ][];

		for( int i=0 ; i<StaticDataInfo.CHARA_MAX_NUM; ++i )
		{
			if( userData.StillDict[i].Count > 0 )
			{
				string strStill = string.Empty;


				JSONObject jsonChara = new JSONObject();

				int[] iStillKey = new int[ userData.StillDict[i].Keys.Count ];
				userData.StillDict[i].Keys.CopyTo( iStillKey, 0 );
				iSentStillKeys[i] = iStillKey;

				// Builds a comma-separated list such as "2,5" for two keys; a single key gives
				// just "2".
				for( int rStill=0 ; rStill<iStillKey.Length ; ++rStill )
				{
					strStill += iStillKey[rStill].ToString();
					if( rStill < iStillKey.Length-1 )
					{
						strStill += ",";
					}
				}

				jsonChara.AddField( "char_id", i + StaticDataInfo.CHARA_OFFSET_RECEIVER );
				jsonChara.AddField( "still_id", strStill );
				jsonList.Add( jsonChara );
			}
		}

		form.AddField("json", json.ToString());
		
		m_wwwGetText = new WWW( m_strUrl, form );
		yield return m_wwwGetText;
		
		// On failure m_iError is -1 and the coroutine stops before ClearSent, so the pending
		// movie, clear and still data stay for a retry.
		if(!string.IsNullOrEmpty(m_wwwGetText.error))
		{
			m_iError = -1;
			yield break;
		}

		AdvAutoSaveReceiver.ClearSent( iSentMovieId, iSentClearFlag, iSentStillKeys );
	}
	
}
