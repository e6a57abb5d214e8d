/*
 * Drives one boss's AI on a Unity GameObject. Awake and Start build the model and helpers once;
 * after that, each frame picks a desired AIState, enters it only when the state table allows, and
 * runs one BossStateTask at a time. Update asks UpdateAction for a state (death, bind, down, or
 * the latest state block while idle), swaps tasks through ChangeStatus, finishes the old task and
 * passes its transition parameters to the new task when they name it. When a task reports
 * completion the state drops to Invalid, and SetupDefaultTask builds Idle, SkillWait or a forced
 * follow-up. In lobby mode, life, bind, down and last-attack values come from BossComm, and the
 * position is broadcast every frame.
 */
using UnityEngine;

public class boss04Control : MonoBehaviour
{
#region 定数
	/// <summary>
	/// Route node names for the rolling moves. Within this class only STRAIGHT_MOVE1,
	/// CURVE_MOVE1_L/R and BOUND_MOVEE_L/R are used, as the first candidate that GetInitNodeName
	/// passes to RollMoveNodeCheck.GetNode.
	/// </summary>
	public const string		STRAIGHT_MOVE1			= "StraightMove1";
	public const string		STRAIGHT_MOVE2			= "StraightMove2";
	public const string		CURVE_MOVE1_L			= "CurveMove1_L";
	public const string		CURVE_MOVE1_R			= "CurveMove1_R";
	public const string		CURVE_MOVE2_L			= "CurveMove2_L";
	public const string		CURVE_MOVE2_R			= "CurveMove2_R";
	public const string		BOUND_MOVEW_L			= "BoundMoveWest_L";
	public const string		BOUND_MOVEW_R			= "BoundMoveWest_R";
	public const string		BOUND_MOVEE_L			= "BoundMoveEast_L";
	public const string		BOUND_MOVEE_R			= "BoundMoveEast_R";
	public const string		BOUND_MOVES_L			= "BoundMoveSouth_L";
	public const string		BOUND_MOVES_R			= "BoundMoveSouth_R";
	public const string		BOUND_MOVEN_L			= "BoundMoveNorth_L";
	public const string		BOUND_MOVEN_R			= "BoundMoveNorth_R";
	
	//スキル情報テーブル
	private const float		BREATH_DISTANCE			= 200f;
	/// <summary>
	/// CreateNewStateTask copies the breath range and angle into the task's SkillDist and
	/// SkillAngle, and BREATH_SPEED becomes its initialSpeed.
	/// </summary>
	private const float		BREATH_ANGLE			= 30f;
	private const float		BREATH_SPEED			= 0f;
	
	/// <summary>
	/// The tail stamp values reach its task the same way as the breath values.
	/// </summary>
	private const float		TAILSTATMP_DISTANCE		= 3000f;
	private const float		TAILSTATMP_ANGLE		= 360f;
	private const float		TAILSTATMP_SPEED		= 0f;
	
	// ダウン時間(ステータス異常時)
	private const float		TRAP_DOWN_TIME		= 3.0f;
	
	// ダウン時間(痺れ装置時)
	private const float		GIMMICK_DOWN_TIME		= 10.0f;
	
	//行動テーブル
	private const float		IDLE_DISTANCE			= 3000f;
	private const float		IDLE_ANGLE				= 360f;
	
	//モデルパス
	private const string	MODEL_PATH				= "Model/Boss/Boss004/boss004";
	
	//エフェクト
	private const string	ROOT_EFFECT_PATH		= "Effect/Boss/Boss004/";
	/// <summary>
	/// Loaded once in Awake and handed as prefabs to the Bind, Breath and TailStamp tasks.
	/// </summary>
	private const string	BIND_EFFECT_PATH		= "Effect/Boss/BossCommon/efe_bs_paralyze";
	private const string	BREATH_EFFECT_PATH		= "Effect/Boss/Boss005/efe_bs005_flame";
	private const string	STAMP_EFFECT_PATH		= "Effect/Boss/Boss001/efe_bs001_wave";
#endregion 定数
#region ENUM
	//大まかな状態遷移を記録しておくEnum
	public enum AIState
	{
		/// <summary>
		/// Invalid marks the point where a task has just finished. Update sets it, and
		/// SetupDefaultTask replaces it later in the same frame.
		/// </summary>
		Invalid	= 0,
		Idle,							//待機
		Damage,							//被ダメージ
		Down,							//ダウン
		Bind,							//捕縛
		Die,							//死亡
		LastAttack_Die,					//最大MAXから受けたダメージがある値を超えると情け無用の一撃で仕留めようとする。
		
		Breath,							//ブレス
		TailStamp,						//尻尾ダン
		RollStraight,					//直進
		RollCurve_L,					//曲進(左)
		RollCurve_R,					//曲進(右)
		RollBound_L,					//バウンド(左)
		RollBound_R,					//バウンド(右)
		RollJump,						//ジャンプ
		StickIdle,						//スタンバイ棒立ち
		StickBeam,						//スタンバイビーム
		
		SkillWait,
		//追加の場合は下に宣言
	}
#endregion ENUM
#region publicメンバ変数
	/// <summary>
	/// Awake overwrites this with this GameObject's own CharacterController, so a value set in the
	/// Inspector is not kept.
	/// </summary>
	public CharacterController					m_CharacterController;
	
	public BossItemGenerator					m_ItemGenerater;				//アイテム生成スクリプト

	//ロックオンターゲット選択
	public BossTargetSelect						m_targetSelect;					//Inspector
	public BossStatus							m_Status;						//Inspector
	public BossAttackData						m_bossAttackData;				//AttackData
	public BossComm								m_BossComm;						//BossComm
	public BossMotionLinkUtility				m_LinkUtil;						//Utility
	public BossDamage							m_BossDamage;					//Inspector
	public BossStateBlock						m_stateBlock;					//Inspector
	/// <summary>
	/// Passed as BossAttack to every skill task built in CreateNewStateTask.
	/// </summary>
	public boss04Attack							m_Attack;						//AttackDataする用(モデルのボーンのデータはAttackDataが保持するBulletDataが保持するbulletDataによって決められる、違う個体の場合は使えない)
	public boss04StateDecide					m_StateDecide;					//StateDecide
	
