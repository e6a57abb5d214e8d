/*
 * Drives a remote player's PlayerControl from state received through GameComm instead of from
 * local input. While the member is present, each Active Update calls NewPacketCheck, which applies
 * the newest packet for the player's commNo. That packet supplies mission result, over-boost,
 * deaths, traps, life, lock-on, weapon, action, and the previous and latest pose. UpdateActive
 * then slerps rotation between the two poses, steers toward the latest position and passes one
 * PlayerControlInfo to UpdatePlayerControl. When the member vanishes from GameComm, the Kill state
 * removes the player; Start needs m_playerControl assigned.
 */
using UnityEngine;

/*
 * CommController.cs
 */

public sealed class CommController : MonoBehaviour
{
	/// <summary>
	/// At zero, the first UpdateKill call erases the player.
	/// </summary>
	private const float KILL_DELAY = 0.0f;
	
	public PlayerControl m_playerControl;

	/// <summary>
	/// The two latest received positions: movement steers toward m_afterPosition, and a step goes
	/// opposite to the before-to-after motion.
	/// </summary>
	private Vector3 m_beforePosition;
	private Vector3 m_afterPosition;
	private Quaternion m_beforeRotation;
	private Quaternion m_afterRotation;
	/// <summary>
	/// m_moveTime is the gap between the last two applied packets and serves as the rotation
	/// interpolation span; m_timer counts up to it.
	/// </summary>
	private float m_moveTime;
	private float m_timer;
	/// <summary>
	/// Starts at -1 so a first packet with sendNo 0 is accepted.
	/// </summary>
	private int m_sendNo;
	private float m_commIntervalTimer;
	/// <summary>
	/// True until the first packet is applied; UpdateActive sends no control before then.
	/// </summary>
	private bool m_firstGet;

	enum State {
		Active,
		Kill
	}
	private State m_state;
	private PlayerControl.PlayerControlInfo m_controlInfo;
	private PlayerAnimationControl.AnimationType m_animationWalkOverRide;

	private bool m_needLock;
	private int m_lockTarget;
	private PlayerAction.Type m_lastActionType;
	/// <summary>
	/// Highest deadCount applied so far, so each remote death is handled once.
	/// </summary>
	private int m_oldDeadCount;
	private bool m_needOverBoost;
	public int m_currentWeapon;
	private float m_overBoostOnTimer;
	private float m_killTimer;
	/// <summary>
	/// Flips between 0 and 1 on each entry into DOWN, alternating the forced move direction.
	/// </summary>
	private int m_downMoveCount;
	public int m_debugCommNo;
	public bool m_debugDownMove;
	public bool m_isLockMove;
	public Vector3 m_debugInputMove;

	public PlayerAnimationControl.AnimationType animationWalkOverRide
	{
		get
		{
			return m_animationWalkOverRide;
		}
	}
	void Start ()
	{
		m_sendNo = -1;
		m_firstGet = true;
		m_beforeRotation = Quaternion.identity;
		m_afterRotation = Quaternion.identity;
		m_needLock = false;
		m_lockTarget = 0;
		m_debugCommNo = m_playerControl.commNo;
		m_playerControl.commController = this;
		m_currentWeapon = 0;
		m_animationWalkOverRide = PlayerAnimationControl.AnimationType.Idle;
	}

	/// <summary>
	/// Returns the fixed timestep rather than the frame time, so every Update advances the timers
	/// by the same step.
	/// </summary>
	private float deltaTime
	{
		get
		{
			return Time.fixedDeltaTime;
		}
	}
	void Update ()
	{
		// After UpdateKill nulls m_playerControl, this stops all further work.
		if (m_playerControl == null || GameComm.instance == null) {
			return;
		}

		switch(m_state) {
		case State.Active:
			UpdateActive();
			break;
		case State.Kill:
			UpdateKill();
			break;
		}
	}

