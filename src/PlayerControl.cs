/*
 * Runs one player character, either the locally controlled one or a "shadow" copy that mirrors a
 * networked teammate. Awake builds the containers and child components. Start first settles the
 * network number through InitComm, which can destroy a shadow player and stop setup. It then loads
 * stats, avatar, items, weapons, over-boost and bone nodes, and places the player at its start
 * point. Each Update takes the PlayerControlInfo input stored by UpdatePlayerControl, runs a
 * two-state machine (Nutral, or Action holding one PlayerAction), moves the body, updates shadow
 * and animation, clears the input and sends this player's state through GameComm. Buffs in
 * m_statusChange are folded into m_playerParamTotal whenever one is added or erased, and hits
 * stored by OnAttackHit are handled by the next state update.
 */
using UnityEngine;

//////////////////////////////////////////////////////////////////////

/// <summary>
/// Player制御処理
/// </summary>
[RequireComponent( typeof( CharacterController ) )]
public sealed class PlayerControl : MonoBehaviour
{
	// 使い捨てプロパティ, タイムロスリクエスト解除
	public void ClearTimeLost() { }
	public void TimeLostRequest() { }
	public bool needTimeLost { get { return false; } }


	/// <summary>
	/// Found among the children in Start, after the name plate node has been moved under
	/// attachTransform. ShadowPlayerDestroy notifies it before the objects are destroyed.
	/// </summary>
	GUIPlayerNamePlate m_namePlateDisp;//PlayerのＨＰ表示プレートクラス
	GameObject m_namePlateObject;//プレート表示場所オブジェクト

	const string DEBUG_MENU_NAME = "PlayerPositionDisp";
	const string DEBUG_MENU_NAME_ITEM = "PlayerGetItemDisp";
	const string DEBUG_MENU_NAME_LIFE = "PlayerLifeDisp";
	const string DEBUG_MENU_NAME_ATTACK_POWER = "PlayerAttackPower";
	/// <summary>
	/// Prefix joined to every bone path that Start looks up under the animation transform. Awake
	/// resets it, and rootNodeName exposes it.
	/// </summary>
	string m_characterRootNode = string.Empty;

	/// <summary>
	/// Both prefabs are handed to the PlayerAnimationControl constructor in InitAvatar.
	/// </summary>
	public Object m_avatarPrefab = null;
	public Object m_baseModelPrefab = null;

	/// <summary>
	/// Assigned by InitAnimation from the object it is given. That object supplies the Animation
	/// component stored in m_animation.
	/// </summary>
	public PlayerAvatar m_avatar = null;


	/// <summary>
	/// Bone path searched by InitWeaponModel to find the parent of the weapon model. Unlike the
	/// paths in Start, it is used without m_characterRootNode.
	/// </summary>
	public const string NODE_WEAPON_PARENT = "n_under/kosi_position/n_upper/nc_b_hara/nc_b_mune/nc_b_R_sakotu/nc_b_R_ude01/nc_b_R_ude02/nc_b_R_te/nc_b_weapon";

	/// <summary>
	/// One entry per Avatar slot (Head, Top, Bottom), because Avatar.Max is used as the count.
	/// UpdatePlayerParamTotal adds each entry into the total stats.
	/// </summary>
	public PlayerParam[] m_avatarParam = new PlayerParam[(int)Avatar.Max];

	public Object m_boostEffectPrefab = null;

	public Object m_itemGetEffectPrefab = null;

	public Object m_itemUseEffectPrefab = null;

	public Object m_itemUseCoverEffectPrefab = null;

	public Object m_itemUseUpEffectPrefab = null;

	public Object m_overBoostStartEffectPrefab = null;

	public Object m_overBoostEffectPrefab = null;

	public Object m_chargeLaserLineEffectPrefab = null;

	public Object m_chargeLaserStartEffectPrefab = null;

	/// <summary>
	/// Input for the current frame, replaced whole by UpdatePlayerControl. At the end of Update it
	/// is copied into m_controlInfoLast and then cleared, so input has to be supplied again every
	/// frame.
	/// </summary>
	public PlayerControlInfo m_controlInfo;
	public PlayerControlInfo m_controlInfoLast;

	public PlayerWeaponManager m_weaponManager = null;

	public PlayerBaseParam m_baseParam = null;

	public PlayerBoostProgramParam[] m_boostProgramParam = new PlayerBoostProgramParam[6];

	public PlayerItem m_playerItem = null;

	/// <summary>
	/// Holds one auto-use entry per non-consumable palette item, built in InitItemPalette. Update
	/// runs each entry every frame, and ItemReceive matches return packets to entries by packetID.
	/// </summary>
	private FlexArray<PlayerItemAutoUse> m_autoItem;

	/// <summary>
	/// Active stat changes. GetStatusChange sums them by type, UpdatePlayerParamTotal folds the
	/// equipment types into the totals, and RefreshPlayerParam reads the item-area type.
	/// </summary>
	private FlexArray<PlayerStatusChange> m_statusChange;

	public GameObject m_myLockTarget = null;

	/// <summary>
	/// Added to m_speed.y in UpdateMove, scaled by deltaTime, unless the current action overrides
	/// vertical speed. At 60 fps this adds about -16.3 per frame.
	/// </summary>
	public float m_gravity = -980f;



	/// <summary>
	/// Degrees per second in free movement. RotationControl turns by this value times deltaTime,
	/// for example 1000 * 0.016 = 16 degrees in one frame.
	/// </summary>
	public float m_rotSpeed = 1000.0f;

	/// <summary>
	/// Turn rate used by UpdateRotateLock while a lock-on camera target exists. It is much slower
	/// than m_rotSpeed, so the player swings toward the target gradually.
	/// </summary>
	public float m_rotSpeedLock = 100f;

	public float m_shadowMaxDistance = 1000.0f;

	public float m_damageStopTime = 0.3f;
	public float m_damageShortStopTime = 0.1f;

	/// <summary>
	/// enableAutoRaseDeadUse becomes true once m_raseDeadTimer reaches this value. Update resets
	/// that timer to zero at the moment of death.
	/// </summary>
	public float m_autoRaseDeadTime = 1.5f;

	public float m_autoReviveTime = 5f;

	/// <summary>
	/// Start overwrites this serialized value with PlayerParam.GetPlayerStepSpeed, computed from
	/// the total stats.
	/// </summary>
	public float m_stepSpeed = 150f;

	public float m_stepTotalTime = 0.5f;

	public float m_deadWaitTime = 5f;

	/// <summary>
	/// Rebuilt from scratch by UpdatePlayerParamTotal. Do not edit it directly, because the next
	/// refresh discards the change.
	/// </summary>
	public PlayerParam m_playerParamTotal;

	public LockOnOwner m_owner = null;

	public CharacterController m_characterController;
	public Transform m_transForm;
	public PlayerLockOn m_lockOn;
	public GameObject m_shadow;

	public PlayerOverBoost m_playerOverBoost;

	public Transform m_boostNodeLeft;
	public Transform m_boostNodeRight;
	private Transform m_itemCatchEffectNode;
	private Transform m_kosiNode;

	private Transform m_itemUseEffectNode;

	private Transform m_attackMoveNode;//攻撃時の射撃角度がかかるNodeObject

	private CameraTargetPlayer m_cameraTarget;
	private BossItemCatch m_itemCatch;

	private PlayerAnimationControl m_animationControl;

	private PlayerLife m_life;

	public PlayerHit m_damageHit = null;

	private PlayerAction m_playerAction;

	private PlayerOverBoostEffect m_playerOverBoostEffect;
	private PlayerDangerCatch m_playerDangerCatch;

	private CommController m_commController = null;
	private CameraControl m_cameraControl;

	private PlayerItemPalette m_itemPalette = null;

	public float m_shadowOffsetY = 10f;

	public Object m_smallHit = null;
	public Object m_largeHitEffect = null;

	public TestItemData[] m_testItemList;

	/// <summary>
	/// m_commNo is filled in by InitComm. The local player takes the lobby number, and a shadow
	/// player claims the first free member id. SendComm only sends when this value matches the
	/// lobby number.
	/// </summary>
	public int m_localNo;
	public byte m_commNo;
	public bool m_isLocal;

	private Animation m_animation;

	private const int AVATAR_MAX = 3;

	/// <summary>
	/// A bit mask with only bit 14 set (16384). Passed as the layer mask, it limits the shadow
	/// raycast to layer 14.
	/// </summary>
	private const int SHADOW_LAYER = 1 << 14;

	/// <summary>
	/// Nutral means no action is running. Action means m_playerAction drives the player.
	/// StartPlayerAction moves to Action, and UpdateActionImpl or Init move back to Nutral.
	/// </summary>
	private State m_state = State.Nutral;
	private MoveState m_moveState = MoveState.Idle;

	/// <summary>
	/// Velocity in units per second. UpdateMove writes x and z from input or action overrides and
	/// integrates gravity into y.
	/// </summary>
	private Vector3 m_speed;
	
	private Vector3 m_direction;

	private float m_jumpTimer;
	private float m_deadTimer;

	/// <summary>
	/// The last hit stored by OnAttackHit. UpdateDownCheck reads it and sets it back to null, so if
	/// several hits land before the next update, only the last one picks the reaction.
	/// </summary>
	private ShotHitInfo m_shotDamageInfo;

	private float m_damageTimer;
	private float m_dashAfterTimer;

	private float m_raseDeadTimer;

	private OnlineBehaviour m_onlineBehaviour;
	private bool m_debugAutoPlay;

	/// <summary>
	/// Set by StartNoHitTime, while collisions are turned off. Update counts it down only for the
	/// local player and turns collisions back on when it reaches zero.
	/// </summary>
	private float m_noDamageTimer;

	/// <summary>
	/// An item use queued by ItemUseRegist. UpdateNutralImpl tries it once and clears it whether or
	/// not the action started.
	/// </summary>
	private PlayerItemPaletteSingle m_registItem;

	private bool m_otherPlayerGaugeInitialized;

	private bool m_haveAutoRaseDeadSelf;
	private PlayerItemAutoUse m_registAutoRaseDead;

	private bool m_missionEndMotionEnd = false;



	/// <summary>
	/// One buffer per comm array index, holding the packet ids of item requests already handled, so
	/// a repeated request is not run twice.
	/// </summary>
	private FlexArray<UserReceiveBuffer> m_userBuffer;

	/// <summary>
	/// The highest sendNo seen per comm array index. ItemReceive drops any packet whose number is
	/// equal or lower.
	/// </summary>
	private FlexArray<int> m_sendNoAll;


	private float m_stepAfterAttackTimer;
	private bool m_isGround;

	private int m_deadCount;

	/// <summary>
	/// Per-sender record of item-use packet ids that have already been handled.
	/// </summary>
	class UserReceiveBuffer
	{
		private const int USE_ITEM_DEFAULT_ALLOC = 32;
		public FlexArray<short> useItemPacketList;

		public UserReceiveBuffer()
		{
			// The list starts with room for USE_ITEM_DEFAULT_ALLOC entries.
			useItemPacketList = new FlexArray<short>( USE_ITEM_DEFAULT_ALLOC );
		}
	};

	private bool m_destroyCommPlayer = false;

	/// <summary>
	/// Sphere triggers tagged PlayerNoEnter that the local player is currently inside.
	/// OnTriggerEnter adds them, OnTriggerExit removes them, and UpdateMove pushes the player out
	/// of each.
	/// </summary>
	FlexArray<SphereCollider> m_noEnterCollider;

	/// <summary>
	/// Incremented by OnTrapCreate. OnTrapReceive ignores any identity that is not greater than
	/// this value.
	/// </summary>
	private int m_trapIdentity;

	// このプレイヤーに割り当てられているデバッグメニューID
	private bool m_debugDispPosition;
	private bool m_debugGetItemElement;
	private bool m_debugLife;
	private bool m_debugAttackPower;
	private bool m_debugNoDamage;

	/// <summary>
	/// Ground height from the last successful shadow raycast, plus m_shadowOffsetY. Shadow players
	/// are clamped to it when they fall.
	/// </summary>
	private float m_groundY;

	public float m_blowDownSpeedDefault = 30f;
	public float m_downMoveBreakSpeed = 10f;


	private bool m_forceAlertTop;
	private bool m_forceAlertBottom;
	private bool m_forceAlertLeft;
	private bool m_forceAlertRight;


	private Transform m_weaponNode;


	private MeshRenderer[] m_paramUpEffect;

	public float m_jumpEndAngle = 15f;

	private Vector3 m_firstPosition;
	private Quaternion m_firstRotation;

	public float m_overBoostMoveRate = 0.5f;
	public float m_overBoostStepRate = 1.5f;

	private float m_testAngle;

	public Vector3 m_namePlateOffset;

	private Vector3 m_stepMoveDirection;

	/// <summary>
	/// World down direction. OnControllerColliderHit measures the angle between its negation and
	/// the contact normal.
	/// </summary>
	private Vector3 m_gravityNormal = new Vector3(0f,-1f,0f);

	private bool m_lockMoveMode;


