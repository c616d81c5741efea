// Small stand-in for the NGUI kit's SpringPanel: springs its GameObject's local position toward target
// each frame (NGUI's spring, on unscaled game time) and moves the panel's clip offset the other way,
// so the view follows the content. Once the squared distance left is under the stop threshold (or the
// spring no longer moves it at float precision) it snaps to target, disables itself and calls
// onFinished. Begin has the project's fourth argument, that threshold (NGUI's fixed value is 0.01).
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	[System.NonSerialized] public OnFinished onFinished;

	float mMagnitude = 0.01f;
	UIPanel mPanel;

	void Update()
	{
		Transform t = transform;
		Vector3 before = t.localPosition;
		float f = SpringLerp(strength, RealTime.deltaTime);
		Vector3 after = new Vector3(before.x + (target.x - before.x) * f, before.y + (target.y - before.y) * f,
			before.z + (target.z - before.z) * f);
		float dx = after.x - target.x;
		float dy = after.y - target.y;
		float dz = after.z - target.z;
		bool done = dx * dx + dy * dy + dz * dz < mMagnitude
			|| (after.x == before.x && after.y == before.y && after.z == before.z);
		if (done)
		{
			after = target;
			enabled = false;
		}
		t.localPosition = after;

		if (mPanel == null)
		{
			mPanel = GetComponent<UIPanel>();
		}
		if (mPanel != null)
		{
			Vector2 offset = mPanel.clipOffset;
			offset.x -= after.x - before.x;
			offset.y -= after.y - before.y;
			mPanel.clipOffset = offset;
		}

		if (done && onFinished != null)
		{
			onFinished();
		}
	}

	// The share of the way covered in deltaTime: NGUI's spring, 0.1 % times strength per millisecond.
	static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f)
		{
			deltaTime = 1f;
		}
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		double step = System.Math.Min(1.0, System.Math.Max(0.0, 0.001 * strength));
		return (float)(1.0 - System.Math.Pow(1.0 - step, ms));
	}

	// Starts (or restarts) the spring of go toward pos; onFinished is cleared for the caller to set.
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength, float magnitude)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.mMagnitude = magnitude;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