	private void UpdateActive ()
	{
		if (!GameComm.instance.FindMemberInfo(m_playerControl.commNo)) {
			DebugUtil.Log("commNo:" + m_playerControl.commNo + "が切断しました");
			m_state = State.Kill;
			
			return;
		}

		// Cleared every frame so inputs from the last frame do not carry over.
		m_controlInfo.Clear();

		float dt = deltaTime;

		NewPacketCheck (dt);
		if (m_firstGet) {
			return;
		}

		m_timer += dt;
		// Clamped so the slerp rate below never exceeds 1.
		if (m_timer > m_moveTime) {
			m_timer = m_moveTime;
		}

		// During DOWN or STEP the action itself drives movement, so no steering is built.
		if (m_playerControl.IsActionType(PlayerAction.Type.DOWN) == false && m_playerControl.IsActionType(PlayerAction.Type.STEP) == false) {
			Vector3 position = m_playerControl.attachTransform.position;
			Vector3 nextPosition = m_afterPosition;
			Vector3 lockVec = Vector3.zero;
			Vector3 lockDir = Vector3.zero;
			float distance = (nextPosition - position).magnitude;
				
			m_animationWalkOverRide = PlayerAnimationControl.AnimationType.Idle;
			// Within 5 units the player counts as arrived: moveVec is zero and the animation
			// override stays Idle, e.g. at 4.9 units.
			if (distance >= 5.0f) {
				m_animationWalkOverRide = PlayerAnimationControl.AnimationType.Walk;
			}else {
				m_controlInfo.moveVec = new UnityEngine.Vector2 (0,0);
			}

			// With a lock-on move vector, m_beforeRotation tracks the current rotation, so a later
			// slerp starts from where the lock left it.
			if (m_playerControl.GetLockMoveVector(out lockVec ,out lockDir)) {
				m_isLockMove = true;
				m_beforeRotation = m_playerControl.attachTransform.rotation;
				if (distance >= 5.0f) {
					SetMoveInput(lockVec, lockDir);
				}
			}else {
				m_isLockMove = false;
				// Fraction of the packet interval elapsed; e.g. 0.05 s into a 0.1 s span slerps
				// halfway from the previous to the latest received rotation.
				float rate = m_timer/m_moveTime;
				if (rate >= 1.0f) {
					rate = 1.0f;
				}
				Quaternion rotation = Quaternion.Slerp(m_beforeRotation, m_afterRotation, rate);

				m_playerControl.SetRotation(rotation);
				Vector3 forward = m_playerControl.attachTransform.forward;
				Vector3 right	= m_playerControl.attachTransform.right;
				
				if (distance >= 5.0f) {
					SetMoveInput(forward, right);
				}
			}				
		}

		//ロック
		PlayerLockOn lockOn = m_playerControl.cameraLock;
		// The attack trigger is raised on every frame while the latest packet carried LockOn.
		m_controlInfo.attackTrig = m_needLock;
		m_controlInfo.weaponChange = m_currentWeapon;
		if (m_needLock) {
			lockOn.StartLockComm(m_lockTarget);
		}else {
			if (lockOn.isLock) {
				lockOn.ExitLock();
			}
		}

		//オーバーブースト
		if (m_overBoostOnTimer > 0.0f) {
			// Counts down the 0.5 s window set on OVER_BOOST_START, requesting over-boost on each
			// frame until it runs out.
			m_overBoostOnTimer -= deltaTime;
			m_controlInfo.overBoost = true;
		}

		// While the remote side reports over-boost enabled, the gauge is held full; otherwise it
		// is drained through UseActionGauge.
		if (m_needOverBoost) {
			m_playerControl.overBoost.HealRate(1.0f);
			m_controlInfo.overBoost = true;
		}else {
			m_playerControl.overBoost.UseActionGauge(1.0f);
		}
		
		m_debugDownMove = false;
		//ダウン移動
		if (m_lastActionType != PlayerAction.Type.DOWN 
			&& m_playerControl.IsActionType(PlayerAction.Type.DOWN)) {
			// Fires when the player is in DOWN while the latest packet's action type is not DOWN.
			// XOR with 1 alternates the push: the first such entry gives moveVec (0,1), the next
			// (0,-1), and so on.
			m_downMoveCount = m_downMoveCount ^ 1;
			m_debugDownMove = true;
			if (m_downMoveCount == 1) {
				m_controlInfo.moveVec = new Vector2(0,1);
			}else {
				m_controlInfo.moveVec = new Vector2(0,-1);
			}
		}

		m_playerControl.UpdatePlayerControl (m_controlInfo);
	}

	/// <summary>
	/// Sets the control direction to the flattened, normalized vector from the current to the
	/// latest received position, and requests full forward movement (0,1).
	/// </summary>
	private void SetMoveInput (Vector3 _forward ,Vector3 _side)
	{
		Vector3 position = m_playerControl.attachTransform.position;
		Vector3 nextPosition = m_afterPosition;
		Vector3 direction = nextPosition - position;
			
		_side.y = 0.0f;
		// Zeroing y keeps the direction horizontal, so height differences do not tilt movement.
		direction.y = 0.0f;
		m_controlInfo.direction = direction.normalized;

		m_controlInfo.moveVec = new Vector2(0,1);

		m_debugInputMove = m_controlInfo.moveVec;

	}
	
	void UpdateKill ()
	{
		m_killTimer += deltaTime;

		if (m_killTimer >= KILL_DELAY) {
			// Nulling the reference after erase and destroy makes Update return early from then
			// on.
			StageStatic.instance.ErasePlayer(m_playerControl);
			m_playerControl.ShadowPlayerDestroy();
			m_playerControl = null;

			return;
		}

		// Until the delay passes, an empty control keeps the player idle.
		m_controlInfo.Clear();
		m_playerControl.UpdatePlayerControl (m_controlInfo);
	}

