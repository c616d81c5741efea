// Small stand-in for the NGUI kit's UISprite: a widget showing the atlas sprite it names.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}
