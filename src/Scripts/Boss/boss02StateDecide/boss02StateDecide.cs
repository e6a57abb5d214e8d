/*
 * Chooses the boss's next AI state and passes it to boss02Control. Start loads the normal,
 * combination and exception action tables for the current boss rank. StateDecide checks, in order,
 * a pending combination hit from child bullets, a child placement request, a missing or dead
 * target, a child collection request and finally a normal attack chosen by life phase.
 * SetActionState stores the weapon group and maps the result to SetNextState. Update refetches the
 * shared singletons and lifts the target change block after TARGET_INTERVAL.
 */
using UnityEngine;

public class boss02StateDecide : MonoBehaviour
{
	/// <summary>
	/// Seconds after a ChangeTarget during which the action tables are queried with target change
	/// disabled; after that Update enables it again.
	/// </summary>
	private const float TARGET_INTERVAL = 20.0F;
	/// <summary>
	/// SetActionState maps each value to one boss02Control.AIState; Invalid and any value outside
	/// this list fall back to Idle.
	/// </summary>
	public enum ActionState{
		Invalid = 0,
		Tackle1,
		Tackle2,
		Gatling1,
		Gatling2,
		Gatling3,
		Gatling4,
		Gatling5,
		Beam,
		Wait,
		ChildSet,
		ChildCollect,
		ChangeTarget
	}

	public boss02Control				m_control;

	private Transform					m_Transform;
	private float						m_TargetTimer = 0.0F;
	private BossStatus.LifeState		m_lifeState;

	private BossActionDecide			m_ActionDecide;
	private boss02chCollection			m_boss02chCollection;
	private BossAreaNodeCollection		m_areaNodeCollection;
	private int							m_SetChildAreaNo = 0;			// 生成させるエリア配置番号
	/// <summary>
	/// Cleared at the start of every StateDecide and set only while child bullets have registered
	/// hits.
	/// </summary>
	private bool 						m_combiAttack = false;
	private PlayerControl 				m_combiAttackTarget = null;
	private boss02chControl				m_collectChild = null;

	private boss02ActionList			m_ActionList;
	private BossActionDecide.ActionDecide[][] FirstAction;
	private BossActionDecide.ActionDecide[][] MiddleAction;
	private BossActionDecide.ActionDecide[][] LastAction;
	
	private BossActionDecide.ActionDecide[][] CombiFirstAction;
	private BossActionDecide.ActionDecide[][] CombiMiddleAction;
	private BossActionDecide.ActionDecide[][] CombiLastAction;
	
	private BossActionDecide.ActionDecide[][] ExceptionAction;

	private bool 						m_TargetChangeEnable = true;

	public bool isCombiAttack{
		get{ return m_combiAttack; }
	}

	public PlayerControl CombiAttackTarget{
		get{ return m_combiAttackTarget; }
	}

	public int SetChildAreaNo{
		get{ return m_SetChildAreaNo; }
	}

	public boss02chControl CollectChild{
		get{ return m_collectChild; }
	}

	void Start()
	{
		m_Transform = m_control.transform;
		m_lifeState = BossStatus.LifeState.First;

		m_boss02chCollection = boss02chCollection.instance;
		m_areaNodeCollection = BossAreaNodeCollection.instance;

		m_ActionDecide = new BossActionDecide((int)ActionState.ChangeTarget,0);

		m_ActionList = new boss02ActionList(BossWepParamCollection.BossRank);
		FirstAction = m_ActionList.FirstAction;
		MiddleAction = m_ActionList.MiddleAction;
		LastAction = m_ActionList.LastAction;
		
		CombiFirstAction = m_ActionList.GetCombiFirstAction();
		CombiMiddleAction = m_ActionList.GetCombiMiddleAction();
		CombiLastAction = m_ActionList.GetCombiLastAction();
		
		ExceptionAction = m_ActionList.GetExceptionAction();
	}

	void Update()
	{
		// A collection that was not yet available at Start is picked up on a later frame.
		if (m_boss02chCollection == null) {
			m_boss02chCollection = boss02chCollection.instance;
		}

		if (m_areaNodeCollection == null) {
			m_areaNodeCollection = BossAreaNodeCollection.instance;
		}

		// Counts down from the value set by ChangeTarget; for example 20 s later it drops below
		// zero, is clamped to 0 and target change is allowed again.
		m_TargetTimer -= Time.deltaTime;
		if (m_TargetTimer < 0.0F) {
			m_TargetTimer = 0.0F;
			m_TargetChangeEnable = true;
		}
	}

