/*
 * Turns the boss toward its target and moves it to the skill distance, stopping both helpers once
 * each has reported done. Run never returns true, so the owner decides when the task ends. On
 * finish, a skill state with a positive after-skill wait leaves a transition parameter carrying
 * that wait.
 */
using UnityEngine;

public class BossAimandMovingTask : BossStateTask
{
		private float f_init_speed;
		private bool b_aiming;
		private bool b_moving;
		
		public BossAimandMovingTask(BossMotion _motion) : base(_motion)
		{}
		
		public bool isRunningAimMov
		{
			// True while aiming or moving is still unfinished; once both finish, Run returns
			// early.
			get { return (!b_aiming || !b_moving); }
		}
		
		public float initialSpeed
		{
			get { return f_init_speed; }
			set { f_init_speed = value; }
		}
		
		public override void onInit()
		{
			this.autoAiming.Init();
			this.autoAiming.Mode = AimingHelper.AimingMode.TOWARDS;
			this.autoAiming.IsQuitAimingatFinished = false;
			this.autoAiming.AimingAngle = this.SkillAngle;
			
			this.autoMoving.Init();
			this.autoMoving.LimitDistance = this.SkillDist;
			this.autoMoving.MinDist = 50f;
			// A non-positive initial speed leaves the speed set by autoMoving.Init in place.
			if( 0f < this.initialSpeed )
			{
				this.autoMoving.Speed = this.initialSpeed;
			}
			
			this.b_aiming = false;
			this.b_moving = false;
		}
		
		public override bool Run()
		{
			if( !isRunningAimMov ) { return false; }
			
			if( this.autoAiming.IsAutoAimFinished ) { this.b_aiming = true; }
			if( this.autoMoving.IsAutoMoveFinished ) { this.b_moving = true; }
			
			if( b_aiming && b_moving )
			{
				this.autoAiming.Enable = false;
				this.autoMoving.Enable = false;
			}
			return false;
		}
		
		public override void onFinish()
		{
			if( isAfterSkillWait )
			{
				this.TransParam = new BossStateTransParam();
				this.TransParam.BaseState = this.StateElement.ElemState;
				this.TransParam.ToState = StateElement.STATE_INVALID;
				this.TransParam.stateForceLink = StateElement.STATE_INVALID;
				this.TransParam.skillWaitSec = this.AfterSkillWait;
			}
		}
}
