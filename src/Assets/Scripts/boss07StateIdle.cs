/*
 * Plays idle and raises the control's IsIdleEnd flag once accumulated time reaches the idle time,
 * leaving the state change to the control.
 */
using UnityEngine;

public class boss07StateIdle : boss07StateBase
{
	private float m_IdleTime;
	private float m_Timer;
	
	public boss07StateIdle(boss07Control _control, float _idleTime)
		:base(_control)
	{
		m_IdleTime = _idleTime;
	}
	
	public override void Init()
	{
		m_Control.Motion.SetAnimation((int)boss07Control.MotionNo.BST07_0001_IDLE, 0.3f);
	}
	
	public override void Exec()
	{
		m_Timer += Time.deltaTime;
		if(m_IdleTime <= m_Timer)
		{
			m_Control.IsIdleEnd = true;
		}
	}
}
