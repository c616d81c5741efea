/*
 * Base for the scene controllers: Awake caches the Applications singleton, StartOn registers the
 * scene camera with input masked, and StartOff unmasks it.
 */
using UnityEngine;

public class BaseScene : MonoBehaviour {

    // メモリ削減対策
    protected Applications m_App;

	// 各シーンのカメラ 
	[SerializeField]
	protected UICamera m_ButtonCamera; 

	// Use this for initialization
	protected void Awake () {
        // メモリ削減対策
        m_App = SingletonMonoBehaviour<Applications>.Instance;
	}
	
	protected void StartOn(){
		// Passes the camera by ref together with its starting OFF state.
		m_App.ButtonEventChange.SetCamera( ref m_ButtonCamera, ButtonEventChange.eOnOff.OFF );
	}		
	
	// Start
	protected void StartOff(){
		m_App.ButtonEventChange.SetCameraEventMask( ButtonEventChange.eOnOff.ON );
	}	
}
