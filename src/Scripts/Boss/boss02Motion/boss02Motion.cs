/*
 * Describes the boss's animation set for BossMotion. The constructor hands over all request and
 * state values plus three tables, then resets the state. _trans_req_state pairs each request with
 * the state it starts, and the two connection tables pair a state with the state that follows it.
 * GetMotionString names the clip played for a state, and several states share one clip.
 */
using UnityEngine;

public class boss02Motion : BossMotion
{
	public enum AnimeRequestState
	{
		Invalid = 0,
		Idle,
		UnderIdle,
		Run,
		WaitUp_St,
		WaitUp_End,
		Tackle,
		Gatling_Stup,
		Gatling_St,
		Gatling_End,
		Beam_St,
		Beam_End,
		Die_St,
		Die_Stup,
		Damage_St,
		Damage_End,
		Rise_St,
		Rise_Down,
		Down_St,
		Down_End,
		Bind_St,
		Bind_End,
		ChildSet_Stup,
		ChildSet_St,
		ChildSet_End,
		ChildCollect_St,
		ChildCollect_End,
		Max
		
	}
	
	public enum AnimeState
	{
		Invalid = 0,
		Idle,
		UnderIdle,
		Run,
		WaitUp_St,
		WaitUp_Lp,
		WaitUp_End,
		Tackle,
		Gatling_Stup,
		Gatling_St,
		Gatling_Lp,
		Gatling_End,
		Gatling_EndDown,
		Beam_St,
		Beam_Lp,		
		Beam_End,		
		Die_St,
		Die_Stup,
		Die_End,
		Damage_St,		
		Damage_End,		
		Rise_St,
		Rise_Lp1,
		Rise_Top,
		Rise_Lp2,
		Down_St,
		Down_Lp,
		Down_End,	
		Bind_St,
		Bind_Lp,
		Bind_End,	
		ChildSet_Stup,	
		ChildSet_St,
		ChildSet_End,	
		ChildCollect_St,
		ChildCollect_Lp,
		ChildCollect_End	
		
	}
	
	
	/// <summary>
	/// Entries line up by position with AnimeRequestState values 0 to 26, so a new request needs an
	/// entry at the same position. For example, position 16, Rise_St, holds Rise_Lp1, and position
	/// 17, Rise_Down, holds Rise_Top.
	/// </summary>
	private int[] _trans_req_state = 
	{
		 (int)AnimeState.Invalid
		,(int)AnimeState.Idle
		,(int)AnimeState.UnderIdle
		,(int)AnimeState.Run
		,(int)AnimeState.WaitUp_St
		,(int)AnimeState.WaitUp_End
		,(int)AnimeState.Tackle
		
		,(int)AnimeState.Gatling_Stup
		,(int)AnimeState.Gatling_St
		,(int)AnimeState.Gatling_End
		,(int)AnimeState.Beam_St
		,(int)AnimeState.Beam_End
		,(int)AnimeState.Die_St
		,(int)AnimeState.Die_Stup
		,(int)AnimeState.Damage_St
		,(int)AnimeState.Damage_End
		
		,(int)AnimeState.Rise_Lp1
		,(int)AnimeState.Rise_Top
		,(int)AnimeState.Down_St
		,(int)AnimeState.Down_End
		,(int)AnimeState.Bind_St
		,(int)AnimeState.Bind_End
		
		,(int)AnimeState.ChildSet_Stup
		,(int)AnimeState.ChildSet_St
		,(int)AnimeState.ChildSet_End
		,(int)AnimeState.ChildCollect_St
		,(int)AnimeState.ChildCollect_End
	};

	/// <summary>
	/// Each row is {state, following state}; Gatling_Stup goes back to Idle, while Down_End and
	/// Bind_End both settle in UnderIdle.
	/// </summary>
	private int[,] _loop_connect =
	{
		 {(int)AnimeState.Gatling_Stup,(int)AnimeState.Idle}
		,{(int)AnimeState.Gatling_St,(int)AnimeState.Gatling_Lp}
		,{(int)AnimeState.Beam_St,(int)AnimeState.Beam_Lp}
		,{(int)AnimeState.Die_St,(int)AnimeState.Die_End}
		,{(int)AnimeState.ChildCollect_St,(int)AnimeState.ChildCollect_Lp}
		,{(int)AnimeState.Rise_Top,(int)AnimeState.Rise_Lp2}
		,{(int)AnimeState.Down_St,(int)AnimeState.Down_Lp}
		,{(int)AnimeState.Down_End,(int)AnimeState.UnderIdle}
		,{(int)AnimeState.Bind_St,(int)AnimeState.Bind_Lp}
		,{(int)AnimeState.Bind_End,(int)AnimeState.UnderIdle}

		,{(int)AnimeState.WaitUp_St,(int)AnimeState.WaitUp_Lp}
	};
	
