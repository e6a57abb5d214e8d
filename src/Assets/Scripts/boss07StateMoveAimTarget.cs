/*
 * Flies the boss either toward its target or back to its origin, with move-roll on and rotation
 * speed raised to 75. It switches to the given next action once the control reports arrival.
 * Finish restores the rotation speed that was saved at construction.
 */
using UnityEngine;

public class boss07StateMoveAimTarget : boss07StateBase
{
	private float m_Distance;
	private float m_Angle;
	private boss07Control.ActionState m_NextAction;
	private bool  m_MoveToOrigin;
	private float m_OriginReturnTimer;
	private float m_SavePrevRotSpeed;
	
	public boss07StateMoveAimTarget(boss07Control _control, float _distance, float _angle, boss07Control.ActionState _nextAction, bool _moveToOrigin = false)
		: base(_control)
	{
		m_Distance = _distance;
		m_Angle = _angle;
		m_NextAction = _nextAction;
		m_MoveToOrigin = _moveToOrigin;
		// Saved when the state object is built, not in Init, so Finish restores the speed as it
		// was at construction.
		m_SavePrevRotSpeed = m_Control.RotSpeed;
	}
	
	public override void Init()
	{
		m_Control.Motion.SetAnimation((int)boss07Control.MotionNo.BST07_0003_FLY, 0.3f);
		
		m_Control.MoveRollEnable = true;
		m_Control.RotSpeed = 75f;
	}
	
	public override void Finish()
	{
		m_Control.MoveRollInit = true;
		m_Control.MoveRollEnable = false;
		
		m_Control.RotSpeed = m_SavePrevRotSpeed;
	}
	
	public override void Exec()
	{
		bool isFinish = false;
		if(m_MoveToOrigin == false)
		{
			isFinish = m_Control.MoveToTarget(m_Distance, m_Angle);
		}
		else
		{
			isFinish = m_Control.MoveToOrigin(m_Control.MoveSpeed * Time.deltaTime, 360f);
			m_OriginReturnTimer += Time.deltaTime;
			// The pull toward the origin-facing rotation grows from 0 to 1 over 10 seconds; for
			// example, it is 0.5 after 5 seconds.
			float lerp = Mathf.InverseLerp(0f, 10f, m_OriginReturnTimer);
			Quaternion targetRotate = MathUtil.GetTargetCircleRotate(m_Control.transform.position, m_Control.OriginTransform.position);
			m_Control.MoveControl.Rotate = Quaternion.Lerp(m_Control.MoveControl.Rotate, targetRotate, lerp);
		}
		
		if(isFinish)
		{
			m_Control.MoveRollInit = true;
			m_Control.MoveRollEnable = false;
			
			m_Control.SetNextActionState(m_NextAction, false);
		}
	}
	
	private bool MoveToTarget(Vector3 _target, Vector3 _rotTarget_pos, float _moveSpeed, float _rotSpeed, float _st_atk_dist, float _st_atk_rot)
	{
		// ターゲットへ近づき、停止
		Vector3 moveVec = m_Control.transform.forward * _moveSpeed;
		
		Quaternion rotate = MathUtil.GetTargetCircleRotate(m_Control.transform.position, _rotTarget_pos);
		if (MathUtil.GetCircleDistance(m_Control.transform.position, _target) < _st_atk_dist)
		{
			// Arrival needs both range and facing: with _st_atk_rot of 60, the target must be
			// within 30 degrees on either side.
			if (Mathf.Abs(MathUtil.GetTowardsAngleXZ(m_Control.transform, _target)) <= _st_atk_rot * 0.5f)
			{
				return true;
			}
			
			// idle状態に変更するため、すばやくrotに戻す
			_rotSpeed = Mathf.Clamp(_rotSpeed * 2.0f, _rotSpeed, 360f);
			
			// 移動しない
			if (_target == _rotTarget_pos && MathUtil.GetCircleDistance(m_Control.transform.position, _target) < 50f)
			{
				// Zeroed only when the move target is also the rotation target and is closer than
				// 50 units.
				moveVec = Vector3.zero;
			}
		}
		// When out of range or not yet facing the target, the boss keeps moving forward and turns
		// toward the rotation target by at most _rotSpeed degrees per second.
		m_Control.MoveControl.MoveVec = moveVec;
		m_Control.MoveControl.Rotate = Quaternion.RotateTowards(m_Control.transform.rotation, rotate, _rotSpeed * Time.deltaTime);
		
		return false;
	}
}
