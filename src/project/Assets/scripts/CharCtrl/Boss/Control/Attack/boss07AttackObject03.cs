/// <summary>
/// ボス07の攻撃オブジェクト03(風爆雷)の攻撃番号.
/// </summary>
public class boss07AttackObject03
{
	/// <summary>
	/// Cast to int so it can serve as a constant switch label.
	/// </summary>
	public const int ATTACK_INDEX = (int)boss07Attack.AttackType.TORNADO;
}
