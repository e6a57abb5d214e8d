/*
 * Gives BossMotion the motion data for boss 007. AnimeRequestState lists the values used to ask
 * for a motion. AnimeState lists every playable state, including loop, top and paralyse states.
 * The constructor hands the values of both enums, the allowed-transition list, the state pairing
 * table and a null normal table to InitMotionInfoParam, then calls ResetState. GetMotionString
 * turns an AnimeState number into a clip name through m_MotionStringTable. The BS007MOT constants
 * expose selected numbers to boss07Control.
 */
using UnityEngine;

public class boss07Motion : BossMotion
{
	/// <summary>
	/// Request numbers match AnimeState only from 0 to 3 (Invalid to Blast_St). After that they
	/// differ: Blast_Ed is 4 here but 5 in AnimeState, so the two enums must not be mixed.
	/// </summary>
	public enum AnimeRequestState
	{
		Invalid = 0,		///< 無効.
		Idle,				///< 待機.
		Walk,				///< 歩き.
		Blast_St,			///< 極大裂光砲、開始.
		Blast_Ed,			///< 極大裂光砲、終了.
		Valcan_St,			///< 裂光乱射.
		Valcan_Ed,			///< 裂光乱射終了.
		Tornado_St,			///< サイクロン
		Tornado_Fire_St,	///< サイクロン
		Tornado_Ed,			///< サイクロン
		Cyclone_St,			///< 聖空大天聖嵐
		Cyclone_Ed,			///< 聖空大天聖嵐
		Rise_St,			/// 浮上
		Rise_St01,			/// 浮上01
		Rise_Down,			/// 浮上 叩き落とされた時.
		Down_St,			/// 落下.
		Wakeup_St,			/// 再浮上.
		Wakeup_Ed,			/// 再浮上終了
		Die_St,				/// 死亡開始.
		Die_Down,			/// 大墜落.
		Die_Ed,				/// 死亡完了.
		LastAttack_St,		/// 超天聖滅嵐.
		LastAttack_Ed,		/// 超天聖滅嵐.
		Dive_St,				/// 超急降下.
		Dive_Tp,			/// 超急降下.
		Dive_Ed,			/// 超急降下.

		/// <summary>
		/// Max ends the list, and it is still among the values that GetValues passes to
		/// InitMotionInfoParam.
		/// </summary>
		Max,
	}

	/// <summary>
	/// Holds 39 states, from 0 (Invalid) to 38 (Dive_Ed), and each of them has a row in
	/// m_MotionStringTable.
	/// </summary>
	public enum AnimeState
	{
		Invalid = 0,		///< 無効.
		Idle,				///< 待機.
		Walk,				///< 歩き.
		Blast_St,			///< 極大裂光砲、開始.
		Blast_Lp,			///< 極大裂光砲、ループ.
		Blast_Ed,			///< 極大裂光砲、終了.
		Valcan_St,			///< 裂光乱射.
		Valcan_Lp,			///< 裂光乱射ループ.
		Valcan_Ed,			///< 裂光乱射終了.
		Tornado_St,			///< サイクロン
		Tornado_Lp,			///< サイクロン
		Tornado_Fire_St,	///< サイクロン
		Tornado_Fire_Lp,	///< サイクロン
		Tornado_Ed,			///< サイクロン
		Cyclone_St,			///< 聖空大天聖嵐
		Cyclone_Lp,			///< 聖空大天聖嵐
		Cyclone_Ed,			///< 聖空大天聖嵐
		Rise_St,			/// 浮上
		Rise_Lp01,			/// 浮上01
		Rise_Top,			/// 浮上 てっぺんに来たとき.
		Rise_Lp02,			/// 浮上02
		Down_St,			/// 落下.
		Down_Lp,			/// 落下.
		Paralyse,			/// 麻痺.
		Wakeup_St,			/// 再浮上.
		Wakeup_Lp,			/// 再浮上.
		Wakeup_Ed,			/// 再浮上終了
		Die_St,				/// 死亡開始.
		Die_Lp01,			/// 死亡回避行動.
		Die_Lp02,			/// 死亡直前.
		Die_Ed,				/// 死亡完了.
		LastAttack_St,		/// 超天聖滅嵐.
		LastAttack_Lp,		/// 超天聖滅嵐.
		LastAttack_Ed,		/// 超天聖滅嵐.
		Dive_St,				/// 超急降下.
		Dive_Lp01,			/// 超急降下.
		Dive_Tp,			/// 超急降下.
		Dive_Lp02,			/// 超急降下.
		Dive_Ed,			/// 超急降下.
	}
	
	// boss07Control が使うモーション番号(IDOL は AnimeRequestState, 他は MotionStr に渡す AnimeState).
	public const int BS007MOT_IDOL		= (int)AnimeState.Idle;
	public const int BS007MOT_FLY01		= (int)AnimeState.Walk;
	public const int BS007MOT_FLY02		= (int)AnimeState.Rise_Lp02;
	public const int BS007MOT_FLY01_ATK	= (int)AnimeState.Blast_Lp;
	public const int BS007MOT_FLY_ATK	= (int)AnimeState.Dive_Lp01;
	public const int BS007MOT_DOWN		= (int)AnimeState.Down_St;
	public const int BS007MOT_UP		= (int)AnimeState.Rise_St;

