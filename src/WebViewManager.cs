/*
 * Opens links clicked in a UILabel: URLClickOpen reads the URL under the last click position and
 * hands it to WebViewManager, which opens it with Application.OpenURL.
 */
using UnityEngine;

public class URLClickOpen : MonoBehaviour {

    private WebViewManager m_WebView = new WebViewManager();

    // Update is called once per frame
    void Update () {
    }

    private void OnClick(){

        UILabel uiLabel = GetComponent<UILabel>();

        // URL Check
        if(uiLabel != null){

            string strUrl = uiLabel.GetUrlAtPosition(UICamera.lastWorldPosition);

            // A click that lands outside a link yields no URL and does nothing.
            if(!string.IsNullOrEmpty(strUrl)){

                m_WebView.Init(strUrl);
                m_WebView.Show();
            }
        }
    }
}


public class WebViewManager {

    // URL
    public string url = "http://www.company.example/";

    // Initialize
    public void Init( string strUrl = null ){
        // A null or empty argument leaves the current url field unchanged.
        if(!string.IsNullOrEmpty(strUrl)){
            url = strUrl;
        }
    }

    public void Show(){
        Application.OpenURL(url);
    }
}
