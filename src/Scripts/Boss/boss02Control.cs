/*
 * Drives the worm boss as a per-frame state machine. Update runs the handler for the current
 * AIState, applies movement and motion, and then checks in priority order for death, a life-stage
 * change, or a trap bind or down. From Idle, the state decider sets m_run_nextState through
 * SetNextState; in the lobby the server's action number does this through BossComm. SetNextState
 * also chooses the distance and angle at which Run hands over to CheckNextState, which starts the
 * attack, wait, child placement or child collection. Most action states go back to Idle when their
 * motion stops. In the lobby, life comes from BossComm and the position is sent back every frame.
 */
using UnityEngine;

//////////////////////////////////////////////////////////////////////////
//ボス02　ワーム　制御
//////////////////////////////////////////////////////////////////////////
public class boss02Control : MonoBehaviour
{
	//AI制御type
	public enum AIState
	{
		Idle,
		Seach,
		Run,
		Damage,
		Down,
		Die,
		Wait,
		ChildSet,
		ChildCollect,
		Attack_Tackle1,
		Attack_Tackle2,
		Attack_Gatling1,
		Attack_Gatling2,
		Attack_Gatling3,
		Attack_Gatling4,
		Attack_Gatling5,
		Attack_Beam,
	}

	//ボスモデルファイルパス
	private const string MODEL_PATH = "Model/Boss/Boss002/boss002";

	//子機
	private const int CHILD_NUM = 3;								//子機の数
	private const string CHILD_MOVE_NODE = "Boss002chSeachMoveNodes_";	//子機の移動path name(A,B,C)
	private const float CHILD_SET_SPACE = 100.0f;					//子機の配置間隔

	//待機トリガー
	private const float IDLE_DISTANCE = 3000.0f;
	/// <summary>
	/// MoveToTarget compares the facing error with half of this angle, so 360 accepts any facing
	/// and only the 3000 unit distance matters.
	/// </summary>
	private const float IDLE_ANGLE = 360.0f;

	//体当たりトリガー
	private const float TACKLE_DISTANCE = 200.0f;
	/// <summary>
	/// With half the angle as the limit, a tackle needs the target under 200 units away and within
	/// 10 degrees of forward.
	/// </summary>
	private const float TACKLE_ANGLE = 20.0f;

	//ガトリングトリガー
	private const float GATLING_DISTANCE = 400.0f;
	private const float GATLING_ANGLE = 20.0f;

	//ビームトリガー
	private const float BEAM_DISTANCE = 600.0f;
	private const float BEAM_ANGLE = 10.0f;

	//ダウン時間(ライフ状態の変化時)
	private const float DOWN_TIME = 5.0f;

	//ボス制御move
	public CharacterController m_CharacterController;

	//ボスターゲット選定
	public BossTargetSelect m_targetSelect;
	//ボスstatus
	public BossStatus m_Status;
	//ボスダメージ
	public BossDamage m_BossDamage;
	//BossComm
	public BossComm m_BossComm;

	//ボス状態決定
	public boss02StateDecide m_StateDecide;
	//ボス攻撃
	public boss02Attack m_Attack;

	public float m_moveSpeed = 100.0f;
	public float m_tackleSpeed = 400.0f;
	public float m_rotSpeed = 90.0f;
	public float m_RunLimitTime = 10.0f;

	//子機prefab
	public GameObject m_ChildPrefab;

	//コアボム
	public GameObject m_CoreBombPrefab;				//コアボムprefab
	public Transform m_CoreBombPos;					//コアボムspawnPos
	public float m_CoreBombMoveSpeed = 50.0f;		//コアボム　移動速度
	public float m_CoreJumpY = 100.0f;				//コアボム　ジャンプ速度

	//ロックオブジェクト生成(体が地上に出ている間ロックできる)
	public boss02LockObjCreate[] m_LockObjCreate;
	public string[] m_LockNodeName;					//監視するモデルのノード名

	//移動の煙
	public boss02WalkSmoke m_WalkSmoke;

