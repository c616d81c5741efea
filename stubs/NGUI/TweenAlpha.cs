// Small stand-in for the NGUI kit's TweenAlpha: tweens the alpha of the widget or panel (UIRect) on its
// GameObject; with none there, it keeps the value itself.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;
	float mAlpha = 1f;

	public float value
	{
		get
		{
			UIRect rect = Rect();
			return rect != null ? rect.alpha : mAlpha;
		}
		set
		{
			mAlpha = value;
			UIRect rect = Rect();
			if (rect != null)
			{
				rect.alpha = value;
			}
		}
	}

	// Looked up as UIRect so that a placeholder GameObject is not given a new widget by the lookup.
	UIRect Rect()
	{
		if (mRect == null)
		{
			mRect = GetComponent<UIRect>();
		}
		return mRect;
	}

	// The pair on blank content: the first fades in (0 to 1), the second out (1 to 0), the order
	// PopupAlphaAnimation reads them in.
	protected override void OnPlaceholder()
	{
		bool first = System.Array.Find(Engine.ComponentsOf(gameObject), c => c is TweenAlpha) == this;
		from = first ? 0f : 1f;
		to = first ? 1f : 0f;
	}

	protected override void OnUpdate(float factor)
	{
		value = from + (to - from) * factor;
	}
}