	public void StateDecide()
	{
		// Invalid with weapon group -1 is the fallback. If no branch fills it, for example when
		// Target is set but TargetPlayer is null, SetActionState sends the boss to Idle.
		BossActionDecide.ActionReturn	tActionRet = new BossActionDecide.ActionReturn((int)ActionState.Invalid,-1);

		// ライフ状態の判別
		BossStatus.LifeState tlifeState = m_control.LifeState;
		if (tlifeState != m_lifeState) {
			m_lifeState = tlifeState;
		}

		m_combiAttack = false;
		// 自機兵器によるコンビクリティカル待ち状態
		if (m_boss02chCollection != null && m_boss02chCollection.boss02chBulletHitCount > 0) {

			m_combiAttack = true;
			// Only the first hit object decides whom to attack. If its AttachPlayer is null the
			// result stays Invalid, and the boss idles while isCombiAttack still reads true.
			m_combiAttackTarget = m_boss02chCollection.boss02chBulletHitObjAll[0].AttachPlayer;
			if (m_combiAttackTarget != null) {
				// Pinch uses the last tables and any other phase falls back to the first ones, the
				// same mapping as the normal attack switch below.
				switch(m_lifeState){
				case BossStatus.LifeState.First:
					tActionRet = m_ActionDecide.GetActionStateEx(CombiFirstAction,m_Transform,m_combiAttackTarget.transform,m_TargetChangeEnable);
					break;
				case BossStatus.LifeState.Middle:
					tActionRet = m_ActionDecide.GetActionStateEx(CombiMiddleAction,m_Transform,m_combiAttackTarget.transform,m_TargetChangeEnable);
					break;
				case BossStatus.LifeState.Pinch:
					tActionRet = m_ActionDecide.GetActionStateEx(CombiLastAction,m_Transform,m_combiAttackTarget.transform,m_TargetChangeEnable);
					break;
				default:
					tActionRet = m_ActionDecide.GetActionStateEx(CombiFirstAction,m_Transform,m_combiAttackTarget.transform,m_TargetChangeEnable);
					break;
				}
			}
		}
		// 子機出現指示中
		else if(m_boss02chCollection != null && m_boss02chCollection.IsChildSet()){
			// The area is fixed here and read back through SetChildAreaNo; the weapon group stays
			// -1.
			m_SetChildAreaNo = GetAreaNoSetChild();
			tActionRet.ActionState = (int)ActionState.ChildSet;
		}
		// ターゲット無し
		else if(m_control.Target == null || (m_control.TargetPlayer != null && m_control.TargetPlayer.isDead)){
			// This check comes after child placement, so placing children needs no living target,
			// while collection and normal attacks do.
			tActionRet.ActionState = (int)ActionState.ChangeTarget;
		}
		// 子機回収指示中
		else if (m_boss02chCollection != null && m_boss02chCollection.IsChildCollect()) {
			// GetCollectChild returns null when there is no collection.
			m_collectChild = GetCollectChild();
			tActionRet.ActionState = (int)ActionState.ChildCollect;
		}
		// 通常攻撃
		else if (m_control.TargetPlayer != null) {
	
			switch (m_lifeState) {
			case BossStatus.LifeState.First:
				tActionRet = m_ActionDecide.GetActionStateEx(FirstAction,m_Transform,m_control.TargetPlayer.transform,m_TargetChangeEnable);
				break;
			case BossStatus.LifeState.Middle:
				tActionRet = m_ActionDecide.GetActionStateEx(MiddleAction,m_Transform,m_control.TargetPlayer.transform,m_TargetChangeEnable);
				break;
			case BossStatus.LifeState.Pinch:	
				tActionRet = m_ActionDecide.GetActionStateEx(LastAction,m_Transform,m_control.TargetPlayer.transform,m_TargetChangeEnable);
				break;
			default:
				tActionRet = m_ActionDecide.GetActionStateEx(FirstAction,m_Transform,m_control.TargetPlayer.transform,m_TargetChangeEnable);
				break;
			}
		}
		SetActionState(tActionRet.ActionState,tActionRet.WeaponGrpNo);
	}
	//------------------------------------
	public void SetExceptionAction()
	{
		BossActionDecide.ActionReturn	tActionRet = new BossActionDecide.ActionReturn((int)ActionState.Invalid,-1);
		// Requires TargetPlayer to be set, and always queries the exception table with target
		// change disabled.
		tActionRet = m_ActionDecide.GetActionStateEx(ExceptionAction,m_Transform,m_control.TargetPlayer.transform,false);
		SetActionState(tActionRet.ActionState,tActionRet.WeaponGrpNo);	
	}

