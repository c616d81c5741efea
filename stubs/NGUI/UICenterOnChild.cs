// Small stand-in for the NGUI kit's UICenterOnChild: springs the panel above it (SpringPanel) so that
// the active child nearest to the centre of the view comes to the centre, and calls onFinished when the
// spring ends. As in NGUI it does so when it starts and whenever it is enabled again; NGUI also does it
// after a drag, and nothing drags in the stand-in. Horizontal, as the game's carousels are.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	[System.NonSerialized] public SpringPanel.OnFinished onFinished;

	UIPanel mPanel;

	void Start()
	{
		Recenter();
	}

	void OnEnable()
	{
		if (mPanel != null)
		{
			Recenter();
		}
	}

	void Recenter()
	{
		for (Transform p = transform.parent; p != null && mPanel == null; p = p.parent)
		{
			mPanel = p.GetComponent<UIPanel>();
		}
		if (mPanel == null)
		{
			return;
		}
		// Positions in the panel's space (the stand-in's transforms only translate).
		Transform panelTrans = mPanel.transform;
		float center = mPanel.baseClipRegion.x + mPanel.clipOffset.x;
		float origin = transform.position.x - panelTrans.position.x;
		Transform closest = null;
		float best = 0f;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy)
			{
				continue;
			}
			float d = System.Math.Abs(origin + t.localPosition.x - center);
			if (closest == null || d < best)
			{
				closest = t;
				best = d;
			}
		}
		if (closest == null)
		{
			return;
		}
		Vector3 pos = panelTrans.localPosition;
		pos.x -= origin + closest.localPosition.x - center;
		SpringPanel.Begin(mPanel.gameObject, pos, springStrength, 0.01f).onFinished = onFinished;
	}
}
