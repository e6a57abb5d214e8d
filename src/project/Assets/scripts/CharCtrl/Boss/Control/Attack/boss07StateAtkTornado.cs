/*
 * Performs a charged tornado shot. Init plays the opening clip and links a move and a blast sound
 * to clip 12. Exec waits for the loop point, spawns charge effects on both wing nodes and charges
 * for m_ChargeTime seconds. It then fires attack object 03 for 4 s and returns to IDLE once the
 * closing clip stops. RotateAim turns the boss every frame from Init until firing ends.
 */
using UnityEngine;

public class boss07StateAtkTornado : boss07StateBase
{
	enum InnerState
	{
		GATHER_BEGIN,
		GATHER,
		FIRE_BEGIN,
		FIRE,
		END_WAIT,
	};

	int							m_WeaponGroupNo;
	float						m_RotSpeed = 10.0f;

	float						m_ChargeTime;

	InnerState					m_InnerState;
	float						m_InnerTimer;
	/// <summary>
	/// Set in Init and cleared when FIRE ends, so the boss stops turning during the closing clip.
	/// </summary>
	bool						m_IsRotateAim;

	/// <summary>
	/// The charge effects stay alive through firing and are destroyed only in Finish.
	/// </summary>
	GameObject					m_EffectTornadoChargeR;
	GameObject					m_EffectTornadoChargeL;

	public boss07StateAtkTornado( boss07Control _control, int _weaponGroupNo, float _rotSpeed, float _chargeTime )
						   		 :base( _control )
	{ 
		m_WeaponGroupNo 	= _weaponGroupNo;
		m_RotSpeed			= _rotSpeed;
		m_IsRotateAim 		= false;

		m_ChargeTime		= _chargeTime;
	}

	public override void Init()
	{
		m_IsRotateAim = true;
		m_Control.Motion.SetAnimation( 7,0.3f );

		int index = 12;
		string key = m_Control.Motion.MotionStr( index );
		m_Control.LinkUtil.AddObjMove( key,0.1f,LinkUtilInfo.WatchLoop.YES,LinkUtilInfo.Deletable.YES,
										m_Control.gameObject, -Vector3.forward, 40.0f, 0.05f, string.Empty );

		m_Control.LinkUtil.AddSoundPlay( key, 0.0f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.YES,
										SoundID.SE_BS007_BLAST, LinkUtilInfo.PlayInfo.PL3D, m_Control.transform, string.Empty );

	}

	public override void Finish()
	{
		// The null checks cover leaving the state before GATHER_BEGIN created the effects.
		if( m_EffectTornadoChargeR != null )
		{
			Object.Destroy( m_EffectTornadoChargeR );
		}

		if( m_EffectTornadoChargeL != null )
		{
			Object.Destroy( m_EffectTornadoChargeL );
		}

		m_Control.LinkUtil.ListClear();
		m_Control.Attack.AttackEnd();
	}

	public override void Exec()
	{
		switch( m_InnerState )
		{
			case InnerState.GATHER_BEGIN:
				if( m_Control.Motion.isLoopConnectAnimation )
				{
					Transform nodeTransR = m_Control.BossModelNode.GetNodeTransform( "hane_R_wepon" );
					Transform nodeTransL = m_Control.BossModelNode.GetNodeTransform( "hane_L_wepon" );
					m_EffectTornadoChargeR = PrefabCreate.Create( m_Control.EffPrefabTornadoCharge, nodeTransR, true );
					m_EffectTornadoChargeL = PrefabCreate.Create( m_Control.EffPrefabTornadoCharge, nodeTransL, true );

					SoundManager.instance.Play3D( SoundID.SE_BS007_CIRLULATOR,m_Control.transform.position );
					m_InnerState = InnerState.GATHER;
				}
				break;
			case InnerState.GATHER:
				m_InnerTimer += Time.deltaTime;
				// m_InnerTimer counts the charge, then is zeroed and reused for the 4 s fire
				// duration.
				if( m_InnerTimer >= m_ChargeTime )
				{
					m_InnerTimer = 0.0f;
					m_Control.Motion.SetAnimation( 8,0.3f );
					m_InnerState = InnerState.FIRE_BEGIN;
				}
				break;
			case InnerState.FIRE_BEGIN:
				if( m_Control.Motion.isLoopConnectAnimation )
				{
					m_Control.Attack.AttackStart( boss07AttackObject03.ATTACK_INDEX, m_WeaponGroupNo );
					m_InnerState = InnerState.FIRE;
				}
				break;
			case InnerState.FIRE:
				m_InnerTimer += Time.deltaTime;
				if( m_InnerTimer >= 4.0f )
				{
					m_InnerTimer = 0.0f;

					// The attack is ended here as the closing clip starts; Finish calls AttackEnd
					// again on exit.
					m_Control.Attack.AttackEnd();
					m_Control.Motion.SetAnimation( 9,0.3f );
					m_IsRotateAim = false;
					m_InnerState = InnerState.END_WAIT;
				}
				break;
			case InnerState.END_WAIT:
				if( !m_Control.Motion.isPlaying )
				{
					m_Control.SetNextActionState( boss07Control.ActionState.IDLE, false );
				}
				break;
		}

		// 回転させる
		if( m_IsRotateAim )
		{
			m_Control.RotateAim(m_RotSpeed);
		}

	}
}