	//モデルパーツ
	public GameObject							m_FinishEffectPrefab;			//ボス死亡演出
	public GameObject							m_BossShadowPrefab;				//影のゲームオブジェクト

	/// <summary>
	/// Given to the jump task, and put back on the nb_lowbody01 bone by InitLockObjectPos.
	/// </summary>
	public	GameObject							m_LockObject;					//狙う敵

	//弱点指定
	public GameObject[]							m_ShotTarget;					//着弾できる部位(ロックオンサーチで後で使う)
	/// <summary>
	/// Start attaches entries to fixed bones by index, so this array needs at least 12 elements and
	/// m_ShotTarget needs at least 8.
	/// </summary>
	public GameObject[]							m_NoEnter;						//ぶつかっても表示しない部位(主に弾くためのもの 例・フロントアバター)
#endregion publicメンバ変数
#region privateメンバ変数
	/// <summary>
	/// Instance created from MODEL_PATH in Awake and attached under this object. All bone lookups
	/// go through m_BossModelNode, which is built from it.
	/// </summary>
	private	GameObject							m_BossModel;					//	ボスのモデル
	private CollectNode							m_BossModelNode;				//	ボスのノードリストC
	
	private GameObject							m_BindEffectPrefab;				//捕縛されたときのエフェクト
	private GameObject							m_BreathEffectPrefab;			//ブレスのエフェクト
	private GameObject							m_StampEffectPrefab;			//尻尾の振り下ろしのエフェクト
	
	private Transform							m_Transform;					//	transform
	private Transform							m_Target;						//	ターゲットしている人間
	
	private BossMoveControl						m_MoveControl;					//	モーションコントロール
	private	boss04Motion						m_Motion;						//	モーション

	/// <summary>
	/// Current state, read through Status. Apart from Start, it changes only in ChangeStatus, in
	/// SetupDefaultTask, and when Update sees a task end.
	/// </summary>
	private	AIState								m_aiState;						//	AIステートの保持
	/// <summary>
	/// The value UpdateAction returns when an idle boss gets a valid state block. It is stored by
	/// SetNextState and never reset here, so it holds until the next call.
	/// </summary>
	private	AIState								m_run_nextState;				//	次にセットするAIステート
	
	//ダメージ関係
	private	bool								m_DieFlg;						//	死亡フラグ
	
	//ダウン関係
	private GameObject							m_NodeTop;						//	ボーン（Top）の取得
	/// <summary>
	/// Bones under boss_node_top, filled in Start. GetComponentsInChildren includes the top node
	/// itself. The list is handed to the bind task.
	/// </summary>
	private Transform[]							m_NodeChildlen;					//	ボーンの取得(根元・全ての子供)
	
	//捕縛関係
	private bool								m_bind;							//　捕縛
	/// <summary>
	/// StartBind stores this, and it is read only when CreateNewStateTask builds the Bind task.
	/// </summary>
	private	float								m_BindTime;						//　捕縛にかかる時間
	
	//ダウン関係
	private bool								m_down;							//　ダウン
	/// <summary>
	/// StartDown stores this, and it is read only when the Down task is built.
	/// </summary>
	private float								m_DownTime;						//　ダウンにかかる時間
	
	//内部で持つステートブロック情報
	private BossStateBlock.StateBlockInfo		m_blockInfo;					//内部で持っているStateBlock
	
	/// <summary>
	/// In lobby mode this is copied from BossComm every frame; otherwise UpdateAction rolls it
	/// while the boss is dead.
	/// </summary>
	private bool								m_LastAttack;					//最後の一撃
	/// <summary>
	/// Name of the route node used by the last rolling move. It is set from outside through
	/// BeforeMoveNodeName and fed into every GetInitNodeName lookup.
	/// </summary>
	private string								m_before_node_name		=  string.Empty;
	/// <summary>
	/// Stays negative until BossUtil.InitPosDecide succeeds. While it is negative, UpdateAction
	/// returns Idle and chooses nothing else.
	/// </summary>
	private int									m_init_pos_idx			= -1;
	
	/// <summary>
	/// Copied into auto_moving.MaxSpeed and auto_aiming.AimingSpeed each time a task is built, so
	/// Inspector changes take effect with the next task.
	/// </summary>
	public float								m_moveSpeed				= 30f;
	public float								m_rotSpeed				=180f;
	public float								m_RunLimitTime			= 10f;
	/// <summary>
	/// Percent chance of LastAttack_Die on death. For example, 30 makes Random.value * 100 &lt; 30
	/// true for about 30% of rolls. It is also sent to BossComm every lobby frame.
	/// </summary>
	public float								m_LastAttackRate		= 30f;

	//オート移動
	private AimingHelper						auto_aiming				= new AimingHelper();
	/// <summary>
	/// One aiming helper and one moving helper are shared by the move control and the tasks. Update
	/// applies their output only while their Enable flag is on, and Awake turns aiming off.
	/// </summary>
	private FrontMoveHelper						auto_moving				= new FrontMoveHelper();
	
	/// <summary>
	/// One-shot weapon group: the getter returns the stored value and resets it to -1, so only the
	/// first task built after a set receives it.
	/// </summary>
	private int									m_WeaponGroupNo			= -1;
	
	/// <summary>
	/// State table wrapper. Awake assigns ElementList to it, and ChangeStatus asks it whether a
	/// transition is allowed.
	/// </summary>
	BossStateCtrl StateCtrl = null;
	BossStateTask currentTask = null;
	BossStateTask prevTask = null;
	
	/// <summary>
	/// Created in Start from this transform and used by GetInitNodeName.
	/// </summary>
	private RollMoveNodeCheck m_NodeCheck;
	
	//ビームの幅
	private float[]								m_beam_width			= new float[]
	{
		60f, 96f, 60f
	};
	
	
	
