/*
 * Reads one device location through Unity's location service and keeps it for GetLocationInfo.
 * GetGpsInfo does nothing when the user has location turned off. Otherwise it polls up to 20
 * times, one second apart, for the service to leave Initializing, then stores the last reading or,
 * on failure, an empty LocationInfo.
 */
using UnityEngine;
using System.Collections;

public class GpsManager : MonoBehaviour
{
    private LocationInfo m_LocationInfo;

    #region プロパティ
    public LocationInfo GetLocationInfo
    {
        get { return m_LocationInfo; }
    }
    #endregion

    // Use this for initialization
    void Start()
    { 
    }

    // Update is called once per frame
    void Update()
    {
    }

    //______________________________________________________________________________________________
    // GPS情報取得コルーチン
    //
    public IEnumerator GetGpsInfo()
    {
        // iOSシミュレータで確認する場合はシミュレータ起動時のオプションで Debug -> Simulate Location から Apple を選択すること。
        if (Input.location.isEnabledByUser)
        {
            // GPSを起動する。
            Input.location.Start();
            Debug.Log("location.Start()");

            // Counts the one-second waits, so 20 allows about 20 seconds before giving up.
            int maxWait = 20;

            while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
            {
                yield return new WaitForSeconds(1);
                maxWait--;
            }

            // A count of zero is treated as a timeout and leaves m_LocationInfo unchanged.
            if (maxWait > 0)
            {
                if (Input.location.status == LocationServiceStatus.Failed)
                {
                    // A default LocationInfo holds zero in every field.
                    m_LocationInfo = new LocationInfo();
                    Debug.Log("NONE Location");
                }
                else
                {
                    m_LocationInfo = Input.location.lastData;
                    Input.location.Stop();
                    Debug.Log("OK Location");
                }
                Debug.Log("Location: " + 
                    m_LocationInfo.latitude + " " + 
                    m_LocationInfo.longitude + " " + 
                    m_LocationInfo.altitude + " " + 
                    m_LocationInfo.horizontalAccuracy + " " + 
                    m_LocationInfo.verticalAccuracy + " " + 
                    m_LocationInfo.timestamp);
            }
            else
            {
                Debug.Log("Timed out");
            }
        }
    }
}