	/// <summary>
	/// Die_Stup leads into Die_St and ChildSet_Stup into ChildSet_St.
	/// </summary>
	private int[,] _normal_connect =
	{
		 {(int)AnimeState.Die_Stup,(int)AnimeState.Die_St}
		,{(int)AnimeState.ChildSet_Stup,(int)AnimeState.ChildSet_St}


	};
	
	public boss02Motion(Animation _animation) : base(_animation)
	{
		// Enum.GetValues lists values in ascending order, and the casts to int[] hold because both
		// enums use int as their underlying type.
		System.Array	request_state = System.Enum.GetValues(typeof(AnimeRequestState));
		System.Array	anime_state = System.Enum.GetValues(typeof(AnimeState));
		
		InitMotionInfoParam((int[])request_state,(int[])anime_state,_trans_req_state,_loop_connect,_normal_connect);
		
		ResetState();
	}
	
	protected override string GetMotionString(int _anime_state)
	{
		// Default clip for any state without a case, such as WaitUp_Lp; Invalid, Idle and
		// ChildCollect_Lp also use it explicitly.
		string	tString = "bs002_ftw";
		
		switch((AnimeState)_anime_state){
			
		case AnimeState.Invalid:
		case AnimeState.Idle:
		case AnimeState.ChildCollect_Lp:	tString = "bs002_ftw";			break;		
		case AnimeState.UnderIdle:		tString = "bs002_ftw_under";	break;			
		case AnimeState.Run:			tString = "bs002_wrk";			break;
		case AnimeState.Tackle:			tString = "bs002_atk_press";	break;	
			
		// These five start-up states share the bs002_up clip.
		case AnimeState.WaitUp_St:
		case AnimeState.Gatling_Stup:
		case AnimeState.Die_Stup:
		case AnimeState.ChildSet_Stup:
		case AnimeState.ChildCollect_St:	tString = "bs002_up";			break;

		case AnimeState.Gatling_St:		tString = "bs002_atk_gatling_st";	break;	
		case AnimeState.Gatling_Lp:		tString = "bs002_atk_gatling_lp";	break;	
		case AnimeState.Gatling_End:	tString = "bs002_div";			break;

			
		// Together with Gatling_End above, these five states share bs002_div.
		case AnimeState.WaitUp_End:
		case AnimeState.Gatling_EndDown:
		case AnimeState.Damage_End:
		case AnimeState.ChildSet_End:
		case AnimeState.ChildCollect_End:	tString = "bs002_div";			break;
			
		case AnimeState.Beam_St:		tString = "bs002_atk_beam_st";	break;	
		case AnimeState.Beam_Lp:		tString = "bs002_atk_beam_lp";	break;
		case AnimeState.Beam_End:		tString = "bs002_atk_beam_end";	break;

		case AnimeState.Die_St:			tString = "bs002_finish_st";	break;
		case AnimeState.Die_End:		tString = "bs002_finish_end";	break;

		case AnimeState.Damage_St:		tString = "bs002_damage";		break;
			
		case AnimeState.Rise_St:		tString = "bs002_rise_st";		break;
		case AnimeState.Rise_Lp1:		tString = "bs002_rise_lp01";	break;	
		case AnimeState.Rise_Top:		tString = "bs002_rise_tp";		break;	
		case AnimeState.Rise_Lp2:		tString = "bs002_rise_lp02";	break;	
			
		// Down_St and Bind_St share bs002_down_st, and Down_End and Bind_End share bs002_down_ed,
		// so down and bind differ only in their middle clip.
		case AnimeState.Down_St:
		case AnimeState.Bind_St:
			tString = "bs002_down_st";		break;
			
		case AnimeState.Down_Lp:		tString = "bs002_down_lp";		break;
		case AnimeState.Down_End:
		case AnimeState.Bind_End:		tString = "bs002_down_ed";		break;

		case AnimeState.Bind_Lp:		tString = "bs002_bind";			break;
			
		case AnimeState.ChildSet_St:	tString = "bs002_set_cld";		break;
		}
		
		return(tString);
	}
	


}