	/// <summary>
	/// One entry per AIState value, in enum order, so a new enum value needs a matching entry here.
	/// </summary>
	StateElement[] ElementList =
		new StateElement[]
		{
			new StateElement((int)AIState.Invalid         , StateElement.Attr.Move  , 0  , true ),
			new StateElement((int)AIState.Idle            , StateElement.Attr.Move       ),
			new StateElement((int)AIState.Damage          , StateElement.Attr.Damage     ),
			new StateElement((int)AIState.Down            , StateElement.Attr.Damage     ),
			new StateElement((int)AIState.Bind            , StateElement.Attr.Damage     ),
			new StateElement((int)AIState.Die             , StateElement.Attr.Damage, 16 , false),
			new StateElement((int)AIState.LastAttack_Die  , StateElement.Attr.Damage, 16 , false),
			new StateElement((int)AIState.Breath          , StateElement.Attr.Skill      ),
			new StateElement((int)AIState.TailStamp       , StateElement.Attr.Skill      ),
			new StateElement((int)AIState.RollStraight    , StateElement.Attr.Skill,16 , false ),
			new StateElement((int)AIState.RollCurve_L     , StateElement.Attr.Skill,16 , false ),
			new StateElement((int)AIState.RollCurve_R     , StateElement.Attr.Skill,16 , false ),
			new StateElement((int)AIState.RollBound_L     , StateElement.Attr.Skill,16 , false ),
			new StateElement((int)AIState.RollBound_R     , StateElement.Attr.Skill,16 , false ),
			new StateElement((int)AIState.RollJump        , StateElement.Attr.Skill,16 , false ),
			new StateElement((int)AIState.StickIdle       , StateElement.Attr.Skill      ),
			new StateElement((int)AIState.StickBeam       , StateElement.Attr.Skill,16  , false ),
			new StateElement((int)AIState.SkillWait       , StateElement.Attr.Skill,16  , false ),
		};
#endregion privateメンバ変数
#region プロパティ
	/// <summary>
	/// The setter is private, so outside code has to go through ChangeStatus, which checks the
	/// state table.
	/// </summary>
	public AIState Status
	{
		get{return this.m_aiState;}
		private set{this.m_aiState = value;}
	}
	
	//待機状態
	public bool isIdle
	{
		get{return AIState.Idle == this.Status;}
	}
	
	//捕縛可能か(捕縛状態・死亡状態は無効にする。)
	public bool isTrapEnable
	{
		get { return( ( Status != AIState.Bind ) && ( Status != AIState.Die ) ); }
	}
	
	/// <summary>
	/// Reading clears the value: set 3, the first read gives 3 and the second gives -1. Only this
	/// class can read it.
	/// </summary>
	public int WeaponGroupNo{private get{int tmp = this.m_WeaponGroupNo; this.m_WeaponGroupNo = -1; return tmp;}set{this.m_WeaponGroupNo = value;}}
	/// <summary>
	/// ボスモデルのノードリストを取得する
	/// </summary>
	public CollectNode BossModelNodeCollect
	{
		get{return this.m_BossModelNode;}
	}
	
	/// <summary>
	/// ターゲット情報を取得する
	/// </summary>
	/// <returns></returns>
	public Transform Target
	{
		get{return this.m_Target;}
	}
	public boss04Motion Motion{get{return this.m_Motion;}}
	//ターゲット
	public BossTargetSelect TargetSelect{get{return this.m_targetSelect;}}
	//攻撃データ
	public BossAttackData AttackData{get{return this.m_bossAttackData;}}
	
	public bool isDead{get{return this.m_aiState == AIState.Die;}}
	/// <summary>
	/// Falls back to First while no BossStatus is attached.
	/// </summary>
	public BossStatus.LifeState LifeState
	{
		get
		{
			if (this.m_Status == null)
			{ return BossStatus.LifeState.First; }
			
			return this.m_Status.NowState;
		}
	}
	
	//ロビー遷移
	public bool isLobby
	{
		get
		{
			if (this.m_BossComm == null)
			{ return false; }
			
			return this.m_BossComm.isLobby;
		}
	}
	
	/// <summary>
	/// True when the current motion string equals the Die, LastAttack_Die or Breath motion; any
	/// other motion gives false.
	/// </summary>
	public bool isMoveAnimation
	{
		get
		{
			string stMotion = this.m_Motion.MotionString;
			
			string moveN = m_Motion.MotionStr( (int)AIState.Die );
			string moveE = m_Motion.MotionStr( (int)AIState.LastAttack_Die );
			string moveS = m_Motion.MotionStr( (int)AIState.Breath );
			
			if(	stMotion == moveN ||
				stMotion == moveE ||
				stMotion == moveS )
			{ return true; }
			
			return false;
		}
	}
	
	public string BeforeMoveNodeName
	{
		get{return this.m_before_node_name;}
		set{this.m_before_node_name = value;}
	}
	
	public GameObject BossModel
	{
		get { return this.m_BossModel; }
	}
	
	private bool isGround
	{
		get { return this.m_MoveControl.isGround; }
	}
	
	private float MoveSpeed
	{
		get { return this.m_moveSpeed; }
	}
	
	private float RotSpeed
	{
		get { return this.m_rotSpeed; }
	}
	
	private float RunLimitTime
	{
		get { return this.m_RunLimitTime; }
	}
#endregion プロパティ
	
#region 更新系関数
	///////////////////////////
	//ステートチェンジ
	public bool ChangeStatus( AIState _changeto )
	{
		// The current element decides whether _changeto may follow it; on refusal nothing changes.
		// On success the running task moves to prevTask, so Update can call its onFinish and read
		// its TransParam before building the next task.
		var currentElement = StateCtrl.GetElement( (int)Status );
		if ( currentElement.IsEnableChange( StateCtrl.GetElement( (int)_changeto ) ) == false )
		{
			return false;
		}
		
		prevTask = currentTask;
		currentTask = null;
		
		Status = _changeto;
		return true;
	}
	
	/// <summary>
	/// Releases the sound group that Awake loads first.
	/// </summary>
	void OnDestroy()
	{
		SoundManager.instance.Release( SoundGroupID.BOSS000 );
	}
	
