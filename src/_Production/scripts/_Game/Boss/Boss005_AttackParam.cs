/// <summary>
/// ボス005タスクが使う攻撃番号(boss05Attack.WEAPON_NAME_INDEX).
/// </summary>
public class Boss005_AttackParam
{
	/// <summary>
	/// Each constant is a boss05Attack.WEAPON_NAME_INDEX member cast to int, a compile-time
	/// constant that can be used as a switch case label.
	/// </summary>
	public const int	LASER					= (int)boss05Attack.WEAPON_NAME_INDEX.BEAM_MAIN;
	public const int	FIRE					= (int)boss05Attack.WEAPON_NAME_INDEX.FLAME_MAIN;
	public const int	CANNON_LEFT_WITH_BOMB	= (int)boss05Attack.WEAPON_NAME_INDEX.CANNON_BOMB;
	public const int	CANNON_LEFT_DENSE_BOMB	= (int)boss05Attack.WEAPON_NAME_INDEX.CANNON_DENSE_BOMB;
}
