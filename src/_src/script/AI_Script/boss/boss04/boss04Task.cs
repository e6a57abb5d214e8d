/*
 * Four boss-04 state tasks built on BossStateTask, whose Run returns true when the task is
 * complete. Idle never completes, and SkillWait completes after TransParam's skillWaitSec. Down
 * and Bind step through start, loop and end animation phases: the start phase moves on when
 * isLoopConnectAnimation is set, the loop phase is timed, and the end phase waits until the
 * animation stops. DownTime, BindTime, BindEffect and NodeChildlen are set from outside, and the
 * Bind effect and nodes are needed by onInit.
 */
using UnityEngine;


// *************************************************************
// 待機
// *************************************************************
public class Boss004_IdleTask : BossStateTask
{
	public Boss004_IdleTask( BossMotion _motion )
		: base( _motion )
	{
	}

	/// <summary>
	/// Never reports completion.
	/// </summary>
	public override bool Run()
	{
		// 特に何もしない
		return false;
	}

	public override void onInit()
	{
	}

	public override void onFinish()
	{
	}
}

// *****************************
// スキル待機
//
// *****************************
public class Boss004_SkillWaitTask : BossStateTask
{
	private float m_time;
	private float m_wait;

	public Boss004_SkillWaitTask( BossMotion _motion )
		: base( _motion )
	{
	}

	public override void onInit()
	{
		// Without TransParam, m_wait stays 0 and Run completes on its first call.
		if( TransParam != null )
		{
			m_wait = TransParam.skillWaitSec;
		}
	}

	public override bool Run()
	{
		m_time += UnityEngine.Time.deltaTime;

		//待機
		return ( m_time >= m_wait );
	}

	public override void onFinish()
	{
	}
}

// *****************************
// ダウンタスク
//
// *****************************
public class Boss004_DownTask : BossStateTask
{
	private State m_State;
	private float m_downtime;
	private float m_time;

	public Boss004_DownTask( BossMotion _motion )
		: base( _motion )
	{
	}

	public float DownTime
	{
		set { m_downtime = value; }
	}

	public override void onInit()
	{
		// Aiming and movement are paused for the whole down.
		autoAiming.Enable = false;
		autoMoving.Enable = false;

		m_Motion.SetAnimation( (int)boss04Motion.AnimeRequestState.Down_St, 0.3f );
	}

	public override bool Run()
	{
		switch( m_State )
		{
		case State.DownStart:
			if( m_Motion.isLoopConnectAnimation )
			{
				m_State = State.DownLoop;
			}
			break;

		case State.DownLoop:
			m_time += Time.deltaTime;
			// If DownTime was never set, m_downtime is 0 and the loop ends on its first frame.
			if( m_time >= m_downtime )
			{
				m_State = State.DownEnd;
				m_Motion.SetAnimation( (int)boss04Motion.AnimeRequestState.Down_Ed, 0.3f );
			}
			break;

		case State.DownEnd:
			if( !m_Motion.isPlaying )
			{
				// タスク終了
				return true;
			}
			break;
		}


		return false;
	}

	public override void onFinish()
	{
		if( MotionLinkUtil != null )
		{
			MotionLinkUtil.ListClear();
		}

		// Returns to the idle animation whatever phase the task reached.
		m_Motion.SetAnimation( (int)boss04Motion.AnimeRequestState.Idle, 0.3f );
	}
	
	private enum State
	{
		DownStart,
		DownLoop,
		DownEnd,
	}
}


// *****************************
// バインドタスク
//
// *****************************
public class Boss004_BindTask : BossStateTask
{
	private State m_State;
	private GameObject m_BindEffectPrefab;
	private Transform[] m_NodeChildlen;

	private GameObject[] m_BindEffect;

	private float m_BindTime;

	public Boss004_BindTask( BossMotion _motion )
		: base( _motion )
	{
	}

	public GameObject BindEffect
	{
		set { m_BindEffectPrefab = value; }
	}
	public Transform[] NodeChildlen
	{
		set { m_NodeChildlen = value; }
	}

	public float BindTime
	{
		set { m_BindTime = value; }
	}

	public override void onInit()
	{
		autoAiming.Enable = false;
		autoMoving.Enable = false;
		
		m_Motion.SetAnimation( (int)boss04Motion.AnimeRequestState.Bind_St, 0.3f );

		// Fills m_BindEffect with the created effects, and the same array is later passed to
		// DeleteEffect.
		BossUtil.CreateEffect( m_NodeChildlen, m_BindEffectPrefab, 4, out m_BindEffect );
	}

	public override bool Run()
	{
		switch( m_State )
		{
		case State.BindStart:
			if( m_Motion.isLoopConnectAnimation )
			{
				m_State = State.BindLoop;
			}
			break;

		case State.BindLoop:
			// Counts the set BindTime down in place, so the value is used up by one run.
			m_BindTime -= Time.deltaTime;
			if( m_BindTime < 0.0f )
			{
				m_State = State.BindEnd;

				BossUtil.DeleteEffect( m_BindEffect );
				m_Motion.SetAnimation( (int)boss04Motion.AnimeRequestState.Bind_Ed, 0.3f );
			}
			break;
			
		case State.BindEnd:
			if( !m_Motion.isPlaying )
			{
				// タスク終了
				return true;
			}
			break;
		}

		return false;
	}

	public override void onFinish()
	{
		if( MotionLinkUtil != null )
		{
			MotionLinkUtil.ListClear();
		}

		// Runs on every finish, including one that comes before BindLoop reached its own
		// DeleteEffect.
		BossUtil.DeleteEffect( m_BindEffect );
	}
	
	private enum State
	{
		BindStart,
		BindLoop,
		BindEnd,
	}
}
