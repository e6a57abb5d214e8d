/*
 * Rolls the boss as an iron ball along a named node route, with no curve. onInit looks up the
 * route, builds a single RollMoveControl, and picks the phase from the node nearest the boss:
 * forward from node 0, backwards from the last node, or a StartMove trip to the start from
 * anywhere else. Run is called each frame and steps from StartMove to Move and from Move to End,
 * advancing node by node until RollMoveControl reports the goal. onFinish hands the route name
 * back to the boss controller and ends the attack and the motion links.
 */
using UnityEngine;

/*************************************************************/
/// <summary>
/// ボス004用鉄球まっすぐ移動タスク
/// </summary>
/*************************************************************/
public class Boss004_RollStraightTask : BossAimandMovingTask
{
    /// <summary>
    /// Start-trip settings, used only in StartMove; the minimum speed during that trip is 150.
    /// </summary>
    private const float START_MOVE_SPEED_TIME = 1.5f;
    private const float START_MOVE_SPEED = 300.0f;

    /// <summary>
    /// Main-roll settings; onInit sets them first, and State_StartMove sets the speed ones again on
    /// reaching the start.
    /// </summary>
    private const float MOVE_SPEED_TIME = 3.0f;
    private const float MOVE_SPEED = 300.0f;
    private const float MOVE_ROTSPD = 180.0f;
    private const float MOVE_DISTANCE = 10.0f;
    private const float MOVE_ANGLE = 360.0f;

    private const float MIN_MOTION_SPD = 1.0f;                  // 最小モーションスピード
    private const float MAX_MOTION_SPD = 5.0f;                  // 最大モーションスピード

    /// <summary>
    /// Phases dispatched by Run; StartMove is used only when the boss starts away from both route
    /// ends.
    /// </summary>
    public enum State
    {
        StartMove = 0,                                          // スタート位置へ移動

        Move,                                                   // 移動
        End,                                                    // 終了
    }

    // メンバ変数定義
    private boss04Control m_control = null;                     // ボス用コントローラー
    private RollMoveControl m_RollMoveCtrl = null;              // 鉄球回転移動コントロール

    private Transform m_Transform = null;                       // Transformコンポーネント
    private BossMove m_BossMove = null;                         // ボス移動クラス
    private BossMoveNode m_MoveNode = null;                     // 移動経路
    /// <summary>
    /// onInit overwrites this when the route is found; otherwise Run ends on its null check first.
    /// </summary>
    private State m_Status = State.Move;                        // 状態

    /// <summary>
    /// Latches true on the first frame isLoopConnectAnimation is true and is never cleared, so the
    /// start trip keeps rolling after that.
    /// </summary>
    private bool m_move_start = false;
    private string m_init_node_name = string.Empty;             // ノード名
    private string m_MoveNodeName = string.Empty;               // 使用ノード名

    /// <summary>
    /// コンストラクタ(初期化)
    /// </summary>
    /// <param name="_motion">モーションクラス</param>
    public Boss004_RollStraightTask(BossMotion _motion)
        : base(_motion)
    {
    }

    /// <summary>
    /// ボスコントローラのセット
    /// </summary>
    public boss04Control BossControl
    {
        // Must be set before onInit, which reads the transform immediately; onFinish also writes
        // to it.
        set { m_control = value; }
    }

