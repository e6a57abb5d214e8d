/*
 * Drops a volley of falling stones. Init stores the weapon parameters and parks the object at
 * height 300. After lockOnTime it fetches the stone bullet parameters and fires up to 8 bullets,
 * one per attackInterval, each at a random point within radius 250. It then destroys itself 0.5
 * seconds later, or goes straight to that end step when no bullet parameters are found.
 */
using UnityEngine;

public class boss04Stone : MonoBehaviour
{
	public BossAttackData m_AttackData;

	private const int MAX_SHOT = 8;
	
	private enum State
	{
		Wait,
		Fire,
		End,
	}
	
	private Transform m_Transform;
	private State m_state = State.Wait;
	private WeaponParam m_param;

	private WeaponParam m_Blt_param;
	
	private float m_time;
	private float m_fire_time;
	private float m_interval;
	private int m_cnt;
	
	private GameObject m_bulletPrefab;
	
	public void Init( WeaponParam _param, int _attackNo)
	{
		m_param = _param;
		transform.position = new Vector3(0,300,0);
		if( m_param != null )
		{
			// If Init is never called or _param is null, both times stay 0, and the wait ends on
			// the first frame with positive deltaTime.
			m_fire_time = m_param.lockOnTime;
			m_interval = m_param.attackInterval;
		}
	}
	

	void Start()
	{
		m_AttackData.BossWepParam = BossWepParamCollection.instance.GetSimpleParam((int)BossWepParamCollection.ParamBossID.IGUANA_STONE_BLT);
		
		m_Transform = transform;
	}
	
	void Update()
	{
		switch( m_state )
		{
		case State.Wait:
			StateWait();
			break;
		
		case State.Fire:
			StateFire();
			break;
		
		case State.End:
			StateEnd();
			break;
		}
	}
	
	void StateWait()
	{
		m_time += Time.deltaTime;
		if( m_time > m_fire_time )
		{
			m_time = 0;

			m_Blt_param = m_AttackData.GetWeaponParam( (int)boss04Attack.AttackType.lizardmanRockBlt );
			if( m_Blt_param != null )
			{
				SetPos();

				m_bulletPrefab = m_Blt_param.bulletPrefab;
				
				// Presetting m_time to the interval makes the first shot fire on the next frame
				// instead of one interval later.
				m_time = m_interval;
				m_state = State.Fire;
			}else
			{
				m_state = State.End;
			}
		}
	}
	
	void StateFire()
	{
		m_time += Time.deltaTime;
		if( m_time > m_interval )
		{
			if( m_bulletPrefab != null )
			{
				GameObject obj = PrefabCreate.Create( m_bulletPrefab, m_Transform, false );
				boss04StoneBlt bs = obj.GetComponent<boss04StoneBlt>();
				// The bullet is given the current drop point. SetPos below then picks the next
				// point.
				bs.Init( m_Blt_param, transform.position );
			}

			SetPos();

			m_time = 0.0f;
			// The counter advances even when the prefab is null, so the stage always ends after 8
			// intervals.
			if( ( ++m_cnt ) >= MAX_SHOT )
			{
				m_state = State.End;
			}
		}
	}

	void StateEnd()
	{
		m_time += Time.deltaTime;
		if( m_time > 0.5f )
		{
			Destroy( gameObject );
		}
	}

	private void SetPos()
	{
		// insideUnitCircle scaled by 250 gives a point within radius 250 of the origin on the XZ
		// plane.
		Vector2 v = Random.insideUnitCircle * 250f;
		m_Transform.position = new Vector3( v.x, 300f, v.y );
	}

}
