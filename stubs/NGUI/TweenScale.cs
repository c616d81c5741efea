// Small stand-in for the NGUI kit's TweenScale: tweens its GameObject's local scale.
using UnityEngine;

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor)
	{
		value = new Vector3(from.x + (to.x - from.x) * factor, from.y + (to.y - from.y) * factor,
			from.z + (to.z - from.z) * factor);
	}
}
