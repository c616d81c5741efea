/*
 * Opens the link under the last click point on this object's label.
 */
using UnityEngine;


public class OpenNGUILabelUrl : MonoBehaviour {
	void OnClick(){
		UILabel label = gameObject.GetComponent<UILabel>();
		string url = label.GetUrlAtPosition(UICamera.lastWorldPosition);
		
		Application.OpenURL(url);
	}
}
