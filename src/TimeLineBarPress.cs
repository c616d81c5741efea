using UnityEngine;

/// <summary>
/// Forwards presses on the timeline bar to the end marker.
/// </summary>
public class TimeLineBarPress : MonoBehaviour {
	[SerializeField]
	private GameObject m_EndObj;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void OnPress(bool bPress)
	{
		//このオブジェクトにこつんぶつけても終端が移動しないので
		m_EndObj.SendMessage("ObjectPress",bPress);
	}
}
