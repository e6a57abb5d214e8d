/*
 * Waits until five seconds of frame time have accumulated, then finishes and passes a forced state
 * link of 16.
 */
using UnityEngine;

public class Boss004_StickIdleTask : BossStateTask
{
	private float m_time;

	public Boss004_StickIdleTask( BossMotion _motion ) : base( _motion )
	{

	}

	public override bool Run()
	{
		m_time += Time.deltaTime;
		
		return m_time >= 5f;
	}

	public override void onInit()
	{

	}

	public override void onFinish()
	{
		TransParam = new BossStateTransParam();
		TransParam.stateForceLink = 16;
	}
}
