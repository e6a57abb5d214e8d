/*
 * Drives the boss as a per-frame state machine. Update syncs life from the network in the lobby,
 * runs the handler for the current AIState and applies movement, then checks death, a life-state
 * change and trap damage in that priority order. Idle chooses an action, offline from the action
 * table for the current life state and in the lobby from the network, and SetActionState turns it
 * into Run, Seach, Wait or Escape. Run closes to the attack's distance and angle before
 * boss03Attack starts it, and Escape runs to the nearest bush node and then hides. Every
 * transition goes through SetAIState, which resets the shared timer.
 */
using UnityEngine;

/// <summary>
/// ボス03(タイガー)の制御.
/// 行動テーブル(boss03ActionList)から行動を選び, ターゲットへ近づいて boss03Attack で攻撃する.
/// ライフ状態が変わった時と行動テーブルで「逃走」が選ばれた時は, 一番近い草むら(BossMoveNodeCollection のノード)へ逃げて隠れる.
/// </summary>
public class boss03Control : MonoBehaviour
{
  /// <summary>
  /// 行動テーブルのステート番号(Boss003StateParamCollection の state_no). 攻撃は boss03Attack.AttackType と同じ番号.
  /// </summary>
  public enum ActionState
  {
    Invalid       =  0,
    Tail          =  1,
    Div           =  2,
    Claw          =  3,
    PlasmaBomb    =  4,
    Thunder       =  5,
    Plasma        =  6,
    Escape        =  7,
    Wait          =  8,
    ChangeTarget  =  9,
  }

  /// <summary>
  /// AI状態
  /// </summary>
  public enum AIState
  {
    Idle,
    Seach,
    Run,
    Attack,
    Wait,
    Escape,
    Hide,
    Down,
    Die,
  }

  //--定数宣言--

  private const string MODEL_PATH = "Model/Boss/Boss003/boss003";

  /// <summary>
  /// After a ChangeTarget, m_TargetTimer counts down from this value, and m_TargetChangeEnable
  /// stays false until it reaches zero.
  /// </summary>
  private const float TARGET_INTERVAL = 20.0f;      // ターゲット変更interval
  private const float HIDE_TIME = 3.0f;             // 草むらに隠れている時間
  private const float WAIT_TIME = 1.0f;             // 待機行動の時間
  private const float ESCAPE_DISTANCE = 50.0f;      // 草むらに着いたとみなす距離
  private const float ESCAPE_SPEED_RATE = 2.0f;     // 逃走時の速度倍率

  // 攻撃開始の距離と角度(ActionState の順)
  private static readonly float[] ATTACK_DISTANCE = { 0.0f, 200.0f, 400.0f, 150.0f, 600.0f, 3000.0f, 600.0f };
  /// <summary>
  /// Both arrays are indexed by the attack's ActionState value, so they only have entries 0 to 6;
  /// for example Claw (3) gets distance 150 and angle 30 as MoveToTarget's limits. Escape, Wait and
  /// ChangeTarget never index them because only the six attack states lead to Run.
  /// </summary>
  private static readonly float[] ATTACK_ANGLE = { 0.0f, 360.0f, 20.0f, 30.0f, 20.0f, 360.0f, 20.0f };

  //--パラメータ--

  public CharacterController m_CharacterController = null;
  public BossTargetSelect m_targetSelect = null;
  public BossStatus m_Status = null;
  public BossDamage m_BossDamage = null;
  public BossComm m_BossComm = null;
  public BossAttackData m_bossAttackData = null;
  public boss03Attack m_Attack = null;

  public float m_moveSpeed = 150.0f;
  public float m_rotSpeed = 180.0f;
  /// <summary>
  /// Seconds Run may chase before it gives up and returns to Idle without attacking.
  /// </summary>
  public float m_RunLimitTime = 10.0f;

  //------

  private GameObject m_BossModel;
  private CollectNode m_BossModelNode;
  private Transform m_Transform;
  private Transform m_Target;
  private PlayerControl m_TargetPlayer;
  private BossMoveControl m_MoveControl;

  private BossActionDecide m_ActionDecide;
  private boss03ActionList m_ActionList;

  private AIState m_aiState = AIState.Idle;
  private ActionState m_nextAction = ActionState.Invalid;
  /// <summary>
  /// Weapon group chosen along with the action and passed to AttackStart; it stays -1 until an
  /// action sets it.
  /// </summary>
  private int m_WeaponGroupNo = -1;
  private float m_timer;
  /// <summary>
  /// Recovery time set by SetIdleTime. Idle waits this long before choosing, then zeroes it, so it
  /// applies to one decision only.
  /// </summary>
  private float m_idleTime;
  private float m_downTime;
  private float m_TargetTimer;
  private bool m_TargetChangeEnable = true;
  private Transform m_EscapePoint;
  /// <summary>
  /// Lets StateDie report the defeat to StageStatic only once, because the Die handler runs again
  /// every frame.
  /// </summary>
  private bool m_DestroyEnd = false;

