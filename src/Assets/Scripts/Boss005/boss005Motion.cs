/*
 * Defines Boss005's animation request and state enums, the tables that link them, and a clip name
 * for each state. The constructor passes both enum value lists and the tables to the base
 * BossMotion through InitMotionInfoParam, then resets the state. The GetMotionString override
 * turns a state number into an animation clip name.
 */
using System;

/// <summary>
/// Boss005のアニメーション制御クラス
/// </summary>
public class boss05Motion : BossMotion {
	/// <summary>
	/// Values requested from outside; they are fewer than the AnimeState values because loop and
	/// transition states have no request.
	/// </summary>
	public enum AnimeRequestState {
	    Invalid      = 0,
		Idle         = 1,
		Run          = 2,
		Down_St      = 3, // ダウン開始
		Down_Ed      = 4, // ダウン終了
		Bind_St      = 5, // バインド開始
		Bind_Ed      = 6, // バインド終了
		Die_St       = 7,
		Charge_St    = 8, // 突進攻撃開始
		Charge_Ed    = 9, 
		Laser_St     = 10,// レーザー
		Laser_Lp     = 11,
		Laser_Ed     = 12,
		Flame_St     = 13,// 火炎
		Flame_Ed     = 14,
		Cannon_St    = 15,// スプレー
		Cannon_Ed    = 16,
		LastAttack_St  = 17,
		LastAttack_Ed  = 18,
		Turn_L       = 19,
		Turn_R       = 20,
		Max          = 21,
	}
	/// <summary>
	/// Concrete animation states, each with its own clip in GetMotionString.
	/// </summary>
	public enum AnimeState {
		Invalid = 0,
		Idle = 1,
		Run = 2,
		Down_St = 3,
		Down_Lp = 4,
		Down_Ed = 5,
		Bind_St = 6,
		Bind_Lp = 7,
		Bind_Ed = 8,
		Die_St = 9,
		Die_End = 10,
		Charge_St = 11,
		Charge_Lp = 12,
		Charge_Ed = 13,
		Laser_St = 14,
		Laser_Lp01 = 15,
		Laser_Tp = 16,
		Laser_Lp02 = 17,
		Laser_Ed = 18,
		Flame_St = 19,
		Flame_Lp = 20,
		Flame_Ed = 21,
		Cannon_St = 22,
		Cannon_Lp = 23,
		Cannon_Ed = 24,
		LastAttack_St = 25,
		LastAttack_Lp = 26,
		LastAttack_Ed	= 27,
		Turn_L		= 28,
		Turn_R		= 29,
	}

	/// <summary>
	/// Indexed by AnimeRequestState value, so the order must match that enum: 21 entries for values
	/// 0 to 20, with no entry for Max. For example, request Down_Ed (4) gives AnimeState.Down_Ed
	/// (5), and request Laser_Lp (11) gives Laser_Tp (16), not a loop state.
	/// </summary>
	int[] _trans_req_state = new int[]{
		(int)AnimeState.Invalid,
		(int)AnimeState.Idle,
		(int)AnimeState.Run,
		(int)AnimeState.Down_St,
		(int)AnimeState.Down_Ed,
		(int)AnimeState.Bind_St,
		(int)AnimeState.Bind_Ed,
		(int)AnimeState.Die_St,
		(int)AnimeState.Charge_St,
		(int)AnimeState.Charge_Ed,
		(int)AnimeState.Laser_St,
		(int)AnimeState.Laser_Tp,
		(int)AnimeState.Laser_Ed,
		(int)AnimeState.Flame_St,
		(int)AnimeState.Flame_Ed,
		(int)AnimeState.Cannon_St,
		(int)AnimeState.Cannon_Ed,
		(int)AnimeState.LastAttack_St,
		(int)AnimeState.LastAttack_Ed,
		(int)AnimeState.Turn_L,
		(int)AnimeState.Turn_R,
	};

