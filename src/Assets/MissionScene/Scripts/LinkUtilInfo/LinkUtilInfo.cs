/*
 * Holds a shared motion crossfade time and small two-valued enums used as named flags.
 */
using UnityEngine;

public static class LinkUtilInfo
{
	public const float FADE_TIMER = 0.3f;	// モーションのつなぎ(クロスフェード秒)

	/// <summary>
	/// YES is declared first, so a default or unset value of these enums is YES.
	/// </summary>
	public enum WatchLoop
	{
		YES,
		NO,
	};

	public enum Attach
	{
		YES,
		NO,
	};

	public enum Disp
	{
		YES,
		NO,
	};
	public enum Deletable
	{
		YES,
		NO,
	};
	public enum PlayInfo
	{
		PL3D,
		PL2D
	};
}
