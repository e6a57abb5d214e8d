/// <summary>
/// プレイヤーの基礎パラメータ
/// </summary>
[System.Serializable]
public sealed class PlayerBaseParam
{
	//
	//　列挙変数
	//
	public enum Job
	{
		/// <summary>
		/// The stored job is a direct cast of CharacterData.job, so reordering these entries
		/// changes which job a stored number means. Max only counts the entries. Invalid and Max
		/// match no case in the getters below, so they get each getter's fixed default.
		/// </summary>
		Invalid = 0,
		Vanguard,
		Jaganote,
		Scout,
		Strider,
		Max,
	}


	/// <summary>
	/// 基礎パラメータ最大値
	/// </summary>
	public const float PARAM_VALUE_MAX = 999.0f;

	//
	//　メンバ変数
	//
	public float	m_lifeBase;
	public float	m_lifeRate;
	public float	m_healBase;
	public float	m_healDevide;
	public float	m_healIntervalSecond		= 0.0f;	/// HP回復を行う間隔秒数
	public float	m_actionHealStartTime;
	public float	m_actionHealBase;
	public float	m_actionHealRate;
	public float	m_actionHealStartVanguard;
	public float	m_actionHealStartJaganote;
	public float	m_actionHealStartScout;
	public float	m_actionHealStartStrider;
	public float	m_maxDownTime				= 5.0f;
	public float	m_overBoostBase;
	public float	m_overBoostRate;
	public float	m_chargeLaserMaxAngle		= 30.0f;
	/// <summary>
	/// Each group of four per-job fields is read by one getter that switches on m_job. A job
	/// outside the four named ones never reads them.
	/// </summary>
	public float	m_lifeRateVanguard;
	public float	m_lifeRateJaganote;
	public float	m_lifeRateScout;
	public float	m_lifeRateStrider;
	public float	m_healStartVanguard;
	public float	m_healStartJaganote;
	public float	m_healStartScout;
	public float	m_healStartStrider;
	public float	m_healRateVanguard;
	public float	m_healRateJaganote;
	public float	m_healRateScout;
	public float	m_healRateStrider;

	public float	m_moveSpeedVanguard;
	public float	m_moveSpeedJaganote;
	public float	m_moveSpeedScout;
	public float	m_moveSpeedStrider;

	public float	m_stepMoveDistanceVanguard;
	public float	m_stepMoveDistanceJaganote;
	public float	m_stepMoveDistanceScout;
	public float	m_stepMoveDistanceStrider;

	public float	m_itemElementAreaVanguard;
	public float	m_itemElementAreaJaganote;
	public float	m_itemElementAreaScout;
	public float	m_itemElementAreaStrider;

	public float	m_trapTimeAreaVanguard;
	public float	m_trapTimeAreaJaganote;
	public float	m_trapTimeAreaScout;
	public float	m_trapTimeAreaStrider;

	public float	m_jumpLandingStopVanguard;
	public float	m_jumpLandingStopJaganote;
	public float	m_jumpLandingStopScout;
	public float	m_jumpLandingStopStrider;

	public float	m_weaponChargeBCVanguard;
	public float	m_weaponChargeBCJaganote;
	public float	m_weaponChargeBCScout;
	public float	m_weaponChargeBCStrider;

	public float	m_stepActionRateVanguard;
	public float	m_stepActionRateJaganote;
	public float	m_stepActionRateScout;
	public float	m_stepActionRateStrider;

	public float	m_stepTimeBase;
	public float	m_stepTimeMin;
	

	public float	m_overBoostMoveRateBase;
	public float	m_overBoostMoveRateMax;

	public float    m_stepAfterAttackTime;          /// 攻撃直後のステップ時間

	public float	m_attackAnimRotMax;
	public float	m_attackAnimRotLockMax;

	public Job m_job; /// ジョブ

	/// <summary>
	/// プレイヤーのステータス
	/// </summary>
	public PlayerParam m_playerStatus;

	public PlayerBaseParam()
	{
	}

	
	public PlayerBaseParam( CharacterData _charaData )
	{
		// Only the job is set here. Every other field keeps its initializer or type default, so
		// m_playerStatus stays null until assigned.
		m_job = (Job)_charaData.job;
	}

	/// <summary>
    /// HPの回復量
    /// </summary>
    public float healBaseValue
    {
        // Returns the same field as healBase.
        get { return m_healBase; }
    }

    /// <summary>
    /// HPの回復を行う時間
    /// </summary>
    public float healIntervalSecond
    {
        get { return m_healIntervalSecond; }
    }

	/// <summary>
	/// 基礎HP
	/// </summary>
	public float lifeBase
	{
		get { return m_lifeBase; }
	}

