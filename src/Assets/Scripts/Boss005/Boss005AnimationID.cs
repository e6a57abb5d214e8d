/// <summary>
/// ボス005タスクのモーション番号(boss05Motion のリクエスト番号, 足音などのリンク用はステート番号).
/// </summary>
public enum Boss005AnimationID
{
	Wait			= (int)boss05Motion.AnimeRequestState.Idle,
	/// <summary>
	/// Run uses a state number rather than a request number, while Charge reuses the run request.
	/// </summary>
	Run				= (int)boss05Motion.AnimeState.Run,
	Charge			= (int)boss05Motion.AnimeRequestState.Run,
	ChargeStart		= (int)boss05Motion.AnimeRequestState.Charge_St,
	/// <summary>
	/// Both charge loops share the same state value, so converting that value back to a name can
	/// return either one.
	/// </summary>
	ChargeLoopL		= (int)boss05Motion.AnimeState.Charge_Lp,
	ChargeLoopR		= (int)boss05Motion.AnimeState.Charge_Lp,
	ChargeEnd		= (int)boss05Motion.AnimeRequestState.Charge_Ed,
	DownStart		= (int)boss05Motion.AnimeRequestState.Down_St,
	DownEnd			= (int)boss05Motion.AnimeRequestState.Down_Ed,
	BindStart		= (int)boss05Motion.AnimeRequestState.Bind_St,
	BindEnd			= (int)boss05Motion.AnimeRequestState.Bind_Ed,
	Died			= (int)boss05Motion.AnimeRequestState.Die_St,
	LastAttackStart	= (int)boss05Motion.AnimeRequestState.LastAttack_St,
	LastAttackEnd	= (int)boss05Motion.AnimeRequestState.LastAttack_Ed,
	TurnLeft		= (int)boss05Motion.AnimeRequestState.Turn_L,
	TurnRight		= (int)boss05Motion.AnimeRequestState.Turn_R,
}
