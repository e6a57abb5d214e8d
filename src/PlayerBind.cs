/// <summary>
/// プレイヤーの攻撃による拘束（ShotHitInfoが被弾情報として持ち回る）
/// </summary>
public sealed class PlayerBind
{
}
