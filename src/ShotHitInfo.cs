/*
 * Holds the outcome of one hit: the AttackInfo, the hit point and the distance travelled, plus the
 * damage values derived from them. The constructor runs DamageCalc at once. That call picks a
 * distance multiplier from the band thresholds, may roll a critical, and stores the final attack
 * power and life-max damage. AttackHit can run it again with extra options. A flag records whether
 * the general hit effect was spawned, so repeated calls to GenerateGeneralHitEffect spawn it at
 * most once.
 */
using UnityEngine;

/// <summary>
/// 消滅時にアタッチしたオブジェクトは
/// 破存します。この情報は返ってきます。
/// </summary>
public sealed class ShotHitInfo
{
    /// <summary>
    /// 近距離
    /// </summary>
    public const float DISTANCE_ZERO = 40.0f;
    /// <summary>
    /// 中距離
    /// </summary>
	public const float DISTANCE_SHORT = 150.0f;
    /// <summary>
    /// 遠距離
    /// </summary>
    public const float DISTANCE_MIDDLE = 290.0f;
    /// <summary>
    /// 超遠距離
    /// </summary>
    public const float DISTANCE_LONG = 490.0f;

	private AttackInfo m_attackInfo;
	private Vector3 m_hitPoint;
    private PlayerBind m_playerBind;
	private float m_totalDistance = 1;
	private int m_attackPower;
    private int m_lifeMaxDamage;
	/// <summary>
	/// Set by either effect method. Once it is true, GenerateGeneralHitEffect spawns nothing more.
	/// </summary>
	private bool m_generalEffectEnd= false;
	private Vector3 m_damageMoveVector;
    private bool m_forceCritical = false;
    /// <summary>
    /// Only ever set to true. Once any DamageCalc call rolls a critical, it stays true.
    /// </summary>
    private bool m_isCritical = false;

    public PlayerControl ownerPlayer
    {
        get
        {
            // Returns null when there is no AttackInfo.
            if (m_attackInfo == null)
            {
                return null;
            }
            return m_attackInfo.ownerPlayer;
        }
    }

    /// <summary>
    /// AttackInfoは最初に渡された値そのまま返します。
    /// 距離が考慮された値を参照するにはattackPowerを参照してください。
    /// </summary>
    /// <value>The attack info.</value>
	public AttackInfo attackInfo
	{
        get { return m_attackInfo; }
	}

    // 攻撃力: 減衰補正後
	public int attackPower
	{
        get { return m_attackPower;}
	}

    // 攻撃力: 減衰補正後
    public int lifeMaxDamage
    {
        get { return m_lifeMaxDamage; }
    }

	public float totalDistance
	{
        get { return m_totalDistance; }
	}

    public WeaponParam weaponParam
    {
        // weaponParam, damageType and trapBindTime all read through the AttackInfo and its weapon
        // parameters.
        get { return m_attackInfo.weaponParam; }
    }

    public WeaponParam.DamageType damageType
    {
        get { return weaponParam.damageType; }
    }

    public float trapBindTime
    {
        get { return weaponParam.trapBindTime; }
    }

    public Vector3 damageMoveVector
    {
        get { return m_damageMoveVector;}
        set { m_damageMoveVector = value; }
    }

    public PlayerBind playerBind
    {
        get { return m_playerBind;}
        set { m_playerBind = value; }
    }

	public ShotHitInfo(AttackInfo _attackInfo, Vector3 _point, float _totalDistance, bool _forceCritical)
    {
		m_attackInfo = _attackInfo;
		m_hitPoint = _point;
        m_totalDistance = _totalDistance;
        m_generalEffectEnd = false;
        m_forceCritical = _forceCritical;

        // Damage is computed here without the life-max option. A later DamageCalc call overwrites
        // both damage values.
        DamageCalc(m_forceCritical);
	}

	public Vector3 hitPoint
	{
        get { return m_hitPoint; }	
	}

    public bool forceCritical
    {
        get { return m_forceCritical; }
    }

    public bool isCritical
    {
        get { return m_isCritical;}
    }

