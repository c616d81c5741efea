// Small stand-in for the NGUI kit's UIScrollView, with the project's own additions to it: Callback
// (told +1/-1 when a swipe passes m_fScrollVal), m_fScrollVal and the swipe state m_eScrollState.
// Nothing drags in the stand-in, so no swipe happens and Callback is only kept; the scroll view's
// content is moved by SpringPanel.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public delegate void ScrollCallback(int iLR);

	public enum eScrollState
	{
		MOVE_NONE,
	}

	[System.NonSerialized] public ScrollCallback Callback;
	public float m_fScrollVal;
	public eScrollState m_eScrollState = eScrollState.MOVE_NONE;

	UIPanel mPanel;

	// The panel on the scroll view's own GameObject.
	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
			}
			return mPanel;
		}
	}
}
