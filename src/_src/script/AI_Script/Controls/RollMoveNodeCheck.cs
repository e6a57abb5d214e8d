/*
 * Picks the name of the next roll path from the path just travelled and the requested NodeType.
 * RelayNode groups path ends, each a name plus its top or bottom end, into four junctions. GetNode
 * finds which end of the previous path the boss is nearest to, takes the junction holding that
 * end, and returns that junction's first entry of the requested type. If there is no previous
 * path, the previous path equals the initial one, the boss is not at either end, or the end is not
 * in the table, it returns the initial path name.
 */
using UnityEngine;
using System;

//***********************************
//
// ロール移動ノードチェッククラス
//
//***********************************
public sealed class RollMoveNodeCheck
{
	/// <summary>
	/// isTopNode 0 marks a path's first node (Top) and 1 its last node (Btm), matching the index
	/// test in GetNode.
	/// </summary>
	struct NodeInfo
	{
		public string NodeName;
		public int isTopNode;
		public NodeType Type;

		public NodeInfo( string _node_name, int _isTopNode, NodeType _type )
		{
			NodeName = _node_name;
			isTopNode = _isTopNode;
			Type = _type;
		}

		public override string ToString()
		{
			return NodeName + " : " + ( (isTopNode == 0) ? "Top" : "Btm" ) + " : " + Type; 
		}
	};

	// ★名前ベタ書き
	private const string STRAIGHT_MOVE1 = "StraightMove1";
	private const string STRAIGHT_MOVE2 = "StraightMove2";

	private const string CURVE_MOVE1_L = "CurveMove1_L";
	private const string CURVE_MOVE1_R = "CurveMove1_R";

	private const string CURVE_MOVE2_L = "CurveMove2_L";
	private const string CURVE_MOVE2_R = "CurveMove2_R";

	private const string BOUND_MOVEW_L = "BoundMoveWest_L";
	private const string BOUND_MOVEW_R = "BoundMoveWest_R";

	private const string BOUND_MOVEE_L = "BoundMoveEast_L";
	private const string BOUND_MOVEE_R = "BoundMoveEast_R";

	private const string BOUND_MOVES_L = "BoundMoveSouth_L";
	private const string BOUND_MOVES_R = "BoundMoveSouth_R";

	private const string BOUND_MOVEN_L = "BoundMoveNorth_L";
	private const string BOUND_MOVEN_R = "BoundMoveNorth_R";

	private Transform m_Transform;

	// Straight
	private NodeInfo TopStraight1 = new NodeInfo( STRAIGHT_MOVE1, 0, NodeType.Straight );
	private NodeInfo BtmStraight1 = new NodeInfo( STRAIGHT_MOVE1, 1, NodeType.Straight );
	private NodeInfo TopStraight2 = new NodeInfo( STRAIGHT_MOVE2, 0, NodeType.Straight );
	private NodeInfo BtmStraight2 = new NodeInfo( STRAIGHT_MOVE2, 1, NodeType.Straight );
	
	// Curve
	private NodeInfo TopCurve1_L = new NodeInfo( CURVE_MOVE1_L, 0, NodeType.Curve_L );
	private NodeInfo BtmCurve1_L = new NodeInfo( CURVE_MOVE1_L, 1, NodeType.Curve_L );
	private NodeInfo TopCurve1_R = new NodeInfo( CURVE_MOVE1_R, 0, NodeType.Curve_R );
	private NodeInfo BtmCurve1_R = new NodeInfo( CURVE_MOVE1_R, 1, NodeType.Curve_R );
	
	private NodeInfo TopCurve2_L = new NodeInfo( CURVE_MOVE2_L, 0, NodeType.Curve_L );
	private NodeInfo BtmCurve2_L = new NodeInfo( CURVE_MOVE2_L, 1, NodeType.Curve_L );
	private NodeInfo TopCurve2_R = new NodeInfo( CURVE_MOVE2_R, 0, NodeType.Curve_R );
	private NodeInfo BtmCurve2_R = new NodeInfo( CURVE_MOVE2_R, 1, NodeType.Curve_R );

	// Bound West
	private NodeInfo TopBoundW_L = new NodeInfo( BOUND_MOVEW_L, 0, NodeType.Bound_L );
	private NodeInfo BtmBoundW_L = new NodeInfo( BOUND_MOVEW_L, 1, NodeType.Bound_L );
	private NodeInfo TopBoundW_R = new NodeInfo( BOUND_MOVEW_R, 0, NodeType.Bound_R );
	private NodeInfo BtmBoundW_R = new NodeInfo( BOUND_MOVEW_R, 1, NodeType.Bound_R );

	// Bound East
	private NodeInfo TopBoundE_L = new NodeInfo( BOUND_MOVEE_L, 0, NodeType.Bound_L );
	private NodeInfo BtmBoundE_L = new NodeInfo( BOUND_MOVEE_L, 1, NodeType.Bound_L );
	private NodeInfo TopBoundE_R = new NodeInfo( BOUND_MOVEE_R, 0, NodeType.Bound_R );
	private NodeInfo BtmBoundE_R = new NodeInfo( BOUND_MOVEE_R, 1, NodeType.Bound_R );