	/// <summary>
	/// 装備品による最大HPの乗算補正
	/// </summary>
	public float lifeRate
	{
		get { return m_lifeRate; }
	}

	/// <summary>
	/// 装備品による回復力の除算補正
	/// </summary>
	public float healDevide
	{
		get { return m_healDevide; }
	}

	/// <summary>
	/// 基礎回復力
	/// </summary>
	public float healBase
	{
		get { return m_healBase; }
	}

	/// <summary>
	/// オーバーブーストが使用できる時間
	/// </summary>
	public float overBoostBase
	{
		get { return m_overBoostBase; }
	}

	/// <summary>
	/// ブーストの装備品による乗算補正、この値に装備品の値をかける
	/// </summary>
	public float overBoostRate
	{
		get { return m_overBoostRate; }
	}

	/// <summary>
	/// チャージビームの最大拡散角度
	/// </summary>
	public float chargeLaserMaxAngle
	{
		get { return m_chargeLaserMaxAngle; }
	}

	/// <summary>
	/// 基礎ステップ時間
	/// </summary>
	public float stepTimeBase
	{
		get { return m_stepTimeBase; }
	}

	/// <summary>
	/// 最小ステップ時間
	/// </summary>
	public float stepTimeMin
	{
		get { return m_stepTimeMin; }
	}

	/// <summary>
	/// アクション回復の毎秒の回復量
	/// </summary>
	public float actionHealRate
	{
		get { return m_actionHealRate; }
	}

	/// <summary>
	/// アクション回復の基礎値
	/// </summary>
	public float actionHealBase
	{
		get { return m_actionHealBase; }
	}

	/// <summary>
	/// オーバーブースト時の速度倍率基礎値
	/// </summary>
	public float overBoostMoveRateBase
	{
		get { return m_overBoostMoveRateBase; }
	}

	/// <summary>
	/// オーバーブースト時の速度倍率最大値
	/// </summary>
	public float overBoostMoveRateMax
	{
		get { return m_overBoostMoveRateMax; }
	}

	/// <summary>
	/// アクション回復が発動するまでの時間
	/// </summary>
	public float actionHealStartTime
	{
		get
		{
			// Goes through the job property, which reads m_job. Jobs without their own field wait
			// a fixed 10 seconds.
			switch (job)
			{
				case Job.Vanguard: return m_actionHealStartVanguard;
				case Job.Jaganote: return m_actionHealStartJaganote;
				case Job.Scout: return m_actionHealStartScout;
				case Job.Strider: return m_actionHealStartStrider;
				default: return 10.0f;
			}
		}
	}

	/// <summary>
	/// 最大ダウン時間
	/// </summary>
	public float maxDownTime
	{
		get { return m_maxDownTime; }
	}

	/// <summary>
	/// ジョブ
	/// </summary>
	public Job job
	{
		get { return m_job; }
		set { m_job = value; }
	}

	/// <summary>
	/// プレイヤーのステータス
	/// </summary>
	public PlayerParam status
	{
		get { return m_playerStatus; }
	}
        
	//
	//　静的変数など
	//

	/// <summary>
	/// 不正なジョブを有効にするかどうか
	/// </summary>
	private bool enableInvalidJob
    {
		get
		{ 
			// Fixed at true, so enableTrap lets a job outside the four named ones use traps.
			return true;
		}
	}

	/// <summary>
	/// ジョブの能力値
	/// </summary>
	public enum JobAbility
	{
		Move,
		ItemElementDraw,
		Recovery,
        Trap,
		Action,

		Max,
	}

	/// <summary>
	/// ジョブの能力値
	/// </summary>
	public enum JobAbilityRank
	{
		A,
		B,
		C,
		D,
		None,
	}

	/// <summary>
	/// ジョブ能力値を取得する
	/// </summary>
	public static JobAbilityRank GetJobAbility( Job _job, JobAbility _ability )
    {
		// Each table lists ranks in JobAbility order: Move, ItemElementDraw, Recovery, Trap,
		// Action. Jaganote's None for Trap agrees with EnableSlotTrap and enableTrap refusing it.
		JobAbilityRank[]	VANGUARD_ABILITY =
		{
			JobAbilityRank.B,
			JobAbilityRank.B,
			JobAbilityRank.C,
			JobAbilityRank.B,
			JobAbilityRank.C,
		};


		JobAbilityRank[]	JAGANOTE_ABILITY =
		{
			JobAbilityRank.D,
			JobAbilityRank.A,
			JobAbilityRank.A,
			JobAbilityRank.None,
			JobAbilityRank.D,
		};
        
		JobAbilityRank[]	SCOUT_ABILITY =
		{
			JobAbilityRank.A,
			JobAbilityRank.D,
			JobAbilityRank.D,
			JobAbilityRank.A,
			JobAbilityRank.A,
		};

		JobAbilityRank[]	STRIDER_ABILITY =
		{
			JobAbilityRank.C,
			JobAbilityRank.C,
			JobAbilityRank.B,
			JobAbilityRank.C,
			JobAbilityRank.B,
		};

		// The bound comes from the Vanguard table only, so all four tables must keep one entry per
		// JobAbility value before Max. Max itself and negative casts return None.
		int	idx = (int)_ability;

		if ( idx < 0 || idx >= VANGUARD_ABILITY.Length )
		{
			return JobAbilityRank.None;
		}

		switch ( _job )
		{
			case Job.Vanguard: return VANGUARD_ABILITY[idx];
			case Job.Jaganote: return JAGANOTE_ABILITY[idx];
			case Job.Scout: return SCOUT_ABILITY[idx];
			case Job.Strider: return STRIDER_ABILITY[idx];
			// Invalid, Max and any other cast value have no table.
			default: return JobAbilityRank.None;
		}
	}


