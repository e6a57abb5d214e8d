/*
 * Holds one boss path graph. On first use it collects the BossNodeLeaf children and puts each one
 * in the slot given by its name read as an integer. It then answers position, nearest-node, link,
 * cost and heuristic queries by that slot number. Cost and heuristic are both straight-line
 * distances, so the heuristic never exceeds the true path cost.
 */
using UnityEngine;

/// <summary>
/// ボスの移動経路(ノードのグラフ). 子の BossNodeLeaf を名前(ノード番号)順に持つ.
/// BossMove が A* で辿る.
/// </summary>
public class BossMoveNode : MonoBehaviour
{
	private BossNodeLeaf[] m_Nodes;

	/// <summary>名前(番号)順のノード.</summary>
	private BossNodeLeaf[] Nodes
	{
		get
		{
			// The nodes are collected once and cached, so leaves added or renamed later are not
			// picked up.
			if( m_Nodes == null ){
				CollectNodes();
			}
			return m_Nodes;
		}
	}

	/// <summary>ノード数.</summary>
	public int NodesCount
	{
		get { return Nodes.Length; }
	}

	/// <summary>指定番号のノード.</summary>
	public BossNodeLeaf this[int _no]
	{
		get { return Nodes[_no]; }
	}

	/// <summary>
	/// 指定番号のノード位置.
	/// </summary>
	public Vector3 GetNodePos( int _no )
	{
		return Nodes[_no].transform.position;
	}

	/// <summary>
	/// 指定位置に一番近いノード番号.
	/// </summary>
	public int GetNearNodeNo( Vector3 _pos )
	{
		int near_no = 0;
		float near_dist = float.MaxValue;
		for( int i = 0; i < Nodes.Length; i++ ){
			// Squared distance keeps the same ordering without a square root. A tie keeps the
			// lower index, and an empty graph returns 0.
			float dist = ( Nodes[i].transform.position - _pos ).sqrMagnitude;
			if( dist < near_dist ){
				near_dist = dist;
				near_no = i;
			}
		}
		return near_no;
	}

	/// <summary>
	/// 指定番号のノードにつながっているノード.
	/// </summary>
	public BossNodeLeaf[] GetLinkNodes( int _no )
	{
		BossNodeLeaf[] links = Nodes[_no].LinkNodes;
		return ( links != null ) ? links : new BossNodeLeaf[0];
	}

	/// <summary>
	/// ノード間の移動コスト(距離).
	/// </summary>
	public float GetCost( int _from, int _to )
	{
		return Vector3.Distance( GetNodePos( _from ), GetNodePos( _to ) );
	}

	/// <summary>
	/// ノードから目的地までの推定コスト(直線距離).
	/// </summary>
	public float GetHeuristic( int _no, Vector3 _target_pos )
	{
		return Vector3.Distance( GetNodePos( _no ), _target_pos );
	}

	private void CollectNodes()
	{
		BossNodeLeaf[] leaves = GetComponentsInChildren<BossNodeLeaf>();
		m_Nodes = new BossNodeLeaf[leaves.Length];
		foreach( BossNodeLeaf leaf in leaves ){
			int no;
			// With five leaves, only names 0 to 4 are kept. A leaf named "7" or "A" is dropped and
			// its slot stays null.
			if( int.TryParse( leaf.name, out no ) && no >= 0 && no < m_Nodes.Length ){
				m_Nodes[no] = leaf;
			}
		}
	}
}
