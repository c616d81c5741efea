// Small stand-in for the NGUI kit's RealTime: the frame's step in game time not scaled by
// Time.timeScale, which NGUI's tweens, springs and typewriter run on. Taken from the engine's scaled
// step (0 while the game is paused with a time scale of 0).
using UnityEngine;

internal static class RealTime
{
	internal static float deltaTime
	{
		get { return Time.timeScale > 0f ? Time.deltaTime / Time.timeScale : 0f; }
	}
}
