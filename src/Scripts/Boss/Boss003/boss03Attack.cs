/*
 * Runs the third boss's attacks. Awake loads three thunder effect variants and a ground effect.
 * Start binds melee hit colliders to model nodes and prepares the plasma bomb and plasma weapons.
 * The class overrides AttackInit, AttackProc and AttackReset from the base class. AttackProc
 * dispatches on the attack number to a per-attack method. Each method first sets the boss's idle
 * time from its skill parameter. It then activates a melee collider, fires a downward-tilted
 * plasma shot or volley, or spawns one thunder strike per player.
 */
using System;
using UnityEngine;

public class boss03Attack : BossAttackBase
{
  /// <summary>
  /// These values are the attack numbers AttackProc matches; INVALID and MAX fall through and make
  /// AttackProc return false.
  /// </summary>
  public enum AttackType
  {
    INVALID       =  0,
    TAIL          =  1,
    DIV           =  2,
    CLAW          =  3,
    PLASMABOMB    =  4,
    THUNDER       =  5,
    PLASMA        =  6,
    MAX,
  }

  /// <summary>
  /// Zero-based counterpart of AttackType, one lower for each shared name, with an extra THUNDER2
  /// entry.
  /// </summary>
  public enum WeaponGroupNo
  {
    INVALID       = -1,
    TAIL          =  0,
    DIV           =  1,
    CLAW          =  2,
    PLASMABOMB    =  3,
    THUNDER       =  4,
    PLASMA        =  5,
    THUNDER2      =  6,
  }
  //--定数宣言--

  private const string ROOT_EFFECT_PATH = "Effect/Boss/Boss003/";
  private const string THUNDER01_EFFECT_PATH = ROOT_EFFECT_PATH + "efe_bs003_thunder_01";
  private const string THUNDER02_EFFECT_PATH = ROOT_EFFECT_PATH + "efe_bs003_thunder_02";
  private const string THUNDER03_EFFECT_PATH = ROOT_EFFECT_PATH + "efe_bs003_thunder_03";
  private const string THUNDER_GROUND_EFFECT_PATH = ROOT_EFFECT_PATH + "efe_bs003_thunder_ground";

  //--パラメータ--

  public boss03Control m_control = null;
  /// <summary>
  /// Slots 0 to 2 are activated by tail, div and claw respectively; Start parents only slots 0 and
  /// 1 to model nodes.
  /// </summary>
  public BossAttackHitCollection m_attackColider = null;    // 攻撃の当たり判定用
  public PlayerWeapon m_plasmaBombWeapon = null;
  /// <summary>
  /// Both entries fire together in AttackPlasma, and null entries are skipped everywhere.
  /// </summary>
  public PlayerWeapon[] m_plasmaWeapon = new PlayerWeapon[2];

  private GameObject[] m_ThunderEffectPrefab;
  private GameObject m_ThunderGrEffectPrefab;

  /// <summary>
  /// The same node collider 1 is attached to, used as the plasma bomb's firing origin.
  /// </summary>
  private GameObject m_plasmabomb_node;
  //------

  /// <summary>
  /// エフェクト読み込み
  /// </summary>
  private void Awake()
  {
    // Three variants, of which AttackThunder picks one at random per attack.
    m_ThunderEffectPrefab = new GameObject[3];
    m_ThunderEffectPrefab[0] = ResourceLoadUtil.Load( THUNDER01_EFFECT_PATH );
    m_ThunderEffectPrefab[1] = ResourceLoadUtil.Load( THUNDER02_EFFECT_PATH );
    m_ThunderEffectPrefab[2] = ResourceLoadUtil.Load( THUNDER03_EFFECT_PATH );
    m_ThunderGrEffectPrefab = ResourceLoadUtil.Load( THUNDER_GROUND_EFFECT_PATH );
  }

  /// <summary>
  /// 初期化
  /// </summary>
  private void Start()
  {
    if ( m_control != null )
    {
      AttackData = m_control.AttackData;
    }
    var node_collect = m_control.BossModelNodeCollect;
    if ( m_attackColider != null )
    {
      GameObject node = null;
      node = node_collect.GetNode( "nc_b_sippo_3" );
      if ( m_attackColider[0] != null )
      {
        BossUtil.SetAttachGameObject( m_attackColider[0].gameObject, node );
      }
      node = node_collect.GetNode( "nc_b_kuti" );
      if ( m_attackColider[1] != null )
      {
        BossUtil.SetAttachGameObject( m_attackColider[1].gameObject, node );
      }
    }
    m_plasmabomb_node = node_collect.GetNode( "nc_b_kuti" );
    // Initial setup by attack number; AttackInit sets this weapon up again from the current weapon
    // group's parameters before each bomb attack.
    this.InitPlayerWeapon( m_plasmaBombWeapon, (int)AttackType.PLASMABOMB, m_plasmabomb_node );
    foreach ( var p in m_plasmaWeapon )
    {
      if ( p != null )
      {
        this.InitPlayerWeapon( p, (int)AttackType.PLASMA, null );
      }
    }
    this.AttackEnd();
  }

