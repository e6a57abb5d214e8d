/*
 * Runs one child unit of boss 02 as a per-frame state machine. Update dispatches on m_aiState to a
 * State* method, then pulls the unit down when it is high, applies movement, advances the motion
 * and checks for death. Start registers the unit with the shared boss02chCollection, aims it at
 * the nearest node of its move path and enters InitMove. When it arrives, CheckNextState switches
 * to the queued next state. In Idle, boss02chStateDecide picks an action and calls SetNextState,
 * which stores the next state plus the distance and angle triggers that StateRun later passes to
 * BossMoveControl.MoveToTarget. In lobby play the action, target number, HP and search flag come
 * from received packets instead of the local decider, and position, distance, alive and
 * search-wait data are sent every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//////////////////////////////////////////////////////////////////////////
//ボス02　クラッシャー子　制御
//////////////////////////////////////////////////////////////////////////
public class boss02chControl : MonoBehaviour
{
	//AI制御type
	public enum AIState
	{
		/// <summary>
		/// InitMove shares StateRun with Run, but it has no time limit and moves at m_moveSpeed
		/// instead of m_approachSpeed.
		/// </summary>
		InitMove,		
		Idle,
		/// <summary>
		/// Seach wanders along the move path until it finds a player that no other living child
		/// already targets.
		/// </summary>
		Seach,
		Run,
		Damage,
		Die,
		Approach,
		/// <summary>
		/// Collect moves toward a flattened point taken from a worm transform, and deletes this
		/// unit once it is within 10 units.
		/// </summary>
		Collect,
		Attack_Bullet1,
		Attack_Bullet2,
	}

	//AI次state
	private enum BindState
	{
		BindStart,
		BindEnd
	}

	//索敵state
	private enum SeachState
	{
		/// <summary>
		/// StateSeach alternates between these phases: it moves for 3 seconds, then holds for 0.5
		/// seconds.
		/// </summary>
		SeachMove,
		SeachWait,
	}

	//ボスモデルファイルパス
	private const string MODEL_PATH = "Model/Boss/Boss002/boss002ch";

	//待機トリガー
	private const float IDLE_DISTANCE = 3000.0f;
	/// <summary>
	/// Each distance/angle pair below is handed to SetNextTrigger and ends up as the arrival
	/// condition passed to MoveToTarget.
	/// </summary>
	private const float IDLE_ANGLE = 360.0f;

	//初期移動トリガー
	private const float INITMOVE_DISTANCE = 70.0f;
	private const float INITMOVE_ANGLE = 360.0f;

	//バレットトリガー
	private const float BULLET1_DISTANCE = 160.0f;
	/// <summary>
	/// BULLET1_DISTANCE is also the horizontal range inside which StateApproach stops turning
	/// toward its target.
	/// </summary>
	private const float BULLET1_ANGLE = 10.0f;
	private const float BULLET2_DISTANCE = 160.0f;
	private const float BULLET2_ANGLE = 10.0f;

	//接近トリガー
	private const float APPROACH_DISTANCE = 3000.0f;
	private const float APPROACH_ANGLE = 360.0f;

	//static
	static private GameObject m_ModelPrefab = null;	//ボスモデルhandle

	//ボス制御move
	public CharacterController m_CharacterController;
	
	//ボスitem生成
	public BossItemGenerator m_ItemGenerater;					
	//ボスターゲット選定
	public BossTargetSelect m_targetSelect;						//ボスターゲット選定
	//ボスstatus
	public BossStatus m_Status;									//ボスステータス

	//ボス攻撃制御
	public boss02chAttack m_Attack;								//ボス攻撃制御
	public BossAttackData m_bossAttackData;						//ブレス攻撃

	/// <summary>
	/// Used only in InitMove and Seach; see the MoveSpeed property.
	/// </summary>
	public float m_moveSpeed = 50.0f;
	/// <summary>
	/// Used in every other moving state, i.e. Run and Approach.
	/// </summary>
	public float m_approachSpeed = 200.0f;
	public float m_rotSpeed = 90.0f;
	/// <summary>
	/// Seconds a Run may last before StateRun gives up and returns to Idle; InitMove is exempt.
	/// </summary>
	public float m_RunLimitTime = 10.0f;

	//ボス状態決定
	public boss02chStateDecide m_StateDecide;

	/// <summary>
	/// Removed from the camera lock list and destroyed when the unit dies.
	/// </summary>
	public GameObject m_lockObject;

	//コア影オブジェクト
	public GameObject m_BossShadowPrefab;

	//
	//Public Limit
	//
	//ボスモデルcollect
	public CollectNode BossModelNodeCollect{ get{ return m_BossModelNode; } }
	//ボスモデル
	public GameObject BossModel{ get{ return m_BossModel; } }
	//ターゲット
	public Transform Target{ get { return m_Target; } }
	//ターゲットプレイヤー
	public PlayerControl TargetPlayer{ get { return m_TargetPlayer; } }
	//モーション管理
	public boss02chMotion Motion{ get{ return m_Motion; } }
	//ターゲット選定
	public BossTargetSelect TargetSelect{ get{ return m_targetSelect; } }
	//攻撃情報
	public BossAttackData AttackData{ get{ return m_bossAttackData; } }
	//死亡判定
	public bool isDead{ get { return m_aiState==AIState.Die; } }
	//comm no
	public int CommNo{ get{ return m_comm_no; } }
	//アクセサー
	public BossStatus.LifeState LifeState{ get { if( m_Status != null ){ return m_Status.NowState; } return BossStatus.LifeState.First; }}
	//移動path name
	public string MoveNodeString{ set{ m_MoveNodeString = value; } }
	//WeaponGroupNo 取得時にクリア
	public int WeaponGroupNo
	{
		// Reading resets the stored value to -1, so a group number is consumed by exactly one
		// AttackStart; a second read returns -1.
		private get
		{
			int group_no = m_WeaponGroupNo;
			m_WeaponGroupNo = -1;
			return group_no;
		}
		set{ m_WeaponGroupNo = value; }
	}
	
	//移動ノード
	private GameObject m_BossModel;								//ボスモデルobject
	private CollectNode m_BossModelNode;						//ボスモデルcollect
	
	private Transform m_Target;									//ターゲット
	private UnityEngine.Vector3 m_target_pos = UnityEngine.Vector3.zero;	//ターゲット位置	
	private PlayerControl m_TargetPlayer;						//ターゲットプレイヤー
	
	private Transform m_Transform;								//Transform参照

	/// <summary>
	/// These are overwritten by SetNextTrigger; the 60/90 values only hold until Start sets the
	/// InitMove trigger.
	/// </summary>
	private float m_StartAttackDistance = 60.0f;				//攻撃開始　距離
	private float m_StartAttackAngle = 90.0f;					//攻撃開始　角度

	private BossMoveNode m_MoveNode;							//移動経路　node
	private BossMoveControl m_MoveControl;						//移動制御

	private boss02chMotion m_Motion;							//moton管理
	private AIState m_aiState = AIState.Idle;					//AI状態
	private AIState m_old_aiState = AIState.Idle;				//AI前回状態
	/// <summary>
	/// The state to enter once the current Run or InitMove arrives; CheckNextState consumes it and
	/// resets it to Idle.
	/// </summary>
	private AIState m_run_nextState = AIState.Idle;				//AI次状態
	/// <summary>
	/// SetAIState zeroes this timer; Idle, Run and Approach each count it up against their own
	/// limits.
	/// </summary>
	private float m_timer;										//時間
	/// <summary>
	/// In Seach this counts down, and the next waypoint is looked up each time it drops below zero.
	/// Because SetAIState zeroes it, the lookup happens on the first Seach frame.
	/// </summary>
	private float m_RunTimer = 0.0f;							//移動monitor時間
	/// <summary>
	/// Minimum time to stay in Idle before a new action is chosen; SetIdleTime sets it and
	/// StateIdle clears it when an action is taken.
	/// </summary>
	private float m_idleTime = 0.0f;							//idle時間
	/// <summary>
	/// Gates both the damage transition and the die transition; it is cleared once dying starts, so
	/// neither can run again.
	/// </summary>
	private bool m_SetDamageMotion = true;						//ダメージmotion
	private bool m_DieFlg = false;								//die判定
	
	private BossNodeLeaf m_StartNodeLeaf = null;				//初期位置node

	private boss02chCollection m_boss02Collection;				//前面ガードCollect
	private Shadow m_shadow_obj;					//shadow
	
	private Transform m_WormTransform = null;	//巻き取るTransform

	//移動経路
	private string m_MoveNodeString = "Boss002chSeachMoveNodes_A";		//移動path name

	private SeachState m_seachState = SeachState.SeachMove;		//索敵状態
	private float  m_seachTime;									//索敵時間
	private float  m_accelTime;									//加速時間

	private int m_WeaponGroupNo = -1;		//WeaponGroupNo

	//----comm
	private int m_target_no = -1;				//target no
	/// <summary>
	/// An action code: received from the network in lobby play, or copied from m_run_nextState when
	/// deciding locally. StateIdle only acts while it is above 0.
	/// </summary>
	private int m_comm_action = -1;				//action
	private int m_comm_no;						//通信用no
	/// <summary>
	/// True when the received target number equals this client's CommNo; only then is this unit's
	/// position sent.
	/// </summary>
	private bool m_isTarget;
	private int m_comm_seach;

	private BossComm m_BossComm;				//BossComm
	private BossCommWorm m_comm_unq;			//BossCommWorm

	//ロビー判定
	bool isLobby{ get { if( m_BossComm != null ){ return m_BossComm.isLobby; } return false; }}

	//
	//function
	//
	void Awake()
	{
		SoundManager.instance.Load(SoundGroupID.BOSS000);
		SoundManager.instance.Load(SoundGroupID.BOSS002);

		//Reference
		m_Transform = transform;
		
		//Modelの作成
		if (m_ModelPrefab != null)
		{
			// A cached prefab is instantiated directly; otherwise the model is loaded by path each
			// time.
			m_BossModel = PrefabCreate.Create(m_ModelPrefab);
		}
		else
		{
			m_BossModel = ResourceLoadUtil.Create(MODEL_PATH);
		}
		if( m_BossModel == null ){ Debug.LogError("Boss Model is NULL!! Check Setting Prefab"); }
		m_BossModel.name = "boss002ch";

		m_BossModelNode = new CollectNode(m_BossModel);		//移動ノード作成

		//親子付け
		BossUtil.SetAttachGameObject(m_BossModel, this.gameObject);	

		//Motionの設定
		m_Motion = new boss02chMotion(this.gameObject.GetComponentInChildren<Animation>());

		//Move initialize
		m_MoveControl = new BossMoveControl(m_CharacterController, m_Transform);
		//bind用にままの状態
		m_MoveControl.Flying = true;
	}

	// Use this for initialization
	void Start () 
	{
		//--------------------------------------
		//任意変数
		//--------------------------------------
		//Collect
		m_boss02Collection = boss02chCollection.instance;
		if( m_boss02Collection != null )
		{
			// Registering here lets other children check this unit's TargetPlayer while they
			// search.
			m_boss02Collection.AddBoss02Child( this );
		}

		//移動node　collect
		if( BossMoveNodeCollection.instance != null )
		{	m_MoveNode = BossMoveNodeCollection.instance.GetBossMoveNode( m_MoveNodeString );	}

		//移動ノード初期設定
		if( m_MoveNode != null )
		{
			// The path node nearest the spawn position becomes the InitMove destination.
			int near_no = m_MoveNode.GetNearNodeNo(m_Transform.position );
			m_StartNodeLeaf = m_MoveNode[near_no];
		}

		//shadow作成
		if( m_BossShadowPrefab != null )
		{
			GameObject shadow_obj = UnityEngine.Object.Instantiate( m_BossShadowPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
			if( shadow_obj != null )
			{
				m_shadow_obj = shadow_obj.GetComponent<Shadow>();
				if( m_shadow_obj != null ){ m_shadow_obj.Init( this.gameObject, 2.0f, 200.0f, new Vector3(1.0f,1.0f,1.0f) ); }
			}
		}

		//座標反映
		m_MoveControl.MoveVec = Vector3.zero;
		// The move controller starts at rest, holding the current facing.
		m_MoveControl.Rotate = m_Transform.rotation;

		m_old_aiState = m_aiState = AIState.Idle;
		m_run_nextState = AIState.Idle;

		m_SetDamageMotion = true;

		m_DieFlg = false;			

		m_Target = m_StartNodeLeaf.transform;

		SetNextState( AIState.Idle );
		// Must come after SetNextState, which has just set the 3000/360 Idle triggers; this
		// overwrites them with the 70-unit InitMove trigger.
		SetNextTrigger(INITMOVE_DISTANCE,INITMOVE_ANGLE);
		SetAIState(AIState.InitMove);
		m_Motion.SetAnimation((int)boss02chMotion.AnimeRequestState.Run);

	}
	
	// Update is called once per frame
	void Update () 
	{
		//lobby状態
		if( m_Status != null )
		{
			// The lobby flag is mirrored into the status every frame.
			m_Status.isLobby = isLobby;
		}

		//state制御
		switch(m_aiState)
		{
		case AIState.Idle:
			StateIdle();
			break;
		case AIState.Seach:
			StateSeach();
			break;
		case AIState.Run:
		// InitMove and Run share one handler; StateRun tells them apart by m_aiState.
		case AIState.InitMove:
			StateRun();
			break;
		case AIState.Damage:
			StateDamage();
			break;
		case AIState.Die:
			StateDie();
			break;
		case AIState.Approach:
			StateApproach();
			break;
		case AIState.Collect:
			StateCollect();
			break;
		case AIState.Attack_Bullet1:
		case AIState.Attack_Bullet2:
			StateAttack_Bullet();
			break;
		}
		//浮いている時の、地面に引っ付く処理
		if( m_Transform.position.y > 25.0f )
		{
			// Subtracted once per frame rather than scaled by deltaTime, so the downward pull
			// depends on frame rate.
			m_MoveControl.MoveVecY -= 5.0f;
		}
		//move反映
		m_MoveControl.UpdateMove();

		//motion更新
		m_Motion.UpdateMotion();

		//死亡判定
		if(m_Status != null && m_Status.NowLife <= 0 )
		{
			// Death is detected from HP each frame, including HP that arrived over the network.
			m_DieFlg = true;
		}
		if(m_DieFlg != false)
		{
			// SetDieState does nothing once the state is Die or m_SetDamageMotion is false, so
			// calling it every frame is harmless.
			SetDieState();
		}

		//ロビー時
		if( isLobby == true )
		{
			//受け
			BossUnqWormRecv worm_recv_unq = m_BossComm.GetUnqWormRecv();
			if( null != worm_recv_unq )
			{
				//ボス子受信後処理
				BossUnqWormRecv.BossWormChildRecvInfo recv = null; 
				// The packet data for this child is looked up by its comm number.
				if( true == worm_recv_unq.ChildInfo( m_comm_no, out recv ) && null != recv )
				{
					if( this.m_target_no != recv.target_chk_in_no )
					{
						this.m_target_no = recv.target_chk_in_no; 
					}
					//ターゲットチェック
					m_isTarget = ( this.m_target_no == this.m_BossComm.CommNo );

					//HP
					if( null != this.m_Status && 0 <= recv.hp )
					{
						// Negative HP values in the packet are ignored.
						m_Status.NowLife = recv.hp;
					}
					
					//索敵
					this.m_comm_seach = recv.seach;

					//アクション
					if( 0 != recv.action )
					{
						// An action of 0 is ignored, so the last non-zero action stays in place
						// for StateIdle.
						this.m_comm_action = recv.action;
					}
				}
			}

			//送り
			if( null != m_comm_unq )
			{
				//現在位置
				if( true == m_isTarget )
				{
					m_comm_unq.SendWormChildPosition( m_comm_no, m_Transform.position );
				}

				//距離
				m_comm_unq.SendWormChildDistance( m_comm_no, m_Transform.position );

				//生存
				if( null != GameComm.instance )
				{
					m_comm_unq.SendWormChildAlive( m_comm_no, GameComm.instance.IsHost() );
					//索敵
					int is_seach = 0 != 0 ? 1 : 0;
					if( AIState.Seach == m_aiState && SeachState.SeachWait == m_seachState )
					{
						is_seach = 1;
					}
					m_comm_unq.SendWormSeachWait( m_comm_no, GameComm.instance.IsHost(), is_seach );	
				}
			}
			else
			{
				//handle
				m_comm_unq = m_BossComm.CommUnq as BossCommWorm;
			}

		}
	}


	//
	//comm
	//
	public void Init( int _no, BossComm _comm )
	{
		//param
		m_comm_no = _no;
		m_BossComm = _comm;
		// Init must run before lobby behaviour starts: it supplies the comm number used in every
		// send and receive, and the BossComm that makes isLobby true.
		m_comm_unq = m_BossComm.CommUnq as BossCommWorm;	//BossCommWorm
	}


	//
	//削除
	//
	public void Delete()
	{
		//collectから削除
		if( m_boss02Collection != null ) m_boss02Collection.DelBoss02Child(this);

		//shadow削除
		if( m_shadow_obj != null ) UnityEngine.Object.Destroy( m_shadow_obj.gameObject );
		//削除
		UnityEngine.Object.Destroy( this.gameObject );
	}
	
	//
	//!状態管理
	//
	public void SetCollectState( Transform _worm_trans )
	{
		m_WormTransform = _worm_trans;
		// Y is flattened to 0; StateCollect compares horizontal distance to this point and moves
		// toward it.
		m_CollectPos = new Vector3( m_WormTransform.position.x , 0, m_WormTransform.position.z );
		SetAIState(AIState.Collect);
	}

	//
	//!次state登録
	//
	public void SetNextState(AIState _state)
	{
		// Stores the state to enter after the next Run, and picks the arrival trigger for it.
		m_run_nextState = _state;
		switch(_state)
		{
		case AIState.Idle:
			SetNextTrigger(IDLE_DISTANCE,IDLE_ANGLE);
			break;
		case AIState.Attack_Bullet1:
			SetNextTrigger(BULLET1_DISTANCE,BULLET1_ANGLE);
			break;
		case AIState.Attack_Bullet2:
			SetNextTrigger(BULLET2_DISTANCE,BULLET2_ANGLE);
			break;
		case AIState.Approach:
			SetNextTrigger(APPROACH_DISTANCE,APPROACH_ANGLE);
			break;
		default:
			// Any other state, for example Seach from ChangeTarget, logs a warning and uses the
			// wide Idle trigger.
			DebugUtil.LogWarningZalvolio("SetNext None");
			SetNextTrigger(IDLE_DISTANCE,IDLE_ANGLE);
			break;
		}
	}
	//
	//ターゲット登録
	//
	public void SetTarget(Transform _target)
	{
		m_Target = _target;
		// The target position is sampled now; StateRun and StateApproach refresh it each frame.
		m_target_pos = _target.position;
	}

	/// <summary>
	/// In lobby play, takes the player whose comm number matches the received target number.
	/// Locally, it reuses the current m_TargetPlayer. Returns false when neither yields a player.
	/// </summary>
	private bool CheckSetTarget()
	{
		bool result = false;
		if( isLobby == true )
		{
			PlayerControl target_player = BossUtil.GetCommNoPlayer( m_target_no );
			if(target_player != null)
			{
				result = true;
				m_TargetPlayer = target_player;
				SetTarget( target_player.transform );
			}
		}
		else
		{
			if(m_TargetPlayer != null)
			{
				result = true;
				SetTarget( m_TargetPlayer.transform );
			}
		}
		return result;
	}

	//
	//ターゲット　クリア
	//
	public void ClearTarget()
	{
		// Only the transform is cleared; m_TargetPlayer is kept, so CheckSetTarget can restore it.
		m_Target = null;
	}
	//
	//次移行条件
	//
	private void SetNextTrigger(float _start_atk_dist,float _start_atk_angle)
	{
		m_StartAttackDistance = _start_atk_dist;
		m_StartAttackAngle = _start_atk_angle;
	}
	//
	//AIstate遷移
	//
	private void SetAIState(AIState _state)
	{
		// Both timers are reset even when the state does not change, so re-entering a state
		// restarts its timing. m_old_aiState only changes on a real transition.
		m_timer = 0;

		m_RunTimer = 0;					//移動monitor時間

		if(m_aiState == _state)		//同じならreturn
		{
			return;
		}
		
		//前回state
		m_old_aiState = m_aiState;		

		//更新
		m_aiState = _state;
	}
	//
	//遷移AIstate判定
	//
	private void CheckNextState()
	{
		// Approach and the bullet attacks get their own animation. Every other queued state, such
		// as Idle or Seach, is forced to Idle.
		switch(m_run_nextState)
		{
		case AIState.Approach:
			m_Motion.SetAnimation((int)boss02chMotion.AnimeRequestState.Run);
			break;
		case AIState.Attack_Bullet1:
		case AIState.Attack_Bullet2:
			m_Motion.SetAnimation((int)boss02chMotion.AnimeRequestState.Bullet);
			break;
		default:
			m_run_nextState = AIState.Idle;
			m_Motion.SetAnimation((int)boss02chMotion.AnimeRequestState.Idle);
			break;

		}

		SetAIState(m_run_nextState);
		m_run_nextState = AIState.Idle;
	}	

	//
	//攻撃状態の遷移時強制クリア
	//
	void AttackClear()
	{
		if( m_Attack != null )
		{
			// Ends any running attack so it cannot continue into damage or death.
			m_Attack.AttackEnd();
		}
	}
	//
	//死亡判定
	//
	void SetDieState()
	{
		if( m_aiState != AIState.Die && m_SetDamageMotion == true)
		{
			//遷移強制攻撃停止
			AttackClear();

			//遷移タイミング押し戻し 
			m_SetDamageMotion = false;

			//重力with移動床縁切り
			m_MoveControl.SpeedY = 100.0f;
			m_MoveControl.Flying = false;
			
			//ターゲットクリア
			m_TargetPlayer = null;
			
			//カメラターゲット削除
			BossUtil.EraseCameraLockObject( m_lockObject ); 
			//カメラロック削除
			UnityEngine.Object.Destroy( m_lockObject );

			//状態更新
			SetAIState(AIState.Die);
			// StateDie switches to Die_End once the unit is on the ground.
			m_Motion.SetAnimation((int)boss02chMotion.AnimeRequestState.Die_St);
		}
	}

	
	//
	//state
	//
	//!停止state
	void StateIdle()
	{
		m_timer += Time.deltaTime;	

		// Nothing is decided until m_idleTime has passed; it is zero unless SetIdleTime set it.
		if( m_timer > m_idleTime )
		{
			if( isLobby != true )
			{
				m_StateDecide.StateDecide();
				// In local play the chosen state's enum value becomes the action code. Every
				// queued state except InitMove (value 0) is above 0, so even an Idle decision
				// leads on to Run toward the target.
				m_comm_action = (int)m_run_nextState;
			}
			
			if( m_comm_action > 0 )
			{
				//Idle解除
				this.m_idleTime = 0.0f;
				bool is_state_change = true;

				//現在のstate更新
				if( isLobby == true )
				{
					// Converts the received action code into m_run_nextState through the same
					// mapping the local decider uses.
					m_StateDecide.SetActionState( m_comm_action );
				}
				
				//索敵
				if( m_run_nextState == AIState.Seach )
				{
					m_seachTime = m_accelTime = 0.0f;			//!索敵時間更新
					SetAIState( AIState.Seach );
					m_Motion.SetAnimation((int)boss02chMotion.AnimeRequestState.Run);
					return;
				}
				else
				{
					// Without a usable target, the unit stays in Idle; SetAIState still restarts
					// the idle timer.
					is_state_change = CheckSetTarget();
					if( is_state_change == true )
					{
						SetAIState( AIState.Run );
						m_Motion.SetAnimation((int)boss02chMotion.AnimeRequestState.Run);
					}
					else
					{
						SetAIState( AIState.Idle );
						m_Motion.SetAnimation((int)boss02chMotion.AnimeRequestState.Idle);
					}
				}
			}
		}
	}

	//!ダメージ回避
	void StateDamage()
	{
		//!ビヘイビアツリーに入らない処理
		//ダメージモーションヒット→解除の流れ
		if( m_Motion.isPlaying == false )
		{
			// The previous animation request is captured before ResetState, so it can be restored
			// afterwards.
			int old_request_anime = m_Motion.OldRequestState;
			
			m_Motion.ResetState();
	
			// Any previous state other than Idle or Run (for example Seach, Approach or an attack)
			// resumes as Idle instead of being restored.
			if(this.isOldStateAttack == true)
			{
				//攻撃状態からkeep
				SetAIState(AIState.Idle);
				m_Motion.SetAnimation((int)boss02chMotion.AnimeRequestState.Idle);
			}
			else
			{
				//待機状態からkeep
				SetAIState(m_old_aiState);
				m_Motion.SetAnimation(old_request_anime);
			}
		}
	}


	bool isGround{ get { return m_MoveControl.isGround; }}
	bool isAttack{ get { return (m_Attack != null && m_Attack.isAttack == true); }}
	/// <summary>
	/// True for any previous state other than Idle or Run, including Seach, Approach, Collect and
	/// InitMove.
	/// </summary>
	bool isOldStateAttack{ get { return ( m_old_aiState != AIState.Idle && m_old_aiState != AIState.Run ); }}

	//!死亡
	void StateDie()
	{
		// Keeps damage blocked while dying; SetDieState also checks this flag.
		m_SetDamageMotion = false;		//ダメージ解除
		if( isGround )
		{
			m_Motion.SetAnimation((int)boss02chMotion.AnimeRequestState.Die_End);
		}
	}


	float RunLimitTime{ get{ return m_RunLimitTime; }}
	float MoveSpeed{ get
	{
		if( m_aiState == AIState.InitMove || m_aiState == AIState.Seach )
		{
			return m_moveSpeed;		//移動速度
		}
		else
		{
			return m_approachSpeed;	//接近速度
		}
	}}
	float RotSpeed{ get{ return m_rotSpeed; }}		//回転速度

	//!移動
	void StateRun()
	{
		// With no target, the queued state is entered immediately without moving.
		if( m_Target == null )
		{
			CheckNextState();

			//終了
			return;
		}

		//移動時間監視
		m_timer += Time.deltaTime;

		//初期移動以外は時間制限
		if(
			m_aiState != AIState.InitMove ||
			m_Target == null
		)
		{
			// Example: with m_RunLimitTime at 10, a Run still unfinished after 10 seconds drops
			// back to Idle. An InitMove skips this check entirely.
			if( 
				m_timer > this.RunLimitTime ||
				m_Target == null
			)
			{
				SetAIState(AIState.Idle);
				m_Motion.SetAnimation((int)boss02chMotion.AnimeRequestState.Idle);
				return;
			}
		}
		m_target_pos = m_Target.position;

		//移動制御
		bool is_end = m_MoveControl.MoveToTarget(m_Target,m_target_pos,this.MoveSpeed,this.RotSpeed,m_StartAttackDistance,m_StartAttackAngle);
		if(is_end == true)
		{
			//ターゲットクリア
			if(m_aiState == AIState.InitMove) { ClearTarget(); }
			//次の按配
			CheckNextState();
		}
	}
	//! 索敵state
	void StateSeach()
	{
		//target選択
		if( isLobby == true )
		{
			// In lobby play, a positive received search value ends the search and returns the unit
			// to Idle.
			if( this.m_comm_seach > 0 )
			{
				//idleへ
				SetAIState(AIState.Idle);
				m_Motion.SetAnimation((int)boss02chMotion.AnimeRequestState.Idle);
				return;
			}
		}
		else
		{
			if(m_targetSelect != null)
			{
				//オーバーラップ制限
				float distance = (m_seachState==SeachState.SeachMove)?150.0f:200.0f;
				PlayerControl select_target = m_targetSelect.GetDistTarget( 
					this.m_Transform.position, 0.0f, distance, BossTargetSelect.SelectType.MinDist, null );
	
				if( select_target != null )
				{
					// If another living child already targets the nearest player, this unit keeps
					// searching instead of doubling up on that player.
					bool is_target_over = false;
					if( m_boss02Collection != null )
					{
						FlexArray<boss02chControl> list = m_boss02Collection.boss02chObjAll;
						foreach( boss02chControl boss_child in list )
						{
							if( object.ReferenceEquals( boss_child, this ) ){ continue; }
							if( boss_child.isDead ){ continue; }
							if( object.ReferenceEquals( boss_child.TargetPlayer, select_target ) )
							{
								is_target_over = true;
								break;
							}
						}
					}
					
					if( false == is_target_over  )
					{
						// The unit locks onto the player and idles; the next Idle decision runs
						// toward that player.
						m_TargetPlayer = select_target;
						SetTarget(select_target.transform);
						SetAIState(AIState.Idle);
						m_Motion.SetAnimation((int)boss02chMotion.AnimeRequestState.Idle);
						return;
					}
				}
			}
		}
		//次経路
		m_RunTimer -= Time.deltaTime;
		if( m_RunTimer < 0.0f )
		{
			// Example: the nearest node is looked up every 0.3 seconds, and that node's second
			// link becomes the next waypoint, if one is set.
			m_RunTimer = 0.3f;	

			//次経路正しい時
			if( m_MoveNode != null )
			{
				int near_no = m_MoveNode.GetNearNodeNo(m_Transform.position );
				if( m_MoveNode[near_no].LinkNodes[1] != null )
				{
					//次のnodeへ
					m_target_pos = m_MoveNode[near_no].LinkNodes[1].transform.position;
				}
			}
		}
		switch( m_seachState )
		{
		case SeachState.SeachMove:
			//加速UpdateTimer
			m_accelTime += Time.deltaTime;
			// InverseLerp clamps to 0..1, so speed ramps up over one second; at 0.5 seconds the
			// unit moves at half speed.
			float accel_pos_move = Mathf.InverseLerp(0.0f, 1.0f, m_accelTime );

			//移動制御
			Vector3 move = m_Transform.forward * this.MoveSpeed * accel_pos_move;
			float rot_speed = RotSpeed;

			//回転
			Quaternion target_rot = MathUtil.GetTargetCircleRotate( m_Transform.position, m_target_pos );
			m_MoveControl.MoveVec = move;
			m_MoveControl.Rotate = Quaternion.RotateTowards( m_Transform.rotation, target_rot, rot_speed * Time.deltaTime );

			//移行時間
			m_seachTime += Time.deltaTime;
			// After 3 seconds of moving, the unit holds still for 0.5 seconds.
			if( m_seachTime > 3.0f )
			{
				//!Interval取得
				m_seachTime = 0.0f;
				m_seachState = SeachState.SeachWait;
			}
			break;
		case SeachState.SeachWait:
			m_seachTime += Time.deltaTime;
			if( m_seachTime > 0.5f )
			{
				// Both timers restart, so each move phase accelerates from zero again.
				m_seachTime = m_accelTime = 0.0f;			//!索敵時間更新
				m_seachState = SeachState.SeachMove;
			}
			break;
		}

	}
	//! 接近検討
	void StateApproach()
	{
		//移動時間監視
		m_timer += Time.deltaTime;

		//既定接近時間外
		if(
			m_timer > 3.0f ||			
			m_Target == null
		)
		{
			SetAIState(AIState.Idle);
			m_Motion.SetAnimation((int)boss02chMotion.AnimeRequestState.Idle);
			return;
		}

		//移動制御
		m_target_pos = m_Target.position;

		// Moves along the current facing at m_approachSpeed rather than straight at the target.
		Vector3 move = m_Transform.forward * this.MoveSpeed ;
		float rot_speed = RotSpeed;

		//回転
		//水平面
		Quaternion target_rot = MathUtil.GetTargetCircleRotate( m_Transform.position, m_target_pos );

		//攻撃距離内ではタゲを切らない
		Vector3 target_pos_check = m_Transform.position;
		Vector3 my_pos_check = m_target_pos;
		target_pos_check.y = 0.0f;	my_pos_check.y = 0.0f;
		// Both positions are flattened to Y=0. Within 160 units horizontally the unit keeps its
		// heading and drives straight.
		if( Vector3.Distance( target_pos_check, my_pos_check ) > BULLET1_DISTANCE )
		{
			m_MoveControl.Rotate = Quaternion.RotateTowards( m_Transform.rotation, target_rot, rot_speed * Time.deltaTime );
		}

		m_MoveControl.MoveVec = move;
	}
	Vector3 m_CollectPos = Vector3.zero;		//コレクト地点
	//!Collect
	void StateCollect()
	{
		float distance = MathUtil.GetCircleDistance( m_Transform.position, m_CollectPos );
		if( distance < 10.0f )
		{
			Delete();
		}
		else
		{
			//目標位置計算 Y要素は0.0fのため正規化
			Vector3 direction = m_CollectPos - m_Transform.position;
			// A fixed speed of 20 toward the collect point, with no rotation.
			m_MoveControl.MoveVec = direction.normalized * 20.0f;
		}
	}
	
	//ボス共通攻撃演出
	void StateAttack_Bullet()
	{
		//攻撃モーション終了判定
		if(m_Motion.isPlaying == false)
		{
			AttackClear();
		
			//gotoidle
			SetAIState(AIState.Idle);
			m_Motion.SetAnimation((int)boss02chMotion.AnimeRequestState.Idle);
		}
		else
		{
			//攻撃中チェック
			if( isAttack == false )
			{
				//攻撃の開始
				if(m_aiState == AIState.Attack_Bullet1)
				{
					m_Attack.AttackStart(1, WeaponGroupNo);
				}
				else if(m_aiState == AIState.Attack_Bullet2)
				{
					m_Attack.AttackStart(2, WeaponGroupNo);
				}
			}
		}
	}
	
	//遷移state１回限定
	void StartDamageMotion()
	{
		//ダメージモーションの一回限定
		if( m_SetDamageMotion == true && 
			m_aiState != AIState.Damage)
		{
			BossUtil.ItemDrop( m_ItemGenerater, 2, 15f, 100f, 0.0f );

			//攻撃中キャンセル
			AttackClear();

			SetAIState(AIState.Damage);
			m_Motion.SetAnimation((int)boss02chMotion.AnimeRequestState.Damage);

		}

	}
	//
	//!ダメージ入力
	//
	void ApplyDamage(ShotHitInfo _info)
	{
		//受け元
		if( _info.damageType == WeaponParam.DamageType.DAMAGE ||
			_info.damageType == WeaponParam.DamageType.TRAP_BOMB )
		{
			//ターゲットセレクトにダメージ披露
			if(m_targetSelect != null)
			{
				m_targetSelect.StorageDamage(_info);
			}
			
			//ステータス参照更新
			if(m_Status != null)
			{
				m_Status.Damage(_info,true,true);
			}

			//ダメージSend
			if( isLobby == true && m_aiState != AIState.Die )
			{
				if( null != m_comm_unq )
				{
					m_comm_unq.SendWormChildDamage( m_comm_no, _info );
				}
			}

			//遷移 ダメージstate
			if( _info.damageType == WeaponParam.DamageType.TRAP_BOMB )
			{
				StartDamageMotion();
			}
		}
	}
	
	//!強制死亡
	void ForceDie()
	{
		// Goes through the same once-only guard as death from HP loss.
		SetDieState();
	}

	//idle時間セット
	void SetIdleTime( BossWeponSkillParam _skill_param )
	{
		m_idleTime = _skill_param.f_skill_wait_sec;
	}

	//最終コアボム
	public GameObject m_LastCoreBombPrefab;				//最終コアボムprefab
	public float m_CoreBombMoveSpeed;				//コアボム　移動速度
	public float m_CoreJumpY = 100.0f;				//コアボム　物理的にジャンプする速度
	public Transform m_CoreBombPos;			//コアボムspawnPos
	/// <summary>
	/// Spawns the core bomb at m_CoreBombPos and launches it along this object's right axis at
	/// m_CoreBombMoveSpeed, with m_CoreJumpY as its vertical speed.
	/// </summary>
	void CreateLastCoreBomb()
	{
		//Instantiate
		GameObject boss02_core_slash_obj = UnityEngine.Object.Instantiate( m_LastCoreBombPrefab, m_CoreBombPos.position, Quaternion.identity ) as GameObject;
		
		//コアボム制御
		if( boss02_core_slash_obj != null )
		{
			boss02CoreBomb core_bomb_obj = boss02_core_slash_obj.GetComponent<boss02CoreBomb>();
			
			if( core_bomb_obj != null )
			{
				//移動設定
				core_bomb_obj.Init( this.transform.right*m_CoreBombMoveSpeed, m_CoreJumpY );
				
				//内部設定
				core_bomb_obj.SetChildParam();
			}
		}
	}



	/// <summary>
	/// Caches the prefab on the first call. Each call also creates a throwaway instance 30 units
	/// below the origin, which is destroyed after one second.
	/// </summary>
	public static void LoadModelResource()
	{
		if(m_ModelPrefab == null)
		{
			m_ModelPrefab = ResourceLoadUtil.Load( MODEL_PATH );
		}
		
		//先出し　pre tween anime
		GameObject pre_prefab = PrefabCreate.Create(m_ModelPrefab,new Vector3(0.0f,-30.0f,0.0f),Quaternion.identity,false,null);
		UnityEngine.Object.Destroy(pre_prefab,1.0f);
	}
	
	public static void UnLoadModelResource()
	{
		m_ModelPrefab = null;
	}

}
