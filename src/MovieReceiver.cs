/*
 * Posts a movie id; a transport failure is recorded as 3009, MOVIE_ERROR, and the base Reception
 * reads error_code.
 */
using System.Collections;
using UnityEngine;

public class MovieReceiver : BaseReceiver
{
	private int m_iMovieId;

	public MovieReceiver(int iMovieId)
	{
		m_iMovieId = iMovieId;
		m_strUrl = StaticDataURL.strURL(StaticDataURL.emURL.EM_MOVIE_DATA);
	}

	public override IEnumerator Send()
	{
		WWWForm wwwForm = new WWWForm();
		JSONObject jSONObject = CommunicationJson();
		jSONObject.AddField("movie_id", m_iMovieId);
		wwwForm.AddField("json", jSONObject.ToString());
		m_wwwGetText = new WWW(m_strUrl, wwwForm);
		yield return m_wwwGetText;
		if (!string.IsNullOrEmpty(m_wwwGetText.error))
		{
			m_iError = 3009;
		}
	}
}
