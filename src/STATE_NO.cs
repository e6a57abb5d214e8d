/// <summary>
/// ボス008のステート番号(タスク終了後に強制で繋ぐステート. boss08Control.AIState の値).
/// </summary>
public static class STATE_NO
{
	/// <summary>ジェネレータ回収後 → 回収完了後待機 (boss08Control.AIState.CollectAfter).</summary>
	public const int BOSS_ATTACK_BEE_GENERATE_CRUSH = 16;
}
