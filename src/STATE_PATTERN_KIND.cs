/// <summary>
/// ステートパラメータの state_pattern の種類.
/// </summary>
public enum STATE_PATTERN_KIND
{
	/// <summary>
	/// Zero, so a default-valued STATE_PATTERN_KIND reads as NORMAL.
	/// </summary>
	NORMAL = 0,		//!< 通常(部分撃破前).
}
