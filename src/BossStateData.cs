/// <summary>
/// ボスのステート毎の登録データ（BossStateDataCollection の1行）
/// </summary>
public struct BossStateData {
	/// <summary>
	/// One row per boss_id and state_no pair; state_time is in seconds.
	/// </summary>
	public int boss_id;			// ボスID
	public int state_no;		// ステート番号
	public float state_time;	// ステートの時間(秒)

	public BossStateData(int _boss_id, int _state_no, float _state_time) {
		boss_id = _boss_id;
		state_no = _state_no;
		state_time = _state_time;
	}
}
