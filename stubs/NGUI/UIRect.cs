// Small stand-in for the NGUI kit's UIRect: the common base of widgets and panels, with their alpha.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}
