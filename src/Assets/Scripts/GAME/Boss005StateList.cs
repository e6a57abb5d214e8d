/// <summary>
/// ボス005の行動リスト1行(Boss005StateListCollection).
/// ランク・パターン・ライフ状態・距離と, 続けて行う3ステートの(ステート番号, 武器グループ, 予備値).
/// </summary>
public class Boss005StateList
{
	public int		boss_rank;
	public int		state_pattern;
	public int		life_state;
	public int		range;
	/// <summary>
	/// Holds the three state numbers in row order. The reserve values passed to the constructor are
	/// not stored.
	/// </summary>
	public int[]	state_no;
	public int[]	weapon_grp;

	public Boss005StateList( int _boss_rank, int _state_pattern, int _life_state, int _range,
							 int _state1, int _weapon1, int _reserve1,
							 int _state2, int _weapon2, int _reserve2,
							 int _state3, int _weapon3, int _reserve3 )
	{
		boss_rank		= _boss_rank;
		state_pattern	= _state_pattern;
		life_state		= _life_state;
		range			= _range;
		// Index 0, 1 and 2 of state_no and weapon_grp belong together; for example, the second
		// state runs with _weapon2.
		state_no		= new int[]{ _state1, _state2, _state3 };
		weapon_grp		= new int[]{ _weapon1, _weapon2, _weapon3 };
	}
}
