/*
 * MonoBehaviour that chooses boss 04's next actions. Start takes the target selector and transform
 * from boss04Control and loads the action lists for the current BossRank. Each Update, outside the
 * lobby and when the state block is empty, it picks an attack target and adds an action block for
 * the current life state through BossActionDecide. SetActionState turns an ActionState id into a
 * boss04Control AI state and falls back to Idle.
 */
using UnityEngine;

public class boss04StateDecide : MonoBehaviour
{
	public enum ActionState
	{
		Invalid = 0,
		Breath,
		TailStamp,
		RollStraight,
		RollCurve_L,
		RollCurve_R,
		RollBound_L,
		RollBound_R,
		ChangeTarget,
	};

	public boss04Control m_control;
	public BossStateBlock m_stateBlock;

	
	private BossTargetSelect m_targetSelect;
	
	private Transform m_Transform;

	private const float TARGET_INTERVAL = 20.0f;
	private float m_TargetTimer;

	private PlayerControl m_AttackTarget;

	private boss04ActionList m_ActionList;

	private BossActionDecide m_ActionDecide;

	private BossActionDecide.ActionList[][] FirstList;
	private BossActionDecide.ActionList[][] MiddleList;
	private BossActionDecide.ActionList[][] LastList;

	private const float SHORT_DIST = 200.0f;
	private const float MIDDLE_DIST = 400.0f;

	public boss04StateDecide()
	{
	}
	
	public bool isLobby
	{
		// With no control assigned, the boss counts as not in the lobby.
		get{ return (null != m_control) ? m_control.isLobby : false; }
	}
	public PlayerControl AttackTarget
	{
		get
		{
			// Fetched on first use when no target has been chosen yet.
			if( m_AttackTarget == null )
			{
				m_AttackTarget = GetTarget();
			}
			return m_AttackTarget;
		}
	}

	private void Start()
	{
		if( m_control != null )
		{
			m_targetSelect = m_control.TargetSelect;
			m_Transform = m_control.transform;
		}
		
		m_ActionDecide = new BossActionDecide( (int)ActionState.ChangeTarget, (int)ActionState.Invalid );		// 0:失敗ブロック（ChangeTarget）, 1:未定義ブロック（Invalid）
		m_ActionList = new boss04ActionList( BossWepParamCollection.BossRank );
		FirstList  = m_ActionList.FirstList;
		MiddleList = m_ActionList.MiddleList;
		LastList   = m_ActionList.LastList;
	}

	private void Update()
	{
		// Retried each frame until obtained; this step reads m_control without checking it for
		// null.
		if( m_targetSelect == null )
		{
			m_targetSelect = m_control.TargetSelect;
		}

		if( m_Transform == null )
		{
			m_Transform = m_control.transform;
		}

		m_TargetTimer -= Time.deltaTime;
		if( m_TargetTimer < 0.0f )
		{
			m_TargetTimer = 0.0f;
			// ターゲットはロール中のみ切り替え
		}
		
		// 挙動決定
		if( ( !isLobby ) && ( m_stateBlock != null ) )
		{
			// A new block is chosen only after the previous block has fully drained.
			if( m_stateBlock.isEmpty )
			{
				DecideActionList();
			}
		}
	}

	private void DecideActionList()
	{
		// 攻撃対象の決定
		m_AttackTarget = GetTarget();

		// ボスのライフ状態の取得
		if( m_AttackTarget != null )
		{
			BossStatus.LifeState life_state = m_control.LifeState;
			// Any life state other than Middle or Pinch uses the first-phase list.
			switch( life_state )
			{
			case BossStatus.LifeState.First:
				{
					AddAction( FirstList );
				}
				break;
			case BossStatus.LifeState.Middle:
				{
					AddAction( MiddleList );
				}
				break;
			case BossStatus.LifeState.Pinch:
				{
					AddAction( LastList );
				}
				break;
			default:
				{
					AddAction( FirstList );
				}
				break;
			}
		}
	}
	
	private void AddAction( BossActionDecide.ActionList[][] _action_list )
	{
		if( ( m_AttackTarget != null )
			&& ( _action_list != null ) )
		{
			// Only row 0 of the chosen list is passed, together with the target's commNo.
			m_ActionDecide.AddActionBlock( _action_list[0], m_ActionList.StateData, m_stateBlock, m_AttackTarget.commNo );
		}
	}

	public void SetActionState( int _action, int _weapon = -1 )
	{
		// The weapon group is set before the state change and defaults to -1.
		m_control.WeaponGroupNo = _weapon;

		switch( (ActionState)_action )
		{
		// d00(通路ロール)
		case ActionState.Breath:			m_control.SetNextState(	boss04Control.AIState.Breath );			break;
		case ActionState.TailStamp:			m_control.SetNextState(	boss04Control.AIState.TailStamp );		break;
		case ActionState.RollStraight:		m_control.SetNextState(	boss04Control.AIState.RollStraight );	break;
		case ActionState.RollCurve_L:		m_control.SetNextState(	boss04Control.AIState.RollCurve_L );	break;
		case ActionState.RollCurve_R:		m_control.SetNextState(	boss04Control.AIState.RollCurve_R );	break;
		case ActionState.RollBound_L:		m_control.SetNextState(	boss04Control.AIState.RollBound_L );	break;
		case ActionState.RollBound_R:		m_control.SetNextState(	boss04Control.AIState.RollBound_R );	break;

		// Invalid, ChangeTarget and unknown ids all fall to Idle.
		default:							m_control.SetNextState(	boss04Control.AIState.Idle );			break;
		}
	}
	
	private PlayerControl GetTarget()
	{
		PlayerControl target = null;

		// Without a selector this returns null, so DecideActionList adds nothing that frame.
		if( m_targetSelect != null )
		{
			m_TargetTimer = TARGET_INTERVAL;
			target = m_targetSelect.GetTargetOmitPlayer( m_Transform.position, BossTargetSelect.SelectType.MaxDamage1, m_AttackTarget );
		}
		
		return target;
	}

}
