/*
 * Drives boss 08's animation as a table-driven state machine on top of BossMotion.
 * AnimeRequestState lists the states callers can request, and AnimeState lists the states actually
 * played. _trans_req_state turns a request into a played state, and _loop_connect names the state
 * that follows selected states. GetMotionString turns a played state into an animation clip name.
 * The constructor hands the enum values and these tables to the base class through
 * InitMotionInfoParam, then resets the state.
 */
using UnityEngine;
using System;

public class boss08Motion : BossMotion
{
	// Effect用アニメステート
	public enum AnimeState
	{
		/// <summary>
		/// Values are ints counting from 0 in declaration order; they appear in the tables below
		/// and select clips in GetMotionString, so inserting a member shifts every later value.
		/// </summary>
		Invalid = 0,
		Idle,
		Run,
		Down_St,
		Down_Lp,
		Down_End,
		Bind_Lp,
		Die_St,
		Damage,
		Missile_St,
		Missile_Lp,
		Missile_Ed,

		Shot_Cannon_Start,
		Shot_Cannon_Loop,
		Shot_Cannon_End,

		Shot_Missile_Start,
		Shot_Missile_Loop,
		Shot_Missile_End,

		Attack_Needle_Start,
		Attack_Needle_Loop,
		Attack_Needle_End,

		Attack_FlashBomb_Chg_Start,
		Attack_FlashBomb_Chg_Loop,
		Attack_FlashBomb_Chg_End,

		Attack_FlashBomb_Start,
		Attack_FlashBomb_Loop,
		Attack_FlashBomb_End,

		LastAttack_St,
		LastAttack_End,
		SetGenerator_St,
		CollectGenerator_St,
	}

	// Animation state
	public enum AnimeRequestState
	{
		/// <summary>
		/// Each value is a position in _trans_req_state, so this order must match that array entry
		/// for entry; Max has no entry there.
		/// </summary>
		Invalid = 0,
		Idle,
		Run,
		Down_St,
		Down_End,
		Bind_St,
		Bind_Down,
		Bind_WakeUp,
		Die_St,
		Damage,
		Shot_Cannon_Start,
		Shot_Cannon_Loop,
		Shot_Cannon_End,

		Shot_Missile_Start,
		Shot_Missile_Loop,
		Shot_Missile_End,

		Attack_Needle_Start,
		Attack_Needle_Loop,
		Attack_Needle_End,

		Attack_FlashBomb_Chg_Start,
		Attack_FlashBomb_Chg_End,

		Attack_FlashBomb_Start,
		Attack_FlashBomb_End,

		LastAttack_St,
		SetGenerator_St,
		CollectGenerator_St,
		Max,
	}

	private int[,] _normal_connect;
	/// <summary>
	/// The entry at position n is the played state for the request whose value is n. Several
	/// requests share states: Bind_St (5) plays Bind_Lp, Bind_Down (6) plays Down_St and
	/// Bind_WakeUp (7) plays Down_End.
	/// </summary>
	private int[] _trans_req_state =
	{	(int)AnimeState.Invalid,
		(int)AnimeState.Idle,
		(int)AnimeState.Run,
		(int)AnimeState.Down_St,
		(int)AnimeState.Down_End,
		(int)AnimeState.Bind_Lp,
		(int)AnimeState.Down_St,
		(int)AnimeState.Down_End,
		(int)AnimeState.Die_St,
		(int)AnimeState.Damage,
		(int)AnimeState.Shot_Cannon_Start,
		(int)AnimeState.Shot_Cannon_Loop,
		(int)AnimeState.Shot_Cannon_End,
		(int)AnimeState.Shot_Missile_Start,
		(int)AnimeState.Shot_Missile_Loop,
		(int)AnimeState.Shot_Missile_End,
		(int)AnimeState.Attack_Needle_Start,
		(int)AnimeState.Attack_Needle_Loop,
		(int)AnimeState.Attack_Needle_End,
		(int)AnimeState.Attack_FlashBomb_Chg_Start,
		(int)AnimeState.Attack_FlashBomb_Chg_End,
		(int)AnimeState.Attack_FlashBomb_Start,
		(int)AnimeState.Attack_FlashBomb_End,
		(int)AnimeState.LastAttack_St,
		(int)AnimeState.SetGenerator_St,
		(int)AnimeState.CollectGenerator_St,
	};

