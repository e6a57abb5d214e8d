/*
 * Runs the gorilla boss. Awake loads sounds and builds the model, motion and movement controllers.
 * Each frame, Update checks for death, life-stage changes, damage requests and a broken platform;
 * it then dispatches the current AI state handler, advances motion and movement, and in a lobby
 * takes life and trap events from the comm layer and sends position. Idle asks the decide
 * component, or in a lobby the host's latest block, for a state, which arrives through
 * SetNextState. Approach attacks first run toward the target until the distance and angle trigger
 * is met, and CheckNextState then starts the chosen state. m_timer and m_step are reset by
 * SetAIState and drive each state's phases.
 */
using UnityEngine;

//////////////////////////////////////////////////////////////////////////
//ボス01　ゴリラ　制御
//////////////////////////////////////////////////////////////////////////
public class boss01Control : MonoBehaviour
{
	//AI制御type
	public enum AIState
	{
		Idle,
		Wait,
		Run,
		Look,
		Threat,
		Attack_Punch,
		Attack_BodyPress,
		Attack_Gareki,
		Attack_GarekiSimple,
		Attack_Valcan,
		Attack_Missile,
		Attack_RocketPunch,
		Jump_Punch,
		Gimmick_Start,
		Gimmick_Jump,
		Gimmick_End,
		Attack_GimmickBodyPress,
		Down,
		Bind,
		Die,
	}

	//ボスモデルファイルパス
	private const string MODEL_PATH = "Model/Boss/Boss001/boss001";

	//待機トリガー
	private const float IDLE_DISTANCE = 3000.0f;
	/// <summary>
	/// The default trigger pairs a 3000 range with 360 degrees, so any facing passes.
	/// </summary>
	private const float IDLE_ANGLE = 360.0f;
	//パンチトリガー
	private const float PUNCH_DISTANCE = 120.0f;
	/// <summary>
	/// Punch needs to be close (120) and roughly facing the target (within 30 degrees).
	/// </summary>
	private const float PUNCH_ANGLE = 30.0f;
	//ボディプレストリガー
	private const float BODYPRESS_DISTANCE = 400.0f;
	private const float BODYPRESS_ANGLE = 30.0f;
	//射撃トリガー(向きだけ合わせる)
	private const float SHOT_DISTANCE = 3000.0f;
	/// <summary>
	/// Shots accept a long range but need a tight 20-degree facing.
	/// </summary>
	private const float SHOT_ANGLE = 20.0f;

	//ジャンプ初速(cm/s)
	private const float JUMP_SPEED = 600.0f;
	//行動時間
	private const float WAIT_TIME = 2.0f;
	/// <summary>
	/// Seconds spent in threat, minigun fire, missile fire, the rocket-punch return wait and the
	/// body-press landing phase.
	/// </summary>
	private const float THREAT_TIME = 2.0f;
	private const float VALCAN_TIME = 3.0f;
	private const float MISSILE_TIME = 3.0f;
	private const float ROCKET_PUNCH_WAIT_TIME = 2.0f;
	private const float BODYPRESS_LAND_TIME = 1.0f;
	//罠のダウン時間
	private const float TRAP_DOWN_TIME = 3.0f;
	//足場から落ちた時のダウン時間
	private const float DROP_DOWN_TIME = 5.0f;

	//ボス制御move
	public CharacterController m_CharacterController;

	//ボスターゲット選定
	public BossTargetSelect m_targetSelect;
	//ボスstatus
	public BossStatus m_Status;
	//ボス攻撃制御
	public boss01Attack m_Attack;
	public BossAttackData m_bossAttackData;
	//ボスダメージ
	public BossDamage m_BossDamage;
	//ボス状態決定
	public boss01StateDecide m_StateDecide;
	//行動ブロック(通信時)
	public BossStateBlock m_stateBlock;
	//通信
	public BossComm m_BossComm;

	/// <summary>
	/// Run speed and turn rate in degrees per second, passed to MoveToTarget and RotateTowards.
	/// </summary>
	public float m_moveSpeed = 60.0f;
	public float m_rotSpeed = 120.0f;
	/// <summary>
	/// StateRun gives up and returns to Idle after this many seconds without reaching the trigger.
	/// </summary>
	public float m_RunLimitTime = 10.0f;

