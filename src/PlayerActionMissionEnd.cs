/*
 * Plays a win or lose motion, then sets missionEndMotionEnd on the player and ends. The result
 * comes from the argument, or from the mission scene when the argument is Invalid.
 */
using UnityEngine;

/// <summary>
/// ミッション終了時のモーション
/// 終わったらプレイヤーに missionEndMotionEnd を立てる
/// </summary>
public sealed class PlayerActionMissionEnd : PlayerAction
{
	private float m_motionTime;
	private float m_timer;

	/// <param name="_result">MissionResult.Result の値。Invalid(0) ならミッションシーンの結果を使う</param>
	public PlayerActionMissionEnd( PlayerControl _player, int _result )
		: base( _player, Type.MISSION_END )
	{
		MissionResult.Result result = (MissionResult.Result)_result;
		if( result == MissionResult.Result.Invalid && MissionScene.instance != null )
		{
			result = MissionScene.instance.result.result;
		}

		if( result == MissionResult.Result.Success )
		{
			// Any result other than Success uses the failure motion. That includes Invalid when no
			// mission scene exists.
			animationAllBody = PlayerAnimationControl.AnimationType.MissionSuccess;
		}
		else
		{
			animationAllBody = PlayerAnimationControl.AnimationType.MissionFailed;
		}

		speedOverRide		= true;
		speed				= Vector3.zero;
		needLockExit		= true;
		enableSuperArmor	= true;

		// The length is read after the clip has been chosen, so it matches that clip. If the clip
		// is missing, the length is 0 and the action ends on its first update.
		m_motionTime = _player.animationControl.GetMotionAllBodyTime( animationAllBody );
	}

	public override void Update()
	{
		m_timer += player.deltaTime;

		if( m_timer >= m_motionTime )
		{
			player.missionEndMotionEnd = true;
			SetEnd();
		}
	}

	public override bool Start()
	{
		return true;
	}

	/// <summary>
	/// Because this is empty, downs cannot cut the motion short, and the end flag is still set
	/// later.
	/// </summary>
	public override void DownBreak()
	{
		// 終了モーションは中断しない
	}
}
