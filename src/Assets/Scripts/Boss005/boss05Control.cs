/*
 * Runs a boss as a per-frame state machine. Each Update asks UpdateAction for a wanted AIState
 * (death, bind, down or a server-sent state block). It checks that change against the StateElement
 * table held by BossStateCtrl, then swaps in a BossStateTask built by CreateNewStateTask and runs
 * it until it reports done. A finished task's transition parameters seed a SkillWait task;
 * otherwise an Idle task fills any gap. All tasks share the aiming and moving helpers, whose
 * output Update feeds into BossMoveControl. In lobby mode HP, bind, down and last-attack come from
 * BossComm and the position is sent back, while offline the start position and last-attack are
 * rolled locally.
 */
using UnityEngine;
using System;

// dinosaur, Type005, Boss005 : same
public class boss05Control : MonoBehaviour
{
	/// <summary>
	/// Each value is cast to int both when building ElementList and when querying
	/// m_StateCtrl.GetElement. Invalid marks "no running state": Update sets it when a task ends so
	/// that SetupDefaultTask replaces the task.
	/// </summary>
	public enum AIState
	{
		Invalid = 0,
		Idle,
		Damage,
		Down,
		Bind,
		Die,
		LastAttack_Die,
		Charge1,
		Charge2,
		Charge3,
		Laser,
		Flame,
		Cannon,
		Approach,
		SkillWait,
	}
	public AIState	Status
	{
		get{ return m_aiState;}
		private set{ m_aiState = value;}
	}
	public bool		isIdle
	{
		get{ return AIState.Idle == this.Status;}
	}
	/// <summary>
	/// ギミック起動出来るかどうか.
	/// </summary>
	public bool		isTrapEnable
	{
		// Only Bind and Die block traps; every other state, Down included, lets a trap latch a
		// bind or down in Update or GimmickDown.
		get{ return (Status != AIState.Bind) && (AIState.Die != Status);}
	}

	// ================================================================ //
	// Const
	// ================================================================ //
	// 重機行動wait
	private const float	TRAP_DOWN_TIME = 3.0f;		// Specification value
	// ギミックダウン
	private const float	GIMMICK_DOWN_TIME = 10.0f;	// Specification value

	// 攻撃数
	private const int	FIRST_CNT	 = 3;
	/// <summary>
	/// Charge1, Charge2 and Charge3 take these as the task's ChargeCnt, so the pinch charge runs
	/// with 5.
	/// </summary>
	private const int	MIDDLE_CNT	 = 4;
	private const int	PINCH_CNT	 = 5;
	// Specification value
	private const float	FIRST_MAX_SPD  = 100.0f;
	/// <summary>
	/// These fill the default m_ChargeMaxSpd entries; the inspector array can override them.
	/// </summary>
	private const float	MIDDLE_MAX_SPD = 200.0f;
	private const float	PINCH_MAX_SPD  = 300.0f;
	// Specification value
	private const float	FIRST_AIM_SPD  = 25.0f;
	private const float	MIDDLE_AIM_SPD = 35.0f;
    private const float PINCH_AIM_SPD = 45.0f;
	// 各技設定
	// Specification value
	private const float IDLE_DISTANCE = 3000.0f;
	private const float IDLE_ANGLE    =  360.0f;
	// Specification value
	private const float CHARGE_DISTANCE = 300.0f;
	/// <summary>
	/// Each *_DISTANCE and *_ANGLE pair goes to its task as SkillDist and SkillAngle, and each
	/// *_SPEED goes in as initialSpeed.
	/// </summary>
	private const float CHARGE_ANGLE    =  15.0f;
	private const float CHARGE_SPEED    =   0.0f;
	// Specification value
	private const float LASER_DISTANCE = 3000.0f;
	private const float LASER_ANGLE    =  15.0f;
	private const float LASER_SPEED    =   0.0f;
	// Specification value
	private const float FLAME_DISTANCE =  200.0f;
	private const float FLAME_ANGLE    =   15.0f;
	private const float FLAME_SPEED    =    0.0f;
	// Specification value
	private const float CANNON_DISTANCE = 3000.0f;
	private const float CANNON_ANGLE    =  360.0f;
	private const float CANNON_SPEED    =    0.0f;
	// Specification value
	private const float APPROACH_DISTANCE =   -1.0f;
	private const float APPROACH_ANGLE    =   15.0f;
	private const float APPROACH_SPEED    =    0.0f;

	// リソース設定データ
	private const string   MODEL_PATH		     = "Model/Boss/Boss005/boss005";
	private const string   ROOT_EFFECT_PATH	     = "Effect/Boss/Boss005/";
	private const string   BIND_EFFECT_PATH      = "Effect/Boss/BossCommon/efe_bs_paralyze";
	private const string   SMOKE_EFFECT_PATH     = "Effect/Boss/BossCommon/efe_bs_smoke_b03";
	private const string   CANNON_SHOT_EFFECT_PATH  = "Effect/Boss/Boss005/efe_bs005_mortar_shot";
	private const string   LASER_CHARGE_EFFECT_PATH = "Effect/Boss/Boss005/efe_bs005_laser_gather";
	private const string   LASER_HOVER_EFFECT_PATH  = "Effect/Boss/Boss005/efe_bs005_laser_hover";
	private const string   FLAME_EFFECT_PATH        = "Effect/Boss/Boss005/efe_bs005_flame";

