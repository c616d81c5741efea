// Small stand-in for the NGUI kit's UITweener, the base of the tweens. An enabled tween moves its value
// from `from` to `to` (or back, when played in reverse) over `duration` seconds of unscaled game time
// (NGUI's tweens ignore Time.timeScale; the game shortens durations itself in skip mode), then disables
// itself and runs onFinished. Callers wait on `enabled`. Only NGUI's default style exists: played
// once, linear.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	bool mForward = true;

	// A tween of blank scene content (a placeholder) starts disabled, as scene tweens are set up to.
	void Awake()
	{
		if (gameObject.placeholder)
		{
			enabled = false;
			OnPlaceholder();
		}
	}

	// Sets the values a scene gives a tween of this kind on blank content.
	protected virtual void OnPlaceholder()
	{
	}

	// Applies the value at factor (0 = from, 1 = to).
	protected abstract void OnUpdate(float factor);

	void Update()
	{
		float step = duration > 0f ? RealTime.deltaTime / duration : 1f;
		mFactor += mForward ? step : -step;
		if (mForward ? mFactor >= 1f : mFactor <= 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			OnUpdate(mFactor);
		}
	}

	// Plays toward `to` (forward) or toward `from` from where the tween stands.
	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	// Puts the value back at the start of the current direction.
	public void ResetToBeginning()
	{
		mFactor = mForward ? 0f : 1f;
		OnUpdate(mFactor);
	}

	// Gets the tween of type T on go (adding it when there is none) and starts it forward from the start.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mForward = true;
		comp.enabled = true;
		return comp;
	}

	// Ends the tween at `to` at once.
	protected void JumpToEnd()
	{
		mFactor = 1f;
		OnUpdate(1f);
		enabled = false;
	}
}
