/*
 * Turns flat parameter rows into per-life-state, per-range arrays for BossActionDecide. A subclass
 * calls one AnalizeBaseList overload with StateParam rows to fill the three action tables. It
 * calls the other with StateListParam rows and a boss id to fill the three action lists and gather
 * that boss's BossStateData. Results are then read through the public getters, and rows keep their
 * original order within each range bucket.
 */
using UnityEngine;

/// <summary>
/// ボスの行動テーブル/行動リストの基底.
/// ボス毎のステートパラメータ(StateParam / StateListParam)をライフ状態(初期/中期/終盤)と距離(近/中/遠)で振り分ける.
/// </summary>
public class BossActionList
{
	public const int LIFE_FIRST		= 0;	//!< life_state: 初期.
	public const int LIFE_MIDDLE	= 1;	//!< life_state: 中期.
	public const int LIFE_LAST		= 2;	//!< life_state: 終盤.
	/// <summary>
	/// Every table built here has exactly this many range slots, matching BossActionDecide's
	/// distance buckets 0 to 2.
	/// </summary>
	public const int RANGE_NUM		= 3;	//!< 距離の数(近/中/遠).

	/// <summary>
	/// These stay null until the matching AnalizeBaseList overload runs or a subclass sets them.
	/// </summary>
	private BossActionDecide.ActionDecide[][]	m_FirstAction;
	private BossActionDecide.ActionDecide[][]	m_MiddleAction;
	private BossActionDecide.ActionDecide[][]	m_LastAction;

	private BossActionDecide.ActionList[][]		m_FirstList;
	private BossActionDecide.ActionList[][]		m_MiddleList;
	private BossActionDecide.ActionList[][]		m_LastList;

	private BossStateData[]						m_StateData;

	/// <summary>初期状態の行動テーブル [距離][要素].</summary>
	public BossActionDecide.ActionDecide[][] FirstAction
	{
		get { return m_FirstAction; }
		protected set { m_FirstAction = value; }
	}
	/// <summary>中期状態の行動テーブル [距離][要素].</summary>
	public BossActionDecide.ActionDecide[][] MiddleAction
	{
		get { return m_MiddleAction; }
		protected set { m_MiddleAction = value; }
	}
	/// <summary>終盤状態の行動テーブル [距離][要素].</summary>
	public BossActionDecide.ActionDecide[][] LastAction
	{
		get { return m_LastAction; }
		protected set { m_LastAction = value; }
	}

	/// <summary>初期状態の行動リスト [距離][リスト].</summary>
	public BossActionDecide.ActionList[][] FirstList
	{
		get { return m_FirstList; }
		protected set { m_FirstList = value; }
	}
	/// <summary>中期状態の行動リスト [距離][リスト].</summary>
	public BossActionDecide.ActionList[][] MiddleList
	{
		get { return m_MiddleList; }
		protected set { m_MiddleList = value; }
	}
	/// <summary>終盤状態の行動リスト [距離][リスト].</summary>
	public BossActionDecide.ActionList[][] LastList
	{
		get { return m_LastList; }
		protected set { m_LastList = value; }
	}

	/// <summary>ボスのステート登録データ(行動リストの選択に使う).</summary>
	public BossStateData[] StateData
	{
		get { return m_StateData; }
		protected set { m_StateData = value; }
	}

	/// <summary>
	/// ステートパラメータから初期/中期/終盤の行動テーブルを作る.
	/// </summary>
	protected void AnalizeBaseList( StateParam[] _param )
	{
		m_FirstAction	= AnalizeList( _param, LIFE_FIRST );
		m_MiddleAction	= AnalizeList( _param, LIFE_MIDDLE );
		m_LastAction	= AnalizeList( _param, LIFE_LAST );
	}

	/// <summary>
	/// 指定ライフ状態のステートパラメータを距離別の行動テーブルにする.
	/// </summary>
	protected BossActionDecide.ActionDecide[][] AnalizeList( StateParam[] _param, int _life_state )
	{
		// Every range slot gets an array, so a range with no matching rows yields an empty array
		// rather than null. Rows whose life_state or range fall outside 0 to 2 are left out.
		// Example: two rows with life 1 and range 2 both land in ret[2] for _life_state 1, in row
		// order.
		BossActionDecide.ActionDecide[][] ret = new BossActionDecide.ActionDecide[RANGE_NUM][];
		for( int range = 0; range < RANGE_NUM; range++ ){
			FlexArray<BossActionDecide.ActionDecide> work = new FlexArray<BossActionDecide.ActionDecide>();
			foreach( StateParam param in _param ){
				if( param.life_state == _life_state && param.range == range ){
					// random_num becomes the draw rate, so rows with a rate of 0 or less are kept
					// but never drawn.
					work.PushBack( new BossActionDecide.ActionDecide( param.state_no, param.random_num, param.weapon_grp ) );
				}
			}
			ret[range] = new BossActionDecide.ActionDecide[work.length];
			for( int i = 0; i < work.length; i++ ){
				ret[range][i] = work[i];
			}
		}
		return ret;
	}

	/// <summary>
	/// ステートリストから初期/中期/終盤の行動リストを作り, ボスのステート登録データを集める.
	/// </summary>
	/// <param name="_param">ステートリスト.</param>
	/// <param name="_boss_id">BossStateDataCollection のボスID.</param>
	protected void AnalizeBaseList( StateListParam[] _param, int _boss_id )
	{
		m_FirstList		= AnalizeList( _param, LIFE_FIRST );
		m_MiddleList	= AnalizeList( _param, LIFE_MIDDLE );
		m_LastList		= AnalizeList( _param, LIFE_LAST );

		// Collects every BossStateDataCollection row whose boss_id matches, in table order. With
		// no match StateData is an empty array, and list selection falls back to equal weights.
		FlexArray<BossStateData> data = new FlexArray<BossStateData>();
		for( int i = 0; i < BossStateDataCollection.GetCount(); i++ ){
			BossStateData work = BossStateDataCollection.Get( i );
			if( work.boss_id == _boss_id ){
				data.PushBack( work );
			}
		}
		m_StateData = new BossStateData[data.length];
		for( int i = 0; i < data.length; i++ ){
			m_StateData[i] = data[i];
		}
	}

	/// <summary>
	/// 指定ライフ状態のステートリストを距離別の行動リストにする.
	/// </summary>
	protected BossActionDecide.ActionList[][] AnalizeList( StateListParam[] _param, int _life_state )
	{
		BossActionDecide.ActionList[][] ret = new BossActionDecide.ActionList[RANGE_NUM][];
		for( int range = 0; range < RANGE_NUM; range++ ){
			FlexArray<BossActionDecide.ActionList> work = new FlexArray<BossActionDecide.ActionList>();
			foreach( StateListParam param in _param ){
				if( param.life_state == _life_state && param.range == range ){
					// The list keeps the row's state_no and weapon_grp array references rather
					// than copies of them.
					work.PushBack( new BossActionDecide.ActionList( param.state_no, param.weapon_grp ) );
				}
			}
			ret[range] = new BossActionDecide.ActionList[work.length];
			for( int i = 0; i < work.length; i++ ){
				ret[range][i] = work[i];
			}
		}
		return ret;
	}
}