	// Unity使用  ----------------------------------------------------- //
	public CharacterController		m_CharacterController;
	public BossItemGenerator		m_ItemGenerater;
	public BossTargetSelect			m_targetSelect;
	public BossStatus				m_Status;
	public BossAttackData			m_bossAttackData;
	public BossComm					m_BossComm;
	/// <summary>
	/// CreateNewStateTask copies this and m_rotSpeed into auto_moving.MaxSpeed and
	/// auto_aiming.AimingSpeed before building any task, so every task starts from these defaults.
	/// </summary>
	public float					m_moveSpeed = 30.0f; // 目標[m/s]
	public float					m_rotSpeed = 180.0f;	// degree per sec
	public float					m_RunLimitTime = 10.0f;
	public BossMotionLinkUtility	m_LinkUtil;
	public BossDamage				m_BossDamage;
	public boss05Attack				m_Attack;
	public boss05StateDecide		m_StateDecide;
	public BossStateBlock			m_stateBlock;
	// ラストアタックされるかどうか：ヤラレ率
	public float					m_LastAttackRate = 30.0f;
	// 突進の最大速度・旋回速度
	public float[]					m_ChargeMaxSpd = new float[]{ FIRST_MAX_SPD, MIDDLE_MAX_SPD, PINCH_MAX_SPD };
	/// <summary>
	/// Indices 0, 1 and 2 serve Charge1, Charge2 and Charge3, so both arrays need at least three
	/// entries.
	/// </summary>
	public float[]					m_ChargeAimSpd = new float[]{ FIRST_AIM_SPD, MIDDLE_AIM_SPD, PINCH_AIM_SPD };

	public GameObject				m_FinishEffectPrefab;
	public GameObject				m_BossShadowPrefab;
	public GameObject				m_LockObject;
	/// <summary>
	/// Start attaches indices 0 to 4 to model nodes and collects an AttackHit from each non-null
	/// entry, so the array needs at least five entries.
	/// </summary>
	public GameObject[]				m_ShotTarget;
	/// <summary>
	/// Start attaches indices 0 and 1 to the two foot nodes, so at least two entries are needed.
	/// </summary>
	public GameObject[]				m_NoEnter;
	// private ---------------------------------------------------------- //
	private GameObject				m_BossModel;		// ボスモデルのGameObject
	/// <summary>
	/// Wraps the loaded model so nodes can be looked up by name; it is handed to most tasks as
	/// CollectNode.
	/// </summary>
	private CollectNode				m_BossModelNode;
	private GameObject				m_BindEffectPrefab;		// Bindエフェクト
	private GameObject				m_SmokeEffectPrefab;	// 砂煙エフェクト
	private GameObject				m_CannonEffectPrefab;	// 大砲エフェクト
	private GameObject				m_LaserChargeEffectPrefab;	// レーザーチャージ
	private GameObject				m_LaserHoverEffectPrefab;	// レーザー空中
	private GameObject				m_FlameEffectPrefab;	// 火炎

	private Transform				m_Transform;
	private Transform				m_Target;
	private BossMoveControl			m_MoveControl;		// ボスの移動コントロール
	private boss05Motion			m_Motion;			// ボスのモーション

	// boss用 -------------------------  //
	private AIState					m_aiState;
	/// <summary>
	/// Holds the state UpdateAction returns after it passes a server block to m_StateDecide; it is
	/// written only by Start and SetNextState.
	/// </summary>
	private AIState					m_run_nextState;
	/// <summary>
	/// Both helpers are single shared instances: every task gets the same objects. Update applies
	/// their results only while their Enable flags are on.
	/// </summary>
	private AimingHelper			auto_aiming = new AimingHelper();
	private FrontMoveHelper			auto_moving = new FrontMoveHelper();
	private bool					m_DieFlg		= false;		//ボスの死亡フラグ
	private GameObject				m_NodeTop;
	/// <summary>
	/// GetComponentsInChildren includes the top node's own Transform along with every descendant;
	/// the array goes to the Bind task.
	/// </summary>
	private Transform[]				m_NodeChildlen;				// 拘束エフェクトにしがみつくためにチャイルド配列.

	/// <summary>
	/// m_bind and m_down are latches. StartBind and StartDown set them, and UpdateAction clears
	/// each one when it turns it into a Bind or Down request. The stored times are read only when
	/// that task is built.
	/// </summary>
	private bool					m_bind;
	private float					m_BindTime;
	private bool					m_down;
	private float					m_DownTime;
	/// <summary>
	/// A value of -1 means no group is pending. Reading WeaponGroupNo returns the pending value and
	/// resets it to -1, so one value reaches only one task.
	/// </summary>
	private int						m_WeaponGroupNo = -1;
	/// <summary>
	/// While true, Update turns on max-life damage in BossDamage and forced critical plus full-life
	/// damage on every hit part.
	/// </summary>
	private bool					m_gimmick_down = false;
	/// <summary>
	/// Both the laser task and the last-attack die task get a reference to this same array.
	/// </summary>
	private float[]					m_beam_width = new float[]{120.0f, 192.0f, 120.0f}; 
	/// <summary>
	/// The latest server block, read while Idle; SetupTarget uses its TargetNo to pick the player
	/// to face.
	/// </summary>
	private BossStateBlock.StateBlockInfo	m_blockInfo;
	/// <summary>ラストアタックされるかどうか：サーバーから受け取る.</summary>
	private bool					m_LastAttack = false;
	/// <summary>
	/// Stays false until InitPosDecide places the boss or finds no positions; until then
	/// UpdateAction returns only Idle.
	/// </summary>
	private bool					m_init_decide	= false;
	// 行動関係.
	private BossStateTask			currentTask = null;
	/// <summary>
	/// Holds the task that ChangeStatus displaced, until Update calls its onFinish and reads its
	/// TransParam.
	/// </summary>
	private BossStateTask			prevTask = null;
	// 攻撃部位
	private AttackHit[]				m_AttackHit;
	// 攻撃パターン契約情報
	private BossStateCtrl			m_StateCtrl = null;
	/// <summary>
	/// Awake gives this table to m_StateCtrl, and ChangeStatus checks every transition against it.
	/// Invalid, Die, LastAttack_Die and SkillWait take extra constructor arguments, which
	/// StateElement interprets.
	/// </summary>
	private StateElement[]			ElementList = new StateElement[]
	{
		new StateElement((int)AIState.Invalid,	StateElement.Attr.Move, 0, true),			// 特殊.
		new StateElement((int)AIState.Idle,		StateElement.Attr.Move),
		new StateElement((int)AIState.Damage,	StateElement.Attr.Damage),					// 未使用.
		new StateElement((int)AIState.Down,		StateElement.Attr.Damage),
		new StateElement((int)AIState.Bind,		StateElement.Attr.Damage),
		new StateElement((int)AIState.Die,		StateElement.Attr.Damage, 16, false),		// 特殊.
		new StateElement((int)AIState.LastAttack_Die, StateElement.Attr.Damage, 16, false),	// 特殊.
		// 基本攻撃
		new StateElement((int)AIState.Charge1,	StateElement.Attr.Skill),
		new StateElement((int)AIState.Charge2,	StateElement.Attr.Skill),
		new StateElement((int)AIState.Charge3,	StateElement.Attr.Skill),
		new StateElement((int)AIState.Laser,	StateElement.Attr.Skill),
		new StateElement((int)AIState.Flame,	StateElement.Attr.Skill),
		new StateElement((int)AIState.Cannon,	StateElement.Attr.Skill),
		new StateElement((int)AIState.Approach,	StateElement.Attr.Skill),
		new StateElement((int)AIState.SkillWait,StateElement.Attr.Skill, 16, false),		// 特殊.
	};


