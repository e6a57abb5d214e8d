/*
 * Drives the boss along a named node route as a rolling iron ball, with one curve partway along.
 * onInit looks up the route and builds three controllers that share the same Transform and
 * MoveControl: a RollMoveControl for rolling, a RotateZControl, and a CurveMoveControl. It then
 * picks the starting phase from the node nearest the boss. Run is called each frame and dispatches
 * on m_Status: StartMove goes to Move, Move goes to Curve_Start once the target nears the middle
 * node, Curve_Start goes to Curve after a short yaw, Curve returns to Move, and Move goes to End
 * at the goal. onFinish hands the route name back to the boss controller and ends the attack.
 */
using UnityEngine;

/*************************************************************/
/// <summary>
/// ボス004用カーブ鉄球移動タスク
/// </summary>
/*************************************************************/
public class Boss004_RollCurveTask : BossAimandMovingTask
{
    /// <summary>
    /// Speed settings used only in the StartMove phase; State_StartMove puts the MOVE_ values back
    /// once the start point is reached.
    /// </summary>
    private const float START_MOVE_SPEED_TIME = 2.0f;
    private const float START_MOVE_SPEED = 250.0f;
    private const float START_MOVE_BRAKE_DIST = 100f;

    /// <summary>
    /// Settings for the main roll along the route; onInit sets them first, and State_StartMove sets
    /// the speed and brake ones again on reaching the start.
    /// </summary>
    private const float MOVE_SPEED_TIME = 3.0f;
    private const float MOVE_SPEED = 400.0f;
    private const float MOVE_ROTSPD = 225.0f;
    private const float MOVE_DISTANCE = 15.0f;
    private const float MOVE_ANGLE = 360.0f;
    private const float MOVE_BRAKE_DIST = 75.0f;

    private const float MOVE_CURVE_START_TIME = 0.2f;               // カーブ準備時間
    private const float MOVE_CURVE_START_ANGLE = 15.0f;             // カーブ準備回転角度
    private const float MOVE_CURVE_MINSPD = 150.0f;                 // カーブ移動の最小スピード
    /// <summary>
    /// Both are passed to CurveMoveControl, and MOVE_CURVE_DISTANCE is passed again to
    /// InitCurveParam when the curve proper begins.
    /// </summary>
    private const float MOVE_CURVE_DISTANCE = 100f;
    private const float MOVE_CURVE_MIN_DIST = 40f;
    private const float MOVE_CURVE_END_TIME = 1.0f;                 // カーブ移動終了時間

    private const float MIN_MOTION_SPD = 1.0f;                  // 最小モーションスピード
    private const float MAX_MOTION_SPD = 5.0f;                  // 最大モーションスピード

    /// <summary>
    /// Phases dispatched by Run. StartMove is used only when the boss starts away from both route
    /// ends; after it comes Move, then Curve_Start, Curve, back to Move, and End.
    /// </summary>
    private enum State
    {
        StartMove = 0,                                          // スタート位置へ移動
        Move,                                                   // 移動
        Curve_Start,
        Curve,
        End,                                                    // 終了
    }

    // メンバ変数定義
    private boss04Control m_control = null;                     // ボス用コントローラー
    private RollMoveControl m_RollMoveCtrl = null;              // 鉄球回転移動コントロール
    private RotateZControl m_RotZCtrl = null;                   // Z軸回転コントロール
    private CurveMoveControl m_CurveCtrl = null;                // カーブ移動コントロール

    private Transform m_Transform = null;                       // Transformコンポーネント
    private BossMove m_BossMove = null;                         // ボス移動クラス
    private BossMoveNode m_MoveNode = null;                     // 移動経路
    /// <summary>
    /// onInit overwrites this when the route is found; if the lookup fails, Run ends on its null
    /// check before reading it.
    /// </summary>
    private State m_Status = State.Move;                        // 状態

