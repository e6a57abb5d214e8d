/// <summary>
/// Holds one step of the boss 07 action table: four key fields, plus a state number, weapon group
/// and random value. Boss007StateList turns a params array of these steps into one list, keeping
/// the steps in the order given. The list's random_num is not carried over.
/// </summary>
public struct Boss007StateParam {
	public int boss_rank;
	public int state_pattern;
	public int life_state;
	public int range;
	public int state_no;
	public float random_num;
	public int weapon_grp;

	public Boss007StateParam (int _boss_rank, int _state_pattern, int _life_state, int _range, int _state_no, float _random_num, int _weapon_grp)
	{
		boss_rank = _boss_rank;
		state_pattern = _state_pattern;
		life_state = _life_state;
		range = _range;
		state_no = _state_no;
		random_num = _random_num;
		weapon_grp = _weapon_grp;
	}
}

/// <summary>
/// ボス07の行動リスト1本: 同じ boss_rank / state_pattern / life_state / range の Boss007StateParam を, 続けて行う順に並べたもの.
/// </summary>
public class Boss007StateList {
	public int boss_rank;
	public int state_pattern;
	public int life_state;
	public int range;
	public int[] state_no;
	public int[] weapon_grp;

	public Boss007StateList (params Boss007StateParam[] _param)
	{
		// Keys come from the first step only, so later steps' keys are ignored, and an empty call
		// throws IndexOutOfRangeException.
		boss_rank = _param[0].boss_rank;
		state_pattern = _param[0].state_pattern;
		life_state = _param[0].life_state;
		range = _param[0].range;
		// These are parallel arrays: state_no[i] and weapon_grp[i] together describe the i-th
		// step.
		state_no = new int[_param.Length];
		weapon_grp = new int[_param.Length];
		for (int i = 0; i < _param.Length; i++) {
			state_no[i] = _param[i].state_no;
			weapon_grp[i] = _param[i].weapon_grp;
		}
	}
}
