/*
 * Runs the first boss's attacks by sending each AttackTimer entry, by its attack number, to a
 * routine that does one of three things: arms a hit collider on the boss body, spawns bullets or
 * rubble, or fires a PlayerWeapon at the locked target. Start takes node transforms from the
 * model's node collection, places the weapons and the chest collider there, and then clears the
 * attack state. AttackInit locks onto the control's target and re-arms the missile or vulcan
 * weapon before those attacks. AttackReset switches the colliders off and drops the lock.
 * LockObject and the missile target fields are shared between the missile setup and the per-tick
 * missile routine.
 */
using UnityEngine;

public class boss01Attack : BossAttackBase
{
  // 攻撃コンポ
  public boss01Control m_control;

  // 攻撃判定
  public BossAttackHitCollection m_attackColider;

  // 攻撃弾
  public PlayerWeapon m_MissileWeapon;
  /// <summary>
  /// Set up in Start at the gun node and fired by Valcan through the angle-limited boss fire.
  /// </summary>
  public PlayerWeapon m_ValcanWeapon;
  /// <summary>
  /// Attached to node nc_b_L_te, which the local RightRPPos holds in Start.
  /// </summary>
  public PlayerWeapon m_LastPunchLWeapon;
  public PlayerWeapon m_LastPunchRWeapon;

  // 攻撃動作時間情報定義
  public enum AttackType
  {
    /// <summary>
    /// Numbering starts at 1 for real attacks, because AttackProc compares these values as plain
    /// ints against AttackTimer.AttackNo.
    /// </summary>
    INVALID = 0,
    PUNCH_COMBO1_L,
    PUNCH_COMBO1_R,
    PUNCH_COMBO2_L,
    PUNCH_COMBO2_R,
    BODY_PRESS,
    GAREKI,
    ROCKET_PUNCH_L,
    ROCKET_PUNCH_R,
    MISSILE,
    VALCAN,
    LAST_ROCKET_PUNCH_L,
    LAST_ROCKET_PUNCH_R,
    LAST_AREA_ATTACK,
    JUMP_LAND,
    DOWN_END,

    /// <summary>
    /// Equals 16, one past DOWN_END.
    /// </summary>
    MAX,
  }

  // 攻撃武器定義
  public enum WeaponGroupNo
  {
    /// <summary>
    /// Real groups count from 0, so INVALID at -1 cannot collide with a real group.
    /// </summary>
    INVALID = -1,
    PUNCH_COMBO1 = 0,
    PUNCH_COMBO2,
    BODY_PRESS,
    GAREKI,
    ROCKET_PUNCH,
    MISSILE,
    VALCAN,
  }

  // その他のデータ
  private UnityEngine.Transform[] m_RocketPunchShotPos = new UnityEngine.Transform[2];
  /// <summary>
  /// One slot per hand, indexed by the same 0/1 hand value as the shot positions; RocketPunch falls
  /// back to the shot transform when a slot is null.
  /// </summary>
  public UnityEngine.Transform[] m_RocketPunchBackPos = new UnityEngine.Transform[2];
  /// <summary>
  /// Counts down by frame time in Missile; at zero it is reset to the weapon's attackInterval and
  /// the missile target moves on.
  /// </summary>
  private float m_change_time = 0.0f;    // ミサイルターゲットを変えた時間
  private PlayerControl m_missileTarget = null;
  /// <summary>
  /// Holds 255 minus the target player's commNo, so commNo 254 is stored as 1.
  /// </summary>
  private int m_MisTargetNo = 0;         // ミサイルターゲット番号
  private CollectNode m_collectNode = null;

