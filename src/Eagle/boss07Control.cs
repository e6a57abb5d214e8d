/*
 * Runs a flying boss as a state machine of boss07StateBase objects. SetNextActionState only
 * records a pending state. On the next Update that state is built: the old object gets Finish,
 * then a new one is constructed and gets Init, and from then on it gets Update and LateUpdate
 * every frame. When idle ends, the next attack comes from the latest state block and the decide
 * object, or is forced to a cyclone by HP thresholds; it is reached through a MOVE_AIM_TARGET
 * approach whose limits come from the exec param table. After the state runs, Update adds a
 * banking roll, advances motion and movement, and applies a vertical hover bob. In lobby mode it
 * syncs HP, traps, cyclone counts and rotation through BossComm.
 */
using UnityEngine;

public class boss07Control : MonoBehaviour
{
	/// <summary>
	/// Prefixes joined with asset names in Awake; the effect and model prefabs are loaded from
	/// these folders.
	/// </summary>
	private const string EFFECT_PREFAB_RESOURCE_PATH = "Effect/Boss/Boss007/";
	private const string MODEL_PREFAB_RESOURCE_PATH = "Model/Boss/Boss007/";

	/// <summary>
	/// Pairs an inspector-set object with the bone it is parented to in Start, after the model's
	/// CollectNode exists.
	/// </summary>
	[System.Serializable]
	public class ObjectAttachInfo
	{
		public GameObject gameObject;
		public string boneName;
	}

	// ステータス.
	public BossStatus m_Status = null;
	// 敵選定.
	public BossTargetSelect m_TargetSelect = null;
	// 攻撃.
	public boss07Attack m_Attack = null;
	public BossAttackData m_AttackData = null;

	// 行動関連データ.
	public BossMotionLinkUtility m_LinkUtil = null;
	// ダメージ情報.
	public BossDamage m_Damage = null;
	// 次に取る行動の判別.
	public boss07StateDecide m_StateDecide = null;
	// 行動ブロック情報.
	public BossStateBlock m_StateBlock = null;

	// エージェント通信.
	public BossComm m_BossComm = null;

	// 影プレハブ.
	public GameObject m_ShadowPrefab;
	public GameObject m_FinishPrefab;

	// アタッチオブジェクト情報.
	public ObjectAttachInfo[] m_ObjAttachInfo;

	// 地表の煙エフェクト.
	public Transform m_EffTransfomeBlastGroundSmock = null;

	// 弱点による行動フラグ.
	public boss07CycloneObject m_CycloneObject = null;

	private GameObject m_BossModel;
	private Transform m_Transform;
	private Animation m_Animation;
	private boss07Motion m_Motion;
	private CharacterController m_CharacterController;
	private BossMoveControl m_MoveControl;
	private CollectNode m_BossModelNode;

	/// <summary>
	/// Duration given to the next idle state; it is reset to zero when used, so SetIdleTime must be
	/// called before the IDLE request is processed.
	/// </summary>
	private float m_IdleTime = 0.0f;
	/// <summary>
	/// Together with ActionState.IDLE this triggers the attack decision in Update; it is cleared
	/// each time a new idle state is built.
	/// </summary>
	private bool m_IsIdleEnd = false;
	private Transform m_Target = null;
	private Vector3 m_TargetPos = Vector3.zero;

	/// <summary>
	/// Weapon group passed to attack state constructors; -1 until an attack is chosen or for
	/// non-attack states.
	/// </summary>
	private int m_WeaponGroupNo = -1;

	/// <summary>
	/// Current state; m_ActionStateNext and m_ActionStateChange hold the pending request until the
	/// next Update applies it.
	/// </summary>
	private ActionState m_ActionState = ActionState.INVALID;
	private ActionState m_ActionStateNext = ActionState.INVALID;
	private boss07StateBase m_ActionStateFunc;
	private bool m_ActionStateChange = false;
	/// <summary>
	/// Attack to perform after the MOVE_AIM_TARGET approach; its exec param row is looked up when
	/// the approach state is built.
	/// </summary>
	private ActionState m_NextAttackState = ActionState.INVALID;

	public float m_MoveSpeed = 95.0f;
	public float m_RotSpeed = 160.0f;
	public float m_RunLimitTime = 10.0f;

	/// <summary>
	/// Base height taken in Awake; while the bob runs, the Y position is rewritten from this value
	/// every frame.
	/// </summary>
	private float m_InitPosY = 0.0f;

	private bool m_IsDead = false;
	/// <summary>
	/// True only until the first DIE state is built, so a DIE requested again after the last attack
	/// gets false.
	/// </summary>
	private bool m_IsDeadCamera = true;
	private GameObject m_OriginObj;

	private bool m_IsLastAttack = false;
	private bool m_IsCommLastAttack = false;
	/// <summary>
	/// Percent chance of a last attack, indexed by BossRank; element 0 is used when the rank is out
	/// of range.
	/// </summary>
	public float[] m_LastAttackRate = new float[7];

	/// <summary>
	/// Down and bind requests and their durations, set by StartDown and StartBind and turned into
	/// state requests in Update.
	/// </summary>
	private bool m_IsDown = false;
	private float m_DownTime = 0.0f;
	private bool m_IsBind = false;
	private float m_BindTime = 0.0f;

	private GameObject m_HoveringEffectObj;
	private ParticleEmitter m_HoveringEffectEmitter;

	private GameObject m_EffPrefabHovering;
	private GameObject m_EffPrefabBlastGroundSmoke;
	private GameObject m_EffPrefabTornadoCharge;
	private GameObject m_EffPrefabBlastWind;

	/// <summary>
	/// Banking roll: the previous yaw and an accumulated Z angle driven by yaw change, applied in
	/// Update while enabled.
	/// </summary>
	private bool m_MoveRollEnable = false;
	private float m_MoveRollPrevRotY = 0.0f;
	private float m_MoveRollAccumulateRotZ = 0.0f;
	private bool m_MoveRollInit = false;

