/*
 * Plans boss movement over a node graph from BossMoveNode, using a best-first search that ranks
 * open nodes by accumulated cost plus a heuristic. SetMoveRoute must run first to size one
 * NodeScore per node; each Astar call clears and reuses those scores. Astar returns the index of
 * the first node to head for, GetMovePos turns that into a position (or the goal itself when both
 * points share a nearest node), and GetTotalCost reads the accumulated cost Astar leaves behind.
 * RandomNodePos picks a node position at random.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossMove
{
    // 移動ノード管理
    private BossMoveNode m_MoveNode;

    // スコア管理用クラス
    public class NodeScore
    {
        public bool m_isOpened;     // 調査予定(たどって操作済みの場合がある)
        public bool m_isClosed;     // 調査済み
        public int m_BackLink;      // 一つ前のノード
        public float m_Cost;        // 現在地からこのノードへ移動する際のコスト
        public float m_Heuristic;   // このノードから目的地へ移動する際のコスト
        public float m_TotalCost;   // スタート地点からこのノードに到達した場合の移動量

        public NodeScore()
        {
        }

        // 初期化
        public void Clear()
        {
            m_isOpened = m_isClosed = false;
            m_BackLink = 0;
            m_Cost = m_Heuristic = m_TotalCost = 0.0f;
        }
    }
    /// <summary>
    /// Indexed by node number; shared scratch state overwritten by every Astar call, which is why
    /// GetTotalCost reads it right after its own Astar run.
    /// </summary>
    private NodeScore[] m_NodeScores;   // ノードにおけるスコア管理

    // コンストラクタ
    public BossMove()
    {
        m_MoveNode = null;
        m_NodeScores = null;
    }


    // コンストラクタ
    public BossMove(BossMoveNode _node)
    {
        SetMoveRoute(_node);
    }

    public void SetMoveRoute(BossMoveNode _node)
    {
        m_MoveNode = _node;

        // サイズ確保
        m_NodeScores = new NodeScore[m_MoveNode.NodesCount];
        for (int i = 0; i < m_MoveNode.NodesCount; i++)
        {
            m_NodeScores[i] = new NodeScore();
        }
    }

    public int Astar(Vector3 _nowPos, Vector3 _targetPos)
    
    {
        // Returns -1 when no graph has been set.
        if (m_MoveNode == null)
        {
            return -1;
        }

        // ノード番号を算出
        int startNodeNo = m_MoveNode.GetNearNodeNo(_nowPos);    // 現在のノード番号
        int endNodeNo = m_MoveNode.GetNearNodeNo(_targetPos);   // ゴールのノード番号

        // 開始ノード番号を保持
        int i = startNodeNo;


        // 現在地とゴールのノードが同じだったらゴールへ向かい終了
        if (startNodeNo == endNodeNo)
        {
            // When both points map to the same nearest node, that node is returned without
            // touching the scores.
            return endNodeNo;
        }

        // 開放済みノードリスト作成
        List<int> openList = new List<int>(m_MoveNode.NodesCount);

        // スコアを初期化
        foreach (NodeScore d in m_NodeScores)
        {
            d.Clear();
        }

        // 開始地点を開放
        m_NodeScores[startNodeNo].m_isOpened = true;
        openList.Add(startNodeNo);

        // Each pass closes the current node, opens its unvisited neighbours, then moves to the
        // open node with the lowest total cost plus heuristic; ties keep the earlier entry in
        // openList.
        while (startNodeNo != endNodeNo)
        {
            // 調査済みにする
            m_NodeScores[startNodeNo].m_isClosed = true;
            openList.Remove(startNodeNo);

            BossNodeLeaf[] nodes = m_MoveNode.GetLinkNodes(startNodeNo);
            for (int d = 0; d < nodes.Length; d++)
            {
                if (nodes[d] != null)
                {
                    // Leaf object names hold the node index as decimal text; int.Parse throws if a
                    // name is not numeric.
                    int no = int.Parse(nodes[d].name);// つながっているノード番号
                    // 新規であればオープンリストに追加
                    if (isOpenable(no))
                    {
                        openList.Add(no);
                        m_NodeScores[no].m_isOpened = true;
                        m_NodeScores[no].m_BackLink = startNodeNo;
                        m_NodeScores[no].m_Cost = m_MoveNode.GetCost(startNodeNo, no);
                        m_NodeScores[no].m_Heuristic = m_MoveNode.GetHeuristic(startNodeNo, _targetPos);
                        m_NodeScores[no].m_TotalCost = m_NodeScores[startNodeNo].m_TotalCost + m_NodeScores[no].m_Cost;
                    }
                }
            }                     

            // 中で一番コストが小さいやつを拾い直す
            startNodeNo = openList[0];
            NodeScore node = m_NodeScores[startNodeNo];
            float min = node.m_TotalCost + node.m_Heuristic;
            for (int d = 1; d < openList.Count; d++)
            {
                NodeScore nextNode = m_NodeScores[openList[d]];
                float Cost = nextNode.m_TotalCost + nextNode.m_Heuristic;

                if (min > Cost)
                {
                    startNodeNo = openList[d];
                    node = nextNode;
                    min = Cost;
                }
            }
        }

        // ゴール地点から親ノードを使ってスタートに辿る
        int j;
        // Walks back links from the goal until it reaches the node whose parent is the start,
        // giving the first step. Example: for a path 0 → 3 → 7, j starts at 7, whose back link 3
        // is not 0, so j becomes 3, whose back link is 0, and 3 is returned.
        for (j = endNodeNo; i != m_NodeScores[j].m_BackLink; j = m_NodeScores[j].m_BackLink) ;
        return j;
    }

    /// 引数までの距離
    /// <param name="_nowPos">現在の位置</param>
    /// <param name="_targetPos">目標の位置</param>
    public float GetTotalCost(Vector3 _nowPos, Vector3 _targetPos)
    {
        float cost_sum = 0;

        Astar(_nowPos, _targetPos);

        int startNodeNo = m_MoveNode.GetNearNodeNo(_nowPos);
        int endNodeNo = m_MoveNode.GetNearNodeNo(_targetPos);
        if (startNodeNo != endNodeNo)
        {
            cost_sum = m_NodeScores[endNodeNo].m_TotalCost;
        }
        else
        {
            // With a shared nearest node the cost is the squared straight-line distance, not a
            // graph cost.
            cost_sum = (_nowPos - _targetPos).sqrMagnitude;
        }

        return cost_sum;
    }

    /// 目的地へ向かうための次の移動位置
    /// <param name="_now_pos">現在の位置</param>
    /// <param name="_goal_pos">目標の位置</param>
    public Vector3 GetMovePos(Vector3 _now_pos, Vector3 _goal_pos)
    {
        Vector3 pos = _goal_pos;

        if (m_MoveNode != null)
        {
            int goal = Astar(_now_pos, _goal_pos);
            int now_pos = m_MoveNode.GetNearNodeNo(_now_pos);
            if (goal == now_pos)
            {
                pos = _goal_pos;
            }
            else
            {
                pos = m_MoveNode.GetNodePos(goal);
            }

        }       
        return pos;
    }

    private bool isOpenable(int _no)
    {
        // True only for nodes neither opened nor closed in the current search.
        return (m_NodeScores[_no].m_isClosed == true || m_NodeScores[_no].m_isOpened == true) ? false : true;
    }

    private void ListDebug(List<int> _list)
    {
        {
            string debuglog = string.Empty;
            for (int i = 0; i < _list.Count; i++)
            {
                debuglog += "[" + _list[i] + "]:";
            }
            DebugUtil.LogZalvolio(debuglog);
        }
    }


    // 移動ノードのポジションをランダムに返す
    public Vector3 RandomNodePos()
    {
        if (null == m_MoveNode) { return Vector3.zero; }

        // ランダムなインデックスを計算
        int index = (int)(Random.value * m_MoveNode.NodesCount);
        // Random.value can return 1.0, which would make index equal NodesCount; this clamps it.
        // Example: 5 nodes and a value of 1.0 give 5, clamped to 4.
        if (m_MoveNode.NodesCount <= index) { index = m_MoveNode.NodesCount - 1; }
        DebugUtil.DalteVio("### Random node index = " + index);

        return m_MoveNode.GetNodePos(index);
    }

}
