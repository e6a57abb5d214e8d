/*
 * Moves a rolling object along a node path, one node at a time. The caller sets the tuning values,
 * then calls either SetGoalTarget to head for one end of the path, or InitStartMoveTarget to reach
 * the nearer end first. It then calls Update each frame, which writes velocity and rotation into
 * the shared BossMoveControl and returns true on reaching the current node. After that the caller
 * advances with SetNextTarget or SetStartMoveNextTarget and checks isGoal or isStartMoveGoal.
 * Speed ramps up over MoveAccelTime and eases off near the goal, and that speed also scales turn
 * rate and roll animation speed.
 */
using UnityEngine;

/*************************************************************/
/// <summary>
/// 鉄球回転移動コントロール(ボス004).
/// 移動経路(BossMoveNode)の端から端へ, ノードを1つずつ目標にして転がる.
/// 目標が後ろなら後ろ向きのまま転がる(ReverseMove).
/// </summary>
/*************************************************************/
public class RollMoveControl
{
    private Transform m_Transform = null;                   // 移動するTransform
    private BossMove m_BossMove = null;                     // 経路探索
    private BossMoveNode m_MoveNode = null;                 // 移動経路
    private BossMoveControl m_MoveControl = null;           // 移動操作
    private BossMotion m_Motion = null;                     // モーション

    private float m_MoveAccelTime = 1.0f;                   // 移動加算時間
    private float m_MinMoveSpeed = 0.0f;                    // 最低移動スピード
    private float m_MaxMoveSpeed = 0.0f;                    // 最高移動スピード
    private float m_MinRotSpeed = 0.0f;                     // 最低回転速度
    private float m_MaxRotSpeed = 0.0f;                     // 最大回転速度
    private float m_LimitDistance = 0.0f;                   // 到着とみなす距離
    private float m_LimitAngle = 360.0f;                    // 到着とみなす角度
    private float m_MinMotionSpeed = 1.0f;                  // モーション最小スピード
    private float m_MaxMotionSpeed = 1.0f;                  // モーション最大スピード
    private float m_BrakeStartDistance = 0.0f;              // ブレーキ開始距離
    private int m_NormalMotionNo = 0;                       // 通常モーションNo
    private int m_ReverseMotionNo = 0;                      // 逆モーションNo
    private bool m_MoveAccel = true;                        // スピードを加速するか

    private float m_MoveTime = 0.0f;                        // 加速の経過時間
    private float m_NowMoveSpeed = 0.0f;                    // 現在の移動スピード
    private Vector3 m_TargetPos = Vector3.zero;             // 今の目標ノード位置
    private Vector3 m_GoalPos = Vector3.zero;               // 経路の終点
    private Vector3 m_StartGoalPos = Vector3.zero;          // 開始位置への移動の終点
    private bool m_isStartMove = false;                     // 開始位置へ移動中か
    private bool m_MoveNormalRoute = true;                  // 0番から最後のノードへ向かうか
    private bool m_ReverseMove = false;                     // 後ろ向きに転がるか

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public RollMoveControl(Transform _transform, BossMove _boss_move, BossMoveNode _move_node, BossMoveControl _move_control, BossMotion _motion)
    {
        m_Transform = _transform;
        m_BossMove = _boss_move;
        m_MoveNode = _move_node;
        m_MoveControl = _move_control;
        m_Motion = _motion;
    }

    public float MoveAccelTime { get { return m_MoveAccelTime; } set { m_MoveAccelTime = value; } }
    public float MinMoveSpeed { get { return m_MinMoveSpeed; } set { m_MinMoveSpeed = value; } }
    public float MaxMoveSpeed { get { return m_MaxMoveSpeed; } set { m_MaxMoveSpeed = value; } }
    public float MinRotSpeed { get { return m_MinRotSpeed; } set { m_MinRotSpeed = value; } }
    public float MaxRotSpeed { get { return m_MaxRotSpeed; } set { m_MaxRotSpeed = value; } }
    public float LimitDistance { get { return m_LimitDistance; } set { m_LimitDistance = value; } }
    public float LimitAngle { get { return m_LimitAngle; } set { m_LimitAngle = value; } }
    public float MinMotionSpeed { get { return m_MinMotionSpeed; } set { m_MinMotionSpeed = value; } }
    public float MaxMotionSpeed { get { return m_MaxMotionSpeed; } set { m_MaxMotionSpeed = value; } }
    public float BrakeStartDistance { get { return m_BrakeStartDistance; } set { m_BrakeStartDistance = value; } }
    public int NormalMotionNo { get { return m_NormalMotionNo; } set { m_NormalMotionNo = value; } }
    public int ReverseMotionNo { get { return m_ReverseMotionNo; } set { m_ReverseMotionNo = value; } }
    public bool MoveAccel { get { return m_MoveAccel; } set { m_MoveAccel = value; } }