  /// <summary>
  /// 攻撃情報
  /// </summary>
  public BossAttackData AttackData { get { return m_bossAttackData; } }

  /// <summary>
  /// ボスモデルのノードリスト
  /// </summary>
  public CollectNode BossModelNodeCollect { get { return m_BossModelNode; } }

  /// <summary>
  /// ターゲット
  /// </summary>
  public Transform Target { get { return m_Target; } }

  private bool isLobby { get { return m_BossComm != null && m_BossComm.isLobby; } }

  /// <summary>
  /// Without a BossStatus the boss counts as being in its first life state, so GetActionTable
  /// returns FirstAction.
  /// </summary>
  private BossStatus.LifeState LifeState { get { return ( m_Status != null ) ? m_Status.NowState : BossStatus.LifeState.First; } }

  /// <summary>
  /// モデルと移動制御の作成
  /// </summary>
  private void Awake()
  {
    SoundManager.instance.Load( SoundGroupID.BOSS000 );
    SoundManager.instance.Load( SoundGroupID.BOSS003 );
    // Offline, the boss ID in the weapon-parameter collection is forced to TIGER before Start
    // builds the action table from the same collection's BossRank.
    if ( !isLobby )
    {
      // ロビーではない場合はタイガー固定
      BossWepParamCollection.BossID = GameConst.BossType.TIGER;
    }

    m_Transform = transform;

    m_BossModel = ResourceLoadUtil.Create( MODEL_PATH );
    if ( m_BossModel == null ) { Debug.LogError( "Boss Model is NULL!! Check Setting Prefab" ); }
    m_BossModel.name = "boss003";
    m_BossModelNode = new CollectNode( m_BossModel );
    BossUtil.SetAttachGameObject( m_BossModel, this.gameObject );

    m_MoveControl = new BossMoveControl( m_CharacterController, m_Transform );
    m_MoveControl.Flying = false;
  }

  private void OnDestroy()
  {
    SoundManager.instance.Release( SoundGroupID.BOSS000 );
    SoundManager.instance.Release( SoundGroupID.BOSS003 );
  }

  /// <summary>
  /// 行動テーブルの作成
  /// </summary>
  private void Start()
  {
    m_ActionDecide = new BossActionDecide( (int)ActionState.ChangeTarget, (int)ActionState.Invalid );
    m_ActionList = new boss03ActionList( BossWepParamCollection.BossRank );

    m_MoveControl.MoveVec = Vector3.zero;
    m_MoveControl.Rotate = m_Transform.rotation;

    if ( m_BossComm != null )
    {
      m_BossComm.Init( this.gameObject );
      m_BossComm.SendRequestBossTigerInfo();
      m_BossComm.SendRequestAction();
    }
    if ( m_Status != null ) { m_Status.DispGauge = true; }

    SetAIState( AIState.Idle );
  }

  private void Update()
  {
    if ( m_Status != null )
    {
      // In the lobby, life values come from BossComm every frame and overwrite local values, so
      // the death and life-state checks below follow the network.
      m_Status.isLobby = isLobby;
      if ( isLobby )
      {
        m_Status.NowLife = m_BossComm.HP;
        m_Status.TempLife = m_BossComm.TMPHP;
        m_Status.SetupLife( m_BossComm.MHP );
      }
    }

    // Counts down the lockout that ChangeTarget starts; once it reaches zero, target changes are
    // allowed again.
    m_TargetTimer -= Time.deltaTime;
    if ( m_TargetTimer < 0.0f )
    {
      m_TargetTimer = 0.0f;
      m_TargetChangeEnable = true;
    }

    switch ( m_aiState )
    {
      case AIState.Idle:    StateIdle();    break;
      case AIState.Seach:   StateSeach();   break;
      case AIState.Run:     StateRun();     break;
      case AIState.Attack:  StateAttack();  break;
      case AIState.Wait:    StateWait( WAIT_TIME ); break;
      case AIState.Escape:  StateEscape();  break;
      case AIState.Hide:    StateWait( HIDE_TIME ); break;
      case AIState.Down:    StateWait( m_downTime ); break;
      case AIState.Die:     StateDie();     break;
    }

    // Movement is applied after the state handler every frame, including while dead.
    m_MoveControl.UpdateMove();

    // Nothing leaves Die, so once dead, the checks below and the lobby position sends stop for
    // good.
    if ( m_aiState == AIState.Die )
    {
      return;
    }
    // 死亡
    if ( m_Status != null && m_Status.NowLife <= 0 )
    {
      AttackClear();
      SetAIState( AIState.Die );
    }
    // ライフ状態が変わったら草むらへ逃げる
    else if ( m_Status != null && m_Status.IsChangeState() )
    {
      StartEscape();
    }
    // トラップによるダウン・捕縛
    else if ( m_BossDamage != null )
    {
      // If a flag stays true across frames, StartDown runs each frame and resets the timer, so the
      // down lasts until the flag clears plus the given time.
      if ( m_BossDamage.isBind ) { StartDown( m_BossDamage.BindTime ); }
      else if ( m_BossDamage.isDown ) { StartDown( m_BossDamage.DownTime ); }
    }

    if ( isLobby )
    {
      m_BossComm.SendPosition( m_Transform.position );
      m_BossComm.SendDistance( m_Transform.position );
    }
  }

