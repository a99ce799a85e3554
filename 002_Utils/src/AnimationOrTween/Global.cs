using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Direction controls how animations are played.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Values act as signs, so Reverse and Forward can multiply a play direction.
		/// </summary>
		Reverse = -1,
		Toggle  = 0,
		Forward = 1,
	}

	/// <summary>
	/// Tween's enable condition.
	/// </summary>
	
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
	
	/// <summary>
	/// Tween's disable condition.
	/// </summary>
	
	public enum DisableCondition
	{
		/// <summary>
		/// Uses the same sign as Direction, so it can be compared with the direction just played.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
	
	/// <summary>
	/// How will animations be played?
	/// </summary>
	
	public enum Trigger
	{
		/// <summary>
		/// Numbers are fixed explicitly; serialized settings store these values, so existing ones
		/// must not be renumbered.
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

		OnSelect		= 11,
		OnSelectTrue	= 12,
		OnSelectFalse	= 13,
	}
}
