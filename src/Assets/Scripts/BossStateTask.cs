/*
 * Abstract base for one boss state: subclasses implement onInit, Run and onFinish, and Run is
 * polled each update. The owner injects the motion, aiming and moving helpers, move control,
 * attack and link utility through these properties, and subclasses drive them directly. The same
 * object also carries skill tuning read by tasks, such as distance, angle, loop length and
 * after-skill wait. It also holds the transition parameter passed between states.
 */
using UnityEngine;

public abstract class BossStateTask {
		private StateElement status;
		protected BossMotion m_Motion;

		private AimingHelper auto_aiming;
		private FrontMoveHelper auto_moving;
		private BossMoveControl move_control;
		private BossAttackBase attack_base;
		private GameObject[] a_shot_nodes;
		private WeaponParam skill_wep_param;
		private BossStateTransParam state_trans_param;
		private BossMotionLinkUtility link_util;
		private CollectNode collect_node;

		/// <summary>
		/// -1 marks these as unset; isSkillDist and isSkillAngle are true only for values above
		/// zero.
		/// </summary>
		private float skill_distance = -1.0f;
		private float skill_angle = -1.0f;
		private float f_loop_part_length;
		private float after_skill_wait;
		private float[] shot_times_array;
		private int shot_times;
		/// <summary>
		/// -1 by default; tasks pass it to AttackStart as the weapon group.
		/// </summary>
		private int weapon_grp = -1;
		private int ai_state;

		public BossStateTask(BossMotion _motion)
		{
			this.m_Motion = _motion;
		}

		public AimingHelper autoAiming
		{
			get { return auto_aiming; }
			set { auto_aiming = value; }
		}

		public FrontMoveHelper autoMoving
		{
			get { return auto_moving; }
			set { auto_moving = value; }
		}

		public BossMoveControl MoveControl
		{
			get { return (move_control); }
			set { move_control = value; }
		}

		public BossAttackBase BossAttack
		{
			get { return (attack_base); }
			set { attack_base = value; }
		}

		public BossMotionLinkUtility MotionLinkUtil
		{
			get { return link_util; }
			set { link_util = value; }
		}

		public CollectNode CollectNode
		{
			get { return collect_node; }
			set { collect_node = value; }
		}

		public GameObject[] ShotNodes
		{
			get { return (a_shot_nodes); }
			set { a_shot_nodes = value; }
		}

		public float SkillDist
		{
			get { return skill_distance; }
			set { skill_distance = value; }
		}

		public bool isSkillDist
		{
			get { return 0f < skill_distance; }
		}

		public float SkillAngle
		{
			get { return skill_angle; }
			set { skill_angle = value; }
		}

		public bool isSkillAngle
		{
			get { return 0f < skill_angle; }
		}

		public float LoopPartLength
		{
			get { return (f_loop_part_length); }
			set { f_loop_part_length = value; }
		}

		public int ShotTimes
		{
			get { return (shot_times); }
			set { shot_times = value; }
		}

		public float[] ShotTimesList
		{
			get { return (shot_times_array); }
			set { shot_times_array = value; }
		}

		public WeaponParam SkillWepParam
		{
			get { return skill_wep_param; }
			set { skill_wep_param = value; }
		}

		public float AfterSkillWait
		{
			get { return (after_skill_wait); }
			set { after_skill_wait = value; }
		}

		public bool isAfterSkillWait
		{
			get
			{
				// True only when the state element exists, has the Skill attribute and the wait is
				// positive; BossAimandMovingTask checks it before building a TransParam.
				return (this.StateElement != null && this.StateElement.isSkill && 0f < after_skill_wait);
			}
		}

		public bool isSkillTask
		{
			get { return (this.StateElement != null && this.StateElement.isSkill); }
		}

		public StateElement StateElement
		{
			get { return this.status; }
			set { this.status = value; }
		}

		public int aiState
		{
			get { return (ai_state); }
			set { ai_state = value; }
		}

		public int WeaponGroupNo
		{
			get { return (weapon_grp); }
			set { weapon_grp = value; }
		}

		/// <summary>
		/// Written in BossAimandMovingTask.onFinish and read for skillWaitSec in
		/// Boss008_SkillWaitTask.onInit; it stays null until something sets it.
		/// </summary>
		public BossStateTransParam TransParam
		{
			get { return state_trans_param; }
			set { state_trans_param = value; }
		}

		public abstract bool Run();
		public abstract void onInit();
		public abstract void onFinish();
}
