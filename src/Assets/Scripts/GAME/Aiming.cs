/*
 * Computes, frame by frame, a rotation that turns an owner transform toward a target and reports
 * when the aim counts as done. Run writes the new rotation into its ref argument and leaves
 * applying it to the caller. Once aiming finishes while IsQuitAimingatFinished is set, the helper
 * disables itself, so later Run calls return true at once until Init or Enable switches it back
 * on.
 */
using UnityEngine;

public class AimingHelper
{
	// どっち使う?
	public enum AimingMode
	{
		TOWARDS,				// 回転角度指定型
		SLERP,					// 球補間重視型
	};

	public static readonly float THRESHOLD_AIMING_COMP = 0.0005f;	// 補間完了のしきい値

	private AimingMode aiming_mode;
	private bool b_auto_aim_finished;					// AutoAim完了フラグ
	private bool b_enable = true;
	private bool b_quit_aiming_finished = true;
	private float f_aiming_speed = 0.25f;			// 球補間值
	private float f_degree_aiming_speed = 90.0f;	// TOWARDS: 1秒あたりの回転角度(Degree)
	private float f_degree_aiming_comp_angle = 1.0f;	// 機体と敵を結ぶベクトルと敵ベクトルの角度差
	private bool b_boost_aim_speed;				// エイムスピードブースト


	public AimingMode Mode
	{
		set { aiming_mode = value; }
		get { return aiming_mode; }
	}

	public bool Enable
	{
		get { return b_enable; }
		set { b_enable = value; }
	}

	public bool IsAutoAimFinished
	{
		set { b_auto_aim_finished = value; }
		get { return b_auto_aim_finished; }
	}

	public bool IsQuitAimingatFinished
	{
		set { b_quit_aiming_finished = value; }
		get { return b_quit_aiming_finished; }
	}

	public float AimingSpeed
	{
		// The setter writes the field that belongs to the current Mode, so set Mode before the
		// speed.
		set
		{
			if(AimingMode.TOWARDS == Mode)
			{
				f_degree_aiming_speed = value;
			}
			else
			{
				f_aiming_speed = value;
			}
		}
		get
		{
			// TOWARDS gives degrees per second, doubled by boost, and zero falls back to 90 (180
			// with boost). SLERP gives a divisor, zero falls back to 1, and boost has no effect.
			if(AimingMode.TOWARDS == Mode)
			{
				return 
					(0 == f_degree_aiming_speed? 90.0f * AimSpeedRate
					:f_degree_aiming_speed * AimSpeedRate);
			}
			else
			{
				return 
					(0 == f_aiming_speed? 1.0f 
					:f_aiming_speed);
			}
		}
	}

	// 照準完了判定角度
	public float AimingAngle
	{
		set{f_degree_aiming_comp_angle = Mathf.Abs(value);}
		// Returns half the stored angle, so the default 1.0 allows 0.5 degrees.
		get{return Mathf.Abs(f_degree_aiming_comp_angle)/2.0f;}
	}

	public bool BoostAimSpeed
	{
		set{b_boost_aim_speed = value;}
		get{return b_boost_aim_speed;}
	}

	private float AimSpeedRate
	{
		get{return BoostAimSpeed? 2.0f: 1.0f;}
	}

	public void Init()
	{
		Enable = true;
		IsAutoAimFinished = false;
		b_boost_aim_speed = false;
	}

	// 戻り値：補間が完了しているか
	public bool Run( Transform _target, Transform _owner, ref Quaternion _rotout )
	{
		// A disabled helper or a null target counts as finished and leaves _rotout untouched.
		if(!Enable || null == _target)
		{
			if(null == _target)
			{
				DebugUtil.LogZalvolio("### AimingHelper.Run() _target is null!!");
			}
			IsAutoAimFinished = true;
			return IsAutoAimFinished;
		}

		if(AimingMode.TOWARDS == Mode)
		{
			Quaternion rotTarget = MathUtil.GetTargetCircleRotate(_owner.position, _target.position);
			_rotout = Quaternion.RotateTowards(_owner.rotation, rotTarget,
										AimingSpeed * Time.deltaTime);
			IsAutoAimFinished = (Mathf.Abs(MathUtil.GetTowardsAngleXZ(_owner, _target.position)) <= AimingAngle);
		}
		else
		{
			Quaternion rotTarget = MathUtil.GetTargetCircleRotate(_owner.position, _target.position);
			// The step is deltaTime divided by the speed: the default 0.25 at about 60 fps gives 4
			// * 0.0167 ≈ 0.067 of the remaining turn per frame.
			_rotout = Quaternion.Slerp(_owner.rotation, rotTarget,
										(1.0f/AimingSpeed) * Time.deltaTime);

			// 1 - |dot| is zero for matching rotations whichever sign the quaternion has.
			float fDot = 1.0f - Mathf.Abs(Quaternion.Dot(_rotout, rotTarget));
			IsAutoAimFinished = (fDot < THRESHOLD_AIMING_COMP);
		}

		if(IsAutoAimFinished && IsQuitAimingatFinished)
		{
			Enable = false;
		}

		return IsAutoAimFinished;
	}

}
