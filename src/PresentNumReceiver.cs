/*
 * Fetches the present count and ticket counts. On error_code 200 it stores present_num and writes
 * each item's num into AppUserData.
 */
using System.Collections;
using UnityEngine;

public class PresentNumReceiver : BaseReceiver
{
	private int m_iNum;

	public int iNum => m_iNum;

	public PresentNumReceiver()
	{
		m_strUrl = StaticDataURL.strURL(StaticDataURL.emURL.EM_PRESENTS_COUNT);
	}

	public override IEnumerator Send()
	{
		WWWForm wwwForm = new WWWForm();
		JSONObject json = CommunicationJson();
		wwwForm.AddField("json", json.ToString());
		m_wwwGetText = new WWW(m_strUrl, wwwForm);
		yield return m_wwwGetText;
		if (!string.IsNullOrEmpty(m_wwwGetText.error))
		{
			m_iError = -1;
		}
	}

	public override void Reception()
	{
		JSONObject jSONObject = new JSONObject(m_wwwGetText.text);
		if (!jSONObject)
		{
			return;
		}
		m_iError = (int)jSONObject.GetField("error_code").n;
		if (m_iError != 200)
		{
			return;
		}
		m_iNum = (int)jSONObject.GetField("present_num").n;
		// With no item array, the counts in AppUserData are left unchanged.
		JSONObject field = jSONObject.GetField("item");
		if (field == null)
		{
			return;
		}
		for (int i = 0; i < field.list.Count; i++)
		{
			int num = (int)field.list[i].GetField("item_id").n;
			int iNum = (int)field.list[i].GetField("num").n;
			// item_id 1 sets iFreeTicketNum and any other id sets iTollTicketNum, so among several
			// non-1 items the last one wins. For example, items (1, 3) and (2, 5) give
			// iFreeTicketNum 3 and iTollTicketNum 5.
			if (num == 1)
			{
				SingletonMonoBehaviour<Applications>.Instance.AppUserData.iFreeTicketNum = iNum;
			}
			else
			{
				SingletonMonoBehaviour<Applications>.Instance.AppUserData.iTollTicketNum = iNum;
			}
		}
	}
}
