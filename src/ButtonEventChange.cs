using UnityEngine;

/*=========================================================
	ボタンのイベントの制御を行う
=========================================================*/
public class ButtonEventChange {

	public enum eOnOff
	{
		NONE,
		ON,
		OFF,
	}
	
	LayerMask m_eventReceiverMask;
	UICamera m_uiCamera;
	
	/// <summary>
	/// 受け取るカメラを決める
	/// <summary>
	/// <param name="Camera">カメラクラスの参照/<param> 
	/// <param name="eOnOffSet">反応しないOR反応するフラグ/<param> 
	public void SetCamera( ref UICamera CameraEvent, eOnOff eOnOffSet = eOnOff.NONE )
	{
		m_uiCamera = CameraEvent;
		// The camera's current mask is saved so that ON can restore it later.
		m_eventReceiverMask = m_uiCamera.eventReceiverMask;
		SetCameraEventMask( eOnOffSet );
		
	} 
	
	/// <summary>
	/// 受け取るカメラを決める
	/// <summary>
	/// <param name="CameraEvent">カメラクラスの参照/<param>
	/// <param name="Mask">イベントを受け取るcameraのLayerMask/<param> 
	public void SetCamera( ref UICamera CameraEvent, LayerMask Mask ) 
	{ 
		m_uiCamera = CameraEvent;
		// This overload stores the mask without applying it. The camera changes only on a later
		// SetCameraEventMask(ON).
		m_eventReceiverMask = Mask;
	}
	
	/// <summary>
	/// 受け取るカメラの反応のオンオフを決める
	/// <summary>
	/// <param name="eOnOffSet">反応しないOR反応するフラグ/<param>
	public void SetCameraEventMask( eOnOff eOnOffSet )
	{
		if( eOnOffSet == eOnOff.OFF )
		{
			// A zero mask stops the camera from delivering events to any layer. NONE changes
			// nothing.
			m_uiCamera.eventReceiverMask = 0;
		}
		else if ( eOnOffSet == eOnOff.ON )
		{
			m_uiCamera.eventReceiverMask = m_eventReceiverMask;
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
