/*
 * Plays the Idle animation, and Run reports done once elapsed time reaches
 * TransParam.skillWaitSec. Without TransParam the wait is 0, so the first Run returns true.
 */
using UnityEngine;

public class Boss005_SkillWaitTask : BossStateTask
{
	private float m_time = 0.0f;
	private float m_wait;
	
	public Boss005_SkillWaitTask( BossMotion _motion ) : base( _motion ) {
	}
	
	public override void onInit() {
		if( TransParam != null )
			m_wait = TransParam.skillWaitSec;		
		m_Motion.SetAnimation( (int)boss05Motion.AnimeState.Idle , 0.3f );
	}
	public override bool Run() {
		m_time += Time.deltaTime;
		return m_time >= m_wait;
	}
	public override void onFinish() {
	}
}