	// 上下に浮遊状態になる.
	private bool m_CalcFlyingOffsetY = true;
	/// <summary>
	/// Bob phase timer and a fade timer in 0..0.6 that scales the bob amplitude down during
	/// attacks.
	/// </summary>
	private float m_FlyOffsetPosTimer = 0.0f;
	private float m_OffsetYFadeTimer = 0.0f;

	// CPU制御用.
	private BossStateBlock.StateBlockInfo m_BlockInfo;
	/// <summary>
	/// Comm number of the player picked from the latest state block, used to find the target
	/// transform.
	/// </summary>
	private int m_CommTargetNo = -1;
	private bool m_CycloneFlag = false;

	/// <summary>
	/// HP at CycloneBegin; losing 100 from it while the cyclone runs makes the boss fall.
	/// </summary>
	private int m_CycloneBeginHP = 0;
	private bool m_CycloneFall = false;

	/// <summary>
	/// The exec count is how many HP-threshold cyclones have been earned; it only ever rises, and
	/// each rise sets the flag that forces one cyclone.
	/// </summary>
	private bool m_CycloneExecFlag = false;
	private int m_CycloneExecCount = 0;
	private int m_CommRecvCycloneExecCount = 0;

	/// <summary>
	/// MAX_ROTZ caps the bank angle in degrees and is the base of the blast angle; MAX_ROTANGLE
	/// caps the per-frame yaw change fed into the bank; TRAP_DOWN_TIME is the down duration for
	/// comm-driven downs.
	/// </summary>
	private const float MAX_ROTZ = 18.0f;
	private const float MAX_ROTANGLE = 1.5f;
	private const float TRAP_DOWN_TIME = 2.0f;

	/// <summary>
	/// The first five values are non-attack states, MOVE_AIM_TARGET is the approach, and the ATK_
	/// values each have a row in the exec table and a weapon group mapping.
	/// </summary>
	public enum ActionState
	{
		INVALID = 0,
		IDLE, 
		DOWN,
		BIND,
		DIE,

		MOVE_AIM_TARGET,
		ATK_VALCAN,
		ATK_BLAST,
		ATK_TORNADO,
		ATK_SP_CYCLONE,
		ATK_BLAST_VALCAN,
		ATK_DIVE,
		ATK_LAST,
	}

	// モーション番号(boss07Motion.AnimeRequestState).
	public enum MotionNo
	{
		/// <summary>
		/// Aliases onto boss07Motion request states, so casting either way gives the same number.
		/// </summary>
		BST07_0001_IDLE				= (int)boss07Motion.AnimeRequestState.Idle,
		BST07_0003_FLY				= (int)boss07Motion.AnimeRequestState.Walk,
		BST07_0100_DOWN_START		= (int)boss07Motion.AnimeRequestState.Rise_St,
		BST07_0200_DOWN_LOOP		= (int)boss07Motion.AnimeRequestState.Rise_St01,
		BST07_0400_DOWN_END_FLY		= (int)boss07Motion.AnimeRequestState.Rise_Down,
		BST07_0500_DOWN_GROUND		= (int)boss07Motion.AnimeRequestState.Down_St,
		BST07_0600_DOWN_WAKEUP		= (int)boss07Motion.AnimeRequestState.Wakeup_St,
		BST07_0700_DOWN_WAKEUP_END	= (int)boss07Motion.AnimeRequestState.Wakeup_Ed,
	}

	/// <summary>
	/// Approach limits for one attack: the distance and angle handed to boss07StateMoveAimTarget,
	/// and the state used to approach.
	/// </summary>
	public class ActionStateExecParam
	{
		public ActionState state;
		public float distance;
		public float angle;
		public ActionState moveState;
		public ActionStateExecParam(ActionState _state, float _distance, float _angle, ActionState _moveState)
		{
			state = _state;
			distance = _distance;
			angle = _angle;
			moveState = _moveState;
		}
	}

	/// <summary>
	/// Searched linearly by state, first match wins. Cyclone and last attack use 5000 and 360, so
	/// their approach limits are very loose; cyclone also ignores the angle.
	/// </summary>
	ActionStateExecParam[] m_ActionStateExecParamTable = new ActionStateExecParam[]
	{
		new ActionStateExecParam(ActionState.ATK_VALCAN, 130.0f, 20.0f, ActionState.MOVE_AIM_TARGET),
		new ActionStateExecParam(ActionState.ATK_BLAST, 150.0f, 30.0f, ActionState.MOVE_AIM_TARGET),
		new ActionStateExecParam(ActionState.ATK_TORNADO, 180.0f, 30.0f, ActionState.MOVE_AIM_TARGET),
		new ActionStateExecParam(ActionState.ATK_SP_CYCLONE, 5000.0f, 360.0f, ActionState.MOVE_AIM_TARGET),
		new ActionStateExecParam(ActionState.ATK_BLAST_VALCAN, 150.0f, 30.0f, ActionState.MOVE_AIM_TARGET),
		new ActionStateExecParam(ActionState.ATK_DIVE, 5000.0f, 50.0f, ActionState.MOVE_AIM_TARGET),
		new ActionStateExecParam(ActionState.ATK_LAST, 5000.0f, 360.0f, ActionState.MOVE_AIM_TARGET),
	};


	// ===========================================================
	// プロパティ
	// ===========================================================
	/**
	 * モーション.
	 */
	public boss07Motion Motion
	{
		get{ return m_Motion; }
	}

	/**
	 * アニメーション.
	 */
	public Animation Animation
	{
		get{ return m_Animation; }
	}

	/**
	 * 移動コントロール.
	 */
	public BossMoveControl MoveControl
	{
		get{ return m_MoveControl; }
	}

	/**
	 * キャラクタコントローラ.
	 */
	public CharacterController CharacterControl
	{
		get{ return m_CharacterController; }
	}

	/**
	 * モーションステート連動ユーティリティ
	 */
	public BossMotionLinkUtility LinkUtil
	{
		get{ return m_LinkUtil; }
	}

