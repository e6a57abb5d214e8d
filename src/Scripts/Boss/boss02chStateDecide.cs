/*
 * Chooses the next action for one child unit and queues it on boss02chControl. StateDecide forces
 * ChangeTarget when there is no target or the target player is dead. Otherwise it asks
 * BossActionDecide to pick from the action table for the current life stage. SetActionState maps
 * the action code to a state through SetNextState and stores the weapon group. After each target
 * change, a 20-second timer blocks further target changes. The action tables are static, so every
 * instance shares them, and they are loaded only once.
 */
using UnityEngine;

//////////////////////////////////////////////////////////////////////////
//ボス02　クラッシャー子　state決定
//////////////////////////////////////////////////////////////////////////
public class boss02chStateDecide : MonoBehaviour 
{
	/// <summary>
	/// The numeric values are the action codes used by SetActionState, including codes received
	/// over the network.
	/// </summary>
	public enum ActionState
	{
		Invalid,
		Bullet1,
		Bullet2,
		Approach,
		ChangeTarget,
	}

	public boss02chControl m_control;

	private Transform m_Transform;

	private BossStatus.LifeState m_lifeState;

	private BossActionDecide m_ActionDecide = null;									//共通行動選択機
	/// <summary>
	/// The static tables are filled by PreLoadActionList and cleared by UnLoadActionList.
	/// </summary>
	private static boss02chActionList m_ActionList = null;							//単独行動選択リスト

	private static BossActionDecide.ActionDecide[][] FirstAction;					//初期状態action
	private static BossActionDecide.ActionDecide[][] MiddleAction;					//中期状態action
	private static BossActionDecide.ActionDecide[][] LastAction;					//終盤状態action

	private float m_TargetTimer = 0.0f;												//ターゲット変更監視timer
	private const float TARGET_INTERVAL = 20.0f;									//ターゲット変更interval
	/// <summary>
	/// Passed to GetActionStateEx; false while the 20-second interval after a target change is
	/// still running.
	/// </summary>
	private bool m_TargetChangeEnable = true;										//ターゲット変更

	// Use this for initialization
	void Start () 
	{
		//参照
		m_Transform = m_control.transform;

		//初期状態セット
		m_lifeState = BossStatus.LifeState.First;
				
		//行動選択機生成
		m_ActionDecide = new BossActionDecide( 4, 0 );

		//先読ボス02 act list
		if( m_ActionList == null )
		{
			// Only the first instance to start builds the shared tables.
			PreLoadActionList();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Counts down every frame; when it reaches zero, target changes are allowed again.
		m_TargetTimer -= Time.deltaTime;
		if( m_TargetTimer < 0.0f )
		{
			m_TargetTimer = 0.0f;
			m_TargetChangeEnable = true;
		}
	}
	//
	//action計算
	//
	public void StateDecide()
	{
		BossActionDecide.ActionReturn action_return = new BossActionDecide.ActionReturn(0,-1);

		//ポジション取得
		BossStatus.LifeState life_status = m_control.LifeState;
		if( life_status != m_lifeState )
		{
			m_lifeState = life_status;
		}

		if(
			m_control.Target == null ||
			( m_control.TargetPlayer != null && m_control.TargetPlayer.isDead == true )
		)
		{
			// 4 is ActionState.ChangeTarget, which sends the unit into Seach.
			action_return.ActionState = 4;	//ターゲット切替えの決定
		}
		else
		{
			if( m_control.Target != null )
			{
				// Unknown life stages fall back to the First table.
				switch( m_lifeState )
				{
				case BossStatus.LifeState.First:
					action_return = m_ActionDecide.GetActionStateEx (FirstAction, m_Transform, m_control.Target,m_TargetChangeEnable);
					break;
				case BossStatus.LifeState.Middle:
					action_return = m_ActionDecide.GetActionStateEx (MiddleAction, m_Transform, m_control.Target,m_TargetChangeEnable);
					break;
				case BossStatus.LifeState.Pinch:
					action_return = m_ActionDecide.GetActionStateEx (LastAction, m_Transform, m_control.Target,m_TargetChangeEnable);
					break;
				default:
					action_return = m_ActionDecide.GetActionStateEx (FirstAction, m_Transform, m_control.Target,m_TargetChangeEnable);
					break;
				}
			}
		}
		
		SetActionState( action_return.ActionState, action_return.WeaponGrpNo );
	}
	
	/// <summary>
	/// Also called by boss02chControl in lobby play with a received action code, in which case the
	/// weapon group is -1.
	/// </summary>
	public void SetActionState( int _action, int _weapon = -1 )
	{
		//web通信用
		m_control.WeaponGroupNo = _weapon;
		
		// Any unknown code, including Invalid, queues Idle.
		switch((ActionState)_action)
		{
		case ActionState.Bullet1:
			SetBullet1State();
			break;
		case ActionState.Bullet2:
			SetBullet2State();
			break;
		case ActionState.Approach:
			SetApproachState();
			break;
		case ActionState.ChangeTarget:
			//索敵状態へ
			SetSeachState();
			//ターゲット補充、Interval確認
			m_control.ClearTarget();
			// Starts the 20-second interval before another target change is allowed.
			m_TargetTimer = TARGET_INTERVAL;
			m_TargetChangeEnable = false;
			break;
		default:
			SetIdleState();
			break;
		}
		
	}
	
	//state遷移
	//idle
	private void SetIdleState()
	{
		m_control.SetNextState(boss02chControl.AIState.Idle);
	}
	//バレット１
	private void SetBullet1State()
	{
		m_control.SetNextState(boss02chControl.AIState.Attack_Bullet1);
	}
	//バレット2
	private void SetBullet2State()
	{
		m_control.SetNextState(boss02chControl.AIState.Attack_Bullet2);
	}
	//決め打ち接近
	private void SetApproachState()
	{
		m_control.SetNextState(boss02chControl.AIState.Approach);
	}
	//索敵ステート
	private void SetSeachState()
	{
		m_control.SetNextState(boss02chControl.AIState.Seach);
	}

	//
	//行動list 先読み
	//
	public static void PreLoadActionList()
	{
		//作成
		m_ActionList = new boss02chActionList(BossWepParamCollection.BossRank);
		// The static tables are built using the current boss rank, read at load time.
		FirstAction = m_ActionList.FirstAction;
		MiddleAction = m_ActionList.MiddleAction;
		LastAction = m_ActionList.LastAction;
	}

	public static void UnLoadActionList()
	{
		m_ActionList = null;
		FirstAction = null;
		MiddleAction = null;
		LastAction = null;
	}


}
