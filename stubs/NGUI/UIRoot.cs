// Small stand-in for the NGUI kit's UIRoot: the root of a UI with its manual screen size (NGUI's
// defaults 1280 x 720). Nothing is scaled by it here.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;
}