	//
	//Public Limit
	//
	//ボスモデルcollect
	public CollectNode BossModelNodeCollect{ get{ return m_BossModelNode; } }
	//ターゲット
	public Transform Target{ get { return m_Target; } }
	//モーション管理
	public boss01Motion Motion{ get{ return m_Motion; } }
	//ターゲット選定
	public BossTargetSelect TargetSelect{ get{ return m_targetSelect; } }
	//攻撃情報
	public BossAttackData AttackData{ get{ return m_bossAttackData; } }
	//ギミック管理(マップ側にあるのでインスペクタで設定出来ない)
	public boss01MapGimmickManager GimmickManager{ get{ return boss01MapGimmickManager.instance; } }
	//死亡判定
	public bool isDead{ get { return m_aiState == AIState.Die; } }
	//ライフ状態
	public BossStatus.LifeState LifeState{ get { if( m_Status != null ){ return m_Status.NowState; } return BossStatus.LifeState.First; }}
	//ロビー判定
	public bool isLobby{ get { if( m_BossComm != null ){ return m_BossComm.isLobby; } return false; }}
	//ギミック開始待ち(瓦礫攻撃でギミックが起動した)
	public bool isGimmickStart{ get { return m_GimmickStart; } }
	//ギミック強制開始(ライフ状態の変化で起動した: 終了した足場も選ぶ)
	public bool isGimmickForceStart{ get { return m_GimmickForceStart; } }
	//ロケットパンチが中断された(腕はすぐ戻る)
	public bool isRocketPunchInterrupted{ get { return m_RocketPunchInterrupted; } }
	//WeaponGroupNo 取得時にクリア
	public int WeaponGroupNo
	{
		// Reading consumes the value: the getter returns the stored group and resets it to -1. For
		// example, after set to 2 the first read gives 2 and the next gives -1, so the group
		// applies to a single CheckNextState.
		private get
		{
			int group_no = m_WeaponGroupNo;
			m_WeaponGroupNo = -1;
			return group_no;
		}
		// The setter is public so that an outside component can stage the group for the next
		// action.
		set{ m_WeaponGroupNo = value; }
	}

	private GameObject m_BossModel;								//ボスモデルobject
	private CollectNode m_BossModelNode;						//ボスモデルcollect
	private Transform m_Transform;								//Transform参照
	private Transform m_Target;									//ターゲット
	private BossMoveControl m_MoveControl;						//移動制御
	private boss01Motion m_Motion;								//moton管理

	/// <summary>
	/// m_run_nextState holds the state to start once Idle or Run hands over; CheckNextState resets
	/// it to Idle.
	/// </summary>
	private AIState m_aiState = AIState.Idle;					//AI状態
	private AIState m_run_nextState = AIState.Idle;				//AI次状態
	private float m_timer;										//状態の経過時間
	private float m_idleTime = 0.0f;							//idle時間
	/// <summary>
	/// Phase counter inside the current state handler; SetAIState resets it to 0.
	/// </summary>
	private int m_step;											//状態内の段階
	private int m_WeaponGroupNo = -1;
	/// <summary>
	/// Group captured by CheckNextState and used by all AttackStart calls of the running attack.
	/// </summary>
	private int m_AttackWeaponGroupNo = -1;						//実行中の攻撃の武器グループ

	/// <summary>
	/// Stop distance and angle for StateRun, replaced by SetNextState on each request.
	/// </summary>
	private float m_StartAttackDistance = IDLE_DISTANCE;		//攻撃開始　距離
	private float m_StartAttackAngle = IDLE_ANGLE;				//攻撃開始　角度

	//ジャンプ
	private Vector3 m_JumpMove;

	//ダウン・捕縛
	private bool m_down;
	/// <summary>
	/// m_bind and m_down are requests raised by StartBind and StartDown and consumed later in the
	/// same Update; m_drop selects the drop animations and is cleared when the down ends.
	/// </summary>
	private bool m_bind;
	private bool m_drop;
	private float m_DownTime;

	//ギミック
	private bool m_GimmickStart;
	private bool m_GimmickForceStart;
	/// <summary>
	/// Raised when the life stage changes, and honored in StateIdle only while off a platform with
	/// no gimmick pending.
	/// </summary>
	private bool m_GimmickForceRequest;
	private boss01MapGimmick m_NowGimmick;						//乗っている足場

	//ロケットパンチ
	private bool m_RocketPunchInterrupted;

	//通信
	private BossStateBlock.StateBlockInfo m_blockInfo;

	//
	//function
	//
	void Awake()
	{
		// Released again in OnDestroy.
		SoundManager.instance.Load(SoundGroupID.BOSS000);
		SoundManager.instance.Load(SoundGroupID.BOSS001);

		if( !isLobby )
		{
			// The boss id for weapon parameters is set only outside the lobby.
			BossWepParamCollection.BossID = GameConst.BossType.GORILLA;
		}

		m_Transform = transform;

		//Modelの作成
		m_BossModel = ResourceLoadUtil.Create(MODEL_PATH);
		if( m_BossModel == null ){ Debug.LogError("Boss Model is NULL!! Check Setting Prefab"); }
		// The model is renamed and wrapped for node lookup before any attachment uses it.
		m_BossModel.name = "boss001";
		m_BossModelNode = new CollectNode(m_BossModel);

		//親子付け
		BossUtil.SetAttachGameObject(m_BossModel, this.gameObject);

		// This overwrites any controller assigned in the inspector with the component on this
		// object.
		m_CharacterController = GetComponent<CharacterController>();

		//Motionの設定
		m_Motion = new boss01Motion(m_BossModel.GetComponent<Animation>());
		m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Idle);