	/// <summary>
	/// Reset before each move. It is set by OnControllerColliderHit during
	/// CharacterController.Move, or by the height clamp used for shadow players.
	/// </summary>
	private bool m_moveTouchGround;

	private bool m_wakeupAnimStart;

	public GameComm.PlayerComm.ActionType debugActionType;

    /// <summary>
    /// Labels for the debug attack display. OnGUI casts each index to WeaponData.ActionType, so the
    /// order has to match that enum's first three values.
    /// </summary>
    private static readonly string[] ATTACK_TYPE = new string[] {"main:", "Burst:","Charge:"};//weaponParamの変わりに便宜上持ち出し

	#region 公開プロパティ
	#region PUBLIC_PROPERTY


	public Vector3 velocity
	{
		get{ return	m_speed; }
	}








	/// <summary>
	/// PlayerActionの種類より現在のアクションチェック
	/// </summary>
	/// <param name="_type"></param>
	/// <returns></returns>
	public bool IsActionType( PlayerAction.Type _type )
	{
		if( m_playerAction != null )
		{
			if( m_playerAction.type == _type )
			{
				return true;
			}
		}

		return false;
	}



	/// <summary>
	/// 死亡しているかどうか取得
	/// </summary>
	public bool isDead
	{
		get
		{
			// Death is an active DEAD action, not a life value. Update starts that action the
			// first frame hitPoint is at or below zero.
			return IsActionType( PlayerAction.Type.DEAD );
		}
	}

	/// <summary>
	/// リローディングしているか
	/// </summary>
	public bool isReloading
	{
		get
		{
			return IsActionType( PlayerAction.Type.RELOAD );
		}
	}

	/// <summary>
	/// リロード警告を表示するべきかどうかを取得
	/// </summary>
	public bool needReloadAlert
	{
		get
		{
			return weaponManager.needReloadAlert;
		}
	}

	public bool isGround
	{
		get	{ return true;}
	}


	/// <summary>
	/// The grounded flag written by UpdateMove each frame.
	/// </summary>
	public bool isGround2
	{
		get	{ return m_isGround;}
	}

	public bool isOverHeat
	{
		get	{ return overBoost.overHeat;}
	}

	public bool isOverBoostStart
	{
		get
		{
			// Counts as started while over-boost is active, and also while the OVER_BOOST_START
			// action is still playing.
			if( m_playerOverBoost.isActive )
			{
				return true;
			}
			else if( m_playerAction != null )
			{
				if( m_playerAction.type == PlayerAction.Type.OVER_BOOST_START )
				{
					return true;
				}
			}

			return false;
		}
	}

	public byte commNo
	{
		get
		{
			return m_commNo;
		}
	}

	public bool isDebugAutoPlay
	{
		get
		{
			return m_debugAutoPlay;
		}

		set
		{
			m_debugAutoPlay = value;
		}
	}

	public bool debugNoDamage
	{
		get
		{
			return m_debugNoDamage;
		}

		set
		{
			m_debugNoDamage = value;
		}
	}

	public CameraTargetPlayer cameraTarget
	{
		get	{ return m_cameraTarget; }
	}

	public Transform attachTransform
	{
		get	{ return m_transForm; }
	}

	public Object boostEffectPrefab
	{
		get	{ return m_boostEffectPrefab; }
	}

	public Object itemCatchEffectPrefab
	{
		get	{ return m_itemGetEffectPrefab; }
	}

	public Object itemUseEffectPrefab
	{
		get	{ return m_itemUseEffectPrefab; }
	}

	public Object itemUseCoverEffectPrefab
	{
		get	{ return m_itemUseCoverEffectPrefab; }
	}

	public Object itemUseUpEffectPrefab
	{
		get	{ return m_itemUseUpEffectPrefab; }
	}

	public Object overBoostStartEffectPrefab
	{
		get	{ return m_overBoostStartEffectPrefab; }
	}

	public Object overBoostEffectPrefab
	{
		get	{ return m_overBoostEffectPrefab; }
	}

	public Object chargeLaserLineEffectPrefab
	{
		get	{ return m_chargeLaserLineEffectPrefab; }
	}

	public Object chargeLaserStartEffectPrefab
	{
		get	{ return m_chargeLaserStartEffectPrefab; }
	}

	public Transform boostNodeLeft
	{
		get
		{
			return m_boostNodeLeft;
		}
	}

	public Transform boostNodeRight
	{
		get
		{
			return m_boostNodeRight;
		}
	}

	public Transform itemCatchEffectNode
	{
		get
		{
			return m_itemCatchEffectNode;
		}
	}

	public Transform kosiNode
	{
		get
		{
			return m_kosiNode;
		}
	}

	public Transform itemUseEffectNode
	{
		get
		{
			return m_itemUseEffectNode;
		}
	}

	public Animation attachAnimation
	{
		get	{ return m_animation; }
	}

	public bool isDown
	{
		get
		{
			if( m_playerAction != null )
			{
				return m_playerAction.isDown;
			}

			return false;
		}
	}

	public bool isLocalPlayer
	{
		get
		{
			return m_isLocal;
		}
		set
		{
			m_isLocal = value;
		}
	}

	public PlayerLockOn cameraLock
	{
		get	{ return m_lockOn; }
	}

	public PlayerAnimationControl animationControl
	{
		get	{ return m_animationControl; }
	}

	public PlayerWeaponManager weaponManager
	{
		get	{ return m_weaponManager; }
	}

	public PlayerOverBoost overBoost
	{
		get	{ return m_playerOverBoost; }
	}

	public PlayerOverBoostEffect overBoostEffect
	{
		get	{ return m_playerOverBoostEffect;	}
	}

	public PlayerLife playerLife
	{
		get	{ return m_life; }
	}

	public PlayerItem playerItem
	{
		get	{ return m_playerItem; }
	}

	public PlayerItemPalette playerItemPalette
	{
		get	{ return m_itemPalette; }
	}

	public PlayerControlInfo controlInfoLast
	{
		get	{ return m_controlInfoLast; }
	}

	public PlayerControlInfo controlInfo
	{
		get	{ return m_controlInfo; }
	}

	public float gravity
	{
		get	{ return m_gravity; }
	}



	public float hitPoint
	{
		get
		{
			return m_life.life;
		}
	}

	public float hitPointHealMax
	{
		get
		{
			return m_life.lifeHealMax;
		}
	}

	public float hitPointMax
	{
		get
		{
			return m_life.lifeMax;
		}
	}



	/// <summary>
	/// ジャンプ終了時の硬直時間取得
	/// </summary>
	public float jumpLandingTime
	{
		get
		{
			return 0f;
		}
	}

	public float stepActionGaugeRate
	{
		get	{ return m_baseParam.stepActionGaugeRate; }
	}

	public float actionGageHealSecond
	{
		get	{ return PlayerParam.GetPlayerActionGageHeal( m_playerParamTotal, m_baseParam ); }
	}

	/// <summary>
	/// Returns the value of the first TUTORIAL_BOOST change found, without summing. With no such
	/// change it returns 1, a neutral multiplier.
	/// </summary>
	public float actionGageTutorialHealRate
	{
		get
		{
			foreach( var change in m_statusChange )
			{
				if( change.type == PlayerStatusChange.ChangeType.TUTORIAL_BOOST )
				{
					return change.changeValue;
				}
			}
			
			return 1f;
		}
	}

	public float actionHealStartTime
	{
		get
		{
			return m_baseParam.actionHealStartTime;
		}
	}

	public float chargeLaserMaxAngle
	{
		get
		{
			return m_baseParam.chargeLaserMaxAngle;
		}
	}

	public bool enoughStepActionGauge
	{
		get
		{
			// Step needs the over-boost gauge rate to be at least stepActionGaugeRate.
			// UpdateNutralImpl checks this before it starts a step.
			return	( overBoost.gaugeRate >= stepActionGaugeRate );
		}
	}

	public float stepTime
	{
		get	{ return PlayerParam.GetPlayerStepTime( m_playerParamTotal, m_baseParam ); }
	}

	public float stepMoveDistance
	{
		get	{ return m_baseParam.stepMoveDistance;  }
	}

	public float attackAnimRotMax
	{
		get
		{
			return m_baseParam.attackAnimRotMax;
		}
	}

	public float attackAnimRotLockMax
	{
		get
		{
			return m_baseParam.attackAnimRotLockMax;
		}
	}

	public float moveSpeed
	{
		get
		{
			return m_baseParam.moveSpeed;
		}
	}

	public float moveSpeedLock
	{
		get
		{
			// Forward speed while locked on, 24% of moveSpeed. With moveSpeed 100, a full stick
			// forward gives 24.
			return 	moveSpeed * 0.24f;
		}
	}

	public float moveSpeedLockBack
	{
		get
		{
			// Backward speed while locked on, 5% of moveSpeed. With moveSpeed 100, a full stick
			// back gives 5.
			return moveSpeed * 0.05f;
		}
	}

	public PlayerBaseParam.Job job
	{
		get	{ return m_baseParam.job; }
	}

	public bool enableAttackTypeA
	{
		get	{ return m_baseParam.enableAttackTypeA; }
	}

	public bool enableAttackTypeB
	{
		get	{ return m_baseParam.enableAttackTypeB; }
	}

	public bool enableAttackTypeC
	{
		get	{ return m_baseParam.enableAttackTypeC; }
	}

	public bool enableTrap
	{
		get	{ return m_baseParam.enableTrap; }
	}

	public float trapSetTime
	{
		get	{ return m_baseParam.trapSetTime; }
	}

	public float maxDownTime
	{
		get
		{
			return m_baseParam.maxDownTime;
		}
	}

	public bool needDangerAlertTop
	{
		// Each alert is on if the danger detector reports it or the matching ForceDangerAlert
		// setter has forced it.
		get	{ return m_playerDangerCatch.needDangerAlertTop || m_forceAlertTop; }
	}

	public bool needDangerAlertLeft
	{
		get	{ return m_playerDangerCatch.needDangerAlertLeft || m_forceAlertLeft;}
	}

	public bool needDangerAlertBottom
	{
		get	{ return m_playerDangerCatch.needDangerAlertBottom || m_forceAlertBottom;}
	}

	public bool needDangerAlertRight
	{
		get	{ return m_playerDangerCatch.needDangerAlertRight || m_forceAlertRight;}
	}

	public float damageStopTime
	{
		get
		{
			return m_damageStopTime;
		}
	}

	public float damageShortStopTime
	{
		get
		{
			return m_damageShortStopTime;
		}
	}

	public GameObject myLockTarget
	{
		get
		{
			return m_myLockTarget;
		}
	}

	public bool enableAutoRaseDeadUse
	{
		get
		{
			// Becomes true once the timer reset at death has reached m_autoRaseDeadTime.
			return m_raseDeadTimer >= m_autoRaseDeadTime;
		}
	}

	public float deltaTime
	{
		get
		{
			return Time.deltaTime;
		}
	}

	public CommController commController
	{
		set
		{
			m_commController = value;
		}
	}

	public bool otherPlayerGaugeInitialized
	{
		get	{ return m_otherPlayerGaugeInitialized;	}
		set	{ m_otherPlayerGaugeInitialized = value; }
	}

	public PlayerItemAutoUse registItemAutoRaseDead
	{
		get
		{
			return m_registAutoRaseDead;
		}

		set
		{
			// Logs an error for the local player but still stores the value.
			if( isLocalPlayer )
			{
				DebugUtil.LogError( "LocalPlayerに対しては無意味な設定です" );
			}

			m_registAutoRaseDead = value;
		}
	}

	public Vector3 direction
	{
		get
		{
			return m_direction;
		}
	}

	public void SetDirection( Vector3 _dir )
	{
		m_direction = _dir;
	}

	public GameObject namePlateObject
	{
		get	{ return m_namePlateObject; }
	}

	public bool destroyCommPlayer
	{
		get	{ return m_destroyCommPlayer; }
	}

	public int trapIdentity
	{
		get
		{
			return m_trapIdentity;
		}
	}

	public void OnTrapCreate()
	{
		m_trapIdentity++;
	}

	/// <summary>
	/// Identities must be greater than the current counter, so a stale or already-known trap is
	/// dropped. With m_trapIdentity at 3, identity 3 is ignored and 4 goes on to create the trap.
	/// </summary>
	public void OnTrapReceive( Vector3 _pos, int _identity, int _selectWeapon )
	{
		if( _identity <= m_trapIdentity )
		{
			return;
		}

		PlayerWeapon weapon = weaponManager.GetWeapon( _selectWeapon );
		if( weapon == null )
		{
			DebugUtil.LogWarning( "持っていないトラップを使おうとしました" );
			return;
		}

		//今現在トラップは全ての武装でACT1ボタンでしか発射されないのでACT1から引っ張ってきます。
		PlayerWeaponSingle weaponSingle = weapon.GetWeaponSingle( WeaponData.ActionType.ACT1 );
		if( weaponSingle.isTrapWeapon == false )
		{
			DebugUtil.LogWarning( "トラップじゃないのにトラップ扱いされているようです" );
			return;
		}

		PlayerTrapSet.CreateTrap( this, _pos, weapon, weaponSingle.weaponParam, _identity );
	}