	//影オブジェクト
	public GameObject m_BossShadowPrefab;

	//
	//Public Limit
	//
	//ターゲット
	public Transform Target{ get { return m_Target; } }
	//ターゲットプレイヤー
	public PlayerControl TargetPlayer{ get { return m_TargetPlayer; } }
	//ライフ状態
	public BossStatus.LifeState LifeState{ get { if( m_Status != null ){ return m_Status.NowState; } return BossStatus.LifeState.First; }}
	//WeaponGroupNo 取得時にクリア
	public int WeaponGroupNo
	{
		// Reading returns the stored group number and resets it to -1, so each value set by the
		// decider is used by at most one attack start, and a second read gives -1.
		private get
		{
			int group_no = m_WeaponGroupNo;
			m_WeaponGroupNo = -1;
			return group_no;
		}
		set{ m_WeaponGroupNo = value; }
	}

	private GameObject m_BossModel;								//ボスモデルobject
	private CollectNode m_BossModelNode;						//ボスモデルcollect

	private Transform m_Target;									//ターゲット
	private PlayerControl m_TargetPlayer;						//ターゲットプレイヤー

	private Transform m_Transform;								//Transform参照

	private float m_StartAttackDistance = IDLE_DISTANCE;		//攻撃開始　距離
	private float m_StartAttackAngle = IDLE_ANGLE;				//攻撃開始　角度

	private BossMoveControl m_MoveControl;						//移動制御
	private boss02Motion m_Motion;								//motion管理
	private AIState m_aiState = AIState.Idle;					//AI状態
	private AIState m_run_nextState = AIState.Idle;				//AI次状態
	private float m_timer;										//時間
	private float m_downTime = 0.0f;							//ダウン時間
	private bool m_DieFlg = false;								//die判定
	private bool m_DestroyEnd = false;							//撃破通知済み
	private int m_WeaponGroupNo = -1;							//WeaponGroupNo

	private boss02chCollection m_boss02chCollection;			//子機collect

	//ロビー判定
	bool isLobby{ get { if( m_BossComm != null ){ return m_BossComm.isLobby; } return false; }}

	//
	//function
	//
	void Awake()
	{
		SoundManager.instance.Load(SoundGroupID.BOSS000);
		SoundManager.instance.Load(SoundGroupID.BOSS002);
		// Outside the lobby, the shared weapon parameter lookup is pointed at the worm during
		// Awake, before any Start method such as boss02Attack's loads weapon rows.
		if( !isLobby )
		{
			//ロビーではない場合はワーム固定
			BossWepParamCollection.BossID = GameConst.BossType.WORM;
		}

		m_Transform = transform;

		//Modelの作成
		m_BossModel = ResourceLoadUtil.Create(MODEL_PATH);
		if( m_BossModel == null ){ Debug.LogError("Boss Model is NULL!! Check Setting Prefab"); }
		m_BossModel.name = "boss002";
		m_BossModelNode = new CollectNode(m_BossModel);

		//親子付け
		BossUtil.SetAttachGameObject(m_BossModel, this.gameObject);

		//Motionの設定
		Animation animation = m_BossModel.GetComponent<Animation>();
		m_Motion = new boss02Motion(animation);
		if( m_WalkSmoke != null ){ m_WalkSmoke.Init(animation); }

		//Move initialize
		m_MoveControl = new BossMoveControl(m_CharacterController, m_Transform);
		m_MoveControl.Flying = false;

		// Every damage event is routed to DamageProc, which lets a trap bomb make the boss flinch.
		if( m_BossDamage != null ){ m_BossDamage.DelegateProc = DamageProc; }
	}

	void OnDestroy()
	{
		SoundManager.instance.Release(SoundGroupID.BOSS000);
		SoundManager.instance.Release(SoundGroupID.BOSS002);
	}

