/// <summary>
/// 行動テーブル1行の共通形(ボス毎のステートパラメータから作る).
/// boss_rank / state_pattern / life_state(0:初期 1:中期 2:終盤) / range(0:近 1:中 2:遠) / state_no / random_num(確率) / weapon_grp.
/// ボス毎の型は同じ名前の欄を持つので, 型毎に1行のコンストラクタを足す.
/// </summary>
public class StateParam
{
	public int		boss_rank;
	public int		state_pattern;
	public int		life_state;
	public int		range;
	public int		state_no;
	public float	random_num;
	public int		weapon_grp;

	/// <summary>
	/// A plain field copy; random_num is the only float and holds the row's probability.
	/// </summary>
	public StateParam( int _boss_rank, int _state_pattern, int _life_state, int _range, int _state_no, float _random_num, int _weapon_grp )
	{
		boss_rank		= _boss_rank;
		state_pattern	= _state_pattern;
		life_state		= _life_state;
		range			= _range;
		state_no		= _state_no;
		random_num		= _random_num;
		weapon_grp		= _weapon_grp;
	}

	/// <summary>
	/// The three overloads differ only in source type and forward the same seven fields in the same
	/// order. Passing null throws NullReferenceException when the first field is read.
	/// </summary>
	public StateParam( Boss002chStateParam _p ) : this( _p.boss_rank, _p.state_pattern, _p.life_state, _p.range, _p.state_no, _p.random_num, _p.weapon_grp ) {}
	public StateParam( Boss008StateParam _p ) : this( _p.boss_rank, _p.state_pattern, _p.life_state, _p.range, _p.state_no, _p.random_num, _p.weapon_grp ) {}
	public StateParam( Boss002StateParam _p ) : this( _p.boss_rank, _p.state_pattern, _p.life_state, _p.range, _p.state_no, _p.random_num, _p.weapon_grp ) {}
}
