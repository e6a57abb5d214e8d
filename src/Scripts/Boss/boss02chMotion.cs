/*
 * Selects the animation clips for boss 02's child unit on top of BossMotion. The request enum and
 * the state enum share the numbering from Invalid to Damage, and _trans_req_state lists the
 * requests in that order. The constructor passes both enums' values and these tables to
 * InitMotionInfoParam, then resets the base state.
 */
using UnityEngine;

//////////////////////////////////////////////////////////////////////////
//ボス02　クラッシャー子　モーション制御
//////////////////////////////////////////////////////////////////////////
public class boss02chMotion : BossMotion 
{
	//モーション要求
	public enum AnimeRequestState
	{
		Invalid = 0,
		
		Idle,
		Run,
		
		Bullet,
		
		Die_St,
		Die_End,

		Damage,
		
		Max
	}
	
	//現在モーション
	public enum AnimeState
	{
		Invalid = 0,
		
		Idle,
		Run,
		
		Bullet,
		
		Die_St,
		Die_End,

		Damage,
	}

	/// <summary>
	/// Entry i is the request code for the state with value i; the two enums line up one to one.
	/// </summary>
	int[] _trans_req_state =  { 	// state遷移要求、INVALID不正値
		(int)AnimeRequestState.Invalid,
		(int)AnimeRequestState.Idle,
		(int)AnimeRequestState.Run,
		(int)AnimeRequestState.Bullet,
		(int)AnimeRequestState.Die_St,
		(int)AnimeRequestState.Die_End,
		(int)AnimeRequestState.Damage
	};
	int[,] _loop_connect ;		// ループ時
	int[,] _normal_connect ;	// 通常時
	
	//モーションパス
	protected override string GetMotionString( int _anime_state )
	{
		switch( _anime_state )
		{
		case (int)AnimeState.Invalid:
		case (int)AnimeState.Idle:
		case (int)AnimeState.Run:
			// Invalid, Idle and Run all play the same clip, as does any value not listed.
			return "bs002_cld_ftw";
		case (int)AnimeState.Bullet:
			return "bs002_cld_atk";
		case (int)AnimeState.Die_St:
			return "bs002_cld_finish";
		case (int)AnimeState.Die_End:
			return "bs002_cld_finish_end";
		case (int)AnimeState.Damage:
			return "bs002_cld_damage";

		}
		return "bs002_cld_ftw";
	}

	public boss02chMotion( Animation _animation ) : base( _animation ) 
	{
		//モーションのセット・設定
		System.Array requestType = System.Enum.GetValues(typeof(AnimeRequestState));
		System.Array stateType = System.Enum.GetValues(typeof(AnimeState));
		
		InitMotionInfoParam( (int[])requestType, (int[])stateType, _trans_req_state, _loop_connect, _normal_connect );
		
		//共通　親クラス
		ResetState();
	}


}
