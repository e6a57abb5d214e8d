/*
 * Runs one boss's attacks. Start takes the attack data and the weapon mount nodes from the linked
 * control, then binds three pairs of left and right weapons to the foot and wing nodes. AttackInit
 * locks onto the control's target. AttackProc uses the attack number to choose an action: fire a
 * weapon pair, spawn falling or rising rock objects at scattered ground points, or switch on a
 * cyclone or dive hit collider. Each handler reads its weapon and skill parameters from the
 * attack's weapon group and a sub-index, and copies the skill's after-skill wait into the
 * control's idle time.
 */
using UnityEngine;

public class boss07Attack : BossAttackBase {

	/// <summary>
	/// Weapon group indices passed to GetGroupWeaponParam in Start and AttackInit; INVALID is -1,
	/// so VALCAN is group 0.
	/// </summary>
	public enum WeaponGroupNo
	{
		INVALID = -1,
		VALCAN,				//機銃
		BLAST,				//エネルギー
		TORNADO,			//風爆雷
		SP_CYCLONE,			//竜巻
		BLAST_VALCAN,		//エネルギー＆機銃
		DIVE,				//急降下
		LAST_ATTACK,		//ラスト攻撃
	}

	/// <summary>
	/// Compared against AttackTimer.AttackNo in AttackProc; INVALID is 0, so VALCAN is 1 and the
	/// numbering is offset by one from WeaponGroupNo.
	/// </summary>
	public enum AttackType
	{
		INVALID = 0,
		VALCAN,						//機銃
		BLAST,						//エネルギー
		TORNADO,					//風爆雷
		SP_CYCLONE_FALL_ROCK,		//竜巻・落石
		SP_CYCLONE_BLOW,			//竜巻・吹き飛ばし
		SP_CYCLONE_RISE_ROCK,		//竜巻・岩浮上
		DIVE,						//急降下
		LAST_ATTACK_CYCLONE_FALL_ROCK,	//ラスト竜巻・落石
		LAST_ATTACK_CYCLONE_BLOW,		//ラスト竜巻・吹き飛ばし
		LAST_ATTACK_CYCLONE_RISE_ROCK,	//ラスト竜巻・岩浮上
	}

	/// <summary>
	/// Slot of the dive collider in m_AttackColider; Dive passes the same index as a literal 0.
	/// </summary>
	private enum AtkColIndex
	{
		Dive = 0,
	}

	public boss07Control	m_Control;

	/// <summary>
	/// Holds the dive hit collider at slot 0 and is fully deactivated in AttackReset.
	/// </summary>
	public BossAttackHitCollection	m_AttackColider;

	/// <summary>
	/// Right and left weapons of each pair share one WeaponParam; blast and tornado both mount on
	/// the wing nodes.
	/// </summary>
	public	PlayerWeapon	m_WeaponValcanR;
	public	PlayerWeapon	m_WeaponValcanL;
	public	PlayerWeapon	m_WeaponBlastR;
	public	PlayerWeapon	m_WeaponBlastL;
	public	PlayerWeapon	m_WeaponTornadoR;
	public	PlayerWeapon	m_WeaponTornadoL;
	public	BossAttackHit	m_AtkColCyclone;//竜巻
	public	BossAttackHit	m_AtkColCycloneLarge;//竜巻
	
	/// <summary>
	/// Looked up by name in Start; they stay null if m_Control was not set.
	/// </summary>
	private GameObject		m_NodeWeaponFootR;
	private GameObject		m_NodeWeaponFootL;
	private GameObject		m_NodeWeaponWingR;
	private GameObject		m_NodeWeaponWingL;

	// Use this for initialization
	void Start ()
	{
		// Without a control, AttackData is not assigned here, and AttackProc returns false while
		// it is null.
		if(m_Control != null)
		{
			this.AttackData = m_Control.m_AttackData;

			CollectNode	CollectionNode = m_Control.BossModelNode;
			
			m_NodeWeaponFootR = CollectionNode.GetNode( "asi_R_wepon" );
			m_NodeWeaponFootL = CollectionNode.GetNode( "asi_L_wepon" );
			m_NodeWeaponWingR = CollectionNode.GetNode( "hane_R_wepon" );
			m_NodeWeaponWingL = CollectionNode.GetNode( "hane_L_wepon" );

			// Sub-indices 0, 0 select the first parameter entry of the group.
			WeaponParam	l_Param01 = this.GetGroupWeaponParam( (int)boss07Attack.WeaponGroupNo.VALCAN, 0, 0 );
			InitPlayerWeapon( m_WeaponValcanR, l_Param01, m_NodeWeaponFootR );
			InitPlayerWeapon( m_WeaponValcanL, l_Param01, m_NodeWeaponFootL );

			WeaponParam	l_Param02 = this.GetGroupWeaponParam( (int)boss07Attack.WeaponGroupNo.BLAST, 0, 0 );
			InitPlayerWeapon( m_WeaponBlastR, l_Param02, m_NodeWeaponWingR );
			InitPlayerWeapon( m_WeaponBlastL, l_Param02, m_NodeWeaponWingL );

			WeaponParam	l_Param03 = this.GetGroupWeaponParam( (int)boss07Attack.WeaponGroupNo.TORNADO, 0, 0 );
			InitPlayerWeapon( m_WeaponTornadoR, l_Param03, m_NodeWeaponWingR );
			InitPlayerWeapon( m_WeaponTornadoL, l_Param03, m_NodeWeaponWingL );
		}
		// Runs whether or not the control was set.
		AttackEnd();
	}