	// Use this for initialization
	void Start ()
  {
    if (m_control != null)
    {
      // AttackProc does nothing and returns false while AttackData is null.
      AttackData = m_control.AttackData;
    }

    m_collectNode = m_control.BossModelNodeCollect;

    // ロケットパンチ発射位置取得
    UnityEngine.GameObject RightRPPos = m_collectNode.GetNode("nc_b_L_te");
    // Index 0 (ROCKET_PUNCH_L) fires from nc_b_L_te and index 1 fires from nc_b_R_te.
    UnityEngine.GameObject LeftRPPos = m_collectNode.GetNode("nc_b_R_te");
    m_RocketPunchShotPos[0] = RightRPPos.transform;
    m_RocketPunchShotPos[1] = LeftRPPos.transform;

    // 攻撃用コリジョン設定
    if (m_attackColider != null)
    {
      UnityEngine.GameObject node = m_collectNode.GetNode("nc_b_mune");
      // 胸の攻撃
      if (m_attackColider[2] != null)
      {
        // Slot 2 follows the chest node, which is why BodyPress activates slot 2.
        BossUtil.SetAttachGameObject(m_attackColider[2].gameObject, node);
      }
    }

    // 武器設定
    UnityEngine.GameObject MissileNode = m_collectNode.GetNode("n_missile");
    UnityEngine.GameObject ValcanNode = m_collectNode.GetNode("n_gun"); 
    
    // The parameter indices 8 to 11 match the indices that Missile (8) and Valcan (9) read again
    // later.
    InitPlayerWeapon(m_MissileWeapon, 8, MissileNode);
    InitPlayerWeapon(m_ValcanWeapon, 9, ValcanNode);
    InitPlayerWeapon(m_LastPunchLWeapon, 10, RightRPPos);
    InitPlayerWeapon(m_LastPunchRWeapon, 11, LeftRPPos);

	  // 攻撃情報をクリア
	  AttackEnd();
	}

  // 個々の攻撃処理
  protected override bool AttackProc(AttackTimer _attack_info)
  {
    // MISSILE and VALCAN leave this false, while every other case returns true, including unknown
    // numbers.
    bool res_bool = false;

    int attack_no = _attack_info.AttackNo;
    if (AttackData != null)
    {
      switch (attack_no)
      {
        case (int)AttackType.PUNCH_COMBO1_L:
        case (int)AttackType.PUNCH_COMBO1_R:
        case (int)AttackType.PUNCH_COMBO2_L:
        case (int)AttackType.PUNCH_COMBO2_R:
          res_bool = true;
          PunchCombo(_attack_info);
          break;
        case (int)AttackType.BODY_PRESS:
          res_bool = true;
          BodyPress(_attack_info);
          break;
        case (int)AttackType.GAREKI:
          res_bool = true;
          Gareki(_attack_info);
          break;
        case (int)AttackType.ROCKET_PUNCH_L:
          res_bool = true;
          // The second argument is the hand: 0 picks the left shot and back positions, 1 the
          // right.
          RocketPunch(_attack_info, 0);
          break;
        case (int)AttackType.ROCKET_PUNCH_R:
          res_bool = true;
          RocketPunch(_attack_info, 1);
          break;
        case (int)AttackType.MISSILE:
          Missile(_attack_info);       // ひとりずつ順番に撃っていく
          break;
        case (int)AttackType.VALCAN:
          Valcan(_attack_info);
          break;
        case (int)AttackType.LAST_ROCKET_PUNCH_L:
          res_bool = true;
          LastRocketPunch(m_LastPunchLWeapon);
          break;
        case (int)AttackType.LAST_ROCKET_PUNCH_R:
          res_bool = true;
          LastRocketPunch(m_LastPunchRWeapon);
          break;
        case (int)AttackType.LAST_AREA_ATTACK:
          res_bool = true;
          LastArea();
          break;
        case (int)AttackType.JUMP_LAND:
          res_bool = true;
          JumpLand();
          break;
        case (int)AttackType.DOWN_END:
          res_bool = true;
          DownEnd(attack_no);
          break;
        default:
          res_bool = true;
          break;
      }
    }

    return res_bool;
  }

