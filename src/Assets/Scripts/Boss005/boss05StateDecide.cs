/*
 * Chooses the boss's next actions. Start builds the action lists for the current boss rank. Each
 * Update, when not in the lobby and the state block is empty, DecideActionList picks a target and
 * adds a block from the list for the boss's life phase and the target's distance band.
 * SetActionState translates a chosen action number and weapon group into a boss05Control AI state.
 */
using UnityEngine;

public class boss05StateDecide : MonoBehaviour {

	public boss05Control	m_control		= null;
	public BossStateBlock	m_stateBlock	= null;

	private const float		TARGET_INTERVAL 	= 20.0f;

	// プレイヤーとの距離
	private const float		SHORT_DIST			= 200.0f;
	private const float		MIDDLE_DIST			= 400.0f;
		
	private BossTargetSelect	m_targetSelect		= null;
	private Transform			m_Transform			= null;

	private float				m_TargetTimer		= 0.0f;

	private PlayerControl		m_AttackTarget		= null;

	private boss05ActionList	m_ActionList		= null;
	private BossActionDecide	m_ActionDecide		= null;

	/// <summary>
	/// Each is indexed first by distance band: [0] near, [1] middle, [2] far.
	/// </summary>
	private BossActionDecide.ActionList[][]	FirstList;
	private BossActionDecide.ActionList[][]	MiddleList;
	private BossActionDecide.ActionList[][]	LastList;

	public enum ActionState {
		Invalid = 0,
		Charge1 ,
		Charge2 ,
		Charge3 ,
		Laser ,
		Flame ,
		Cannon ,
		Approach,
		ChangeTarget				// ターゲット変更
	};

	/// <summary>
	/// Without a control this reports false, so actions are still decided.
	/// </summary>
	public bool isLobby { get { return null != m_control ? m_control.isLobby : false ; } }

	/// <summary>
	/// Lazily chooses a target the first time it is read after being null.
	/// </summary>
	public PlayerControl AttackTarget {
		get {
			if ( m_AttackTarget == null ) {
				m_AttackTarget = GetTarget();
			}
			
			return m_AttackTarget;
		}
	}
	
	/// <summary>
	/// 処理
	/// </summary>
	private void Start() {
		// コントローラーの取得
		if ( m_control != null ) {
			m_targetSelect = m_control.TargetSelect;
			m_Transform = m_control.transform;
		}

		// ChangeTarget and Invalid are given to BossActionDecide as action numbers for its own
		// use.
		m_ActionDecide	= new BossActionDecide( (int)ActionState.ChangeTarget , (int)ActionState.Invalid );
		m_ActionList	= new boss05ActionList( BossWepParamCollection.BossRank );

		FirstList	= m_ActionList.FirstList;
		MiddleList	= m_ActionList.MiddleList;
		LastList	= m_ActionList.LastList;
	}
	
	/// <summary>
	/// 処理
	/// </summary>
	private void Update() {
		// Filled lazily, so these lookups also work when Start ran without them.
		if ( m_targetSelect == null ) {
			m_targetSelect = m_control.TargetSelect;
		}

		if ( m_Transform == null ) {
			m_Transform = m_control.transform;
		}
		
		m_TargetTimer -= Time.deltaTime;
		if ( m_TargetTimer < 0.0f ) {
			m_TargetTimer = 0.0f;
		}
		
		// ロビーでない。かつブロックが尽きたらアクションを決める
		if ( !isLobby && m_stateBlock != null && m_stateBlock.isEmpty ) {
			DecideActionList();
		}
	}
	
	/// <summary>
	/// ブロック追加
	/// </summary>
	private void DecideActionList() {
		// The target is chosen again for every new block. If no target selector exists, the result
		// is null and no block is added.
		m_AttackTarget = GetTarget();

		// ターゲットが存在するか
		if ( m_AttackTarget != null ) {
			BossStatus.LifeState lifeState = m_control.LifeState;

			// ライフフェーズ別行動リスト
			switch( lifeState ) {
				case BossStatus.LifeState.First:	// 第一形態
					AddAction( FirstList );
					break;
				case BossStatus.LifeState.Middle:	// 第二形態
					AddAction( MiddleList );
					break;
				case BossStatus.LifeState.Pinch:	// 瀕死形態
					AddAction( LastList );
					break;

				// Any other life state uses the first-phase list.
				default:
					AddAction( FirstList );		
					break;
			}
		}
	}
	
	private void AddAction( BossActionDecide.ActionList[][] _action_list ) {
		if ( ( m_AttackTarget != null ) && ( _action_list != null ) ) {
			// 距離ごと
			if ( BossUtil.IsDistTarget( 0.0f , SHORT_DIST , m_Transform , m_AttackTarget.transform ) ) {
				// 近距離行動パターン
				m_ActionDecide.AddActionBlock( _action_list[0] , m_ActionList.StateData , m_stateBlock , m_AttackTarget.commNo );
			}
			else if ( BossUtil.IsDistTarget( SHORT_DIST , 600 , m_Transform , m_AttackTarget.transform ) ) {
				// 中距離行動パターン
				m_ActionDecide.AddActionBlock( _action_list[1] , m_ActionList.StateData , m_stateBlock , m_AttackTarget.commNo );
			}
			else {
				// 遠距離行動パターン
				m_ActionDecide.AddActionBlock( _action_list[2] , m_ActionList.StateData , m_stateBlock , m_AttackTarget.commNo );
			}
		}
	}

	/// <summary>
	/// The weapon group is stored before the state change. Invalid, ChangeTarget and unknown values
	/// all give the Idle state.
	/// </summary>
	public void SetActionState( int _action , int _weapon = -1 ) {
		m_control.WeaponGroupNo = _weapon;

		switch( (ActionState)_action ) {
			case ActionState.Charge1:		// チャージ１
				m_control.SetNextState( boss05Control.AIState.Charge1 );
				break;
			case ActionState.Charge2:		// チャージ２
				m_control.SetNextState( boss05Control.AIState.Charge2 );
				break;
			case ActionState.Charge3:		// チャージ３
				m_control.SetNextState( boss05Control.AIState.Charge3 );
				break;
			case ActionState.Laser:			// レーザー
				m_control.SetNextState( boss05Control.AIState.Laser );
				break;
			case ActionState.Flame:			// 火炎
				m_control.SetNextState( boss05Control.AIState.Flame );
				break;
			case ActionState.Cannon:		// スプレー
				m_control.SetNextState( boss05Control.AIState.Cannon );
				break;
			case ActionState.Approach:		// 接近
				m_control.SetNextState( boss05Control.AIState.Approach );
				break;

			default:
				m_control.SetNextState( boss05Control.AIState.Idle );
				break;
		}
	}
	
	// ターゲット取得
	private PlayerControl GetTarget() {
		PlayerControl attackTarget = null;

		if ( m_targetSelect != null ) {
			m_TargetTimer = TARGET_INTERVAL;

			// MaxDamage1 selection from the boss position, with the current target passed as the
			// third argument; m_TargetTimer is reset to 20 beforehand.
			attackTarget = m_targetSelect.GetTargetOmitPlayer( m_Transform.position , BossTargetSelect.SelectType.MaxDamage1 , m_AttackTarget );
		}

		return attackTarget;
	}
}
