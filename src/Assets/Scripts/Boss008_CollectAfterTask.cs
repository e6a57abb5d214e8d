/*
 * Runs the boss's roaming phase and picks a random move direction each time the turn timer passes
 * TurnTime. When Attack is set, each turn also starts a three-step attack: start motion, looping
 * shot, then end motion, before movement resumes. Run reports completion only in the move phase
 * and only once total elapsed time reaches WaitTime, so an attack already under way is played out
 * first.
 */
using UnityEngine;

public class Boss008_CollectAfterTask : BossStateTask
{
	private enum State
	{
		Move = 0,
		Attack,
	}
	public enum AtkState
	{
		Start = 0,
		Shot,
		End,
	}
	
	private State m_State;
	private AtkState m_AtkState;
	
	private float m_time;
	private float m_turnTime;
	private float m_turnMaxTime;
	
	private float loop_time;
	private float m_waitTime = 0f;
	private bool m_attack;
	private bool m_move = true;
	
	public Boss008_CollectAfterTask(BossMotion _motion) : base(_motion){}
	
	public float WaitTime
	{
		set{m_waitTime = value;}
	}
	public float TurnTime
	{
		set{m_turnMaxTime = value;}
	}
	public bool Attack
	{
		set { m_attack = value; }
	}
	public bool Move
	{
		set { m_move = value; }
	}
	
	public override void onInit()
	{
		autoMoving.Init();
		autoAiming.Enable = true;
		SetMoveDir();
		this.m_Motion.SetAnimation(BossMotionInfo.MOT_BST008_IDLE, 0.3f);
	}
	
	public override bool Run()
	{
		// Elapsed time keeps counting during attacks, so if WaitTime has already passed, the task
		// can finish on the first move frame after an attack.
		this.m_time += Time.deltaTime;
		
		switch(this.m_State)
		{
		case State.Move:
			m_turnTime += Time.deltaTime;;
			
			if (m_turnTime > m_turnMaxTime)
			{
				m_turnTime = 0;
				SetMoveDir();
				
				if (m_attack)
				{
					autoMoving.Enable = false;
					m_State = State.Attack;
					m_AtkState = AtkState.Start;
					m_Motion.SetAnimation(BossMotionInfo.MOT_BST008_ATTACK2, 0.3f);
				}
			}
			break;
			
		case State.Attack:
			
			State_Attack();
			
			break;
		}
		return ((State.Move==this.m_State) && (m_time >= m_waitTime));
	}
	
	public override void onFinish()
	{
		autoAiming.Enable = false;
		autoMoving.Enable = false;
		autoMoving.Accel = FrontMoveHelper.DEFAULT_ACCEL;
		autoMoving.MoveDir = Vector3.forward;
	}
	
	private void SetMoveDir()
	{
		int rand = Random.Range(0, 100);
		
		Vector3 dir = Vector3.forward;
		
		// rand is 0 to 99, so each remainder 0 to 3 gets 25 values; for example, 42 % 4 = 2 gives
		// right.
		if ((rand % 4) == 1)
		{
			dir = -Vector3.forward;
		}else if ((rand % 4) == 2)
		{
			dir = Vector3.right;
		}else if ((rand % 4) == 3)
		{
			dir = -Vector3.right;
		}
		
		autoMoving.Enable = m_move;
		autoMoving.MoveDir = dir;
	}
	
	private void State_Attack()
	{
		switch(m_AtkState)
		{
		case AtkState.Start:
			
			if (!m_Motion.isPlaying)
			{
				this.m_Motion.SetAnimation(BossMotionInfo.MOT_BST008_ATTACKLOOP2, 0.3f);
				loop_time = 0f;
				m_AtkState = AtkState.Shot;
			}
			break;
			
		case AtkState.Shot:
			
			loop_time += Time.deltaTime;
			AnimationState anim = this.m_Motion.NowMotion;
			
			// AttackStart is called whenever no attack is active and the loop motion is at least
			// 0.0333 seconds in, so it can fire again within one loop.
			if( anim != null && anim.time >= 0.0333f && 
				BossAttack != null &&
				!BossAttack.isAttack )
			{
				// 攻撃を開始する
				this.BossAttack.AttackStart(1, this.WeaponGroupNo);
			}
			
			if( LoopPartLength < loop_time )
			{
				m_AtkState = AtkState.End;
				this.m_Motion.SetAnimation(BossMotionInfo.MOT_BST008_ATTACK3, 0.3f);
			}
			
			break;
			
		case AtkState.End:
			
			if (!m_Motion.isPlaying)
			{
				// The turn timer was zeroed when the attack was triggered and is not advanced
				// during it, so the next turn comes TurnTime after this point.
				this.m_State = State.Move;
				autoMoving.Enable = true;
				this.m_Motion.SetAnimation(BossMotionInfo.MOT_BST008_IDLE, 0.3f);
				
				if(BossAttack != null)
				{
					this.BossAttack.AttackEnd();
				}
			}
			break;
		}
	}
}