	/**
	 * 初期位置.
	 */
	public float InitPosY
	{
		get{ return m_InitPosY; }
	}

	/**
	 * ターゲット.
	 */
	public Transform Target
	{
		get{ return m_Target; }
	}

	public Vector3 TargetPos
	{
		get{ return m_TargetPos; }
	}

	/**
	 * ライフ状態取得.
	 */
	public BossStatus.LifeState LifeState
	{
		// Falls back to First when no status component is set.
		get{ return m_Status != null ? m_Status.NowState : BossStatus.LifeState.First; }
	}

	/**
	 * 攻撃.
	 */
	public boss07Attack Attack
	{
		get{ return m_Attack; }
	}

	public CollectNode BossModelNode
	{
		get{ return m_BossModelNode; }
	}

	/**
	 * 上下に浮遊状態にするフラグ.
	 */
	public bool CalcFlyingOffsetY
	{
		get{ return m_CalcFlyingOffsetY; }
		// Turning the bob off resets the fade timer to 0, so the next enable starts at full
		// amplitude.
		set
		{
			m_CalcFlyingOffsetY = value;
			if (!m_CalcFlyingOffsetY)
			{
				m_OffsetYFadeTimer = 0.0f;
			}
		}
	}

	public bool MoveRollEnable
	{
		get{ return m_MoveRollEnable; }
		// Records the current yaw so the first roll delta is measured from this moment, not from a
		// stale value.
		set
		{
			m_MoveRollEnable = value;
			m_MoveRollPrevRotY = m_Transform.eulerAngles.y;
		}
	}

	/// <summary>
	/// Requests that the next Update flatten the pitch and roll of MoveControl.Rotate while keeping
	/// its yaw.
	/// </summary>
	public bool MoveRollInit
	{
		set{ m_MoveRollInit = value; }
	}

	public float MoveSpeed
	{
		get{ return m_MoveSpeed; }
	}

	public float RotSpeed
	{
		get{ return m_RotSpeed; }
		set{ m_RotSpeed = value; }
	}

	public Transform OriginTransform
	{
		// Object placed at world origin in Awake; MoveToOrigin steers toward it.
		get{ return m_OriginObj.transform; }
	}

	public bool HoveringEffectEnable
	{
		// Reports false and ignores writes when the hovering effect has no ParticleEmitter.
		get{ return m_HoveringEffectEmitter != null ? m_HoveringEffectEmitter.emit : false; }
		set
		{
			if (m_HoveringEffectEmitter != null)
			{
				m_HoveringEffectEmitter.emit = value;
			}
		}
	}

	public GameObject EffPrefabHovering
	{
		get{ return m_EffPrefabHovering; }
	}

	public GameObject EffPrefabBlastGroundSmoke
	{
		get{ return m_EffPrefabBlastGroundSmoke; }
	}

	public GameObject EffPrefabTornadoCharge
	{
		get{ return m_EffPrefabTornadoCharge; }
	}

	public GameObject EffPrefabBlastWind
	{
		get{ return m_EffPrefabBlastWind; }
	}

	public bool IsLobby
	{
		get{ return m_BossComm != null ? m_BossComm.isLobby : false; }
	}

	public bool IsTrapEnable
	{
		// False while bound or after death; gates the comm-driven bind and down.
		get{ return m_ActionState != ActionState.BIND && !m_IsDead; }
	}

	public bool IsIdleEnd
	{
		get{ return m_IsIdleEnd; }
		set{ m_IsIdleEnd = value; }
	}
	
	// ===========================================================
	// Awake
	// ===========================================================
	private void Awake()
	{
		// Loaded here and released in OnDestroy, so each boss instance holds both groups for its
		// lifetime.
		SoundManager.instance.Load(SoundGroupID.BOSS000);
		SoundManager.instance.Load(SoundGroupID.BOSS007);

		if (!IsLobby)
		{
			// Outside the lobby this sets global boss data; BossRank then picks the last-attack
			// rate and scales the attack angles, tornado timing and cyclone thresholds.
			BossWepParamCollection.BossID = GameConst.BossType.EAGLE;	// 「プレイヤーが選んでいるボスキャラクタ」をここでセット.
			BossWepParamCollection.BossRank = 1;	// 0:ノーマル, 1:ハード.
		}

		m_Transform = transform;

		// Taken before any movement, so the bob is centred on the spawn height.
		m_InitPosY = m_Transform.position.y;

		m_CharacterController = GetComponent<CharacterController>();

		// モデルの生成.
		m_BossModel = ResourceLoadUtil.Create(MODEL_PREFAB_RESOURCE_PATH + "boss007");
		if (m_BossModel == null)
		{
			Debug.LogError("Boss Model is NULL!! Check Setting Prefab");
		}
		m_BossModel.name = "boss007";

		// 子にする.
		BossUtil.SetAttachGameObject(m_BossModel, gameObject);

		// 収集ノードを作る.
		m_BossModelNode = new CollectNode(m_BossModel);

		// アニメーションコンポーネントの取得.
		m_Animation = m_BossModel.GetComponent<Animation>();

		// モーションの初期化.
		m_Motion = new boss07Motion(m_Animation);
		m_Motion.SetAnimation(boss07Motion.BS007MOT_IDOL, 0.3f);

		// ルート移動情報の初期化.
		m_MoveControl = new BossMoveControl(m_CharacterController, m_Transform);

		// Only its world-zero position matters; MoveToOrigin uses it as both the target transform
		// and the target point.
		m_OriginObj = new GameObject("OriginPos");
		m_OriginObj.transform.position = Vector3.zero;

		// Loaded once and exposed through the EffPrefab properties.
		m_EffPrefabHovering				= (GameObject)Resources.Load(EFFECT_PREFAB_RESOURCE_PATH + "efe_bs007_hovering");
		m_EffPrefabBlastGroundSmoke		= (GameObject)Resources.Load(EFFECT_PREFAB_RESOURCE_PATH + "efe_bs007_blast_ground_smoke");
		m_EffPrefabTornadoCharge		= (GameObject)Resources.Load(EFFECT_PREFAB_RESOURCE_PATH + "efe_bs007_cyclone_charge");
		m_EffPrefabBlastWind			= (GameObject)Resources.Load(EFFECT_PREFAB_RESOURCE_PATH + "efe_bs007_wind");
	}

