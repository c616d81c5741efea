/*
 * Uploads an auto-save point for one character: the chapter, scene and command ids, the voice and
 * prologue flags from the shared user data, any pending movie and clear ids, and the still ids
 * collected for each character. Send keeps a snapshot of what it sends. Only after a successful
 * request does ClearSent remove that snapshot from the user data, so a failed request leaves
 * everything pending for the next save. The manual save receiver reuses the same clearing.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// セーブ
/// </summary>
public class AdvAutoSaveReceiver : BaseReceiver
{
	private int m_iCharId;
	private int m_iSectionId;
	private int m_iChapterId;
	private int m_iCommandId;
	//コンストラクタ
	public AdvAutoSaveReceiver( int iCharId, int iChapterId, int iSectionId, int iCommandId )
	{
		// Character ids are sent with StaticDataInfo.CHARA_OFFSET_RECEIVER added; receivers that
		// parse ids from replies subtract it again.
		m_iCharId = iCharId + StaticDataInfo.CHARA_OFFSET_RECEIVER;
		m_iSectionId = iSectionId;
		m_iChapterId = iChapterId;
		m_iCommandId = iCommandId;
		
		m_strUrl = StaticDataURL.strURL(StaticDataURL.URL_TYPE.DATA_AUTOSAVE);

	}
	
	//送信
	public override IEnumerator Send()
	{
		WWWForm form = new WWWForm();
		JSONObject json = CommunicationJson();
		AppUserData userData = Applications.Instance.AppUserData;

		json.AddField("char_id", m_iCharId);
		json.AddField("chapter_id", m_iChapterId);
		json.AddField("scene_id", m_iSectionId);
		json.AddField("command_id", m_iCommandId);
		json.AddField("voice_flg", (userData.bVoiceScenarioFlag ? 1 : 0) );
		json.AddField("prologue_flg", (userData.bPrologueFlag ? 1 : 0) );

		// A pending movie id and clear flag are sent and then reset to 0 once the send succeeds,
		// so a later save does not resend them.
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
		// Holds the keys sent for each character slot; slots with no stills stay null, and
		// ClearSent treats null as nothing to remove.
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

				// Keys are joined with commas and no trailing comma, e.g. keys 3, 7 and 12 give
				// "3,7,12".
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
		
		if(!string.IsNullOrEmpty(m_wwwGetText.error))
		{
			m_iError = -1;
			yield break;
		}

		ClearSent( iSentMovieId, iSentClearFlag, iSentStillKeys );
	}

	/// <summary>
	/// Once a save or auto-save has been delivered: resets the movie id and clear flag it sent
	/// (unless another came meanwhile) and removes the still keys it sent.
	/// </summary>
	public static void ClearSent( int iSentMovieId, int iSentClearFlag, int[][] iSentStillKeys )
	{
		AppUserData userData = Applications.Instance.AppUserData;
		if(userData.iMovieId == iSentMovieId)
		{
			userData.iMovieId = 0;
		}

		if(userData.iClearFlag == iSentClearFlag)
		{
			userData.iClearFlag = 0;
		}

		// Only the keys copied before the request are removed, so stills added while it was in
		// flight survive to the next save.
		for( int i=0 ; i<StaticDataInfo.CHARA_MAX_NUM; ++i )
		{
			if( iSentStillKeys[i] != null )
			{
				foreach( int iKey in iSentStillKeys[i] )
				{
					userData.StillDict[i].Remove( iKey );
				}
			}
		}
	}
	
}
