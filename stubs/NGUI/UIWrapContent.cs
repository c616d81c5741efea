// Small stand-in for the NGUI kit's UIWrapContent, horizontal as all the game's carousels are. When it
// starts it lays its children out in a row itemSize apart (in order of x, then of the hierarchy) and
// tells onInitializeItem about each. Then, whenever the clip offset of its panel (the nearest UIPanel
// above it) moves, a child that has gone more than half the row's length to one side of the view's
// centre is moved to the other end of the row and onInitializeItem is told, so the row never ends.
// realIndex is the child's x divided by itemSize.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	[System.NonSerialized] public OnInitializeItem onInitializeItem;

	UIPanel mPanel;
	readonly List<Transform> mChildren = new List<Transform>();

	void Start()
	{
		for (Transform p = transform.parent; p != null && mPanel == null; p = p.parent)
		{
			mPanel = p.GetComponent<UIPanel>();
		}

		mChildren.Clear();
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			children.Add(transform.GetChild(i));
		}
		mChildren.AddRange(children.OrderBy(c => c.localPosition.x));
		for (int i = 0; i < mChildren.Count; i++)
		{
			mChildren[i].localPosition = new Vector3(i * itemSize, 0f, 0f);
			UpdateItem(mChildren[i], i);
		}

		WrapContent();
		if (mPanel != null)
		{
			mPanel.onClipMove = OnMove;
		}
	}

	void OnMove(UIPanel panel)
	{
		WrapContent();
	}

	void WrapContent()
	{
		if (mPanel == null || mChildren.Count == 0)
		{
			return;
		}
		float extents = itemSize * mChildren.Count * 0.5f;
		// The view's centre in this object's space (the stand-in's transforms only translate).
		float center = mPanel.baseClipRegion.x + mPanel.clipOffset.x
			- (transform.position.x - mPanel.transform.position.x);
		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform t = mChildren[i];
			if (t == null)
			{
				continue;
			}
			Vector3 pos = t.localPosition;
			float distance = pos.x - center;
			if (distance < -extents)
			{
				pos.x += extents * 2f;
			}
			else if (distance > extents)
			{
				pos.x -= extents * 2f;
			}
			else
			{
				continue;
			}
			t.localPosition = pos;
			UpdateItem(t, i);
		}
	}

	void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem != null)
		{
			int realIndex = Mathf.RoundToInt(item.localPosition.x / itemSize);
			onInitializeItem(item.gameObject, index, realIndex);
		}
	}
}