	///////////////////////////
	//初期化関数
	void Awake ()
	{
		// In non-lobby play the weapon parameter collection is set to the IGUANA boss id.
		SoundManager.instance.Load(SoundGroupID.BOSS000);
		if(!this.isLobby)
		{
			//ロビーではない場合は｢イグアナ｣固定にしておく
			BossWepParamCollection.BossID = GameConst.BossType.IGUANA;
		}
		
		// The state table has to be in place before any ChangeStatus call or task creation.
		this.StateCtrl                = new BossStateCtrl();
		StateCtrl.ElementList         = ElementList;
		
		this.m_Transform              = transform;
		
		//内部でキャラクターコントロールを持つ
		this.m_BossModel			  = ResourceLoadUtil.Create(MODEL_PATH);
		if(this.m_BossModel == null)
		{Debug.LogError("Boss Model is NULL!! Check Setting Prefab");}
		
		// The model is scaled by 2 and attached under this object. The node collection is built
		// from this same instance, so later bone names resolve against it.
		this.m_BossModel.name		  = "boss004";
		this.m_BossModel.transform.localScale = new Vector3(2f, 2f, 2f);
		this.m_BossModelNode		  = new CollectNode(m_BossModel);
		BossUtil.SetAttachGameObject(this.m_BossModel, this.gameObject);
		
		this.m_CharacterController    = GetComponent<CharacterController>();
		// Motion wraps the model's Animation component. Start and every task use this object, so
		// Awake has to run before them.
		this.m_Motion				  = new boss04Motion(this.m_BossModel.GetComponent<Animation>());
		//初期モーション(待機)
		this.m_Motion.SetAnimation((int)AIState.Idle, 0.3f);
		
		//移動制御
		this.m_MoveControl = new BossMoveControl(this.m_CharacterController, this.m_Transform);
		// Ground movement. Both helpers are plugged in so that Update can feed their output into
		// MoveVec and Rotate.
		this.m_MoveControl.Flying					= false;
		this.m_MoveControl.MoveHelper = auto_moving;
		this.m_MoveControl.AimHelper = auto_aiming;
		//オート移動無効
		this.auto_aiming.Enable					= false;
		

		if(this.m_BossDamage != null)
		{
			// Hits reported by BossDamage are routed into DamageProc.
			this.m_BossDamage.DelegateProc = this.DamageProc;
		}
		
		//各モーションの速度調整
		//口をつけている時の待機モーションが早すぎるので遅く
		this.m_Motion.GetMotionState((int)boss04Motion.AnimeState.Stick_Idle).speed = 0.5f;
		//バウンドジャンプのモーション速度調整
		this.m_Motion.GetMotionState((int)boss04Motion.AnimeState.Stick_Jump_St).speed				= 1f;
		
		//ボスのスキルエフェクトの準備
		this.m_BindEffectPrefab = ResourceLoadUtil.Load(BIND_EFFECT_PATH);
		this.m_BreathEffectPrefab = ResourceLoadUtil.Load(BREATH_EFFECT_PATH);
		this.m_StampEffectPrefab = ResourceLoadUtil.Load(STAMP_EFFECT_PATH);
	}
	
