/*
 * Plays the boss's knockdown as a chain of inner states advanced by Exec. A short rise with flight
 * off leads to a fall to the ground with camera shake, then a timed stay down. A wake-up then
 * lifts the body back to its start height and hands control to the idle action. Init switches
 * flight, flying offset and vertical speed for the fall; Finish restores them and snaps the height
 * to InitPosY. LateExec runs once after Init to align the controller with a model node.
 */
using UnityEngine;

public class boss07StateDown : boss07StateBase
{
	enum InnerState
	{
		RISE_BEGIN = 0,
		RISE_WAIT,
		RISE_DOWN,
		DOWN,
		WAKEUP_BEGIN,
		WAKEUP_WAIT,
		WAKEUP_END
	}
	
	private InnerState m_InnerState;
	private float m_InnerTimer;
	private float m_DownTime;
	private float m_DownPosY;
	private bool m_InitFlag;
	
	public boss07StateDown(boss07Control _control, float _downTime)
		:base(_control)
	{
		m_DownTime = _downTime;
	}
	
	public override void Init()
	{
		m_Control.Motion.SetAnimation((int)boss07Control.MotionNo.BST07_0100_DOWN_START, 0.04f);
		
		// An upward vertical speed with flight off starts the rise; RISE_WAIT later switches to
		// the falling motion once this speed is zero or below.
		m_Control.MoveControl.SpeedY = 120f;
		m_Control.MoveControl.Flying = false;
		m_Control.CalcFlyingOffsetY = false;
		SoundManager.instance.Play3D(SoundID.SE_BS007_ROAR, m_Control.transform.position);
		m_InitFlag = true;
	}
	
	public override void Finish()
	{
		m_Control.HoveringEffectEnable = true;
		m_Control.MoveControl.Flying = true;
		m_Control.MoveControl.SpeedY = 0f;
		
		Vector3 newPos = m_Control.transform.position;
		newPos.y = m_Control.InitPosY;
		m_Control.transform.position = newPos;
		m_Control.CalcFlyingOffsetY = true;
	}
	
	public override void Exec()
	{
		switch(m_InnerState)
		{
			case InnerState.RISE_BEGIN:
				if(m_Control.Motion.isPlaying == false)
				{
					m_Control.HoveringEffectEnable = false;
					m_Control.Motion.SetAnimation((int)boss07Control.MotionNo.BST07_0200_DOWN_LOOP, 0.04f);
					m_InnerState = InnerState.RISE_WAIT;
				}
				break;
			case InnerState.RISE_WAIT:
				if(m_Control.MoveControl.SpeedY <= 0f)
				{
	                m_Control.Motion.SetAnimation((int)boss07Control.MotionNo.BST07_0400_DOWN_END_FLY, 0.04f);
					m_InnerState = InnerState.RISE_DOWN;
				}
				break;
			case InnerState.RISE_DOWN:
				if(m_Control.MoveControl.isGround)
				{
					BossUtil.CameraShake(0.6f);
                    m_Control.Motion.SetAnimation((int)boss07Control.MotionNo.BST07_0500_DOWN_GROUND, 0.3f);
					SoundManager.instance.Play3D(SoundID.SE_BS000_DOWN_W, m_Control.transform.position);
					m_InnerState = InnerState.DOWN;
				}
				break;
			case InnerState.DOWN:
				// The down timer only advances once the ground motion has reached its loop point.
				if(m_Control.Motion.isLoopConnectAnimation)
				{
					m_InnerTimer += Time.deltaTime;
					if(m_InnerTimer >= m_DownTime)
					{
						m_InnerTimer = 0f;
						m_Control.Motion.SetAnimation((int)boss07Control.MotionNo.BST07_0600_DOWN_WAKEUP, 0.3f);
						m_InnerState = InnerState.WAKEUP_BEGIN;
					}
				}
				break;
			case InnerState.WAKEUP_BEGIN:
				if(m_Control.Motion.NowMotion.time >= 1.86f)
				{
					// Plays the flap sound only on the frame the hovering effect turns back on,
					// 1.86 seconds into the wake-up motion.
					if(m_Control.HoveringEffectEnable == false)
					{
						SoundManager.instance.Play3D(SoundID.SE_BS007_FLAP, m_Control.transform.position);
					}
					m_Control.HoveringEffectEnable = true;
				}
				if(m_Control.Motion.isLoopConnectAnimation)
				{
	                m_Control.MoveControl.Flying = true;
					m_DownPosY = m_Control.transform.position.y;
					m_InnerState = InnerState.WAKEUP_WAIT;
				}
				break;
			case InnerState.WAKEUP_WAIT:
				// 浮き上がるのを静かに待機
				m_InnerTimer += Time.deltaTime;
				Vector3 nowPos = m_Control.transform.position;
				nowPos.y = m_DownPosY;
				Vector3 targetPos = m_Control.transform.position;
				targetPos.y = m_Control.InitPosY;
				// lerp goes from 0 to 1 over 0.4 seconds, so 0.2 seconds gives 0.5. Slerp treats
				// the positions as vectors from the world origin, so x and z drift and are put
				// back below.
				float lerp = Mathf.InverseLerp(0f, 0.4f, m_InnerTimer);
				Vector3 resultPos = Vector3.Slerp(nowPos, targetPos, lerp);
				resultPos.x = m_Control.transform.position.x;
				resultPos.z = m_Control.transform.position.z;
				m_Control.transform.position = resultPos;
				
				if(m_InnerTimer >= 0.4f)
				{
					m_InnerTimer = 0f;
					m_Control.Motion.SetAnimation((int)boss07Control.MotionNo.BST07_0700_DOWN_WAKEUP_END, 0.3f);
					m_InnerState = InnerState.WAKEUP_END;
				}
				break;
			case InnerState.WAKEUP_END:
				if(m_Control.Motion.isPlaying == false)
				{
					Vector3 pos = m_Control.transform.position;
					// The height is snapped to InitPosY before a 0.1-second idle.
					pos.y = m_Control.InitPosY;
					m_Control.transform.position = pos;
					
					m_Control.SetIdleTime(0.1f);
					m_Control.SetNextActionState(boss07Control.ActionState.IDLE, false);
				}
				break;
		}
	}
	public override void LateExec()
	{
		if(m_InitFlag)
		{
			// Moves the character controller by this node's offset from the root, then zeroes its
			// local position and those of the other named nodes, so model and root line up once at
			// the start.
			Transform koshiTransform = m_Control.BossModelNode.GetNodeTransform("nc_b_kosi");
			if(koshiTransform != null)
			{
				Vector3 move = koshiTransform.position - m_Control.transform.position;
				m_Control.CharacterControl.Move(move);
				koshiTransform.localPosition = Vector3.zero;
			}
			Transform asiLTransform = m_Control.BossModelNode.GetNodeTransform("nc_b_asiL1");
			if(asiLTransform != null)
			{
				asiLTransform.localPosition = Vector3.zero;
			}
			Transform asiRTransform = m_Control.BossModelNode.GetNodeTransform("nc_b_asiR1");
			if(asiRTransform != null)
			{
				asiRTransform.localPosition = Vector3.zero;
			}
			
			Transform sippoTransform = m_Control.BossModelNode.GetNodeTransform("nc_b_sippo");
			if(sippoTransform != null)
			{
				sippoTransform.localPosition = Vector3.zero;
			}
			m_InitFlag = false;
		}
	}
}
