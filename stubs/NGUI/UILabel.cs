// Small stand-in for the NGUI kit's UILabel: a widget that keeps its text (with NGUI's BBCode in it)
// and font size. No glyphs are laid out.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;

	// As in NGUI, null is kept as the empty string.
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; }
	}

	// The link ([url=...]) under a touch point. Without laid-out glyphs the whole label is the area
	// under the touch, so this is the first link of the text; null when the text has none.
	public string GetUrlAtPosition(Vector3 worldPos)
	{
		int start = mText.IndexOf("[url=");
		if (start < 0)
		{
			return null;
		}
		start += 5;
		int end = mText.IndexOf(']', start);
		if (end < 0)
		{
			return null;
		}
		return mText.Substring(start, end - start);
	}
}