	/// <summary>
	/// Rows of two AnimeState values passed to the base class: each start state is paired with its
	/// Lp state, and the charge, laser, flame, cannon and turn end states are paired with Idle.
	/// Down_Ed, Bind_Ed, Die_St, LastAttack_Ed, Idle and Run have no row.
	/// </summary>
	int[,] _loop_connect = new int[,] {
		{ (int)AnimeState.Down_St , (int)AnimeState.Down_Lp },
		{ (int)AnimeState.Bind_St , (int)AnimeState.Bind_Lp },
		{ (int)AnimeState.Charge_St , (int)AnimeState.Charge_Lp },
		{ (int)AnimeState.Charge_Ed , (int)AnimeState.Idle },
		{ (int)AnimeState.Laser_St , (int)AnimeState.Laser_Lp01 } ,
		{ (int)AnimeState.Laser_Tp , (int)AnimeState.Laser_Lp02 } ,
		{ (int)AnimeState.Laser_Ed , (int)AnimeState.Idle } ,
		{ (int)AnimeState.Flame_St , (int)AnimeState.Flame_Lp } ,
		{ (int)AnimeState.Flame_Ed , (int)AnimeState.Idle } ,
		{ (int)AnimeState.Cannon_St , (int)AnimeState.Cannon_Lp } ,
		{ (int)AnimeState.Cannon_Ed , (int)AnimeState.Idle } ,
		{ (int)AnimeState.LastAttack_St , (int)AnimeState.LastAttack_Lp } ,
		{ (int)AnimeState.Turn_L , (int)AnimeState.Idle } ,
		{ (int)AnimeState.Turn_R , (int)AnimeState.Idle } ,
	};

	/// <summary>
	/// Passed to InitMotionInfoParam as null, so no second connection table is given.
	/// </summary>
	int[,] _normal_connect = null;

	public boss05Motion( UnityEngine.Animation _animation ) : base( _animation ) {
		Array reqEnum	= Enum.GetValues( typeof( AnimeRequestState ) );
		Array stateEnum	= Enum.GetValues( typeof( AnimeState ) );

		// The (int[]) casts rely on the CLR letting an array of an int-backed enum be viewed as
		// int[]. The tables must be set before this call because field initializers run before the
		// constructor body.
		InitMotionInfoParam( (int[])reqEnum , (int[])stateEnum , _trans_req_state , _loop_connect , _normal_connect );

		ResetState();
	}

	/// <summary>
	/// Unmatched values fall back to the initial "bs005_ftw", the same clip as Idle and Invalid.
	/// Bind_St and Bind_Ed reuse the down start and end clips; only Bind_Lp has its own clip.
	/// </summary>
	protected override string GetMotionString( int _anime_state ){
		string state = "bs005_ftw";

		switch( (AnimeState)_anime_state ) {
		case AnimeState.Invalid:
		case AnimeState.Idle:	state = "bs005_ftw";	break;
		case AnimeState.Run:	state = "bs005_wrk";	break;

		case AnimeState.Down_St: state = "bs005_down_st"; break;
		case AnimeState.Down_Lp: state = "bs005_down_lp"; break;
		case AnimeState.Down_Ed: state = "bs005_down_ed"; break;

		case AnimeState.Bind_St: state = "bs005_down_st"; break;
		case AnimeState.Bind_Lp: state = "bs005_paralyse"; break;
		case AnimeState.Bind_Ed: state = "bs005_down_ed"; break;			
			
		case AnimeState.Die_St:  state = "bs005_finish_st"; break;
		case AnimeState.Die_End: state = "bs005_finish_ed"; break;

		case AnimeState.Charge_St: state = "bs005_atk_run_st"; break;
		case AnimeState.Charge_Lp: state = "bs005_atk_run_lp"; break;
		case AnimeState.Charge_Ed: state = "bs005_atk_run_ed"; break;

		case AnimeState.Laser_St:   state = "bs005_atk_laser_st"; break;
		case AnimeState.Laser_Lp01: state = "bs005_atk_laser_lp01"; break;
		case AnimeState.Laser_Tp:   state = "bs005_atk_laser_tp"; break;
		case AnimeState.Laser_Lp02: state = "bs005_atk_laser_lp02"; break;
		case AnimeState.Laser_Ed:   state = "bs005_atk_laser_ed"; break;
		
		case AnimeState.Flame_St: state = "bs005_atk_flame_st"; break;
		case AnimeState.Flame_Lp: state = "bs005_atk_flame_lp"; break;
		case AnimeState.Flame_Ed: state = "bs005_atk_flame_ed"; break;
			
		case AnimeState.Cannon_St: state = "bs005_atk_canon_st"; break;
		case AnimeState.Cannon_Lp: state = "bs005_atk_canon_lp"; break;
		case AnimeState.Cannon_Ed: state = "bs005_atk_canon_ed"; break;
		
		case AnimeState.LastAttack_St: state = "bs005_all_range_st"; break;
		case AnimeState.LastAttack_Lp: state = "bs005_all_range_lp"; break;
		case AnimeState.LastAttack_Ed: state = "bs005_all_range_ed"; break;
		
		case AnimeState.Turn_L:		state = "bs005_turn_left";	break;
		case AnimeState.Turn_R:		state = "bs005_turn_right";	break;
		}		
		return state;
	}
}
