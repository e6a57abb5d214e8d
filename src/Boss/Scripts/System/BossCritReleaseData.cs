/// <summary>
/// クリティカルによるアイテムドロップの設定値（ボスID・ランク毎）
/// </summary>
public struct BossCritReleaseData {
	public int boss_id;					// ボスID (GameConst.BossType)
	public int boss_rank;				// ボスランク
	/// <summary>
	/// Stored as a percentage, so 25 means one drop in four critical hits on average, not 0.25.
	/// </summary>
	public float crit_release_rate;		// クリティカル時にアイテムを落とす確率(%)

	public BossCritReleaseData(int _boss_id, int _boss_rank, float _crit_release_rate) {
		boss_id = _boss_id;
		boss_rank = _boss_rank;
		crit_release_rate = _crit_release_rate;
	}
}
