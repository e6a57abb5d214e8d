/*
 * Runs the worm boss's three attacks through the BossAttackBase hooks. Start sets up the gatling
 * and beam weapons from their default parameter rows and then calls AttackEnd. AttackInit locks on
 * to the controller's target and reloads the chosen weapon with the action's weapon group
 * parameters. AttackProc either turns on the body hit collider for a tackle or fires the weapon
 * within the angle limit, and AttackReset turns the colliders off and drops the lock.
 */
using UnityEngine;

/// <summary>
/// ボス002(ワーム)の攻撃. 体当たり(体の当たり判定)・ガトリング(砂吐き)・ビーム.
/// </summary>
public class boss02Attack : BossAttackBase
{
	/// <summary>攻撃番号(AttackStart に渡す).</summary>
	public enum AttackType
	{
		INVALID = 0,
		Tackle,			// 体当たり
		Gatling,		// ガトリング(砂吐き)
		Beam,			// ビーム
	}

	/// <summary>武器パラメータの並び(BossWepParamListCollection のワーム行).</summary>
	private enum ParamIndex
	{
		/// <summary>
		/// The cast values are used as row indices, so this order must match the worm's row order.
		/// SandSpit is 2 and Beam is 4.
		/// </summary>
		Bite = 0, Tackle, SandSpit, Missile, Beam, Tail,
	}

	public boss02Control			m_control		= null;
	public BossAttackHitCollection	m_attackColider	= null;		// 0:体
	public PlayerWeapon				m_GatlingWeapon	= null;
	public PlayerWeapon				m_BeamWeapon	= null;

	void Start()
	{
		InitPlayerWeapon( m_GatlingWeapon, (int)ParamIndex.SandSpit );
		InitPlayerWeapon( m_BeamWeapon, (int)ParamIndex.Beam );
		AttackEnd();
	}

	protected override void AttackInit( AttackTimer _attack_info )
	{
		GetLockObject( m_control.Target );
		switch( _attack_info.AttackNo )
		{
		case (int)AttackType.Gatling:
			InitPlayerWeapon( m_GatlingWeapon, GetGroupWeaponParam( _attack_info.WeaponGroupNo, 0, (int)ParamIndex.SandSpit ), null );
			break;
		case (int)AttackType.Beam:
			InitPlayerWeapon( m_BeamWeapon, GetGroupWeaponParam( _attack_info.WeaponGroupNo, 0, (int)ParamIndex.Beam ), null );
			break;
		}
	}

	/// <summary>攻撃処理. 武器は攻撃終了まで撃ち続ける(発射の間隔・弾数は武器が決める).</summary>
	protected override bool AttackProc( AttackTimer _attack_info )
	{
		switch( _attack_info.AttackNo )
		{
		case (int)AttackType.Tackle:
			m_attackColider.ActiveAttackColider( 0, GetGroupWeaponParam( _attack_info.WeaponGroupNo, 0, (int)ParamIndex.Tackle ) );
			break;
		case (int)AttackType.Gatling:
			BossUtil.CheckAngleLimitBossFire( m_control.transform, Vector3.zero, LockObject, m_GatlingWeapon );
			// Gatling and beam return false on every frame, while the tackle path falls through
			// and returns true.
			return false;
		case (int)AttackType.Beam:
			BossUtil.CheckAngleLimitBossFire( m_control.transform, Vector3.zero, LockObject, m_BeamWeapon );
			return false;
		}
		return true;
	}

	protected override void AttackReset()
	{
		if( m_attackColider != null )
		{
			m_attackColider.AllDeactivate();
		}
		LockObject = null;
	}
}