	public PlayerParam playerParamTotal
	{
		get	{ return m_playerParamTotal; }
	}

	public TestItemData[] testItemCollection
	{
		get	{ return m_testItemList; }
	}

	public bool ForceDangerAlertTop 
	{
		set
		{
			m_forceAlertTop = value;
		}
	}

	
	public bool ForceDangerAlertBottom
	{
		set
		{
			m_forceAlertBottom = value;
		}
	}
	
	public bool ForceDangerAlertLeft
	{
		set
		{
			m_forceAlertLeft = value;
		}
	}
	
	public bool ForceDangerAlertRight
	{
		set
		{
			m_forceAlertRight = value;
		}
	}


	
	public string rootNodeName
	{
		get	{ return m_characterRootNode; }
	}

	public CameraControl cameraControl
	{
		get	{ return m_cameraControl; }
	}

	public bool enableStepAfterCritical
	{
		get
		{
			// True while the timer set by OnStep is above zero. ClearStepAfterAttackTimer ends it
			// at once.
			return stepAfterAttackTimer > 0f;
		}
	}

	public float stepAfterAttackTimer
	{
		get	{ return m_stepAfterAttackTimer; }
	}

	public void OnStep()
	{
		m_stepAfterAttackTimer = m_baseParam.stepAfterAttackTime;
	}

	public void ClearStepAfterAttackTimer()
	{
		m_stepAfterAttackTimer = 0f;
	}

	public Transform attackMoveNode
	{
		get	{ return m_attackMoveNode; }
	}

	public bool enableMoveStickControl
	{
		get
		{
			// Only Action asks the running action. Nutral, and Action with no action object, fall
			// through and allow stick movement.
			switch( m_state )
			{
			case State.Action:
				if( m_playerAction != null )
				{
					return m_playerAction.moveEnable;
				}
				break;
			}
			
			return true;
		}
	}

	public PlayerAction action
	{
		get	{ return m_playerAction; }
	}

	public bool enableAttackAct1
	{
		get
		{
			// Nutral always allows attack 1. Action defers to the action, and Action with no
			// action object falls to false.
			switch( m_state )
			{
			case State.Nutral:
				return true;
			case State.Action:
				if( m_playerAction != null )
				{
					return m_playerAction.enableAttackAct1;
				}
				break;
			}
			
			return false;
		}
	}

	public bool enableAttackAct2
	{
		get
		{
			switch( m_state )
			{
			case State.Nutral:
				return true;
			case State.Action:
				if( m_playerAction != null )
				{
					return m_playerAction.enableAttackAct2;
				}
				break;
			}
			return false;
		}
	}

	public bool enableAttackAct3
	{
		get
		{
			switch( m_state )
			{
			case State.Nutral:
				return true;
			case State.Action:
				if( m_playerAction != null )
				{
					return m_playerAction.enableAttackAct3;
				}
				break;
			}
			return false;
		}
	}

	public bool needHoldLock
	{
		get
		{
			// Only a running action can ask to hold the lock. Nutral always returns false.
			switch( m_state )
			{
			case State.Action:
				if( m_playerAction != null )
				{
					return m_playerAction.needHoldLock;
				}
				break;
			}
			return false;
		}
	}

	public bool enableWeaponChange
	{
		get
		{
			switch( m_state )
			{
			case State.Nutral:
				return true;
			case State.Action:
				if( m_playerAction != null )
				{
					return m_playerAction.enableWeaponChange;
				}
				break;
			}
			
			return false;
		}
	}

	public bool enableOverBoostStart
	{
		get
		{
			switch( m_state )
			{
			case State.Nutral:
				return true;
			case State.Action:
				if( m_playerAction != null )
				{
					return m_playerAction.enableOverBoostStart;
				}
				break;
			}
			return false;
		}
	}

	public bool haveAutoRaseDeadSelf
	{
		get	{ return m_haveAutoRaseDeadSelf; }
		set	{ m_haveAutoRaseDeadSelf = value; }
	}

	/// <summary>
	/// Sums every change of the given type. Two ATTACK_POWER changes of 0.2 and 0.1 give 0.3, and
	/// none gives 0.
	/// </summary>
	float GetStatusChange( PlayerStatusChange.ChangeType _type )
	{
		float sum = 0f;

		foreach( var change in m_statusChange )
		{
			if( change.type == _type )
			{
				sum += change.changeValue;
			}
		}

		return sum;
	}

	public float attackPowerAddRate
	{
		get
		{
			return GetStatusChange( PlayerStatusChange.ChangeType.ATTACK_POWER );
		}
	}

	public float defenceAddRate
	{
		get
		{
			return GetStatusChange( PlayerStatusChange.ChangeType.DEFENCE_POWER );
		}
	}


	public bool missionEndMotionEnd
	{
		get	{ return m_missionEndMotionEnd; }
		set	{ m_missionEndMotionEnd = value; }
	}

	public float autoReviveTime
	{
		get	{ return m_autoReviveTime; }
	}

	public float weaponChargeRateBC
	{
		get { return PlayerParam.GetWeaponChargeRateBC(m_playerParamTotal, m_baseParam); }
	}
	#endregion PUBLIC_PROPERTY
	#endregion 公開プロパティ

	#region 公開メソッド
	#region PUBLIC_METHOD
	public void InitCameraControl( CameraControl _cameraControl )
	{
		m_cameraControl = _cameraControl;
	}

	#endregion PUBLIC_METHOD
	#endregion 公開メソッド

	#region 非公開メソッド
	#region UNMANAGED_METHOD
	/// <summary>
	/// Creates the containers before anything reads them, then initialises the life and danger
	/// components and seeds the facing direction. Init runs last to reset the state machine.
	/// </summary>
	void Awake()
	{
		DebugUtil.Log( "PlayerControl Awake" );

		// 保険
		m_characterRootNode = string.Empty;

		m_groundY = 0f;

		m_playerItem = new PlayerItem( this );

		m_autoItem = new FlexArray<PlayerItemAutoUse>( 6 );

		m_statusChange = new FlexArray<PlayerStatusChange>( 32 );

		m_noEnterCollider = new FlexArray<SphereCollider>();

		m_userBuffer = new FlexArray<UserReceiveBuffer>( 4 );

		m_sendNoAll = new FlexArray<int>( 4 );
		// Fills exactly four buffers, one for each comm array index that ItemReceive can use.
		for( int i = 0, max = 4;i < max;++i )
		{
			m_userBuffer[ i ] = new UserReceiveBuffer();
		}





		m_life = gameObject.GetComponentInChildren<PlayerLife>();
		if( m_life == null )
		{
			DebugUtil.LogError( "PlayerLife Not Found" );
		}
		else
		{
			// This first Init only binds the owner. Start calls the stat-based Init once the
			// totals exist.
			m_life.Init( this );
		}


		m_playerParamTotal = new PlayerParam();





		m_characterController	= GetComponent<CharacterController>();

		m_playerDangerCatch = gameObject.GetComponentInChildren<PlayerDangerCatch>();
		if( m_playerDangerCatch == null )
		{
			DebugUtil.LogError( "PlayerDangerCatch Not Found" );
		}
		else
		{
			m_playerDangerCatch.Init( this );
		}


		// Both the input direction and the stored facing start from the transform's forward.
		if( m_characterController != null && m_characterController.transform != null )
		{
			m_controlInfo.direction = m_characterController.transform.forward;
			m_direction				= m_characterController.transform.forward;
		}

		Init();
	}

	/// <summary>
	/// The steps run in a fixed order. InitComm must come first, because it may destroy a shadow
	/// player, and then nothing else should run. The bone lookups need m_animation set through the
	/// avatar setup, the stats must be totalled before life, step speed and boost time are read,
	/// and the start position is applied last.
	/// </summary>
	void Start()
	{
		DebugUtil.Log( "PlayerControl Start" );

		useGUILayout = false;

		DebugUtil.LogIxravio( "isLocal = " + isLocalPlayer.ToString() + " debugMenuExist = " + ( DebugMenu.instance != null ).ToString() );

		if( !InitComm() )	return;

		if( PlayerData.exist && isLocalPlayer )
		{
			DebugUtil.LogIxravio( "LocalPlayerステータス反映" );

			PlayerParam status = m_baseParam.status;

			// The local player copies job and base stats from the active character data into
			// m_baseParam.status.
			var data = PlayerData.instance.ActiveCharacterData;
			var param = data.baseStatus;

			// ジョブの初期化
			m_baseParam.job = ( PlayerBaseParam.Job )data.job;

			status.maxLife			=	param.maxHP;
			status.heal				=	param.heal;
			status.critialHit		=	param.criticalHit;
			status.overBoostUp		=	param.overBoost;
			status.reload			=	param.reload;
			status.agility			=	param.agility;
		}
		else
		{
			if( MissionPlayerStatus.instance != null )
			{
				var data = MissionPlayerStatus.instance.GetStatus( commNo );
				if( data != null )
				{
					m_baseParam.job = ( PlayerBaseParam.Job )data.job;
				}
				else
				{
					DebugUtil.LogWarningIxravio( "他人のCharacterData初期化失敗" );
				}
			}
			// Non-local players are created with damage collision turned off.
			m_damageHit.enableCollision = false;
		}

		// The bone lookups and InitWeaponModel below read m_animation, which InitAnimation
		// assigns. Avatar setup therefore has to come before them.
		InitAvatar();
		InitItemPalette();


		m_debugAutoPlay =	false;


		// The camera target is searched under the parent object, so the player must sit under a
		// parent that also holds it.
		m_cameraTarget = gameObject.transform.parent.GetComponentInChildren<CameraTargetPlayer>();
		if( m_cameraTarget != null )
		{
			m_cameraTarget.playerControl = this;
		}
		else
		{
			DebugUtil.LogError( "CmaeraTarget Not Found" );
		}


		m_itemCatch = gameObject.GetComponentInChildren<BossItemCatch>();
		if( m_itemCatch != null )
		{
			m_itemCatch.playerControl = this;
		}
		else
		{
			DebugUtil.LogError( "ItemCatch Not Found" );
		}




		m_lockOn.InitOwner( m_owner );

		m_lockOn.InitPlayer( this );



		DebugUtil.Log( "StartPlayer CommNo = " + m_commNo );
		// Registering here makes ExistPlayerWithCommNo report this number. Shadow players set up
		// later then skip it in InitComm.
		StageStatic.instance.AddPlayer( this );





		InitWeapon();

		if( m_playerOverBoost != null )
		{
			m_playerOverBoost.Init( this );
		}
		else
		{
			DebugUtil.LogError( "PlayerにOverBoostが設定されていません" );
		}

		InitWeaponModel();



		// The name plate node is moved under attachTransform and given m_namePlateOffset with
		// world rotation reset, so it follows the body.
		Transform namePlateTransform	= transform.FindChild("NamePlatePosition");
		m_namePlateObject				= namePlateTransform.gameObject;
		namePlateTransform.parent		= attachTransform;		//particleとして動かすのでここで親をキャラクターに変える
		namePlateTransform.localPosition= m_namePlateOffset;
		namePlateTransform.rotation		= Quaternion.identity;
		m_namePlateDisp					= this.transform.GetComponentInChildren<GUIPlayerNamePlate>();	//namePlateに居るのでここでComponentを取得しておく



		Transform boostNodeLeft		= m_animation.transform.Find( m_characterRootNode + "n_under/kosi_position/n_upper/nc_b_hara/nc_b_mune/n_boost_l" );
		Transform boostNodeRight	= m_animation.transform.Find( m_characterRootNode + "n_under/kosi_position/n_upper/nc_b_hara/nc_b_mune/n_boost_r" );
		m_itemCatchEffectNode		= m_animation.transform.Find( m_characterRootNode + "n_under/nc_b_kosi" );
		m_kosiNode					= m_animation.transform.Find( m_characterRootNode + "n_under/kosi_position" );
		m_itemUseEffectNode			= m_animation.transform.Find( m_characterRootNode + "n_under/kosi_position/n_upper/nc_b_hara/nc_b_mune/nc_b_L_sakotu/nc_b_L_ude01/nc_b_L_ude02/nc_b_L_te" );
		m_attackMoveNode			= m_animation.transform.Find( m_characterRootNode + "n_under/kosi_position/n_upper" );
		m_boostNodeLeft				= boostNodeLeft;
		m_boostNodeRight			= boostNodeRight;


		m_playerOverBoostEffect		= gameObject.GetComponentInChildren<PlayerOverBoostEffect>();
		m_playerOverBoostEffect.Init( this );


		// The totals are built before step speed is read. RefreshPlayerParam then rebuilds them
		// again while updating catch area, life and boost time.
		UpdatePlayerParamTotal();

		// ステップ移動速度の取得
		m_stepSpeed	= PlayerParam.GetPlayerStepSpeed( m_playerParamTotal, m_baseParam );



		RefreshPlayerParam();


		// Comes after RefreshPlayerParam, which sets overBoost.maxTime.
		overBoost.SetMissionStartBoostGauge();


		m_lockOn.isLocalPlayer = isLocalPlayer;

		m_life.Init( m_playerParamTotal, m_baseParam );


		StageStatic.instance.InitLocalPlayerLifeMax( m_life.lifeMax );


		// The start pose depends on commNo, so InitComm must have run. It is stored for
		// ResetPosition.
		attachTransform.position = PlayerStartPosition.GetStartPosition( commNo );
		attachTransform.rotation = PlayerStartPosition.GetStartRotation( commNo );

		m_firstPosition = attachTransform.position;
		m_firstRotation = attachTransform.rotation;
		DebugUtil.LogIxravio( "プレイヤー初期位置初期化" );



		// The stat-up effect is parented under the chest bone. Its renderers are cached and
		// hidden, and Update shows them while a buff is active.
		if( m_itemUseUpEffectPrefab != null )
		{
			var effect = Instantiate( m_itemUseUpEffectPrefab ) as GameObject;

			var node = m_animation.transform.Find( m_characterRootNode + "n_under/kosi_position/n_upper/nc_b_hara/nc_b_mune" );

			AttachObject.SetParent( effect.transform, node );

			m_paramUpEffect = effect.GetComponentsInChildren<MeshRenderer>();

			SetParamUpEffectVisible( false );
		}
	}