  // 攻撃初期時の処理設定
  protected override void AttackInit(AttackTimer _attack_info)
  {
    // The lock set here is what LastRocketPunch, Missile and Valcan need; each of them does
    // nothing while LockObject is null.
    GetLockObject(m_control.Target);

    if (_attack_info.AttackNo == (int)AttackType.MISSILE)
    {
      // ミサイル発射データ取得
      WeaponParam param = GetGroupWeaponParam(_attack_info.WeaponGroupNo, 0, 8);

      // 設定
      UnityEngine.GameObject ShotPos = m_collectNode.GetNode("n_missile");
      // Replaces the index-8 set-up from Start with the current group's slot-0 parameters, so each
      // missile attack uses its own group.
      InitPlayerWeapon(m_MissileWeapon, param, ShotPos);

      if (m_control.Target != null)
      {
        m_missileTarget = m_control.Target.GetComponent<PlayerControl>();
        // Starts the missile rotation at the current target, stored in the 255-minus form that
        // Missile matches against.
        m_MisTargetNo = 255 - m_missileTarget.commNo;
      }
    }
    else if (_attack_info.AttackNo == (int)AttackType.VALCAN)
    {
      // バルカンデータ取得
      WeaponParam param = GetGroupWeaponParam(_attack_info.WeaponGroupNo, 0, 9);

      // 設定
      UnityEngine.GameObject ShotPos = m_collectNode.GetNode("n_gun");
      InitPlayerWeapon(m_ValcanWeapon, param, ShotPos);
    }
  }

  // 攻撃終了時もしくはエラー時の設定
  protected override void AttackReset()
  {
    // Every attack collider is switched off, so no punch or press hitbox stays live after the
    // attack ends.
    m_attackColider.AllDeactivate();
    LockObject = null;
  }

  private void PunchCombo(AttackTimer _attack_info)
  {
    // The hand selects the collider slot. The parameter index is the HandLR value for combo 1 and
    // that value plus 2 for combo 2, and the group slot is 0 for left and 1 for right.
    int hand = 0;
    int attack_no = 0;

    int attack_id = _attack_info.AttackNo;
    WeaponParam weapon = null;
    BossWeponSkillParam skill_param = null;
    switch (attack_id)
    {
      case (int)AttackType.PUNCH_COMBO1_L:
        hand = (int)BossAttackHitCollection.HandLR.LEFT;
        attack_no = (int)BossAttackHitCollection.HandLR.LEFT;
        weapon = GetGroupWeaponParam(_attack_info.WeaponGroupNo, 0, attack_no);
        skill_param = GetGroupSkillWeaponParam(_attack_info.WeaponGroupNo, 0, attack_no);
        break;
      case (int)AttackType.PUNCH_COMBO1_R:
        hand = (int)BossAttackHitCollection.HandLR.RIGHT;
        attack_no = (int)BossAttackHitCollection.HandLR.RIGHT;
        weapon = GetGroupWeaponParam(_attack_info.WeaponGroupNo, 1, attack_no);
        skill_param = GetGroupSkillWeaponParam(_attack_info.WeaponGroupNo, 1, attack_no);
        break;
      case (int)AttackType.PUNCH_COMBO2_L:
        hand = (int)BossAttackHitCollection.HandLR.LEFT;
        attack_no = (int)BossAttackHitCollection.HandLR.LEFT + 2;
        weapon = GetGroupWeaponParam(_attack_info.WeaponGroupNo, 0, attack_no);
        skill_param = GetGroupSkillWeaponParam(_attack_info.WeaponGroupNo, 0, attack_no);
        break;
      case (int)AttackType.PUNCH_COMBO2_R:
        hand = (int)BossAttackHitCollection.HandLR.RIGHT;
        attack_no = (int)BossAttackHitCollection.HandLR.RIGHT + 2;
        weapon = GetGroupWeaponParam(_attack_info.WeaponGroupNo, 1, attack_no);
        skill_param = GetGroupSkillWeaponParam(_attack_info.WeaponGroupNo, 1, attack_no);
        break;
      default:
        break;
    }

    // コントロール用の時間設定
    if (m_control != null)
    {
      // The skill parameter decides how long the controller idles after this hit.
      SetIdleTime(m_control.gameObject, skill_param);
    }

    // If no case matched, this activates slot 0 with a null weapon.
    m_attackColider.ActiveAttackColider(hand, weapon);
  }

  private void BodyPress(AttackTimer _attack_info)
  {
    // Parameter index 4 in group slot 0; it drives collider slot 2, which Start fixed to the
    // chest.
    WeaponParam weapon = GetGroupWeaponParam(_attack_info.WeaponGroupNo, 0, 4);
    BossWeponSkillParam skill_param = GetGroupSkillWeaponParam(_attack_info.WeaponGroupNo, 0, 4);
    // コントロール用の時間設定
    if (m_control != null)
    {
      SetIdleTime(m_control.gameObject, skill_param);
    }
    m_attackColider.ActiveAttackColider(2, weapon);
  }