	/// <summary>
	/// One row of the name table: an AnimeState number and the clip name that GetMotionString
	/// returns for it.
	/// </summary>
	private struct MotionStringTableData
	{
		public int anmState;
		public string motionName;
		
		public MotionStringTableData(int _anmState, string _motionName)
		{
			anmState = _anmState;
			motionName = _motionName;
		}
	}
	/// <summary>
	/// The rows follow AnimeState order, but lookup matches the stored number, so row order does
	/// not change the result. A repeated number would let the earlier row win.
	/// </summary>
	private MotionStringTableData[] m_MotionStringTable = new MotionStringTableData[]
	{
		new MotionStringTableData((int)AnimeState.Invalid,				"bs007_ftw"),							//無効.
		new MotionStringTableData((int)AnimeState.Idle,					"bs007_ftw"),							//待機.
		new MotionStringTableData((int)AnimeState.Walk,					"bs007_walk"),							//歩き.
		new MotionStringTableData((int)AnimeState.Blast_St,				"bs007_atk_flight_st"),					//超裂光砲、開始.
		new MotionStringTableData((int)AnimeState.Blast_Lp,				"bs007_atk_flight_lp"),					//超裂光砲、ループ.
		new MotionStringTableData((int)AnimeState.Blast_Ed,				"bs007_atk_flight_ed"),					//超裂光砲、終了.
		new MotionStringTableData((int)AnimeState.Valcan_St,			"bs007_atk_vulcan_st"),					//裂光乱射.
		new MotionStringTableData((int)AnimeState.Valcan_Lp,			"bs007_atk_vulcan_lp"),					//裂光乱射ループ.
		new MotionStringTableData((int)AnimeState.Valcan_Ed,			"bs007_atk_vulcan_ed"),					//裂光乱射終了.
		new MotionStringTableData((int)AnimeState.Tornado_St,			"bs007_atk_tornado_st"),				//トルネード
		new MotionStringTableData((int)AnimeState.Tornado_Lp,			"bs007_atk_tornado_lp01"),
		new MotionStringTableData((int)AnimeState.Tornado_Fire_St,		"bs007_atk_tornado_tp"),
		new MotionStringTableData((int)AnimeState.Tornado_Fire_Lp,		"bs007_atk_tornado_lp02"),
		new MotionStringTableData((int)AnimeState.Tornado_Ed,			"bs007_atk_tornado_ed"),
		new MotionStringTableData((int)AnimeState.Cyclone_St,			"bs007_cyclone_st"),					//聖空大天聖嵐
		new MotionStringTableData((int)AnimeState.Cyclone_Lp,			"bs007_cyclone_lp"),
		new MotionStringTableData((int)AnimeState.Cyclone_Ed,			"bs007_cyclone_ed"),
		new MotionStringTableData((int)AnimeState.Rise_St,				"bs007_rise_st"),						// 離陸.
		new MotionStringTableData((int)AnimeState.Rise_Lp01,			"bs007_rise_lp01"),						// 離陸01.
		new MotionStringTableData((int)AnimeState.Rise_Top,				"bs007_rise_tp"),						// 離陸03.
		new MotionStringTableData((int)AnimeState.Rise_Lp02,			"bs007_rise_lp02"),						// 離陸02.
		new MotionStringTableData((int)AnimeState.Down_St,				"bs007_down_st"),						// 落下.
		new MotionStringTableData((int)AnimeState.Down_Lp,				"bs007_down_lp"),						// 落下.
		new MotionStringTableData((int)AnimeState.Paralyse,				"bs007_paralyse"),						// 麻痺.
		new MotionStringTableData((int)AnimeState.Wakeup_St,			"bs007_wakeup_st"),						//再浮上.
		new MotionStringTableData((int)AnimeState.Wakeup_Lp,			"bs007_wakeup_lp"),						//再浮上.
		new MotionStringTableData((int)AnimeState.Wakeup_Ed,			"bs007_wakeup_ed"),						//再浮上終了
		new MotionStringTableData((int)AnimeState.Die_St,				"bs007_finish_st"),						//死亡.
		new MotionStringTableData((int)AnimeState.Die_Lp01,				"bs007_finish_lp01"),
		new MotionStringTableData((int)AnimeState.Die_Lp02,				"bs007_finish_lp02"),
		new MotionStringTableData((int)AnimeState.Die_Ed,				"bs007_finish_ed"),						//終了
		new MotionStringTableData((int)AnimeState.LastAttack_St,		"bs007_last_attack_st"),
		new MotionStringTableData((int)AnimeState.LastAttack_Lp,		"bs007_last_attack_lp"),
		new MotionStringTableData((int)AnimeState.LastAttack_Ed,		"bs007_last_attack_ed"),				//終了
		new MotionStringTableData((int)AnimeState.Dive_St,				"bs007_atk_div_st"),
		new MotionStringTableData((int)AnimeState.Dive_Lp01,			"bs007_atk_div_lp01"),
		new MotionStringTableData((int)AnimeState.Dive_Tp,				"bs007_atk_div_tp"),
		new MotionStringTableData((int)AnimeState.Dive_Lp02,			"bs007_atk_div_lp02"),
		new MotionStringTableData((int)AnimeState.Dive_Ed,				"bs007_atk_div_ed"),					//終了

	};
	
