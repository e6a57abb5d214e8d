/*
 * Chooses boss actions by weighted random draw. GetActionStateEx buckets the boss-to-target
 * distance into range 0, 1 or 2, sums the rates of the selectable entries in that range's table,
 * and walks the table until the draw is used up. AddActionBlock instead weights each action list
 * by the state_time of the BossStateData whose state matches the list's first state, then pushes
 * every valid step of the winner into a BossStateBlock. The constructor's fail and invalid state
 * numbers mark the fallback action and empty slots.
 */
using UnityEngine;

/// <summary>
/// ボス共通の行動選択機.
/// 行動テーブル(ActionDecide: 距離別の確率付きステート)から1つのステートを選ぶか,
/// 行動リスト(ActionList: 続けて行うステートの並び)から1本選んでステートブロックへ積む.
/// </summary>
public class BossActionDecide
{
	/// <summary>近距離の上限(cm). 行動テーブルの距離 0.</summary>
	public const float SHORT_DIST = 200.0f;
	/// <summary>中距離の上限(cm). 行動テーブルの距離 1. それより遠いと距離 2.</summary>
	public const float MIDDLE_DIST = 400.0f;

	/// <summary>
	/// 行動テーブルの1要素(ステート, 選ばれる確率, 武器グループ).
	/// </summary>
	public class ActionDecide
	{
		public int		StateNo;
		public float	Rate;
		public int		WeaponGrpNo;

		public ActionDecide( int _state_no, float _rate, int _weapon_grp )
		{
			StateNo		= _state_no;
			Rate		= _rate;
			WeaponGrpNo	= _weapon_grp;
		}
	}

	/// <summary>
	/// 行動リスト. 先頭から順に行うステートと武器グループの並び.
	/// </summary>
	public class ActionList
	{
		public int[]	StateNo;
		public int[]	WeaponGrpNo;

		public ActionList( int[] _state_no, int[] _weapon_grp )
		{
			StateNo		= _state_no;
			WeaponGrpNo	= _weapon_grp;
		}

		public int Length { get { return StateNo.Length; } }
	}

	/// <summary>
	/// 選ばれた行動.
	/// </summary>
	public class ActionReturn
	{
		public int ActionState;
		public int WeaponGrpNo;

		public ActionReturn( int _action_state, int _weapon_grp )
		{
			ActionState	= _action_state;
			WeaponGrpNo	= _weapon_grp;
		}
	}

	private int m_FailState;		//!< 失敗ブロック(ターゲット変更)のステート.
	private int m_InvalidState;		//!< 未定義ブロックのステート.

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <param name="_fail_state">何も選べなかった時のステート(ターゲット変更).</param>
	/// <param name="_invalid_state">未定義(空き)を表すステート.</param>
	public BossActionDecide( int _fail_state, int _invalid_state )
	{
		m_FailState		= _fail_state;
		m_InvalidState	= _invalid_state;
	}