	void OnDestroy()
	{
		if( isLocalPlayer && DebugMenu.exist )
		{
		}
	}

	void SetParamUpEffectVisible( bool _visible )
	{
		// Does nothing when no stat-up effect prefab was set.
		if( m_paramUpEffect != null )
		{
			foreach( var i in m_paramUpEffect )
			{
				i.enabled = _visible;
			}
		}
	}

	public void ResetPosition()
	{
		attachTransform.position = m_firstPosition;
		attachTransform.rotation = m_firstRotation;
	}


	/// <summary>
	/// 武装関連の初期化
	/// </summary>
	void InitWeapon()
	{
		if( m_weaponManager == null )
		{
			DebugUtil.LogError( "PlayerにWeaponManagerが割り当てられていません" );
			return;
		}

		// Init runs before overBoost is handed over. The over-boost component itself is set up
		// later in Start.
		m_weaponManager.Init( this );




		m_weaponManager.overBoost = overBoost;

	}

	void InitItemPalette()
	{
		m_itemPalette = new PlayerItemPalette( this );


		// Every player gets a palette, but only the local player fills it from saved data.
		if( isLocalPlayer == false )
		{
			return;
		}

		if( PlayerData.exist )
		{
			var itemPalette = PlayerData.instance.ActiveCharacterData.itemPalette;

			// アイテムパレットの初期化
			for( int i = 0, max = (int)PlayerDataItemPalette.PALETTE_MAX;i < max;++i )
			{
				var paletteSingle = itemPalette.Get( i );

				var param = ItemParamCollection.instance.GetParam( paletteSingle.id );
				var count = paletteSingle.count;

				// Skips slots whose item id maps to INVALID or whose count is zero or less.
				if( param.id == ItemParam.ID.INVALID || count <= 0 )
				{
					continue;
				}

				var single = m_itemPalette.GetItemSingle( i );
				if( single == null )
				{
					continue;
				}

				single.SetItemParam( param, count );
			}
		}

		// 自動使用アイテムにアイテムパレットの情報をセットする
		for( int i = 0;i < (int)PlayerDataItemPalette.PALETTE_MAX;i++ )
		{
			var palette = m_itemPalette.GetItemSingle( i );
			if( palette == null )
			{
				continue;
			}

			var param = palette.param;
			if( param == null )
			{
				continue;
			}

			if( param.type == ItemParam.Type.CONSUMABLES )
			{
				continue;
			}

			var autoItem = new PlayerItemAutoUse( this, palette );

			m_autoItem.PushBack( autoItem );
		}
	}

	/// <summary>
	/// アバターの初期化
	/// </summary>
	void InitAvatar()
	{
		m_animationControl = new PlayerAnimationControl( this, m_avatarPrefab, m_baseModelPrefab );
	}

	/// <summary>
	/// アニメーションの初期化
	/// </summary>
	/// <param name="_object"></param>
	public void InitAnimation( GameObject _object )
	{
		// The Animation is taken before the avatar is built. After Create and OnInit it is
		// restored and reparented to this transform with zero local offset and rotation.
		m_avatar		=	_object.GetComponent<PlayerAvatar>();

		m_animation		=	m_avatar.gameObject.GetComponentInChildren<Animation>();

		var animation	=	m_animation;

		m_avatar.visible = true;

		// AVATAR GENARATE
		CharacterData data = null;

		// Character data comes from saved data for the local player and from mission status for
		// others. Without either, Create is called with fixed default arguments.
		if( PlayerData.exist && isLocalPlayer )
		{
			data = PlayerData.instance.ActiveCharacterData;
		}

		if( MissionPlayerStatus.instance != null && !isLocalPlayer )
		{
			data = MissionPlayerStatus.instance.GetStatus( commNo );
			if( data != null )
			{
				DebugUtil.LogIxravio( " commPlayer isMale = " + data.isMale );
			}
		}

		if( data != null )
		{
			m_avatar.Create( PlayerAnimationStore.instance.baseModel, data );
		}
		else
		{
			m_avatar.Create( PlayerAnimationStore.instance.baseModel,true, 0,0,0,0, PlayerAvatar.SkinColor.WHITE );
		}

		m_avatar.visible = true;

		m_animation.transform.parent		= this.transform;
		m_animation.transform.localPosition	= Vector3.zero;
		m_animation.transform.localRotation	= Quaternion.identity;

		m_avatar.OnInit( m_animation.gameObject );
		m_animation = animation;
		if( m_animation == null )
		{
			DebugUtil.LogError( "ModelPrefab does not have Animation" );
		}
		else
		{
			m_animation.transform.parent		= this.transform;
			m_animation.transform.localPosition	= Vector3.zero;
			m_animation.transform.localRotation	= Quaternion.identity;
		}
	}//InitAnimation



	/// <summary>
	/// ItemIDを、AvatarIDに置き換える
	/// </summary>
	/// <param name="_id"></param>
	/// <returns></returns>
	private int ItemToAvatarID( int _id )
	{
		ItemParam param = ItemParamCollection.instance.GetParam( (ItemParam.ID)_id );
		// Returns 0 when the item id has no parameter entry.
		if( param == null )	return 0;
		return param.armorResourceID;
	}

	/// <summary>
	/// プレイヤーの死亡演出が終了した際に通知される
	/// </summary>
	public void OnDeadEnd()
	{
		// Only resets the state machine to Nutral with no action. Life is not touched here.
		Init();
	}

	private void Init()
	{
		m_state				= State.Nutral;
		m_moveState			= MoveState.Idle;
		m_playerAction		= null;
		m_shotDamageInfo	= null;
	}
	
	/// <summary>
	/// プレイヤールートパラメタを更新する
	/// </summary>
	private void UpdatePlayerParamTotal()
	{
		// トータルパラメータの更新
		m_playerParamTotal.Clear();

		// 基本ステータス反映
		m_playerParamTotal.Add( m_baseParam.status );

		// アバターステータス反映
		for( int i = 0, max = (int)Avatar.Max;i < max;++i )
		{
			m_playerParamTotal.Add( m_avatarParam[ i ] );
		}

		// 変化割合反映
		foreach( var change in m_statusChange )
		{
			switch( change.type )
			{
			case PlayerStatusChange.ChangeType.EQUIP_MAX_LIFE:
				m_playerParamTotal.maxLife += (int)change.changeValue;
				break;
			case PlayerStatusChange.ChangeType.EQUIP_HEAL:
				m_playerParamTotal.heal += (int)change.changeValue;
				break;
			case PlayerStatusChange.ChangeType.EQUIP_RELOAD:
				m_playerParamTotal.reload += (int)change.changeValue;
				break;
			case PlayerStatusChange.ChangeType.EQUIP_CRITICAL_HIT:
				m_playerParamTotal.critialHit += (int)change.changeValue;
				break;
			case PlayerStatusChange.ChangeType.EQUIP_OVER_BOOST:
				m_playerParamTotal.overBoostUp += (int)change.changeValue;
				break;
			}
		}

	}

	/// <summary>
	/// プレイヤーステータスの更新が必要な項目をまとめて更新する
	/// </summary>
	private void RefreshPlayerParam()
	{
		// プレイヤーステータスの更新
		UpdatePlayerParamTotal();

		// プレイヤーアイテム取得範囲の更新
		if( m_itemCatch != null )
		{
			float range = PlayerParam.GetPlayerItemCatchArea( m_playerParamTotal, m_baseParam );

			// Item-area changes add a fraction of the base range. A range of 10 with changes of
			// 0.2 and 0.3 becomes 10 + 10 * 0.5 = 15.
			float sumRate = 0f;
			
			// アイテム取得範囲拡大
			foreach( var change in m_statusChange )
			{
				if( change.type == PlayerStatusChange.ChangeType.ITEM_ELEMENT_AREA )
				{
					sumRate += change.changeValue;
				}
			}

			range += range * sumRate;

			m_itemCatch.ChangeCatchArea( range );
		}

		// プレイヤーライフ
		m_life.UpdateStatus( m_playerParamTotal, m_baseParam );


		//盛り上げ使用時間の時間設定はここで行われている
		overBoost.maxTime = PlayerParam.GetPlayerBoostTime( m_playerParamTotal, m_baseParam );
		DebugUtil.LogIxravio( "overBoostMaxTime = " + overBoost.maxTime.ToString( "F3" ) );
	}

	/// <summary>
	/// ステータス変更をリクエストする
	/// </summary>
	/// <param name="_change"></param>
	public void AddStatusChange( PlayerStatusChange _change )
	{
		// 装飾品と同じ効果を持つものは、新しいものを優先して装飾品効果を削除する
		for( int i = 0;i < m_statusChange.Length;i++ )
		{
			if( m_statusChange[ i ] == null )
			{
				continue;
			}

			if( m_statusChange[ i ].isStatic == false && m_statusChange[ i ].type == _change.type )
			{
				m_statusChange.EraseIndex( i );
				break;
			}
		}

		m_statusChange.PushBack( _change );

		// 更新
		RefreshPlayerParam();

	}

	/// <summary>
	/// ステータス変更を削除する
	/// </summary>
	/// <param name="_change"></param>
	public void ErasetatusChange( PlayerStatusChange _change )
	{
		// Removes every entry equal to the given change and then refreshes, so the stats drop the
		// effect at once.
		m_statusChange.EraseFindAll( _change );

		// 更新
		RefreshPlayerParam();
	}

	public void ShadowPlayerDestroy()
	{
		//シャドウプレイヤー破棄
		if(m_namePlateDisp != null) m_namePlateDisp.OnDestroyPlayer();
		// Sets the flag before destroying, so anything reading destroyCommPlayer sees it.
		m_destroyCommPlayer = true;
		Destroy( attachAnimation );					//AVATAR削除
		Destroy( this.transform.parent.gameObject );
		DebugUtil.Log( "Destroy ShadowPlayer..." );
	}


