// Small stand-in for the NGUI kit's UICamera: the event camera's settings. Nothing here delivers
// touches; whatever delivers them reads eventReceiverMask (the layers the camera sends events to:
// 0 none, NGUI's default -1 all) and sets lastWorldPosition to where the last touch hit.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static Vector3 lastWorldPosition;

	public LayerMask eventReceiverMask = -1;
	public bool allowMultiTouch = true;
}
