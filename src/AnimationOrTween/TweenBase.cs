using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// The direction that the tween is supposed to play in.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward are -1 and 1, so a Direction can act as a sign, with Toggle as 0.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// What to do if the tweened object is disabled upon completion of the tween.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The values mirror Direction so a condition can be compared directly with the play
		/// direction.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// What to do when the tween is activated while the object is disabled.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Values are numbered explicitly, so their order can change without changing the numbers.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}

	/// <summary>
	/// What will cause the trigger to happen.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// The True and False variants split OnHover, OnPress, OnActivate and OnSelect by state, so
		/// keep each group's numbers together.
		/// </summary>
		OnClick = 0,
		OnHover = 1,
		OnPress = 2,
		OnHoverTrue = 3,
		OnHoverFalse = 4,
		OnPressTrue = 5,
		OnPressFalse = 6,
		OnActivate = 7,
		OnActivateTrue = 8,
		OnActivateFalse = 9,
		OnDoubleClick = 10,
		OnSelect = 11,
		OnSelectTrue = 12,
		OnSelectFalse = 13,
	}
}