  /// <summary>
  /// 攻撃処理
  /// </summary>
  /// <param name="_attack_info">タイマー情報</param>
  protected override bool AttackProc( AttackTimer _attack_info )
  {
    // Stays false for any attack number without a case, or when AttackData is null, so the caller
    // can tell the attack was not handled.
    bool res = false;
    var attack_no = _attack_info.AttackNo;
    if ( AttackData != null )
    {
      switch( attack_no )
      {
        case (int)AttackType.TAIL:
          {
            res = true;
            this.AttackTail( _attack_info );
          }
          break;
        case (int)AttackType.DIV:
          {
            res = true;
            this.AttackDiv( _attack_info );
          }
          break;
        case (int)AttackType.CLAW:
          {
            res = true;
            this.AttackClaw( _attack_info );
          }
          break;
        case (int)AttackType.PLASMABOMB:
          {
            res = true;
            this.AttackPlasmaBomb( _attack_info );
          }
          break;
        case (int)AttackType.THUNDER:
          {
            res = true;
            this.AttackThunder( _attack_info );
          }
          break;
        case (int)AttackType.PLASMA:
          {
            res = true;
            this.AttackPlasma( _attack_info );
          }
          break;
      }
    }
    return res;
  }

  /// <summary>
  /// 攻撃前初期化
  /// </summary>
  /// <param name="_attack_info">タイマー情報</param>
  protected override void AttackInit( AttackTimer _attack_info )
  {
    // Refreshes the lock target before every attack; the plasma bomb and plasma attacks fire only
    // if this lock is non-null.
    this.GetLockObject( m_control.Target );
    if ( _attack_info.AttackNo == (int)AttackType.PLASMABOMB )
    {
      // Slot 0 of the current weapon group is read at the PLASMABOMB index, so the weapon reflects
      // this attack's group instead of the defaults from Start.
      var param = this.GetGroupWeaponParam( _attack_info.WeaponGroupNo, 0, (int)AttackType.PLASMABOMB );
      this.InitPlayerWeapon( m_plasmaBombWeapon, param, m_plasmabomb_node );
    }
    if ( _attack_info.AttackNo == (int)AttackType.PLASMA )
    {
      var param = this.GetGroupWeaponParam( _attack_info.WeaponGroupNo, 0, (int)AttackType.PLASMA );
      foreach ( var p in m_plasmaWeapon )
      {
        if ( p != null )
        {
          this.InitPlayerWeapon( p, param, null );
        }
      }
    }
  }
  protected override void AttackReset()
  {
    // Turns off every melee collider and drops the lock, so nothing from the previous attack can
    // still hit or aim.
    m_attackColider.AllDeactivate();
    this.LockObject = null;
  }

  private void AttackTail( AttackTimer _attack_info )
  {
    // Index 0 both selects the parameter within group slot 0 and picks collider 0; div and claw
    // follow the same pattern with 1 and 2.
    var weapon_param = GetGroupWeaponParam( _attack_info.WeaponGroupNo, 0, 0 ); // @0:0
    var skill_weapon_param = GetGroupSkillWeaponParam( _attack_info.WeaponGroupNo, 0, 0 ); // @0:0
    if ( m_control != null )
    {
      SetIdleTime( m_control.gameObject, skill_weapon_param );
    }
    m_attackColider.ActiveAttackColider( 0, weapon_param );
  }

  private void AttackDiv( AttackTimer _attack_info )
  {
    var weapon_param = GetGroupWeaponParam( _attack_info.WeaponGroupNo, 0, 1 ); // @0:1
    var skill_weapon_param = GetGroupSkillWeaponParam( _attack_info.WeaponGroupNo, 0, 1 ); // @0:1

    if ( m_control != null )
    {
      SetIdleTime( m_control.gameObject, skill_weapon_param );
    }
    m_attackColider.ActiveAttackColider( 1, weapon_param );
  }

  private void AttackClaw( AttackTimer _attack_info )
  {
    var weapon_param = GetGroupWeaponParam( _attack_info.WeaponGroupNo, 0, 2 ); // @0:2
    var skill_weapon_param = GetGroupSkillWeaponParam( _attack_info.WeaponGroupNo, 0, 2 ); // @0:2
    if ( m_control != null )
    {
      SetIdleTime( m_control.gameObject, skill_weapon_param );
    }
    m_attackColider.ActiveAttackColider( 2, weapon_param );
  }