    /// <summary>
    /// 指定ノード名のセット
    /// </summary>
    public string InitNodeName
    {
        // Route name looked up in onInit and reported back in onFinish.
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
            // A missing collection or route leaves the controller null, and Run then returns true
            // on its first call.
            m_MoveNodeName = m_init_node_name;
            m_MoveNode = BossMoveNodeCollection.instance.GetBossMoveNode(m_MoveNodeName);
            if (m_MoveNode != null)
            {
                m_BossMove = new BossMove(m_MoveNode);

                // 転がり移動コントロール
                m_RollMoveCtrl = new RollMoveControl(m_Transform, m_BossMove, m_MoveNode, MoveControl, m_Motion);
                m_RollMoveCtrl.MoveAccelTime = MOVE_SPEED_TIME;                 // 移動加算時間
                m_RollMoveCtrl.MinMoveSpeed = 0.0f;                             // 最低移動スピード
                m_RollMoveCtrl.MaxMoveSpeed = MOVE_SPEED;                       // 最高移動スピード
                m_RollMoveCtrl.MinRotSpeed = MOVE_ROTSPD;                       // 最低回転速度
                m_RollMoveCtrl.MaxRotSpeed = MOVE_ROTSPD;                       // 最大回転速度
                m_RollMoveCtrl.LimitDistance = MOVE_DISTANCE;                   // 制限移動距離
                m_RollMoveCtrl.LimitAngle = MOVE_ANGLE;                         // 制限移動角度
                m_RollMoveCtrl.MinMotionSpeed = MIN_MOTION_SPD;                 // モーション最小スピード
                m_RollMoveCtrl.MaxMotionSpeed = MAX_MOTION_SPD;                 // モーション最大スピード
                // The brake distance is fixed at 100 and, unlike the speed fields, is not changed
                // for the start trip.
                m_RollMoveCtrl.BrakeStartDistance = 100.0f;                     // ブレーキ開始距離
                m_RollMoveCtrl.NormalMotionNo = 5;                              // 通常モーションNo
                m_RollMoveCtrl.ReverseMotionNo = 6;                             // 逆モーションNo

                // 近いノードから開始
                int _near_no = m_MoveNode.GetNearNodeNo(m_Transform.position);
                // Node 0 rolls forward, the last node rolls the route backwards, and any other
                // node first rolls to a start point.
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
                    m_RollMoveCtrl.SetGoalTarget(false);
                }
                else
                {
                    // 攻撃開始位置へ移動
                    DebugUtil.LogZalvolio("攻撃開始位置へ移動");

                    // 移動開始
                    m_Status = State.StartMove;
                    m_RollMoveCtrl.MoveAccelTime = START_MOVE_SPEED_TIME;           // 移動加算時間
                    m_RollMoveCtrl.MinMoveSpeed = 150.0f;                           // 最低移動スピード
                    m_RollMoveCtrl.MaxMoveSpeed = START_MOVE_SPEED;                 // 最高移動スピード
                    // Acceleration is held off for the start trip; State_StartMove turns it on
                    // again at the end of each leg.
                    m_RollMoveCtrl.MoveAccel = false;                               // スピード加速しない

                    m_RollMoveCtrl.InitStartMoveTarget();

                    // モーション開始
                    if (m_control.isMoveAnimation == false)
                    {
                        // Runs only when no move animation is playing. Run_St pairs with Run_Front
                        // in boss04Motion's loop-connect table.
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
        // The controller exists only if the route was found, so this guard covers every state
        // handler.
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
            case State.End:
                // End returns true on the Run call after the one where State_Move set it, not on
                // the same frame.
                return true;
        }

        return false;
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void onFinish()
    {
        // Base cleanup runs before the flags are forced off and the route name is stored in
        // BeforeMoveNodeName.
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
        if(MotionLinkUtil!=null)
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
                // Acceleration comes back at the end of every start leg, whether or not the start
                // point was reached.
                m_RollMoveCtrl.MoveAccel = true;

                // At the start point, the main speeds return and the goal direction comes from
                // MoveNormalRoute; otherwise the next leg toward the start is targeted.
                if (m_RollMoveCtrl.isStartMoveGoal())
                {
                    // 移動終了
                    m_Status = State.Move;

                    // 移動スピード設定
                    m_RollMoveCtrl.MoveAccelTime = MOVE_SPEED_TIME;         // 移動加算時間
                    m_RollMoveCtrl.MinMoveSpeed = 0.0f;                     // 最低移動スピード
                    m_RollMoveCtrl.MaxMoveSpeed = MOVE_SPEED;               // 最高移動スピード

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
            // Starts the attack on any Move frame where isAttack is false, so it begins as soon as
            // Move does.
            BossAttack.AttackStart(1, WeaponGroupNo);
        }

        // 鉄球回転移動
        bool _move_end = m_RollMoveCtrl.Update();

        // 移動終了判定
        if (_move_end)
        {
            // At the goal the phase becomes End; otherwise the next route node becomes the target.
            if (m_RollMoveCtrl.isGoal())
            {
                // 移動終了
                m_Status = State.End;
            }
            else
            {
                // 移動先設定
                m_RollMoveCtrl.SetNextTarget();
            }
        }
    }
}
