/// <summary>
/// Idle state task: onInit cross-fades to the Idle animation over 0.3, and Run returns false.
/// </summary>
public class Boss005_IdleTask : BossStateTask
{
	public Boss005_IdleTask( BossMotion _motion ) : base( _motion ) {	
	}

	public override bool Run() {
		return false;
	}

	public override void onInit() {
		m_Motion.SetAnimation( (int)boss05Motion.AnimeState.Idle , 0.3f );
	}
	
	public override void onFinish() {
	}
}
