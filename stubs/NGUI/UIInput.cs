// Small stand-in for the NGUI kit's UIInput: a text field keeping its value; a new value runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";

	// As in NGUI, null is kept as the empty string.
	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null)
			{
				value = "";
			}
			if (mValue != value)
			{
				mValue = value;
				EventDelegate.Execute(onChange);
			}
		}
	}
}
