/// <summary>
/// ボス004の技モーションのつなぎ時間(クロスフェード秒).
/// </summary>
public class boss004Param
{
	public const float	ATTACK1_CONNECT_TIME	= 0.1f;		//!< 技の最初のモーションへのつなぎ.
	public const float	ATTACK_CONNECT_TIME		= 0.3f;		//!< 技の途中・終わりのモーションへのつなぎ.
}
