/*
 * Runs one spawned flying mob. Init copies its setup and registers it with the spawner, and
 * SetTarget gives it a player. Each Update runs the current AI state, holds the mob 20 units above
 * the target's height, banks it into turns and moves it through a BossMoveControl. Update also
 * moves a helper object on a shrinking circle around the target, and Run and Attack steer toward
 * that helper rather than the player. The states go Idle, Run, Attack, with Attack alternating
 * between circling and braking to fire; Die follows when life or live time runs out or ForceDie
 * arrives.
 */
using UnityEngine;

public class EnemyLoopAvoidMob : MonoBehaviour
{
    /// <summary>
    /// MAX_ROTZ caps the bank angle built in Update and is also passed to MoveToTarget while
    /// running; MAX_ROTANGLE caps how many degrees of one frame's yaw change feed into the bank.
    /// </summary>
    private const float MAX_ROTZ = 30f;
    private const float MAX_ROTANGLE = 1f;
    private const string MODEL_PATH = "Model/Boss/BossCommon/bit001";
    private const string FINISH_EFFECT_PATH = "Effect/Boss/BossCommon/efe_bs_bom";

    public enum AIState
    {
        Idle,
        Run,
        Wait,
        Attack,
        Die,
    }

    private enum MoveAroundState
    {
        Stop,
        Move,
        Wait
    }

    public CharacterController m_CharacterController = null;
    public BossStatus m_Status = null;
    public EnemyLoopAvoidMobAttack m_Attack;
    public BossAttackData m_AttackData = null;

    public GameObject m_lockObj = null;
    Transform m_Target = null;
    PlayerControl m_TargetPlayer = null;
    Transform m_Transform;
    BossMoveControl m_MoveControl;
    GameObject m_finishEffect = null;
    AIState m_aiState = AIState.Idle;

    float m_timer = 0;
    float m_LiveTimer = 0;
    CollisionFlags m_collisionFlg;
    bool m_DieFlg = false;
    Vector3 m_target_pos = Vector3.zero;

    /// <summary>
    /// Circling sub-state. Move circles, Stop (entered when Run arrives) and Wait (entered after
    /// each circling period) brake, and only Wait starts attacks.
    /// </summary>
    MoveAroundState m_moveState = MoveAroundState.Move;
    /// <summary>
    /// m_moveTime counts seconds in the current sub-state. m_moveStopTime is how long the current
    /// Stop or Wait lasts. m_MoveSpdTime feeds the speed curve, counting up while accelerating and
    /// down while braking.
    /// </summary>
    float m_moveTime = 0f;
    float m_moveStopTime = 0f;
    float m_MoveSpdTime = 0f;

    EnemyLoopAvoidMobRespawn m_Respawn = null;
    GameObject m_TempTarget = null;
    /// <summary>
    /// Polar position of the helper around the target in the XZ plane: angle in degrees from +X
    /// toward +Z, and radius.
    /// </summary>
    float m_temp_angle = 0f;
    float m_temp_dist = 0f;
    MobSetupInfo m_info = new MobSetupInfo();
    float m_beforeRotY = 0f;
    float m_RotZAngle = 0f;

    /// <summary>
    /// True while braking in Stop or Wait, which lets the bank return to zero.
    /// </summary>
    bool m_isHorizon = false;

    // GET SET
    public Transform Target { get { return m_Target; } }
    public PlayerControl TargetPlayer { get { return m_TargetPlayer; } }
    public BossAttackData AttackData { get { return m_AttackData; } }

    public bool isDead
    {
        get
        {
            return (m_aiState == AIState.Die);
        }
    }

    bool isGround
    {
        get
        {
            return ((m_collisionFlg & CollisionFlags.Below) != 0);
        }
    }

    bool isAttack
    {
        get
        {
            return ((m_Attack == null) ? false : m_Attack.isAttack);
        }
    }

    public bool isAttackState
    {
        get
        {
            return (m_aiState == AIState.Attack);
        }
    }

    float MoveSpeed { get { return m_info.MoveSpeed; } }
    float RotSpeed { get { return m_info.RotSpeed; } }
    float LiveTime { get { return m_info.LiveTime; } }

    // 追従開始距離
    float AttackDistance { get { return m_info.AttackDistance; } }

    // Setup Info
    float AroundMoveTime { get { return m_info.AroundMoveTime; } }
    float AroundStopTime { get { return m_info.AroundStopTime; } }
    float AccelTime { get { return m_info.AccelTime; } }
    float BrakeTime { get { return m_info.BrakeTime; } }
    float AttackWaitTime { get { return m_info.AttackWaitTime; } }
    EnemyLoopAvoidMobAttack.AttackType AttackType { get { return m_info.AttackType; } }