	void OnDestroy()
	{
		SoundManager.instance.Release(SoundGroupID.BOSS000);
		SoundManager.instance.Release(SoundGroupID.BOSS007);
	}

	// ===========================================================
	// Start
	// ===========================================================
	private void Start()
	{
		if (m_LinkUtil != null)
		{
			// LinkUtil must be initialised with the animation before the sound links below are
			// registered.
			m_LinkUtil.Init(m_Animation);
		}

		// Done in Start because the model's CollectNode is created in Awake.
		foreach (ObjectAttachInfo info in m_ObjAttachInfo)
		{
			if (info.gameObject != null)
			{
				BossUtil.SetAttachGameObject(info.gameObject, m_BossModelNode, info.boneName);
			}
		}

		if (m_ShadowPrefab != null)
		{
			GameObject shadow = (GameObject)Instantiate(m_ShadowPrefab, Vector3.zero, Quaternion.identity);
			if (shadow != null)
			{
				Shadow shadowComp = shadow.GetComponent<Shadow>();
				if (shadowComp != null)
				{
					shadowComp.Init(gameObject, 0.6f, 1500.0f, new Vector3(3.0f, 1.0f, 3.0f));
				}
			}
		}

		// モーションと音再生の関連付け.
		if (m_LinkUtil != null)
		{

			// Each call ties a sound to a motion name at a time offset, played in 3D from the
			// chest node. Looping flight motions watch loops; the down and up motions do not.
			string motionName = m_Motion.MotionStr(boss07Motion.BS007MOT_FLY01);

			Transform bodyTransform = m_BossModelNode.GetNodeTransform("nc_b_mune");

			m_LinkUtil.AddSoundPlay(motionName, 0.0f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.NO, SoundID.SE_BS007_GLIDE, LinkUtilInfo.PlayInfo.PL3D, bodyTransform, "");

			// 羽ばたき.
			motionName = m_Motion.MotionStr(boss07Motion.BS007MOT_FLY02);
			
			m_LinkUtil.AddSoundPlay(motionName, 0.0f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.NO, SoundID.SE_BS007_FLAP, LinkUtilInfo.PlayInfo.PL3D, bodyTransform, "");

			// 羽ばたき.
			motionName = m_Motion.MotionStr(boss07Motion.BS007MOT_FLY01_ATK);
			
			m_LinkUtil.AddSoundPlay(motionName, 0.0f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.NO, SoundID.SE_BS007_FLAP, LinkUtilInfo.PlayInfo.PL3D, bodyTransform, "");

			motionName = m_Motion.MotionStr(boss07Motion.BS007MOT_FLY_ATK);
			
			// The attack-flight glide starts 0.5 into the motion instead of at 0.
			m_LinkUtil.AddSoundPlay(motionName, 0.5f, LinkUtilInfo.WatchLoop.YES, LinkUtilInfo.Deletable.NO, SoundID.SE_BS007_GLIDE, LinkUtilInfo.PlayInfo.PL3D, bodyTransform, "");

			// 着地時に低空滑空音.
			motionName = m_Motion.MotionStr(boss07Motion.BS007MOT_DOWN);
			
			m_LinkUtil.AddSoundPlay(motionName, 0.0f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.NO, SoundID.SE_BS007_GLIDE, LinkUtilInfo.PlayInfo.PL3D, bodyTransform, "");

			// 離陸時に羽ばたき.
			motionName = m_Motion.MotionStr(boss07Motion.BS007MOT_UP);
			
			m_LinkUtil.AddSoundPlay(motionName, 0.0f, LinkUtilInfo.WatchLoop.NO, LinkUtilInfo.Deletable.NO, SoundID.SE_BS007_FLAP, LinkUtilInfo.PlayInfo.PL3D, bodyTransform, "");
		}

		// 通信開始.
		if (m_BossComm != null)
		{
			// Comm is initialised, then eagle info and action data (HP) are requested before the
			// first Update.
			m_BossComm.Init(gameObject);
			m_BossComm.SendRequestBossEagleInfo();
			
			// HP情報.
			m_BossComm.SendRequestAction();
		}

		if (m_Status != null)
		{
			m_Status.DispGauge = true;
		}

		// The boss starts airborne, with no move vector and its placed rotation.
		m_MoveControl.Flying = true;
		m_MoveControl.MoveVec = Vector3.zero;
		m_MoveControl.Rotate = m_Transform.rotation;

		// The hovering effect sits on the ground under the boss (y = 0); LateUpdate keeps it
		// there.
		Vector3 position = m_Transform.position;
		position.y = 0.0f;
		m_HoveringEffectObj = PrefabCreate.Create(m_EffPrefabHovering, position, Quaternion.identity, false);
		m_HoveringEffectEmitter = m_HoveringEffectObj.GetComponent<ParticleEmitter>();

		// The first state is a 2-second idle, applied on the first Update.
		SetIdleTime(2.0f);
		SetNextActionState(ActionState.IDLE);
	}

