/*
 * Lists the map's boss paths as set in the Inspector and exposes the most recently awakened
 * instance statically, so callers can fetch a path by its GameObject name.
 */
using UnityEngine;

/// <summary>
/// マップにあるボス移動経路の一覧.
/// </summary>
public class BossMoveNodeCollection : MonoBehaviour
{
	private static BossMoveNodeCollection m_instance = null;
	public static BossMoveNodeCollection instance
	{
		get { return m_instance; }
	}

	public BossMoveNode[] m_NodeArray;		//!< 移動経路(Inspector).

	/// <summary>移動経路.</summary>
	public BossMoveNode[] NodeArray
	{
		get { return m_NodeArray; }
	}

	void Awake()
	{
		m_instance = this;
	}

	/// <summary>
	/// 名前で移動経路を探す. 無ければ null.
	/// </summary>
	public BossMoveNode GetBossMoveNode( string _name )
	{
		if( m_NodeArray != null ){
			foreach( BossMoveNode node in m_NodeArray ){
				// Null entries are skipped, and the first matching name wins.
				if( node != null && node.name == _name ){
					return node;
				}
			}
		}
		return null;
	}
}