    // 初期化
    public void Init(MobSetupInfo _info, EnemyLoopAvoidMobRespawn _respawn)
    {
        // Copy keeps this mob's values apart from the shared row. The speed is then jittered by up
        // to MovSpeedRange either way, e.g. 50 with range 5 gives 45 to 55.
        m_info.Copy(_info);

        // 速度補正
        m_info.MoveSpeed += Random.Range(-(m_info.MovSpeedRange), m_info.MovSpeedRange);

        // Life
        if (m_Status != null)
        {
            m_Status.SetupLife(m_info.Life);
        }

        // リスポーン登録
        m_Respawn = _respawn;
        // _respawn must not be null; being listed lets AllMobDestroy reach this mob until StateDie
        // removes it.
        m_Respawn.AddMobList(this.gameObject);
    }

    // 他クラスから読むモデルのプレハブ
    static GameObject m_ModelPrefab = null;

    /// <summary>
    /// The static m_ModelPrefab is shared by all mobs; once LoadModelResource fills it, each mob
    /// instantiates from it instead of loading MODEL_PATH. The helper object made here is not
    /// parented to the mob.
    /// </summary>
    void Awake()
    {
        m_Transform = transform;
        m_CharacterController = GetComponent<CharacterController>();
        m_MoveControl = new BossMoveControl(m_CharacterController, m_Transform);
        m_MoveControl.Flying = true;
        m_TempTarget = new GameObject("MobTempTarget");

        // モデル読み込み
        if(m_ModelPrefab != null)
        {
            PrefabCreate.Create(m_ModelPrefab, m_Transform, true);
        }
        else
        {
            ResourceLoadUtil.Create(MODEL_PATH, m_Transform, true);
        }

        // エフェクト読み込み
        m_finishEffect = ResourceLoadUtil.Load(FINISH_EFFECT_PATH);
    }

    // Use this for initialization
    void Start()
    {
        // Start runs after Init, which the spawner calls right after instantiation, so
        // AttackDistance already holds the copied value and the helper's circle starts at that
        // radius.
        m_moveState = MoveAroundState.Move;
        m_MoveControl.MoveVec = Vector3.zero;
        m_MoveControl.Rotate = m_Transform.rotation;
        m_aiState = AIState.Idle;
        m_DieFlg = false;
        m_temp_dist = AttackDistance;
        m_beforeRotY = m_Transform.eulerAngles.y;
        m_RotZAngle = 0f;
        SetAIState(AIState.Idle);
    }