	// Bound Sourth
	private NodeInfo TopBoundS_L = new NodeInfo( BOUND_MOVES_L, 0, NodeType.Bound_L );
	private NodeInfo BtmBoundS_L = new NodeInfo( BOUND_MOVES_L, 1, NodeType.Bound_L );
	private NodeInfo TopBoundS_R = new NodeInfo( BOUND_MOVES_R, 0, NodeType.Bound_R );
	private NodeInfo BtmBoundS_R = new NodeInfo( BOUND_MOVES_R, 1, NodeType.Bound_R );
	
	// Bound North
	private NodeInfo TopBoundN_L = new NodeInfo( BOUND_MOVEN_L, 0, NodeType.Bound_L );
	private NodeInfo BtmBoundN_L = new NodeInfo( BOUND_MOVEN_L, 1, NodeType.Bound_L );
	private NodeInfo TopBoundN_R = new NodeInfo( BOUND_MOVEN_R, 0, NodeType.Bound_R );
	private NodeInfo BtmBoundN_R = new NodeInfo( BOUND_MOVEN_R, 1, NodeType.Bound_R );

	/// <summary>
	/// Every path name appears exactly twice, once as a Top end and once as a Btm end, each time in
	/// a different row. Each row has seven entries: one Straight, one Curve_L, one Curve_R, two
	/// Bound_L and two Bound_R.
	/// </summary>
	private NodeInfo[][] RelayNode;

	public enum NodeType
	{
		Straight = 0,
		Curve_L,
		Curve_R,
		Bound_L,
		Bound_R,
	}

	public RollMoveNodeCheck( Transform _transform )
	{
		m_Transform = _transform;

		// Each row is one junction. NodeInfo is a struct, so the rows hold copies of the field
		// values.
		RelayNode = new NodeInfo[][]
		{
			new NodeInfo[]{ TopStraight1, TopCurve1_L, TopCurve1_R, TopBoundW_L, TopBoundW_R, BtmBoundS_L, BtmBoundN_R },
			new NodeInfo[]{ BtmStraight1, TopCurve2_L, TopCurve2_R, TopBoundE_L, TopBoundE_R, BtmBoundS_R, BtmBoundN_L },

			new NodeInfo[]{ TopStraight2, BtmCurve1_L, BtmCurve2_R, TopBoundN_L, TopBoundN_R, BtmBoundW_L, BtmBoundE_R },
			new NodeInfo[]{ BtmStraight2, BtmCurve1_R, BtmCurve2_L, TopBoundS_L, TopBoundS_R, BtmBoundW_R, BtmBoundE_L },

		};
	}


	// ロール通路
	public string GetNode( string _init_node, string _before_node, NodeType _type )
	{
		// No previous path yet, so the boss starts on the initial path.
		if( _before_node == string.Empty ) 
		{
			return _init_node;
		}
		if( _before_node == _init_node ) 
		{
			return _init_node;
		}

		string get_node_name = _init_node;

		BossMoveNode before_node = BossMoveNodeCollection.instance.GetBossMoveNode( _before_node );
		if( before_node != null )
		{
			// Only the nearest node counts. It must be index 0 (top end) or the last index (bottom
			// end); a boss nearest to a middle node keeps the initial path name.
			int near_no = before_node.GetNearNodeNo( m_Transform.position );
			bool isTopNode = ( near_no == 0 );
			bool isBtmNode = ( near_no == before_node.NodesCount-1 );

			if( isTopNode || isBtmNode )
			{
				NodeInfo[] find_info_list = null;
				// Stops at the first row holding the previous path's name at the matching end.
				// Because every end appears only once, at most one row can match.
				for( int i=0;i<RelayNode.Length;i++ )
				{
					NodeInfo[] now_info_list = RelayNode[i];
					for( int j=0;j<now_info_list.Length;j++ )
					{
						if( _before_node == now_info_list[j].NodeName )
						{
							if( isTopNode && ( now_info_list[j].isTopNode == 0 ) )
							{
								find_info_list = now_info_list;
							}
							else if( isBtmNode && ( now_info_list[j].isTopNode == 1 ) )
							{
								find_info_list = now_info_list;
							}
						}
						if( find_info_list != null ) break;
					}
					if( find_info_list != null ) break;
				}
				if( find_info_list != null )
				{
					// The first entry of the requested type wins. Bound types appear twice per
					// row, so the Top entry listed first is chosen. For example, from the top end
					// of StraightMove1, Bound_L gives BoundMoveWest_L. The chosen entry can be the
					// path just travelled.
					for( int i=0;i<find_info_list.Length;i++ )
					{
						if( find_info_list[i].Type == _type )
						{
							get_node_name = find_info_list[i].NodeName;
							break;
						}
					}
				}
				else
				{
					// Since every row holds every NodeType, reaching a row always yields a name;
					// the warning covers only a path end missing from the table.
					DebugUtil.LogWarningZalvolio( "経路が見つからなかった" );
				}
			}
		}

		return get_node_name;
	}
}