  private void AttackPlasmaBomb( AttackTimer _attack_info )
  {
    // Only the skill parameter comes from the group; the shot itself uses the weapon's own ACT1
    // parameter.
    var skill_weapon_param = GetGroupSkillWeaponParam( _attack_info.WeaponGroupNo, 0, (int)AttackType.PLASMABOMB ); // @0:4

    if ( m_control != null )
    {
      this.SetIdleTime( m_control.gameObject, skill_weapon_param );
    }
    if ( m_plasmaBombWeapon != null && this.LockObject != null )
    {
      // Rotating forward 40 degrees about the boss's right axis tilts the aim downward.
      var rotate = Quaternion.AngleAxis( 40.0f, m_control.transform.right );
      var direction = rotate * m_control.transform.forward;

      var action_type = WeaponData.ActionType.ACT1;
      var weapon_param = m_plasmaBombWeapon.GetWeaponParam( action_type );

      // Aims at a point 100 units down that line and jitters it by a random unit vector scaled by
      // hitCircleSize. For example, a size of 3 moves the target up to 3 units, which is roughly
      // 1.7 degrees of spread.
      var target = m_plasmaBombWeapon.firePoint.position + ( direction * 100.0f );
      target += UnityEngine.Random.onUnitSphere * weapon_param.hitCircleSize;

      var fire_dir = ( target - m_plasmaBombWeapon.firePoint.transform.position ).normalized;
      // Firing goes through BossUtil.CheckAngleLimitBossFire with the lock target, unlike the
      // plasma volley, which calls BossFire directly.
      BossUtil.CheckAngleLimitBossFire( m_control.transform, fire_dir, this.LockObject, m_plasmaBombWeapon, action_type, weapon_param, false );
    }
  }

  private void AttackThunder( AttackTimer _attack_info )
  {
    var weapon_param = GetGroupWeaponParam( _attack_info.WeaponGroupNo, 0, (int)AttackType.THUNDER ); // @0:5
    var skill_weapon_param = GetGroupSkillWeaponParam( _attack_info.WeaponGroupNo, 0, (int)AttackType.THUNDER ); // @0:5

    // The integer Range excludes its upper bound, giving 0 to 2, and every strike in this attack
    // shares the chosen variant.
    var select_eff = UnityEngine.Random.Range( 0, m_ThunderEffectPrefab.Length );
    if ( m_control != null )
    {
      SetIdleTime( m_control.gameObject, skill_weapon_param );
    }
    // One strike per player, aimed at that player's position at the moment of the attack.
    foreach ( var player in StageStatic.instance.playerCollection )
    {
      if ( weapon_param != null && weapon_param.bulletPrefab != null )
      {
        var obj = GameObject.Instantiate( weapon_param.bulletPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
        if ( obj == null )
        {
          // A failed instantiation stops the loop, so the remaining players get no strike this
          // attack.
          break;
        }

        var func = obj.GetComponent < boss03Thunder >();
        if ( func == null )
        {
          // A spawned object without boss03Thunder is destroyed so it is not left in the scene,
          // and the loop ends.
          GameObject.Destroy( obj );
          break;
        }

        func.Init( weapon_param, player.transform.position, m_ThunderEffectPrefab[ select_eff ], m_ThunderGrEffectPrefab );
      }
    }
  }

  private void AttackPlasma( AttackTimer _attack_info )
  {
    var skill_weapon_param = GetGroupSkillWeaponParam( _attack_info.WeaponGroupNo, 0, (int)AttackType.PLASMA ); // @0:6

    if ( m_control != null )
    {
      this.SetIdleTime( m_control.gameObject, skill_weapon_param );
    }
    if ( m_plasmaWeapon != null && this.LockObject != null )
    {
      // A 25-degree tilt, shallower than the plasma bomb's 40 degrees.
      var rotate = Quaternion.AngleAxis( 25.0f, m_control.transform.right );
      var direction = rotate * m_control.transform.forward;

      // Each weapon draws its own random jitter, so the two shots land apart around the same aim
      // point.
      foreach ( var weapon in m_plasmaWeapon )
      {
        if ( weapon != null )
        {
          var action_type = WeaponData.ActionType.ACT1;
          var weapon_param = weapon.GetWeaponParam( action_type );

          var target = weapon.firePoint.position + ( direction * 100.0f );
          target += UnityEngine.Random.onUnitSphere * weapon_param.hitCircleSize;

          var fire_dir = ( target - weapon.firePoint.transform.position ).normalized;
          // Fired straight along the jittered direction with a null target, so no angle-limit
          // check applies here.
          weapon.BossFire( action_type, null, fire_dir );
        }
      }
    }
  }
}
