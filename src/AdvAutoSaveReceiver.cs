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
		// Character ids go to the server shifted by CHARA_OFFSET_RECEIVER; the still list below
		// applies the same shift to the array index.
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

		// A pending movie id and clear flag are sent once and then reset to 0, so a later save
		// does not resend them.
		if(Applications.Instance.AppUserData.iMovieId != 0)
		{
			json.AddField("movie_id", Applications.Instance.AppUserData.iMovieId);
			Applications.Instance.AppUserData.iMovieId = 0;
		}

		if(Applications.Instance.AppUserData.iClearFlag != 0)
		{
			json.AddField("clear_id", Applications.Instance.AppUserData.iClearFlag);
			Applications.Instance.AppUserData.iClearFlag = 0;
		}

		// 立ち絵
		bool bStill = false;
		JSONObject jsonList = new JSONObject(JSONObject.Type.ARRAY);
		json.AddField( "still", jsonList );

		// Each character with unlocked stills adds one entry whose still_id is a comma-joined key
		// list, e.g. keys 3 and 7 give "3,7".
		for( int i=0 ; i<StaticDataInfo.CHARA_MAX_NUM; ++i )
		{
			if( userData.StillDict[i].Count > 0 )
			{
				string strStill = string.Empty;
				
				JSONObject jsonChara = new JSONObject();

				int[] iStillKey = new int[ userData.StillDict[i].Keys.Count ];
				userData.StillDict[i].Keys.CopyTo( iStillKey, 0 );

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

				bStill = true;
			}
		}

		// All still sets are emptied as soon as the request is built, before the send result is
		// known.
		if( bStill )
		{
			for( int i=0 ; i<StaticDataInfo.CHARA_MAX_NUM; ++i )
			{
				userData.StillDict[i].Clear();
			}
		}


		form.AddField("json", json.ToString());
		
		m_wwwGetText = new WWW( m_strUrl, form );
		yield return m_wwwGetText;
		
		if(!string.IsNullOrEmpty(m_wwwGetText.error))
		{
			// On a transport error only m_iError is set to -1, and the response is left unread.
			m_iError = -1;
			yield break;
		}
	}
	
}
