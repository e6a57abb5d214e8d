/*
 * Counts frame time through Update, which must run every frame. When the elapsed time first
 * reaches the start delay (3 seconds by default), it starts two weapon attacks once: SEARCH_MAIN_B
 * with delay 0 and SEARCH_MAIN_MD with delay 2.
 */
using UnityEngine;

public class Boss005MoveAttackControl {
	private BossAttackBase	m_attack;		// 攻撃
	private float			m_time;			// 経過時間
	private float			m_startTime;	// 開始秒数
	private bool			m_attackflg;	// 攻撃フラグ

	public Boss005MoveAttackControl( BossAttackBase _attack , float _startTime = 3.0f ) {
		m_attack	= _attack;
		m_startTime = _startTime;
	}

	public void Update() {
		// 時間加算
		m_time += Time.deltaTime;

		// 開始秒数を超えた
		if ( ( m_time >= m_startTime ) && ( !m_attackflg ) ) {
			// The flag is set before the null check, so a null attack still ends the wait and
			// never fires later.
			m_attackflg = true;
			if ( m_attack != null ) {
				// 攻撃開始
				m_attack.AttackStart( (int)boss05Attack.WEAPON_NAME_INDEX.SEARCH_MAIN_B , 0.0f , -1 );
				// ２秒後に次の攻撃開始
				m_attack.AttackStart( (int)boss05Attack.WEAPON_NAME_INDEX.SEARCH_MAIN_MD , 2.0f , -1 );
			}
		}
	}
}
