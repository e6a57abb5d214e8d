/*
 * Holds the boss for the skill wait taken from TransParam, with the move helper's max speed and
 * acceleration halved and a random sideways drift. It finishes once that many seconds have passed.
 */
using UnityEngine;

public class Boss008_SkillWaitTask : BossStateTask
{
	private float m_time;
	private float m_wait;
	
	public Boss008_SkillWaitTask(BossMotion _motion) : base(_motion){}
	
	public override void onInit()
	{
		if (TransParam != null)
		{
			this.m_wait = TransParam.skillWaitSec;
		}
		autoMoving.Init();
		int rand = Random.Range(0, 11);
		
		Vector3 dir = Vector3.forward;
		float sp = 0;
		
		// rand is 0 to 10: remainder 1 (four values) slides right and remainder 2 (three values)
		// slides left, both at speed 30, while remainder 0 keeps forward at speed 0.
		if ((rand % 3) == 1)
		{
			sp = 30f;
			dir = Vector3.right;
		}else if ((rand % 3) == 2)
		{
			sp = 30f;
			dir = -Vector3.right;
		}
		
		autoMoving.MoveDir = dir;
		autoMoving.MaxSpeed = autoMoving.MaxSpeed * 0.5f;
		autoMoving.Speed = sp;
		autoMoving.Accel = autoMoving.Accel * 0.5f;
		
		this.m_Motion.SetAnimation(BossMotionInfo.MOT_BST008_IDLE, 0.3f);
	}
	
	public override bool Run()
	{
		this.m_time += Time.deltaTime;
		
		return (this.m_time >= this.m_wait);
	}
	
	public override void onFinish()
	{
		autoMoving.Enable = false;
		autoMoving.Accel = FrontMoveHelper.DEFAULT_ACCEL;
		autoMoving.MoveDir = Vector3.forward;
	}
}
