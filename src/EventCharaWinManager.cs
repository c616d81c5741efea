using UnityEngine;

public class EventCharaWinManager : MonoBehaviour {

	/// <summary>
	/// スクロールボタンスクリプト
	/// </summary>
	[SerializeField]
	CharaScrollCtrl	m_CharaScrollCtrl;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// 左を押した時
	/// </summary>
	public void OnClickLeftButton(){
		// Buttons use the default strength 10 and magnitude 0.01, unlike the drag-driven moves.
		m_CharaScrollCtrl.ScrollMove( CharaScrollCtrl.eScrollMove.MOVE_LEFT );
	}
	/// <summary>
	/// 右を押した時
	/// </summary>
	public void OnClickRightButton(){
		m_CharaScrollCtrl.ScrollMove( CharaScrollCtrl.eScrollMove.MOVE_RIGHT );
	}
}
