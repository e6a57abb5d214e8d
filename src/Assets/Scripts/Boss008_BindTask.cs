/*
 * Holds the boss in its grab motion with aiming and moving switched off. It spawns bind effects on
 * the given nodes at start, counts down the bind time, and deletes the effects at finish.
 */
using UnityEngine;
public class Boss008_BindTask : BossStateTask
{
		private GameObject m_BindEffectPrefab;
		private Transform[] m_NodeChildlen;
		private GameObject[] m_BindEffect;
		float m_BindTime;
		
		public Boss008_BindTask(BossMotion _motion) : base(_motion){}
		
		public GameObject BindEffect
		{
			set{m_BindEffectPrefab = value;}
		}
		public Transform[] NodeChildlen
		{
			set{m_NodeChildlen = value;}
		}
		public float BindTime
		{
			set{m_BindTime = value;}
		}
		
		public override void onInit()
		{
			this.m_Motion.SetAnimation(BossMotionInfo.MOT_BST008_GRAB, 0.3f);
			autoAiming.Enable = false;
			autoMoving.Enable = false;
			BossUtil.CreateEffect(m_NodeChildlen, m_BindEffectPrefab, 3, out m_BindEffect);
		}
		
		public override bool Run()
		{
			m_BindTime -= Time.deltaTime;
			// Finishes on the first frame the remaining time drops below zero, so a zero bind time
			// ends after one frame.
			if(m_BindTime < 0)
			{
				return (true);
			}
			return (false);
		}
		
		public override void onFinish()
		{
			BossUtil.DeleteEffect(m_BindEffect);
		}
}