    /// <summary>0番から最後のノードへ向かう経路か</summary>
    public bool MoveNormalRoute { get { return m_MoveNormalRoute; } }
    /// <summary>後ろ向きに転がっているか</summary>
    public bool ReverseMove { get { return m_ReverseMove; } }
    /// <summary>現在の移動スピード</summary>
    public float NowMoveSpeed { get { return m_NowMoveSpeed; } }
    /// <summary>今の目標ノード位置</summary>
    public Vector3 TargetPos { get { return m_TargetPos; } }
    /// <summary>経路の終点</summary>
    public Vector3 GoalPos { get { return m_GoalPos; } }

    /// <summary>
    /// 経路の端を終点にして移動を始める
    /// </summary>
    /// <param name="_normal_route">true:0番から最後のノードへ false:最後のノードから0番へ</param>
    public void SetGoalTarget(bool _normal_route)
    {
        m_isStartMove = false;
        m_MoveNormalRoute = _normal_route;
        // true heads for the last node index, false for index 0.
        m_GoalPos = m_MoveNode.GetNodePos(_normal_route ? (m_MoveNode.NodesCount - 1) : 0);
        // GetMovePos gives the next node toward the goal. Rolling backwards is decided once from
        // that first node and is not rechecked when later nodes are taken.
        m_TargetPos = m_BossMove.GetMovePos(m_Transform.position, m_GoalPos);
        m_ReverseMove = isBehind(m_TargetPos);
    }

    /// <summary>
    /// 経路の途中にいる時, 近い方の端へ向かう(開始位置への移動)
    /// </summary>
    public void InitStartMoveTarget()
    {
        Vector3 top = m_MoveNode.GetNodePos(0);
        Vector3 bottom = m_MoveNode.GetNodePos(m_MoveNode.NodesCount - 1);
        float top_dist = MathUtil.GetCircleDistance(m_Transform.position, top);
        float bottom_dist = MathUtil.GetCircleDistance(m_Transform.position, bottom);

        // 着いた端から反対の端へ向かう
        m_MoveNormalRoute = (top_dist <= bottom_dist);
        m_StartGoalPos = m_MoveNormalRoute ? top : bottom;
        m_isStartMove = true;

        m_TargetPos = m_BossMove.GetMovePos(m_Transform.position, m_StartGoalPos);
        m_ReverseMove = isBehind(m_TargetPos);
        // Acceleration restarts from zero here, unlike SetGoalTarget, which keeps the elapsed
        // time; InitMoveTime can set it directly.
        m_MoveTime = 0.0f;
    }

    /// <summary>
    /// 開始位置への移動で, 次のノードを目標にする
    /// </summary>
    public void SetStartMoveNextTarget()
    {
        m_TargetPos = m_BossMove.GetMovePos(m_TargetPos, m_StartGoalPos);
    }

    /// <summary>
    /// 経路の次のノードを目標にする
    /// </summary>
    public void SetNextTarget()
    {
        m_TargetPos = m_BossMove.GetMovePos(m_TargetPos, m_GoalPos);
    }

    /// <summary>
    /// 開始位置(経路の端)に着いたか
    /// </summary>
    public bool isStartMoveGoal()
    {
        // Unity's Vector3 == is an approximate comparison. This becomes true once the node taken
        // as the target is the start goal itself.
        return m_TargetPos == m_StartGoalPos;
    }

    /// <summary>
    /// 経路の終点に着いたか
    /// </summary>
    public bool isGoal()
    {
        return m_TargetPos == m_GoalPos;
    }

