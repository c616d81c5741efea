/*
 * Empty component: Start and Update do nothing.
 */
using UnityEngine;

public class	FooterButtonCntl	: MonoBehaviour {

	#region UNITY_CALLBACKS
	void	Start(){
	}
	void	Update() {
	}
	#endregion

}
