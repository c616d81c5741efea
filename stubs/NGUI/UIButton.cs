// Small stand-in for the NGUI kit's UIButton: a button that runs its onClick delegates when it is
// clicked (the OnClick message) while it is enabled, and shows normalSprite on its target's sprite.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string mNormalSprite;

	// Enabled while the component is enabled and its BoxCollider, when it has one, is enabled (the
	// game blocks a button by disabling its collider).
	public override bool isEnabled
	{
		get
		{
			if (!enabled)
			{
				return false;
			}
			BoxCollider col = GetComponent<BoxCollider>();
			return col == null || col.enabled;
		}
	}

	// Until it is set, the normal sprite is the one the target sprite shows.
	public string normalSprite
	{
		get
		{
			if (string.IsNullOrEmpty(mNormalSprite))
			{
				UISprite sprite = targetWidget as UISprite;
				if (sprite != null)
				{
					mNormalSprite = sprite.spriteName;
				}
			}
			return mNormalSprite;
		}
		set
		{
			mNormalSprite = value;
			UISprite sprite = targetWidget as UISprite;
			if (sprite != null)
			{
				sprite.spriteName = value;
			}
		}
	}

	public void OnClick()
	{
		if (isEnabled)
		{
			EventDelegate.Execute(onClick);
		}
	}
}