    /// <summary>
    /// 加速の経過時間を設定する
    /// </summary>
    public void InitMoveTime(float _time)
    {
        m_MoveTime = _time;
    }

    /// <summary>
    /// 目標ノードへ転がる
    /// </summary>
    /// <returns>true:目標ノードに着いた</returns>
    public bool Update()
    {
        float delta = Time.deltaTime;
        Vector3 pos = m_Transform.position;

        Vector3 dir = m_TargetPos - pos;
        dir.y = 0.0f;
        float dist = dir.magnitude;

        // 到着判定
        Vector3 front = m_ReverseMove ? -m_Transform.forward : m_Transform.forward;
        // Arrival needs both range and facing. With LimitDistance 50 and LimitAngle 60, the object
        // must be within 50 units on the XZ plane and its rolling front within 30 degrees of the
        // target direction.
        if (dist <= m_LimitDistance && Vector3.Angle(front, dir) <= m_LimitAngle * 0.5f)
        {
            return true;
        }

        // 速度
        float speed = m_MaxMoveSpeed;
        if (m_MoveAccel)
        {
            m_MoveTime += delta;
            // InverseLerp clamps to the range 0 to 1. With Min 100, Max 500 and MoveAccelTime 2,
            // the speed is 300 after 1 s and stays at 500 from 2 s on. With MoveAccel off the
            // speed is the maximum.
            speed = Mathf.Lerp(m_MinMoveSpeed, m_MaxMoveSpeed, Mathf.InverseLerp(0.0f, m_MoveAccelTime, m_MoveTime));
        }
        Vector3 goal = m_isStartMove ? m_StartGoalPos : m_GoalPos;
        float goal_dist = MathUtil.GetCircleDistance(pos, goal);
        // Braking depends on the distance to the path end, not to the current node. At half the
        // brake distance, a speed of 400 with a minimum of 100 gives 250.
        if (m_BrakeStartDistance > 0.0f && goal_dist < m_BrakeStartDistance)
        {
            // ブレーキ
            speed = Mathf.Lerp(m_MinMoveSpeed, speed, goal_dist / m_BrakeStartDistance);
        }
        m_NowMoveSpeed = speed;

        // 回転
        float speed_rate = Mathf.InverseLerp(m_MinMoveSpeed, m_MaxMoveSpeed, speed);
        if (dist > 0.0f)
        {
            float rot_speed = Mathf.Lerp(m_MinRotSpeed, m_MaxRotSpeed, speed_rate);
            Quaternion rot = Quaternion.LookRotation(m_ReverseMove ? -dir : dir);
            // Rotation goes through BossMoveControl.Rotate, so it takes effect only when the owner
            // calls UpdateMove.
            m_MoveControl.Rotate = Quaternion.RotateTowards(m_Transform.rotation, rot, rot_speed * delta);
        }

        // 移動(目標を通り過ぎない)
        float step = speed;
        // Limits the speed so a single frame cannot pass the node: at 300 units/s with delta 0.1
        // and 20 units left, step becomes 200.
        if (delta > 0.0f && speed * delta > dist)
        {
            step = dist / delta;
        }
        // MoveVec is a velocity that BossMoveControl multiplies by delta. It is zero when the
        // object already sits on the target point.
        m_MoveControl.MoveVec = (dist > 0.0f) ? (dir / dist) * step : Vector3.zero;

        // 転がりモーション
        if (m_Motion != null)
        {
            m_Motion.SetAnimation(m_ReverseMove ? m_ReverseMotionNo : m_NormalMotionNo);
            if (m_Motion.Animation != null)
            {
                AnimationState state = m_Motion.NowMotion;
                if (state != null)
                {
                    state.speed = Mathf.Lerp(m_MinMotionSpeed, m_MaxMotionSpeed, speed_rate);
                }
            }
        }

        return false;
    }

    // 目標が後ろにあるか
    private bool isBehind(Vector3 _pos)
    {
        // Anything more than 90 degrees to either side of forward counts as behind.
        return Mathf.Abs(MathUtil.GetTowardsAngleXZ(m_Transform, _pos)) > 90.0f;
    }
}
