using UnityEngine;

/// <summary>
/// ボス004(イグアナ)の行動リスト. 通路を転がって(直進/カーブ/バウンド)から技へつなぐ.
/// バウンドの後はジャンプでスティックへ乗り, ビームを撃つ(コントローラーの遷移).
/// ランクで並びは変わらない.
/// </summary>
public class boss04ActionList : BossActionList
{
	/// <summary>
	/// These ids follow boss04StateDecide.ActionState, so renumbering that enum changes every row
	/// below with it.
	/// </summary>
	private const int BREATH	= (int)boss04StateDecide.ActionState.Breath;
	private const int TAIL		= (int)boss04StateDecide.ActionState.TailStamp;
	private const int STRAIGHT	= (int)boss04StateDecide.ActionState.RollStraight;
	private const int CURVE_L	= (int)boss04StateDecide.ActionState.RollCurve_L;
	private const int CURVE_R	= (int)boss04StateDecide.ActionState.RollCurve_R;
	private const int BOUND_L	= (int)boss04StateDecide.ActionState.RollBound_L;
	private const int BOUND_R	= (int)boss04StateDecide.ActionState.RollBound_R;

	// 武器グループ(BossWepParamListCollection のイグアナ行の group_no)
	private const int W_TAIL = 0, W_BREATH = 1, W_ROLL = 3;

	public boss04ActionList( int _rank )
	{
		// Every row has pattern 0 and range 0, so distance never changes the choice. _rank is only
		// passed through, so every rank gets the same rows. Each roll is paired with W_ROLL, and
		// the follow-up attack with its own group.
		StateListParam[] param = new StateListParam[]
		{
			new StateListParam( _rank, 0, LIFE_FIRST,  0, new int[]{ STRAIGHT, TAIL },   new int[]{ W_ROLL, W_TAIL } ),
			new StateListParam( _rank, 0, LIFE_FIRST,  0, new int[]{ CURVE_L, BREATH },  new int[]{ W_ROLL, W_BREATH } ),
			new StateListParam( _rank, 0, LIFE_FIRST,  0, new int[]{ BOUND_R },          new int[]{ W_ROLL } ),
			new StateListParam( _rank, 0, LIFE_MIDDLE, 0, new int[]{ CURVE_R, TAIL },    new int[]{ W_ROLL, W_TAIL } ),
			new StateListParam( _rank, 0, LIFE_MIDDLE, 0, new int[]{ BOUND_L },          new int[]{ W_ROLL } ),
			new StateListParam( _rank, 0, LIFE_MIDDLE, 0, new int[]{ STRAIGHT, BREATH }, new int[]{ W_ROLL, W_BREATH } ),
			new StateListParam( _rank, 0, LIFE_LAST,   0, new int[]{ BOUND_R },          new int[]{ W_ROLL } ),
			new StateListParam( _rank, 0, LIFE_LAST,   0, new int[]{ CURVE_L, TAIL },    new int[]{ W_ROLL, W_TAIL } ),
		};
		// The boss type is passed here because these rows are written in code rather than read
		// from a parameter collection.
		AnalizeBaseList( param, (int)GameConst.BossType.IGUANA );
	}
}
