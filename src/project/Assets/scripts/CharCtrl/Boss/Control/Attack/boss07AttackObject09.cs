/// <summary>
/// ボス07の攻撃オブジェクト09(ラスト竜巻・吹き飛ばし)の攻撃番号.
/// </summary>
public class boss07AttackObject09
{
	/// <summary>
	/// A compile-time int copy of the enum member, fit for switch case labels.
	/// </summary>
	public const int ATTACK_INDEX = (int)boss07Attack.AttackType.LAST_ATTACK_CYCLONE_BLOW;
}