	// === 関数群 ===
	public bool	isDead
	{
		// Only Die counts; LastAttack_Die does not make this true.
		get{ return m_aiState == AIState.Die;}
	}

	public BossStatus.LifeState	LifeState
	{
		// Falls back to First when no BossStatus is assigned, and this value is what the cannon
		// task receives.
		get{ if( m_Status != null ){ return m_Status.NowState;} return BossStatus.LifeState.First;}
	}

	public int		WeaponGroupNo
	{
		// Read-and-clear: a second read before a new set yields -1.
		private get{ int wk = m_WeaponGroupNo;	m_WeaponGroupNo = -1;	return wk;}
		set { m_WeaponGroupNo = value;}
	}

	public bool	isLobby
	{
		// With no BossComm the boss runs in offline mode, so local random rolls decide the start
		// position and the last attack.
		get{ if( m_BossComm != null ){ return m_BossComm.isLobby;} return false;}
	}

	public bool	isGimmickDown
	{
		// Write-only; Update pushes this flag into the damage settings every frame.
		set{ m_gimmick_down = value;}
	}

	public CollectNode				BossModelNodeCollect
	{
		get { return m_BossModelNode;}
	}
	public Transform				Target
	{
		get{ return m_Target;}
	}
	public boss05Motion				Motion
	{
		get{ return m_Motion;}
	}
	public BossTargetSelect			TargetSelect
	{
		get{ return m_targetSelect;}
	}
	public BossAttackData			AttackData
	{
		get{ return m_bossAttackData;}
	}

	private bool			isGround
	{
		get {return m_MoveControl.isGround;}
	}
	private float	MoveSpeed
	{
		get{ return m_moveSpeed;}
	}
	private float	RotSpeed
	{
		get{ return m_rotSpeed;}
	}
	private float	RunLimitTime
	{
		get{ return m_RunLimitTime;}
	}

	/// <summary>
	/// Asks the current state's element whether it may change to the requested one; on refusal
	/// nothing changes. On success the running task moves to prevTask without onFinish and
	/// currentTask becomes null. Update then finishes prevTask and builds the new task.
	/// </summary>
	public bool ChangeStatus(AIState _changeto)
	{
		StateElement	cul_st = m_StateCtrl.GetElement((int)(this.Status));
		if( cul_st.IsEnableChange(m_StateCtrl.GetElement((int)(_changeto))) == false )
		{
			return false;
		}
		this.prevTask = this.currentTask;
		this.currentTask = null;
		this.Status = _changeto;
		return true;
	}

	/// <summary>
	/// Releases the two sound groups that Awake loads.
	/// </summary>
	void OnDestroy()
	{
		SoundManager.instance.Release(SoundGroupID.BOSS000);
		SoundManager.instance.Release(SoundGroupID.BOSS005);
	}

	/// <summary>Raises the awake event.</summary>
	void Awake()
	{
		SoundManager.instance.Load(SoundGroupID.BOSS000);
		SoundManager.instance.Load(SoundGroupID.BOSS005);

		// Only offline play sets the global boss ID for weapon parameters.
		if (isLobby == false)
		{
			BossWepParamCollection.BossID = GameConst.BossType.DINOSAUR;
		}

		// Must exist before any ChangeStatus or CreateNewStateTask call, since both look elements
		// up through it.
		m_StateCtrl = new BossStateCtrl();
		m_StateCtrl.ElementList = this.ElementList;

		// Ｔｒａｎｓｆｏｒｍ情報の設定
		m_Transform = this.transform;

		// ボスのモデルをロード
		m_BossModel = (GameObject)ResourceLoadUtil.Create(MODEL_PATH);
		// A missing model is only logged; the lines after this still dereference it.
		if (m_BossModel == null)
		{
			Debug.LogError("Boss Model is NULL!! Check Setting Prefab");
		}
		m_BossModel.name = "boss005";
		// The node collection and the attachment under this object depend on the model having been
		// created above.
		m_BossModelNode = new CollectNode(m_BossModel);
		BossUtil.SetAttachGameObject( m_BossModel, gameObject);

		// ボスのコンポーネントを取得
		m_CharacterController = GetComponent<CharacterController>();
		
		// ボスのモーションオブジェクトのインスタンス化
		m_Motion = new boss05Motion(m_BossModel.GetComponent<Animation>());
		// Start sets motion 1 again at its end.
		m_Motion.SetAnimation(1, 0.3f);
		
		// ボスの移動用コントロール群
		m_MoveControl = new BossMoveControl(m_CharacterController, m_Transform);
		// Aiming starts disabled, so Update leaves the rotation alone until a task enables the
		// helper.
		m_MoveControl.Flying = false;
		m_MoveControl.MoveHelper = auto_moving;
		m_MoveControl.AimHelper = auto_aiming;		// With transform.rotation setting.
		auto_aiming.Enable = false;

		// ダメージ関係
		if( m_BossDamage != null )
		{
			// Routes hits reported by BossDamage to DamageProc.
			m_BossDamage.DelegateProc = new BossDamage.DamageProc(DamageProc);
		}

		// エフェクト関連
		m_BindEffectPrefab          = ResourceLoadUtil.Load(BIND_EFFECT_PATH);
		m_SmokeEffectPrefab         = ResourceLoadUtil.Load(SMOKE_EFFECT_PATH);
		m_CannonEffectPrefab        = ResourceLoadUtil.Load(CANNON_SHOT_EFFECT_PATH);
		m_LaserChargeEffectPrefab   = ResourceLoadUtil.Load(LASER_CHARGE_EFFECT_PATH);
		m_LaserHoverEffectPrefab    = ResourceLoadUtil.Load(LASER_HOVER_EFFECT_PATH);
		m_FlameEffectPrefab         = ResourceLoadUtil.Load(FLAME_EFFECT_PATH);
	}

