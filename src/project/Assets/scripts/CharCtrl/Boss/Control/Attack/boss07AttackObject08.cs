/// <summary>
/// ボス07の攻撃オブジェクト08(ラスト竜巻・落石)の攻撃番号.
/// </summary>
public class boss07AttackObject08
{
	/// <summary>
	/// The enum member cast to int, usable wherever a constant int is required.
	/// </summary>
	public const int ATTACK_INDEX = (int)boss07Attack.AttackType.LAST_ATTACK_CYCLONE_FALL_ROCK;
}
