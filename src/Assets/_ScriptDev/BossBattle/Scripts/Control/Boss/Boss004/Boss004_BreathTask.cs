/*
 * Runs a breath attack for this boss. When the target lies too far to one side, the boss first
 * turns toward it with turn animations. It then plays the start, fire and end breath animations,
 * spawning an effect and starting the breath attack while the fire animation plays. Each Run call
 * handles one state of Move, Start, Ready, Loop and End, and Run returns true once the end
 * animation reaches its loop-connect point. The nested RotateAimCtrl handles the Move state by
 * switching the shared auto-aiming helper on only during part of the turn animation. onFinish
 * destroys the effect and ends the attack, so this cleanup also happens when the task is cut off
 * early.
 */
using UnityEngine;

public class Boss004_BreathTask : BossAimandMovingTask
{
	public enum State
	{
		Move,
		Start,
		Ready,
		Loop,
		End,
	}
	/// <summary>
	/// Move is the first enum member, so a new task begins in Move and turns toward the target
	/// before it breathes.
	/// </summary>
	private State m_Status;
	private boss04Control m_control;
	private GameObject m_BreathEffectPrefab;
	private GameObject m_BreathEffectObj;
	private Transform m_BreathEffectPos;
	private RotateAimCtrl m_RotateCtrl;

	public Boss004_BreathTask( BossMotion _motion ) : base( _motion )
	{
	}

	public boss04Control BossControl
	{
		set { m_control = value; }
	}

	public GameObject BreathEffect
	{
		set { m_BreathEffectPrefab = value; }
	}

	public override void onInit()
	{
		base.onInit();

		autoAiming.Enable = false;
		autoMoving.Enable = false;
		// Idle is requested here so that the Move state starts from the idle motion that
		// RotateAimCtrl treats as its base.
		m_Motion.SetAnimation( (int)boss04Motion.AnimeRequestState.Idle, boss004Param.ATTACK1_CONNECT_TIME );
		
		// m_control must be set through BossControl before onInit, because its transform and
		// Target are read here.
		m_RotateCtrl = new RotateAimCtrl( m_control.transform, m_control.Target, m_Motion, autoAiming );
		m_RotateCtrl.RightTurnMotionRequest = (int)boss04Motion.AnimeRequestState.Turn_R;
		m_RotateCtrl.LeftTurnMotionRequest = (int)boss04Motion.AnimeRequestState.Turn_L;
		m_RotateCtrl.IdleMotionRequest = (int)boss04Motion.AnimeRequestState.Idle;
		m_RotateCtrl.TurnEndMotionNo = (int)boss04Motion.AnimeState.Idle;
		// A turn only starts when the absolute angle to the target is at least SkillAngle. Aiming
		// is then enabled at speed 60 only while the turn motion's time lies between 0.8 and 1.9.
		m_RotateCtrl.TurnStartAngle = SkillAngle;
		m_RotateCtrl.TurnStartTime = 0.8f;
		m_RotateCtrl.TurnEndTime = 1.9f;
		m_RotateCtrl.AimingSpeed = 60f;

		if( CollectNode != null )
		{
			// m_BreathEffectPos stays null when CollectNode is null.
			m_BreathEffectPos = CollectNode.GetNodeTransform( "nl_poisongun" );
		}
	}

	public override bool Run()
	{
		switch( m_Status )
		{
		case State.Move:
			// Update returns true only from its Idle state, once the target is within the turn
			// angle. Finish then restores the aiming speed that was captured when RotateAimCtrl
			// was constructed.
			if( m_RotateCtrl.Update() )
			{
				m_RotateCtrl.Finish();
				m_Status = State.Start;
			}
			break;
		
		case State.Start:
			m_Motion.SetAnimation( (int)boss04Motion.AnimeRequestState.Breath_St, boss004Param.ATTACK_CONNECT_TIME );
			m_Status = State.Ready;
			break;
		
		case State.Ready:
			// The fire animation is requested only after Breath_St can be connected and has
			// stopped playing.
			if( m_Motion.isNormalConnectAnimation == true )
			{
				if( m_Motion.isPlaying == false )
				{
					m_Motion.SetAnimation( (int)boss04Motion.AnimeRequestState.Breath_Fire, boss004Param.ATTACK_CONNECT_TIME );
					m_Status = State.Loop;
				}
			}
			break;
		
		case State.Loop:
			if( m_Motion.isNormalConnectAnimation == true )
			{
				
				if( BossAttack != null )
				{
					// This check runs every frame of Loop, and the effect and attack are started
					// only while no attack is active.
					if( BossAttack.isAttack == false )
					{
						m_BreathEffectObj = PrefabCreate.Create( m_BreathEffectPrefab, m_BreathEffectPos, true );
						BossAttack.AttackStart( (int)boss04Attack.AttackType.Breath, WeaponGroupNo );
					}
				}
				if(( m_Motion.isPlaying == false ) )
				{
					// When the fire animation stops, the task requests the end animation, removes
					// the effect and ends the attack in the same frame.
					m_Status = State.End;
					
					m_Motion.SetAnimation( (int)boss04Motion.AnimeRequestState.Breath_Ed, boss004Param.ATTACK_CONNECT_TIME );
					
					Object.Destroy( m_BreathEffectObj );
					
					if( BossAttack != null )
					{
						BossAttack.AttackEnd();
					}
				}
			}
			break;
		
		case State.End:
			
			// The task is complete once Breath_Ed reaches its loop-connect point.
			if( m_Motion.isLoopConnectAnimation == true )
			{
				return true;
			}

			break;
		}
		
		return false;
	}