	/// <summary>Raises the start event.</summary>
	void Start()
	{
		// ボスのモーションオブジェクトのインスタンス化
		Animation	hAnim;
		// Start depends on Awake having created the model, node collection, motion and move
		// control.
		hAnim = m_BossModel.GetComponent<Animation>();

		// モーションリンクの初期化
		if( m_LinkUtil != null )
		{
			m_LinkUtil.Init(hAnim);
		}

		// Model node names are looked up as they stand in the model; a missing node would leave
		// later attachments without a parent.
		m_NodeTop = m_BossModelNode.GetNode("boss_node_top");
		// エフェクトなどで、アタッチする必要のあるGameObjectを取得
		m_NodeChildlen = m_NodeTop.GetComponentsInChildren<Transform>();
		// Lock-on, no-enter and shot-target objects are parented to model nodes so they follow the
		// animation.
		BossUtil.SetAttachGameObject(m_LockObject, m_BossModelNode.GetNode("nc_b_kosi"));
		BossUtil.SetAttachGameObject(m_NoEnter[0], m_BossModelNode, "nc_b_asisaki_L2");
		BossUtil.SetAttachGameObject(m_NoEnter[1], m_BossModelNode, "nc_b_asisaki_R2");
		BossUtil.SetAttachGameObject(m_ShotTarget[0], m_BossModelNode, "nc_b_kosi");
		BossUtil.SetAttachGameObject(m_ShotTarget[1], m_BossModelNode, "nc_b_sippo3");
		BossUtil.SetAttachGameObject(m_ShotTarget[2], m_BossModelNode, "nc_b_atama");
		BossUtil.SetAttachGameObject(m_ShotTarget[3], m_BossModelNode, "nc_b_asi_L2");
		BossUtil.SetAttachGameObject(m_ShotTarget[4], m_BossModelNode, "nc_b_asi_R2");

		// 被弾設定ハック.
		m_AttackHit = new AttackHit[m_ShotTarget.Length];
		// A null target leaves a null slot in m_AttackHit, which Update skips.
		for(int cnt = 0;cnt < m_ShotTarget.Length;cnt++)
		{
			if( m_ShotTarget[cnt] != null )
			{
				m_AttackHit[cnt] = m_ShotTarget[cnt].GetComponent<AttackHit>();
			}
		}

		// ボス影設定
		if( m_BossShadowPrefab != null )
		{
			UnityEngine.Object	mPrefabInstance;
			// The shadow is created detached at the origin; Init binds it to a model node.
			mPrefabInstance = Instantiate(m_BossShadowPrefab, Vector3.zero, Quaternion.identity);
			GameObject	BossObj = mPrefabInstance as GameObject;
			if( BossObj != null )
			{
				Shadow		cs;
				cs = BossObj.GetComponent<Shadow>();
				if( cs != null )
				{
					cs.Init(m_BossModelNode.GetNode("nc_b_kosi"), 2.0f, 1500.0f, new Vector3(8.0f, 1.0f, 8.0f));
				}
			}
		}

		if( m_LinkUtil != null )
		{
			string		cul_motion;
			Transform	effect_hook;
			// 足音地響き追加.
			cul_motion   = this.m_Motion.MotionStr(2);
			effect_hook = m_BossModelNode.GetNodeTransform("nc_b_asisaki_R2");
			// 砂煙登録
			m_LinkUtil.AddCreateTrgEffect(cul_motion, 0.8f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.NO, m_SmokeEffectPrefab,
										  1, Vector3.zero, effect_hook, LinkUtilInfo.Attach.NO, string.Empty);
			effect_hook = m_BossModelNode.GetNodeTransform("nc_b_asisaki_L2");
			m_LinkUtil.AddCreateTrgEffect(cul_motion, 1.5f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.NO, m_SmokeEffectPrefab,
										  1, Vector3.zero, effect_hook, LinkUtilInfo.Attach.NO, string.Empty);
			// 地響き登録
			m_LinkUtil.AddCameraShake(cul_motion, 0.8f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.NO, 0.1f, string.Empty);
			m_LinkUtil.AddCameraShake(cul_motion, 1.6f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.NO, 0.1f, string.Empty);
			// 足音登録
			effect_hook = m_BossModelNode.GetNodeTransform("nc_b_asisaki_R2");
			m_LinkUtil.AddSoundPlay(cul_motion, 0.8f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.NO,
							SoundID.SE_BS005_FOOTSTEPS_1, LinkUtilInfo.PlayInfo.PL3D, effect_hook, string.Empty);
			effect_hook = m_BossModelNode.GetNodeTransform("nc_b_asisaki_L2");
			m_LinkUtil.AddSoundPlay(cul_motion, 1.6f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.NO,
							SoundID.SE_BS005_FOOTSTEPS_2, LinkUtilInfo.PlayInfo.PL3D, effect_hook, string.Empty);
		}

		// ボスの移動用コントロール群の初期化
		m_MoveControl.MoveVec = Vector3.zero;
		// Keeps the placed facing as the first rotation target.
		m_MoveControl.Rotate  = m_Transform.rotation;
		// Idle is set directly, not through ChangeStatus. currentTask is still null, so the first
		// Update's SetupDefaultTask builds the Idle task.
		m_aiState = AIState.Idle;
		this.m_run_nextState = AIState.Idle;
		m_DieFlg	= false;

		if( m_BossComm != null )
		{
			// Comm must be initialised before the info and action requests are sent.
			m_BossComm.Init(this.gameObject);
			m_BossComm.SendRequestBossDinoInfo();
			m_BossComm.SendRequestAction();
		}

		// HPは表示
		if( m_Status != null )
		{
			// Turns the boss HP gauge on.
			m_Status.DispGauge = true;
		}
		// 初期モーションの設定
		m_Motion.SetAnimation(1, 0.3f);
	}