	protected override void		AttackInit( AttackTimer _attackInfo	)
	{
		// Valcan, Blast and Tornado fire only if this lock found an object.
		GetLockObject( m_Control.Target );

		// Only the machine-gun pair is rebound with fresh parameters at each attack start; the
		// blast and tornado pairs keep their binding from Start.
		if (_attackInfo.AttackNo == (int)AttackType.VALCAN)
		{
			//機銃
			WeaponParam	l_Param01 = this.GetGroupWeaponParam( (int)WeaponGroupNo.VALCAN, 0, 0 );
			InitPlayerWeapon( m_WeaponValcanR, l_Param01, m_NodeWeaponFootR );
			InitPlayerWeapon( m_WeaponValcanL, l_Param01, m_NodeWeaponFootL );
		}
	}

	protected override bool	AttackProc( AttackTimer	_attackInfo	)
	{
		// Stays false only for VALCAN, BLAST and TORNADO; every other number, including unknown
		// ones, returns true.
		bool l_result = false;

		int l_atype = _attackInfo.AttackNo;
		if( this.AttackData == null )
		{
			return false;
		}
		switch( l_atype )
		{
		case (int)AttackType.VALCAN:					//機銃
			Valcan( _attackInfo );
			break;
		case (int)AttackType.BLAST:						//エネルギー
			Blast( _attackInfo );
			break;
		case (int)AttackType.TORNADO:					//風爆雷
			Tornado( _attackInfo );
			break;
		case (int)AttackType.SP_CYCLONE_FALL_ROCK:		//竜巻・落石
			{
				l_result = true;

				StageStatic.instance.CreateWarningEffect(true, false, false, false, 3.0f);		//警告エフェクト
				// One rock lands on each player's current position with no delay, before the
				// scattered ones.
				foreach(PlayerControl ctrl in StageStatic.instance.playerCollection){
					CycloneFallRock( _attackInfo, ctrl.transform.position, 0.0f );
				}

				float l_radLen = 120.0f;
				for( int i=0; i<20; i++ )
				{
					// The point is random in a ±130 square on the ground plane, then pushed 120
					// further out along its own direction: for example, (30,0,40) has length 50
					// and becomes (102,0,136), 170 from the origin. A zero vector has no direction
					// and stays at the origin. Delays step 0.1 apart, from 0.0 up to 1.9.
					Vector3	l_pos = new Vector3( Random.Range( -130.0f, 130.0f ), 0.0f, Random.Range( -130.0f, 130.0f ) );
					l_pos += l_pos.normalized*l_radLen;
					CycloneFallRock( _attackInfo, l_pos, 0.1f*i );
				}
			}
			break;
		case (int)AttackType.SP_CYCLONE_BLOW:			//竜巻・吹き飛ばし
			l_result = true;
			CycloneBlow( _attackInfo );
			break;
		case (int)AttackType.SP_CYCLONE_RISE_ROCK:		//竜巻・岩浮上
			l_result = true;
			{
				float l_radLen = 120.0f;
				// Five rising rocks are scattered the same way, with delays 0.0, 0.2, 0.4, 0.6 and
				// 0.8.
				for( int i=0; i<5; i++ )
				{
					Vector3	l_pos = new Vector3( Random.Range( -130.0f, 130.0f ), 0.0f, Random.Range( -130.0f, 130.0f ) );
					l_pos += l_pos.normalized*l_radLen;
					CycloneRiseRock( _attackInfo, l_pos, 0.2f*i );
				}
			}
			break;
		case (int)AttackType.DIVE:						//急降下
			l_result = true;
			Dive( _attackInfo );
			break;
		case (int)AttackType.LAST_ATTACK_CYCLONE_FALL_ROCK:		//ラスト竜巻・落石
			{
				l_result = true;

				StageStatic.instance.CreateWarningEffect(true, false, false, false, 3.0f);		//警告エフェクト
				foreach(PlayerControl ctrl in StageStatic.instance.playerCollection){
					CycloneFallRock( _attackInfo, ctrl.transform.position, 0.0f );
				}

				float l_radLen = 160.0f;
				// The final version drops 30 rocks from a ±120 square pushed 160 outward, so each
				// lies at least 160 from the origin; delays go from 0.0 up to 2.9.
				for( int i=0; i<30; i++ )
				{
					Vector3	l_pos = new Vector3( Random.Range( -120.0f, 120.0f ), 0.0f, Random.Range( -120.0f, 120.0f ) );
					l_pos += l_pos.normalized*l_radLen;
					CycloneFallRock( _attackInfo, l_pos, 0.1f*i );
				}
			}
			break;
		case (int)AttackType.LAST_ATTACK_CYCLONE_BLOW:			//ラスト竜巻・吹き飛ばし
			l_result = true;
			LastAttackCycloneBlow( _attackInfo );
			break;
		case (int)AttackType.LAST_ATTACK_CYCLONE_RISE_ROCK:		//ラスト竜巻・岩浮上
			l_result = true;
			{
				float l_radLen = 160.0f;
				for( int i=0; i<5; i++ )
				{
					// Same scatter as the final falling rocks, with five rocks at 0.2 steps.
					Vector3	l_pos = new Vector3( Random.Range( -120.0f, 120.0f ), 0.0f, Random.Range( -120.0f, 120.0f ) );
					l_pos += l_pos.normalized*l_radLen;
					CycloneRiseRock( _attackInfo, l_pos, 0.2f*i );
				}
			}
			break;
		default:
			l_result = true;
			break;
		}
		return	l_result;
	}