	/// <summary>
	/// Returns false only after it has destroyed a shadow player, which tells Start to stop. The
	/// local player continues without network data if the comm object or OnlineBehaviour is
	/// missing. A shadow player is also destroyed when GameComm is absent.
	/// </summary>
	private bool InitComm()
	{
		var obj = GameObject.Find( "COMMObject" );
		if( obj == null )
		{
			if( !m_isLocal )
			{
				// 味方情報送信用オブジェクトがない！？
				DebugUtil.LogWarningIxravio( "COMMObject Not Found. Shadow Player Destroy" );
				ShadowPlayerDestroy();
				return false;
			}
			else return true;
		}

		// オフラインモードの時はシャドウプレイヤーは消す
		if( GameComm.instance == null && !m_isLocal )
		{
			DebugUtil.LogWarningIxravio( "OfflineMode ShadowPlayerDestroy" );
			ShadowPlayerDestroy();
			return false;
		}

		m_onlineBehaviour = (OnlineBehaviour)obj.GetComponent( "OnlineBehaviour" );
		if( m_onlineBehaviour == null )
		{
			if( !m_isLocal )
			{
				DebugUtil.LogWarningIxravio( "OnlineBehaviour Not Found. Shadow Player Destroy" );
				ShadowPlayerDestroy();
				return false;
			}
			else return true;
		}

		if( m_isLocal )
		{
			DebugUtil.LogIxravio( "Initialize LocalPlayer..." );
			// The local player's number comes from the lobby number that SendComm later compares
			// against.
			m_commNo = m_onlineBehaviour.isLobby();

			if( GameComm.instance != null )
			{
				var commInfo = new GameComm.ServerMemberInfo();
				
				bool res = GameComm.instance.MemberInfo( out commInfo );
				DebugUtil.LogIxravio( "LocalNo is " + m_commNo );
				if( res )
				{
					DebugUtil.LogIxravio( "ServerMember Count = " + commInfo.n_members );
					
					for( int i = 0;i < commInfo.n_members;++i)
					{
						DebugUtil.LogIxravio( "Member No:" + commInfo.member_id[ i ] );
					}
				}
			}
		}
		else
		{
			DebugUtil.LogIxravio( "Initialize ShadowPlayer..." );
			var commInfo = new GameComm.ServerMemberInfo();

			bool res = GameComm.instance.MemberInfo( out commInfo );
			if( !res )
			{
				DebugUtil.LogIxravio( "MemberInfo Get Error" );
				if( m_isLocal )
				{
					ShadowPlayerDestroy();
					return false;
				}

				return true;
			}

			bool exist = false;
			
			// Claims the first member id that is not -1, not the local number, not held by a
			// registered player and within byte range.
			for( int i = 0, max = commInfo.member_id.Length;i < max;++i )
			{
				var id = commInfo.member_id[ i ];
				if( id == -1 )
				{
					continue;
				}

				if( m_onlineBehaviour.isLobby() == id ||
					StageStatic.instance.ExistPlayerWithCommNo( (byte)id ) )
				{
					continue;
				}

				// Ids outside 0..255 are logged and skipped, so the byte cast cannot wrap. For
				// example, 300 would otherwise become 44.
				if( id < 0 || id > 255 )
				{
					DebugUtil.LogWarning( "byte型じゃ駄目なcommNo:" + id );
				}
				else
				{
					m_commNo = (byte)id;
					DebugUtil.LogIxravio( "通信している味方の通信番号初期化" + m_commNo );
					exist = true;
					break;
				}
			}

			// ふつーない
			if( exist == false )
			{
				DebugUtil.LogIxravio( "ShadowPlayer Destroy" );

				ShadowPlayerDestroy();
				return false;
			}

			DebugUtil.Log( "ShadowPlayer Initialize CommNo = " + m_commNo );
		}

		return true;
	}

	/// <summary>
	/// 武装モデルの初期化
	/// </summary>
	void InitWeaponModel()
	{
		if( m_animation != null )
		{
			// This path is searched without m_characterRootNode.
			m_weaponNode = m_animation.transform.Find( NODE_WEAPON_PARENT );
			if( m_weaponNode == null )
			{
				DebugUtil.LogError( "nc_b_weapon is not found" );
			}

			weaponManager.LoadWeaponModel( m_weaponNode );
		}
	}

	/// <summary>
	/// Update runs in this order: effect visibility, received items, auto items, status ticks, the
	/// death check, the no-damage timer, the state machine, boost, lock-on, weapons, movement,
	/// shadow, animation, and then input is saved and cleared before sending. Input is cleared only
	/// after every part has read it.
	/// </summary>
	void Update()
	{
		// The stat-up effect shows while attack, defence or item-area changes sum above zero.
		if( attackPowerAddRate > 0f ||
			defenceAddRate > 0f ||
			GetStatusChange( PlayerStatusChange.ChangeType.ITEM_ELEMENT_AREA ) > 0f )
		{
			SetParamUpEffectVisible( true );
		}
		else
		{
			SetParamUpEffectVisible( false );
		}


		// アイテム受信
		ItemReceive();

		foreach( var item in m_autoItem )
		{
			if( item != null )
			{
				item.Run();
			}
		}


		foreach( var change in m_statusChange )
		{
			if( change != null )
			{
				change.Update();
			}
		}


		// For the local player, recomputed each frame: true if any palette item with a count above
		// zero is a self-revive auto item. SendComm reports it.
		if( isLocalPlayer )
		{
			// 自動使用アイテムを持っているか
			m_haveAutoRaseDeadSelf = false;
			for( int i = 0;i < (int)PlayerDataItemPalette.PALETTE_MAX;i++ )
			{
				var palette = m_itemPalette.GetItemSingle( i );
				if( palette == null )
				{
					continue;
				}

				if( palette.param == null )
				{
					continue;
				}

				if( palette.count <= 0 )
				{
					continue;
				}

				// ちゃんと自動使用アイテムかどうか
				if( palette.param.isAutoItemRaseDeadSelf )
				{
					m_haveAutoRaseDeadSelf = true;
				}
			}
		}



		// Fires once per death, because the DEAD action makes isDead true. The current action is
		// broken and dropped first, which leaves Action with no action object, so
		// canStartPlayerAction allows the dead action to start.
		if( hitPoint <= 0 && isDead == false )
		{
			if( m_playerAction != null )
			{
				m_playerAction.DownBreak();
				m_playerAction = null;
			}

			StartPlayerAction( new PlayerActionDead( this ) );

			if( isLocalPlayer )
			{
				// ミッション時間止める
				TimeLostRequest();

				// MissionSceneに死んだことを伝える
				MissionScene.instance.OnLocalPlayerDead();

				m_deadCount++;
			}

			// Restarts the wait that enableAutoRaseDeadUse compares against m_autoRaseDeadTime.
			m_raseDeadTimer = 0f;
			DebugUtil.LogIxravio( "PlayerDaed commNo = " + commNo );

		}

		// 無敵時間の経過を確認する
		if( m_isLocal && m_noDamageTimer > 0f )
		{
			m_noDamageTimer -= deltaTime;
			if( m_noDamageTimer <= 0f )
			{
				m_damageHit.enableCollision = true;
			}
		}



		// 更新

		TestDelegate test = () =>
		{
			// UpdateUtil calls this again while it returns Once. A state change, such as an action
			// ending, is then handled by the new state in the same frame.
			switch( m_state )
			{
			case State.Nutral:
				return UpdateNutral();
			case State.Action:
				return UpdateAction();
			default:
				break;
			}
			return UpdateReturn.End;
		};
		UpdateUtil( test );

		m_playerOverBoost.UpdateBoost( m_controlInfo, deltaTime );

		m_lockOn.UpdateLockOn( deltaTime );

		if( m_weaponManager != null )
		{
			m_weaponManager.UpdateWeapon( m_controlInfo, deltaTime );
		}

		UpdateMove();

		UpdateShadow();

		if( m_animation != null )
		{
			UpdateAnimation();
		}

		// The saved copy lets other code compare this frame's input with the last one after the
		// clear.
		m_controlInfoLast = m_controlInfo;
		m_controlInfo.Clear();

		//通信送信
		SendComm();

	}

	void StartDown( ShotHitInfo _shotHitInfo )
	{
		// Cleared so that UpdateDownCheck does not react to the same hit again.
		m_shotDamageInfo = null;

		if( m_playerAction != null )
		{
			// After DownBreak, the action is dropped only if it reports isEnd. Otherwise it stays
			// current, and StartPlayerAction declines the down.
			m_playerAction.DownBreak();

			if( m_playerAction.isEnd )
			{
				m_playerAction = null;
			}
		}

		// With no knockback vector, the push direction runs from the hit point to the player. A
		// player at (0,0,0) hit at (5,0,0) is pushed along (-5,0,0).
		Vector3 hitVector = _shotHitInfo.damageMoveVector;
		if( hitVector == Vector3.zero )
		{
			hitVector		= attachTransform.position - _shotHitInfo.hitPoint;
		}

		StartPlayerAction( new PlayerActionDown( this, hitVector ) );
	}

	void StartDownTornade( ShotHitInfo _shotHitInfo )
	{
		// Same flow as StartDown, but it starts the tornado down action.
		m_shotDamageInfo = null;

		if( m_playerAction != null )
		{
			m_playerAction.DownBreak();

			if( m_playerAction.isEnd )
			{
				m_playerAction = null;
			}
		}

		Vector3 hitVector	= _shotHitInfo.damageMoveVector;
		if( hitVector == Vector3.zero )
		{
			hitVector		= attachTransform.position - _shotHitInfo.hitPoint;
		}

		StartPlayerAction( new PlayerActionDownTornade( this, hitVector ) );
	}

	public void StartNoHitTime( float _time )
	{
		// Zero or negative times are ignored, so collision is not turned off.
		if( _time > 0f )
		{
			m_damageHit.enableCollision = false;
			m_noDamageTimer	=	_time;
		}
	}

	/// <summary>
	/// Returns true whenever a hit was pending, even if no reaction started. The caller returns
	/// Once, and the repeat pass finds the info cleared. Normal and Short reactions are skipped
	/// during over-boost and need either a startable Nutral state or an action without super armor.
	/// Down reactions are skipped during over-boost or when life is zero, because death is handled
	/// in Update.
	/// </summary>
	bool UpdateDownCheck()
	{
		if( m_shotDamageInfo != null )
		{
			switch( m_shotDamageInfo.attackInfo.playerReaction )
			{
			case WeaponParam.PlayerReaction.Normal:
			case WeaponParam.PlayerReaction.Short:
				if( overBoost.isActive == false )
				{
					bool startAction = false;

					switch( m_state )
					{
					case State.Nutral:
						if( canStartPlayerAction )
						{
							startAction = true;
						}
						break;
					case State.Action:
						if( m_playerAction != null )
						{
							if( m_playerAction.enableSuperArmor == false )
							{
								startAction = true;
							}
						}
						else
						{
							startAction = true;
						}
						break;
					}

					if( startAction )
					{
						if( m_playerAction != null )
						{
							m_playerAction.DownBreak();
						}

						StartPlayerAction( new PlayerActionDamage( this, m_shotDamageInfo.attackInfo.playerReaction ) );
					}
				}
				break;
			case WeaponParam.PlayerReaction.Down:
				if( overBoost.isActive == false &&
					m_life.life > 0 )
				{
					StartDown( m_shotDamageInfo );
				}
				break;
			case WeaponParam.PlayerReaction.DownTornade:
				if( overBoost.isActive == false &&
					m_life.life > 0 )
				{
					StartDownTornade( m_shotDamageInfo );
				}
				break;
			}

			m_shotDamageInfo = null;

			return true;
		}

		return false;
	}