    /// <summary>
    /// Latches true on the first frame the motion reports isLoopConnectAnimation and is never
    /// cleared, so rolling in StartMove continues even if that flag later changes.
    /// </summary>
    private bool m_move_start = false;
    private string m_init_node_name = string.Empty;             // ノード名
    private string m_MoveNodeName = string.Empty;               // 使用ノード名

    /// <summary>
    /// Seconds spent in Curve_Start, accumulated from Time.deltaTime and compared against
    /// MOVE_CURVE_START_TIME.
    /// </summary>
    private float m_time = 0f;
    /// <summary>
    /// Set when the curve is entered and never cleared, so the curve runs at most once per task
    /// instance.
    /// </summary>
    private bool m_Curve = false;
    /// <summary>
    /// Index of the middle node, NodesCount / 2 with integer division: 7 nodes give 3, and 6 nodes
    /// also give 3.
    /// </summary>
    private int m_CurveNodeNo = 0;
    private BossNodeLeaf m_CurveNode = null;
    /// <summary>
    /// Rotation captured when the curve is entered; State_CurveStart rebuilds the yaw from it each
    /// frame instead of adding to the current rotation.
    /// </summary>
    private Quaternion m_CurveInitRot = Quaternion.identity;
    /// <summary>
    /// MOVE_CURVE_START_ANGLE, negated for a right curve, so the yaw target is +15 or -15 degrees.
    /// </summary>
    private float m_CurveStartYAngle = 0f;

    /// <summary>
    /// コンストラクタ(初期化)
    /// </summary>
    /// <param name="_motion">モーションクラス</param>
    public Boss004_RollCurveTask(BossMotion _motion)
        : base(_motion)
    {
    }

    /// <summary>
    /// ボスコントローラのセット
    /// </summary>
    public boss04Control BossControl
    {
        // Must be set before onInit, which reads m_control.transform right away; onFinish writes
        // to it as well.
        set { m_control = value; }
    }