	/// <summary>Raises the update event.</summary>
	void Update ()
	{
		// Copies the lobby flag into BossStatus every frame.
		if( m_Status != null )
		{
			m_Status.isLobby = isLobby;		// 純正の敵ゲージ使う.
		}
		if( m_BossDamage != null )
		{
			// Damage flags follow m_gimmick_down each frame, so setting isGimmickDown back to
			// false ends the boost on the next Update.
			m_BossDamage.LifeMaxDmgEnable = m_gimmick_down;			// Specification value
		}
		// 攻撃部位も設定
		if( m_AttackHit != null )
		{
			foreach(AttackHit hit in m_AttackHit)
			{
				if( hit != null )
				{
					hit.ForceCritical		= m_gimmick_down;			// Specification value
					hit.LifeMaxFullDmgEnable	= m_gimmick_down;		// Specification value
				}
			}
		}

		// タスク状態.
		this.SetupDefaultTask(null);
		// 遷移判定とタスク.
		AIState 	cul_status = this.UpdateAction();
		BossStateTransParam	cul_param = null;
		if( cul_status != AIState.Invalid )
		{
			// When the change is refused, the current task keeps running untouched.
			if( this.ChangeStatus(cul_status) == true )
			{
				// 割り込み
				// 思考状態は変える.
				if( this.prevTask != null )
				{
					// The displaced task is finished before its successor is created, and its
					// TransParam is kept for that successor.
					this.prevTask.onFinish();
					cul_param = this.prevTask.TransParam;
					this.prevTask = null;
				}
				this.currentTask = this.CreateNewStateTask(cul_status);
				if( this.currentTask != null )
				{
					// Skill states need a target from m_blockInfo. On failure this only logs, and
					// the task starts with whatever target was set before.
					if(( this.currentTask.StateElement.isSkill == true )&&( this.SetupTarget() == false ))
					{
						DebugUtil.LogWarningZalvolio("### SetupTarget() is failed. on ChangeStatus.");
					}
					// The old parameters pass on only when they name this state. For example, with
					// ToState == (int)AIState.Laser and cul_status Laser they pass; otherwise they
					// are dropped.
					if(( cul_param != null )&&( cul_param.ToState == (int)cul_status))
					{
						this.currentTask.TransParam = cul_param;
					}
					this.currentTask.onInit();
					// Cleared right after onInit, so the parameters affect only task setup.
					this.currentTask.TransParam = null;
					// Death states also take the block's target, after onInit.
					if(( cul_status == AIState.Die )||( cul_status == AIState.LastAttack_Die))
					{
						if( this.SetupTarget() == false )
						{
							DebugUtil.LogWarningZalvolio("### SetupTarget() is failed. on ChangeStatus.");
						}
					}
				}
			}
		}
		else
		{
			// Reached only when m_run_nextState holds Invalid, since every other path of
			// UpdateAction returns a concrete state.
			DebugUtil.LogWarningZalvolio("# 005BossCtrl:Invalid state returned.");
		}
		// 行動状態実行
		if(( this.currentTask != null )&&( this.currentTask.Run() == true))
		{
			// 終わった
			this.SetTarget(null);
			// When Run reports completion, the target is cleared, the task is finished and its
			// TransParam is kept. Setting Status to Invalid makes the following SetupDefaultTask
			// call build SkillWait when that parameter is non-null, else Idle.
			this.currentTask.onFinish();
			cul_param = this.currentTask.TransParam;
			this.currentTask = null;
			this.prevTask = null;
			this.Status = AIState.Invalid;
		}
		// 行動リストにない.
		this.SetupDefaultTask(cul_param);

		// モーション更新
		m_Motion.UpdateMotion();

		// 目標設定.
		// 回転取得.
		if( auto_aiming.Enable == true )
		{
			Quaternion	q;
			// 引数に変更ピットを渡すと、無理やり回転を合わせに行くので渡さない.
			q = new Quaternion();
			// The rotation computed by the aiming helper replaces the move control's rotation
			// target.
			auto_aiming.Run(Target, m_Transform, ref q);
			// 回転設定.
			m_MoveControl.Rotate = q;
		}
		// 移動量取得
		if( auto_moving.Enable == true )
		{
			Vector3		mv = new Vector3(0f, 0f, 0f);
			// Reads the rotation just written by aiming, so moving runs along the new facing;
			// swapping these two blocks would move along the old facing.
			auto_moving.Run(this.Target, m_Transform, m_MoveControl.Rotate, out mv);
			// 移動設定
			m_MoveControl.MoveVec = mv;
		}


		// 死亡判定：HPから判定
		if( m_Status != null )
		{
			// Death is recorded after UpdateAction has already run this frame, so a zero-HP frame
			// turns into Die or LastAttack_Die on the next Update.
			m_DieFlg = (m_Status.NowLife <= 0);
		}

		// 移動
		m_MoveControl.UpdateMove();

		// ダメージ状態.
		if( m_BossDamage != null )
		{
			// ダウン判定.
			if( m_BossDamage.isDown == true )
			{
				// Both latches can set in the same frame. UpdateAction serves bind first and
				// leaves m_down set for a later frame.
				StartDown( m_BossDamage.DownTime );
			}
			if( m_BossDamage.isBind == true )
			{
				StartBind( m_BossDamage.BindTime );
			}
		}

		//同期情報の取得および送信
		if( isLobby == true )
		{
			if( m_Status != null )
			{
				// In lobby mode, server HP overwrites local life every frame.
				m_Status.NowLife	= m_BossComm.HP;
				m_Status.TempLife	= m_BossComm.TMPHP;
				m_Status.SetupLife(m_BossComm.MHP);
			}
			// Server-driven bind and down apply only while traps are enabled; a down from the
			// server always lasts TRAP_DOWN_TIME (3 s).
			if((m_BossComm.BindTime > 0.0f )&&( this.isTrapEnable == true ))
			{
				StartBind(m_BossComm.BindTime);
			}
			if(( m_BossComm.isDown == true )&&( this.isTrapEnable == true ))
			{
				StartDown(TRAP_DOWN_TIME);
			}

			// ラストアタック情報取得
			m_LastAttack = m_BossComm.isLastAtk;
			// サーバへ位置設定
			m_BossComm.SendPosition(m_Transform.position);
			// Position and distance go to the server every frame, followed by a new last-attack
			// request using m_LastAttackRate.
			m_BossComm.SendDistance( m_Transform.position );
			// ラストアタックされるかどうか要求
			m_BossComm.SendRequestLastAttack(this.m_LastAttackRate);
		}
	}