    // Update is called once per frame
    void Update()
    {
        switch (m_aiState)
        {
            case AIState.Idle: StateIdle(); break;
            case AIState.Run: StateRun(); break;
            case AIState.Attack: StateAttack(); break;
            case AIState.Die: StateDie(); break;
        }

        // Above target y+20 the vertical velocity gets -MoveSpeed, below it +MoveSpeed. After
        // UpdateMove a mob that crossed the line is snapped onto it: with the target at y 0, a mob
        // at 25 moving to 19 is set to 20.
        bool isOverR = false;
        bool isOverL = false;

        // イカとの距離を調整する
        if(m_Transform.position.y > m_Target.position.y + 20f)
        {
            isOverR = true;
            m_MoveControl.MoveVecY -= (1 * MoveSpeed);
        }
        else if (m_Transform.position.y < m_Target.position.y + 20f)
        {
            isOverL = true;
            m_MoveControl.MoveVecY += (1 * MoveSpeed);
        }

        // 内向きZ回転
        if (!m_isHorizon)
        {
            // diff is the signed shortest yaw change since last frame, clamped to ±1 degree, and
            // the bank moves against it, up to ±30. At 60 fps, yaw 350 to 10 gives a step of 6,
            // clamped to 1. With no turn the bank eases to 0 at 30°/s.
            float diff = Mathf.MoveTowardsAngle(m_beforeRotY, m_Transform.eulerAngles.y, 360f * Time.deltaTime) - m_beforeRotY;
            diff = Mathf.Clamp(diff, -MAX_ROTANGLE, MAX_ROTANGLE);
            if (diff != 0f)
            {
                m_RotZAngle = Mathf.Clamp(m_RotZAngle - diff, -MAX_ROTZ, MAX_ROTZ);
            }
            else 
            {
                m_RotZAngle = Mathf.MoveTowardsAngle(m_RotZAngle, 0f, (MAX_ROTZ) * Time.deltaTime);
            }
        }
        else
        {
            // Zが元に戻る
            m_RotZAngle = Mathf.MoveTowardsAngle(m_RotZAngle, 0f, MAX_ROTZ * Time.deltaTime);
        }

        Quaternion _rot = m_MoveControl.Rotate;
        _rot.eulerAngles = new Vector3(_rot.eulerAngles.x, _rot.eulerAngles.y, m_RotZAngle);
        m_MoveControl.Rotate = _rot;
        // Recorded before UpdateMove, so next frame's diff measures the turn this move applies.
        m_beforeRotY = m_Transform.eulerAngles.y;

        // 移動処理
        m_MoveControl.UpdateMove();

        if(isOverR)
        {
            if(m_Transform.position.y <= m_Target.position.y + 20f)
            {
                m_Transform.position = new Vector3(m_Transform.position.x, (m_Target.position.y + 20f), m_Transform.position.z);
            }
        }
        if (isOverL)
        {
            if (m_Transform.position.y >= m_Target.position.y + 20f)
            {
                m_Transform.position = new Vector3(m_Transform.position.x, (m_Target.position.y + 20f), m_Transform.position.z);
            }
        }

        // 生存時間を超えたら自殺（保険）
        m_LiveTimer += Time.deltaTime;
        // Life at or below zero or more than LiveTime seconds alive enters Die once; StateDie then
        // runs on the next Update.
        if ((m_Status != null && m_Status.NowLife <= 0) || m_LiveTimer > LiveTime)
        {
            m_DieFlg = true;
        }
        if (m_DieFlg && m_aiState != AIState.Die)
        {
            SetDieState();
        }

        // 擬似ターゲット座標
        if (m_TempTarget != null && m_Target != null)
        {
            // Move: the radius shrinks by MoveSpeed per second, never below AttackDistance, and
            // the angle grows by MoveSpeed degrees per second, wrapping past 360. With MoveSpeed
            // 50 and a 0.02 s frame: radius -1, angle +1. Only X and Z are set; the helper keeps
            // its Y.
            float pos_x = m_Target.position.x;
            float pos_z = m_Target.position.z;
            float spd = MoveSpeed;
            Vector3 pos = m_TempTarget.transform.position;

            switch (m_moveState)
            {
                case MoveAroundState.Move:
                    m_temp_dist = Mathf.Clamp((m_temp_dist - (MoveSpeed * Time.deltaTime)), AttackDistance, 5000f);
                    pos.x = pos_x + (m_temp_dist * Mathf.Cos(MathUtil.AngleClamp(m_temp_angle) * Mathf.Deg2Rad));
                    pos.z = pos_z + (m_temp_dist * Mathf.Sin(MathUtil.AngleClamp(m_temp_angle) * Mathf.Deg2Rad));
                    m_temp_angle += (spd* Time.deltaTime);
                    if (m_temp_angle > 360.0f)
                    {
                        m_temp_angle = 0.0f;
                    }
                    break;

                case MoveAroundState.Stop:
                // Stop and Wait leave the helper in place but re-derive radius and angle from it,
                // so circling resumes there. The angle between -X and helper-to-target equals the
                // helper's angle from +X, and the cross product's Y gives its sign: a helper along
                // +Z yields 90.
                case MoveAroundState.Wait:
                    // ターゲットに近づける
                    m_temp_dist = MathUtil.GetCircleDistance(m_TempTarget.transform.position, m_Target.position);

                    // 移動方向にターゲットを置く
                    Vector3 temp2 = (m_Target.position - m_TempTarget.transform.position);
                    Vector3 temp1 = -Vector3.right;
                    m_temp_angle = Vector3.Angle(temp1, temp2);
                    Vector3 v_cross = Vector3.Cross(temp2, temp1);
                    if (v_cross.y < 0.0f)
                    {
                        m_temp_angle = -m_temp_angle;
                    }
                    break;

            }
            m_TempTarget.transform.position = pos;

        }
    }

    private void AttackClear()
    {
        if(m_Attack != null)
        {
            m_Attack.AttackEnd();
        }
    }

    public void SetTarget(PlayerControl _target)
    {
        m_TargetPlayer = _target;
        m_Target = _target.transform;
        m_target_pos = _target.transform.position;
    }

    void SetAIState(AIState _state)
    {
        m_timer = 0;
        if (m_aiState == _state)
        {
            return;
        }
        m_aiState = _state;
    }

    /// <summary>
    /// Stops any attack and drops the camera lock object; StateDie removes the mob on the following
    /// Update.
    /// </summary>
    void SetDieState()
    {
        AttackClear();
        m_TargetPlayer = null;
        BossUtil.EraseCameraLockObject(m_lockObj);
        GameObject.Destroy(m_lockObj);
        SetAIState(AIState.Die);
    }

    // 待機
    void StateIdle()
    {
        m_isHorizon = false;
        m_MoveControl.MoveVec = m_Transform.forward * MoveSpeed;
        m_timer += Time.deltaTime;
        if (m_timer > 1.0f && m_Target != null)
        {
            SetAIState(AIState.Run);
        }
    }

