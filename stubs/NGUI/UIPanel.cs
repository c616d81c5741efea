// Small stand-in for the NGUI kit's UIPanel: a group of widgets with its own alpha and depth, and a
// clip region (centre x, y and size z, w; NGUI's default 300 x 200) seen through a clip offset.
// Moving the clip offset tells the panel's listener at once, as NGUI's onClipMove does (UIWrapContent).
using UnityEngine;

public class UIPanel : UIRect
{
	internal delegate void OnClippingMoved(UIPanel panel);

	[System.NonSerialized] internal OnClippingMoved onClipMove;

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] Vector2 mClipOffset;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset.x != value.x || mClipOffset.y != value.y)
			{
				mClipOffset = value;
				if (onClipMove != null)
				{
					onClipMove(this);
				}
			}
		}
	}

	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	// The size of the visible area: the clip region's size.
	public Vector2 GetViewSize()
	{
		return new Vector2(mClipRange.z, mClipRange.w);
	}
}
