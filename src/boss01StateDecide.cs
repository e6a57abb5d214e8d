/*
 * Chooses the boss's next AI state and passes it to the boss01Control it is attached to.
 * StateDecide is the entry point: it syncs the life phase, picks a target, looks up an action from
 * the table for that phase, and SetActionState maps the chosen action to an AIState. After a
 * Gareki action sets m_GarekiAttack, decisions go through GimmickState instead, until GimmickEnd
 * clears the flag. Update lazily fetches collaborators from the controller and runs the timer that
 * re-enables target changes.
 */
using UnityEngine;

public class boss01StateDecide : MonoBehaviour {

	public enum ActionState{
		Invalid = 0,
		Wait = 1,
		PunchCombo = 2,
		BodyPress = 3,
		Gareki = 4,
		GarekiSimple = 5,
		Valcan = 6,
		Missile = 7,
		JumpPunch = 8,
		RocketPunch = 9,
		Look = 10,
		Threat = 11,
		ChangeTarget = 12,
		GimmickStart = 13,
		GimmickJump = 14,
		GimmickEnd = 15,
		GimmickBodyPress = 16,
	}

	public boss01Control m_control;

	private BossTargetSelect m_targetSelect;	//ターゲット選択スクリプト
	private boss01MapGimmickManager m_gimmickManager;
	private Transform m_Transform;
	
	/// <summary>
	/// Counts down in Update. GetTarget resets it to TARGET_INTERVAL, and when it runs out
	/// m_TargetChangeEnable turns back on.
	/// </summary>
	private float m_TargetTimer;
	private const float TARGET_INTERVAL = 20.0f;
	private bool m_TargetChangeEnable = true;

	private PlayerControl		m_AttackTarget;

	private BossStatus.LifeState m_lifeState;
	private BossActionDecide m_ActionDecide;

	private PlayerControl		m_GimmickAttackTarget;
	/// <summary>
	/// While true and a gimmick manager exists, StateDecide uses GimmickState instead of the
	/// life-phase tables.
	/// </summary>
	private bool m_GarekiAttack;
	private GimmickJumpRoute	m_GimmickRoute;
	private boss01MapGimmick	m_nowGimmick;



	public PlayerControl AttackTarget{
		get{ return m_AttackTarget; }
	}
	public boss01MapGimmick NowGimmick{
		get{ return m_nowGimmick; }
	}

	boss01ActionList m_ActionList;
	private BossActionDecide.ActionDecide[][] FirstAction;
	private BossActionDecide.ActionDecide[][] MiddleAction;
	private BossActionDecide.ActionDecide[][] LastAction;
	private BossActionDecide.ActionDecide[][] GimmickAction;



	void Start(){

		m_Transform = m_control.transform;

		m_lifeState = BossStatus.LifeState.First;

		// The first decider is created with ChangeTarget as its starting action.
		m_ActionDecide = new BossActionDecide( (int)ActionState.ChangeTarget , 0 );

		// The action tables depend on BossWepParamCollection.BossRank, so the rank must already be
		// set when Start runs.
		m_ActionList = new boss01ActionList( BossWepParamCollection.BossRank );
		FirstAction	= m_ActionList.FirstAction;
		MiddleAction = m_ActionList.MiddleAction;
		LastAction = m_ActionList.LastAction;
		GimmickAction = m_ActionList.GetGimmickAction();

	}
	
	void Update(){

		//ターゲット選択スクリプト（インスペクタで設定出来ないので）
		if( m_targetSelect == null ){
			// These references may not exist on the controller yet, so each lookup is retried
			// every frame until it returns non-null.
			m_targetSelect = m_control.TargetSelect;
		}

		//ギミック管理スクリプト（インスペクタで設定出来ないので）
		if( m_gimmickManager == null ){
			m_gimmickManager = m_control.GimmickManager;
		}
		
		//リスポーン検知用
		m_TargetTimer -= Time.deltaTime;
		// Clamping at zero keeps the timer from running ever more negative between GetTarget
		// calls.
		if( m_TargetTimer < 0.0f ){
			m_TargetTimer = 0.0f;
			m_TargetChangeEnable = true;
		}
	}

