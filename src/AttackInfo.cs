/*
 * Carries one attack from its source to whatever it hits: the owning player, a hit effect prefab
 * and the weapon parameters. The critical settings and the per-distance damage multipliers are
 * copied from the weapon when the instance is built. Attack power and life-max damage store -1 to
 * mean "not overridden", so their getters fall back to the weapon's values until a setter stores a
 * non-negative number. ShotHitInfo reads all of this to work out the final damage of a hit.
 */
using UnityEngine;

/// <summary>
/// 誰が攻撃したかと、爆発点や着弾地点など
/// 攻撃の種類やそもそもの座標などの情報を渡します。
/// </summary>
public sealed class AttackInfo
{
	private PlayerControl m_ownerPlayer;
	private GameObject m_effectPrefab;
	private int m_attackPower;
    private int m_lifeMaxDamage;
    private WeaponParam m_weaponParam;
    private float m_criticalRate;
    private float m_criticalDamageRate;
    /// <summary>
    /// The distance multipliers start at 1.0, so an instance built by the obsolete constructor
    /// scales damage by nothing.
    /// </summary>
    private float m_distanceZeroSpec = 1.0f;
    private float m_distanceShortSpec = 1.0f;
    private float m_distanceMiddleSpec = 1.0f;
    private float m_distanceLongSpec = 1.0f;
    private float m_distanceVeryLongSpec = 1.0f;

	// アクセサ
	public PlayerControl ownerPlayer
	{
        get { return m_ownerPlayer; }
	}

    public WeaponParam weaponParam
    {
        get { return m_weaponParam; }
    }

	public GameObject effectPrefab
	{
        get { return m_effectPrefab; }
	}

	/// <summary>
	/// This is read through the weapon parameters on every call rather than copied into a field.
	/// </summary>
	public WeaponParam.PlayerReaction playerReaction
	{
        get { return m_weaponParam.playerReaction; }
	}

	public int attackPower
	{
		get 
        {
            // A negative stored value means no override. After the WeaponParam constructor the
            // field is -1, so the weapon's attackPower is returned; after setting 50, the getter
            // returns 50. With no weapon either, the stored negative value itself is returned.
            if (m_attackPower >= 0)
            {
                return m_attackPower;
            }
            if (m_weaponParam != null)
            {
                return m_weaponParam.attackPower;
            }
            return m_attackPower;
        }
        set { m_attackPower = value; }
	}

    public int lifeMaxDamage
    {
        get
        {
            // Follows the same override rule as attackPower, falling back to the weapon's
            // lifeMaxDamage while the stored value is negative.
            if (m_lifeMaxDamage >= 0)
            {
                return m_lifeMaxDamage;
            }
            if (m_weaponParam != null)
            {
                return m_weaponParam.lifeMaxDamage;
            }
            return m_lifeMaxDamage;
        }
        set { m_lifeMaxDamage = value; }
    }

    public float criticalRate
    {
        get { return m_criticalRate;}
        set { m_criticalRate = value; }
    }
    public float criticalDamageRate
    {
        get { return m_criticalDamageRate;}
        set { m_criticalDamageRate = value; }
    }

    public float distanceZeroSpec
    {
        get { return m_distanceZeroSpec; }
        set { m_distanceZeroSpec = value; }
    }
    public float distanceShortSpec
    {
        get { return m_distanceShortSpec; }
        set { m_distanceShortSpec = value; }
    }
    public float distanceMiddleSpec
    {
        get { return m_distanceMiddleSpec; }
        set { m_distanceMiddleSpec = value; }
    }
    public float distanceLongSpec
    {
        get { return m_distanceLongSpec; }
        set { m_distanceLongSpec = value; }
    }
    public float distanceVeryLongSpec
    {
        get { return m_distanceVeryLongSpec; }
        set { m_distanceVeryLongSpec = value; }
    }


	// アタック情報の引数が少ないと怒りますか？
	// そもそも２つ３つしかないくせに引数使いすぎですか？
	//
    public AttackInfo(PlayerControl _owner, GameObject _effect, WeaponParam _param)
    {
		m_ownerPlayer = _owner;
		m_effectPrefab = _effect;
        m_weaponParam = _param;
        // -1 marks both values as not overridden, so the getters defer to _param until a caller
        // sets them.
        m_attackPower = -1;
        m_lifeMaxDamage = -1;
        // The critical and distance settings are copied once here. Later setters change only this
        // attack, not the WeaponParam it came from.
        m_criticalRate = _param.critialRate;
        m_criticalDamageRate = _param.criticalDamageRate;
        m_distanceZeroSpec = _param.distanceZeroSpec;
        m_distanceShortSpec = _param.distanceShortSpec;
        m_distanceMiddleSpec = _param.distanceMiddleSpec;
        m_distanceLongSpec = _param.distanceLongSpec;
        m_distanceVeryLongSpec = _param.distanceVeryLongSpec;
    }
	
	/// <summary>
	/// コントラクタ(obsolete)
	/// PlayerControlに構造変更するので打つのはやめてください！
	/// </summary>
	[System.Obsolete("Please Use WeaponParam")]
    public AttackInfo(PlayerControl _owner, GameObject _effect, int _attackPower)
    {
		m_ownerPlayer = _owner;
		m_effectPrefab = _effect;
		// This constructor leaves the weapon parameters null, the critical rate at 0 and the
		// multipliers at 1.0. ShotHitInfo.DamageCalc then returns before computing anything.
		m_attackPower = _attackPower;
    }

	public enum AttackType
	{
		Shot
	}
}
