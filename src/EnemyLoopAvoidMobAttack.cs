/*
 * Fires the mob's bullets through BossAttackBase. Start takes the attack data from the owning mob,
 * fills its weapon and skill parameters from the BEE_MOB entry and initialises the three weapons.
 * When the mob calls AttackStart, AttackInit takes a lock object for the target given to
 * SetTarget, and AttackProc fires the weapon matching the attack number. NoAttackProc tells every
 * assigned weapon it is not firing.
 */
using UnityEngine;

public class EnemyLoopAvoidMobAttack : BossAttackBase
{
    /// <summary>
    /// BULLET1 to BULLET3 each select one weapon in AttackProc; INVALID, MAX and out-of-range
    /// numbers fire nothing.
    /// </summary>
    public enum AttackType
    {
        INVALID = 0,
        BULLET1,
        BULLET2,
        BULLET3,
        MAX
    }

    // Unity上で設定するオブジェクト //

    // 弾
    public PlayerWeapon m_Bullet1Weapon = null;
    public PlayerWeapon m_Bullet2Weapon = null;
    public PlayerWeapon m_Bullet3Weapon = null;

    public EnemyLoopAvoidMob m_control = null;
    Transform m_Target = null;

    public void SetTarget(Transform _transform)
    {
        m_Target = _transform;
    }

    /*	================================================
	* 初期化
	*/
    void Start()
    {
        // Without m_control the attack data stays as the base holds it; if that is null no weapon
        // is initialised.
        if (m_control != null)
        {
            AttackData = m_control.AttackData;
        }

        // Attackが未設定の場合は自動設定(データテーブルのIDにもよる)
        if ( AttackData != null)
        {
            AttackData.BossWepParam = BossWepParamCollection.instance.GetSimpleParam((int)BossWepParamCollection.ParamBossID.BEE_MOB);
            AttackData.BossSkillParam = BossWepParamCollection.instance.GetSimpleBossSkillParam((int)BossWepParamCollection.ParamBossID.BEE_MOB);

            // 武器初期化
            InitPlayerWeapon(m_Bullet1Weapon, (int)WeaponData.WNO.WNO_1, null);
            InitPlayerWeapon(m_Bullet2Weapon, (int)WeaponData.WNO.WNO_2, null);
            InitPlayerWeapon(m_Bullet3Weapon, (int)WeaponData.WNO.WNO_3, null);
        }
        // Frame初期化
        AttackEnd();
    }

    //攻撃の実行
    protected override bool AttackProc(AttackTimer _attack_info)
    {
        bool attack_result = false;

        switch (_attack_info.AttackNo)
        {
            case (int)AttackType.BULLET1: Bullet(m_Bullet1Weapon); break;
            case (int)AttackType.BULLET2: Bullet(m_Bullet2Weapon); break;
            case (int)AttackType.BULLET3: Bullet(m_Bullet3Weapon); break;
        }

        return attack_result;
    }

    //攻撃無しの処理
    protected override void NoAttackProc()
    {
        if (m_Bullet1Weapon != null)
            m_Bullet1Weapon.BossNoFire(WeaponData.ActionType.ACT1);

        if (m_Bullet2Weapon != null)
            m_Bullet2Weapon.BossNoFire(WeaponData.ActionType.ACT1);

        if (m_Bullet3Weapon != null)
            m_Bullet3Weapon.BossNoFire(WeaponData.ActionType.ACT1);
    }

    //=============================
    // Attack

    //攻撃設定
    protected override void AttackInit(AttackTimer _attack_info)
    {
        GetLockObject(m_Target);
    }
    protected override void AttackReset()
    {
        LockObject = null;
    }

    void InitWeapon(PlayerWeapon _plw, int _type)
    {
        if (_plw != null)
        {
            WeaponParam param = GetParam(_type);
            _plw.Init(LockOnSystem, null);
            _plw.InitParam(param);
        }
    }

    // 弾の発射
    void Bullet(PlayerWeapon _plw)
    {
        // Fires only while AttackInit has found a lock object.
        if (_plw != null && LockObject != null)
        {
            WeaponData.ActionType wep_act = WeaponData.ActionType.ACT1;

            _plw.BossFire(wep_act, LockObject, Vector3.zero);
        }
    }
}