	// ===========================================================
	// Update
	// ===========================================================
	private void Update()
	{
		// タグ付け.
		if (m_Status != null)
		{
			m_Status.isLobby = IsLobby;
		}

		// ステート変更.
		if (!m_IsDead && m_Status != null)
		{
			// m_IsDead latches, so this runs once. Outside the lobby the last attack is rolled:
			// with rank 1 and m_LastAttackRate[1] = 30, a random value of 0.2 gives 20 < 30, so it
			// happens. In the lobby the comm's decision is used instead.
			m_IsDead = m_Status.NowLife <= 0;
			if (m_IsDead)
			{
				if (!IsLobby)
				{
					float lastRate = 0.0f;
					if (m_LastAttackRate.Length > 0)
					{
						if (m_LastAttackRate.Length > BossWepParamCollection.BossRank)
						{
							lastRate = m_LastAttackRate[BossWepParamCollection.BossRank];
						}
						else
						{
							lastRate = m_LastAttackRate[0];
						}
					}
					m_IsLastAttack = (UnityEngine.Random.value * 100.0f) < lastRate;
				}
				else
				{
					m_IsLastAttack = m_IsCommLastAttack;
				}
				SetNextActionState(ActionState.DIE);
			}
		}

		if (!m_IsDead)
		{
			if (m_Damage != null)
			{
				// A status state change starts a down using the damage data's DownTime; a bind
				// flag starts a bind.
				if (m_Status.IsChangeState())
				{
					StartDown(m_Damage.DownTime);
				}
				if (m_Damage.isBind)
				{
					StartBind(m_Damage.BindTime);
				}
			}

			// 弱点による行動.
			if (m_CycloneFlag)
			{
				// Example: cyclone began at 1000 HP; at 900 or less the boss falls and a down is
				// started. The flag stays set until CycloneEnd, so this repeats each frame while
				// it holds.
				if (m_CycloneBeginHP - 100 >= m_Status.NowLife)
				{
					m_CycloneFall = true;
					StartDown(m_Damage.DownTime);
				}
			}
			
			// Down is requested before bind. If both happen in one frame, the bind request
			// replaces the pending down.
			if (m_IsDown)
			{
				m_IsDown = false;
				SetNextActionState(ActionState.DOWN);
			}

			if (m_IsBind)
			{
				m_IsBind = false;
				SetNextActionState(ActionState.BIND);
			}
		}

		// 状態管理.
		if (m_ActionStateChange)
		{
			m_ActionStateChange = false;
			m_ActionState = m_ActionStateNext;

			if (m_ActionStateFunc != null)
			{
				m_ActionStateFunc.Finish();
			}

			switch (m_ActionState)
			{
			case ActionState.IDLE:
				m_IsIdleEnd = false;
				// Uses the stored idle time and resets it, so later idles last 0 unless
				// SetIdleTime is called again.
				m_ActionStateFunc = new boss07StateIdle(this, m_IdleTime);
				m_IdleTime = 0.0f;
				break;

			case ActionState.MOVE_AIM_TARGET:
			{
				ActionStateExecParam param = null;
					
				// Finds the approach limits for the pending attack. Cyclone ignores the angle, so
				// only distance decides when the approach ends.
				for (int i = 0; i < m_ActionStateExecParamTable.Length; i++)
				{
					if (m_ActionStateExecParamTable[i].state == m_NextAttackState)
					{
						param = m_ActionStateExecParamTable[i];
						break;
					}
				}
					
				if (param != null)
				{
					bool ignoreAngle = false;
					if (param.state == ActionState.ATK_SP_CYCLONE)
					{
						ignoreAngle = true;
					}
					m_ActionStateFunc = new boss07StateMoveAimTarget(this, param.distance, param.angle, param.state, ignoreAngle);
				}
				else
				{
					Debug.Log("ActionState.MOVE_AIM_TARGET : not found next state : " + m_NextAttackState.ToString());
				}
				break;
			}
			
			case ActionState.ATK_VALCAN:
				m_ActionStateFunc = new boss07StateAtkValcan(this, m_WeaponGroupNo);
				break;
				
			case ActionState.ATK_BLAST:
			{
				// 攻撃時に目標に向かって移動する際の最小角度.
				float calcAngleZ = MAX_ROTZ + BossWepParamCollection.BossRank * 2.0f;
				m_ActionStateFunc = new boss07StateAtkBlast(this, m_WeaponGroupNo, calcAngleZ);
				break;
			}

			case ActionState.ATK_TORNADO:
			{
				// 攻撃時に目標に向かって移動する際の最小角度.
				float minMoveAngle = 6.0f + BossWepParamCollection.BossRank * 1.5f;
				// flyを１周かかるの時間.
				float flyTime = (1.35f - BossWepParamCollection.BossRank * 0.15f);
				m_ActionStateFunc = new boss07StateAtkTornado(this, m_WeaponGroupNo, minMoveAngle, flyTime);
				break;
			}

			case ActionState.ATK_SP_CYCLONE:
				m_ActionStateFunc = new boss07StateAtkCyclone(this, m_WeaponGroupNo);
				break;

			case ActionState.ATK_BLAST_VALCAN:
			{
				// 攻撃時に目標に向かって移動する際の最小角度.
				float calcAngleZ = 10.0f + BossWepParamCollection.BossRank * 2.0f;
				m_ActionStateFunc = new boss07StateAtkBlastValcan(this, m_WeaponGroupNo, calcAngleZ);
				break;
			}

			case ActionState.ATK_DIVE:
				m_ActionStateFunc = new boss07StateAtkDive(this, m_WeaponGroupNo);
				break;

			case ActionState.ATK_LAST:
				// The last attack retargets and uses the fixed LAST weapon group, whatever was
				// chosen before.
				SetFindTarget();
				m_WeaponGroupNo = (int)boss07StateDecide.STATE_NO.LAST;
				m_ActionStateFunc = new boss07StateAtkLast(this, m_WeaponGroupNo);
				break;

			case ActionState.DOWN:
				// Down and bind share the down state class and differ only in duration.
				m_ActionStateFunc = new boss07StateDown(this, m_DownTime);
				break;

			case ActionState.BIND:
				m_ActionStateFunc = new boss07StateDown(this, m_BindTime);
				break;

			case ActionState.DIE:
				m_ActionStateFunc = new boss07StateDie(this, m_IsLastAttack, m_IsDeadCamera);
				m_IsDeadCamera = false;
				break;
			}

			if (m_ActionStateFunc != null)
			{
				// Init runs once per transition; Update below runs every frame.
				m_ActionStateFunc.Init();
			}
		}
		
		if (m_ActionStateFunc != null)
		{
			m_ActionStateFunc.Update();
		}

		if (m_Status != null && m_Status.MaxLife > 0)
		{
			// Thresholds for forced cyclones. Rank 1: one at 50% life or less, two at 25% or less.
			// Other ranks: (1 - life) / 0.25, truncated, so 60% life gives 1 and 20% gives 3. Each
			// increase sets the flag once.
			float lifePoint = (float)m_Status.NowLife / m_Status.MaxLife;

			int countByHP = 0;
			if(BossWepParamCollection.BossRank == 1)
			{
				if (lifePoint <= 0.50f)
				{
					countByHP += 1;
				}
				if (lifePoint <= 0.25f)
				{
					countByHP += 1;
				}
			}
			else
			{
				countByHP = (int)((1.0f - lifePoint) / 0.25f);
			}

			if (m_CycloneExecCount < countByHP)
			{
				m_CycloneExecCount = countByHP;
				m_CycloneExecFlag = true;
			}

			// A higher count received over comm also raises the local count and forces a cyclone.
			if (m_CycloneExecCount < m_CommRecvCycloneExecCount)
			{
				m_CycloneExecCount = m_CommRecvCycloneExecCount;
				m_CycloneExecFlag = true;
			}
		}

		// Decides the next attack once idle has ended. A valid latest block picks the target and
		// an attack through the decide object, and a pending forced cyclone replaces it. The
		// weapon group is then always derived from the attack state. Without a matching table row
		// no request is made, so this repeats next frame.
		if (m_ActionState == ActionState.IDLE && m_IsIdleEnd)
		{
			// 行動の決定.
			if (m_StateBlock != null)
			{
				m_BlockInfo = m_StateBlock.LatestBlock;	// 最新ブロック行動情報を取得.
				if (m_BlockInfo != null && m_BlockInfo.StateNo >= 0)
				{
					SetFindTarget();

					// 行動を決定し、その次に行う行動を取得.
					boss07StateDecide.RequestActionData requestData = m_StateDecide.SetActionState(m_BlockInfo.StateNo, m_BlockInfo.WeaponGrpNo);

					m_NextAttackState = requestData.actionState;
					m_WeaponGroupNo = requestData.weaponGroupNo;
				}
			}

			// 独自ロジックで攻撃有利.
			if (m_CycloneExecFlag)
			{
				m_NextAttackState = ActionState.ATK_SP_CYCLONE;
				m_WeaponGroupNo = GetWeaponGroupNoFromActionState(m_NextAttackState);
				m_CycloneExecFlag = false;
			}

			m_WeaponGroupNo = GetWeaponGroupNoFromActionState(m_NextAttackState);

			// 事前行動処理.
			ActionStateExecParam param = null;
				
			for (int i = 0; i < m_ActionStateExecParamTable.Length; i++)
			{
				if (m_ActionStateExecParamTable[i].state == m_NextAttackState)
				{
					param = m_ActionStateExecParamTable[i];
					break;
				}
			}
				
			if (param != null)
			{
				SetNextActionState(param.moveState);
			}
		}

		if (m_MoveRollInit)
		{
			// Keeps only the yaw of the movement rotation, clearing any bank.
			Quaternion rot = MoveControl.Rotate;
			rot.eulerAngles = new Vector3(0.0f, rot.eulerAngles.y, 0.0f);
			MoveControl.Rotate = rot;
			m_MoveRollInit = false;
		}
		if (m_MoveRollEnable)
		{
			// Bank from turning: the yaw change is clamped to ±1.5 per frame, decays toward 0 at
			// 36 degrees per second and is capped at ±18. Example: a steady 1-degree turn per
			// frame at 60 fps adds 1 and removes 0.6, so the bank grows by 0.4 per frame up to 18.
			m_MoveRollAccumulateRotZ += Mathf.Clamp(m_Transform.eulerAngles.y - m_MoveRollPrevRotY, -MAX_ROTANGLE, MAX_ROTANGLE);
			
			m_MoveRollAccumulateRotZ = Mathf.MoveTowardsAngle(m_MoveRollAccumulateRotZ, 0.0f, MAX_ROTZ * Time.deltaTime * 2.0f);
			
			m_MoveRollAccumulateRotZ = Mathf.Clamp(m_MoveRollAccumulateRotZ, -MAX_ROTZ, MAX_ROTZ);
			
			Quaternion rot = MoveControl.Rotate;
			rot.eulerAngles = new Vector3(0.0f, rot.eulerAngles.y, -m_MoveRollAccumulateRotZ);
			MoveControl.Rotate = rot;
			
			m_MoveRollPrevRotY = m_Transform.eulerAngles.y;
		}

		// モーション更新.
		m_Motion.UpdateMotion();
		// 移動処理.
		m_MoveControl.UpdateMove();

		// 上下に浮遊状態にする処理.
		if (CalcFlyingOffsetY)
		{
			if (m_MoveControl.Flying)
			{
				// The phase advances at half speed, so one bob cycle takes 2 seconds. The fade
				// timer rises during attacks and falls during idle and approach. Scale = 1 - t /
				// 0.6, giving amplitudes of 3 at t = 0, 1.5 at t = 0.3 and 0 at t = 0.6.
				m_FlyOffsetPosTimer += Time.deltaTime * 0.5f;


				if (m_ActionState == ActionState.IDLE || m_ActionState == ActionState.MOVE_AIM_TARGET)
				{
					m_OffsetYFadeTimer -= Time.deltaTime;
				}
				else
				{
					m_OffsetYFadeTimer += Time.deltaTime;
				}
				m_OffsetYFadeTimer = Mathf.Clamp(m_OffsetYFadeTimer, 0.0f, 0.6f);
				float posScaleRate = 1.0f - m_OffsetYFadeTimer * 1.6666666f;
				
				float offsetY = 3.0f * posScaleRate;

				float offset = offsetY * Mathf.Sin(Mathf.PI * 2.0f * m_FlyOffsetPosTimer);
				Vector3 pos = m_Transform.position;
				pos.y = m_InitPosY + offset;
				m_Transform.position = pos;
			}
		}

		// 通信コマンド.
		if (IsLobby)
		{
			if (m_Status != null)
			{
				// In the lobby, life values come from the comm every frame instead of from local
				// damage.
				m_Status.NowLife = m_BossComm.HP;
				m_Status.TempLife = m_BossComm.TMPHP;
				m_Status.SetupLife(m_BossComm.MHP);
			}

			// Comm binds and downs apply only when IsTrapEnable; a down that is already running is
			// not restarted.
			if (m_BossComm.BindTime > 0.0f && IsTrapEnable)
			{
				StartBind(m_BossComm.BindTime);
			}

			if (m_BossComm.isDown && IsTrapEnable)
			{
				if (m_ActionState != ActionState.DOWN)
				{
					StartDown(TRAP_DOWN_TIME);
				}
			}

			// 弱点による行動.
			if (m_CycloneFlag)
			{
				// A cyclone fall reported by the peer also downs the boss for TRAP_DOWN_TIME.
				BossUnqEagleRecv unqRecv = m_BossComm.GetUnqEagleRecv();
				if (unqRecv != null)
				{
					if (unqRecv.cycloneFall != 0)
					{
						if (m_ActionState != ActionState.DOWN)
						{
							StartDown(TRAP_DOWN_TIME);
						}
					}
				}
			}
			// The local fall flag is sent, then cleared, so it reaches the comm for one frame.
			SendCycloneFall(m_CycloneFall);
			m_CycloneFall = false;			

			BossUnqEagleRecv unqRecv2 = m_BossComm.GetUnqEagleRecv();
			if (unqRecv2 != null)
			{
				// The peer's count is stored for next frame's comparison, and the local count is
				// sent.
				m_CommRecvCycloneExecCount = unqRecv2.cycloneCount;
			}
			SendCycloneExecCount(m_CycloneExecCount);

			m_IsCommLastAttack = m_BossComm.isLastAtk;
			
			m_BossComm.SendPosition(m_Transform.position);
			m_BossComm.SendDistance(m_Transform.position);

			// The same rank-indexed rate choice as in the local death roll, sent so the comm can
			// decide the last attack.
			float lastRate = 0.0f;
			if (m_LastAttackRate.Length > 0)
			{
				if (m_LastAttackRate.Length > BossWepParamCollection.BossRank)
				{
					lastRate = m_LastAttackRate[BossWepParamCollection.BossRank];
				}
				else
				{
					lastRate = m_LastAttackRate[0];
				}
			}
			m_BossComm.SendRequestLastAttack(lastRate);
		}
	}

