using UnityEngine;

/// <summary>
/// ボス08の次の行動の決定(オフライン時).
/// 攻撃対象を選び, 行動テーブル(boss08ActionList)からライフ状態と距離で行動を選んで boss08Control に渡す.
/// </summary>
public class boss08StateDecide : MonoBehaviour
{
	public boss08Control m_Control;

	private BossActionDecide m_ActionDecide;
	private boss08ActionList m_ActionList;
	private PlayerControl m_AttackTarget;

	/// <summary>
	/// 攻撃対象.
	/// </summary>
	public PlayerControl AttackTarget
	{
		get { return m_AttackTarget; }
	}

	void Start()
	{
		m_ActionDecide = new BossActionDecide( (int)boss08Control.AIState.Idle, (int)boss08Control.AIState.Invalid );
		// The table is built once, with the rank as it stands at Start.
		m_ActionList = new boss08ActionList( BossWepParamCollection.BossRank );
	}

	/// <summary>
	/// 攻撃対象と次の行動を決め, boss08Control.SetNextState へ渡す.
	/// </summary>
	public void DecideState()
	{
		if( m_Control.TargetSelect != null ){
			m_AttackTarget = m_Control.TargetSelect.GetTargetOmitPlayer( m_Control.transform.position, BossTargetSelect.SelectType.MaxDamage1, m_AttackTarget );
		}
		// A null target from the selector, or no selector and no earlier target, makes the boss
		// idle.
		if( m_AttackTarget == null ){
			m_Control.SetNextState( boss08Control.AIState.Idle );
			return;
		}

		BossActionDecide.ActionDecide[][] action;
		// Pinch uses LastAction. Every other life state, First included, uses FirstAction.
		switch( m_Control.LifeState ){
		case BossStatus.LifeState.Middle:	action = m_ActionList.MiddleAction;	break;
		case BossStatus.LifeState.Pinch:	action = m_ActionList.LastAction;	break;
		default:							action = m_ActionList.FirstAction;	break;
		}
		// ActionState is cast straight to AIState, so the state numbers in boss08ActionList must
		// be boss08Control.AIState values.
		BossActionDecide.ActionReturn ret = m_ActionDecide.GetActionStateEx( action, m_Control.transform, m_AttackTarget.transform, false );
		m_Control.WeaponGroupNo = ret.WeaponGrpNo;
		m_Control.SetNextState( (boss08Control.AIState)ret.ActionState );
	}
}
