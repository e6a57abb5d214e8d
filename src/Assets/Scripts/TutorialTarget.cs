/*
 * A tutorial target that registers with TutorialTargetManager on Start, receives hits through
 * TutorialTargetHit's onHit delegate, and filters damage by m_type. When hp reaches zero it
 * removes itself, which drives the manager's allBreak. The Attacker type instead takes no damage
 * and fires at the local player every m_attackInterval seconds.
 */
using UnityEngine;

public sealed class TutorialTarget : MonoBehaviour // class TutorialTarget
{
	/// <summary>
	/// 種別.
	/// </summary>
	public enum Type 
	{
		/// <summary>
		/// 普通の敵.
		/// </summary>
		Normal,
		/// <summary>
		/// クリティカル専用敵.
		/// </summary>
		BurstChargeOnly,
		/// <summary>
		/// 特定の武器専用敵.
		/// </summary>
		SpecifyWeapon,
		/// <summary>
		/// 攻撃してくる敵.
		/// </summary>
		Attacker,
		/// <summary>
		/// 強撃のみ倒せる敵.
		/// </summary>
		OverBoostOnly,
	}

	public TutorialTargetHit	m_hit;

	public float m_maxHp = 10.0f;

	public UnityEngine.Object m_breakEffect;

	public Type				m_type = Type.Normal;

	/// <summary>
	/// Only checked for SpecifyWeapon, where it must equal the shot weapon's uniqueNo.
	/// </summary>
	public int m_specifyWeaponNo = 0;

	public PlayerWeapon		m_weapon;
	
	public PlayerLockOn		m_lockSystem;
	
	public LockOnOwner		m_lockOwner;
	
	public WeaponData		m_weaponData;

	public float m_attackInterval = 4.0f;
	
	public float m_hp;

	private float m_attackTimer = 0.0f;
	
	public Type type {
		get { return m_type; }
		set { m_type = value; }
	}

	public int specifyWeaponNo {
		get { return m_specifyWeaponNo; }
		set { m_specifyWeaponNo = value; }
	}

	private void Start()
	{
		// Hp is filled and registration happens before any hit can be counted.
		m_hit.onHit += OnHit;
		m_hp = m_maxHp;
		TutorialTargetManager.instance.AddTarget( this );

		if ( m_lockSystem != null )
		{
			m_lockSystem.InitOwner( m_lockOwner );
		}
		
		if ( m_weapon != null )
		{
			m_weapon.InitParam( m_weaponData );
			m_weapon.Init( m_lockSystem, null ); 
		}
	}

	private void OnHit( TutorialTargetHit _sender, ShotHitInfo _shotInfo )
	{
		//攻撃してくる敵はダメージを受けない
		if ( m_type == Type.Attacker )
		{
			return;
		}
		else
		{
			//強撃のみでダメージを受けるもの
			if ( m_type == Type.OverBoostOnly && !_shotInfo.forceCritical )
			{
				return;
			}
			if (m_type == Type.BurstChargeOnly && _shotInfo.weaponParam.actionType == WeaponData.ActionType.ACT1)
			{
				return;
			}
			if (m_type == Type.SpecifyWeapon && _shotInfo.weaponParam.uniqueNo != m_specifyWeaponNo )
			{
				return;
			}
			
			//プレイヤーの攻撃
			m_hp -= _shotInfo.attackPower;
			// Example: maxHp 10 and attackPower 4 give 6, then 2, then -2, so the third hit
			// destroys it.
			if ( m_hp <= 0.0f )
			{
				if ( m_breakEffect != null )
				{
					Instantiate( m_breakEffect, transform.position, Quaternion.identity );
				}
				// Removed from the manager before Destroy, so allBreak can become true on this
				// same hit.
				TutorialTargetManager.instance.RemoveTarget( this );
				Destroy( gameObject ); 
			}
		}

	}

	private void Update()
	{
		if ( m_type == Type.Attacker )
		{
			UpdateAttacker();
		}
	}

	private void UpdateAttacker()
	{
		if ( m_weapon == null )
		{
			return;
		}

		if ( MissionScene.instance.isResultDecide )
		{
			return;
		}

		// With the default 4.0, a shot is attempted every 4 seconds, and none while the result is
		// decided.
		m_attackTimer += Time.deltaTime;
		if ( m_attackTimer < m_attackInterval )
		{
			return;
		}
		m_attackTimer = 0.0f;

		// The arrow hint is triggered even if the firing checks below abort.
		TutorialGUI.instance.StartArrowSprite( 1f );

		PlayerWeaponSingle single = m_weapon.GetWeaponSingle( WeaponData.ActionType.ACT1 );
		PlayerControl player = StageStatic.instance.GetLocalPlayer();

		if ( single == null || player == null )
		{
			DebugUtil.LogIxravio("武器またはプレイヤー無し");
			return;
		}

		Vector3 firePosition = transform.position;
		// Aims straight from this target to the player's attachTransform.
		Vector3 fireDirection = ( player.attachTransform.position - firePosition ).normalized;
		CameraLockObject lockObject = player.myLockTarget.GetComponent<CameraLockObject>();
		if ( lockObject == null )
		{
			DebugUtil.LogIxravio("lockObject無し");
			return;
		}
		
		single.FireBullet( firePosition, fireDirection, lockObject );
	}
}