	/// <summary>
	/// Resolves the player named by the latest server block's TargetNo. It returns false, leaving
	/// the current target unchanged, when there is no block or no such player.
	/// </summary>
	private bool	SetupTarget()
	{
		Transform	target_t = null;
		if( m_blockInfo != null )
		{
			PlayerControl	target_c = BossUtil.GetCommNoPlayer(m_blockInfo.TargetNo);
			if( target_c != null )
			{
				target_t = target_c.transform;
			}
		}
		if( target_t != null )
		{
			this.SetTarget(target_t);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Acts only when Status is Invalid or no task exists. It builds SkillWait when transition
	/// parameters are given, else Idle, and sets Status directly without a table check.
	/// CreateNewStateTask always returns a task, so a call that passes the first test returns true.
	/// </summary>
	private bool	SetupDefaultTask(BossStateTransParam _transParam)
	{
		if(( Status == AIState.Invalid )||( this.currentTask == null))
		{
			AIState	cul_status = AIState.Idle;
			if( _transParam != null )
			{
				cul_status = AIState.SkillWait;
			}
			// 初期化
			this.currentTask = this.CreateNewStateTask(cul_status);
			if( this.currentTask != null )
			{
				if( _transParam != null )
				{
					this.currentTask.TransParam = _transParam;
				}
				this.currentTask.onInit();
				this.currentTask.TransParam = null;
				this.Status = cul_status;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Priority runs death, then bind, then down, then a server block (only while Idle). Each
	/// branch returns at once, so only one latch is consumed per call.
	/// </summary>
	private AIState	UpdateAction()
	{
		AIState ret_status = AIState.Idle;

		// サーバー同期.
		if( InitPosDecide() )
		{
			// 当たり判定不明
			// ※攻撃確率かどうかは死んだタイミング
			if( m_DieFlg == true )
			{
				// 死ぬモーションに行く.
				if( isLobby == false )
				{
					// ラストアタック判定.
					m_LastAttack = ((UnityEngine.Random.value * 100.0f)<m_LastAttackRate);
				}
				if( m_LastAttack == true )
				{
					// ラストアタック死亡
					ret_status = AIState.LastAttack_Die;
				}
				else
				{
					ret_status = AIState.Die;
				}
				return ret_status;
			}
			// 動きを拘束
			if( m_bind == true )
			{
				m_bind = false;
				ret_status = AIState.Bind;
				return ret_status;
			}
			// 他の行動は終了後
			if( m_down == true )
			{
				m_down = false;
				ret_status = AIState.Down;
				return ret_status;
			}
			// サーバー同期.
			if( (this.Status == AIState.Idle )&&( this.m_stateBlock != null ))
			{
				// A block with a negative StateNo is ignored and Idle is returned.
				m_blockInfo = this.m_stateBlock.LatestBlock;
				if(( m_blockInfo != null )&&(m_blockInfo.StateNo >= 0))
				{
					// The block's weapon group is handed to m_StateDecide here, and the state to
					// enter is read from m_run_nextState right after.
					m_StateDecide.SetActionState(m_blockInfo.StateNo, m_blockInfo.WeaponGrpNo);
					return this.m_run_nextState;
				}
			}
		}
		return ret_status;
	}
	/// <summary>
	/// Builds a task for a state, wiring in the shared helpers, motion link and node collection.
	/// Skill tasks also read WeaponGroupNo, which consumes the pending group. Approach and
	/// SkillWait leave the pending group untouched.
	/// </summary>
	public BossStateTask	CreateNewStateTask(AIState _state)
	{
		BossStateTask	task = null;

		// 移動設定の初期値.
		auto_moving.MaxSpeed = m_moveSpeed;
		// Resetting the speeds here undoes any change made by the previous task.
		auto_aiming.AimingSpeed = m_rotSpeed;

		switch(_state)
		{
		case AIState.Invalid:
		case AIState.Idle:
			task = new Boss005_IdleTask(m_Motion);
			task.StateElement = this.m_StateCtrl.GetElement((int)AIState.Idle);
			break;
		case AIState.Damage:		// 未実装
			break;
		case AIState.Down:
			task = new Boss005_DownTask(m_Motion);
			task.MotionLinkUtil = this.m_LinkUtil;
			task.autoAiming = this.auto_aiming;
			task.autoMoving = this.auto_moving;
			task.MoveControl = this.m_MoveControl;
			((Boss005_DownTask)task).BossControl = this;
			((Boss005_DownTask)task).DownTime = this.m_DownTime;
			task.StateElement = this.m_StateCtrl.GetElement((int)AIState.Down);
			break;
		case AIState.Bind:
			task = new Boss005_BindTask(m_Motion);
			task.MotionLinkUtil = this.m_LinkUtil;
			task.autoAiming = this.auto_aiming;
			task.autoMoving = this.auto_moving;
			task.MoveControl = this.m_MoveControl;
			((Boss005_BindTask)task).BossControl = this;
			((Boss005_BindTask)task).NodeChildlen = this.m_NodeChildlen;
			((Boss005_BindTask)task).BindTime = this.m_BindTime;
			((Boss005_BindTask)task).BindEffect = this.m_BindEffectPrefab;
			task.StateElement = this.m_StateCtrl.GetElement((int)AIState.Bind);
			break;
		case AIState.Die:
			task = new Boss005_DieTask(m_Motion);
			task.MotionLinkUtil = this.m_LinkUtil;
			task.CollectNode = this.m_BossModelNode;
			task.autoAiming = this.auto_aiming;
			task.autoMoving = this.auto_moving;
			task.MoveControl = this.m_MoveControl;
			((Boss005_DieTask)task).FinishEffect = this.m_FinishEffectPrefab;
			((Boss005_DieTask)task).RunEffect = this.m_SmokeEffectPrefab;
			task.StateElement = this.m_StateCtrl.GetElement((int)AIState.Die);
			break;
		case AIState.LastAttack_Die:
			task = new Boss005_LastAttackDieTask(m_Motion);
			task.MotionLinkUtil = this.m_LinkUtil;
			task.CollectNode = this.m_BossModelNode;
			task.autoAiming = this.auto_aiming;
			task.autoMoving = this.auto_moving;
			task.MoveControl = this.m_MoveControl;
			task.BossAttack = this.m_Attack;
			// Reading the property clears m_WeaponGroupNo, so the next task sees -1 unless a new
			// group is set.
			task.WeaponGroupNo = this.WeaponGroupNo;
			((Boss005_LastAttackDieTask)task).FinishEffect = this.m_FinishEffectPrefab;
			((Boss005_LastAttackDieTask)task).RunEffect = this.m_SmokeEffectPrefab;
			((Boss005_LastAttackDieTask)task).BeamWidthArray = this.m_beam_width;
			task.StateElement = this.m_StateCtrl.GetElement((int)AIState.LastAttack_Die);
			break;
		case AIState.Charge1:
		case AIState.Charge2:
		case AIState.Charge3:
			task = new Boss005_ChargeTask(m_Motion);
			task.MotionLinkUtil = this.m_LinkUtil;
			task.CollectNode = this.m_BossModelNode;
			task.autoAiming = this.auto_aiming;
			task.autoMoving = this.auto_moving;
			task.MoveControl = this.m_MoveControl;
			task.BossAttack = this.m_Attack;
			task.SkillDist = CHARGE_DISTANCE;
			task.SkillAngle = CHARGE_ANGLE;
			task.WeaponGroupNo = this.WeaponGroupNo;
			((Boss005_ChargeTask)task).initialSpeed = CHARGE_SPEED;
			((Boss005_ChargeTask)task).BossControl = this;
			((Boss005_ChargeTask)task).RunEffect = this.m_SmokeEffectPrefab;
			// The charge level picks count and speeds. For example, Charge2 gets ChargeCnt 4,
			// MaxSpeed m_ChargeMaxSpd[1] (200 by default) and AimSpeed m_ChargeAimSpd[1] (35 by
			// default).
			if( _state == AIState.Charge1 )
			{
				((Boss005_ChargeTask)task).ChargeCnt = FIRST_CNT;
				((Boss005_ChargeTask)task).MaxSpeed = m_ChargeMaxSpd[0];
				((Boss005_ChargeTask)task).AimSpeed = m_ChargeAimSpd[0];
			}
			else if( _state == AIState.Charge2 )
			{
				((Boss005_ChargeTask)task).ChargeCnt = MIDDLE_CNT;
				((Boss005_ChargeTask)task).MaxSpeed = m_ChargeMaxSpd[1];
				((Boss005_ChargeTask)task).AimSpeed = m_ChargeAimSpd[1];
			}
			else if( _state == AIState.Charge3 )
			{
				((Boss005_ChargeTask)task).ChargeCnt = PINCH_CNT;
				((Boss005_ChargeTask)task).MaxSpeed = m_ChargeMaxSpd[2];
				((Boss005_ChargeTask)task).AimSpeed = m_ChargeAimSpd[2];
			}
			task.StateElement = this.m_StateCtrl.GetElement((int)_state);
			break;
		case AIState.Laser:
			task = new Boss005_LaserTask(m_Motion);
			task.MotionLinkUtil = this.m_LinkUtil;
			task.CollectNode = this.m_BossModelNode;
			task.autoAiming = this.auto_aiming;
			task.autoMoving = this.auto_moving;
			task.BossAttack = this.m_Attack;
			task.SkillDist = LASER_DISTANCE;
			task.SkillAngle = LASER_ANGLE;
			task.WeaponGroupNo = this.WeaponGroupNo;
			((Boss005_LaserTask)task).BossObj = this.gameObject;
			((Boss005_LaserTask)task).RunEffect = this.m_SmokeEffectPrefab;
			((Boss005_LaserTask)task).ChargeEffect = this.m_LaserChargeEffectPrefab;
			((Boss005_LaserTask)task).HoverEffect = this.m_LaserHoverEffectPrefab;
			((Boss005_LaserTask)task).BeamWidthArray = this.m_beam_width;
			((Boss005_LaserTask)task).initialSpeed = LASER_SPEED;
			task.StateElement = this.m_StateCtrl.GetElement((int)AIState.Laser);
			break;
		case AIState.Flame:
			task = new Boss005_FlameTask(m_Motion);
			task.MotionLinkUtil = this.m_LinkUtil;
			task.CollectNode = this.m_BossModelNode;
			task.autoAiming = this.auto_aiming;
			task.autoMoving = this.auto_moving;
			task.BossAttack = this.m_Attack;
			task.SkillDist = FLAME_DISTANCE;
			task.SkillAngle = FLAME_ANGLE;
			task.WeaponGroupNo = this.WeaponGroupNo;
			((Boss005_FlameTask)task).initialSpeed = FLAME_SPEED;
			((Boss005_FlameTask)task).BossControl = this;
			((Boss005_FlameTask)task).FlameEffect = this.m_FlameEffectPrefab;
			task.StateElement = this.m_StateCtrl.GetElement((int)AIState.Laser);
			break;
		case AIState.Cannon:
			task = new Boss005_CannonTask(m_Motion);
			task.MotionLinkUtil = this.m_LinkUtil;
			task.CollectNode = this.m_BossModelNode;
			task.autoAiming = this.auto_aiming;
			task.autoMoving = this.auto_moving;
			task.BossAttack = this.m_Attack;
			task.SkillDist = CANNON_DISTANCE;
			task.SkillAngle = CANNON_ANGLE;
			task.WeaponGroupNo = this.WeaponGroupNo;
			((Boss005_CannonTask)task).initialSpeed = CANNON_SPEED;
			((Boss005_CannonTask)task).BossControl = this;
			((Boss005_CannonTask)task).LifeState = this.LifeState;
			((Boss005_CannonTask)task).RunEffect = this.m_SmokeEffectPrefab;
			((Boss005_CannonTask)task).BombEffect = this.m_CannonEffectPrefab;
			task.StateElement = this.m_StateCtrl.GetElement((int)AIState.Laser);
			break;
		case AIState.Approach:
			task = new Boss005_ApproachTask(m_Motion);
			task.MotionLinkUtil = this.m_LinkUtil;
			task.CollectNode = this.m_BossModelNode;
			task.autoAiming = this.auto_aiming;
			task.autoMoving = this.auto_moving;
			task.BossAttack = this.m_Attack;
			task.SkillDist = APPROACH_DISTANCE;
			task.SkillAngle = APPROACH_ANGLE;
			((Boss005_ApproachTask)task).initialSpeed = APPROACH_SPEED;
			task.StateElement = this.m_StateCtrl.GetElement((int)AIState.Approach);
			break;
		case AIState.SkillWait:
			// SkillWait gets only the moving helper and no motion link or target wiring.
			task = new Boss005_SkillWaitTask(m_Motion);
			// ターゲット向く.
			task.autoMoving = this.auto_moving;
			// 行動
			task.StateElement = this.m_StateCtrl.GetElement((int)AIState.SkillWait);
			break;
		}
		// idは行動リストで決まる
		if( task != null )
		{
			// For Invalid an Idle task is built, but aiState keeps 0, the Invalid value.
			task.aiState = (int)_state;
		}
		else
		{
			// Damage, or any state without a case, falls back to an Idle task recorded as Idle.
			task = new Boss005_IdleTask(m_Motion);
			task.StateElement = this.m_StateCtrl.GetElement((int)AIState.Idle);
			task.aiState = (int)AIState.Idle;
		}

		return task;
	}

	/// <summary>
	/// Sets the state UpdateAction will next return for a server block.
	/// </summary>
	public void SetNextState(AIState _state)
	{
		m_run_nextState = _state;
	}
	public void SetTarget(Transform _target)
	{
		m_Target = _target;
	}
	/// <summary>
	/// A later call before UpdateAction consumes the latch overwrites the duration.
	/// </summary>
	private void	StartDown(float _time)
	{
		m_down = true;
		m_DownTime = _time;
	}
	private void	StartBind(float _time)
	{
		m_bind = true;
		m_BindTime = _time;
	}
	/// <summary>
	/// Sends only when the comm's CommUnq is a BossCommDino; otherwise the call has no effect.
	/// </summary>
	public void	SendTrapHit()
	{
		if( m_BossComm != null )
		{
			BossCommDino	comm_dino = m_BossComm.CommUnq as BossCommDino;
			if( comm_dino != null )
			{
				comm_dino.SendTrapHit();
			}
		}
	}

	// 初期配置が決まった
	bool	InitPosDecide()
	{
		// Returns whether the start position is fixed. It sends the position count on each call
		// until a position is chosen. With no enabled collection it marks the boss as decided at
		// once.
		BossInitPosCollection	init_node = BossInitPosCollection.instance;
		if(( init_node != null )&&( init_node.isEnable() == true ))
		{
			// まだ決めていない
			if( m_init_decide == false )
			{
				if( m_BossComm != null )
				{
					m_BossComm.SendRequestInitPosCnt(init_node.Length);
				}
				// 初期配置決める.
				int	select = -1;
				if( isLobby == true )
				{
					// サーバーから決められたのを貰う.
					select = m_BossComm.InitPosNo;
				}
				else
				{
					// ローカルは乱数で.
					select = UnityEngine.Random.Range(0, init_node.Length);
				}
				if( select >= 0 )
				{
					// Out-of-range numbers fall back to 0; with 3 positions and select 5, position
					// 0 is used. Offline, Random.Range(0, Length) already yields 0 to Length-1.
					select = (select >= init_node.Length)? 0 : select;
					m_Transform.position = init_node[select].position;
					m_Transform.rotation = init_node[select].rotation;
					m_init_decide = true;
					return true;
				}
			}
		}
		else
		{
			// 初期配置要素無し.
			m_init_decide = true;
		}
		return m_init_decide;
	}
	// ダメージ取得.
	private void	DamageProc(ShotHitInfo _info)
	{
		// Only DAMAGE and TRAP_BOMB hits are considered. In lobby mode damage values come from the
		// server, so no local life change is made here.
		if(( _info.damageType == WeaponParam.DamageType.DAMAGE )||( _info.damageType == WeaponParam.DamageType.TRAP_BOMB ))
		{
			// 削り.

			// オンライン.
			if( isLobby == true )
			{
				// DMG値処理はサーバーから受け取るのでこっちでは何もなし.
			}
		}
	}

	/// <summary>
	/// Sets the idle time.
	/// 待ち時間を調整.
	/// </summary>
	/// <param name="_skill_param">Skill parameter.</param>
	private void SetIdleTime(BossWeponSkillParam _skill_param)
	{
		// Copies the skill's afterSkillWait onto the running task; a null parameter or no task
		// leaves everything unchanged.
		if(( _skill_param!= null )&&( this.currentTask != null ))
		{
			this.currentTask.AfterSkillWait = _skill_param.afterSkillWait;
		}
	}

	// ギミック攻撃
	private void	GimmickDown()
	{
		// 起動できる.
		if( isTrapEnable == true )
		{
			// Latches a bind of GIMMICK_DOWN_TIME (10 s), which the next UpdateAction turns into
			// the Bind state.
			StartBind(GIMMICK_DOWN_TIME);
		}
	}
}