	/// <summary>
	/// True only when a mission result is decided and the end motion has not played, except that a
	/// success waits until the boss-death camera has finished.
	/// </summary>
	public bool needMissionEndAction
	{
		get
		{
			var scene = MissionScene.instance;
			if( scene == null )
			{
				return false;
			}

			if( m_missionEndMotionEnd )
			{
				return false;
			}

			if( scene.isResultDecide )
			{
				if( MissionScene.instance.result.result == MissionResult.Result.Success &&
					!StageStatic.instance.bossDeadCameraEnd )
				{
					return false;
				}
				
				if( isGround == false )
				{
					return false;
				}

				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Returns true whenever the end motion is needed, even if the action could not start. This
	/// stops the rest of the Nutral update, so input is ignored while the player waits.
	/// </summary>
	bool UpdateMissionEndCheck()
	{
		if( needMissionEndAction )
		{
			if( canStartPlayerAction )
			{
				StartPlayerAction( new PlayerActionMissionEnd( this, 0 ) );
			}

			return true;
		}

		return false;
	}

	UpdateReturn UpdateNutral()
	{
		UpdateReturn ret = UpdateNutralImpl();

		return ret;
	}

	/// <summary>
	/// Checks run in priority order: attack tilt, collision re-enable, over-boost start, hit
	/// reaction, mission end, overheat, step, queued item, lock-on and rotation. Each action that
	/// starts returns Once, so the new state runs in the same frame.
	/// </summary>
	UpdateReturn UpdateNutralImpl()
	{
		// 攻撃時の射撃角度
		
		if( m_animationControl.enableAttackMoveAngle )
		{
			float baseAngle = m_baseParam.attackAnimRotMax;

			// The tilt is capped by attackAnimRotMax. With a cap of 30 and a lock angle of 45, the
			// upper body bends 30 degrees about the left axis.
			float angle = Mathf.Min( baseAngle, m_lockOn.attackAnimAngle );

			m_attackMoveNode.localRotation = Quaternion.AngleAxis( angle, Vector3.left );
		}
		else
		{
			m_attackMoveNode.localRotation =  Quaternion.identity;
		}


		// 無敵時間が終わっていればダメージを受けるようにする
		if( m_noDamageTimer <= 0f )
		{
			m_damageHit.enableCollision = true;
		}


		if( overBoost.isWakeupTime )
		{
			// OverBoost発動は最優先
			if( StartPlayerAction( new PlayerActionOverBoostStart( this ) ) )
			{
				return UpdateReturn.Once;
			}
		}

		// 仰け反り処理
		if( UpdateDownCheck() )
		{
			return UpdateReturn.Once;
		}

		// Mission終了時モーション開始
		if( UpdateMissionEndCheck() )
		{
			return UpdateReturn.Once;
		}

		// OverHeatはStart系の操作は全て上のところでやっているので、
		// StartPlayerActionの優先的に入れる必要はない
		if( overBoost.overHeat &&
			canStartPlayerAction )
		{
			if( StartPlayerAction( new PlayerActionOverHeat( this ) ) )
			{
				return UpdateReturn.Once;
			}
		}

		// 行動
		if( m_controlInfo.step &&
			canStartPlayerAction )
		{
			// Without enough gauge, the step is refused, and only the local player hears the
			// cancel sound.
			if( enoughStepActionGauge )
			{
				if( StartPlayerAction( new PlayerActionStep( this ) ) )
				{
					return UpdateReturn.Once;
				}
			}
			else
			{
				if( isLocalPlayer )
				{
					SoundManager.instance.Play( SoundID.SE_SYSTEM_CANCEL );
				}
			}
		}

		// アイテム使用
		if( m_registItem != null )
		{
			if( StartPlayerAction( new PlayerActionItemUse( this, m_registItem ) ) )
			{
				m_registItem = null;

				return UpdateReturn.Once;
			}
			else
			{
				m_registItem = null;
			}
		}

		// LockON
		//オートロックが有効の時はAttackTriggerで有効にしないといけない
		m_lockOn.attackEnable = m_controlInfo.attackTrig;
		
		if( m_controlInfo.lockonTarget != null )
		{
			m_lockOn.StartLockTarget( m_controlInfo.lockonTarget );
		}
		
		if( m_lockOn.isLock == false )
		{
			if( m_controlInfo.attackTrig )
			{
				m_lockOn.StartLock();
			}
		}

		// 回転
		UpdateRotate();

		return UpdateReturn.End;
	}

	/// <summary>
	/// プレイヤーの体力を復活させる
	/// </summary>
	/// <param name="_rate"></param>
	public bool Revive( float _rate )
	{
		// 死んでなければ失敗
		if( isDead == false )	return false;

		// 復活
		m_life.Revive( _rate );

		return true;
	}

	public float blowDownSpeedDefault
	{
		get	{ return m_blowDownSpeedDefault; }
	}

	public float downMoveBreakSpeed
	{
		get	{ return m_downMoveBreakSpeed; }	
	}


	UpdateReturn UpdateAction()
	{
		UpdateReturn ret = UpdateActionImpl();

		return ret;
	}

	/// <summary>
	/// Mirrors the Nutral attack tilt. It goes back to Nutral when no action exists, lets a pending
	/// hit take over, sets the lock mode from the action's flags, then updates the action. If the
	/// action has cleared itself or reports isEnd, it goes back to Nutral and returns Once, so
	/// Nutral logic runs in the same frame.
	/// </summary>
	UpdateReturn UpdateActionImpl()
	{
		if( m_animationControl.enableAttackMoveAngle )
		{
			float baseAngle = m_baseParam.attackAnimRotMax;

			float angle = Mathf.Min( baseAngle, m_lockOn.attackAnimAngle );

			m_attackMoveNode.localRotation = Quaternion.AngleAxis( angle, Vector3.left );
		}
		else
		{
			m_attackMoveNode.localRotation =  Quaternion.identity;
		}


		if( m_playerAction == null )
		{
			m_state = State.Nutral;

			return UpdateReturn.Once;
		}

		// 仰け反り処理
		if( UpdateDownCheck() )
		{
			return UpdateReturn.Once;
		}
		
		// LockON
		if( m_playerAction.needLock )
		{
			m_lockOn.StartLock();
			m_lockOn.attackEnable = true;
		}
		else if( m_playerAction.needLockExit )
		{
			m_lockOn.ExitAllLock();
			m_lockOn.attackEnable = false;
		}
		else
		{
			m_lockOn.ExitLock();
			m_lockOn.attackEnable = false;
		}

		m_playerAction.Update();

		// Checked again because the action's Update can make it null.
		if( m_playerAction == null )
		{
			m_state = State.Nutral;

			return UpdateReturn.Once;
		}
		else if( m_playerAction.isEnd )
		{
			m_state = State.Nutral;
			m_playerAction = null;

			return UpdateReturn.Once;
		}

		// An action that overrides rotation sets m_direction and snaps the facing to it at once.
		// Otherwise the action may allow the normal turn.
		if( m_playerAction.enableRotationOverRide )
		{
			m_direction = m_playerAction.overRideDirection;
			RotationControlForce( m_direction );
		}
		else if( m_playerAction.autoRotateEnable )
		{
			UpdateRotate();
		}

		return	UpdateReturn.End;
	}

	/// <summary>
	/// Calls the state function repeatedly until it returns End.
	/// </summary>
	void UpdateUtil( TestDelegate _delegate )
	{
		UpdateReturn ret = UpdateReturn.End;

		do
		{
			ret =	_delegate();
		}
		while( ret == UpdateReturn.Once );
	}

	public bool lockMoveMode
	{
		get	{ return m_lockMoveMode; }
	}

	/// <summary>
	/// カメラロック時の移動量取得
	/// </summary>
	public bool GetLockMoveVector( out Vector3 _forward, out Vector3 _side )
	{
		if( !m_lockOn.IsLock &&
			m_lockOn.lockObject == null )
		{
			_forward = Vector3.zero;
			_side = Vector3.zero;
			return false;
		}

		Vector3 lockVector;
		Vector3 lockDirection;

		lockVector = new Vector3();

		Quaternion rot = Quaternion.AngleAxis( 90f, m_transForm.up );

		if( m_lockOn.IsLock )
		{
			lockVector		= ( m_lockOn.lockObject.transform.position - m_transForm.position ).normalized;
		}



		lockDirection		= lockVector;
		Vector3 rightVector = rot * lockDirection;

		_forward			= lockDirection * moveSpeedLock;
		_side				= rightVector   * moveSpeedLock;

		return true;
	}

	void UpdateMove()
	{
		// Speeds are per second, and this scales them to the frame.
		float timeRate		= deltaTime;

		float boostSpeedRate = 1f;
		if( overBoost.isActive )
		{
			// Over-boost multiplies every stick-driven speed below by the rate from the total
			// stats.
			boostSpeedRate = PlayerParam.GetPlayerOverBoostSpeedRate( m_playerParamTotal, m_baseParam );
		}

		Vector3 lockVector;
		Vector3 lockDirection;

		lockVector						= new Vector3();

		Quaternion rot					= Quaternion.AngleAxis( 90f,m_transForm.up );

		if( m_lockOn.IsLock )
		{
			lockVector					= ( m_lockOn.lockObject.transform.position - m_transForm.position ).normalized;
		}

		switch( m_moveState )
		{
		case MoveState.Idle:
		case MoveState.Walk:
			// Idle and Walk are recomputed from input each frame. Any other move state is left as
			// is.
			m_moveState = MoveState.Idle;

			// 入力があれば移動
			if( enableMoveStickControl &&
				m_controlInfo.moveVec != Vector2.zero )
			{
				m_moveState = MoveState.Walk;
			}
			break;
		}

		Vector3 forward						= new Vector3();
		Vector3 side						= new Vector3();

		// Free movement sends stick Y along the camera direction and stick X along that direction
		// turned 90 degrees. A temporary lock target replaces the side axis with the perpendicular
		// to that target.
		if( enableMoveStickControl )
		{
			if( !m_lockOn.IsLock &&
				m_lockOn.lockObject == null )
			{
				// カメラの方向に進む
				Vector3		direction		= rot * m_controlInfo.direction;

				if( m_lockOn.tempLockObject != null )
				{
					lockVector				= ( m_lockOn.tempLockObject.transform.position - m_transForm.position ).normalized;
					direction				= rot * lockVector;
				}

				// 力計算
				forward							= m_controlInfo.direction * moveSpeed * m_controlInfo.moveVec.y * boostSpeedRate;
				side							= direction * moveSpeed * m_controlInfo.moveVec.x * boostSpeedRate; 

				m_lockMoveMode						= false;
			}
			else
			{
				// Lock mode moves relative to the locked target at reduced speed. With moveSpeed
				// 100, full stick forward gives 24 and full stick back gives -5.
				m_lockMoveMode						= true;
				//カメラロック時だと疑似フルブースト状態になるので移動速度を落とした
				lockDirection					= lockVector;
				Vector3 rightVector = rot * lockDirection;

				//ロックオンした方向にスティック前方が入力されていた場合は逃げる
				if( m_controlInfo.moveVec.y >= 0f )
				{
					forward						= lockDirection * moveSpeedLock	* m_controlInfo.moveVec.y * boostSpeedRate;
				}
				//ロックオンした方向にスティック後方が入力されていた場合は移動速度を落とし逆方向に移動させる
				else
				{
					forward						= lockDirection * moveSpeedLockBack * m_controlInfo.moveVec.y * boostSpeedRate;
				}

				side							= rightVector   * moveSpeedLock		* m_controlInfo.moveVec.x * boostSpeedRate;
			}
		}

		// 移動力
		Vector3 move		= forward + side;

		// 現在の移動量バックアップ
		Vector3 speedBack	= m_speed;

		// 無地量は考えない
		move.y				= 0;
		Vector3 horSpeed	= m_speed;
		Vector3 horSpeedBack = speedBack;
		horSpeed.y			= 0;
		horSpeedBack.y		= 0;

		// 慣性をかける場合は以下
		float magnitude	= horSpeed.magnitude;

		// 慣性
		// 入力がなかったら、徐々に減速する

		if( m_controlInfo.moveVec == Vector2.zero )
		{
			if( enableMoveStickControl )
			{
				// 減速処理
				const float decreeSpeed = 200f;
				const float decreeSpeedMin = 50f;

				if( magnitude <= decreeSpeedMin )
				{
					horSpeed = Vector3.zero;
				}
				else
				{
					magnitude -= decreeSpeed * deltaTime;
					magnitude = Mathf.Max( magnitude, 0f );
					horSpeed = horSpeed.normalized * magnitude;
				}
				m_speed.x = horSpeed.x;
				m_speed.z = horSpeed.z;
			}
		}
		else
		{
			m_speed.x = move.x;
			m_speed.z = move.z;
		}

		// スピードオーバーライド
		bool xzMoveEnable = true;
		// An action can replace horizontal speed. If it also replaces vertical speed, gravity is
		// skipped for this frame.
		if( m_playerAction != null )
		{
			if( m_playerAction.speedOverRide )
			{
				m_speed.x = m_playerAction.speed.x;
				m_speed.z = m_playerAction.speed.z;

				if( m_playerAction.speedOverRideY )
				{
					m_speed.y = m_playerAction.speed.y;
					xzMoveEnable = false;
				}
			}
		}


		// y方向だけ重力かける
		if( xzMoveEnable )
		{
			m_speed.y			+= m_gravity * timeRate;
		}

		// 最終的な移動量
		Vector3 finalSpeed	= m_speed;

		// 弾の影響を受けた時
		bool diableForce = true;

		if( m_playerAction != null && m_playerAction.disableForce )
		{
			diableForce = false;
		}

		// Knockback force is added only to this frame's move, not to m_speed, and its vertical
		// part is dropped. diableForce stays true, allowing the force, unless the action sets
		// disableForce, and the force is also skipped while down.
		if( m_damageHit.enableForce &&
			isDown == false &&
			diableForce )
		{
			Vector3 force = m_damageHit.force;
			force.y = 0f;
			finalSpeed += force;
		}

		// プレイヤーが侵入できない領域を考慮
		const float REFORCE_MAX = 100f;
		float reforceMax = REFORCE_MAX * timeRate;

		Vector3 reForceVector = Vector3.zero;

		// Each sphere pushes the player away by its overlap, measured as radius + 3 - distance. A
		// radius 10 sphere with the player at distance 8 pushes 5 along the outward direction. The
		// sphere center's height is zeroed, but the player's is not.
		foreach( var area in m_noEnterCollider )
		{
			if( area == null )
			{
				continue;
			}

			const float COLLIDER_OFFSET = 3f;

			Vector3 areaPosition	= area.transform.position + area.center;
			areaPosition.y			= 0f;
			Vector3 playerToArea	= attachTransform.position - areaPosition;

			float	distance		= playerToArea.magnitude;

			float	overDistance	= ( area.radius + COLLIDER_OFFSET ) - distance;

			if( overDistance > 0f )
			{
				reForceVector		+= playerToArea / distance * overDistance;
			}

		}

		// The total push is capped at 100 units per second. At 60 fps, that is about 1.67 per
		// frame.
		if( reForceVector != Vector3.zero )
		{
			float reforceLength	= reForceVector.magnitude;

			if( reforceLength > reforceMax )
			{
				reForceVector = reForceVector / reforceLength * reforceMax;
			}
		}

		CollisionFlags flag = CollisionFlags.None;

		Vector3 finalMove = finalSpeed * timeRate;
		finalMove += reForceVector;

		// Must be reset before Move, because OnControllerColliderHit sets it during that call.
		m_moveTouchGround = false;

		// The local player moves through the CharacterController, so collisions and contact
		// callbacks apply. A shadow player is moved directly and stops at m_groundY when falling.
		if( isLocalPlayer )
		{
			m_characterController.Move( finalMove );
		}
		else
		{
			Vector3 finalPosition = m_transForm.position + finalMove;

			if( finalPosition.y <= m_groundY &&
				finalSpeed.y <= 0f )
			{
				finalPosition.y = m_groundY;
				m_moveTouchGround = true;
			}

			m_transForm.position = finalPosition;
		}



		// Grounding zeroes vertical speed, so gravity does not build up while standing.
		m_isGround		= false;

		if( flag == CollisionFlags.Below ||
			m_moveTouchGround )
		{
			m_speed.y = 0;
			m_isGround = true;
		}

	}

	/// <summary>
	/// Returns true if the current state appears in the given array.
	/// </summary>
	bool IsFindArray( State[] _stateArray )
	{
		foreach( State state in _stateArray )
		{
			if( state == m_state )	return true;
		}

		return false;
	}

	/// <summary>
	/// A contact counts as ground when its normal is within m_jumpEndAngle of straight up. With 15,
	/// a 10-degree slope counts as ground and a 30-degree one does not.
	/// </summary>
	void OnControllerColliderHit( ControllerColliderHit hit )
	{
		float dot = Vector3.Angle( -m_gravityNormal, hit.normal );

		if( dot <= m_jumpEndAngle )
		{
			m_moveTouchGround = true;
		}
	}

	void OnTriggerEnter( Collider _collider )
	{
		// 侵入不可領域
		if( _collider.tag == "PlayerNoEnter" && isLocalPlayer )
		{
			if( _collider is SphereCollider )
			{
				SphereCollider sphere = (SphereCollider)_collider;

				if( m_noEnterCollider.Find( sphere ) < 0 )
				{
					m_noEnterCollider.PushBack( sphere );
				}
			}
		}
	}

	void OnTriggerExit( Collider _collider )
	{
		// 侵入不可領域
		if( _collider.tag == "PlayerNoEnter" && isLocalPlayer )
		{
			if( _collider is SphereCollider )
			{
				SphereCollider sphere = (SphereCollider)_collider;
				
				// Removes one matching entry, so the push-out stops for that sphere.
				m_noEnterCollider.EraseFindFirst( sphere );
			}
		}
	}

	public bool canStartPlayerAction
	{
		get
		{
			// Action with no action object, or with an ended one, can accept a new action. Nutral
			// always can.
			switch( m_state )
			{
			case State.Action:
				if( m_playerAction == null )	return true;
				return m_playerAction.isEnd;
			case State.Nutral:
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// 特殊行動開始
	/// </summary>
	/// <param name="_action"></param>
	public bool StartPlayerAction( PlayerAction _action )
	{
		// The action's own Start can refuse. State and action change only when it agrees.
		if( canStartPlayerAction == false )	return false;

		if( _action.Start() )
		{
			m_state				= State.Action;
			m_playerAction		= _action;
			return true;
		}

		return false;
	}

	/// <summary>
	/// アニメーション
	/// </summary>
	void UpdateAnimation()
	{
		// Player優先
		PlayerAnimationControl.AnimationType all	=	PlayerAnimationControl.AnimationType.Invalid;
		PlayerAnimationControl.AnimationUpper upper	=	PlayerAnimationControl.AnimationUpper.Invalid;
		
		if( m_playerAction  != null &&
			m_state == State.Action )
		{
			if( m_playerAction.animationAllBody != PlayerAnimationControl.AnimationType.Invalid )
			{
				all = m_playerAction.animationAllBody;
			}
			
			if( m_playerAction.animationUpper != PlayerAnimationControl.AnimationUpper.Invalid )
			{
				upper = m_playerAction.animationUpper;
			}
		}
		
		if( all == PlayerAnimationControl.AnimationType.Invalid )
		{
			// Cleared here, then set again from upper near the end of this method.
			m_animationControl.animationUpper = PlayerAnimationControl.AnimationUpper.Invalid;
			
			switch( m_moveState )
			{
			case MoveState.Idle:
				m_animationControl.animationType = PlayerAnimationControl.AnimationType.Idle;
				break;
			case MoveState.Walk:
				m_animationControl.animationType = PlayerAnimationControl.AnimationType.Walk;
				if( m_lockOn.isLock )
				{
					m_animationControl.animationType = PlayerAnimationControl.AnimationType.WalkLock;
				}
				break;
			}

			if( m_commController != null )
			{
				m_animationControl.animationType =	m_commController.animationWalkOverRide;
			}
		}
		else
		{
			m_animationControl.animationType = all;
		}
		
		if( m_playerAction  == null )
		{
			switch( m_state )
			{
			case State.Nutral:
				// None PlayerActionの時にWeapon優先
				if( weaponManager.attackUpperMotion
					!= PlayerAnimationControl.AnimationUpper.Invalid )
				{
					upper = weaponManager.attackUpperMotion;
				}
				break;
			}
		}
		
		m_animationControl.animationUpper = upper;
		
		// アニメーション更新
		m_animationControl.UpdateAnimation();
	}

	/// <summary>
	/// 地面に影を落とす
	/// </summary>
	void UpdateShadow()
	{
		// When the ray misses, the shadow and m_groundY keep their previous values.
		if( m_shadow == null )	return;
		
		// 真下に向かうベクトル
		Vector3	dir		= new Vector3( 0f, -1f, 0f );
		// レイがヒットした情報を格納する変数
		RaycastHit hit;
		
		bool ok = Physics.Raycast( attachTransform.position, dir, out hit, m_shadowMaxDistance, SHADOW_LAYER );
		if( ok )
		{

			Vector3 shadowPoint	= hit.point;
			shadowPoint.y		+= m_shadowOffsetY;

			m_shadow.transform.position = shadowPoint;

			m_groundY			= shadowPoint.y;
		}
	}

	// 回転更新
	void UpdateRotate()
	{
		// ロックオンしていたら、そいつを向く以下はロックオン外れた時などのケース
		if( m_lockOn.cameraTarget != null )
		{

			UpdateRotateLock();
	
		}
		else
		{
			// 動きの向きに回転
			Vector3 direction = m_speed.normalized;
			direction.y = 0;

			// 回転処理
			RotationControl( direction, m_rotSpeed );

			m_direction.x         = m_transForm.forward.x;
			m_direction.z         = m_transForm.forward.z;
		}
	}

	void UpdateRotateLock()
	{
		// Both points are flattened to y = 0, so the turn only changes heading.
		Vector3 myPos  = m_transForm.position;
				myPos.y = 0;
		Vector3 cameraPos = m_lockOn.cameraTarget.transform.position;
				cameraPos.y = 0;

		RotationControl( cameraPos - myPos, m_rotSpeedLock );
	}

	/// <summary>
	/// 回転コントロールを強制実行させる
	/// </summary>
	void RotationControlForce( Vector3 _finalDirection )
	{
		// With no limit, the full angle is applied in one call, using 180 only as a placeholder
		// rate.
		RotationControl( _finalDirection, 180f, false );
	}

	/// <summary>
	/// 回転処理
	/// </summary>
	/// <param name="_finalDirection"></param>
	void RotationControl( Vector3 _finalDirection, float _rotSpeed )
	{
		RotationControl( _finalDirection, _rotSpeed, true );
	}

	/// <summary>
	/// 回転処理
	/// </summary>
	/// <param name="_finalDirection"></param>
	void RotationControl( Vector3 _finalDirection, float _rotSpeed, bool _needLimitCheck )
	{
		// 選択中の向きベクトル
		Vector3 forward			= m_transForm.forward;
		
		if( _finalDirection == forward )	return;
		
		// 2つのベクトルのなす角を求める
		float angle		= Vector3.Angle( forward, _finalDirection );
		// 回転角度
		float refAngle	= _rotSpeed * deltaTime;

		if( _needLimitCheck == false )
		{
			refAngle = angle;
		}
		
		Vector3 axis = Vector3.Cross( forward, _finalDirection );
		if( axis == Vector3.zero && angle >= 179f )
		{
			axis = attachTransform.up;
		}

		if( axis == Vector3.zero )
		{
			return;
		}
		
		// 向かせる必要がないほどの角度だったらそのまま抜ける
		if( angle <= 0.1f )	return;
		
		if( axis.y < 0 )
		{
			refAngle			*=	-1f;
			angle				*=  -1f;
		}

		if( refAngle >= 0f )
		{
			if( refAngle > angle ) refAngle = angle;
		}
		else
		{
			if( refAngle < angle ) refAngle = angle;
		}
		
		Quaternion temp		= Quaternion.AngleAxis( refAngle, m_transForm.up );
		m_transForm.rotation	*= temp;
	}

	// ダメージ受け応答
	public void Damage( BossAttackInfo _info )
	{
		OnAttackHit( _info.shotInfo );
	}

	// ヒット受け応答
	public void OnAttackHit( ShotHitInfo _shotInfo )
	{
		if( m_debugNoDamage )
		{
			return;
		}

		if( _shotInfo.weaponParam != null &&
			_shotInfo.weaponParam.playerReaction == WeaponParam.PlayerReaction.DownTornade )
		{
			m_playerOverBoost.ExitOverBoost();
		}

		if( isLocalPlayer )
		{
			// ダメージ処理の中でゲームオーバー判定処理も入れる
			m_life.Damage( _shotInfo );

			if( _shotInfo.weaponParam != null )
			{
				if (_shotInfo.weaponParam.damageType == WeaponParam.DamageType.HEAL_STOP)//回復停止データを飛ばして回復停止を開始
				{
					// HEAL_STOP weapons also pause life recovery for the weapon's HealStopTime.
					m_life.NotRecoverTime(_shotInfo.weaponParam.HealStopTime);
				}
			}
		}


		// ダメージ情報保存
		m_shotDamageInfo = _shotInfo;
		
		// Down hits use the large effect and the down sound. The effect is spawned only when
		// m_smallHit is set.
		Object hitEffect = m_smallHit;
		if( _shotInfo.weaponParam != null &&
			_shotInfo.weaponParam.playerReaction == WeaponParam.PlayerReaction.Down )
		{
			hitEffect = m_largeHitEffect;
			SoundManager.instance.Play3D( SoundID.SE_BATTLE_PLAYER_DOWN1, attachTransform.position );
		}

		if( _shotInfo.weaponParam != null )
		{
			var se = (SoundID)( _shotInfo.weaponParam.hitSoundSEPlayerOnly );
			if( se != SoundID.INVALID )
			{
				SoundManager.instance.Play3D( se, attachTransform.position );
			}
		}

		// エフェクト
		if( m_smallHit != null )
		{
			Object newHit = GameObject.Instantiate( hitEffect );
			
			GameObject hit	= newHit as GameObject;
			hit.transform.position = attachTransform.position;
			hit.transform.rotation = attachTransform.rotation;
		}
	}

	/// <summary>
	/// プレイヤー情報を更新する
	/// </summary>
	/// <param name="_newInfo"></param>
	public void UpdatePlayerControl( PlayerControlInfo _newInfo )
	{
		// Replaces the whole struct, so the last call before Update wins.
		m_controlInfo	= _newInfo;
	}

	// 敵、自分へのデータ送信	using GameComm
	void SendComm()
	{
		// Sends only when networking exists and this player's number is the lobby number, which
		// limits sending to the local player.
		if( GameComm.instance == null || m_onlineBehaviour == null )	return;
		if( m_commNo != m_onlineBehaviour.isLobby() )	return;
	
		GameComm.PlayerComm info;

		info					= new GameComm.PlayerComm();
		info.position			= m_characterController.transform.position;
		info.rotation			= attachTransform.rotation;

		info.actionType			= (byte)GameComm.PlayerComm.ActionType.NO_TARGET;
		info.attackTarget		= (byte)GameComm.PlayerComm.AttackTarget.NULL;
		info.selectWeapon		= (byte)m_weaponManager.activeWeaponIndex;

		info.haveRaseDeadSelfAuto = (byte)GameComm.PlayerComm.AutoRaseDeadEnable.FALSE;
		info.playerActionType	=  (byte)PlayerAction.Type.INVALID;
		info.totalDamage		= StageStatic.localTotalDamage;
		info.itemCount			= StageStatic.localItemElementCount;
		info.lifeMax			= StageStatic.localPlayerLifeMax;
		info.deadCount			= m_deadCount;

		if( overBoost.isActive ) info.overBoostEnable = (byte)GameComm.PlayerComm.OverBoostEnable.TRUE;
		else                     info.overBoostEnable = (byte)GameComm.PlayerComm.OverBoostEnable.FALSE;

		//今現在トラップがセットされているかどうか
		byte[] activeTrapCount = new byte[4];
		// Reports trap counts for four weapon slots, and empty slots send 0.
		for(int i = 0 ; i < 4 ; ++i)
		{
			//武器が持ててないときはNULLチェック
			PlayerWeapon weapon = m_weaponManager.GetWeapon(i);
			if(weapon == null) continue;

			//トラップがアクティブかどうかは今の所0か1でしかありません
			activeTrapCount[i] = (byte)weapon.actveTrapCount;
		}
		info.trapCount0 = activeTrapCount[0];
		info.trapCount1 = activeTrapCount[1];
		info.trapCount2 = activeTrapCount[2];
		info.trapCount3 = activeTrapCount[3];

		if( m_playerAction != null )
		{
			info.playerActionType	= (byte)m_playerAction.type;
		}

		if( haveAutoRaseDeadSelf )
		{
			info.haveRaseDeadSelfAuto = (byte)GameComm.PlayerComm.AutoRaseDeadEnable.TRUE;
		}

		info.life = m_life.life;

		// 攻撃ターゲット、情報集め
		// 攻撃対象
		if( m_lockOn.isLock )
		{
			info.actionType = (byte)GameComm.PlayerComm.ActionType.LOCK_TARGET;
			info.attackTarget = (byte)m_lockOn.lockObject.targetNo;
		}

		debugActionType	=	(GameComm.PlayerComm.ActionType)info.actionType;

		GameComm.instance.SendPlayerInfo( info );
	}

	/// <summary>
	/// For the local player, processes each sender's latest packet. Packets not newer than the last
	/// sendNo are dropped. Return packets settle matching auto-use items. Requests aimed at this
	/// player are deduplicated by packet id and answered. Revive items are accepted only while
	/// dead, and accepted items run on the sender's player object.
	/// </summary>
	void ItemReceive()
	{
		// 自分ってこと
		if( !isLocalPlayer || GameComm.instance == null )	return;

		// アイテム使用情報受信
		foreach( var anytime in GameComm.instance.allAnyTimeInfoCollection )
		{
			if( !GameComm.instance.EnableCommNo( anytime.commNo ) )
			{
				continue;
			}

			// ターゲットのプレイヤー取得
			PlayerControl playerControl = null;

			var commArrayIndex = GameComm.instance.CommNoToArrayIndex( anytime.commNo );

			foreach( var player in StageStatic.instance.playerCollection )
			{
				if( player.commNo == anytime.commNo )
				{
					playerControl = player;
					break;
				}
			}

			// An unknown sender is only logged. Its return and reply are still handled, but no
			// item effect runs.
			if( playerControl == null )
			{
				// フレンドのブロードキャスト
				DebugUtil.LogWarningIxravio( "Unknown ItemUser commNo = " + anytime.commNo );
			}

			// シーケンス番号が小さかったら破棄
			if( anytime.sendNo <= m_sendNoAll[ commArrayIndex ] )
			{
				continue;
			}

			m_sendNoAll[ commArrayIndex ] = anytime.sendNo;

			// 返答受信（自動使用）
			if( anytime.enableItemReturn != 0 &&
				anytime.itemReturn.commNo == commNo )
			{
				DebugUtil.LogIxravio( "anyTimeInfo sendNo(" + anytime.sendNo + ")get ReturnPacket commNo = " + anytime.itemReturn.commNo + " packetID = " + anytime.itemReturn.packetID );

				if( anytime.itemReturn.result == (byte)GameComm.ItemUseReturn.Result.INVALID )
				{
					DebugUtil.LogIxravio( "蘇生アイテム発動失敗、消費しません" );
					// 失敗か自動使用アイテムじゃない時は消費させない
				}
				else
				{
					DebugUtil.LogIxravio( "蘇生アイテム発動成功、消費します" );
				}


				foreach( var item in m_autoItem )
				{
					if( item.packetID == anytime.itemReturn.packetID )
					{
						item.ReceiveAutoItemReturn( anytime.itemReturn.result == (byte)GameComm.ItemUseReturn.Result.VALID );
					}
				}
			}


			// リクエスト受信
			if( anytime.enableItemInfo == 0 )
			{
				continue;
			}

			GameComm.ItemUseInfo info = anytime.itemInfo;

			// 自分じゃなかったら無視
			if( info.target != GameComm.instance.localCommNo )
			{
				continue;
			}

			int itemID = info.itemID;

			// Ids at or beyond MAX, or at or below INVALID, are logged and end this call.
			if( itemID >= (int)ItemParam.ID.MAX ||
				itemID <= (int)ItemParam.ID.INVALID )
			{
				DebugUtil.LogWarning( "未知のアイテムID:" + itemID );
				return;
			}

			// すでに受信していたら破棄
			bool bufferExist = false;
			foreach( var packetID in m_userBuffer[ commArrayIndex ].useItemPacketList )
			{
				if( packetID == info.packetID )
				{
					bufferExist = true;
				}
			}

			// The packet id is recorded before the reply is sent, so a repeated request gets no
			// second reply.
			if( bufferExist )	continue;

			// 今回の識別IDを受信
			m_userBuffer[ commArrayIndex ].useItemPacketList.PushBack( info.packetID );

			// 蘇生アイテムの特殊判定を行う
			bool useEnable = true;

			switch( (ItemParam.ID)itemID )
			{
			case ItemParam.ID.AUTO_RASE_DEAD_FRIEND1:
			case ItemParam.ID.AUTO_RASE_DEAD_FRIEND2:
			case ItemParam.ID.AUTO_RASE_DEAD_FRIEND3:
				// 死んでいなかったら発動キャンセル
				if( !isDead )
				{
					useEnable = false;
				}
				break;
			default:
				break;
			}

			// リターン返答
			GameComm.instance.SendItemUseReturn( anytime.commNo, info.packetID, useEnable );
			DebugUtil.LogIxravio( "send itemReturn  ItemID = " + (ItemParam.ID)itemID + " isDead = " + isDead + " result = " + useEnable + " myNo = " + commNo);

			// Runs the item on the sender's player, passing this player's number as the target.
			if( useEnable && playerControl != null )
			{
				ItemParam param = ItemParamCollection.instance.GetParam( (ItemParam.ID)itemID );
				
				// アイテム発動
				playerControl.playerItem.Run( param, info.target );
			}
		}



	}

	/// <summary>
	/// Only one use can be pending, so a second call before the next Nutral update replaces the
	/// first.
	/// </summary>
	public void ItemUseRegist( PlayerItemPaletteSingle _item )
	{
		m_registItem = _item;
	}

	/// <summary>
	/// 強制的に回転させる
	/// </summary>
	/// <param name="_rotation"></param>
	public void SetRotation( Quaternion _rotation )
	{
		attachTransform.rotation = _rotation;

	}

	/// <summary>
	/// 強制的に場所を動かす
	/// </summary>
	/// <param name="_position"></param>
	/// <param name="_rotation"></param>
	public void SetPosition( Vector3 _position, Quaternion _rotation )
	{
		// Moves through the CharacterController, so collisions can stop the player short of the
		// requested position.
		Vector3 pos = m_characterController.transform.position;

		Vector3 move = _position - pos;

		m_characterController.Move( move );

		attachTransform.rotation = _rotation;
	}

	public void OnOverBoostOverHeat()
	{
		// Passes the whole current life as the damage amount.
		m_life.Damage( m_life.life );
	}

	public void CameraShakeDefault( float _time )
	{
		if( m_cameraControl != null )
		{
			m_cameraControl.ShakeDefault( _time );
		}
	}

	public void CameraShake( float _time, float _size )
	{
		if( m_cameraControl != null )
		{
			m_cameraControl.Shake( _time, _size );
		}
	}

	bool DebugPlayerPosition( int _param, Object _paramObject )
	{
		// Each debug callback flips one flag that OnGUI reads.
		m_debugDispPosition = !m_debugDispPosition;

		return true;
	}

	bool DebugPlayerGetItem( int _param, Object _paramObject )
	{
		m_debugGetItemElement = !m_debugGetItemElement;

		return true;
	}

	bool DebugPlayerLife( int _param, Object _paramObject )
	{
		m_debugLife = !m_debugLife;
		
		return true;
	}

	bool DebugAttackPower( int _param, Object _paramObject )
	{
		m_debugAttackPower = !m_debugAttackPower;

		return true;
	}

	/// <summary>
	/// Enabled debug lines are stacked in 32-pixel rows from y = 32 at half the screen width. With
	/// position, item and life on, they sit at 32, 64 and 96, and attack rows follow.
	/// </summary>
	void OnGUI()
	{
		int x = Screen.width / 2;
		int y = 32;
		int width = 480;
		int height = 32;
		int offsetY = height;

		if( m_debugDispPosition )
		{
			GUI.Button(
				new Rect( x, y, width, height ),
				"Player:" + attachTransform.position.ToString( "F2" )
			);
			y += offsetY;
		}

		if( m_debugGetItemElement )
		{
			GUI.Button(
				new Rect( x, y, width, height ),
				"Item:" + StageStatic.localItemElementCount 
			);
			y += offsetY;
		}

		if( m_debugLife )
		{
			GUI.Button(
				new Rect( x, y, width, height ),
				"Life:" + hitPoint.ToString( "F1" )
			);
			y += offsetY;
		}

		if( m_debugAttackPower )
		{
			PlayerWeapon weapon = weaponManager.activeWeapon;

			// One row for each usable attack of the active weapon, showing attack power with
			// lifeMaxDamage in brackets.
			for( int i = 0; i < ATTACK_TYPE.Length; i++ )
			{
				var weaponSingle = weapon.GetWeaponSingle( (WeaponData.ActionType)i );
				if( weaponSingle == null )
				{
					continue;
				}

				if( weaponSingle.isUseful == false )
				{
					continue;
				}

				GUI.Button(
					new Rect( x, y, width, height ),
					string.Format( "{0}{1}({2})",
								   ATTACK_TYPE[ i ],
								   weaponSingle.attackPower,
								   weaponSingle.lifeMaxDamage
					)
				);
				y += offsetY;
			}
		}
	}

	#endregion UNMANAGED_METHOD	
	#endregion 非公開メソッド

	#region PlayerControlInfo構造体
	/// <summary>
	/// A value type: assigning it copies every field, which is how Update keeps a frame of input in
	/// m_controlInfoLast.
	/// </summary>
	public struct PlayerControlInfo
	{
		private Vector2 m_moveVec;		// 移動方向
		private Vector3 m_direction;	// カメラの方向 シーケンスでこいつはいじらない
		private bool	m_attackTrig;
		private bool	m_attackTrig2;
		private bool	m_attackTrig3;
		private bool	m_attackNoLock;
		private bool    m_overBoost;
		private int		m_weaponChange;
		private CameraLockObject m_lockTarget;
		private bool			m_reload;
		private bool			m_step;

		public Vector2 moveVec
		{
			get	{ return m_moveVec;		}
			set
			{
				// Stored normalized, so any non-zero stick becomes unit length. For example, (0.5,
				// 0) is stored as (1, 0).
				m_moveVec = value.normalized;
			}
		}

		public Vector3 direction
		{
			get	{ return m_direction;	}
			set
			{
				m_direction = value;
			}
		}

		public bool attackTrig
		{
			get	{ return m_attackTrig;	}
			set
			{
				m_attackTrig = value;
			}
		}

		public bool attackTrig2
		{
			get	{ return m_attackTrig2;	}
			set
			{
				m_attackTrig2 = value;
			}
		}

		public bool attackTrig3
		{
			get	{ return m_attackTrig3;	}
			set
			{
				m_attackTrig3 = value;
			}
		}

		public bool attackNoLockTrig
		{
			get	{ return m_attackNoLock; }
			set
			{
				m_attackNoLock = value;
			}
		}

		public bool step
		{
			get	{ return m_step; }
			set
			{
				m_step = value;
			}
		}

		public int weaponChange
		{
			get	{ return m_weaponChange; }
			set
			{
				m_weaponChange = value;
			}
		}

		public bool overBoost
		{
			get	{ return m_overBoost; }
			set
			{
				m_overBoost	= value;
			}
		}

		public CameraLockObject lockonTarget
		{
			get	{ return m_lockTarget; }
			set
			{
				m_lockTarget	= value;
			}
		}

		// リロード
		public bool reload
		{
			get	{ return m_reload; }
			set	{ m_reload = value; }
		}

		public void Clear()
		{
			m_moveVec		= Vector2.zero;
			// Vector2.zero converts to a zero Vector3 here.
			m_direction		= Vector2.zero;
			m_attackTrig	= false;
			m_attackTrig2	= false;
			m_attackTrig3	= false;
			m_overBoost		= false;
			m_attackNoLock	= false;
			m_weaponChange	= 0;
			m_lockTarget	= null;
			m_reload		= false;
			m_step			= false;
		}
	}
	#endregion PlayerControlInfo構造体

	#region 列挙型
	/// <summary>
	/// Max is used as the slot count for m_avatarParam.
	/// </summary>
	enum Avatar
	{
		Head,
		Top,
		Bottom,
		Max,
	}

	/// <summary>
	/// プレイヤーの行動ステート
	/// </summary>
	private enum State
	{
		Nutral,
		Action,
	}

	/// <summary>
	/// 移動状態
	/// </summary>
	private enum MoveState
	{
		Idle,		// プレイヤーが動かしていない状態
		Walk,		// 移動中
	}

	#region TestEnum

	/// <summary>
	/// The state functions UpdateUtil calls through this delegate.
	/// </summary>
	private delegate UpdateReturn TestDelegate();
	#endregion TestEnum
	/// <summary>
	/// Once asks UpdateUtil to run the state update again in the same frame, and End stops it.
	/// </summary>
	enum UpdateReturn
	{
		Once,
		End
	}
	#endregion 列挙型
}
