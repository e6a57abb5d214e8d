/*
 * Flattens a GameObject and all its descendants into a list once, then finds nodes by name or
 * index. Init walks depth first, each parent before its children, into a FlexArray starting at 32
 * slots; it runs only while the list is null, so later changes to the hierarchy are not seen.
 */
using UnityEngine;

/// <summary>
/// 配下のノードをノード名から探すヘルパークラス
/// </summary>
public class CollectNode
{
	FlexArray<GameObject>	m_NodeCollect;

	public CollectNode( GameObject _parent )
	{
		Init( _parent );
	}

	public int Length
	{
		get
		{
			int iLen = 0;
			if( null!= m_NodeCollect )
			{
				iLen = m_NodeCollect.Length;
			}
			return iLen;
		}
	}
	
	public int length
	{
		get
		{
			return Length;
		}	
	}

	public void Init( GameObject _parent )
	{
		if( m_NodeCollect == null && _parent != null )
		{
			m_NodeCollect = new FlexArray<GameObject>(32);
			NodeCollectRelativeGameObject( _parent.transform );
		}
	}
	
	/// <summary>
	/// Linear search in collection order, so with repeated names the first one met in the
	/// depth-first walk wins; null when no name matches.
	/// </summary>
	public GameObject GetNode(string _name)
	{
		GameObject pRetObject = null;

		if( m_NodeCollect != null )
		{
			foreach( GameObject pObj in m_NodeCollect )
			{
				if( pObj != null && pObj.name == _name )
				{
					pRetObject = pObj;
					break;
				}
			}
		}
		return pRetObject;
	}
	
	/// <summary>
	/// Index 0 is the parent itself; an index outside the collected range gives null instead of
	/// throwing.
	/// </summary>
	public GameObject GetNode(int _idx )
	{
		GameObject pRetObject = null;
		if( m_NodeCollect != null )
		{
			if( _idx >= 0 && _idx < m_NodeCollect.Length )
			{
				pRetObject = m_NodeCollect[_idx];
			}
		}
		return pRetObject;
	}
	
	public Transform GetNodeTransform(string _name)
	{
		GameObject pObj = null;
		Transform pRetTransform = null;

		pObj = GetNode(_name);
		if( pObj != null )
		{
			pRetTransform = pObj.transform;
		}
		return pRetTransform;
	}

	public Transform GetNodeTransform(int _idx)
	{
		GameObject pObj = null;
		Transform pRetTransform = null;
		
		pObj = GetNode(_idx);
		if( pObj != null )
		{
			pRetTransform = pObj.transform;
		}
		return pRetTransform;
	}

	private void NodeCollectRelativeGameObject(Transform _parent)
	{
		if( _parent != null )
		{
			m_NodeCollect.PushBack( _parent.gameObject );
			foreach( Transform child in _parent )
			{
				if( child != null )
				{
					NodeCollectRelativeGameObject( child );
				}
			}
		}
	}
}