    // 走り
    void StateRun()
    {
        m_isHorizon = false;
        // 擬似ターゲットの位置に移動
        m_target_pos = m_TempTarget.transform.position;
        // When MoveToTarget returns true the mob enters Attack in Stop, braking from BrakeTime for
        // AttackWaitTime seconds without firing.
        bool move_result = m_MoveControl.MoveToTarget(m_TempTarget.transform, m_target_pos, MoveSpeed, RotSpeed, MAX_ROTZ, 360f);
        if (move_result)
        {
            // 移動完了

            m_moveState = MoveAroundState.Stop;
            m_moveStopTime = AttackWaitTime;
            m_MoveSpdTime = BrakeTime;
            SetAIState(AIState.Attack);
            return;
        }
    }

    // 攻撃
    void StateAttack()
    {
        // Move accelerates with m_MoveSpdTime counting up against AccelTime, passes 5 instead of
        // MAX_ROTZ to MoveToTarget, and goes to Wait after AroundMoveTime. Stop and Wait count
        // down against BrakeTime, fly straight ahead, and after m_moveStopTime end any attack and
        // return to Move.
        float spd = 0f;
        switch(m_moveState)
        {
            case MoveAroundState.Move:
                // あんまり回さない
                m_isHorizon = false;
                m_MoveSpdTime += Time.deltaTime;
                spd = MathUtil.GetSpeedLerpCalc(MoveSpeed, m_MoveSpdTime, AccelTime);
                m_target_pos = m_TempTarget.transform.position;
                m_MoveControl.MoveToTarget(m_TempTarget.transform, m_target_pos, spd, RotSpeed, 5f, 360f);
                m_moveTime += Time.deltaTime;
                if (m_moveTime > AroundMoveTime)
                {
                    m_moveTime = 0f;
                    m_MoveSpdTime = BrakeTime;
                    m_moveStopTime = AroundStopTime;
                    m_moveState = MoveAroundState.Wait;
                }
                break;

            case MoveAroundState.Stop:
            case MoveAroundState.Wait:
                // 水平にする
                m_isHorizon = true;
                m_MoveSpdTime -= Time.deltaTime;
                spd = MathUtil.GetSpeedLerpCalc(MoveSpeed, m_MoveSpdTime, BrakeTime);
                m_MoveControl.MoveVec = m_Transform.forward * spd;
                if (m_moveState == MoveAroundState.Wait)
                {
                    // 攻撃
                    if (!isAttack)
                    {
                        m_Attack.SetTarget(m_Target);
                        // Restarted whenever no attack runs during Wait; the number is the value
                        // AttackProc switches on.
                        m_Attack.AttackStart((int)AttackType, AroundStopTime * 0.5f, -1);
                    }
                }
                m_moveTime += Time.deltaTime;
                if (m_moveTime > m_moveStopTime)
                {
                    // 攻撃窓Clear
                    AttackClear();

                    m_moveTime = 0f;
                    m_MoveSpdTime = MathUtil.GetSpeedLerpCalc(AccelTime, m_MoveSpdTime, BrakeTime);
                    m_moveState = MoveAroundState.Move;
                }
                break;
        }

    }

    // 死
    void StateDie()
    {
        // Respawnlistから消す
        if(m_Respawn != null)
        {
            // Runs on the first Update in Die: leaves the spawner's list, spawns the finish
            // effect, and destroys the helper and this object.
            m_Respawn.DeleteMobList(this.gameObject);
        }

        // エフェクト発生
        PrefabCreate.Create(m_finishEffect, m_Transform, false);

        // Temp削除
        Destroy(m_TempTarget);

        // 破棄
        Destroy(this.gameObject);
    }

    //ダメージを受ける
    void ApplyDamage( ShotHitInfo _info )
    {
        // Only DAMAGE and TRAP_BOMB hits lower life; Update then catches life at zero.
        if ( (int)_info.damageType == (int)WeaponParam.DamageType.DAMAGE || _info.damageType == WeaponParam.DamageType.TRAP_BOMB )
        {
            if( m_Status != null )
            {
                m_Status.Damage( _info, true, true );
            }
        }
    }

    /// <summary>
    /// Sent by AllMobDestroy; the state check keeps a dying mob from repeating SetDieState.
    /// </summary>
    void ForceDie()
    {
        if(m_aiState != AIState.Die)
        {
            SetDieState();
        }
    }

    /// <summary>
    /// Loads the shared prefab once and spawns a copy at y -10 destroyed after one second;
    /// UnLoadModelResource clears the static so later mobs load by path.
    /// </summary>
    public static void LoadModelResource()
    {
        if (m_ModelPrefab == null)
        {
            m_ModelPrefab = ResourceLoadUtil.Load(MODEL_PATH);
        }
        GameObject temp = PrefabCreate.Create(m_ModelPrefab, new Vector3(0f, -10f, 0f), Quaternion.identity, false, null);
        GameObject.Destroy(temp, 1f);
    }

    public static void UnLoadModelResource()
    {
        m_ModelPrefab = null;
    }

}