		//Move initialize
		m_MoveControl = new BossMoveControl(m_CharacterController, m_Transform);
		// Ground movement, which lets the gravity-driven jumps land.
		m_MoveControl.Flying = false;
	}

	void OnDestroy()
	{
		SoundManager.instance.Release(SoundGroupID.BOSS000);
		SoundManager.instance.Release(SoundGroupID.BOSS001);
	}

	void Start()
	{
		m_MoveControl.MoveVec = Vector3.zero;
		m_MoveControl.Rotate = m_Transform.rotation;

		m_aiState = AIState.Idle;
		m_run_nextState = AIState.Idle;
		// The first decision happens after 2 seconds of idle.
		m_idleTime = 2.0f;

		//通信開始
		if( m_BossComm != null )
		{
			// Initialize, request boss info, then request an action, in that order.
			m_BossComm.Init(this.gameObject);
			m_BossComm.SendRequestBossGorillaInfo();
			m_BossComm.SendRequestAction();
		}

		//ゲージ表示
		if( m_Status != null )
		{
			m_Status.DispGauge = true;
		}
	}

	void Update()
	{
		//lobby状態
		if( m_Status != null )
		{
			// The status component gets the lobby flag on every frame.
			m_Status.isLobby = isLobby;
		}

		//死亡判定
		if( !isDead && m_Status != null && m_Status.NowLife <= 0 )
		{
			// This runs once, because isDead is true from then on.
			SetDieState();
		}

		if( !isDead )
		{
			//ライフ状態が変わったらギミックを強制起動
			if( m_Status != null && m_Status.IsChangeState() )
			{
				// A life-stage change only raises a request; StateIdle turns it into the rubble
				// attack.
				m_GimmickForceRequest = true;
			}

			//押下によるダウン・捕縛
			if( m_BossDamage != null )
			{
				if( m_BossDamage.isDown )
				{
					// Damage-driven downs are never drops, so they are ignored during jump states.
					StartDown( m_BossDamage.DownTime, false );
				}
				if( m_BossDamage.isBind )
				{
					StartBind( m_BossDamage.BindTime );
				}
			}

			//乗っている足場が壊れたら落ちる
			if( m_NowGimmick != null && m_NowGimmick.isEnd && !isJumpState )
			{
				// A broken platform ends the gimmick and forces a 5-second drop down, even
				// mid-air, since drop bypasses the jump check in StartDown.
				EndGimmick();
				StartDown( DROP_DOWN_TIME, true );
			}

			// In a single frame, bind is handled before down.
			if( m_bind )
			{
				m_bind = false;
				ChangeDamageState( AIState.Bind );
			}
			else if( m_down )
			{
				m_down = false;
				ChangeDamageState( AIState.Down );
			}
		}

		//state制御
		switch( m_aiState )
		{
		case AIState.Idle:
			StateIdle();
			break;
		case AIState.Run:
			StateRun();
			break;
		case AIState.Wait:
			StateWait();
			break;
		case AIState.Look:
			StateLook();
			break;
		case AIState.Threat:
			StateThreat();
			break;
		case AIState.Attack_Punch:
			StateAttack_Punch();
			break;
		case AIState.Attack_BodyPress:
		case AIState.Attack_GimmickBodyPress:
			StateAttack_BodyPress();
			break;
		case AIState.Attack_Gareki:
		case AIState.Attack_GarekiSimple:
			StateAttack_Gareki();
			break;
		case AIState.Attack_Valcan:
			StateAttack_Valcan();
			break;
		case AIState.Attack_Missile:
			StateAttack_Missile();
			break;
		case AIState.Attack_RocketPunch:
			StateAttack_RocketPunch();
			break;
		case AIState.Jump_Punch:
			StateJump_Punch();
			break;
		case AIState.Gimmick_Start:
		case AIState.Gimmick_Jump:
		case AIState.Gimmick_End:
			StateGimmickJump();
			break;
		case AIState.Down:
		case AIState.Bind:
			StateDown();
			break;
		case AIState.Die:
			StateDie();
			break;
		}

		//motion更新
		m_Motion.UpdateMotion();

		//move反映
		m_MoveControl.UpdateMove();

		//同期情報の取得および送信
		if( isLobby )
		{
			if( m_Status != null )
			{
				// In the lobby, life values are overwritten from the comm layer on every frame.
				m_Status.NowLife = m_BossComm.HP;
				m_Status.TempLife = m_BossComm.TMPHP;
				m_Status.SetupLife(m_BossComm.MHP);
			}
			// Trap events from the comm layer apply only while not already bound or dead.
			if( m_BossComm.BindTime > 0.0f && isTrapEnable )
			{
				StartBind(m_BossComm.BindTime);
			}
			if( m_BossComm.isDown && isTrapEnable )
			{
				StartDown(TRAP_DOWN_TIME, false);
			}
			m_BossComm.SendPosition(m_Transform.position);
			m_BossComm.SendDistance(m_Transform.position);
		}
	}

	//
	//!次state登録
	//
	public void SetNextState( AIState _state )
	{
		// Records the state to start after any approach and sets where StateRun stops; for
		// example, Attack_Punch stops within 120 at 30 degrees, and Jump_Punch stops within 400.
		m_run_nextState = _state;
		switch( _state )
		{
		case AIState.Attack_Punch:
			SetNextTrigger(PUNCH_DISTANCE, PUNCH_ANGLE);
			break;
		case AIState.Attack_BodyPress:
		case AIState.Jump_Punch:
			SetNextTrigger(BODYPRESS_DISTANCE, BODYPRESS_ANGLE);
			break;
		case AIState.Attack_Valcan:
		case AIState.Attack_Missile:
		case AIState.Attack_RocketPunch:
			SetNextTrigger(SHOT_DISTANCE, SHOT_ANGLE);
			break;
		default:
			SetNextTrigger(IDLE_DISTANCE, IDLE_ANGLE);
			break;
		}
	}

	//
	//ターゲット登録
	//
	public void SetTarget( Transform _target )
	{
		m_Target = _target;
	}

	//捕縛・ダウン出来るか
	private bool isTrapEnable{ get { return m_aiState != AIState.Bind && m_aiState != AIState.Die; } }
	//ジャンプ中の状態か
	private bool isJumpState
	{
		get
		{
			// Gimmick jumps and the gimmick body press count as airborne: StartBind, non-drop
			// StartDown and the broken-platform check are all skipped while in them.
			return m_aiState == AIState.Gimmick_Start || m_aiState == AIState.Gimmick_Jump ||
				m_aiState == AIState.Gimmick_End || m_aiState == AIState.Attack_GimmickBodyPress;
		}
	}
	//移動に向かう状態か
	private bool isApproachState
	{
		get
		{
			// Only these next states make StateIdle run toward the target first.
			return m_run_nextState == AIState.Attack_Punch || m_run_nextState == AIState.Attack_BodyPress ||
				m_run_nextState == AIState.Jump_Punch || m_run_nextState == AIState.Attack_Valcan ||
				m_run_nextState == AIState.Attack_Missile || m_run_nextState == AIState.Attack_RocketPunch;
		}
	}

	//
	//次移行条件
	//
	private void SetNextTrigger( float _start_atk_dist, float _start_atk_angle )
	{
		m_StartAttackDistance = _start_atk_dist;
		m_StartAttackAngle = _start_atk_angle;
	}

	//
	//AIstate遷移
	//
	private void SetAIState( AIState _state )
	{
		// Every state change restarts the state timer and phase.
		m_timer = 0.0f;
		m_step = 0;
		m_aiState = _state;
	}

	//
	//Idleへ
	//
	private void SetIdleState()
	{
		SetAIState(AIState.Idle);
		m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Idle);
	}

	//
	//遷移AIstate判定
	//
	private void CheckNextState()
	{
		// Takes the pending state and weapon group, leaving both cleared. Only missile and rocket
		// punch start attacks here; other states start theirs from their handlers.
		AIState next = m_run_nextState;
		m_run_nextState = AIState.Idle;
		m_AttackWeaponGroupNo = WeaponGroupNo;

		SetAIState(next);
		switch( next )
		{
		case AIState.Wait:
			m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Idle);
			break;
		case AIState.Look:
			m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Look);
			break;
		case AIState.Threat:
			m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Threat_St);
			break;
		case AIState.Attack_Punch:
			m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Punch);
			break;
		case AIState.Attack_BodyPress:
		case AIState.Attack_GimmickBodyPress:
			StartJump( TargetGroundPos, (int)boss01Motion.AnimeRequestState.BodyPress_St );
			break;
		case AIState.Attack_Gareki:
			//瓦礫が落ちるとギミックの足場が上がる
			m_GimmickStart = true;
			// The rubble attack flags that the gimmick has started and raises the platforms
			// through the map manager.
			if( GimmickManager != null )
			{
				GimmickManager.GimmickStart();
			}
			m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.AreaAttack);
			break;
		case AIState.Attack_GarekiSimple:
			m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.AreaAttack);
			break;
		case AIState.Attack_Valcan:
			m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Valcan_St);
			break;
		case AIState.Attack_Missile:
			m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Idle);
			m_Attack.AttackStart((int)boss01Attack.AttackType.MISSILE, m_AttackWeaponGroupNo);
			break;
		case AIState.Attack_RocketPunch:
			m_RocketPunchInterrupted = false;
			m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.RocketPunch_St);
			// Both arms receive half the current clip length as the time argument; for example, a
			// 2-second clip gives 1.0.
			m_Attack.AttackStart((int)boss01Attack.AttackType.ROCKET_PUNCH_L, m_Motion.NowMotion.length * 0.5f, m_AttackWeaponGroupNo);
			m_Attack.AttackStart((int)boss01Attack.AttackType.ROCKET_PUNCH_R, m_Motion.NowMotion.length * 0.5f, m_AttackWeaponGroupNo);
			break;
		case AIState.Jump_Punch:
			StartJump( TargetGroundPos, (int)boss01Motion.AnimeRequestState.Jump_St );
			break;
		case AIState.Gimmick_Start:
			//瓦礫攻撃で上がった足場の中からターゲットから遠い足場へ
			m_GimmickStart = false;
			m_GimmickForceStart = false;
			StartGimmickJump( m_StateDecide.NowGimmick );
			break;
		case AIState.Gimmick_Jump:
			StartGimmickJump( m_StateDecide.GetNextMoveGimmick( m_NowGimmick ) );
			break;
		case AIState.Gimmick_End:
			{
				// Without a platform drop point, the jump lands in place.
				Vector3 dest = m_Transform.position;
				if( m_NowGimmick != null && m_NowGimmick.GimmickDropPos != null )
				{
					dest = m_NowGimmick.GimmickDropPos.position;
				}
				StartJump( dest, (int)boss01Motion.AnimeRequestState.Jump_St );
			}
			break;
		default:
			// Any other state, including Idle, Run, Down, Bind and Die, falls back to Idle.
			SetIdleState();
			break;
		}
	}

	//ターゲットの足元(いなければ今の位置)
	private Vector3 TargetGroundPos
	{
		get
		{
			// The height is flattened to 0 so that jumps target ground level.
			Vector3 pos = ( m_Target != null ) ? m_Target.position : m_Transform.position;
			pos.y = 0.0f;
			return pos;
		}
	}

	//攻撃状態の遷移時強制クリア
	private void AttackClear()
	{
		if( m_Attack != null )
		{
			m_Attack.AttackEnd();
		}
	}

	//!停止state
	void StateIdle()
	{
		m_timer += Time.deltaTime;
		// Wait out the post-action idle time before deciding.
		if( m_timer <= m_idleTime )
		{
			return;
		}

		// Cleared so that only a state requested during this frame's decision counts.
		m_run_nextState = AIState.Idle;
		if( isLobby )
		{
			//ホストが決めた行動
			if( m_stateBlock != null )
			{
				m_blockInfo = m_stateBlock.LatestBlock;
				// A negative state number means the host has no action queued.
				if( m_blockInfo != null && m_blockInfo.StateNo >= 0 )
				{
					m_StateDecide.SetActionState(m_blockInfo.StateNo, m_blockInfo.WeaponGrpNo);
					PlayerControl p = BossUtil.GetCommNoPlayer(m_blockInfo.TargetNo);
					if( p != null )
					{
						SetTarget(p.transform);
					}
				}
			}
		}
		else
		{
			// A forced gimmick is started only when not on a platform and no rubble gimmick is
			// pending; otherwise normal decision runs.
			if( m_GimmickForceRequest && m_NowGimmick == null && !m_GimmickStart )
			{
				//ライフ状態の変化で瓦礫攻撃からギミックを起動する
				m_GimmickForceRequest = false;
				m_GimmickForceStart = true;
				m_StateDecide.SetActionState((int)boss01StateDecide.ActionState.Gareki);
			}
			else
			{
				m_StateDecide.StateDecide();
			}
			PlayerControl p = m_StateDecide.AttackTarget;
			if( p != null )
			{
				SetTarget(p.transform);
			}
		}

		if( m_run_nextState == AIState.Idle )
		{
			// With no choice, the timer keeps growing past the idle time, so a decision is tried
			// every frame.
			return;
		}
		m_idleTime = 0.0f;

		//足場の上では歩かない
		if( isApproachState && m_Target != null && m_NowGimmick == null )
		{
			// On a platform the boss never runs and starts the attack in place.
			SetAIState(AIState.Run);
			m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Run);
		}
		else
		{
			CheckNextState();
		}
	}

	//!移動
	void StateRun()
	{
		m_timer += Time.deltaTime;
		// A lost target or a run longer than m_RunLimitTime returns to Idle and drops the pending
		// state.
		if( m_Target == null || m_timer > m_RunLimitTime )
		{
			m_run_nextState = AIState.Idle;
			SetIdleState();
			return;
		}

		// MoveToTarget returns true once the target is within the stop distance and angle set by
		// SetNextState.
		bool is_end = m_MoveControl.MoveToTarget(m_Target, m_Target.position, m_moveSpeed, m_rotSpeed, m_StartAttackDistance, m_StartAttackAngle);
		if( is_end )
		{
			CheckNextState();
		}
	}

	//!様子見
	void StateWait()
	{
		m_timer += Time.deltaTime;
		if( m_timer > WAIT_TIME )
		{
			SetIdleState();
		}
	}

	//!見回し(終わるとIdleモーションにつながる)
	void StateLook()
	{
		// The look motion returns to idle by itself; its arrival ends the state.
		if( m_Motion.NowState == (int)boss01Motion.AnimeState.Idle )
		{
			SetIdleState();
		}
	}

	//!威嚇
	void StateThreat()
	{
		m_timer += Time.deltaTime;
		switch( m_step )
		{
		// Step 0 holds the threat motion for 2 seconds, then plays the end motion, and Idle
		// follows once the idle motion state is reached.
		case 0:
			if( m_timer > THREAT_TIME )
			{
				m_step++;
				m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Threat_End);
			}
			break;
		default:
			if( m_Motion.NowState == (int)boss01Motion.AnimeState.Idle )
			{
				SetIdleState();
			}
			break;
		}
	}

	//!パンチ連打
	void StateAttack_Punch()
	{
		// The motion stopping ends the punches, clears the attacks and returns to Idle.
		if( !m_Motion.isPlaying )
		{
			AttackClear();
			SetIdleState();
			return;
		}
		if( m_step == 0 )
		{
			m_step++;
			//モーションの中で左右２回ずつ
			float length = m_Motion.NowMotion.length;
			// Four hits at 20, 40, 60 and 80 percent of the clip; a 2.5-second clip gives 0.5,
			// 1.0, 1.5 and 2.0.
			m_Attack.AttackStart((int)boss01Attack.AttackType.PUNCH_COMBO1_L, length * 0.2f, m_AttackWeaponGroupNo);
			m_Attack.AttackStart((int)boss01Attack.AttackType.PUNCH_COMBO1_R, length * 0.4f, m_AttackWeaponGroupNo);
			m_Attack.AttackStart((int)boss01Attack.AttackType.PUNCH_COMBO2_L, length * 0.6f, m_AttackWeaponGroupNo);
			m_Attack.AttackStart((int)boss01Attack.AttackType.PUNCH_COMBO2_R, length * 0.8f, m_AttackWeaponGroupNo);
		}
	}

	//!ボディプレス(ギミックの足場からも)
	void StateAttack_BodyPress()
	{
		m_timer += Time.deltaTime;
		switch( m_step )
		{
		case 0:
			//着地でプレス
			if( UpdateJump() )
			{
				// Landing starts the press hit, a camera shake, and a fresh timer for the 1-second
				// landing phase.
				m_step++;
				m_timer = 0.0f;
				m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.BodyPress_Down);
				m_Attack.AttackStart((int)boss01Attack.AttackType.BODY_PRESS, m_AttackWeaponGroupNo);
				BossUtil.CameraShake(0.5f);
				// The gimmick variant jumped off a platform, so landing ends the gimmick.
				if( m_aiState == AIState.Attack_GimmickBodyPress )
				{
					//足場から降りたのでギミック終了
					EndGimmick();
				}
			}
			break;
		case 1:
			if( m_timer > BODYPRESS_LAND_TIME )
			{
				m_step++;
				// Attacks are cleared before the end motion, and Idle waits for that motion to
				// stop.
				AttackClear();
				m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.BodyPress_End);
			}
			break;
		default:
			if( !m_Motion.isPlaying )
			{
				SetIdleState();
			}
			break;
		}
	}

	//!瓦礫落とし
	void StateAttack_Gareki()
	{
		if( !m_Motion.isPlaying )
		{
			AttackClear();
			SetIdleState();
			return;
		}
		if( m_step == 0 )
		{
			m_step++;
			m_Attack.AttackStart((int)boss01Attack.AttackType.GAREKI, m_Motion.NowMotion.length * 0.5f, m_AttackWeaponGroupNo);
		}
	}

	//!バルカン
	void StateAttack_Valcan()
	{
		m_timer += Time.deltaTime;
		switch( m_step )
		{
		case 0:
			// The boss keeps turning toward the target while spinning up; fire starts when the
			// loop motion state is reached.
			m_MoveControl.Rotate = Quaternion.RotateTowards(m_Transform.rotation, TargetRotate, m_rotSpeed * Time.deltaTime);
			if( m_Motion.NowState == (int)boss01Motion.AnimeState.Valcan_Lp )
			{
				m_step++;
				m_timer = 0.0f;
				m_Attack.AttackStart((int)boss01Attack.AttackType.VALCAN, m_AttackWeaponGroupNo);
			}
			break;
		case 1:
			m_MoveControl.Rotate = Quaternion.RotateTowards(m_Transform.rotation, TargetRotate, m_rotSpeed * Time.deltaTime);
			// After 3 seconds of fire it stops and plays the end motion, and Idle follows at the
			// minigun idle motion state.
			if( m_timer > VALCAN_TIME )
			{
				m_step++;
				AttackClear();
				m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Valcan_End);
			}
			break;
		default:
			if( m_Motion.NowState == (int)boss01Motion.AnimeState.Valcan_Idle )
			{
				SetIdleState();
			}
			break;
		}
	}

	//!ミサイル
	void StateAttack_Missile()
	{
		m_timer += Time.deltaTime;
		// Missiles were started in CheckNextState; this state only turns toward the target for 3
		// seconds.
		m_MoveControl.Rotate = Quaternion.RotateTowards(m_Transform.rotation, TargetRotate, m_rotSpeed * Time.deltaTime);
		if( m_timer > MISSILE_TIME )
		{
			AttackClear();
			SetIdleState();
		}
	}

	//!ロケットパンチ
	void StateAttack_RocketPunch()
	{
		m_timer += Time.deltaTime;
		switch( m_step )
		{
		case 0:
			// The arms finish when the end motion is playing and at least 2 seconds have passed;
			// then attacks are cleared and the wake-up motion plays.
			m_MoveControl.Rotate = Quaternion.RotateTowards(m_Transform.rotation, TargetRotate, m_rotSpeed * Time.deltaTime);
			//撃ち終わったら腕が戻るのを待つ
			if( m_Motion.NowState == (int)boss01Motion.AnimeState.RocketPunch_End && m_timer > ROCKET_PUNCH_WAIT_TIME )
			{
				m_step++;
				AttackClear();
				m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.LastRocketPunch_WakeUp);
			}
			break;
		default:
			if( !m_Motion.isPlaying )
			{
				SetIdleState();
			}
			break;
		}
	}

	//!ジャンプして着地攻撃
	void StateJump_Punch()
	{
		switch( m_step )
		{
		case 0:
			// Landing triggers the land attack and a camera shake; the attack is cleared once the
			// end motion stops.
			if( UpdateJump() )
			{
				m_step++;
				m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Jump_End);
				m_Attack.AttackStart((int)boss01Attack.AttackType.JUMP_LAND, m_AttackWeaponGroupNo);
				BossUtil.CameraShake(0.5f);
			}
			break;
		default:
			if( !m_Motion.isPlaying )
			{
				AttackClear();
				SetIdleState();
			}
			break;
		}
	}

	//!ギミックの足場への飛び移り・足場から降りる
	void StateGimmickJump()
	{
		switch( m_step )
		{
		case 0:
			if( UpdateJump() )
			{
				m_step++;
				m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Jump_End);
				// Only the jump down from a platform ends the gimmick; jumps between platforms
				// keep it.
				if( m_aiState == AIState.Gimmick_End )
				{
					EndGimmick();
				}
			}
			break;
		default:
			if( !m_Motion.isPlaying )
			{
				SetIdleState();
			}
			break;
		}
	}

	//!ダウン・捕縛
	void StateDown()
	{
		m_timer += Time.deltaTime;
		switch( m_step )
		{
		case 0:
			// Waits m_DownTime seconds, then plays bind, drop or normal recovery, checked in that
			// order.
			if( m_timer > m_DownTime )
			{
				m_step++;
				if( m_aiState == AIState.Bind )
				{
					m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Bind_WakeUp);
				}
				else if( m_drop )
				{
					m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Drop_WakeUp);
				}
				else
				{
					m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Down_End);
				}
			}
			break;
		default:
			if( !m_Motion.isPlaying )
			{
				// The drop flag is cleared only when recovery finishes.
				m_drop = false;
				SetIdleState();
			}
			break;
		}
	}

	//!死亡
	void StateDie()
	{
		// Stage notification fires once, after the final die motion has stopped.
		if( m_step == 0 && m_Motion.NowState == (int)boss01Motion.AnimeState.Die_End && !m_Motion.isPlaying )
		{
			m_step++;
			if( StageStatic.instance != null )
			{
				StageStatic.instance.OnBossDestroy();
			}
		}
	}

	//
	//死亡判定
	//
	private void SetDieState()
	{
		// Attacks, the rocket punch and any platform gimmick are ended before entering Die, and
		// the target is dropped.
		AttackClear();
		InterruptRocketPunch();
		if( m_NowGimmick != null || m_GimmickStart )
		{
			EndGimmick();
		}
		m_MoveControl.Flying = false;
		m_Target = null;

		SetAIState(AIState.Die);
		m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Die_St);

		if( StageStatic.instance != null )
		{
			StageStatic.instance.OnBossDeadMotionStart();
			// Bullets are cleared with the tag argument shown, once the death motion starts.
			StageStatic.instance.DestroyAllAbortBullet("Untagged");
		}
	}

	//
	//ダウン・捕縛へ(ジャンプ中は着地を待つ)
	//
	private void ChangeDamageState( AIState _state )
	{
		// Starts bind or down immediately and discards any pending next state; the start motion
		// follows bind, then drop, then normal.
		AttackClear();
		InterruptRocketPunch();
		m_run_nextState = AIState.Idle;
		SetAIState(_state);
		if( _state == AIState.Bind )
		{
			m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Bind_St);
		}
		else if( m_drop )
		{
			m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Drop_St);
		}
		else
		{
			m_Motion.SetAnimation((int)boss01Motion.AnimeRequestState.Down_St);
		}
	}

	private void StartDown( float _time, bool _drop )
	{
		// During jump states only a drop is accepted; the time overwrites any earlier pending
		// request.
		if( isJumpState && !_drop )
		{
			return;
		}
		m_down = true;
		m_drop = _drop;
		m_DownTime = _time;
	}

	private void StartBind( float _time )
	{
		// Bind is ignored in every jump state, and drop does not override that.
		if( isJumpState )
		{
			return;
		}
		m_bind = true;
		m_DownTime = _time;
	}

	//ロケットパンチ中に行動が変わったら腕を戻す
	private void InterruptRocketPunch()
	{
		// This flag is only ever set here; it is reset when a new rocket punch starts in
		// CheckNextState.
		if( m_aiState == AIState.Attack_RocketPunch )
		{
			m_RocketPunchInterrupted = true;
		}
	}

	//
	//ジャンプ
	//
	private void StartJump( Vector3 _dest, int _request )
	{
		// A symmetric jump spends 2·JUMP_SPEED/GRAVITY seconds in the air, and spreading the
		// horizontal offset over that time lands at the destination on level ground. For example,
		// with GRAVITY 1200 the air time is 1.0 s, so a 600 offset moves at 600 per second.
		Vector3 vec = _dest - m_Transform.position;
		vec.y = 0.0f;
		float air_time = 2.0f * JUMP_SPEED / BossMoveControl.GRAVITY;
		m_JumpMove = vec / air_time;
		// For near-zero offsets the facing is left unchanged.
		if( vec.magnitude > 1.0f )
		{
			m_MoveControl.Rotate = MathUtil.GetTargetCircleRotate(m_Transform.position, _dest);
		}
		m_MoveControl.SpeedY = JUMP_SPEED;
		m_Motion.SetAnimation(_request);
	}

	//着地したらtrue
	private bool UpdateJump()
	{
		// A landing counts only when falling or stopped and grounded; until then the horizontal
		// jump velocity is reapplied each frame.
		if( m_MoveControl.SpeedY <= 0.0f && m_MoveControl.isGround )
		{
			return true;
		}
		m_MoveControl.MoveVec = m_JumpMove;
		return false;
	}

	//ギミックの足場へ飛び移る
	private void StartGimmickJump( boss01MapGimmick _gimmick )
	{
		// No platform to jump to ends the gimmick and returns to Idle.
		if( _gimmick == null )
		{
			//乗れる足場がない
			EndGimmick();
			SetIdleState();
			return;
		}
		// The platform is recorded before the jump, so its breaking can drop the boss mid-jump.
		m_NowGimmick = _gimmick;
		StartJump( _gimmick.transform.position, (int)boss01Motion.AnimeRequestState.Jump_St );
	}

	//ギミック終了(足場を下げる)
	private void EndGimmick()
	{
		// Clears local flags, lowers the platforms, tells the decide component, and in a lobby
		// notifies the other players.
		m_NowGimmick = null;
		m_GimmickStart = false;
		m_GimmickForceStart = false;
		if( GimmickManager != null )
		{
			GimmickManager.GimmickEnd();
		}
		m_StateDecide.GimmickEnd();

		if( isLobby )
		{
			BossCommGorilla comm_gorilla = m_BossComm.CommUnq as BossCommGorilla;
			if( comm_gorilla != null )
			{
				comm_gorilla.SendGimmickEnd();
			}
		}
	}

	//ターゲットへの水平回転
	private Quaternion TargetRotate
	{
		get
		{
			// With no target, the current rotation is kept.
			if( m_Target == null )
			{
				return m_Transform.rotation;
			}
			return MathUtil.GetTargetCircleRotate(m_Transform.position, m_Target.position);
		}
	}

	//idle時間セット(攻撃後の硬直)
	void SetIdleTime( BossWeponSkillParam _skill_param )
	{
		// The wait applies the next time Idle runs, because StateIdle resets it only after
		// choosing a new state.
		m_idleTime = _skill_param.afterSkillWait;
	}
}