	//------------------------------------
	public void SetActionState(int _action,int _weapon = -1)
	{
		// Stored before the state is requested; choices made outside the tables pass -1.
		m_control.WeaponGroupNo = _weapon;
		switch ((ActionState)_action) {
		case ActionState.Tackle1:		SetTackle1State();		break;
		case ActionState.Tackle2:		SetTackle2State();		break;
		case ActionState.Gatling1:		SetGatling1State();		break;
		case ActionState.Gatling2:		SetGatling2State();		break;
		case ActionState.Gatling3:		SetGatling3State();		break;
		case ActionState.Gatling4:		SetGatling4State();		break;
		case ActionState.Gatling5:		SetGatling5State();		break;
		case ActionState.Beam:			SetBeamState();			break;
		case ActionState.Wait:			SetWaitState();			break;
		case ActionState.ChildSet:		SetChildSetState();		break;
		case ActionState.ChildCollect:	SetChildCollectState();	break;
		// Besides searching, a ChangeTarget clears the current target and blocks target change for
		// TARGET_INTERVAL seconds.
		case ActionState.ChangeTarget:
			SetSeachState();
			m_control.ClearTarget();
			m_TargetTimer = TARGET_INTERVAL;
			m_TargetChangeEnable = false;
			break;
		default:						SetIdleState();			break;
		}
	}

	//------------------------------------
	private int GetAreaNoSetChild()
	{
		// Falls back to area 0 when the area node collection is missing.
		if (m_areaNodeCollection != null) {
			return m_areaNodeCollection.GetMinAreaNo_NotPlayer(m_Transform);
		}
		return 0;
	}
	
	//------------------------------------
	private boss02chControl GetCollectChild()
	{
		boss02chControl tGCchild = null;
		if (m_boss02chCollection != null) {
			tGCchild = m_boss02chCollection.GetCollectChild();
		}
		return tGCchild;
	}

	//------------------------------------
	private void SetSeachState()
	{
		m_control.SetNextState(boss02Control.AIState.Seach);
	}

	//------------------------------------
	private void SetIdleState()
	{
		m_control.SetNextState(boss02Control.AIState.Idle);
	}

	//------------------------------------
	private void SetTackle1State()
	{
		m_control.SetNextState(boss02Control.AIState.Attack_Tackle1);
	}
	private void SetTackle2State()
	{
		m_control.SetNextState(boss02Control.AIState.Attack_Tackle2);
	}

	//------------------------------------
	private void SetGatling1State()
	{
		m_control.SetNextState(boss02Control.AIState.Attack_Gatling1);
	}
	private void SetGatling2State()
	{
		m_control.SetNextState(boss02Control.AIState.Attack_Gatling2);
	}
	private void SetGatling3State()
	{
		m_control.SetNextState(boss02Control.AIState.Attack_Gatling3);
	}
	private void SetGatling4State()
	{
		m_control.SetNextState(boss02Control.AIState.Attack_Gatling4);
	}
	private void SetGatling5State()
	{
		m_control.SetNextState(boss02Control.AIState.Attack_Gatling5);
	}
	
	//------------------------------------
	private void SetBeamState()
	{
		m_control.SetNextState(boss02Control.AIState.Attack_Beam);
	}

	//------------------------------------
	private void SetWaitState()
	{
		m_control.SetNextState(boss02Control.AIState.Wait);
	}
	
	//------------------------------------
	private void SetChildSetState()
	{
		m_control.SetNextState(boss02Control.AIState.ChildSet);
	}
	//------------------------------------
	private void SetChildCollectState()
	{
		m_control.SetNextState(boss02Control.AIState.ChildCollect);
	}
}