	/// <summary>
	/// Each row pairs a state with its follow-on state; for example, Down_St leads to Down_Lp and
	/// Attack_FlashBomb_End returns to Idle. States without a row have no follow-on listed here.
	/// </summary>
	private int[,] _loop_connect = new int[,]
	{
		{(int)AnimeState.Shot_Cannon_Start, (int)AnimeState.Shot_Cannon_Loop},
		{(int)AnimeState.Down_St, (int)AnimeState.Down_Lp},
		{(int)AnimeState.Down_End, (int)AnimeState.Idle},
		{(int)AnimeState.CollectGenerator_St, (int)AnimeState.Idle},
		{(int)AnimeState.Attack_FlashBomb_Chg_Start, (int)AnimeState.Attack_FlashBomb_Chg_Loop},
		{(int)AnimeState.Attack_FlashBomb_Start, (int)AnimeState.Attack_FlashBomb_Loop},
		{(int)AnimeState.Attack_FlashBomb_End, (int)AnimeState.Idle},
		{(int)AnimeState.LastAttack_St, (int)AnimeState.LastAttack_End},
	};

	public boss08Motion(Animation _animation) : base(_animation)
	{
		// Enum.GetValues returns enum-typed arrays; the casts to int[] below work because both
		// enums have int as their underlying type.
		Array arr_anime_action = Enum.GetValues(typeof(AnimeRequestState));
		Array arr_anime_state = Enum.GetValues(typeof(AnimeState));
		
		InitMotionInfoParam((int[])arr_anime_action, (int[])arr_anime_state, _trans_req_state, _loop_connect, _normal_connect);
		// Called only after InitMotionInfoParam, once the tables are in place.
		ResetState();
	}

	protected override string GetMotionString(int _anime_state)
	{
		// Every AnimeState value has a case below, so this default only applies to ints outside
		// the enum.
		string ret = "bs008_ftw";
		switch((AnimeState)_anime_state){
		case AnimeState.Invalid:
		case AnimeState.Idle: ret = "bs008_ftw"; break;
		case AnimeState.Run: ret = "bs008_ftw"; break;
		case AnimeState.Down_St: ret = "bs008_down_st"; break;
		case AnimeState.Down_Lp: ret = "bs008_down_lp"; break;
		case AnimeState.Down_End: ret = "bs008_down_ed"; break;
		case AnimeState.Bind_Lp: ret = "bs008_paralyse"; break;
		// Dying reuses the down-start clip.
		case AnimeState.Die_St: ret = "bs008_down_st";break;
		case AnimeState.Damage: ret = "bs008_damage"; break;
			
		case AnimeState.Missile_St: ret = "bs008_atk_missile_st";break;
		case AnimeState.Missile_Lp: ret = "bs008_atk_missile_lp";break;
		case AnimeState.Missile_Ed: ret = "bs008_atk_missile_ed"; break;

		case AnimeState.Shot_Cannon_Start: ret = "bs008_atk_canon_st"; break;
		case AnimeState.Shot_Cannon_Loop: ret = "bs008_atk_canon_lp"; break;
		case AnimeState.Shot_Cannon_End: ret = "bs008_atk_canon_ed"; break;

		case AnimeState.Shot_Missile_Start: ret = "bs008_atk_missile_st"; break;
		case AnimeState.Shot_Missile_Loop: ret = "bs008_atk_missile_lp"; break;
		case AnimeState.Shot_Missile_End: ret = "bs008_atk_missile_ed"; break;
			
		case AnimeState.Attack_Needle_Start: ret = "bs008_atk_needle_st"; break;
		case AnimeState.Attack_Needle_Loop: ret = "bs008_atk_needle_lp"; break;
		case AnimeState.Attack_Needle_End: ret = "bs008_atk_needle_ed"; break;

		// Both flash bomb phases, charge and fire, reuse the missile start, loop and end clips.
		case AnimeState.Attack_FlashBomb_Chg_Start: ret = "bs008_atk_missile_st"; break;
		case AnimeState.Attack_FlashBomb_Chg_Loop: ret = "bs008_atk_missile_lp"; break;
		case AnimeState.Attack_FlashBomb_Chg_End: ret = "bs008_atk_missile_ed"; break;

		case AnimeState.Attack_FlashBomb_Start: ret = "bs008_atk_missile_st"; break;
		case AnimeState.Attack_FlashBomb_Loop: ret = "bs008_atk_missile_lp"; break;
		case AnimeState.Attack_FlashBomb_End: ret = "bs008_atk_missile_ed"; break;

		case AnimeState.LastAttack_St: ret = "bs008_finish_st"; break;
		case AnimeState.LastAttack_End: ret = "bs008_finish_ed"; break;
		// Setting and collecting the generator play the same clip.
		case AnimeState.SetGenerator_St: ret = "bs008_generator_recovery"; break;
		case AnimeState.CollectGenerator_St: ret = "bs008_generator_recovery"; break;
		}

		return ret;
	}
}