	// ===========================================================
	// LateUpdate
	// ===========================================================
	private void LateUpdate()
	{
		// The state's late work runs first, then the hovering effect follows the boss's ground
		// position.
		if (m_ActionStateFunc != null)
		{
			m_ActionStateFunc.LateUpdate();
		}

		if (m_HoveringEffectObj != null)
		{
			// ホバリングエフェクト.
			Vector3 position = m_Transform.position;
			position.y = 0.0f;
			m_HoveringEffectObj.transform.position = position;
		}
	}
	
	// ===========================================================
	// 状態遷移リクエスト.
	// ===========================================================
	/**
	 * 次の状態へ遷移するリクエスト.
	 * 同じ次状態にする場合は、 _isChangeSameState で指定する.
	 */
	public void SetNextActionState(ActionState _state, bool _isChangeSameState = false)
	{
		// Only the current state is compared, not the pending one, and several requests in one
		// frame leave the last one. Requesting the current state is ignored unless forced.
		if (_isChangeSameState)
		{
			m_ActionStateNext = _state;
			m_ActionStateChange = true;
		}
		else if (m_ActionState != _state)
		{
			m_ActionStateNext = _state;
			m_ActionStateChange = true;
		}
	}
	
	// ===========================================================
	// 状態遷移リクエスト.
	// ===========================================================
	/**
	 * 目標へ移動する.
	 */
	public bool MoveToTarget(float _distance, float _angle)
	{
		// With no target, reports the move as finished. Otherwise it refreshes the target position
		// and returns MoveControl's result.
		if (m_Target == null)
		{
			return true;
		}

		m_TargetPos = m_Target.position;

		bool isMoveEnd = m_MoveControl.MoveToTarget(m_Target, m_TargetPos, MoveSpeed, RotSpeed, _distance, _angle);

		return isMoveEnd;
	}

