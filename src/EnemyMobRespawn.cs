/*
 * Keeps one prefab instance alive at this position: Start creates it, and after it is destroyed
 * Update waits m_interval seconds and creates another, passing m_speed to any EnemyDummyTargetMove
 * on it.
 */
using UnityEngine;
public sealed class EnemyMobRespawn : MonoBehaviour 
{
	public UnityEngine.Object m_prefab;
	private UnityEngine.GameObject m_activeChild;
	private float m_timer;
	private bool m_enableChild;
	public float m_interval = 10.0f;
	public Vector3 m_speed = new Vector3( 100.0f, 0.0f, 0.0f );
	
	void Start()
	{
		m_timer = 0.0f;
		m_enableChild = false;
		
		CreateChild();
	}
	
	void CreateChild()
	{
		if( m_prefab == null )
		{
			return;
		}
		
		UnityEngine.Object instance = UnityEngine.Object.Instantiate(
			m_prefab,
			gameObject.transform.position,
			Quaternion.identity);
			
		GameObject child = instance as GameObject;
		
		// When nothing usable is made, m_enableChild stays false, so Update retries every
		// interval.
		if( child == null )
		{
			return;
		}
		
		m_activeChild = child;
		m_enableChild = true;
		
		EnemyDummyTargetMove targetMove = child.GetComponent("EnemyDummyTargetMove") as EnemyDummyTargetMove;
		if( targetMove != null )
		{
			targetMove.m_speed = m_speed;
		}
	}
	
	void Update()
    {
		if( m_enableChild == false)
		{
			m_timer += Time.deltaTime;
			
			if( m_timer < m_interval )
			{
				return;
			}
			
			CreateChild();
			m_timer = 0.0f;
		}else
		{
			// A destroyed Unity object compares equal to null, which is how loss of the child is
			// noticed.
			if( m_activeChild == null )
			{
				m_enableChild = false;
			}
		}
    }
}
