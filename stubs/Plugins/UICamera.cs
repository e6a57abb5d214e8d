// Stand-in for NGUI 2.x: the event camera UICamera and the toggle UICheckbox.
using UnityEngine;

/// <summary>
/// NGUI's event dispatcher. It keeps what the last touch event hit; the stand-in has no touch input of its own,
/// so these stay as set (the game's drag handlers read them).
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>Raycast hit of the last event.</summary>
	static public RaycastHit lastHit;

	/// <summary>ID of the touch (or mouse button, negative) of the event being sent; -1 = left mouse.</summary>
	static public int currentTouchID = -1;
}

/// <summary>
/// A check box: clicking it flips isChecked.
/// </summary>
public class UICheckbox : MonoBehaviour
{
	/// <summary>State the check box starts in.</summary>
	public bool startsChecked = true;

	bool mChecked = true;
	bool mStarted = false;

	/// <summary>Whether the box is checked.</summary>
	public bool isChecked
	{
		get { return mStarted ? mChecked : startsChecked; }
		set
		{
			if (!mStarted) startsChecked = value;
			mChecked = value;
		}
	}

	void Start()
	{
		mStarted = true;
		mChecked = startsChecked;
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}
}
