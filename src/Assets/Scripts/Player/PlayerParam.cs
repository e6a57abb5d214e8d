/*
 * Holds one set of six player stats and turns a stats total plus a PlayerBaseParam into derived
 * values such as maximum life, heal amount, step time and weapon charge rate. Totals are built by
 * Clear followed by Add calls, which sum another PlayerParam into this one field by field. The
 * static Get methods read per-job values through PlayerBaseParam getters, so their results depend
 * on that object's current job. Several of them ignore the stats argument and pass a base value
 * straight through.
 */
using UnityEngine;

/// <summary>
/// プレイヤーのステータス
/// </summary>
[System.Serializable] public sealed class PlayerParam
{
	//
	//公開メンバ変数
	//

	/// <summary>
	/// フレーム数を秒数に変換するための値
	/// </summary>
	private const float FRAME_TO_SECOND = 60.0f;

	/// <summary>
	/// パラメータの最大値
	/// </summary>
	private const float PARAM_MAX = 500.0f;

	//
	//　プレイヤーステータス
	//
	public float	m_life;
	public float	m_heal;
	public float	m_reload;
	public float	m_criticalHit;
	public float	m_overBoostUp;

	public float	m_agility;

	//
	//　公開変数
	//

	/// <summary>
	/// 最大ライフ。
	/// </summary>
	public float maxLife
	{
		get { return m_life; }
		set { m_life = value; }
	}

	/// <summary>
	/// HP回復力。
	/// </summary>
	public float heal
	{
		get { return m_heal; }
		set { m_heal = value; }
	}

	/// <summary>
	/// リロード。実質的に武器チャージスピードを上げる能力値。
	/// </summary>
	public float reload
	{
		get { return m_reload; }
		set { m_reload = value; }
	}

	/// <summary>
	/// クリティカルヒット。
	/// </summary>
	public float critialHit
	{
		get { return m_criticalHit; }
		set { m_criticalHit = value; }
	}

	/// <summary>
	/// オーバーブースト時間。
	/// </summary>
	public float overBoostUp
	{
		get { return m_overBoostUp; }
		set { m_overBoostUp = value; }
	}

	/// <summary>
	/// 敏捷性。
	/// </summary>
	public float agility
	{
		get { return m_agility; }
		set { m_agility = value; }
	}


	//
	//　公開関数
	//

	
	/// <summary>
	/// パラメータクリア
	/// </summary>
	public void Clear()
    {
		m_life = 0.0f;
		m_heal = 0.0f;
		m_reload = 0.0f;
		m_criticalHit = 0.0f;
		m_overBoostUp = 0.0f;
		m_agility = 0.0f;
	}

	/// <summary>
	/// HPの上限を取得
	/// </summary>
	static public float GetPlayerLife( PlayerParam _total, PlayerBaseParam _base )
	{
		// Example: lifeBase 100, maxLife 50 and maxHpRate 2 give 100 + 50 × 2 = 200.
		float			maxHp = _base.lifeBase + _total.maxLife*_base.maxHpRate;


		return maxHp;
	}

	/// <summary>
	/// オーバーブーストの持続時間を算出。
	/// </summary>
	static public float GetPlayerBoostTime( PlayerParam _total, PlayerBaseParam _base )
	{
		// The _total argument is not read; the result is the base boost time alone.
		float	boostTime = _base.overBoostBase;

		return boostTime;
	}

	

	/// <summary>
	/// HP回復の間隔を取得
	/// </summary>
	static public float GetPlayerLifeHealInterval( PlayerBaseParam _base )
    {
		return _base.healIntervalSecond;
	}

	/// <summary>
	/// HP回復量を取得
	/// </summary>
	static public float GetPlayerLifeHeal( PlayerParam _total, PlayerBaseParam _base )
	{
        // Evaluated left to right: healRate × heal, then divided by healDevide. Example: healBase
        // 1, healRate 2, heal 10 and healDevide 4 give 1 + 20 / 4 = 6.
        return _base.healBase + (_base.healRate * _total.heal / _base.healDevide);
	}

	static public float GetPlayerActionGageHeal( PlayerParam _total, PlayerBaseParam _base )
	{
		return _base.actionHealBase + ( _base.actionHealRate * _total.overBoostUp );
	}

	static public float GetPlayerStepTime( PlayerParam _total, PlayerBaseParam _base )
	{
		// Example: base 0.5, min 0.2 and agility 333 give 0.3 × 333 / 999 = 0.1 off, so 0.4.
		// Nothing clamps agility, so above 999 the result drops below the minimum.
		float	stepTimeMinus = _base.stepTimeBase - _base.stepTimeMin;
		float	playerRate = _total.agility / PlayerBaseParam.PARAM_VALUE_MAX;

		float	minus = stepTimeMinus * playerRate;

		return _base.stepTimeBase - minus;
	}

	static public float GetPlayerOverBoostSpeedRate( PlayerParam _total, PlayerBaseParam _base )
	{
		// Interpolates the same way as step time. Example: base 1.0, max 1.5 and agility 999 give
		// 1.5, and agility 0 gives 1.0.
		float	minuls = _base.overBoostMoveRateMax - _base.overBoostMoveRateBase;
		float	playerRate = _total.agility / PlayerBaseParam.PARAM_VALUE_MAX;

		float	adder = minuls * playerRate;

		return _base.overBoostMoveRateBase + adder;
	}

	/// <summary>
	/// アイテム回収可能距離を取得
	/// </summary>
	static public float GetPlayerItemCatchArea( PlayerParam _total, PlayerBaseParam _base )
	{
		float	area = _base.itemElementArea;

		return area;
	}


	/// <summary>
	/// 武器のチャージ倍率補正値BC
	/// </summary>
	static public float GetWeaponChargeRateBC( PlayerParam _total, PlayerBaseParam _base )
	{
		float	ratio = 1.0f;

		// Divides by PARAM_MAX (500), not PlayerBaseParam.PARAM_VALUE_MAX. Example: reload 250
		// with weaponChargeRateBC 2 gives 1 + 250 × 2 / 500 = 2.
		ratio += (_total.reload* _base.weaponChargeRateBC / PARAM_MAX);

		return ratio;
	}

	/// <summary>
	/// ステップのスピードを取得
	/// </summary>
	static public float GetPlayerStepSpeed( PlayerParam _total, PlayerBaseParam _base )
	{
		// Returns 0 for every input.
		return 0.0f;
	}

	/// <summary>
	/// ライフヒールが発動するまでのタイムを取得
	/// </summary>
	static public float GetPlayerLifeHealStartTime( PlayerParam _total, PlayerBaseParam _base )
	{
		return _base.healStartSecond;
	}




	/// <summary>
	/// パラメータを足し算する
	/// </summary>
	/// <param name="_otherParam">Other parameter.</param>
    public void Add(PlayerParam _otherParam)
    {
		// A null _otherParam throws NullReferenceException before any field changes.
		m_life += _otherParam.maxLife;
		m_heal += _otherParam.heal;
		m_reload += _otherParam.reload;
		m_criticalHit += _otherParam.critialHit;
		m_overBoostUp += _otherParam.overBoostUp;
		m_agility += _otherParam.agility;
    }
}
