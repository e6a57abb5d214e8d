/// <summary>
/// Value type that holds seven fields passed around together; the constructor copies each argument
/// into its matching field and neither checks nor derives any value.
/// </summary>
public struct Boss002StateParam {

	public int boss_rank;
	public int state_pattern;
	public int life_state;
	public int range;
	public int state_no;
	public float random_num;
	public int weapon_grp;

	public Boss002StateParam( int _boss_rank, int _state_pattern, int _life_state, int _range, int _state_no, float _random_num, int _weapon_grp ){
		boss_rank =_boss_rank;
		state_pattern = _state_pattern;
		life_state = _life_state;
		range = _range;
		state_no = _state_no;
		random_num = _random_num;
		weapon_grp = _weapon_grp;
	}
}
