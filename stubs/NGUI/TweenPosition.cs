// Small stand-in for the NGUI kit's TweenPosition: tweens its GameObject's local position.
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor)
	{
		value = new Vector3(from.x + (to.x - from.x) * factor, from.y + (to.y - from.y) * factor,
			from.z + (to.z - from.z) * factor);
	}

	// Moves go from where it is to pos over duration seconds (at once when duration is not positive).
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		if (duration <= 0f)
		{
			comp.JumpToEnd();
		}
		return comp;
	}
}
