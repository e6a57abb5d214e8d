/// <summary>
/// 行動リスト1行の共通形(ボス毎のステートリストから作る).
/// boss_rank / state_pattern / life_state(0:初期 1:中期 2:終盤) / range(0:近 1:中 2:遠) と,
/// 続けて行うステートと武器グループの並び(state_no[i], weapon_grp[i]).
/// ボス毎の型は型毎に1行のコンストラクタを足して, この形に渡す.
/// </summary>
public class StateListParam
{
	public int		boss_rank;
	public int		state_pattern;
	public int		life_state;
	public int		range;
	public int[]	state_no;
	public int[]	weapon_grp;

	/// <summary>
	/// The arrays are kept by reference, not copied; state_no[i] pairs with weapon_grp[i] by index.
	/// </summary>
	public StateListParam( int _boss_rank, int _state_pattern, int _life_state, int _range, int[] _state_no, int[] _weapon_grp )
	{
		boss_rank		= _boss_rank;
		state_pattern	= _state_pattern;
		life_state		= _life_state;
		range			= _range;
		state_no		= _state_no;
		weapon_grp		= _weapon_grp;
	}

	/// <summary>
	/// Each overload only forwards same-named fields; a null row throws NullReferenceException on
	/// the first field read.
	/// </summary>
	public StateListParam( Boss007StateList _p ) : this( _p.boss_rank, _p.state_pattern, _p.life_state, _p.range, _p.state_no, _p.weapon_grp ) {}
	public StateListParam( Boss005StateList _p ) : this( _p.boss_rank, _p.state_pattern, _p.life_state, _p.range, _p.state_no, _p.weapon_grp ) {}
}
