// Small stand-in for the NGUI kit's UIButtonColor: the colours a button gives the widget of its
// tween target (its own GameObject unless set). Setting defaultColor colours that widget: defaultColor
// while the button is enabled, disabledColor while it is not. hover and pressed are only kept (with
// NGUI's defaults): nothing hovers or presses in the stand-in.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	GameObject mTweenTarget;
	UIWidget mWidget;
	Color mDefaultColor = Color.white;
	bool mDefaultRead;

	public GameObject tweenTarget
	{
		get
		{
			if (mTweenTarget == null)
			{
				mTweenTarget = gameObject;
			}
			return mTweenTarget;
		}
		set
		{
			mTweenTarget = value;
			mWidget = null;
			mDefaultRead = false;
		}
	}

	// Until it is set, the default colour is the target widget's colour.
	public Color defaultColor
	{
		get
		{
			ReadDefault();
			return mDefaultColor;
		}
		set
		{
			mDefaultColor = value;
			mDefaultRead = true;
			UIWidget w = targetWidget;
			if (w != null)
			{
				w.color = isEnabled ? mDefaultColor : disabledColor;
			}
		}
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
	}

	// The widget on the tween target (looked up through UIRect, so that a placeholder target is not
	// given a new widget by the lookup).
	protected UIWidget targetWidget
	{
		get
		{
			if (mWidget == null)
			{
				mWidget = tweenTarget.GetComponent<UIRect>() as UIWidget;
			}
			return mWidget;
		}
	}

	void ReadDefault()
	{
		if (!mDefaultRead)
		{
			UIWidget w = targetWidget;
			if (w != null)
			{
				mDefaultColor = w.color;
				mDefaultRead = true;
			}
		}
	}
}