  private void Gareki(AttackTimer _attack_info)
  {
    // Parameter index 5 supplies the rubble prefab and its settings.
    WeaponParam weapon = GetGroupWeaponParam(_attack_info.WeaponGroupNo, 0, 5);
    BossWeponSkillParam SkillParam = GetGroupSkillWeaponParam(_attack_info.WeaponGroupNo, 0, 5);
    // コントロール用の時間設定
    if (m_control != null)
    {
      SetIdleTime(m_control.gameObject, SkillParam);
    }

    // Spawns one rubble object per player and aims it at that player's current position. A failed
    // spawn or a missing boss01Gareki component ends the loop, so the remaining players get none.
    foreach (var i in StageStatic.instance.playerCollection)
    {
      {
        if (weapon != null && weapon.bulletPrefab != null)
        {
          UnityEngine.GameObject gameObj = Instantiate(weapon.bulletPrefab, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
          if (gameObj == null)
          {
            break;
          }

          boss01Gareki garegare = gameObj.GetComponent<boss01Gareki>();
          if (garegare == null)
          {
            break;
          }

          garegare.Init(weapon, i.transform.position);
        }
      }
    }
  }

  // ロケットパンチ
  private void RocketPunch(AttackTimer _attack_info, int _hand)
  {
    // Parameter index 6 for the left punch and 7 for the right; _hand chooses both the group slot
    // and the hand node.
    int attack_no = 6;
    int attack_id = _attack_info.AttackNo;
    switch (attack_id)
    {
      case (int)AttackType.ROCKET_PUNCH_L:
        attack_no = 6;
        break;
      case (int)AttackType.ROCKET_PUNCH_R:
        attack_no = 7;
        break;
    }
    WeaponParam weapon = GetGroupWeaponParam(_attack_info.WeaponGroupNo, _hand, attack_no);
    BossWeponSkillParam skill_param = GetGroupSkillWeaponParam(_attack_info.WeaponGroupNo, _hand, attack_no);
    // コントロール用の時間設定
    if (m_control != null)
    {
      SetIdleTime(m_control.gameObject, skill_param);
    }
    if (weapon != null &&
        weapon.bulletPrefab != null &&
        m_RocketPunchShotPos[_hand] != null)
    {
      UnityEngine.Transform ShotTra = m_RocketPunchShotPos[_hand];
      // Spawned at the hand node's position but with the boss's own rotation.
      UnityEngine.GameObject gameObj = Instantiate(weapon.bulletPrefab, ShotTra.position, transform.rotation) as UnityEngine.GameObject;
      if (gameObj == null)
      {
        return;
      }

      boss01RocketPunch bullet = gameObj.GetComponent<boss01RocketPunch>();
      if (bullet == null)
      {
        return;
      }

      bool is_last_attack = false;
      if (attack_id == (int)boss01Attack.AttackType.LAST_ROCKET_PUNCH_L ||
          attack_id == (int)boss01Attack.AttackType.LAST_ROCKET_PUNCH_R)
      {
        is_last_attack = true;
      }

      // 位置を初期化
      if (m_RocketPunchBackPos[_hand] != null)
      {
        bullet.Init(weapon, m_RocketPunchBackPos[_hand], ShotTra, m_control, _hand, is_last_attack);
      }
      else
      {
        // With no back position set, the shot transform serves as both ends of the punch's path.
        bullet.Init(weapon, ShotTra, ShotTra, m_control, _hand, is_last_attack);
      }
    }
  }
  
  // 最後の攻撃
  private void LastRocketPunch(PlayerWeapon _weapon)
  {
    // Does nothing without a lock. The bullet rotation comes from the boss, and the shot goes
    // through the angle check along the controller's forward direction.
    if (_weapon != null && LockObject != null)
    {
      _weapon.BulletRotate = transform.rotation;
      UnityEngine.Vector3 forward = m_control.transform.forward;
      BossUtil.CheckAngleLimitBossFire(m_control.transform, forward, LockObject, _weapon, false);
    }
  }

  private void Missile(AttackTimer _attack_info)
  {
    WeaponParam weapon = GetGroupWeaponParam(_attack_info.WeaponGroupNo, 0, 8);
    BossWeponSkillParam SkillParam = GetGroupSkillWeaponParam(_attack_info.WeaponGroupNo, 0, 8);
    // コントロール用の時間設定
    if (m_control != null)
    {
      SetIdleTime(m_control.gameObject, SkillParam);
    }

    if (m_MissileWeapon != null && LockObject != null)
    {
      // 少し上を向かせたい・・・
      UnityEngine.Vector3 tmp_rotate;
      tmp_rotate = transform.rotation.eulerAngles;
      // Pitches the launch 40 degrees up by lowering the Euler x angle; for a boss at yaw 90 this
      // gives (-40, 90, 0).
      UnityEngine.Quaternion tmp_rot = UnityEngine.Quaternion.Euler(tmp_rotate.x - 40.0f, tmp_rotate.y, tmp_rotate.z);
      m_MissileWeapon.BulletRotate = tmp_rot;

      // Fires once per call, so missiles keep coming at the current lock for as long as the attack
      // runs.
      m_MissileWeapon.BossFire(WeaponData.ActionType.ACT1, LockObject, UnityEngine.Vector3.zero);

      // The target only moves between players in lobby mode; otherwise the lock from AttackInit
      // stays.
      if (m_control.isLobby)
      {
        m_change_time -= UnityEngine.Time.deltaTime;
        if (m_change_time <= 0.0f)
        {
          m_change_time = weapon.attackInterval;
          bool InitFlag = true;
          int tryCount = 0;
          do
          {
            // Steps through 0 to 3 and wraps around, for example 3 becomes (3 + 5) % 4 = 0.
            m_MisTargetNo = (m_MisTargetNo + 1 + 4) % 4;

            foreach (var i in StageStatic.instance.playerCollection)
            {
              if (i != null)
              {
                // Matches the player whose commNo is 255 minus the slot; if several match, the
                // last one in the collection wins.
                if ((i.commNo == (255 - m_MisTargetNo)))
                {
                  LockObject = i.GetComponentInChildren<CameraLockObject>();
                  InitFlag = false;
                }
              }
            }
          }
          while (InitFlag && ++tryCount < 4);
        }
      }
    }
  }

  private void Valcan(AttackTimer _attack_info)
  {
    BossWeponSkillParam SkillParam = GetGroupSkillWeaponParam(_attack_info.WeaponGroupNo, 0, 9);
    // コントロール用の時間設定
    if (m_control != null)
    {
      SetIdleTime(m_control.gameObject, SkillParam);
    }

    if (m_ValcanWeapon != null && LockObject != null)
    {
      // Unlike LastRocketPunch, this passes Vector3.zero as the forward direction to the angle
      // check.
      BossUtil.CheckAngleLimitBossFire(m_control.transform, UnityEngine.Vector3.zero, LockObject, m_ValcanWeapon, false);
    }
  }

  /// <summary>
  /// Uses parameter index 10 on collider slot 3, the same slot as JumpLand, but sets no idle time.
  /// </summary>
  private void LastArea()
  {
    // データ取得
    WeaponParam weapon = GetParam(10);

    //  地面にコライダーを移動
    m_attackColider.ActiveAttackColider(3, weapon);
  }

  private void JumpLand()
  {
    // データ取得
    WeaponParam weapon = GetParam(12);
    // Index 12 supplies both the hit parameters and the idle time for the landing.
    BossWeponSkillParam skill_param = GetBossSkillParam(12);
    // コントロール用の時間設定
    if (m_control != null)
    {
      SetIdleTime(m_control.gameObject, skill_param);
    }

    // Slot 3 is the ground collider that LastArea also uses.
    m_attackColider.ActiveAttackColider(3, weapon);
  }

  private void DownEnd(int _attack_no)
  {
    WeaponParam weapon = GetParam(13);
    // Slots 0 and 1, the left and right hand colliders, share parameter index 13.
    m_attackColider.ActiveAttackColider(0, weapon);
    m_attackColider.ActiveAttackColider(1, weapon);
  }
}