	protected override void	AttackReset(	)
	{
		if( m_AtkColCyclone != null)
		{
			// Both cyclone colliders are switched off whichever one was active.
			m_AtkColCyclone.Deactivate();
		}
		if( m_AtkColCycloneLarge != null)
		{
			m_AtkColCycloneLarge.Deactivate();
		}
		// Unlike the cyclone colliders, this one is not null-checked.
		m_AttackColider.AllDeactivate();
		LockObject = null;
	}

	/*
	 * 機銃
	 */
	void	Valcan( AttackTimer	_attackInfo )
	{
		BossWeponSkillParam	l_skillParam	= this.GetGroupSkillWeaponParam( _attackInfo.WeaponGroupNo, 0, 0 );
		if( m_Control != null && l_skillParam != null )
		{
			m_Control.SetIdleTime( l_skillParam.afterSkillWait );
		}

		// Aims 0.3 below the boss's forward direction. For a flat forward (0,0,1) this gives about
		// (0,-0.29,0.96), roughly 17° downward. Blast and Tornado use 0.5, about 27°.
		Vector3 l_dir = (m_Control.transform.forward+Vector3.up*-0.3f).normalized;
		if( m_WeaponValcanR != null && LockObject != null )
		{
			// Each side is passed separately with the same base direction and locked object.
			BossUtil.CheckAngleLimitBossFire( m_Control.transform, l_dir, LockObject, m_WeaponValcanR );
		}
		if( m_WeaponValcanL != null && LockObject != null )
		{
			BossUtil.CheckAngleLimitBossFire( m_Control.transform, l_dir, LockObject, m_WeaponValcanL );
		}
	}

	/*
	 * エネルギー
	 */
	void	Blast( AttackTimer	_attackInfo )
	{
		BossWeponSkillParam	l_skillParam	= this.GetGroupSkillWeaponParam( _attackInfo.WeaponGroupNo, 0, 0 );
		if( m_Control != null && l_skillParam != null )
		{
			m_Control.SetIdleTime( l_skillParam.afterSkillWait );
		}

		Vector3 l_dir = (m_Control.transform.forward+Vector3.up*-0.5f).normalized;
		if( m_WeaponBlastR != null && LockObject != null )
		{
			BossUtil.CheckAngleLimitBossFire( m_Control.transform, l_dir, LockObject, m_WeaponBlastR );
		}
		if( m_WeaponBlastL != null && LockObject != null )
		{
			BossUtil.CheckAngleLimitBossFire( m_Control.transform, l_dir, LockObject, m_WeaponBlastL );
		}
	}

	/*
	 * 風爆雷
	 */
	void	Tornado( AttackTimer	_attackInfo )
	{
		BossWeponSkillParam	l_skillParam	= this.GetGroupSkillWeaponParam( _attackInfo.WeaponGroupNo, 0, 0 );
		if( m_Control != null && l_skillParam != null )
		{
			m_Control.SetIdleTime( l_skillParam.afterSkillWait );
		}

		Vector3 l_dir = (m_Control.transform.forward+Vector3.up*-0.5f).normalized;
		if( m_WeaponTornadoR != null && LockObject != null )
		{
			BossUtil.CheckAngleLimitBossFire( m_Control.transform, l_dir, LockObject, m_WeaponTornadoR );
		}
		if( m_WeaponTornadoL != null && LockObject != null )
		{
			BossUtil.CheckAngleLimitBossFire( m_Control.transform, l_dir, LockObject, m_WeaponTornadoL );
		}
	}