	public override void onFinish()
	{
		base.onFinish();
		
		autoMoving.Enable = false;
		autoAiming.Enable = false;
		autoAiming.IsQuitAimingatFinished = true;

		// Repeating the removal and AttackEnd here covers a task that is finished before Loop
		// completes.
		Object.Destroy( m_BreathEffectObj );
		if( BossAttack != null )
		{
			BossAttack.AttackEnd();
		}

		if( MotionLinkUtil != null )
		{
			MotionLinkUtil.ListClear();
		}
	}

	/// <summary>
	/// Drives the pre-attack turn. Idle measures the signed angle to the target and either reports
	/// done or starts a left or right turn. Turn enables aiming inside the time window, then goes
	/// back to Idle once the end motion has run for 0.1 seconds.
	/// </summary>
	private class RotateAimCtrl
	{
		private enum State
		{
			Idle,
			Turn,
		}
		private State m_Status;
		private Transform m_Transform;
		private Transform m_Target;
		private BossMotion m_Motion;
		private AimingHelper m_autoAiming;
		/// <summary>
		/// A value of -1 means no motion has been set. onInit assigns all four through the setters.
		/// </summary>
		private int m_RightTurnMotionRequest = -1;
		private int m_LeftTurnMotionRequest = -1;
		private int m_IdleMotionRequest = -1;
		private int m_TurnEndMotionNo = -1;
		private float m_TurnStartAngle = 90f;
		private float m_TurnStartTime;
		private float m_TurnEndTime;
		private float m_AimSpeed;
		private float m_DefaultAimSpeed;
		/// <summary>
		/// m_TurnStart is set once the aim window has been entered, so the end-motion check is
		/// ignored before the turn has actually progressed.
		/// </summary>
		private bool m_TurnStart;

		public RotateAimCtrl( Transform _Transform, Transform _Target, BossMotion _Motion, AimingHelper _autoAiming )
		{
			m_Transform = _Transform;
			m_Target = _Target;
			m_Motion = _Motion;
			m_autoAiming = _autoAiming;
			// The helper's own speed is saved here so Finish can restore it after turns have used
			// m_AimSpeed.
			m_DefaultAimSpeed = m_autoAiming.AimingSpeed;
		}
		public int RightTurnMotionRequest
		{
			set { m_RightTurnMotionRequest = value; }
		}
		public int LeftTurnMotionRequest
		{
			set { m_LeftTurnMotionRequest = value;  }
		}
		public int IdleMotionRequest
		{
			set { m_IdleMotionRequest = value; }
		}
		public int TurnEndMotionNo
		{
			set { m_TurnEndMotionNo = value; }
		}
		public float TurnStartAngle
		{
			set { m_TurnStartAngle = value; }
		}
		public float TurnStartTime
		{
			set { m_TurnStartTime = value; }
		}
		public float TurnEndTime
		{
			set { m_TurnEndTime = value; }
		}
		public float AimingSpeed
		{
			set { m_AimSpeed = value; }
		}
		
		public bool Update()
		{
			switch ( m_Status )
			{
			case State.Idle:
				return State_Idle();
			case State.Turn:
				return State_Turn();
			}

			return false;
		}
		
		public void Finish()
		{
			m_autoAiming.Enable = false;
			m_autoAiming.AimingSpeed = m_DefaultAimSpeed;
		}
		
		private bool State_Idle()
		{
			// The angle is signed, and a positive value selects the right turn. For example, with
			// a threshold of 90, an angle of 120 starts Turn_R, -130 starts Turn_L, and -45
			// returns true.
			float angle = MathUtil.GetTowardsAngleXZ( m_Transform, m_Target.position );
			if( Mathf.Abs( angle ) >= m_TurnStartAngle )
			{
				m_autoAiming.Enable = false;
				m_autoAiming.AimingSpeed = m_AimSpeed;
				m_TurnStart = false;
				
				if( angle > 0 )
				{
					m_Status = State.Turn;
					m_Motion.SetAnimation( m_RightTurnMotionRequest );
				}
				else
				{
					m_Status = State.Turn;
					m_Motion.SetAnimation( m_LeftTurnMotionRequest );
				}
				return false;
			}
			return true;
		}
		
		private bool State_Turn()
		{
			float time = m_Motion.NowMotion.time;
			
			// 回転終了処理
			if( m_TurnStart && m_Motion.NowState == m_TurnEndMotionNo )
			{
				m_autoAiming.Enable = false;
				// The task waits 0.1 seconds into the end motion before requesting idle. Returning
				// to Idle means the next Update measures the angle again and may start another
				// turn.
				if( time >= 0.1f )
				{
					m_Status = State.Idle;
					m_Motion.SetAnimation( m_IdleMotionRequest );
				}
				return false;
			}

			// 回転途中処理
			if( time >= m_TurnStartTime && time <= m_TurnEndTime )
			{
				// Aiming is enabled only inside the window. Outside it, the following branch keeps
				// it off so the body does not rotate during wind-up or recovery.
				m_TurnStart = true;
				m_autoAiming.Enable = true;
			}
			else
			{
				m_autoAiming.Enable = false;
			}
			
			return false;
		}
	}
}
