/*
 * Drops a bomb marker above a target and runs a two-state sequence each frame. Init positions the
 * marker and copies its life time and scatter radius from the weapon parameters. Start reads the
 * reposition interval from boss parameter set 110. The first Update fires the BOMB attack through
 * m_attack and switches to Fire. In Fire the marker jumps around the target, fires up to three
 * wide bombs and destroys its object once m_life_time has passed.
 */
using UnityEngine;

public class boss08FlashBomb : MonoBehaviour
{
	private const int WIDE_START = 2;
	private const int WIDE_CNT = 3;
	
	private enum FlashBombState
	{
		Wait,
		Fire
	};
	
	public boss08FlashBombAttack m_attack;
	public PlayerWeapon m_bombFire;
	
	private Transform m_Transform;
	private FlashBombState m_state = FlashBombState.Wait;
	private WeaponParam m_param;
	private Transform m_target;

	private float m_time;
	private float m_life_time = 3f;
	private float m_move_time = 1f;
	
	private float m_circle_time;
	private float m_circle_size;
	
	private float m_fire_time;
	private int m_wide_cnt;
	
	public void Init(WeaponParam _param, Transform _target)
	{
		m_param = _param;
		m_target = _target;
		if(m_target != null) {
			// Keeps the target's x and z but sets the height to 100; StateFire only ever changes x
			// and z, so this height holds for the marker's whole life.
			transform.position = new Vector3(m_target.position.x, 100, m_target.position.z);
		}
		
		if(m_param != null) {
			m_life_time = m_param.lifeTime;
			m_circle_size = m_param.hitCircleSize;
		}
	}
	
	private void Start()
	{
		m_Transform = transform;
		WeaponParam[] param = BossWepParamCollection.instance.GetSimpleParam(110);
		if(param != null) {
			m_move_time = param[0].attackInterval;
		}
	}
	
	// Update is called once per frame
	private void Update ()
	{
		switch(m_state)
		{
		case FlashBombState.Wait: StateWait(); break;
		case FlashBombState.Fire: StateFire(); break;
		}
	}
	
	private void StateWait()
	{
		if(m_attack != null) {
			// The first wide bomb is due three quarters of an interval after the opening bomb;
			// with m_move_time 1 the wide bombs fire at about 0.75, 1.5 and 2.25 seconds.
			m_fire_time = m_move_time*0.75f;
			m_attack.AttackStart((int)boss08FlashBombAttack.AttackType.BOMB);
		}
		
		m_time = 0;
		m_state = FlashBombState.Fire;
	}
	
	private void StateFire()
	{
		m_time += Time.deltaTime;
		m_circle_time += Time.deltaTime;
		m_fire_time -= Time.deltaTime;
		
		if(m_circle_time >= m_move_time) {
			m_circle_time = 0;
			if(m_target != null) {
				Vector3 pos = m_target.position;
				// Random offset inside a circle of radius m_circle_size, whose x and y are applied
				// to world x and z.
				Vector2 r_pos = Random.insideUnitCircle*m_circle_size;
				m_Transform.position = new Vector3(pos.x + r_pos.x, m_Transform.position.y, pos.z + r_pos.y);
			}
		}
		
		if(m_fire_time < 0 && m_wide_cnt < WIDE_CNT) {
			m_fire_time = m_move_time*0.75f;
			// m_wide_cnt values 0, 1 and 2 offset to WIDE_BOMB1, WIDE_BOMB2 and WIDE_BOMB3; the
			// WIDE_CNT cap in the condition above stops any further wide bombs.
			m_attack.AttackStart(m_wide_cnt + (int)boss08FlashBombAttack.AttackType.WIDE_BOMB1);
			++m_wide_cnt;
		}
		
		if(m_time > m_life_time) {
			Destroy(gameObject);
		}
	}
}
