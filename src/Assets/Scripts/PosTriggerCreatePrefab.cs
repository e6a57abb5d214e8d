/*
 * Each frame, polls a PosTrigger and spawns a prefab at this object's position with identity
 * rotation whenever a watched axis crosses its threshold. InitWatchTransform points the trigger at
 * a node and parents this object to that node, so the spawn point follows the node.
 */
using UnityEngine;

public class PosTriggerCreatePrefab : MonoBehaviour
{
	public PosTrigger	m_posTrigger;
	public GameObject	m_Prefab;

	private Transform	m_Transform;

	public PosTrigger	Trigger
	{
		get { return m_posTrigger; }
	}

	// 引数-1 : トリガとなるキャラクター
	//		-2 : 動作させるトリガ
	public static void InitWatchTransform( GameObject _node, PosTriggerCreatePrefab _obj )
	{
		if( ( _obj != null ) && ( _node != null ) )
		{
			PosTrigger.SetWatchTransform( _obj.Trigger, _node.transform );
			AttachObject.SetParent( _obj.gameObject.transform, _node.transform );

		}
	}

	// Use this for initialization
	void Start ()
	{
		// Update reads this cached Transform, so Start must run before the trigger can fire.
		m_Transform = transform;

	}

	// Update is called once per frame
	void Update ()
	{
		if( m_posTrigger != null )
		{
			if( m_posTrigger.Update() )
			{
				if( m_Prefab != null )
				{
					Instantiate( m_Prefab, m_Transform.position, Quaternion.identity );
				}
			}
		}
	}
}
