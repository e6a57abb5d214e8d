/// <summary>
/// ボス005タスクが要求するモーション(boss05Motion のリクエスト番号)とつなぎ時間.
/// </summary>
public class Motion
{
	/// <summary>
	/// Default cross-fade value shared by motion requests. The other constants are
	/// boss05Motion.AnimeRequestState members cast to int.
	/// </summary>
	public const float	FADE_TIME_DEFAULT	= 0.3f;

	public const int	Idle			= (int)boss05Motion.AnimeRequestState.Idle;
	/// <summary>
	/// Patrol sends the Run request state.
	/// </summary>
	public const int	Patrol			= (int)boss05Motion.AnimeRequestState.Run;
	public const int	Charge			= (int)boss05Motion.AnimeRequestState.Laser_St;
	/// <summary>
	/// Loop is the laser loop request, sitting between Charge (Laser_St) and LaserEnd (Laser_Ed).
	/// </summary>
	public const int	Loop			= (int)boss05Motion.AnimeRequestState.Laser_Lp;
	public const int	LaserEnd		= (int)boss05Motion.AnimeRequestState.Laser_Ed;
	public const int	Fire2On			= (int)boss05Motion.AnimeRequestState.Flame_St;
	public const int	Fire2Off		= (int)boss05Motion.AnimeRequestState.Flame_Ed;
	public const int	CannonAtkChrgL	= (int)boss05Motion.AnimeRequestState.Cannon_St;
	public const int	CannonAtkEndL	= (int)boss05Motion.AnimeRequestState.Cannon_Ed;
}
