/*
 * Simple target: each OnAttackHit subtracts the shot's attack power and destroys the object at
 * zero or below.
 */
using UnityEngine;
public sealed class EnemyMobEasy : MonoBehaviour 
{
	public int m_hitPoint = 10;
	
	void Start()
 	{
	
	}
	
	void Update()
	{
	
	}
	
	private void OnAttackHit( ShotHitInfo _shotInfo )
	{
		m_hitPoint -= _shotInfo.attackPower;
		if( m_hitPoint <= 0 )
		{
			Destroy(gameObject);
		}
	}
}