  //------------------------------------

  private void SetAIState( AIState _state )
  {
    // Resetting here lets Idle, Run and the wait states each measure time from their own entry.
    m_timer = 0.0f;
    m_aiState = _state;
  }

  private void SetTarget( PlayerControl _player )
  {
    m_TargetPlayer = _player;
    m_Target = ( _player != null ) ? _player.transform : null;
  }

  /// <summary>
  /// 行動の決定(オフライン: 行動テーブル, ロビー: 通信の行動)
  /// </summary>
  private void StateIdle()
  {
    m_timer += Time.deltaTime;
    if ( m_timer <= m_idleTime )
    {
      return;
    }

    var action = new BossActionDecide.ActionReturn( (int)ActionState.Invalid, -1 );
    if ( isLobby )
    {
      // In the lobby, Idle waits until the network flags an action with a positive number, and the
      // target is taken from the communication number that is sent.
      if ( !m_BossComm.isActionUpdate || m_BossComm.ActionNo <= 0 )
      {
        return;
      }
      SetTarget( BossUtil.GetCommNoPlayer( m_BossComm.TargetNo ) );
      action.ActionState = m_BossComm.ActionNo;
    }
    else if ( m_Target == null || m_TargetPlayer == null || m_TargetPlayer.isDead )
    {
      // Offline, with no living target, a target change is forced and the table is not consulted.
      action.ActionState = (int)ActionState.ChangeTarget;
    }
    else
    {
      action = m_ActionDecide.GetActionStateEx( GetActionTable(), m_Transform, m_Target, m_TargetChangeEnable );
    }
    m_idleTime = 0.0f;
    SetActionState( action.ActionState, action.WeaponGrpNo );
  }

  private BossActionDecide.ActionDecide[][] GetActionTable()
  {
    // Middle uses MiddleAction, Pinch uses LastAction, and First or any other state uses
    // FirstAction.
    switch ( LifeState )
    {
      case BossStatus.LifeState.Middle: return m_ActionList.MiddleAction;
      case BossStatus.LifeState.Pinch:  return m_ActionList.LastAction;
      default:                          return m_ActionList.FirstAction;
    }
  }

  /// <summary>
  /// 選ばれた行動へ
  /// </summary>
  private void SetActionState( int _action, int _weapon )
  {
    m_WeaponGroupNo = _weapon;
    switch ( (ActionState)_action )
    {
      case ActionState.Tail:
      case ActionState.Div:
      case ActionState.Claw:
      case ActionState.PlasmaBomb:
      case ActionState.Thunder:
      case ActionState.Plasma:
        m_nextAction = (ActionState)_action;
        // Without a target the boss searches first; Seach then returns to Idle, which chooses a
        // new action instead of resuming this one.
        SetAIState( ( m_Target != null ) ? AIState.Run : AIState.Seach );
        break;
      case ActionState.Escape:
        StartEscape();
        break;
      case ActionState.Wait:
        SetAIState( AIState.Wait );
        break;
      case ActionState.ChangeTarget:
        // Only m_Target is cleared; m_TargetPlayer is kept so that Seach can pass it as the player
        // to leave out.
        m_Target = null;
        m_TargetTimer = TARGET_INTERVAL;
        m_TargetChangeEnable = false;
        SetAIState( AIState.Seach );
        break;
      // Invalid or any unrecognised number, including one received from the network, returns to
      // Idle.
      default:
        SetAIState( AIState.Idle );
        break;
    }
  }

  /// <summary>
  /// 索敵(前のターゲット以外, いなければ前のターゲット)
  /// </summary>
  private void StateSeach()
  {
    PlayerControl select_target = null;
    if ( isLobby )
    {
      // In the lobby the target is the player with the communication number the network holds, and
      // Seach retries every frame until that player is found.
      select_target = BossUtil.GetCommNoPlayer( m_BossComm.TargetNo );
    }
    else if ( m_targetSelect != null )
    {
      // Offline, the current m_TargetPlayer is passed as the player to leave out of the selection.
      select_target = m_targetSelect.GetTargetOmitPlayer( m_Transform.position, BossTargetSelect.SelectType.MaxDamage1, m_TargetPlayer );
    }
    if ( select_target != null )
    {
      SetTarget( select_target );
      SetAIState( AIState.Idle );
    }
  }