	/// <summary>
	/// 武器スロットが有効かどうか
	/// </summary>
	static public bool EnableSlotWeapon( Job _job, int _slot )
	{
		return true;
	}

	/// <summary>
	/// トラップスロットが有効かどうか
	/// </summary>
	static public bool EnableSlotTrap( Job _job, int _slot )
	{
		// Only Jaganote is refused. Unlisted jobs, Invalid included, fall through to true,
		// matching enableTrap. The slot number does not affect the result.
		switch ( _job )
		{
			case Job.Vanguard:
			case Job.Strider:
			case Job.Scout:
				return true;
			case Job.Jaganote:
				return false;
		}
		return true;
	}

	/// <summary>
	/// 各ジョブの固有パラメータの成長率を取得
	/// </summary>
	static public float GrowthRate( Job _job, GameConst.PlayerParamKind _statusKind )
	{
		// Entries are indexed by the integer value of PlayerParamKind.
		float[]	VANGUARD_RATE =
		{
			0.5f,
			1.0f,
			0.25f,
			0.5f,
			1.5f,
		};

		float[]	JAGANOTE_RATE =
		{
			1.0f,
			0.5f,
			0.5f,
			0.25f,
			0.8f,
		};

		float[]	SCOUT_RATE =
		{
			0.25f,
			0.5f,
			0.5f,
			1.0f,
			1.2f,
		};

		float[]	STRIDER_RATE =
		{
			0.5f,
			0.25f,
			1.0f,
			0.5f,
			1.0f,
		};


		int	idx = (int)_statusKind;

		// Kinds outside 0 to 3 give a rate of 0, as do jobs without a table.
		if ( idx < 0 || idx >= 4 )
		{
			return 0.0f;
		}

		switch ( _job )
		{
			case Job.Vanguard: return VANGUARD_RATE[idx];
			case Job.Jaganote: return JAGANOTE_RATE[idx];
			case Job.Scout: return SCOUT_RATE[idx];
			case Job.Strider: return STRIDER_RATE[idx];
		}

		return 0.0f;
	}

	//
	//　外部から利用できる機能
	//

	/// <summary>
	/// 最大HPの倍率
	/// </summary>
	public float maxHpRate
	{
		get
		{ 
			// Jobs without per-job fields get 1, so the equipment life term in GetPlayerLife is
			// left unscaled.
			switch ( m_job )
			{
				case Job.Vanguard: return m_lifeRateVanguard;
				case Job.Jaganote: return m_lifeRateJaganote;
				case Job.Scout: return m_lifeRateScout;
				case Job.Strider: return m_lifeRateStrider;
			}
			return 1.0f;
		}
	}

	/// <summary>
	///　一段目のステップの倍率
	/// </summary>
	public float stepActionGaugeRate
	{
		get
		{
			switch ( m_job )
			{
				case Job.Vanguard: return m_stepActionRateVanguard;
				case Job.Jaganote: return m_stepActionRateJaganote;
				case Job.Scout: return m_stepActionRateScout;
				case Job.Strider: return m_stepActionRateStrider;
			}
			return 1.0f;
		}
	}

	/// <summary>
	/// 攻撃後のステップ時間。
	/// </summary>
	public float stepAfterAttackTime
	{
		get { return m_stepAfterAttackTime; }
	}

	/// <summary>
	/// 攻撃タイプAが使用可能か
	/// </summary>
	public bool enableAttackTypeA
	{
		get { return true; }
	}

	/// <summary>
	/// 攻撃タイプBが使用可能か
	/// </summary>
	public bool enableAttackTypeB
	{
		get { return true; }
	}

	/// <summary>
	/// 攻撃タイプCが使用可能か
	/// </summary>
	public bool enableAttackTypeC
	{
		get { return true; }
	}