	void Start()
	{
		// The child collection singleton may not exist yet. Update repeats this lookup on every
		// frame while it is null.
		m_boss02chCollection = boss02chCollection.instance;

		//ロックオブジェクトの監視ノード
		if( m_LockObjCreate != null && m_LockNodeName != null )
		{
			// Creators and node names are paired by index, stopping at the end of the shorter
			// array.
			for( int i = 0; i < m_LockObjCreate.Length && i < m_LockNodeName.Length; i++ )
			{
				boss02LockObjCreate.InitWatchTransform( m_BossModelNode.GetNode(m_LockNodeName[i]), m_LockObjCreate[i] );
			}
		}

		//shadow作成
		if( m_BossShadowPrefab != null )
		{
			GameObject shadow_obj = Object.Instantiate( m_BossShadowPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
			if( shadow_obj != null )
			{
				Shadow shadow = shadow_obj.GetComponent<Shadow>();
				if( shadow != null ){ shadow.Init( this.gameObject, 2.0f, 1500.0f, new Vector3(4.0f,1.0f,4.0f) ); }
			}
		}

		//座標反映
		m_MoveControl.MoveVec = Vector3.zero;
		// Rotate is seeded from the current transform because UpdateMove writes Rotate back to the
		// transform on every frame.
		m_MoveControl.Rotate = m_Transform.rotation;

		m_aiState = AIState.Idle;
		m_run_nextState = AIState.Idle;
		m_DieFlg = false;

		//ブロードキャスト
		if( m_BossComm != null )
		{
			m_BossComm.Init(this.gameObject);
			m_BossComm.SendRequestBossWormInfo();
			m_BossComm.SendRequestAction();
		}

		//ゲージOn
		if( m_Status != null ){ m_Status.DispGauge = true; }

		m_Motion.SetAnimation((int)boss02Motion.AnimeRequestState.Idle);
	}

	void Update()
	{
		if( m_Status != null )
		{
			m_Status.isLobby = isLobby;
		}
		if( m_boss02chCollection == null )
		{
			m_boss02chCollection = boss02chCollection.instance;
		}

		//ロビー時はサーバーのライフ
		if( isLobby && m_Status != null )
		{
			// In the lobby, the server's values overwrite the local life on every frame before the
			// state logic runs.
			m_Status.NowLife = m_BossComm.HP;
			m_Status.TempLife = m_BossComm.TMPHP;
			m_Status.SetupLife(m_BossComm.MHP);
		}

		//state制御
		switch( m_aiState )
		{
		case AIState.Idle:				StateIdle();			break;
		case AIState.Seach:				StateSeach();			break;
		case AIState.Run:				StateRun();				break;
		case AIState.Damage:			StateMotionEnd();		break;
		case AIState.Down:				StateDown();			break;
		case AIState.Die:				StateDie();				break;
		case AIState.Wait:				StateMotionEnd();		break;
		case AIState.ChildSet:			StateMotionEnd();		break;
		case AIState.ChildCollect:		StateMotionEnd();		break;
		case AIState.Attack_Tackle1:
		case AIState.Attack_Tackle2:	StateTackle();			break;
		// Gatling and beam states fall here, so like Wait and the child states they end when their
		// motion stops playing.
		default:						StateMotionEnd();		break;
		}

		//move反映
		m_MoveControl.UpdateMove();

		//motion更新
		m_Motion.UpdateMotion();

		//死亡判定
		if( m_Status != null && m_Status.NowLife <= 0 )
		{
			// Death outranks a down. Once NowLife reaches 0, m_DieFlg stays set and SetDieState is
			// called on every frame, but it returns early after the first call.
			m_DieFlg = true;
		}
		if( m_DieFlg )
		{
			SetDieState();
		}
		//ライフ状態の変化でダウン(コアが出る)
		else if( m_Status != null && m_Status.IsChangeState() )
		{
			// A life-stage change forces a 5 second down and drops a core bomb. If there is no
			// such change, a trap bind is checked before a plain trap down.
			StartDown(DOWN_TIME);
		}
		//トラップによるダウン・捕縛
		else if( m_BossDamage != null )
		{
			if( m_BossDamage.isBind ){ StartDown(m_BossDamage.BindTime); }
			else if( m_BossDamage.isDown ){ StartDown(m_BossDamage.DownTime); }
		}

		if( isLobby )
		{
			m_BossComm.SendPosition(m_Transform.position);
			m_BossComm.SendDistance(m_Transform.position);
		}
	}

	//
	//!次state登録
	//
	public void SetNextState(AIState _state)
	{
		// Only records the next state. The switch picks the range and angle that Run must reach
		// before CheckNextState starts it; for example, Attack_Beam needs the target within 600
		// units and 5 degrees of forward.
		m_run_nextState = _state;
		switch(_state)
		{
		case AIState.Attack_Tackle1:
		case AIState.Attack_Tackle2:
			SetNextTrigger(TACKLE_DISTANCE,TACKLE_ANGLE);
			break;
		case AIState.Attack_Gatling1:
		case AIState.Attack_Gatling2:
		case AIState.Attack_Gatling3:
		case AIState.Attack_Gatling4:
		case AIState.Attack_Gatling5:
			SetNextTrigger(GATLING_DISTANCE,GATLING_ANGLE);
			break;
		case AIState.Attack_Beam:
			SetNextTrigger(BEAM_DISTANCE,BEAM_ANGLE);
			break;
		default:
			SetNextTrigger(IDLE_DISTANCE,IDLE_ANGLE);
			break;
		}
	}

	//
	//ターゲット　クリア
	//
	public void ClearTarget()
	{
		m_Target = null;
	}

	//
	//ターゲット登録
	//
	private void SetTarget(PlayerControl _player)
	{
		m_TargetPlayer = _player;
		m_Target = (_player != null) ? _player.transform : null;
	}

	private void SetNextTrigger(float _start_atk_dist,float _start_atk_angle)
	{
		m_StartAttackDistance = _start_atk_dist;
		m_StartAttackAngle = _start_atk_angle;
	}

	private void SetAIState(AIState _state, boss02Motion.AnimeRequestState _anime)
	{
		//前の攻撃は終わる
		if( m_Attack != null && m_Attack.isAttack ){ m_Attack.AttackEnd(); }
		// Any running attack is ended first, and the timer is reset, so Run's time limit and
		// Down's duration both count from the state change.
		m_timer = 0.0f;
		m_aiState = _state;
		m_Motion.SetAnimation((int)_anime);
	}

	//
	//!停止state
	//
	void StateIdle()
	{
		if( isLobby )
		{
			// In the lobby nothing happens until the server has sent an action update with a
			// positive action number.
			if( !m_BossComm.isActionUpdate || m_BossComm.ActionNo <= 0 ){ return; }
			SetTarget( BossUtil.GetCommNoPlayer(m_BossComm.TargetNo) );
			m_StateDecide.SetActionState(m_BossComm.ActionNo);
		}
		else
		{
			m_StateDecide.StateDecide();
		}

		// Seach and Idle switch at once. Wait, ChildSet and ChildCollect start where the boss
		// stands, and every attack state goes through Run first so the boss can close the
		// distance.
		switch( m_run_nextState )
		{
		case AIState.Seach:
			SetAIState(AIState.Seach, boss02Motion.AnimeRequestState.Idle);
			break;
		case AIState.Idle:
			SetAIState(AIState.Idle, boss02Motion.AnimeRequestState.Idle);
			break;
		case AIState.Wait:
		case AIState.ChildSet:
		case AIState.ChildCollect:
			CheckNextState();
			break;
		default:
			//ターゲットへ移動してから攻撃
			SetAIState(AIState.Run, boss02Motion.AnimeRequestState.Run);
			break;
		}
	}

	//! 索敵state
	void StateSeach()
	{
		PlayerControl select_target = null;
		if( isLobby )
		{
			select_target = BossUtil.GetCommNoPlayer(m_BossComm.TargetNo);
		}
		else if( m_targetSelect != null )
		{
			//前のターゲット以外(いなければ前のターゲット)
			select_target = m_targetSelect.GetTargetOmitPlayer( m_Transform.position, BossTargetSelect.SelectType.MaxDamage1, m_TargetPlayer );
		}
		if( select_target != null )
		{
			SetTarget(select_target);
			SetAIState(AIState.Idle, boss02Motion.AnimeRequestState.Idle);
		}
	}

	//!移動
	void StateRun()
	{
		m_timer += Time.deltaTime;
		// If the target is lost, or the run lasts longer than m_RunLimitTime, the boss returns to
		// Idle without attacking.
		if( m_Target == null || m_timer > m_RunLimitTime )
		{
			SetAIState(AIState.Idle, boss02Motion.AnimeRequestState.Idle);
			return;
		}

		bool is_end = m_MoveControl.MoveToTarget(m_Target,m_Target.position,m_moveSpeed,m_rotSpeed,m_StartAttackDistance,m_StartAttackAngle);
		if( is_end )
		{
			CheckNextState();
		}
	}

	//
	//遷移AIstate判定
	//
	private void CheckNextState()
	{
		// The pending state is taken and reset to Idle before dispatching, so each decided action
		// starts only once.
		AIState next = m_run_nextState;
		m_run_nextState = AIState.Idle;
		switch( next )
		{
		case AIState.Attack_Tackle1:
		case AIState.Attack_Tackle2:
			SetAIState(next, boss02Motion.AnimeRequestState.Tackle);
			StartAttack(boss02Attack.AttackType.Tackle);
			break;
		case AIState.Attack_Gatling1:
		case AIState.Attack_Gatling2:
		case AIState.Attack_Gatling3:
		case AIState.Attack_Gatling4:
		case AIState.Attack_Gatling5:
			SetAIState(next, boss02Motion.AnimeRequestState.Gatling_St);
			StartAttack(boss02Attack.AttackType.Gatling);
			break;
		case AIState.Attack_Beam:
			SetAIState(next, boss02Motion.AnimeRequestState.Beam_St);
			StartAttack(boss02Attack.AttackType.Beam);
			break;
		case AIState.Wait:
			SetAIState(next, boss02Motion.AnimeRequestState.WaitUp_St);
			break;
		case AIState.ChildSet:
			SetAIState(next, boss02Motion.AnimeRequestState.ChildSet_Stup);
			CreateChild();
			break;
		case AIState.ChildCollect:
			SetAIState(next, boss02Motion.AnimeRequestState.ChildCollect_St);
			CollectChild();
			break;
		default:
			SetAIState(AIState.Idle, boss02Motion.AnimeRequestState.Idle);
			break;
		}
	}

	//攻撃開始(決まった行動の武器グループで)
	private void StartAttack(boss02Attack.AttackType _type)
	{
		// The WeaponGroupNo getter clears the stored group, so each attack start uses the group
		// chosen for this action.
		if( m_Attack != null ){ m_Attack.AttackStart((int)_type, WeaponGroupNo); }
	}

	//!体当たり
	void StateTackle()
	{
		// Forward velocity is set on every frame because UpdateMove zeroes MoveVec after applying
		// it. At the default 400 units/s the boss keeps charging until the tackle motion ends.
		m_MoveControl.MoveVec = m_Transform.forward * m_tackleSpeed;
		StateMotionEnd();
	}

	//!モーション終了でidleへ
	void StateMotionEnd()
	{
		if( m_Motion.isPlaying == false )
		{
			SetAIState(AIState.Idle, boss02Motion.AnimeRequestState.Idle);
		}
	}

	//!ダウン
	void StateDown()
	{
		m_timer += Time.deltaTime;
		if( m_timer > m_downTime )
		{
			SetAIState(AIState.Idle, boss02Motion.AnimeRequestState.Idle);
		}
	}

	//!死亡　モーション終了で撃破
	void StateDie()
	{
		// m_DestroyEnd makes the stage notification happen once, after the death motion has
		// stopped.
		if( !m_DestroyEnd && m_Motion.isPlaying == false )
		{
			m_DestroyEnd = true;
			if( StageStatic.instance != null )
			{
				StageStatic.instance.OnBossDestroy();
			}
		}
	}

	//ダウン(コアを出す)
	private void StartDown(float _time)
	{
		// A down is ignored once the boss is dying.
		if( m_aiState == AIState.Die ){ return; }
		m_downTime = _time;
		SetAIState(AIState.Down, boss02Motion.AnimeRequestState.Down_St);
		CreateCoreBomb();
	}

	//死亡
	private void SetDieState()
	{
		if( m_aiState == AIState.Die ){ return; }
		SetAIState(AIState.Die, boss02Motion.AnimeRequestState.Die_Stup);
		SetTarget(null);

		//子機は最終コアボムを出して死亡
		if( m_boss02chCollection != null )
		{
			m_boss02chCollection.CreateLastCoreBomb();
			m_boss02chCollection.AllChildDie();
		}
	}

	//コアボム生成
	private void CreateCoreBomb()
	{
		if( m_CoreBombPrefab == null ){ return; }
		// Falls back to the boss's position when no spawn point is set. The bomb is launched along
		// the boss's forward at m_CoreBombMoveSpeed, with m_CoreJumpY as its jump value.
		Vector3 pos = (m_CoreBombPos != null) ? m_CoreBombPos.position : m_Transform.position;
		GameObject core_obj = Object.Instantiate( m_CoreBombPrefab, pos, Quaternion.identity ) as GameObject;
		if( core_obj != null )
		{
			boss02CoreBomb core_bomb = core_obj.GetComponent<boss02CoreBomb>();
			if( core_bomb != null )
			{
				core_bomb.Init( m_Transform.forward * m_CoreBombMoveSpeed, m_CoreJumpY );
			}
		}
	}

	//子機生成(プレイヤーのいないエリアへ)
	private void CreateChild()
	{
		if( m_ChildPrefab == null ){ return; }
		Vector3 pos = m_Transform.position;
		BossAreaNodeCollection area = BossAreaNodeCollection.instance;
		// If there is no area data, or the decider's area index is out of range, the children are
		// placed around the boss itself.
		if( area != null && area.AreaNodeArray != null && m_StateDecide.SetChildAreaNo < area.AreaNodeArray.Length )
		{
			pos = area.AreaNodeArray[m_StateDecide.SetChildAreaNo].AreaTransform.position;
		}
		for( int i = 0; i < CHILD_NUM; i++ )
		{
			// Children sit evenly on a circle of radius 100 around the centre; with 3 children,
			// that is at 0, 120 and 240 degrees of yaw.
			Vector3 child_pos = pos + Quaternion.Euler(0.0f, 360.0f * i / CHILD_NUM, 0.0f) * Vector3.forward * CHILD_SET_SPACE;
			GameObject child_obj = Object.Instantiate( m_ChildPrefab, child_pos, Quaternion.identity ) as GameObject;
			boss02chControl child = (child_obj != null) ? child_obj.GetComponent<boss02chControl>() : null;
			if( child == null ){ continue; }
			// Each child gets its own path name suffix: A, B and C for indices 0 to 2.
			child.MoveNodeString = CHILD_MOVE_NODE + (char)('A' + i);
			if( m_BossComm != null ){ child.Init( i, m_BossComm ); }
		}
	}

	//死んだ子機の回収
	private void CollectChild()
	{
		boss02chControl child = m_StateDecide.CollectChild;
		if( child != null )
		{
			child.SetCollectState( m_Transform );
		}
	}

	//ダメージ毎
	private void DamageProc(ShotHitInfo _info)
	{
		//爆弾でひるむ
		if( _info.damageType == WeaponParam.DamageType.TRAP_BOMB &&
			m_aiState != AIState.Die && m_aiState != AIState.Down && m_aiState != AIState.Damage )
		{
			// Only trap bombs cause a flinch, and never while dying, down or already flinching, so
			// a flinch cannot cut a down short.
			SetAIState(AIState.Damage, boss02Motion.AnimeRequestState.Damage_St);
		}
	}
}