	public void StateDecide(){

		BossStatus.LifeState life = m_control.LifeState;
		// The life phase is copied from the controller on each decision and selects which action
		// table is used below.
		if( life != m_lifeState ){
			m_lifeState = life;
		}

		if( m_GarekiAttack && m_gimmickManager != null ){

			GimmickState();
		}else{

			m_AttackTarget = GetTarget();
			// This fallback is passed on unchanged when GetTarget returns null, for example before
			// m_targetSelect has been fetched in Update.
			BossActionDecide.ActionReturn actionReturn = new BossActionDecide.ActionReturn( 0 , -1 );
			if( m_AttackTarget != null ){
				switch( m_lifeState ){

				case BossStatus.LifeState.First:
					actionReturn = m_ActionDecide.GetActionStateEx( FirstAction , m_Transform , m_AttackTarget.transform , m_TargetChangeEnable );
					break;
				case BossStatus.LifeState.Middle:
					actionReturn = m_ActionDecide.GetActionStateEx( MiddleAction , m_Transform , m_AttackTarget.transform , m_TargetChangeEnable );
					break;
				case BossStatus.LifeState.Pinch:
					actionReturn = m_ActionDecide.GetActionStateEx( LastAction , m_Transform , m_AttackTarget.transform , m_TargetChangeEnable );
					break;
				default:
					// Any life state without its own table uses FirstAction.
					actionReturn = m_ActionDecide.GetActionStateEx( FirstAction , m_Transform , m_AttackTarget.transform , m_TargetChangeEnable );
					break;
				}
			}
			SetActionState( actionReturn.ActionState , actionReturn.WeaponGrpNo );

		}
			
	}

	/// <summary>
	/// ギミックが決める
	/// </summary>
	private void GimmickState(){

		PlayerControl target = null;

		// The target picked in GimmickStart stays fixed for the whole gimmick sequence, apart from
		// a body-press override below.
		m_AttackTarget = m_GimmickAttackTarget;

		if( m_control.isGimmickStart ){
			GimmickStart();
		}else if( m_AttackTarget.isDead ){
			DebugUtil.LogZalvolio( "目標を倒したら降りる" );
			SetGimmickEndState();
		}else if( isGimmickBodyPress( out target ) ){
			DebugUtil.LogZalvolio( "ギミックボディプレス" );
			m_AttackTarget = target;
			SetGimmickBodyPressState();
		}else{

			DebugUtil.LogZalvolio( "ギミック行動" );
			ActionState action = ActionState.Invalid;
			// Target change is always passed as false here, and no weapon group is chosen, so -1
			// is forwarded.
			action = (ActionState)m_ActionDecide.GetActionState( GimmickAction , m_Transform , m_AttackTarget.transform , false );
			SetActionState( (int)action , -1 );
		}
	}

	/// <summary>
	/// ギミック開始時の処理
	/// </summary>
	private void GimmickStart(){
		SetGimmickStartState();
		m_GimmickAttackTarget = GetTarget();
		// Depends on m_GimmickAttackTarget being non-null. Requires m_gimmickManager, which
		// StateDecide has already checked before this path can run.
		m_nowGimmick = GetTargetGimmick( m_GimmickAttackTarget.transform );
	}
	/// <summary>
	/// Garekiのアニメーション終了
	/// </summary>
	public void GimmickEnd(){
		// Once cleared, the next StateDecide goes back to the life-phase tables.
		m_GarekiAttack = false;
	}
	//--------------------------------------------------------------------------

	private boss01MapGimmick GetTargetGimmick( Transform _target ){
		return m_gimmickManager.GetFarGimmick( _target , m_control.isGimmickForceStart );
	}

	/// <summary>
	/// 次に飛ぶギミック
	/// </summary>
	/// <returns>The next move gimmick.</returns>
	public boss01MapGimmick GetNextMoveGimmick( boss01MapGimmick _nowGimmick ){
		boss01MapGimmick next = null;

		// The direction flips when the neighbour ahead has ended. The Clock check runs first, so
		// when both neighbours have ended the route flips to ReverseClock and then back to Clock,
		// and NextGimmick is returned anyway.
		if( m_GimmickRoute == GimmickJumpRoute.Clock && _nowGimmick.NextGimmick.isEnd ){
			DebugUtil.LogZalvolio( "Nextギミックが終了していたら逆回転" );
			m_GimmickRoute = GimmickJumpRoute.ReverseClock;
		}

		if( m_GimmickRoute == GimmickJumpRoute.ReverseClock && _nowGimmick.BackGimmick.isEnd ){
			DebugUtil.LogZalvolio( "Backギミックが終了していたら逆回転" );
			m_GimmickRoute = GimmickJumpRoute.Clock;
		}

		DebugUtil.LogZalvolio( "隣のギミックに飛び移る" );
		if( m_GimmickRoute == GimmickJumpRoute.Clock ){
			next = _nowGimmick.NextGimmick;
		}else{
			next = _nowGimmick.BackGimmick;
		}

		return next;
	}
	enum GimmickJumpRoute{
		Clock,			//NextGimmickのほう
		ReverseClock,	//BackGimmickのほう
	}
	private bool isGimmickBodyPress( out PlayerControl _target ){
		_target = null;
		bool result = false;
		/// ボディプレスを出来るプレイヤーはいるか
		float distance = 160.0f;
		Vector3 pos = m_Transform.position;
		foreach( PlayerControl p in StageStatic.instance.playerCollection ){
			Vector3 targetPos = p.transform.position;
			Vector3 subPos = pos - targetPos;
			// Height is dropped so that a player below or above the boss still counts by ground
			// distance.
			subPos.y = 0.0f;
			if( subPos.magnitude < distance ){
				result = true;
				distance = subPos.magnitude;
				_target = p;
			}
		}
		return result;
	}
	//--------------------------------------------------------------------------