	/*
	* 竜巻・落石
	*/
	void CycloneFallRock(AttackTimer _attackInfo, Vector3 _pos, float _delayTime)
	{
		// Sub-index 0 of the group. Called once per player and once per scattered point, so the
		// idle time is set again with the same value at each call.
		WeaponParam l_param = this.GetGroupWeaponParam(_attackInfo.WeaponGroupNo, 0, 0);
		BossWeponSkillParam l_skillParam = GetGroupSkillWeaponParam(_attackInfo.WeaponGroupNo, 0, 0);
		if (m_Control != null && l_skillParam != null)
		{
			m_Control.SetIdleTime(l_skillParam.afterSkillWait);
		}

		if (l_param != null && l_param.bulletPrefab != null)
		{
			// Spawned at the world origin; the target position and delay are handed to the rock's
			// Init.
			GameObject l_fall = GameObject.Instantiate(l_param.bulletPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			if (l_fall != null)
			{
				boss07FallRock l_rockCom = l_fall.GetComponent<boss07FallRock>();
				if (l_rockCom != null)
				{
					l_rockCom.Init(l_param, _pos, _delayTime);
				}
			}
		}
	}

	/*
	* 竜巻・吹き飛ばし
	*/
	void	CycloneBlow( AttackTimer	_attackInfo )
	{
		// Sub-index 1 of the same group; falling rocks use 0 and rising rocks use 2.
		WeaponParam	l_param = this.GetGroupWeaponParam( _attackInfo.WeaponGroupNo, 1, 0 );

		BossWeponSkillParam	l_skillParam	= this.GetGroupSkillWeaponParam( _attackInfo.WeaponGroupNo, 1, 0 );
		if( m_Control != null && l_skillParam != null )
		{
			m_Control.SetIdleTime( l_skillParam.afterSkillWait );
		}

		if (m_AtkColCyclone != null)
		{
			// The parameter is passed even when the lookup returned null.
			m_AtkColCyclone.Activate(l_param);
		}
	}

	/*
	* 竜巻・岩浮上
	*/
	void	CycloneRiseRock( AttackTimer	_attackInfo, Vector3 _pos, float _delayTime  )
	{
		WeaponParam	l_param = this.GetGroupWeaponParam( _attackInfo.WeaponGroupNo, 2, 0 );
		BossWeponSkillParam	l_skillParam	= this.GetGroupSkillWeaponParam( _attackInfo.WeaponGroupNo, 2, 0 );
		if( m_Control != null && l_skillParam != null )
		{
			m_Control.SetIdleTime( l_skillParam.afterSkillWait );
		}

		if( l_param != null && l_param.bulletPrefab != null )
		{
			// Like falling rocks, spawned at the origin, with placement and delay given to Init.
			GameObject	l_rise = GameObject.Instantiate( l_param.bulletPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
			if( l_rise != null )
			{
				boss07RiseRock	l_rockCom = l_rise.GetComponent<boss07RiseRock>();
				if( l_rockCom != null )
				{
					l_rockCom.Init( l_param, _pos, _delayTime );
				}
			}
		}
	}

	/*
	 * 急降下
	 */
	void	Dive( AttackTimer	_attackInfo )
	{
		WeaponParam	l_param = this.GetGroupWeaponParam( _attackInfo.WeaponGroupNo, 0, 0 );
		BossWeponSkillParam	l_skillParam	= this.GetGroupSkillWeaponParam( _attackInfo.WeaponGroupNo, 0, 0 );
		if( m_Control != null && l_skillParam != null )
		{
			m_Control.SetIdleTime( l_skillParam.afterSkillWait );
		}

		// Slot 0 matches AtkColIndex.Dive.
		m_AttackColider.ActiveAttackColider(0, l_param);
	}

	/*
	* ラスト竜巻・吹き飛ばし
	*/
	void	LastAttackCycloneBlow( AttackTimer	_attackInfo )
	{
		// Uses the same sub-index 1 as CycloneBlow but switches on the larger cyclone collider.
		WeaponParam	l_param = this.GetGroupWeaponParam( _attackInfo.WeaponGroupNo, 1, 0 );
		BossWeponSkillParam	l_skillParam	= this.GetGroupSkillWeaponParam( _attackInfo.WeaponGroupNo, 1, 0 );
		if( m_Control != null && l_skillParam != null )
		{
			m_Control.SetIdleTime( l_skillParam.afterSkillWait );
		}

		if (m_AtkColCycloneLarge != null)
		{
			m_AtkColCycloneLarge.Activate(l_param);
		}
	}
}