	///////////////////////////
	//更新直前関数
	void Start ()
	{
		// Start relies on Awake having built the model, the node collection and the move control.
		Animation anim = m_BossModel.GetComponent<Animation>();

		if ( m_LinkUtil != null )
		{
			m_LinkUtil.Init( anim );
		}

		//ダウン時に取得するTopとその子供達のノード群
		m_NodeTop								= m_BossModelNode.GetNode( "boss_node_top" );
		m_NodeChildlen							= m_NodeTop.GetComponentsInChildren<Transform>();

		//避けてほしいノードにアタッチ
		BossUtil.SetAttachGameObject( m_NoEnter[ 0], m_BossModelNode, "nb_head"				);
		// Each entry follows one named bone, and the body and tail bones appear in both this list
		// and the shot target list.
		BossUtil.SetAttachGameObject( m_NoEnter[ 1], m_BossModelNode, "nb_neck"				);
		BossUtil.SetAttachGameObject( m_NoEnter[ 2], m_BossModelNode, "nb_R_ftiptoe"			);
		BossUtil.SetAttachGameObject( m_NoEnter[ 3], m_BossModelNode, "nb_L_ftiptoe"			);
		BossUtil.SetAttachGameObject( m_NoEnter[ 4], m_BossModelNode, "nb_R_btiptoe"			);
		BossUtil.SetAttachGameObject( m_NoEnter[ 5], m_BossModelNode, "nb_L_btiptoe"			);
		BossUtil.SetAttachGameObject( m_NoEnter[ 6], m_BossModelNode, "nb_lowbody01"			);
		BossUtil.SetAttachGameObject( m_NoEnter[ 7], m_BossModelNode, "nb_lowbody02"			);
		BossUtil.SetAttachGameObject( m_NoEnter[ 8], m_BossModelNode, "nb_lowbody03"			);
		BossUtil.SetAttachGameObject( m_NoEnter[ 9], m_BossModelNode, "nb_lowbody04"			);
		BossUtil.SetAttachGameObject( m_NoEnter[10], m_BossModelNode, "nb_lowbody5"			);
		BossUtil.SetAttachGameObject( m_NoEnter[11], m_BossModelNode, "nb_tail"				);

		//着弾できる部位(ステートブロックで使う)
		BossUtil.SetAttachGameObject( m_ShotTarget[0], m_BossModelNode, "nb_head"				);
		BossUtil.SetAttachGameObject( m_ShotTarget[1], m_BossModelNode, "nb_neck"				);
		BossUtil.SetAttachGameObject( m_ShotTarget[2], m_BossModelNode, "nb_lowbody01"			);
		BossUtil.SetAttachGameObject( m_ShotTarget[3], m_BossModelNode, "nb_lowbody02"			);
		BossUtil.SetAttachGameObject( m_ShotTarget[4], m_BossModelNode, "nb_lowbody03"			);
		BossUtil.SetAttachGameObject( m_ShotTarget[5], m_BossModelNode, "nb_lowbody04"			);
		BossUtil.SetAttachGameObject( m_ShotTarget[6], m_BossModelNode, "nb_lowbody5"			);
		BossUtil.SetAttachGameObject( m_ShotTarget[7], m_BossModelNode, "nb_tail"				);

		if ( m_BossShadowPrefab != null )
		{
			//影の生成
			GameObject BossShadow = Object.Instantiate( m_BossShadowPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
			if ( BossShadow != null )
			{
				Shadow sd				= BossShadow.GetComponent< Shadow >();
				// The shadow is set up only when the prefab, its instance and its Shadow component
				// all exist.
				if ( sd != null ) sd.Init( this.gameObject, 2.0f, 1500.0f, new Vector3( 6.0f , 1.0f , 6.0f ) );
			}
		}
		
		//移動初期化
		this.m_MoveControl.MoveVec						= Vector3.zero;
		// The move vector is cleared and the rotation is seeded from the current transform, so the
		// first UpdateMove starts at rest facing the placed direction.
		this.m_MoveControl.Rotate						= this.m_Transform.rotation;
		
		//初期状態
		this.m_aiState									= AIState.Idle;
		this.m_run_nextState							= AIState.Idle;
		
		this.m_DieFlg									= false;

		//ブロードキャスト
		if(this.m_BossComm != null)
		{
			// The comm object is initialised with this GameObject before the first action request
			// is sent.
			this.m_BossComm.Init(this.gameObject);
			this.m_BossComm.SendRequestAction();
		}
		
		//ゲージOnにする
		if ( null != m_Status ) m_Status.DispGauge = true;
		
		// Needs m_Transform, which Awake has cached.
		this.m_NodeCheck = new RollMoveNodeCheck(m_Transform);
		
		//初期モーション
		m_Motion.SetAnimation( (int)AIState.Idle, 0.3f );
	}
	
	///////////////////////////
	//メイン更新関数
	void Update ()
	{
		// The lobby flag is refreshed first, so the status sees the current mode this frame.
		if ( m_Status != null )
		{
			m_Status.isLobby = isLobby;
		}
		// Makes sure a task is running before UpdateAction. With null parameters the default is
		// Idle.
		SetupDefaultTask( null );
		
		//アクションの更新
		AIState nowAction = UpdateAction();
		BossStateTransParam transParam = null;
		
		//状態クラス実行
		if ( nowAction != AIState.Invalid )
		{
			// A refused change leaves the running task in place, and it keeps running below.
			if ( ChangeStatus( nowAction ) )
			{
				//次のタスクを作成し、ターゲットをセットしながら初期化
				if ( prevTask != null )
				{
					prevTask.onFinish();
					// The old task's parameters carry over only when their ToState equals the new
					// state; otherwise they are dropped.
					transParam = prevTask.TransParam;
					prevTask = null;
				}
				currentTask = CreateNewStateTask(nowAction);
				
				if ( currentTask != null )
				{
					//スキルを使う状態ならターゲットセット
					if (currentTask.StateElement.isSkill)
					{
						// Skill tasks target the player named by the latest state block. A failure
						// only logs a warning and leaves the old target set.
						if(!SetupTarget())
						{DebugUtil.LogWarningZalvolio("### SetupTarget() is failed. on ChangeStatus.");}
					}
					
					//遷移パラメーター
					if ( transParam != null &&
						 transParam.ToState == (int)nowAction )
					{ currentTask.TransParam = transParam; }
					currentTask.onInit();
					// The new task sees TransParam only during onInit; it is cleared right
					// afterwards.
					currentTask.TransParam = null;
					
					//死亡時にターゲットをセットする
					if(nowAction == AIState.Die || nowAction == AIState.LastAttack_Die)
					{
						// The dying states also take the block's player as target, after onInit
						// has run.
						if(!SetupTarget())
						{DebugUtil.LogWarningZalvolio("### SetupTarget() is failed. on ChangeStatus.");}
					}
				}
			}
		}else{DebugUtil.LogWarningZalvolio("# 005BossCtrl:Invalid state returned.");}
		
		if(this.currentTask != null)
		{
			// Run returns true when the task is done. The boss then drops its target, the task is
			// finished, Status becomes Invalid, and its TransParam goes to SetupDefaultTask below;
			// for example, stateForceLink 0 yields SkillWait.
			var end = this.currentTask.Run();
			if ( end )
			{
				SetTarget( null );
				this.currentTask.onFinish();
				var lastParam = this.currentTask.TransParam;
				this.currentTask = null;
				this.prevTask = null;
				Status = AIState.Invalid;
				transParam = lastParam;
			}
		}
		
		// Second call: replaces a task that finished this frame, using that task's parameters.
		SetupDefaultTask( transParam );
		
		//モーションコントロールの実行
		this.m_Motion.UpdateMotion();
		
		
		// Aiming runs before moving because moving reads m_MoveControl.Rotate, so the movement
		// vector follows this frame's rotation.
		if (this.auto_aiming.Enable)
		{
			Quaternion rot = new Quaternion();
			this.auto_aiming.Run(this.Target, this.m_Transform, ref rot);
			this.m_MoveControl.Rotate = rot;
		}
		if (this.auto_moving.Enable)
		{
			Vector3 vec_movement = new Vector3(0.0f, 0.0f, 0.0f);
			this.auto_moving.Run(this.Target, this.m_Transform, this.m_MoveControl.Rotate, out vec_movement);
			this.m_MoveControl.MoveVec = vec_movement;
		}
		if ( null != this.m_Status )
		{
			// Death is sampled after the task has run. UpdateAction acts on it the next frame,
			// where it has top priority.
			this.m_DieFlg = ( 0 >= this.m_Status.NowLife );
		}


		//実際の移動
		this.m_MoveControl.UpdateMove();
		
		//捕縛処理
		if(this.m_BossDamage != null)
		{
			//押下によるダウン・捕縛
			if(this.m_BossDamage.isDown)
			{
				// These calls only raise flags and store durations; UpdateAction chooses the Down
				// or Bind task on the next frame.
				StartDown(this.m_BossDamage.DownTime);
			}
			
			if(this.m_BossDamage.isBind)
			{
				StartBind(this.m_BossDamage.BindTime);
			}
		}
		
		//bossコントローラーのセットが完了していれば設定代入
		if(this.isLobby)
		{
			// In lobby mode the comm values overwrite local life every frame, so the gauge shows
			// the received HP, temporary HP and maximum.
			if(null != m_Status)
			{
				//HPゲージ計算はロビーで行っているので渡された値を設定
				m_Status.NowLife = m_BossComm.HP;
				m_Status.TempLife = m_BossComm.TMPHP;
				m_Status.SetupLife(m_BossComm.MHP);
			}
			
			//捕縛処理
			if(this.m_BossComm.BindTime > 0.0f && this.isTrapEnable)
			{
				// Lobby bind and down requests are skipped while the boss is bound or dead. A
				// lobby down always uses TRAP_DOWN_TIME.
				StartBind(this.m_BossComm.BindTime);
			}
			
			//アイテム取得が行われ、ダウン中ならば
			if(this.m_BossComm.isDown && this.isTrapEnable)
			{
				StartDown(TRAP_DOWN_TIME);
			}
			
			//最後の一撃
			this.m_LastAttack = this.m_BossComm.isLastAtk;
			
			//位置情報のブロードキャスト
			this.m_BossComm.SendPosition(this.m_Transform.position);
			//距離のブロードキャスト
			this.m_BossComm.SendDistance(this.m_Transform.position);
			// Sent every lobby frame, together with position and distance.
			this.m_BossComm.SendRequestLastAttack(this.m_LastAttackRate		);
		}
	}
#endregion 更新系関数
	
	bool SetupTarget()
	{
		// Resolves the target from the latest state block's TargetNo. Returns false without
		// touching m_Target when there is no block or no such player.
		Transform t = null;
		if ( m_blockInfo != null )
		{
			PlayerControl p = BossUtil.GetCommNoPlayer( m_blockInfo.TargetNo );
			if ( p != null ) t = p.transform;
		}
		if ( t != null )
		{
			SetTarget( t );
			return true;
		}
		return false;
	}
	
	//中断などで、行動スケジュールが終わってしまった、
	//かつ現在新しいScheduleがない場合作成する。
	bool SetupDefaultTask( BossStateTransParam _transParam )
	{
		// Acts only when the state is Invalid or no task exists. Returns true when a task was
		// built and started.
		if ( Status == AIState.Invalid || currentTask == null )
		{
			//行動内容初期化
			AIState DefaultStatus = AIState.Idle;
			if ( _transParam != null )
			{
				// stateForceLink 0 means SkillWait; any other value is cast straight to AIState,
				// so 7 gives Breath.
				if ( _transParam.stateForceLink == 0 ) DefaultStatus = AIState.SkillWait;
				else DefaultStatus = (AIState)_transParam.stateForceLink;
			}
			
			// No ChangeStatus check happens here, because the default task replaces Invalid
			// directly. If CreateNewStateTask returns null, as for Damage, Status is left
			// unchanged.
			currentTask = CreateNewStateTask(DefaultStatus);
			if(currentTask != null)
			{
				//行動内容リンク
				if ( _transParam != null )
				{ currentTask.TransParam = _transParam; }
				currentTask.onInit();
				currentTask.TransParam = null;
				Status = DefaultStatus;
				return true;
			}
		}
		
		return false;
	}
	
	///////////////////
	//アクションの更新
	private AIState UpdateAction()
	{
		//マップ用初期位置決め
		if(this.m_init_pos_idx < 0)
		{
			// Retried every frame until a start index is decided. The pose is applied only when
			// the position collection exists and is enabled.
			if(BossUtil.InitPosDecide(this.m_BossComm, ref m_init_pos_idx))
			{
				BossInitPosCollection col = BossInitPosCollection.instance;
				if(col != null && col.isEnable())
				{
					this.m_Transform.position = col[m_init_pos_idx].position;
					this.m_Transform.rotation = col[m_init_pos_idx].rotation;
				}
			}else{return AIState.Idle;}
		}
		
		//死亡
		if(this.m_DieFlg)
		{
			//最後は一定の確率で最後の一撃
			if(!this.isLobby)
			{this.m_LastAttack = (Random.value * 100.0f) < this.m_LastAttackRate;}
			
			// Outside the lobby the roll repeats on every call while the die flag is set, and any
			// roll below m_LastAttackRate picks LastAttack_Die.
			if(this.m_LastAttack) return AIState.LastAttack_Die;
			return AIState.Die;
		}
		
		//　捕縛
		if(this.m_bind)
		{
			// The bind and down flags are one-shot: each is cleared as soon as it is returned, and
			// death is checked first.
			this.m_bind = false;
			return AIState.Bind;
		}
		
		//　ダウン
		if(this.m_down)
		{
			this.m_down = false;
			return AIState.Down;
		}
		
		
		//どの状態でも、ターゲットが変更されたら、
		//アクションが終了している場合にターゲットの位置を
		//毎回設定する
		//RunActionをする場合には、必ずアクションが実行できる
		//状態でターゲットが敵である場合に選択を行う
		if(Status == AIState.Idle)
		{
			//次のアクションを待機
			if(this.m_StateDecide.AttackTarget != null)
			{
			}
			
			// New actions are picked only while idle. The latest state block supplies the state
			// number and weapon group for m_StateDecide, and a negative StateNo means no request.
			if(m_stateBlock != null)
			{
				m_blockInfo = this.m_stateBlock.LatestBlock;
				if( m_blockInfo != null && m_blockInfo.StateNo >= 0 )
				{
					m_StateDecide.SetActionState(m_blockInfo.StateNo, m_blockInfo.WeaponGrpNo);
					return this.m_run_nextState;
				}
			}
		}
		// Every other case asks for Idle.
		return AIState.Idle;
	}
	/////////////
	//ステートの作成
	public BossStateTask CreateNewStateTask(AIState _state)
	{
		// Builds a fresh task for the state and injects the shared helpers it uses. Damage and any
		// value without a case return null.
		BossStateTask result = null;
		// The Inspector speeds are pushed into the shared helpers on every build.
		auto_moving.MaxSpeed	= m_moveSpeed;
		auto_aiming.AimingSpeed	= m_rotSpeed;
		switch(_state)
		{
		case AIState.Invalid:
		case AIState.Idle:
			result = new Boss004_IdleTask(m_Motion);
			result.StateElement = StateCtrl.GetElement( (int)_state );
			break;
		case AIState.Damage:
			break;
		case AIState.Down:
			result = new Boss004_DownTask(m_Motion);
			result.MotionLinkUtil = m_LinkUtil;
			result.autoAiming = this.auto_aiming;
			result.autoMoving = this.auto_moving;
			result.MoveControl = this.m_MoveControl;
			((Boss004_DownTask)result).DownTime		= this.m_DownTime;
			result.StateElement = StateCtrl.GetElement( (int)AIState.Down );
			break;
		case AIState.Bind:
			result = new Boss004_BindTask(m_Motion);
			result.MotionLinkUtil = m_LinkUtil;
			result.autoAiming = this.auto_aiming;
			result.autoMoving = this.auto_moving;
			result.MoveControl = this.m_MoveControl;
			((Boss004_BindTask)result).NodeChildlen	= this.m_NodeChildlen;
			((Boss004_BindTask)result).BindTime		= this.m_BindTime;
			((Boss004_BindTask)result).BindEffect	= this.m_BindEffectPrefab;
			result.StateElement = StateCtrl.GetElement( (int)AIState.Bind );
			break;
		case AIState.Die:
		case AIState.LastAttack_Die:
			result = new Boss004_DieTask(m_Motion);
			result.MotionLinkUtil = m_LinkUtil;
			result.CollectNode = this.m_BossModelNode;
			result.autoAiming = this.auto_aiming;
			result.autoMoving = this.auto_moving;
			result.MoveControl = this.m_MoveControl;
			((Boss004_DieTask)result).FinishEffect	= this.m_FinishEffectPrefab;
			// Both dying states use the Die element of the state table.
			result.StateElement = StateCtrl.GetElement( (int)AIState.Die );
			break;
		case AIState.Breath:
			result = new Boss004_BreathTask(m_Motion);
			result.MotionLinkUtil = m_LinkUtil;
			result.CollectNode = this.m_BossModelNode;
			result.autoAiming = this.auto_aiming;
			result.autoMoving = this.auto_moving;
			result.BossAttack = this.m_Attack;
			result.SkillDist = BREATH_DISTANCE;
			result.SkillAngle = BREATH_ANGLE;
			// Reading WeaponGroupNo consumes it, so each skill build takes the pending group once.
			result.WeaponGroupNo = this.WeaponGroupNo;
			((BossAimandMovingTask)result).initialSpeed = BREATH_SPEED;
			((Boss004_BreathTask)result).BreathEffect	= this.m_BreathEffectPrefab;
			((Boss004_BreathTask)result).BossControl = this;
			result.StateElement = StateCtrl.GetElement( (int)AIState.Breath );
			break;
		case AIState.TailStamp:
			result = new Boss004_TailStampTask(m_Motion);
			result.MotionLinkUtil = m_LinkUtil;
			result.CollectNode = this.m_BossModelNode;
			result.autoAiming = this.auto_aiming;
			result.autoMoving = this.auto_moving;
			result.BossAttack = this.m_Attack;
			result.SkillDist = TAILSTATMP_DISTANCE;
			result.SkillAngle = TAILSTATMP_ANGLE;
			result.WeaponGroupNo = this.WeaponGroupNo;
			((BossAimandMovingTask)result).initialSpeed = TAILSTATMP_SPEED;
			((Boss004_TailStampTask)result).StampEffect	= this.m_StampEffectPrefab;
			result.StateElement = StateCtrl.GetElement( (int)AIState.TailStamp );
			break;
		case AIState.RollStraight:				//直線移動
			// Rolling tasks also get this controller and a starting route node that
			// GetInitNodeName picks from the previous node.
			result = new Boss004_RollStraightTask(m_Motion);
			result.MotionLinkUtil = this.m_LinkUtil;
			result.CollectNode = this.m_BossModelNode;
			result.autoAiming = this.auto_aiming;
			result.autoMoving = this.auto_moving;
			result.BossAttack = this.m_Attack;
			result.WeaponGroupNo = this.WeaponGroupNo;
			result.MoveControl = this.m_MoveControl;
			((Boss004_RollStraightTask)result).BossControl = this;
			((Boss004_RollStraightTask)result).InitNodeName = this.GetInitNodeName(_state);
			result.StateElement = StateCtrl.GetElement( (int)AIState.RollStraight );
			break;
		case AIState.RollCurve_L:				//曲線移動(左)
		case AIState.RollCurve_R:				//曲線移動(右)
			result = new Boss004_RollCurveTask(m_Motion);
			result.MotionLinkUtil = this.m_LinkUtil;
			result.CollectNode = this.m_BossModelNode;
			result.autoAiming = this.auto_aiming;
			result.autoMoving = this.auto_moving;
			result.BossAttack = this.m_Attack;
			result.WeaponGroupNo = this.WeaponGroupNo;
			result.MoveControl = this.m_MoveControl;
			((Boss004_RollCurveTask)result).BossControl = this;
			((Boss004_RollCurveTask)result).InitNodeName = this.GetInitNodeName(_state);
			result.StateElement = StateCtrl.GetElement( (int)_state );
			break;
		case AIState.RollBound_L:				//バウンド移動(左)
		case AIState.RollBound_R:				//バウンド移動(右)
			result = new Boss004_RollBoundTask(m_Motion);
			result.MotionLinkUtil = this.m_LinkUtil;
			result.CollectNode = this.m_BossModelNode;
			result.autoAiming = this.auto_aiming;
			result.autoMoving = this.auto_moving;
			result.BossAttack = this.m_Attack;
			result.WeaponGroupNo = this.WeaponGroupNo;
			result.MoveControl = this.m_MoveControl;
			((Boss004_RollBoundTask)result).BossControl = this;
			((Boss004_RollBoundTask)result).InitNodeName = this.GetInitNodeName(_state);
			result.StateElement = StateCtrl.GetElement( (int)_state );
			break;
		case AIState.RollJump:					//ジャンプ
			result = new Boss004_RollJumpTask(m_Motion);
			result.MotionLinkUtil = this.m_LinkUtil;
			result.CollectNode = this.m_BossModelNode;
			result.autoAiming = this.auto_aiming;
			result.autoMoving = this.auto_moving;
			result.BossAttack = this.m_Attack;
			result.WeaponGroupNo = this.WeaponGroupNo;
			result.MoveControl = this.m_MoveControl;
			((Boss004_RollJumpTask)result).BossControl = this;
			((Boss004_RollJumpTask)result).InitNodeName = this.GetInitNodeName(_state);
			((Boss004_RollJumpTask)result).LockObject = m_LockObject;
			result.StateElement = StateCtrl.GetElement( (int)AIState.RollJump );
			break;
		case AIState.StickIdle:
			result = new Boss004_StickIdleTask(m_Motion);
			result.StateElement = StateCtrl.GetElement( (int)AIState.StickIdle );
			break;
		case AIState.StickBeam:
			// Receives the three widths from m_beam_width as BeamWidthArray.
			result = new Boss004_StickBeamTask(m_Motion);
			result.MotionLinkUtil = this.m_LinkUtil;
			result.CollectNode = this.m_BossModelNode;
			result.autoAiming = this.auto_aiming;
			result.autoMoving = this.auto_moving;
			result.BossAttack = this.m_Attack;
			result.WeaponGroupNo = this.WeaponGroupNo;
			((Boss004_StickBeamTask)result).BeamWidthArray = this.m_beam_width;
			result.StateElement = StateCtrl.GetElement( (int)AIState.StickBeam );
			break;
		case AIState.SkillWait:
			result = new Boss004_SkillWaitTask(m_Motion);
			result.autoMoving = auto_moving;
			result.StateElement = StateCtrl.GetElement( (int)AIState.SkillWait );
			break;
		}
		
		if(result != null)
		{
			// aiState records the requested state, so LastAttack_Die keeps its own value even
			// though it uses the Die element.
			result.aiState = (int)_state;
		}
		
		return result;
	}
	
	//次のアクションをセットする
	public void SetNextState(AIState _state)
	{
		// Only stored. UpdateAction returns it the next time an idle boss gets a valid state
		// block.
		this.m_run_nextState = _state;
	}
	

	//ロックオン位置を胴体に戻す
	public void InitLockObjectPos()
	{
		// Re-attaches the lock-on object to the nb_lowbody01 bone.
		BossUtil.SetAttachGameObject(this.m_LockObject, this.m_BossModelNode, "nb_lowbody01");
	}

	//ターゲットをセットする
	public void SetTarget(Transform _target)
	{
		// Update also calls this with null when a task ends.
		this.m_Target = _target;
	}
	
	//ダウン時間と、ダウン状態への移行(外部から)
	private void StartDown(float _time)
	{
		// Only sets the flag. UpdateAction turns it into Down on the next frame, and a second call
		// before then overwrites the time.
		this.m_down = true;
		this.m_DownTime = _time;
	}
	
	//捕縛時間と、捕縛状態への移行(外部から)
	private void StartBind(float _time)
	{
		// Only sets the flag. UpdateAction turns it into Bind on the next frame, where it outranks
		// Down but not death.
		this.m_bind = true;
		this.m_BindTime = _time;
	}
	
	//ノードのリンクチェック
	private string GetInitNodeName(AIState _state)
	{
		//衝突防止領域の辺種類をチェック
		string node = STRAIGHT_MOVE1;
		
		// Each rolling state starts from its own base node: bounds use the east variant and jump
		// uses the straight one. Any other state gets STRAIGHT_MOVE1 unchanged.
		if(_state == AIState.RollStraight)
		{
			node = this.m_NodeCheck.GetNode(STRAIGHT_MOVE1, this.m_before_node_name, RollMoveNodeCheck.NodeType.Straight);
		}else
		
		if(_state == AIState.RollCurve_L)
		{
			node = this.m_NodeCheck.GetNode(CURVE_MOVE1_L, this.m_before_node_name, RollMoveNodeCheck.NodeType.Curve_L);
		}else
		
		if(_state == AIState.RollCurve_R)
		{
			node = this.m_NodeCheck.GetNode(CURVE_MOVE1_R, this.m_before_node_name, RollMoveNodeCheck.NodeType.Curve_R);
		}else
		
		if(_state == AIState.RollBound_L)
		{
			node = this.m_NodeCheck.GetNode(BOUND_MOVEE_L, this.m_before_node_name, RollMoveNodeCheck.NodeType.Bound_L);
		}else
		
		if(_state == AIState.RollBound_R)
		{
			node = this.m_NodeCheck.GetNode(BOUND_MOVEE_R, this.m_before_node_name, RollMoveNodeCheck.NodeType.Bound_R);
		}else
			
		if(_state == AIState.RollJump)
		{
			node = this.m_NodeCheck.GetNode(STRAIGHT_MOVE1, this.m_before_node_name, RollMoveNodeCheck.NodeType.Straight);
		}
		return node;
	}

	//ダメージ毎の更新
	private void DamageProc(ShotHitInfo _info)
	{
		if(_info.damageType == WeaponParam.DamageType.DAMAGE || _info.damageType == WeaponParam.DamageType.TRAP_BOMB)
		{
			if(this.isLobby)
			{
			}
		}
	}
	
	//現在使用しているスキルに応じた待機時間を取得する
	private void SetIdleTime(BossWeponSkillParam _skill_param)
	{
		// Null skill parameters are ignored. Otherwise the post-skill wait goes to the running
		// task, and nothing happens when no task is running.
		if(_skill_param == null)
		{return;}
		//攻撃後待機時間取得
		if(this.currentTask != null)
		{
			this.currentTask.AfterSkillWait = _skill_param.afterSkillWait;
		}
	}
}
