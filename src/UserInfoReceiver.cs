/*
 * Fetches the user's profile from the user info endpoint. Send posts the request JSON and marks
 * transport errors. Reception parses the reply, stores the user id and any non-empty names in the
 * app's user data, and saves the names.
 */
using UnityEngine;
using System.Collections;

public class UserInfoReceiver : BaseReceiver
{
    public UserInfoReceiver()
    {
        m_strUrl = StaticDataURL.strURL(StaticDataURL.eURL.USER_INFO_GET);
    }

    public override IEnumerator Send()
    {
        WWWForm form = new WWWForm();

        JSONObject jsonBody = CommunicationJson();

        // The request body travels as a single form field named json.
        form.AddField("json", jsonBody.ToString());

        m_wwwGetText = new WWW(m_strUrl, form);

        yield return m_wwwGetText;

        if (!string.IsNullOrEmpty(m_wwwGetText.error))
        {
            // -1 marks a transport failure. Reception reads the response text filled here, so Send
            // must have completed first.
            m_iError = -1;
            yield break;
        }
    }

    public override void Reception()
    {

        Debug.LogWarning("取得したユーザー情報:" + m_wwwGetText.text);

        JSONObject jsonObj = new JSONObject(m_wwwGetText.text);

        if(jsonObj != null)
        {
            // The server's error_code replaces m_iError, and only 200 leads to any data being
            // stored.
            m_iError = (int)jsonObj.GetField("error_code").n;

            if(m_iError == 200)
            {
                var userId = (int)jsonObj.GetField("user_id").n;

                Applications.Instance.AppUserData.iUserId = userId;

                var surName = jsonObj.GetField("sur_name").str;
                var firstName = jsonObj.GetField("first_name").str;
                var petName = jsonObj.GetField("pet_name").str;

                Debug.Log("苗字:" + surName);
                Debug.Log("名前:" + firstName);
                Debug.Log("愛称:" + petName);

                // When clearName is set, the received names are ignored and nothing is saved.
                if (!Applications.Instance.clearName)
                {
                    // Each name is stored only if it is non-empty, so a blank field keeps the name
                    // already held locally.
                    if (!string.IsNullOrEmpty(surName))
                    {
                        Applications.Instance.AppUserData.strSurName = surName;
                        Applications.Instance.AppUserData.bNameFlag = true;
                    }

                    if (!string.IsNullOrEmpty(firstName))
                    {
                        Applications.Instance.AppUserData.strFirstName = firstName;
                        Applications.Instance.AppUserData.bNameFlag = true;
                    }

                    if (!string.IsNullOrEmpty(petName))
                    {
                        Applications.Instance.AppUserData.strPetName = petName;
                        Applications.Instance.AppUserData.bNameFlag = true;
                    }

                    // プレイヤー名に変更があった場合にはセーブデータに保存
                    if (Applications.Instance.AppUserData.bNameFlag)
                    {
                        // bNameFlag is set here but never cleared, so a flag that was already true
                        // also triggers a save.
                        Applications.Instance.SavePlayerNameData();
                    }
                }
            }
        }
    }
}