	/**
	 * 初期位置へ移動する.
	 */
	public bool MoveToOrigin(float _distance, float _angle)
	{
		bool isMoveEnd = m_MoveControl.MoveToTarget(m_OriginObj.transform, m_OriginObj.transform.position, MoveSpeed, RotSpeed, _distance, _angle);
		
		return isMoveEnd;
	}

	/**
	 * ターゲット設定.
	 */
	public void SetTarget(Transform _target)
	{
		m_Target = _target;
		// Caches the position at the time of setting; MoveToTarget refreshes it on each call.
		m_TargetPos = _target.position;
	}

	/**
	 * IDLE時間.
	 */
	public void SetIdleTime(float _time)
	{
		m_IdleTime = _time;
	}

	// ===========================================================
	// ラストアタック終了.
	// ===========================================================
	/**
	 * ラストアタック終了.
	 */
	public void LastAttackEnd()
	{
		// The current state is ATK_LAST, so the DIE request is accepted. The DIE state is built
		// with no last attack and with the death camera already used.
		m_IsLastAttack = false;
		SetNextActionState(ActionState.DIE);
	}

	// ===========================================================
	// 通信関連
	// ===========================================================
	public void SendBlastRotY(float _rotY)
	{
		// Each comm helper does nothing unless a comm exists and its CommUnq is a BossCommEagle.
		if (m_BossComm != null)
		{
			BossCommEagle eagle = m_BossComm.CommUnq as BossCommEagle;

			if (eagle != null)
			{
				eagle.SetBlastRotY(_rotY);
			}
		}
	}
	
