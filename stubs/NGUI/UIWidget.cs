// Small stand-in for the NGUI kit's UIWidget: the colour, size and depth of a drawn element.
// Nothing is drawn, so the widget keeps what it is given (NGUI's defaults: white, 100 x 100, depth 0).
using UnityEngine;

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	// A widget's alpha is the alpha of its colour.
	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	// Marks the widget's drawing for a rebuild; no drawing is kept here, so there is nothing to rebuild.
	public virtual void Invalidate(bool includeChildren)
	{
	}
}