  /// <summary>
  /// 攻撃位置までターゲットへ近づく
  /// </summary>
  private void StateRun()
  {
    m_timer += Time.deltaTime;
    // The boss gives up after m_RunLimitTime seconds or if the target is lost, and Idle then
    // chooses again.
    if ( m_Target == null || m_timer > m_RunLimitTime )
    {
      SetAIState( AIState.Idle );
      return;
    }
    int no = (int)m_nextAction;
    // The limits come from the tables by attack number; for example Div (2) uses distance 400 and
    // angle 20.
    if ( m_MoveControl.MoveToTarget( m_Target, m_Target.position, m_moveSpeed, m_rotSpeed, ATTACK_DISTANCE[no], ATTACK_ANGLE[no] ) )
    {
      m_Attack.AttackStart( no, m_WeaponGroupNo );
      SetAIState( AIState.Attack );
    }
  }

  /// <summary>
  /// 攻撃が全部出たら待機へ(硬直は SetIdleTime)
  /// </summary>
  private void StateAttack()
  {
    // AttackClear ends the attack object before Idle picks the next action.
    if ( m_Attack.isAttackEnd )
    {
      AttackClear();
      SetAIState( AIState.Idle );
    }
  }

  private void StateWait( float _time )
  {
    m_timer += Time.deltaTime;
    // This one handler serves Wait, Hide and Down using WAIT_TIME, HIDE_TIME or the trap time; for
    // example Hide returns to Idle after 3 seconds.
    if ( m_timer > _time )
    {
      SetAIState( AIState.Idle );
    }
  }

  /// <summary>
  /// 草むらへ走る. 着いたら隠れる.
  /// </summary>
  private void StateEscape()
  {
    if ( m_EscapePoint == null )
    {
      SetAIState( AIState.Idle );
      return;
    }
    // The boss runs at ESCAPE_SPEED_RATE times its move speed, which is 300 with the default 150,
    // and it arrives within 50 units at any angle.
    if ( m_MoveControl.MoveToTarget( m_EscapePoint, m_EscapePoint.position, m_moveSpeed * ESCAPE_SPEED_RATE, m_rotSpeed, ESCAPE_DISTANCE, 360.0f ) )
    {
      SetAIState( AIState.Hide );
    }
  }

  private void StateDie()
  {
    if ( !m_DestroyEnd )
    {
      m_DestroyEnd = true;
      if ( StageStatic.instance != null )
      {
        StageStatic.instance.OnBossDestroy();
      }
    }
  }

  /// <summary>
  /// 一番近い草むらへ逃げる
  /// </summary>
  private void StartEscape()
  {
    // Any running attack is cancelled before the boss runs.
    AttackClear();
    m_EscapePoint = null;
    if ( BossMoveNodeCollection.instance != null && BossMoveNodeCollection.instance.NodeArray != null )
    {
      float near_dist = float.MaxValue;
      foreach ( var node in BossMoveNodeCollection.instance.NodeArray )
      {
        var escape = node.GetComponent< boss03BushEscape >();
        // A node with boss03BushEscape supplies its own escape point; otherwise the node's own
        // transform is used.
        var point = ( escape != null ) ? escape.EscapePoint : node.transform;
        float dist = MathUtil.GetCircleDistance( m_Transform.position, point.position );
        // A strict less-than keeps the first node when two are equally near; distance is measured
        // with MathUtil.GetCircleDistance.
        if ( dist < near_dist )
        {
          near_dist = dist;
          m_EscapePoint = point;
        }
      }
    }
    // With no node collection or no nodes, the boss stays in Idle instead of escaping.
    SetAIState( ( m_EscapePoint != null ) ? AIState.Escape : AIState.Idle );
  }

  private void StartDown( float _time )
  {
    AttackClear();
    // StateWait reads this time, which is the trap's bind or down time, while the boss is in Down.
    m_downTime = _time;
    SetAIState( AIState.Down );
  }

  private void AttackClear()
  {
    if ( m_Attack != null )
    {
      m_Attack.AttackEnd();
    }
  }

  /// <summary>
  /// 攻撃後の硬直時間(boss03Attack から)
  /// </summary>
  private void SetIdleTime( BossWeponSkillParam _skill_param )
  {
    // Sets the recovery that Idle waits out before its next decision; Idle clears it after one
    // use.
    m_idleTime = _skill_param.f_skill_wait_sec;
  }
}