	/// <summary>
	/// ターゲットまでの距離で行動テーブルを選び, 確率でステートを1つ決める.
	/// </summary>
	/// <param name="_action">距離別の行動テーブル [距離][要素].</param>
	/// <param name="_transform">ボス.</param>
	/// <param name="_target">ターゲット.</param>
	/// <param name="_change_target">ターゲット変更(失敗ステート)を選んでよいか.</param>
	public ActionReturn GetActionStateEx( ActionDecide[][] _action, Transform _transform, Transform _target, bool _change_target )
	{
		// Starts as the invalid state with no weapon group. Every early return gives this unless
		// the fail state is allowed.
		ActionReturn ret = new ActionReturn( m_InvalidState, -1 );
		if( _action == null || _transform == null || _target == null ){
			return ret;
		}

		int range = GetRange( _transform, _target );
		// A range with no table is treated like an all-zero table: fail state if target change is
		// allowed, otherwise invalid.
		if( range >= _action.Length || _action[range] == null ){
			if( _change_target ){ ret.ActionState = m_FailState; }
			return ret;
		}

		ActionDecide[] table = _action[range];
		float total = 0.0f;
		foreach( ActionDecide act in table ){
			if( IsSelectable( act, _change_target ) ){
				total += act.Rate;
			}
		}
		if( total <= 0.0f ){
			if( _change_target ){ ret.ActionState = m_FailState; }
			return ret;
		}

		// Example: selectable rates 1, 3 and 6 give a total of 10. A draw of 5 becomes 4 after the
		// first entry and 1 after the second, then goes below zero at the third, which is
		// returned. ret is set before the check, so if rounding leaves rand at zero or above, the
		// last selectable entry is returned.
		float rand = Random.value * total;
		foreach( ActionDecide act in table ){
			if( !IsSelectable( act, _change_target ) ){
				continue;
			}
			rand -= act.Rate;
			ret.ActionState = act.StateNo;
			ret.WeaponGrpNo = act.WeaponGrpNo;
			if( rand < 0.0f ){
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// GetActionStateEx のステートだけを返す.
	/// </summary>
	public int GetActionState( ActionDecide[][] _action, Transform _transform, Transform _target, bool _change_target )
	{
		return GetActionStateEx( _action, _transform, _target, _change_target ).ActionState;
	}

	/// <summary>
	/// 行動リストを1本選んでステートブロックへ積む.
	/// リストは先頭ステートの登録値(BossStateData)の重みで選ぶ. 選べなければ失敗ブロックを積む.
	/// </summary>
	/// <param name="_list">距離で絞った行動リスト.</param>
	/// <param name="_state_data">ボスのステート登録データ.</param>
	/// <param name="_block">積み先.</param>
	/// <param name="_target_no">ターゲットの通信番号.</param>
	public void AddActionBlock( ActionList[] _list, BossStateData[] _state_data, BossStateBlock _block, byte _target_no )
	{
		if( _block == null ){
			return;
		}

		ActionList select = SelectList( _list, _state_data );
		int add_count = 0;
		if( select != null ){
			for( int i = 0; i < select.Length; i++ ){
				// Invalid-state slots are skipped. Each kept step keeps its own weapon group, and
				// all steps share _target_no.
				if( select.StateNo[i] == m_InvalidState ){
					continue;
				}
				_block.AddBlock( new BossStateBlock.StateBlockInfo( select.StateNo[i], _target_no, select.WeaponGrpNo[i] ) );
				add_count++;
			}
		}
		// If no list was chosen or all its steps were invalid, one fail-state step with no weapon
		// group is pushed. A call with a non-null block therefore always adds at least one step.
		if( add_count == 0 ){
			_block.AddBlock( new BossStateBlock.StateBlockInfo( m_FailState, _target_no, -1 ) );
		}
	}

	//------------------------------------------------------------------------

	private bool IsSelectable( ActionDecide _act, bool _change_target )
	{
		if( _act == null ){
			return false;
		}
		// The fail state is excluded only when target change is not allowed. Entries with zero or
		// negative rate are never drawn.
		if( !_change_target && _act.StateNo == m_FailState ){
			return false;
		}
		return _act.Rate > 0.0f;
	}

	private int GetRange( Transform _transform, Transform _target )
	{
		float dist = MathUtil.GetCircleDistance( _transform.position, _target.position );
		// Example: 150 cm gives range 0, 200 gives 1 because the test is strict, and 400 or more
		// gives 2.
		if( dist < SHORT_DIST ){
			return 0;
		}
		if( dist < MIDDLE_DIST ){
			return 1;
		}
		return 2;
	}

	private ActionList SelectList( ActionList[] _list, BossStateData[] _state_data )
	{
		if( _list == null || _list.Length == 0 ){
			return null;
		}

		float[] weight = new float[_list.Length];
		float total = 0.0f;
		for( int i = 0; i < _list.Length; i++ ){
			weight[i] = GetStateWeight( _list[i], _state_data );
			total += weight[i];
		}

		// 登録値が無ければ同じ重みで選ぶ.
		if( total <= 0.0f ){
			// Uniform pick when no list has weight; Random.Range with ints excludes the upper
			// bound.
			return _list[Random.Range( 0, _list.Length )];
		}

		float rand = Random.value * total;
		for( int i = 0; i < _list.Length; i++ ){
			rand -= weight[i];
			// Example: weights 0, 2 and 2 with a draw of 1 leave rand at 1, then -1 at the second
			// list, which is returned. If rounding leaves rand non-negative, the last list is
			// returned.
			if( rand < 0.0f && weight[i] > 0.0f ){
				return _list[i];
			}
		}
		return _list[_list.Length - 1];
	}

	private float GetStateWeight( ActionList _list, BossStateData[] _state_data )
	{
		if( _list == null || _list.Length == 0 || _state_data == null ){
			return 0.0f;
		}
		foreach( BossStateData data in _state_data ){
			// Only the list's first state is looked up, and the first matching row's state_time is
			// the weight. A list whose first state has no row weighs 0.
			if( data.state_no == _list.StateNo[0] ){
				return data.state_time;
			}
		}
		return 0.0f;
	}
}
