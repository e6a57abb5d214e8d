/*
 * Fires an enemy weapon at random intervals of 3 to 8 seconds, but only while the lock-on system
 * holds at least one lock. Start ties the lock-on system to its owner and the weapon before any
 * Update.
 */
using UnityEngine;

public sealed class EnemyAttackEasy : MonoBehaviour {

    public	PlayerLockOn	m_lockOnSystem;		//	ロックオン管理
    public	PlayerWeapon	m_weapon;			//	武器管理
    public	LockOnOwner		m_lockOnOwner;		//	ロックオンのオーナー情報
    private	float			m_timer;			//	タイマー

    public	int		m_debugLockNum;				//	ロックオン数
    public	WeaponData		m_weaponData;		//	使用武器のパラメータ

	void Start()
    {
		m_timer = 3.0f + Random.value * 5.0f;
        m_lockOnSystem.InitOwner( m_lockOnOwner );
        m_weapon.Init(m_lockOnSystem, null);
        m_weapon.InitParam( m_weaponData );
    }
    
    //	更新
	void Update()
    {

        m_timer -= Time.deltaTime;
        //	ロックオンシステムの更新（毎フレーム行う）
        m_lockOnSystem.StartLock();
        // Lock-on runs every frame, even while waiting, so the lock collection is current when the
        // timer expires.
        m_lockOnSystem.UpdateLockOn(Time.deltaTime);
        if( m_timer > 0.0f )
        {
            return;
        }
		m_debugLockNum = m_lockOnSystem.lockCollection.Length;
        // With nothing locked, the timer stays at or below zero, so firing is retried every frame
        // until a lock appears.
        if (m_lockOnSystem.lockCollection.Length <= 0)
        {
            return;
        }
        m_weapon.Fire(WeaponData.ActionType.ACT1,Time.deltaTime);
        m_timer = 3.0f+Random.value * 5.0f;



    }
}