	private void NewPacketCheck (float _deltaTime)
	{
		GameComm.AnyTimeInfo anyTimeInfo;
		bool found = GameComm.instance.GetAnyTimeInfo (m_playerControl.commNo, out anyTimeInfo);
		
		// Advances even on frames with no new packet, so m_moveTime below becomes the real gap
		// between applied packets.
		m_commIntervalTimer += _deltaTime;
		
		if (found == false) {
			return;
		}
		// A packet not newer than the last applied one is ignored, so rereading the same info
		// changes nothing.
		if (anyTimeInfo.sendNo <= m_sendNo) {
			return;
		}

		GameComm.PlayerComm communicatePlayerComm = anyTimeInfo.playerComm;

		//ミッションリザルト受信
		StageStatic.instance.ReceiveResultComm(m_playerControl.commNo, 
											   communicatePlayerComm.lifeMax, 
											   communicatePlayerComm.totalDamage, 
											   communicatePlayerComm.itemCount, 
											   anyTimeInfo.resultTime);
		
		//オーバーブーストオン
		if (communicatePlayerComm.overBoostEnable != 0) {
			m_needOverBoost = true;
		}else {
			m_needOverBoost = false;
		}

		//プレイヤーのライフが切り替わった時
		if (communicatePlayerComm.deadCount > m_oldDeadCount) {
			// Each rise in deadCount triggers one time-lost request and one mission notification.
			m_oldDeadCount = communicatePlayerComm.deadCount;

			//時間ロストリクエスト
			m_playerControl.TimeLostRequest();

			//ミッションシーンの通知
			MissionScene.instance.OnCommPlayerDead();
		}
		
		//トラップ状態を反映させる
		byte[] traps = new byte[4];
		traps[0] = communicatePlayerComm.trapCount0;
		traps[1] = communicatePlayerComm.trapCount1;
		traps[2] = communicatePlayerComm.trapCount2;
		traps[3] = communicatePlayerComm.trapCount3;
		// For each of the four weapon slots with active traps, a zero remote trap count fires the
		// trap action ACT3 locally.
		for (int i = 0 ; i < 4 ; i++) {
			PlayerWeapon weapon = m_playerControl.weaponManager.GetWeapon(i);

			if (weapon == null) {
				continue;
			}
			if (weapon.actveTrapCount <= 0) {
				continue;
			}

			if (traps[i] == 0) {
				weapon.TrapRunImpl(WeaponData.ActionType.ACT3);
			}
		}
			
		m_sendNo = anyTimeInfo.sendNo;
			
		m_playerControl.playerLife.UpdateComm(anyTimeInfo.playerComm.life);
		m_playerControl.haveAutoRaseDeadSelf = (anyTimeInfo.playerComm.haveRaseDeadSelfAuto == 0) ? false : true;

		// On the first packet both samples are the received pose, so there is nothing to
		// interpolate; afterwards the old after sample becomes the before sample.
		if (m_firstGet) {
			DebugUtil.Log("commNo "+ m_playerControl.commNo.ToString() + "Start");
			m_beforePosition = anyTimeInfo.playerComm.position;
			m_beforeRotation = anyTimeInfo.playerComm.rotation;
		}else {
			m_beforePosition = m_afterPosition;
			m_beforeRotation = m_afterRotation;
		}			

		m_afterPosition = anyTimeInfo.playerComm.position;
		m_afterRotation = anyTimeInfo.playerComm.rotation;

		// Outside DOWN, interpolation restarts over the time since the previous packet. During
		// DOWN the span is extended instead, e.g. 0.1 s plus a 0.1 s gap gives 0.2 s.
		if (m_playerControl.IsActionType(PlayerAction.Type.DOWN) == false) {
			m_timer = 0.0f;
			m_moveTime = m_commIntervalTimer;
		}else {
			m_moveTime += m_commIntervalTimer;
		}

		m_firstGet = false;
		
		//ロックオンコマンドを受信
		m_needLock = false;
		// m_needLock is reset for each applied packet and set only while that packet carries
		// LockOn.
		if (anyTimeInfo.playerComm.actionType == (byte)GameComm.PlayerComm.ActionType.LockOn) {
			m_needLock = true;
			m_lockTarget = anyTimeInfo.playerComm.attackTarget;
		}
		m_playerControl.debugActionType = (GameComm.PlayerComm.ActionType)(anyTimeInfo.playerComm.actionType);
		
		m_currentWeapon = anyTimeInfo.playerComm.selectWeapon;

		PlayerAction.Type type = PlayerAction.Type.INVALID;
		if (m_playerControl.action != null) {
			type = m_playerControl.action.type;
		}
		// Kept for the DOWN entry test in UpdateActive.
		m_lastActionType = (PlayerAction.Type)(anyTimeInfo.playerComm.playerActionType);
		// An action starts only when the remote action type differs from the local one and the
		// player can start an action, so a repeated type does not restart it.
		if (anyTimeInfo.playerComm.playerActionType != (byte)type && m_playerControl.canStartPlayerAction) {
			//アクション始動

			//必要な情報があるか？
			PlayerWeapon activeWeapon = m_playerControl.weaponManager.activeWeapon;
			PlayerWeaponSingle act1 = null;
			PlayerWeaponSingle act2 = null;
			PlayerWeaponSingle act3 = null;
			WeaponParam weaponParam = null;
			CameraLockObject lockObject = null;

			if (activeWeapon != null) {
				act1 = activeWeapon.GetWeaponSingle(WeaponData.ActionType.ACT1);
				act2 = activeWeapon.GetWeaponSingle(WeaponData.ActionType.ACT2);
				act3 = activeWeapon.GetWeaponSingle(WeaponData.ActionType.ACT3);
				weaponParam = act2.weaponParam;
				lockObject = StageStatic.instance.GetLockObject(m_lockTarget, CameraLockObject.Type.Enemy);
			}

			switch((PlayerAction.Type)(anyTimeInfo.playerComm.playerActionType)) {
			case PlayerAction.Type.TRAP_SET:
				if (weaponParam != null) {
					m_playerControl.StartPlayerAction(new PlayerTrapSet(m_playerControl, activeWeapon, weaponParam, WeaponData.ActionType.ACT2));
				}
				break;
			case PlayerAction.Type.MISSION_END:
				m_playerControl.StartPlayerAction(new PlayerActionMissionEnd(m_playerControl, 0));
				break;
			case PlayerAction.Type.SNIPER_RIFLE:
				if (lockObject != null && act1 != null) {
					m_playerControl.StartPlayerAction(new PlayerActionSniperRifle(m_playerControl, act1, lockObject));
				}
				break;
			case PlayerAction.Type.RELOAD:
				if (act1 != null) {
					m_playerControl.StartPlayerAction(new PlayerActionReload(m_playerControl, activeWeapon, act1));
				}
				break;
			case PlayerAction.Type.OVER_BOOST_START:
				if (m_playerControl.isOverBoostStart) {
					//何もしない
				}else {
					// Unless over-boost has already started, it is requested for 0.5 s through
					// UpdateActive.
					m_overBoostOnTimer = 0.5f;
				}
				break;
			case PlayerAction.Type.CHARGE_ATTACK:
				if (activeWeapon != null && act3 != null && WeaponParam.NeedWeapon3ChargeGauge(act3.weaponParam.weaponType)) {
					m_playerControl.StartPlayerAction(new PlayerActionChargeAttack(m_playerControl, activeWeapon, WeaponData.ActionType.ACT3));
				}
				break;
			case PlayerAction.Type.DAMAGE:
				m_playerControl.StartPlayerAction(new PlayerActionDamage(m_playerControl, WeaponParam.PlayerReaction.Normal));
				break;
			case PlayerAction.Type.DOWN:
				m_playerControl.StartPlayerAction(new PlayerActionDown(m_playerControl, Vector3.zero));
				break;
			case PlayerAction.Type.WEAPON_ATTACK:
				if (act2 != null) {
					m_playerControl.StartPlayerAction(new PlayerActionWeaponAttack(m_playerControl, act2, lockObject));
				}

				break;
			case PlayerAction.Type.STEP: {
				// Steps opposite to the last received motion, e.g. from (0,0,0) to (2,0,0) steps
				// toward -x; the direction is applied through UpdatePlayerControl before the step
				// starts.
				Vector3 direction = -(m_afterPosition - m_beforePosition);
				m_controlInfo.direction = direction.normalized;
				m_playerControl.UpdatePlayerControl (m_controlInfo);
				m_playerControl.StartPlayerAction(new PlayerActionStep(m_playerControl));
				break;
			}case PlayerAction.Type.ITEM_USE: {
				DebugUtil.LogIxravio("通信相手がアイテム使いました");
				// Always uses the item in palette slot 0.
				PlayerItemPaletteSingle single = m_playerControl.playerItemPalette.GetItemSingle(0);
				m_playerControl.StartPlayerAction(new PlayerActionItemUse(m_playerControl, single));
				break;
			}}
		}
			
		// Reset only when a packet is applied, so frames without one add to the next interval.
		m_commIntervalTimer = 0.0f;
	}
}
