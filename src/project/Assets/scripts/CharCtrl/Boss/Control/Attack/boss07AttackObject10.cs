/// <summary>
/// ボス07の攻撃オブジェクト10(ラスト竜巻・岩浮上)の攻撃番号.
/// </summary>
public class boss07AttackObject10
{
	/// <summary>
	/// The int form of the enum member, so reordering that enum changes this value.
	/// </summary>
	public const int ATTACK_INDEX = (int)boss07Attack.AttackType.LAST_ATTACK_CYCLONE_RISE_ROCK;
}
