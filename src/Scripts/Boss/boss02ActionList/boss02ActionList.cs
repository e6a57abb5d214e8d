/// <summary>
/// ボス02(ワーム)の行動テーブル.
/// Boss002StateParamCollection の state_pattern 0 が通常, 1 が子機弾ヒット中のコンビ攻撃, 2 が例外行動(初期のみ).
/// </summary>
public class boss02ActionList : BossActionList
{
	private const int PATTERN_NORMAL	= 0;	//!< 通常.
	private const int PATTERN_COMBI		= 1;	//!< コンビ攻撃.
	private const int PATTERN_EXCEPTION	= 2;	//!< 例外行動.

	private BossActionDecide.ActionDecide[][] m_CombiFirstAction;
	private BossActionDecide.ActionDecide[][] m_CombiMiddleAction;
	private BossActionDecide.ActionDecide[][] m_CombiLastAction;
	private BossActionDecide.ActionDecide[][] m_ExceptionAction;

	public boss02ActionList(int _rank)
	{
		// The rows for this rank are split by state_pattern. Normal rows feed the base list
		// handled by BossActionList, while combo and exception rows become separate tables.
		StateParam[] tNormal = GetParamArray(_rank, PATTERN_NORMAL);
		StateParam[] tCombi = GetParamArray(_rank, PATTERN_COMBI);
		StateParam[] tException = GetParamArray(_rank, PATTERN_EXCEPTION);

		AnalizeBaseList(tNormal);

		// The combo rows are analysed three times, once for each life stage constant, giving one
		// table each for the first, middle and last stage.
		m_CombiFirstAction = AnalizeList(tCombi, LIFE_FIRST);
		m_CombiMiddleAction = AnalizeList(tCombi, LIFE_MIDDLE);
		m_CombiLastAction = AnalizeList(tCombi, LIFE_LAST);

		// Exception rows are analysed only with LIFE_FIRST, so there is a single exception table.
		m_ExceptionAction = AnalizeList(tException, LIFE_FIRST);
	}

	/// <summary>コンビ攻撃(初期).</summary>
	public BossActionDecide.ActionDecide[][] GetCombiFirstAction()
	{
		return m_CombiFirstAction;
	}
	/// <summary>コンビ攻撃(中期).</summary>
	public BossActionDecide.ActionDecide[][] GetCombiMiddleAction()
	{
		return m_CombiMiddleAction;
	}
	/// <summary>コンビ攻撃(終盤).</summary>
	public BossActionDecide.ActionDecide[][] GetCombiLastAction()
	{
		return m_CombiLastAction;
	}
	/// <summary>例外行動.</summary>
	public BossActionDecide.ActionDecide[][] GetExceptionAction()
	{
		return m_ExceptionAction;
	}

	//------------------------------------
	private static StateParam[] GetParamArray(int _rank, int _pattern)
	{
		// Gathers the matching rows in collection order into a growable buffer, then copies them
		// into an array of exact size. If no row matches, the result is an empty array rather than
		// null.
		FlexArray<StateParam> tFlexArray = new FlexArray<StateParam>();
		for (int i = 0; i < Boss002StateParamCollection.GetCount(); i++) {
			Boss002StateParam tType = Boss002StateParamCollection.Get(i);
			if (tType.boss_rank == _rank && tType.state_pattern == _pattern) {
				tFlexArray.PushBack(new StateParam(tType));
			}
		}
		StateParam[] tTypeArray = new StateParam[tFlexArray.length];
		for (int i = 0; i < tFlexArray.length; i++) {
			tTypeArray[i] = tFlexArray[i];
		}
		return tTypeArray;
	}
}