	private PlayerControl GetTarget(){

		PlayerControl target = null;
		if( m_targetSelect != null ){
			// Every call with a selector restarts the 20-second window and disables target change,
			// whether or not a target is found.
			m_TargetTimer = TARGET_INTERVAL;
			m_TargetChangeEnable = false;

			// The current m_AttackTarget is passed to the selector so that it can be excluded from
			// the choice.
			target = m_targetSelect.GetTargetOmitPlayer( m_Transform.position , BossTargetSelect.SelectType.MaxDamage1 , m_AttackTarget );
		}
		return target;
	}

	//--------------------------------------------------------------------------
	
	public void SetActionState( int _action , int _weapon = -1 ){

		// The weapon group is written before the state, even when the action falls through to
		// Idle.
		m_control.WeaponGroupNo = _weapon;

		switch( (ActionState)_action ){

		case boss01StateDecide.ActionState.Wait:
			SetWaitState();
			break;
		case boss01StateDecide.ActionState.PunchCombo:
			SetPunchState();
			break;
		case boss01StateDecide.ActionState.BodyPress:
			SetBodyPressState();
			break;
		case boss01StateDecide.ActionState.Gareki:
			SetGarekiState();
			break;
		case boss01StateDecide.ActionState.GarekiSimple:
			SetGarekiSimpleState();
			break;
		case boss01StateDecide.ActionState.Valcan:
			SetValcanState();
			break;
		case boss01StateDecide.ActionState.Missile:
			SetMissileState();
			break;
		case boss01StateDecide.ActionState.JumpPunch:
			SetJumpPunchState();
			break;
		case boss01StateDecide.ActionState.RocketPunch:
			SetRocketPunchState();
			break;
		case boss01StateDecide.ActionState.Look:
			SetLookState();
			break;
		case boss01StateDecide.ActionState.Threat:
			SetThreatState();
			break;
		case boss01StateDecide.ActionState.GimmickStart:
			SetGimmickStartState();
			break;
		case boss01StateDecide.ActionState.GimmickJump:
			SetGimmickJumpState();
			break;
		case boss01StateDecide.ActionState.GimmickEnd:
			SetGimmickEndState();
			break;
		case boss01StateDecide.ActionState.GimmickBodyPress:
			SetGimmickBodyPressState();
			break;
		// Invalid, ChangeTarget and any other unmapped value end up in Idle.
		default:
			SetIdleState();
			break;
		}
	}


	//--------------------------------------------------------------------------
	private void SetIdleState(){
		m_control.SetNextState( boss01Control.AIState.Idle );
	}
	
	
	private void SetWaitState(){
		m_control.SetNextState( boss01Control.AIState.Wait );
	}
	
	
	private void SetPunchState(){
		m_control.SetNextState( boss01Control.AIState.Attack_Punch );
	}
	
	
	private void SetBodyPressState(){
		m_control.SetNextState( boss01Control.AIState.Attack_BodyPress );
	}
	
	
	private void SetGarekiState(){
		// Clearing m_nowGimmick means a fresh gimmick is chosen when GimmickStart runs next.
		m_GarekiAttack = true;
		m_nowGimmick = null;
		m_control.SetNextState( boss01Control.AIState.Attack_Gareki );
	}
	
	private void SetGarekiSimpleState(){
		m_control.SetNextState( boss01Control.AIState.Attack_GarekiSimple );
	}
	
	
	private void SetValcanState(){
		m_control.SetNextState( boss01Control.AIState.Attack_Valcan );
	}
	
	
	private void SetMissileState(){
		m_control.SetNextState( boss01Control.AIState.Attack_Missile );
	}
	
	
	private void SetJumpPunchState(){
		m_control.SetNextState( boss01Control.AIState.Jump_Punch );
	}
	
	
	private void SetRocketPunchState(){
		m_control.SetNextState( boss01Control.AIState.Attack_RocketPunch );
	}
	
	
	private void SetThreatState(){
		m_control.SetNextState( boss01Control.AIState.Threat );
	}
	
	
	private void SetLookState(){
		m_control.SetNextState( boss01Control.AIState.Look );
	}

	private void SetGimmickStartState(){
		// Each gimmick sequence starts by moving toward NextGimmick.
		m_GimmickRoute = GimmickJumpRoute.Clock;
		m_control.SetNextState( boss01Control.AIState.Gimmick_Start );
	}
	
	
	private void SetGimmickJumpState(){
		m_control.SetNextState( boss01Control.AIState.Gimmick_Jump );
	}
	
	
	private void SetGimmickEndState(){
		m_control.SetNextState( boss01Control.AIState.Gimmick_End );
	}

	private void SetGimmickBodyPressState(){
		m_control.SetNextState( boss01Control.AIState.Attack_GimmickBodyPress );
	}
}