    /// <summary>
    /// ヒットエフェクトを表示したことを書き込みます。
    /// </summary>
    /// <returns>true ならば未表示状態でした</returns>
    public bool GenerateGeneralHitEffect()
    {
        // 当たった時の通常のエフェクトが設定されていない場合や
        // 既にエフェクトが発生してしまっていた場合は、
        // 通常エフェクトを再発生させない
        if (attackInfo.effectPrefab != null && m_generalEffectEnd == false)
        {
            // Returns true only on the call that actually spawns the effect.
            Object.Instantiate(attackInfo.effectPrefab,
                hitPoint, Quaternion.identity);
            m_generalEffectEnd = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 以後はヒットエフェクトを表示しないと書き込みます。
    /// </summary>
    public void GenerateStopGeneralHitEffect()
    {
        m_generalEffectEnd = true;
    }

    /// <summary>
    /// 各自でダメージを計算する時用。
    /// </summary>
    public void DamageCalc(bool _forceCritical, bool _MaxLifeFullDmg = false)
    {
        float spec = 1.0f;      // 距離による倍率
		// Without weapon parameters the method returns before any assignment, so the damage values
		// keep their previous contents, which are 0 on a fresh instance.
		if (m_attackInfo.weaponParam == null)
        {
			return;
        }

        float criticalRate = m_attackInfo.criticalRate;

        // The constants are exclusive upper bounds of consecutive bands. For example, a distance
        // of 200 is not below 40 or 150 but is below 290, so distanceMiddleSpec applies. A
        // distance of 490 or more uses the very-long multiplier.
        if (m_totalDistance < DISTANCE_ZERO)
        {
            spec = m_attackInfo.distanceZeroSpec;
        }
        else if (m_totalDistance < DISTANCE_SHORT)
        {
            spec = m_attackInfo.distanceShortSpec;
        }
        else if (m_totalDistance < DISTANCE_MIDDLE)
        {
            spec = m_attackInfo.distanceMiddleSpec;
        }
        else if (m_totalDistance < DISTANCE_LONG)
        {
            spec = m_attackInfo.distanceLongSpec;
        }
        else
        {
            spec = m_attackInfo.distanceVeryLongSpec;
        }

        int attackPower = m_attackInfo.attackPower;

        float criticalSpec = 1.0f;
        // The critical chance is scaled by the distance multiplier: rate 0.2 with a multiplier of
        // 0.5 gives 0.1, which hits when Random.value is at most 0.1. A forced critical still
        // needs a positive rate and a positive multiplier.
        if (criticalRate > 0.0f && spec > 0.0f)
        {
            criticalRate *= spec;
            if (criticalRate >= Random.value || _forceCritical)
            {
                criticalSpec = m_attackInfo.criticalDamageRate;
                m_isCritical = true;
            }
        }

        // The result is truncated toward zero. For example, power 100 with a multiplier of 0.5 and
        // a critical rate of 1.5 gives 75.
        m_attackPower = (int)(attackPower * spec * criticalSpec);
        m_lifeMaxDamage = (int)(m_attackInfo.lifeMaxDamage * spec * criticalSpec);

        if (_MaxLifeFullDmg)
        {
            // Life-max damage takes the final attack power. The charge-laser and owner adjustments
            // below then apply to both values.
            m_lifeMaxDamage = m_attackPower;
        }


        // チャージレーザーはフレームレートで威力が変わる
        if ( m_attackInfo.weaponParam.weaponType == WeaponParam.WeaponType.CHARGE_LASER)
        {
            // The charge laser's damage becomes a per-frame share. For example, 75 with a
            // deltaTime of 0.016 gives (int)1.2, which is 1.
            m_attackPower = (int)((float)m_attackPower * Time.deltaTime);
            m_lifeMaxDamage = (int)((float) m_lifeMaxDamage * Time.deltaTime);
        }

        // そもそもローカルプレイヤーの攻撃であるか
        if ( attackInfo.ownerPlayer != null && !attackInfo.ownerPlayer.isLocalPlayer)
        {
            m_attackPower = 0;
            m_lifeMaxDamage = 0;
        }
    }
}
