// Small stand-in for the NGUI kit's TweenRotation: tweens its GameObject's local rotation between two
// sets of Euler angles (degrees), turning them into a quaternion in Unity's order (Z, then X, then Y).
using System;
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor)
	{
		value = Euler(from.x + (to.x - from.x) * factor, from.y + (to.y - from.y) * factor,
			from.z + (to.z - from.z) * factor);
	}

	static Quaternion Euler(float x, float y, float z)
	{
		double h = Math.PI / 360.0;
		double cx = Math.Cos(x * h), sx = Math.Sin(x * h);
		double cy = Math.Cos(y * h), sy = Math.Sin(y * h);
		double cz = Math.Cos(z * h), sz = Math.Sin(z * h);
		return new Quaternion(
			(float)(cy * sx * cz + sy * cx * sz),
			(float)(sy * cx * cz - cy * sx * sz),
			(float)(cy * cx * sz - sy * sx * cz),
			(float)(cy * cx * cz + sy * sx * sz));
	}
}