    /// <summary>
    /// 指定ノード名のセット
    /// </summary>
    public string InitNodeName
    {
        // Route name looked up in onInit; onFinish also stores it into BeforeMoveNodeName.
        set { m_init_node_name = value; }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void onInit()
    {
        m_Transform = m_control.transform;
        autoAiming.Enable = false;      // オートエイミングOFF
        autoMoving.Enable = false;      // 自動移動OFF

        // ノード情報取得
        if (BossMoveNodeCollection.instance != null)
        {
            // If the collection or the named route is missing, every controller stays null and Run
            // ends on its first call.
            m_MoveNodeName = m_init_node_name;
            m_MoveNode = BossMoveNodeCollection.instance.GetBossMoveNode(m_MoveNodeName);
            if (m_MoveNode != null)
            {
                m_BossMove = new BossMove(m_MoveNode);

                // 転がり移動コントロール
                m_RollMoveCtrl = new RollMoveControl(m_Transform, m_BossMove, m_MoveNode, MoveControl, m_Motion);
                // The main-roll settings go in first; the mid-route branch below overwrites the
                // speed and brake fields for the trip to the start.
                m_RollMoveCtrl.MoveAccelTime = MOVE_SPEED_TIME;                 // 移動加算時間
                m_RollMoveCtrl.MinMoveSpeed = 0.0f;                             // 最低移動スピード
                m_RollMoveCtrl.MaxMoveSpeed = MOVE_SPEED;                       // 最高移動スピード
                m_RollMoveCtrl.MinRotSpeed = MOVE_ROTSPD;                       // 最低回転速度
                m_RollMoveCtrl.MaxRotSpeed = MOVE_ROTSPD;                       // 最大回転速度
                m_RollMoveCtrl.LimitDistance = MOVE_DISTANCE;                   // 制限移動距離
                m_RollMoveCtrl.LimitAngle = MOVE_ANGLE;                         // 制限移動角度
                m_RollMoveCtrl.MinMotionSpeed = MIN_MOTION_SPD;                 // モーション最小スピード
                m_RollMoveCtrl.MaxMotionSpeed = MAX_MOTION_SPD;                 // モーション最大スピード
                m_RollMoveCtrl.BrakeStartDistance = MOVE_BRAKE_DIST;            // ブレーキ開始距離
                m_RollMoveCtrl.NormalMotionNo = 5;                              // 通常モーションNo
                m_RollMoveCtrl.ReverseMotionNo = 6;                             // 逆モーションNo

                // Z軸回転コントロール
                m_RotZCtrl = new RotateZControl(m_Transform, MoveControl);
                // Z rotation starts disabled. Run still calls its Update every frame, and
                // State_Move disables it again at the goal.
                m_RotZCtrl.Enable = false;

                // The curve controller is handed the same roll and Z controllers, so it works on
                // the roll state that Move left behind.
                m_CurveCtrl = new CurveMoveControl(m_Transform, MoveControl, m_RollMoveCtrl, m_RotZCtrl);
                m_CurveCtrl.CurveMinSpeed = MOVE_CURVE_MINSPD;
                m_CurveCtrl.CurveMinDistance = MOVE_CURVE_MIN_DIST;
                m_CurveCtrl.CurveDistance = MOVE_CURVE_DISTANCE;
                m_CurveCtrl.CurveEndTime = MOVE_CURVE_END_TIME;

                // The curve is triggered when the node nearest the roll target becomes this middle
                // node.
                m_CurveNodeNo = m_MoveNode.NodesCount / 2;
                m_CurveNode = m_MoveNode[m_CurveNodeNo];

                // 近いノードから開始
                int _near_no = m_MoveNode.GetNearNodeNo(m_Transform.position);
                // Node 0 means the boss is already at the route start, so it rolls forward. The
                // last node means it rolls the route backwards. Any other node means it first
                // rolls to a start point.
                if (_near_no == 0)
                {
                    // 開始位置にいるならそのまま開始
                    DebugUtil.LogZalvolio("開始位置にいるならそのまま開始");

                    // 移動開始
                    m_Status = State.Move;
                    m_RollMoveCtrl.SetGoalTarget(true);
                }
                else if (_near_no == (m_MoveNode.NodesCount - 1))
                {
                    // 終了位置にいるなら逆走
                    DebugUtil.LogZalvolio("終了位置にいるなら逆走");

                    // 移動開始
                    m_Status = State.Move;
                    // false selects the reverse direction; State_StartMove later passes
                    // MoveNormalRoute here to make the same choice.
                    m_RollMoveCtrl.SetGoalTarget(false);
                }
                else
                {
                    // 攻撃開始位置へ移動
                    DebugUtil.LogZalvolio("攻撃開始位置へ移動");

                    // 移動開始
                    m_Status = State.StartMove;
                    m_RollMoveCtrl.MoveAccelTime = START_MOVE_SPEED_TIME;           // 移動加算時間
                    m_RollMoveCtrl.MinMoveSpeed = 125.0f;                           // 最低移動スピード
                    m_RollMoveCtrl.MaxMoveSpeed = START_MOVE_SPEED;                 // 最高移動スピード
                    m_RollMoveCtrl.BrakeStartDistance = START_MOVE_BRAKE_DIST;
                    // Speed is held without acceleration for the start trip; State_StartMove turns
                    // acceleration back on each time a leg of it ends.
                    m_RollMoveCtrl.MoveAccel = false;                               // スピード加速しない

                    m_RollMoveCtrl.InitStartMoveTarget();

                    // モーション開始
                    if (m_control.isMoveAnimation == false)
                    {
                        // Requests Run_St, which boss04Motion pairs with Run_Front in its
                        // loop-connect table. This happens only when the boss is not already in a
                        // move animation.
                        m_Motion.SetAnimation((int)boss04Motion.AnimeRequestState.Run_St, 0.3f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 実行
    /// </summary>
    /// <returns>true:終了 false:継続</returns>
    public override bool Run()
    {
        // Guards every state handler and the RotateZControl call, since the controllers are only
        // created when the route was found.
        if (m_MoveNode == null)
        {
            // ノードが取得できなかった場合は終了
            return true;
        }

        switch (m_Status)
        {
            case State.StartMove:
                State_StartMove();
                break;
            case State.Move:
                State_Move();
                break;
            case State.Curve_Start:
                State_CurveStart();
                break;
            case State.Curve:
                State_Curve();
                break;
            case State.End:
                return true;
        }

        // Runs after the state handler on every frame except End, and is passed the current
        // ReverseMove flag.
        m_RotZCtrl.Update(m_RollMoveCtrl.ReverseMove);

        return false;
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void onFinish()
    {
        // Base cleanup runs first; then the aim and move flags are forced off and the route name
        // is handed back to the boss controller.
        base.onFinish();

        autoMoving.Enable = false;  // 自動移動OFF
        autoAiming.Enable = false;  // エイミングOFF

        autoAiming.IsQuitAimingatFinished = true;
        m_control.BeforeMoveNodeName = m_MoveNodeName;

        // 攻撃終了
        if (BossAttack != null)
        {
            BossAttack.AttackEnd();
        }

        // モーションリンク情報クリア
        if (MotionLinkUtil != null)
        {
            MotionLinkUtil.ListClear();
        }
    }

    /// <summary>
    /// 開始位置への移動
    /// </summary>
    private void State_StartMove()
    {
        // スタートモーション終了したか判定
        if (m_Motion.isLoopConnectAnimation)
        {
            m_move_start = true;
        }

        if (m_move_start)
        {
            // 鉄球回転移動
            bool _move_end = m_RollMoveCtrl.Update();

            // 移動終了判定
            if (_move_end)
            {
                // Acceleration is restored at the end of each start leg, whether or not the start
                // point has been reached.
                m_RollMoveCtrl.MoveAccel = true;

                // On reaching the start point, the Move settings replace the start-trip speeds,
                // and the goal direction comes from MoveNormalRoute.
                if (m_RollMoveCtrl.isStartMoveGoal())
                {
                    // 移動終了
                    m_Status = State.Move;

                    // 移動スピード設定
                    m_RollMoveCtrl.MoveAccelTime = MOVE_SPEED_TIME;         // 移動加算時間
                    m_RollMoveCtrl.MinMoveSpeed = 0.0f;                     // 最低移動スピード
                    m_RollMoveCtrl.MaxMoveSpeed = MOVE_SPEED;               // 最高移動スピード
                    m_RollMoveCtrl.BrakeStartDistance = MOVE_BRAKE_DIST;

                    // 移動先設定
                    m_RollMoveCtrl.SetGoalTarget(m_RollMoveCtrl.MoveNormalRoute);

                    // 移動設定
                    m_RollMoveCtrl.InitMoveTime(0.0f);
                }
                else
                {
                    // 移動先設定
                    m_RollMoveCtrl.SetStartMoveNextTarget();
                }
            }
        }
    }

    /// <summary>
    /// 通常移動状態
    /// </summary>
    private void State_Move()
    {
        // 通常移動状態で移動モーションへ遷移しない場合を想定して攻撃開始
        if (BossAttack != null && !BossAttack.isAttack)
        {
            // Starts the attack on any Move frame where isAttack is false, so it begins on the
            // first Move frame.
            BossAttack.AttackStart(1, WeaponGroupNo);
        }

        // 鉄球回転移動
        bool _move_end = m_RollMoveCtrl.Update();

        // 移動終了判定
        if (_move_end)
        {
            // At the goal, Z rotation is switched off and the method returns before the curve
            // check; otherwise the next route node becomes the target.
            if (m_RollMoveCtrl.isGoal())
            {
                m_RotZCtrl.Enable = false;
                m_RotZCtrl.isHorizon = false;

                // 移動終了
                m_Status = State.End;
                return;
            }
            else
            {
                // 移動先設定
                m_RollMoveCtrl.SetNextTarget();
            }
        }

        // Checked on every Move frame, including right after SetNextTarget. Once the node nearest
        // the current target is the middle node, the curve course is set up and its direction is
        // read.
        if (m_MoveNode.GetNearNodeNo(m_RollMoveCtrl.TargetPos) == m_CurveNodeNo && !m_Curve)
        {
            m_Curve = true;
            SetupNextTargetCurveCourse();
            m_Status = State.Curve_Start;

            m_CurveInitRot = m_Transform.rotation;
            m_CurveStartYAngle = MOVE_CURVE_START_ANGLE;
            if (m_CurveCtrl.isRightCurve)
            {
                m_CurveStartYAngle *= -1f;
            }
        }
    }

    private void State_CurveStart()
    {
        m_time += Time.deltaTime;
        // Example: at m_time 0.1 the rate is 0.5 and the yaw offset is 7.5 degrees, or -7.5 for a
        // right curve. InverseLerp clamps the rate to 1 once 0.2 seconds have passed.
        float _rate = Mathf.InverseLerp(0f, MOVE_CURVE_START_TIME, m_time);

        // The boss keeps moving along its facing direction at the current roll speed, flipped when
        // rolling in reverse, while the body turns.
        Vector3 _move_speed = m_Transform.forward;
        if (m_RollMoveCtrl.ReverseMove)
        {
            _move_speed *= -1f;
        }
        MoveControl.MoveVec = (_move_speed * m_RollMoveCtrl.NowMoveSpeed);

        Quaternion _rot = m_CurveInitRot;
        float _angle = Mathf.Lerp(0f, m_CurveStartYAngle, _rate);
        // Only the Y euler angle is offset; X and Z are kept from the captured rotation.
        _rot.eulerAngles = new Vector3(_rot.eulerAngles.x, _rot.eulerAngles.y + _angle, _rot.eulerAngles.z);
        MoveControl.Rotate = _rot;

        // The test is strictly greater, so the frame that first passes 0.2 seconds applies the
        // full angle before switching to Curve.
        if (m_time > MOVE_CURVE_START_TIME)
        {
            // Curve parameters are computed at the moment of switching, from the position at that
            // time.
            InitCurveParam();
            m_Status = State.Curve;
        }
    }

    private void State_Curve()
    {
        // Curve runs until CurveMoveControl.Update returns true. Finish then gets the prep angle
        // and a value of 3.0, and the roll resumes in Move with m_Curve still set.
        if (m_CurveCtrl.Update())
        {
            m_Status = State.Move;
            m_CurveCtrl.Finish(MOVE_CURVE_START_ANGLE, 3.0f);
        }
    }

    private void InitCurveParam()
    {
        // Both helpers derive the current position from the roll target and goal through BossMove
        // and pass the middle node's Transform; this one also passes MOVE_CURVE_DISTANCE.
        Vector3 _now_pos = m_BossMove.GetMovePos(m_RollMoveCtrl.TargetPos, m_RollMoveCtrl.GoalPos);
        m_CurveCtrl.InitCurveParam(MOVE_CURVE_DISTANCE, _now_pos, m_CurveNode.transform);
    }

    private void SetupNextTargetCurveCourse()
    {
        // Called when State_Move first triggers the curve, before the yaw starts; State_Move reads
        // isRightCurve right after this call.
        Vector3 _now_pos = m_BossMove.GetMovePos(m_RollMoveCtrl.TargetPos, m_RollMoveCtrl.GoalPos);
        m_CurveCtrl.SetupNextTargetCurveCourse(_now_pos, m_CurveNode.transform);
    }
}
