using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Activation trigger. Most of it is shared between Tween / Animation / Animator,
	/// apart from "OnPress" vs "OnDrag" options.
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	/// <summary>
	/// Condition for enabling tween objects. Somewhat redundant with the new Tween Group value.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
	}

	/// <summary>
	/// Condition for disabling tween objects. Somewhat redundant with the new Tween Group value.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Values mirror Direction: -1 pairs with Reverse and 1 with Forward, so keep both enums on
		/// the same numbers if either changes.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// Playback direction.
	/// </summary>

	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
