/// <summary>
/// ボス008のモーション番号(boss08Motion.AnimeRequestState の別名).
/// </summary>
public static class BossMotionInfo
{
	/// <summary>
	/// Each constant is the integer of a boss08Motion.AnimeRequestState member, so reordering that
	/// enum changes these numbers. Being const, they are fixed at compile time wherever they are
	/// used.
	/// </summary>
	public const int MOT_BST008_IDLE		= (int)boss08Motion.AnimeRequestState.Idle;					//!< 構え.
	public const int MOT_BST008_DOWNSTART	= (int)boss08Motion.AnimeRequestState.Down_St;				//!< ダウン開始.
	public const int MOT_BST008_DOWNEND		= (int)boss08Motion.AnimeRequestState.Down_End;				//!< ダウン終了.
	public const int MOT_BST008_GRAB		= (int)boss08Motion.AnimeRequestState.Bind_St;				//!< 拘束.
	public const int MOT_BST008_ATTACK2		= (int)boss08Motion.AnimeRequestState.Shot_Cannon_Start;	//!< 胸部荷電砲 開始.
	public const int MOT_BST008_ATTACKLOOP2	= (int)boss08Motion.AnimeRequestState.Shot_Cannon_Loop;		//!< 胸部荷電砲 ループ.
	public const int MOT_BST008_ATTACK3		= (int)boss08Motion.AnimeRequestState.Shot_Cannon_End;		//!< 胸部荷電砲 終了.
}
