/*
 * Chooses the boss's next actions. Each frame outside the lobby, when the controller's state block
 * is empty, it reselects an attack target and queues an action block picked by the boss's life
 * stage and the target's distance. Start caches the controller transform and builds the decider
 * and the rank-based action lists that this queueing uses. SetActionState turns a local action
 * number into the controller's ActionState, passing the weapon group number through unchanged.
 */
using UnityEngine;

public class boss07StateDecide : MonoBehaviour {

	enum State {
		INVALID,
		CHANGE_TARGET,
		ATK_VALCAN,
		ATK_BLAST,
		ATK_TORNADO,
		ATK_SP_CYCLONE,
		ATK_LAST,
		ATK_BLAST_VANCAN,
		ATK_DIVE,
	}

	// 武器グループ番号(boss07Attack.WeaponGroupNo).
	public enum STATE_NO
	{
		/// <summary>
		/// Values equal the boss07Attack.WeaponGroupNo members, so a STATE_NO can be cast to a
		/// weapon group number and back.
		/// </summary>
		AFFINITY_VALCAN				= (int)boss07Attack.WeaponGroupNo.VALCAN,
		AFFINITY_BLAST				= (int)boss07Attack.WeaponGroupNo.BLAST,
		AFFINITY_TORNADO			= (int)boss07Attack.WeaponGroupNo.TORNADO,
		CYCLONE						= (int)boss07Attack.WeaponGroupNo.SP_CYCLONE,
		AFFINITY_BLAST_AND_VALCAN	= (int)boss07Attack.WeaponGroupNo.BLAST_VALCAN,
		DIVE						= (int)boss07Attack.WeaponGroupNo.DIVE,
		LAST						= (int)boss07Attack.WeaponGroupNo.LAST_ATTACK,
	}

	struct ConvertActionStateData
	{
		public int state;
		public boss07Control.ActionState controlActionState;
		public ConvertActionStateData( int _state, boss07Control.ActionState _controlActionState )
		{
			state = _state;
			controlActionState = _controlActionState;
		}
	}

	public struct RequestActionData
	{
		public boss07Control.ActionState actionState;
		public int weaponGroupNo;
	}

    public boss07Control m_Control;

	private boss07ActionList m_ActionList;
	private BossActionDecide m_ActionDecide;

	private BossActionDecide.ActionList[][] m_FirstList;
	private BossActionDecide.ActionList[][] m_MiddleList;
	private BossActionDecide.ActionList[][] m_LastList;

	private Transform m_CtrlTransform;
	private PlayerControl m_AttackTarget;

	/// <summary>
	/// CHANGE_TARGET has no row here, so looking it up in SetActionState yields INVALID.
	/// </summary>
	ConvertActionStateData[] m_ConvertActionStateTable = new ConvertActionStateData[]
	{
		new ConvertActionStateData( (int)State.INVALID,				boss07Control.ActionState.INVALID ),
		new ConvertActionStateData( (int)State.ATK_VALCAN,			boss07Control.ActionState.ATK_VALCAN ),
		new ConvertActionStateData( (int)State.ATK_BLAST,			boss07Control.ActionState.ATK_BLAST ),
		new ConvertActionStateData( (int)State.ATK_TORNADO,			boss07Control.ActionState.ATK_TORNADO ),
		new ConvertActionStateData( (int)State.ATK_SP_CYCLONE,		boss07Control.ActionState.ATK_SP_CYCLONE ),
		new ConvertActionStateData( (int)State.ATK_LAST,			boss07Control.ActionState.ATK_LAST ),
		new ConvertActionStateData( (int)State.ATK_BLAST_VANCAN,	boss07Control.ActionState.ATK_BLAST_VALCAN ),
		new ConvertActionStateData( (int)State.ATK_DIVE,			boss07Control.ActionState.ATK_DIVE ),
	};

	/// <summary>
	/// Null when there is no controller, which makes Update return at once.
	/// </summary>
	BossStateBlock StateBlock
	{
		get { return null != m_Control ? m_Control.m_StateBlock : null; }
	}
	bool IsLobby
	{
		get { return null != m_Control ? m_Control.IsLobby : false; }
	}

	void Start()
	{
        if (m_Control != null)
        {
            m_CtrlTransform = m_Control.transform;
        }

		m_ActionDecide = new BossActionDecide( (int)State.CHANGE_TARGET, (int)State.INVALID );
		m_ActionList = new boss07ActionList( BossWepParamCollection.BossRank );

		m_FirstList  = m_ActionList.FirstList;
		m_MiddleList = m_ActionList.MiddleList;
		m_LastList   = m_ActionList.LastList;
	}

	void Update()
	{
		if( IsLobby )		return;
		if( null == StateBlock )return;

		if( StateBlock.isEmpty )
		{
            if( m_Control.m_TargetSelect != null )
            {
				// The current target is passed in as well. If m_TargetSelect is null, the previous
				// target is kept, and that is null before any selection.
				m_AttackTarget = m_Control.m_TargetSelect.GetTargetOmitPlayer( m_CtrlTransform.position, BossTargetSelect.SelectType.MaxDamage1, m_AttackTarget );
            }

			// The block is queued only if it is still empty after target selection.
			if( StateBlock.isEmpty )
			{
				AddActionBlock( m_AttackTarget );
			}
		}
	}

	public RequestActionData SetActionState(int _actionNo, int _weaponGroupNo = -1)
	{
		RequestActionData data = new RequestActionData();
		data.actionState = boss07Control.ActionState.INVALID;
		data.weaponGroupNo = _weaponGroupNo;

		// A linear search where the first match wins; a number with no row leaves INVALID, so
		// SetActionState(1) returns INVALID with weaponGroupNo -1.
		foreach( ConvertActionStateData elem in m_ConvertActionStateTable )
		{
			if( elem.state == _actionNo )
			{
				data.actionState = elem.controlActionState;
				break;
			}
		}

		return data;
	}

	private void AddActionBlock( PlayerControl _attackTarget )
	{
		// A null target queues nothing, so Update tries again on the next frame while the block
		// stays empty.
		if( _attackTarget != null )
		{
			// Pinch uses m_LastList, and any life state not listed falls back to the first-stage
			// list.
			switch( m_Control.LifeState )
			{
			case BossStatus.LifeState.First:
				AddAction( m_FirstList, _attackTarget ); break;
			case BossStatus.LifeState.Middle:
				AddAction( m_MiddleList, _attackTarget ); break;
			case BossStatus.LifeState.Pinch:
				AddAction( m_LastList, _attackTarget );  break;
			default:
				AddAction( m_FirstList, _attackTarget ); break;
			}
		}
	}

	private void AddAction( BossActionDecide.ActionList[][] _actionList, PlayerControl _attackTarget )
	{
		if( _attackTarget != null && _actionList != null )
		{
			// Index 0 serves targets within 0 to 300 units, index 1 those within 300 to 700, and
			// index 2 every other distance.
			if( BossUtil.IsDistTarget( 0f, 300f, m_CtrlTransform, _attackTarget.transform ) )
			{
				m_ActionDecide.AddActionBlock( _actionList[0], m_ActionList.StateData, StateBlock, _attackTarget.commNo );
			}
			else if( BossUtil.IsDistTarget( 300f, 700f, m_CtrlTransform, _attackTarget.transform ) )
			{
				m_ActionDecide.AddActionBlock( _actionList[1], m_ActionList.StateData, StateBlock, _attackTarget.commNo );
			}
			else
			{
				m_ActionDecide.AddActionBlock( _actionList[2], m_ActionList.StateData, StateBlock, _attackTarget.commNo );
			}
		}
	}

}