	/// <summary>
	/// Holds 26 AnimeState numbers, one for each AnimeRequestState member except Max and in the
	/// same order. Most entries are the state of the same name; Rise_St01, Rise_Down and Die_Down
	/// line up with Rise_Lp01, Rise_Top and Die_Lp02.
	/// </summary>
	private int[]	_trans_req_state = 
	{
		// 遷移許可.
		(int)AnimeState.Invalid,
		(int)AnimeState.Idle,
		(int)AnimeState.Walk,

		(int)AnimeState.Blast_St,							
		(int)AnimeState.Blast_Ed,							

		(int)AnimeState.Valcan_St,							
		(int)AnimeState.Valcan_Ed,							

		(int)AnimeState.Tornado_St,							
		(int)AnimeState.Tornado_Fire_St,
		(int)AnimeState.Tornado_Ed,	

		(int)AnimeState.Cyclone_St,							
		(int)AnimeState.Cyclone_Ed,							
		
		(int)AnimeState.Rise_St,							
		(int)AnimeState.Rise_Lp01,							
		(int)AnimeState.Rise_Top,

		(int)AnimeState.Down_St,
		
		(int)AnimeState.Wakeup_St,
		(int)AnimeState.Wakeup_Ed,

		(int)AnimeState.Die_St,
		(int)AnimeState.Die_Lp02,
		(int)AnimeState.Die_Ed,

		(int)AnimeState.LastAttack_St,
		(int)AnimeState.LastAttack_Ed,

		(int)AnimeState.Dive_St,
		(int)AnimeState.Dive_Tp,
		(int)AnimeState.Dive_Ed,

	};
	
	/// <summary>
	/// Each row pairs a state with a second state. The second is a loop state in every row except
	/// those for Blast_Ed and Valcan_Ed, which pair with Idle. States without a row, such as
	/// Tornado_Ed or Cyclone_Ed, have no pairing here.
	/// </summary>
	private int[,]	_loop_connect = new int[,]
	{
		// ループ接続.
		{ (int)AnimeState.Blast_St,			(int)AnimeState.Blast_Lp },
		{ (int)AnimeState.Blast_Ed,			(int)AnimeState.Idle },

		{ (int)AnimeState.Down_St,			(int)AnimeState.Down_Lp },	// 落下.

		{ (int)AnimeState.Valcan_St,		(int)AnimeState.Valcan_Lp },
		{ (int)AnimeState.Valcan_Ed,		(int)AnimeState.Idle },

		{ (int)AnimeState.Tornado_St,		(int)AnimeState.Tornado_Lp },
		{ (int)AnimeState.Tornado_Fire_St,	(int)AnimeState.Tornado_Fire_Lp },

		{ (int)AnimeState.Cyclone_St,		(int)AnimeState.Cyclone_Lp },
		
		{ (int)AnimeState.Rise_Top,			(int)AnimeState.Rise_Lp02 },

		{ (int)AnimeState.Wakeup_St,		(int)AnimeState.Wakeup_Lp },

		{ (int)AnimeState.Die_St,			(int)AnimeState.Die_Lp01 },

		{ (int)AnimeState.LastAttack_St,	(int)AnimeState.LastAttack_Lp },

		{ (int)AnimeState.Dive_St,			(int)AnimeState.Dive_Lp01 },
		{ (int)AnimeState.Dive_Tp,			(int)AnimeState.Dive_Lp02 },

	};
	private int[,]	_normal_connect = null ;

	//==============================================================.
	//	初期化.
	//==============================================================.
	public boss07Motion(Animation _animation)
		: base(_animation)
	{
		// C# runs field initialisers before the base constructor, so the tables are already filled
		// when this body hands them over. The (int[]) casts rely on both enums using the default
		// int underlying type.
		System.Array sysState = System.Enum.GetValues(typeof(AnimeRequestState));
		System.Array anmState = System.Enum.GetValues(typeof(AnimeState));
		
		// ResetState comes after this call, so the first motion starts with these tables already
		// passed in.
		InitMotionInfoParam((int[])sysState, (int[])anmState, _trans_req_state, _loop_connect, _normal_connect);
		
		// 初期モーションの再生.
		ResetState();
	}
	
	// motion名の取得.
	protected override string GetMotionString(int _animeState)
	{
		// A linear search over all 39 rows on every call, returning the first row whose number
		// matches.
		foreach (MotionStringTableData data in m_MotionStringTable)
		{
			if (data.anmState == _animeState)
			{
				return data.motionName;
			}
		}
		
		// Reached only for a number outside 0–38, such as 39. It logs and falls back to the clip
		// name that Invalid and Idle also use.
		Debug.Log( "not found!  GetMotionString : [ " + _animeState + " ]" ) ;
		return "bs007_ftw";
	}
}
