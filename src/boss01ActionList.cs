/// <summary>
/// ボス01(ゴリラ)の行動テーブル.
/// Boss001StateParamCollection から, ランク毎に通常行動(初期/中期/終盤)とギミック中の行動を作る.
/// </summary>
public class boss01ActionList : BossActionList
{
	//! ステートパターン: 通常行動.
	private const int STATE_PATTERN_NORMAL	= 0;
	//! ステートパターン: ギミック(足場)に乗っている間の行動.
	private const int STATE_PATTERN_GIMMICK	= 1;

	private BossActionDecide.ActionDecide[][] m_GimmickAction;

	public boss01ActionList( int _rank )
	{
		// Only the normal-pattern rows go in here. The gimmick rows are kept apart and built on
		// their own below.
		AnalizeBaseList( GetParamArray( _rank, STATE_PATTERN_NORMAL ) );

		// ギミック中はライフ状態によらず同じ行動.
		m_GimmickAction = AnalizeList( GetParamArray( _rank, STATE_PATTERN_GIMMICK ), LIFE_FIRST );
	}

	/// <summary>
	/// ギミック(足場)に乗っている間の行動テーブル [距離][要素].
	/// </summary>
	public BossActionDecide.ActionDecide[][] GetGimmickAction()
	{
		return m_GimmickAction;
	}

	/// <summary>
	/// Copies the rows that match both rank and pattern, in collection order. A rank with no
	/// matching rows gives an empty array, not null.
	/// </summary>
	private StateParam[] GetParamArray( int _rank, int _pattern )
	{
		FlexArray<StateParam> work = new FlexArray<StateParam>();
		for( int i = 0; i < Boss001StateParamCollection.GetCount(); i++ ){
			Boss001StateParam param = Boss001StateParamCollection.Get( i );
			if( param.boss_rank != _rank ){
				continue;
			}
			if( param.state_pattern != _pattern ){
				continue;
			}
			work.PushBack( new StateParam( param.boss_rank, param.state_pattern, param.life_state, param.range, param.state_no, param.random_num, param.weapon_grp ) );
		}

		StateParam[] ret = new StateParam[work.length];
		for( int i = 0; i < work.length; i++ ){
			ret[i] = work[i];
		}
		return ret;
	}
}