	/// <summary>
	/// トラップが使用可能か
	/// </summary>
	public bool enableTrap
	{
		get
		{ 
			switch ( m_job )
			{
				case Job.Vanguard: return true;
				case Job.Jaganote: return false;
				case Job.Scout:
				case Job.Strider:
					return true;
				default:
					// Reached for Invalid, Max and any other cast value.
					return enableInvalidJob;
			}
		}
	}

	/// <summary>
	///　移動速度
	/// </summary>
	public float moveSpeed
	{
		get
		{ 
			// Jobs without a per-job value fall back to 42.3, the same default that
			// stepMoveDistance uses.
			switch ( m_job )
			{
				case Job.Vanguard: return m_moveSpeedVanguard;
				case Job.Jaganote: return m_moveSpeedJaganote;
				case Job.Scout: return m_moveSpeedScout;
				case Job.Strider: return m_moveSpeedStrider;
			}
			return 42.3f;
		}
	}

	/// <summary>
	///　ステップ移動距離
	/// </summary>
	public float stepMoveDistance
	{
		get
		{ 
			switch ( m_job )
			{
				case Job.Vanguard: return m_stepMoveDistanceVanguard;
				case Job.Jaganote: return m_stepMoveDistanceJaganote;
				case Job.Scout: return m_stepMoveDistanceScout;
				case Job.Strider: return m_stepMoveDistanceStrider;
			}
			return 42.3f;
		}
	}

	/// <summary>
	/// HP回復が開始されるまでの秒数
	/// </summary>
	public float healStartSecond
	{
		get
		{ 
			switch ( m_job )
			{
				case Job.Vanguard: return m_healStartVanguard;
				case Job.Jaganote: return m_healStartJaganote;
				case Job.Scout: return m_healStartScout;
				case Job.Strider: return m_healStartStrider;
			}
			return 5.0f;
		}
	}

	/// <summary>
	/// HP回復倍率
	/// </summary>
	public float healRate
	{
		get
		{ 
			switch ( m_job )
			{
				case Job.Vanguard: return m_healRateVanguard;
				case Job.Jaganote: return m_healRateJaganote;
				case Job.Scout: return m_healRateScout;
				case Job.Strider: return m_healRateStrider;
			}
			return 1.0f;
		}
	}

	/// <summary>
	///　アイテム回収可能距離
	/// </summary>
	public float itemElementArea
	{
		get
		{ 
			switch ( m_job )
			{
				case Job.Vanguard: return m_itemElementAreaVanguard;
				case Job.Jaganote: return m_itemElementAreaJaganote;
				case Job.Scout: return m_itemElementAreaScout;
				case Job.Strider: return m_itemElementAreaStrider;
			}
			return 10.0f;
		}
	}

	/// <summary>
	///　トラップ設置時間
	/// </summary>
	public float trapSetTime
	{
		get
		{ 
			switch ( m_job )
			{
				// Reads the m_trapTimeArea fields. Jobs without one get 3 seconds.
				case Job.Vanguard: return m_trapTimeAreaVanguard;
				case Job.Jaganote: return m_trapTimeAreaJaganote;
				case Job.Scout: return m_trapTimeAreaScout;
				case Job.Strider: return m_trapTimeAreaStrider;
			}
			return 3.0f;
		}
	}

	/// <summary>
	///　再接地時の硬直時間
	/// </summary>
	public float jumpLandingStopTime
	{
		get
		{ 
			switch ( m_job )
			{
				case Job.Vanguard: return m_jumpLandingStopVanguard;
				case Job.Jaganote: return m_jumpLandingStopJaganote;
				case Job.Scout: return m_jumpLandingStopScout;
				case Job.Strider: return m_jumpLandingStopStrider;
			}
			// Jobs without a per-job value stay still for 1.5 seconds on landing.
			return 1.50f;
		}
	}

	/// <summary>
	/// 武器のチャージ倍率補正値BC
	/// </summary>
	public float weaponChargeRateBC
	{
		get
		{ 
			switch ( m_job )
			{
				case Job.Vanguard: return m_weaponChargeBCVanguard;
				case Job.Jaganote: return m_weaponChargeBCJaganote;
				case Job.Scout: return m_weaponChargeBCScout;
				case Job.Strider: return m_weaponChargeBCStrider;
			}
			// A neutral 1 keeps GetWeaponChargeRateBC's reload term unscaled for jobs without a
			// value.
			return 1.0f;
		}
	}

	/// <summary>
	/// 攻撃時の左右回転速度。
	/// </summary>
	public float attackAnimRotMax
	{
		get{ return m_attackAnimRotMax; }
	}

	/// <summary>
	/// ロック時の左右回転速度。
	/// </summary>
	public float attackAnimRotLockMax
	{
		get{ return m_attackAnimRotLockMax; }
	}
}