	public void SendCycloneFall(bool _flag)
	{
		if (m_BossComm != null)
		{
			BossCommEagle eagle = m_BossComm.CommUnq as BossCommEagle;
			
			if (eagle != null)
			{
				eagle.SetCycloneFall(_flag);
			}
		}
	}

	public void SendCycloneExecCount(int _count)
	{
		if (m_BossComm != null)
		{
			BossCommEagle eagle = m_BossComm.CommUnq as BossCommEagle;
			
			if (eagle != null)
			{
				eagle.SetCycloneExecCount(_count);
			}
		}
	}

	// ===========================================================
	// 弱点による行動フラグ設定.
	// ===========================================================
	/**
	 * 弱点による行動開始フラグ.
	 */
	public void CycloneBegin()
	{
		m_CycloneFlag = true;
		m_CycloneFall = false;
		// Baseline for the 100-HP fall check in Update.
		m_CycloneBeginHP = m_Status.NowLife;
	}

	/**
	 * 弱点による行動終了フラグ.
	 */
	public void CycloneEnd()
	{
		m_CycloneFlag = false;
	}

	// ===========================================================
	// ターゲットに向かって回転する.
	// ===========================================================
	/**
	 * ターゲットに向かって回転する.
	 */
	public void RotateAim(float _rotSpeed)
	{
		// Turns toward the target by at most _rotSpeed × deltaTime degrees (160 × 0.02 = 3.2). In
		// the lobby the yaw step is sent, and the step received from the comm is applied instead
		// of the local one. Elsewhere the step is applied directly, keeping MoveControl's pitch
		// and roll.
		if (Target != null)
		{
			if (IsLobby)
			{
				// ターゲットに向かって回転.
				Quaternion circleRot = MathUtil.GetTargetCircleRotate(transform.position, Target.position);
				Quaternion circleRotPow = Quaternion.RotateTowards(transform.rotation, circleRot, _rotSpeed * Time.deltaTime);

				float rotY = circleRotPow.eulerAngles.y - MoveControl.Rotate.eulerAngles.y;
				
				SendBlastRotY(rotY);

				BossUnqEagleRecv recv = m_BossComm.GetUnqEagleRecv();
				if (recv != null)
				{
					float rotYCache = recv.blastRotY;
					
					Quaternion qRot = Quaternion.identity;
					Vector3 v3Rot = MoveControl.Rotate.eulerAngles;
					v3Rot.y = MoveControl.Rotate.eulerAngles.y + rotYCache;
					qRot.eulerAngles = v3Rot;

					MoveControl.Rotate = qRot;
				}
			}
			else
			{
				// ターゲットに向かって回転.
				Quaternion circleRot = MathUtil.GetTargetCircleRotate(transform.position, Target.position);
				Quaternion circleRotPow = Quaternion.RotateTowards(transform.rotation, circleRot, _rotSpeed * Time.deltaTime);

				float rotY = circleRotPow.eulerAngles.y - MoveControl.Rotate.eulerAngles.y;
				
				Vector3 angle = MoveControl.Rotate.eulerAngles;
				angle.y = MoveControl.Rotate.eulerAngles.y + rotY;
				circleRotPow.eulerAngles = angle;

				MoveControl.Rotate = circleRotPow;
			}
		}
	}

	// ===========================================================
	// 内部関数.
	// ===========================================================
	/**
	 * ダウン開始.
	 */
	private void StartDown(float _time)
	{
		// Only records the request; Update turns it into DOWN. A down set from the comm section is
		// applied on the following frame.
		m_IsDown = true;
		m_DownTime = _time;
	}

	/**
	 * バインド開始.
	 */
	private void StartBind(float _time)
	{
		m_IsBind = true;
		m_BindTime = _time;
	}

	/**
	 * プレイヤー探し.
	 */
	private bool SetFindTarget()
	{
		// Looks up the player by the block's target number. If none is found, the previous target
		// is kept and the method returns false.
		Transform target = null;
		
		if (m_BlockInfo != null)
		{
			m_CommTargetNo = m_BlockInfo.TargetNo;
			
			{
				PlayerControl commPlayer = BossUtil.GetCommNoPlayer(m_CommTargetNo);
				
				if (commPlayer != null)
				{
					target = commPlayer.transform;
				}
			}
		}
		
		if (target != null)
		{
			SetTarget(target);
			return true;
		}
		
		return false;
	}

	/**
	 * ステートからクリティカル、ノーマルを判定.
	 */
	private int GetWeaponGroupNoFromActionState(ActionState _actionState)
	{
		// Maps each attack state to its STATE_NO number; non-attack states give -1.
		int no = -1;
		switch(_actionState)
		{
		case ActionState.ATK_VALCAN:
			no = (int)boss07StateDecide.STATE_NO.AFFINITY_VALCAN;
			break;
		case ActionState.ATK_BLAST:
			no = (int)boss07StateDecide.STATE_NO.AFFINITY_BLAST;
			break;
		case ActionState.ATK_TORNADO:
			no = (int)boss07StateDecide.STATE_NO.AFFINITY_TORNADO;
			break;
		case ActionState.ATK_SP_CYCLONE:
			no = (int)boss07StateDecide.STATE_NO.CYCLONE;
			break;
		case ActionState.ATK_BLAST_VALCAN:
			no = (int)boss07StateDecide.STATE_NO.AFFINITY_BLAST_AND_VALCAN;
			break;
		case ActionState.ATK_DIVE:
			no = (int)boss07StateDecide.STATE_NO.DIVE;
			break;
		case ActionState.ATK_LAST:
			no = (int)boss07StateDecide.STATE_NO.LAST;
			break;
		}
		return no;
	}
}
