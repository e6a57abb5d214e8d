/// <summary>
/// Carries data from one boss state to the next: base, target and forced-link state numbers, plus a
/// skill wait in seconds. Each instance also allocates four-slot int and float arrays whose
/// contents are writable, though the array references cannot be replaced.
/// </summary>
public class BossStateTransParam
{
	private static readonly int	SIZE_INT_PARAM = 4;
	private static readonly int	SIZE_FLT_PARAM = 4;
	
	private int st_base;
	private int to;
	private int state_force_link;
	private float f_skill_wait;
	
	private int[] a_int_param = new int[SIZE_INT_PARAM];
	private float[] a_flt_param = new float[SIZE_FLT_PARAM];
	
	public BossStateTransParam() {}
	
	public int BaseState
	{
		get { return this.st_base; }
		set { this.st_base = value; }
	}
	
	public int ToState
	{
		get { return this.to; }
		set { this.to = value; }
	}
	
	public int stateForceLink
	{
		get { return this.state_force_link; }
		set { this.state_force_link = value; }
	}
	
	public float skillWaitSec
	{
		get { return this.f_skill_wait; }
		set { this.f_skill_wait = value; }
	}
	
	public int[] IntParam
	{
		get { return this.a_int_param; }
	}
	
	public float[] FltParam
	{
		get { return this.a_flt_param; }
	}
	
}
