// Small stand-in for the NGUI kit's UIProgressBar: a bar keeping a value from 0 to 1 (NGUI's default
// 1). A new value runs onChange while the bar is enabled on an active object, as in NGUI.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue != v)
			{
				mValue = v;
				if (enabled && gameObject.activeInHierarchy)
				{
					EventDelegate.Execute(onChange);
				}
			}
		}
	}
}
