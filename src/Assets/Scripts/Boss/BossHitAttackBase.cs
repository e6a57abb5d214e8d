/*
 * Shared attack base that attaches body and tail hit volumes to model nodes. On attack reset it
 * deactivates the volumes and clears the lock target. It fires a player weapon along the weapon's
 * fire point forward, aimed at the current lock object.
 */
using UnityEngine;

/// <summary>
/// 体の当たり判定(m_attackColider)と, 向きへ撃ち続ける武器を持つボスの攻撃の共通部分(boss04Attack, boss05Attack).
/// </summary>
public class BossHitAttackBase : BossAttackBase
{
	public BossAttackHitCollection	m_attackColider	= null;		// 0:胴体 1:尻尾

	/// <summary>攻撃データを受け取り, 当たり判定 0:胴体 1:尻尾 をモデルのノードに付ける.</summary>
	protected void InitAttack( BossAttackData _attack_data, CollectNode _node, string _body_node, string _tail_node )
	{
		AttackData = _attack_data;
		if( m_attackColider != null )
		{
			// The collection needs at least two entries: index 0 goes on the body node, index 1 on
			// the tail node.
			BossUtil.SetAttachGameObject( m_attackColider[0].gameObject, _node, _body_node );
			BossUtil.SetAttachGameObject( m_attackColider[1].gameObject, _node, _tail_node );
		}
	}

	protected override void AttackReset()
	{
		if( m_attackColider != null )
		{
			m_attackColider.AllDeactivate();
		}
		LockObject = null;
	}

	// 武器の向きへ撃つ
	protected void Fire( PlayerWeapon _plw )
	{
		if( _plw != null )
		{
			// The shot uses the fire point's facing rather than the direction to the target; the
			// lock object is null after AttackReset.
			_plw.BossFire( WeaponData.ActionType.ACT1, LockObject, _plw.firePoint.forward );
		}
	}
}
