/// <summary>
/// ボス005タスクがモーションリンクに使うモーション(boss05Motion のステート番号).
/// </summary>
public class MOTID
{
	/// <summary>
	/// Each constant is a boss05Motion.AnimeState member cast to int, so changing that enum's
	/// values changes these without any edit here.
	/// </summary>
	public const int	LASER_READY_R	= (int)boss05Motion.AnimeState.Laser_St;
	public const int	LASER_READY_L	= (int)boss05Motion.AnimeState.Laser_Lp01;
	public const int	LASER_END		= (int)boss05Motion.AnimeState.Laser_Ed;
	public const int	CANNON_CHARGE_L	= (int)boss05Motion.AnimeState.Cannon_St;
	public const int	CANNON_SHOT		= (int)boss05Motion.AnimeState.Cannon_Lp;
	public const int	CANNON_RETURN	= (int)boss05Motion.AnimeState.Cannon_Ed;
}
