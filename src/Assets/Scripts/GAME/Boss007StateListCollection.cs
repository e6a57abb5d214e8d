/// <summary>
/// ボス07の行動リスト表(boss07ActionList が読む).
/// 行は Boss007StateParam(boss_rank, state_pattern, life_state(0:初期 1:中期 2:終盤), range(0:近 1:中 2:遠), state_no, random_num, weapon_grp) の並び.
/// state_no は boss07StateDecide.State (2:機銃 3:エネルギー 4:風爆雷 5:竜巻 7:エネルギー＆機銃 8:急降下).
/// </summary>
public class Boss007StateListCollection
{
	private Boss007StateListCollection ()
	{
	}

	/// <summary>
	/// Builds one step with rank 1, pattern 0, random weight 0 and weapon group -1, so rows here
	/// differ only by life state, range and state number.
	/// </summary>
	private static Boss007StateParam P (int _life_state, int _range, int _state_no)
	{
		return new Boss007StateParam(1, 0, _life_state, _range, _state_no, 0f, -1);
	}

	/// <summary>
	/// Each entry is one action list of one or two steps, run in order. Every life state has two
	/// lists for each of the three ranges, 18 in all.
	/// </summary>
	private static readonly Boss007StateList[] COLLECTION = new Boss007StateList[]
	{
		new Boss007StateList(P(0,0,2)),		new Boss007StateList(P(0,0,7), P(0,0,8)),
		new Boss007StateList(P(0,1,3)),		new Boss007StateList(P(0,1,8)),
		new Boss007StateList(P(0,2,4)),		new Boss007StateList(P(0,2,8)),

		new Boss007StateList(P(1,0,2), P(1,0,3)),	new Boss007StateList(P(1,0,8)),
		new Boss007StateList(P(1,1,7)),		new Boss007StateList(P(1,1,4), P(1,1,8)),
		new Boss007StateList(P(1,2,4)),		new Boss007StateList(P(1,2,8), P(1,2,3)),

		new Boss007StateList(P(2,0,7), P(2,0,8)),	new Boss007StateList(P(2,0,5)),
		new Boss007StateList(P(2,1,4), P(2,1,8)),	new Boss007StateList(P(2,1,5)),
		new Boss007StateList(P(2,2,8)),		new Boss007StateList(P(2,2,5), P(2,2,4)),
	};

	/// <summary>
	/// _i must be from 0 to GetCount() - 1; other values throw IndexOutOfRangeException.
	/// </summary>
	public static Boss007StateList Get (int _i)
	{
		return COLLECTION[_i];
	}

	public static int GetCount ()
	{
		return COLLECTION.Length;
	}
}
