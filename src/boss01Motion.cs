/*
 * Describes the first boss's animation set for the BossMotion base. AnimeRequestState lists the
 * motions that can be asked for, and AnimeState lists every playable state, including loop and
 * intermediate phases; three tables relate them. The constructor passes both enums and the tables
 * to InitMotionInfoParam and then resets the state. GetMotionString supplies the clip name for
 * each AnimeState.
 */
using UnityEngine;

public class boss01Motion : BossMotion 
{	
	/// <summary>
	/// Max is the last value and has no entry in _trans_req_state.
	/// </summary>
	public enum AnimeRequestState
	{
		Invalid,
		Idle,
		Run,
		Look,
		Punch,
		AreaAttack,
		RocketPunch_St,
		RocketPunch_End,
		BodyPress_St,
		BodyPress_Down,
		BodyPress_End,
		Valcan_St,
		Valcan_End,
		Threat_St,
		Threat_End,
		Jump_St,
		Jump_Down,
		Jump_End,
		Rise_St,
		Rise_Down,
		Down_St,
		Down_End,
		Drop_St,
		Drop_End,
		Drop_WakeUp,
		Bind_St,
		Bind_Down,
		Bind_WakeUp,
		Die_St,
		LastRocketPunch_WakeUp,
		LastRocketPunch_St,
		Damage,

		Max,
	}

	/// <summary>
	/// Includes phases with no request of the same name, such as RocketPunch_Lp, Jump_Up or
	/// Die_End, which appear in the connection tables instead.
	/// </summary>
	public enum AnimeState
	{
		Invalid,
		Idle,
		Run,
		Look,
		Punch,
		AreaAttack,
		RocketPunch_St,
		RocketPunch_Lp,
		RocketPunch_End,
		BodyPress_St,
		BodyPress_Up,
		BodyPress_Down,
		BodyPress_Lp,
		BodyPress_End,
		Valcan_St,
		Valcan_Lp,
		Valcan_End,
		Valcan_Idle,
		Threat_St,
		Threat_Lp,
		Threat_End,
		Jump_St,
		Jump_Up,
		Jump_Top,
		Jump_Down,
		Jump_End,
		Rise_St,
		Rise_Lp1,
		Rise_Top,
		Rise_Lp2,
		Down_St,
		Down_Lp,
		Down_End,
		Drop_St,
		Drop_Lp,
		Drop_End,
		Bind_Lp,
		Die_St,
		Die_End,
		LastRocketPunch_WakeUp,
		LastRocketPunch_St,
		LastRocketPunch_End,
		Damage,
	}

	/// <summary>
	/// Holds one AnimeState for each AnimeRequestState value from Invalid to Damage, in the same
	/// order, so a new request needs an entry inserted at the matching position. Several requests
	/// sit on a different state: Jump_Down's slot holds Jump_Top, Rise_St's holds Rise_Lp1,
	/// Bind_St's holds Bind_Lp, and Drop_WakeUp and Bind_WakeUp both hold Down_End.
	/// </summary>
	private int[] _trans_req_state =
	{
		(int)AnimeState.Invalid,
		(int)AnimeState.Idle,
		(int)AnimeState.Run,
		(int)AnimeState.Look,
		(int)AnimeState.Punch,
		(int)AnimeState.AreaAttack,
		(int)AnimeState.RocketPunch_St,
		(int)AnimeState.RocketPunch_End,
		(int)AnimeState.BodyPress_St,
		(int)AnimeState.BodyPress_Down,
		(int)AnimeState.BodyPress_End,
		(int)AnimeState.Valcan_St,
		(int)AnimeState.Valcan_End,
		(int)AnimeState.Threat_St,
		(int)AnimeState.Threat_End,
		(int)AnimeState.Jump_St,
		(int)AnimeState.Jump_Top,
		(int)AnimeState.Jump_End,
		(int)AnimeState.Rise_Lp1,
		(int)AnimeState.Rise_Top,
		(int)AnimeState.Down_St,
		(int)AnimeState.Down_End,
		(int)AnimeState.Drop_St,
		(int)AnimeState.Drop_End,
		(int)AnimeState.Down_End,
		(int)AnimeState.Bind_Lp,
		(int)AnimeState.Down_St,
		(int)AnimeState.Down_End,
		(int)AnimeState.Die_St,

		(int)AnimeState.LastRocketPunch_WakeUp,
		(int)AnimeState.LastRocketPunch_St,

		(int)AnimeState.Damage,
	};

	/// <summary>
	/// Each row pairs a state with the one it connects to, for example Jump_St with Jump_Up and
	/// Jump_Top with Jump_Down; Drop_End leads into the shared Down_Lp, and Valcan_End leads to
	/// Valcan_Idle.
	/// </summary>
	private int[,] _loop_connect = new int[,]{ 
		{ (int)AnimeState.RocketPunch_St, (int)AnimeState.RocketPunch_End, } ,
		{ (int)AnimeState.Threat_St, (int)AnimeState.Threat_Lp }, 
		
		{ (int)AnimeState.Jump_St, (int)AnimeState.Jump_Up }, 
		{ (int)AnimeState.Jump_Top, (int)AnimeState.Jump_Down }, 
		
		{ (int)AnimeState.Down_St, (int)AnimeState.Down_Lp }, 
		{ (int)AnimeState.Die_St, (int)AnimeState.Die_End }, 
		{ (int)AnimeState.BodyPress_St, (int)AnimeState.BodyPress_Up }, 
		{ (int)AnimeState.BodyPress_Down, (int)AnimeState.BodyPress_Lp }, 
		{ (int)AnimeState.Drop_End, (int)AnimeState.Down_Lp }, 
		{ (int)AnimeState.LastRocketPunch_St, (int)AnimeState.LastRocketPunch_End }, 
		{ (int)AnimeState.Valcan_St, (int)AnimeState.Valcan_Lp }, 
		{ (int)AnimeState.Rise_St, (int)AnimeState.Rise_Lp1 }, 
		{ (int)AnimeState.Rise_Top, (int)AnimeState.Rise_Lp2 }, 
		{ (int)AnimeState.Valcan_End, (int)AnimeState.Valcan_Idle }, 
	};

	/// <summary>
	/// Rows in the same format for Look and Threat_End, both of which connect back to Idle.
	/// </summary>
	private int[,] _normal_connect = new int[,]{
		{ (int)AnimeState.Look, (int)AnimeState.Idle },
		{ (int)AnimeState.Threat_End, (int)AnimeState.Idle }, 
	};

	//=========================================================================
	//	純粋仮想関数を定義する。
	//=========================================================================
	protected override string GetMotionString( int _anim_state )
	{
		// The default clip, also returned for any state without a case below, such as Drop_Lp.
		string str = "bs001_ftw";

		switch( _anim_state )
		{
			case (int)AnimeState.Invalid:
			case (int)AnimeState.Idle:
			case (int)AnimeState.Valcan_Idle:
				str = "bs001_ftw";
				break;
			case (int)AnimeState.Run:
				str = "bs001_wrk";
				break;
			case (int)AnimeState.Look:
				str = "bs001_look";
				break;
			case (int)AnimeState.Punch:
				str = "bs001_atk_punch";
				break;
			case (int)AnimeState.AreaAttack:
				str = "bs001_atk_area";
				break;
			// Several states share one clip: the normal and the last rocket punch use the same
			// start and end clips, Rise_Lp2 and Drop_St share a loop, and Down_St and Drop_End
			// share a start.
			case (int)AnimeState.RocketPunch_St:
			case (int)AnimeState.LastRocketPunch_St:
				str = "bs001_atk_rktpnc_st";
				break;
			case (int)AnimeState.RocketPunch_Lp:
				str = "bs001_atk_rktpnc_lp";
				break;
			case (int)AnimeState.RocketPunch_End:
			case (int)AnimeState.LastRocketPunch_End:
				str = "bs001_atk_rktpnc_ed";
				break;
			case (int)AnimeState.BodyPress_St:				
				str = "bs001_atk_press_st";
				break;
			case (int)AnimeState.BodyPress_Up:
				str = "bs001_atk_press_up";
				break;
			case (int)AnimeState.BodyPress_Down:
				str = "bs001_atk_press_down";
				break;
			case (int)AnimeState.BodyPress_Lp:
				str = "bs001_atk_press_lp";
				break;
			case (int)AnimeState.BodyPress_End:
				str = "bs001_atk_press_ed";
				break;
			case (int)AnimeState.Valcan_St:
				str = "bs001_atk_gun_st";
				break;
			case (int)AnimeState.Valcan_Lp:
				str = "bs001_atk_gun_lp";
				break;
			case (int)AnimeState.Valcan_End:
				str = "bs001_atk_gun_ed";
				break;
			case (int)AnimeState.Threat_St:
				str = "bs001_threat_st";
				break;
			case (int)AnimeState.Threat_Lp:
				str = "bs001_threat_lp";
				break;
			case (int)AnimeState.Threat_End:
				str = "bs001_threat_ed";
				break;
			case (int)AnimeState.Jump_St:
				str = "bs001_st_jump_st";
				break;
			case (int)AnimeState.Jump_Up:
				str = "bs001_st_jump_up";
				break;
			case (int)AnimeState.Jump_Top:
				str = "bs001_st_jump_top";
				break;
			case (int)AnimeState.Jump_Down:
				str = "bs001_st_jump_down";
				break;
			case (int)AnimeState.Jump_End:
				str = "bs001_st_jump_ed";
				break;
			case (int)AnimeState.Rise_St:
				str = "bs001_rise_st";
				break;
			case (int)AnimeState.Rise_Lp1:
				str = "bs001_rise_lp01";
				break;
			case (int)AnimeState.Rise_Top:
				str = "bs001_rise_tp";
				break;
			case (int)AnimeState.Rise_Lp2:
			case (int)AnimeState.Drop_St:
				str = "bs001_rise_lp02";
				break;
			case (int)AnimeState.Down_St:
			case (int)AnimeState.Drop_End:
				str = "bs001_down_st";
				break;
			case (int)AnimeState.Down_Lp:
				str = "bs001_down_lp";
				break;
			case (int)AnimeState.Down_End:
				str = "bs001_down_ed";
				break;
			case (int)AnimeState.Bind_Lp:
				str = "boss01_bind";
				break;
			case (int)AnimeState.Die_St:
				str = "bs001_finish_st";
				break;
			case (int)AnimeState.LastRocketPunch_WakeUp:
				str = "bs001_revive";
				break;
			case (int)AnimeState.Die_End:
				str = "bs001_finish_ed";
				break;
			case (int)AnimeState.Damage:
				str = "bs001_damage";
				break;

		}

		return str;
	}

	//----------コンストラクタ----------
	public boss01Motion( Animation _animation )
	:base( _animation )
	{
		// Enum.GetValues yields the values in ascending order here, and because both enums use int
		// underneath, the arrays can be cast to int[].
		System.Array state_array = System.Enum.GetValues( typeof( AnimeRequestState ) );
		System.Array anim_state = System.Enum.GetValues( typeof( AnimeState ) );

		InitMotionInfoParam( (int[])state_array, (int[])anim_state, _trans_req_state, _loop_connect, _normal_connect );

		ResetState();		
	}
};
