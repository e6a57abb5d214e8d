/*
 * Each frame this reads touch and keyboard input for the player's on-screen controls and turns it
 * into a PlayerControlInfo for PlayerControl and a CameraControlInfo for CameraControl. Each touch
 * zone (move stick, jump/dash panel, attack panel, reload, item button, camera drag) claims a
 * finger from InputTouchProxy as an InputTouchResource, reads it with GetTouchWithResource while
 * it lasts, and releases it when the finger is gone so the zone can claim a new one. Update first
 * draws the lock-on cursors and the temporary-lock marker, then runs the input handlers, camera
 * update and facing, and finally hands the collected info to UpdatePlayerControl. Awake sets
 * default touch zones, and Start replaces the stick, attack and jump positions with ones derived
 * from sprite positions. A short tap on the camera area locks onto the nearest visible enemy.
 */
using UnityEngine;

public sealed class GUIPlayerController : MonoBehaviour {
	/// <summary>
	/// Length of the attack-panel ring buffers; flick detection sums every slot, so a flick is
	/// measured over the last three frames of movement.
	/// </summary>
	private const int ATTACK_HISTORY_NUM = 3;

	// ロックオンカーソル
	public UISprite		m_lockOnSpriteLockWait;		// ロックオン解除猶予
	public UISprite		m_spriteMoveStick;			// 移動用スティック
	public UISprite		m_spriteAttackPanel;		// 攻撃パネル
	public UISprite		m_spriteJumpPanelCenter;	// ジャンプボタン
	public UISprite		m_spriteItemUseButton;		// アイテム使用ボタン
	public UISprite		m_spriteReload;				// リロードボタン
	public Camera		m_guiCamera;				// UI描画用カメラ

	/// <summary>
	/// Lock-rate thresholds for the cursor sprites: a rate up to m_lockCursorRate1 uses name index
	/// 0, up to m_lockCursorRate2 index 1, anything higher index 2; with the defaults a rate of 0.6
	/// picks index 1.
	/// </summary>
	public float		m_lockCursorRate1 = 0.5f;	// カーソルテーブル1使用割合
	public float		m_lockCursorRate2 = 0.8f;	// カーソルテーブル2使用割合

	// UI情報
	public Transform	m_lockOnSpriteLockWaitTrans;	// ロックオン解除待ちトランスフォーム
	public Vector3		m_spriteMoveStickPosition;
	public Vector3		m_spriteAttackPanelPosition;
	public Vector3		m_spriteJumpPanelCenterPosition;
	public Vector3		m_spriteItemUseButtonPosition;
	public Vector3		m_spriteReloadPosition;

	public Vector2		m_moveStickSpritePos;		// 移動スティックスプライト位置
	public Vector2		m_moveStickTouchPos;		// 移動スティックタッチ位置（スクリーン座標）
	public float		m_moveStickTouchMin;		// 移動スティックタッチ最小範囲
	public float		m_moveStickTouchMax;		// 移動スティックタッチ最大範囲
	public Vector2		m_overBoostGoal;			// オーバーブーストゴール地点
	/// <summary>
	/// Centre of the jump touch circle, whose radius is m_jumpPanelRange; Start overwrites this
	/// initial value from m_spriteJumpPanelCenterPosition.
	/// </summary>
	public Vector2		m_jumpPanelPos = new Vector2( 0.94f, 0.52f );		// ジャンプパネル位置（スクリーン座標）
	public float		m_jumpHoverPanelLengthHalf = 0.1f;					// ジャンプパネルがホバリング状態とみなされる幅の半分
	public float		m_jumpPanelRange = 0.1f;							// ジャンプパネル範囲

	public Vector2		m_attackTouchPos;				// 攻撃ボタン用タッチ位置
	public float		m_attackTouchRange;				// 攻撃ボタン用タッチ範囲
	/// <summary>
	/// Compared in sprite units with the distance between a camera touch's first and last position;
	/// a drag longer than this does not count as a lock-on tap.
	/// </summary>
	public float		m_attackTouchInvalidMove = 60.0f;	// 攻撃ボタンタッチ後のカメラタッチで、無効になる移動量(スプライト座標系での値)

	public float		m_itemButtonSize = 30.0f;	// アイテム起動ボタンのタッチ範囲（スプライト座標系での値）

	public UISprite[]	m_lockOnSpriteGroup;	// ロックオンカーソルスプライトグループ
	public UISprite[]	m_lockOnSpriteOuterGroup;	// ロックオンカーソル外側スプライトグループ
	public string[]		m_lockInnerSpriteName;	// ロックオンカーソル内側スプライト名
	public string[]		m_lockOuterSpriteName;	// ロックオンカーソル外側スプライト名

	/// <summary>
	/// One angle per lock-on sprite slot, sized in Awake to match m_lockOnSpriteGroup; it grows
	/// while the slot is shown and returns to 0 when the slot is hidden.
	/// </summary>
	private float[]		m_lockRotation;					// 全ロックオンマーカー回転値

	/// <summary>
	/// Copied from the jump panel sprite position in Start; m_overBoostGoal minus this gives the
	/// direction a dash swipe must follow.
	/// </summary>
	private Vector3		m_overBoostStartPosition;	// オーバーブースト用スティック座標保存

	public PlayerControl	m_playerControl;
	public Camera			m_camera;		// カメラ参照
	private PlayerLockOn	m_cameraLock;	// カメラロック管理参照

	// 攻撃変更
	private GUIPlayerWeaponChange	m_weaponChange;		// 武器変更GUI

	// アイテム使用
	private GUIItemPad				m_itemPad;			// アイテム用GUIパッド

	// 脱出
	private GUIPlayerEscapeButton	m_escapeButton;		// 脱出ボタン

	// プレイヤーコントロール
	private PlayerControl.PlayerControlInfo		m_playerControlInfo;	// プレイヤーコントロール情報

	// タッチ関連
	private InputTouchResource	m_moveInput;		// 移動用入力タッチ
	private InputTouchResource	m_jumpInput;		// ジャンプ用入力タッチ
	private InputTouchResource	m_reloadInput;		// リロード用入力タッチ
	private float				m_jumpHoldTime;		// クリック判定用タイマー
	private InputTouchResource	m_attackInput;		// 攻撃用入力タッチ
	private InputTouchResource	m_itemInput;		// アイテム使用用入力タッチ

	// 攻撃ボタン処理
	private Vector2				m_attackTouchFirstPosition;	// 攻撃ボタンタッチ後の、一番最初の座標
	private float				m_attackHoldTime;			// 攻撃保持時間
	public  float				m_lockOnHoldTime = 0.33f;	// ロックオンする長押し時間

	// 攻撃変更処理
	private Vector2[]			m_attackPositionHistory = new Vector2[ ATTACK_HISTORY_NUM ];	// 直近のタッチ座標データ
	private float[]				m_attackTimeHistory = new float[ ATTACK_HISTORY_NUM ];			// 直近のタッチ時間データ
	private int					m_attackHistoryCount;											// 直近データ用カウンタ
	public  float				m_slideInterval = 0.8f;											// スライド最小時間
	/// <summary>
	/// Countdowns set to m_slideInterval by a flick; while positive they block the opposite flick,
	/// and all are forced to 0 whenever no attack finger is held.
	/// </summary>
	private float				m_attack2SlideDisableTimer;
	private float				m_attack3SlideDisableTimer;
	private float				m_relodaDisableTimer;

	// プレイヤーコントロール有効
	public bool					m_enableControl;	// プレイヤー操作有効

	// ジャンプ判定関係
	private bool					m_jumpEnable;		// ジャンプ判定を出してよいか（モードボタン時間短縮用）

	// カメラコントロール
	private InputTouchResource		m_cameraInput;			// カメラ回り込み用入力タッチ
	public  CameraControl			m_cameraControl;		// カメラコントロール参照
	private CameraControl.CameraControlInfo m_cameraControlInfo;	// カメラコントロール情報

	/// <summary>
	/// Seconds with no touches at all; reset by any touch and handed to the camera each frame.
	/// </summary>
	private float				m_idleTime;

	private bool				m_oldPushAttack;

	// リロード関係
	private float				m_reloadHoldTime;		// リロード用クリック判定用タイマー
	public  float				m_reloadCircleSize;		// リロードボタン用タッチ範囲

	// ジャンプ関係
	private Vector2				m_jumpPanelMoveTotal;	// ジャンプパネルの移動量
	/// <summary>
	/// Sprite-space position where the current jump touch began, the origin of the dash swipe
	/// vector.
	/// </summary>
	private Vector2				m_spJumpStart;	// โยกย้ายแผง big jump จุดเริ่มต้น

	// カメラ操作関係
	private CommonTouch			m_oldCmaeraTouch;		// カメラタッチの前回情報
	/// <summary>
	/// Time the current camera touch has been held, compared with pushTime to tell a tap from a
	/// hold and reset when the touch ends.
	/// </summary>
	private float				m_cameraTouchTimer;		// カメラタッチのカメラ保持時間

	// デバッグ表示用
	private Vector2				m_debugSub;				// タッチ引き算座標

	// ロックオンマーカー回転速度
	private float				m_lockCursorRotation;
	/// <summary>
	/// Degrees per second; 720 gives two full turns of the cursors per second.
	/// </summary>
	public  float				m_lockCursorRotationSpeed = 720;

	// 仮ロック表示
	private Vector3				m_tempLockVirtualWorldPosition;	// 仮ロック相当のワールド座標
	private Vector3				m_tempLockVirtualSpritePosition;// 仮ロック相当のスプライト座標
	private float				m_tempLockMarkTimer;			// 仮ロックマーカー用タイマー
	public  float				m_tempLockMarkTimerMoveWait = 0.3f;	// 仮ロックマーカー移動開始猶予時間
	public  float				m_tempLockMarkTimerMove = 0.5f;	// 仮ロックマーカー移動にかかる時間
	/// <summary>
	/// Display states for the temporary-lock marker, driven by UpdateTempLockMarker.
	/// </summary>
	enum TempLockDispState {
		Idle,		// 仮ロック表示なし
		TempLock,	// 仮ロック
		Move,		// 仮ロックが離れた(移動中)
	}
	private TempLockDispState	m_tempLockState;		// 仮ロック表示状態
	private CameraLockObject	m_tempLockSave;			// 移動中の仮ロックオブジェクトを覚えておく

	public PlayerControl playerControl { get { return m_playerControl; } }
	public InputTouchResource moveInput { get { return m_moveInput; } }		// 移動用のタッチパネル情報
	public Vector2 moveStickTouchPos { get { return m_moveStickTouchPos; } }
	public float deltaTime { get { return Time.deltaTime; } }
	public bool enableControl { get { return m_enableControl; } }
	/// <summary>
	/// False when no GUIItemPad child was found in Start.
	/// </summary>
	public bool isActiveItemPad { get { if (m_itemPad != null) { return m_itemPad.isActive; } else { return false; } } }

	/// <summary>
	/// プレイヤーのボタン操作を有効にする
	/// </summary>
	public void StartControl() {
		// Until this is called, Update still draws cursors and updates the camera but skips every
		// input handler and the facing update.
		m_enableControl = true;
	}

	/// <summary>
	/// Runs after Awake, so the touch positions set there are replaced here by conversions of the
	/// sprite positions; m_playerControl and a GUIPlayerWeaponChange child are used without null
	/// checks.
	/// </summary>
	private void Start() {
		// ロード画面を削除
		if( LoadingDisp.instance != null ) {
			LoadingDisp.instance.needDisp = false;
		}
		m_cameraLock = m_playerControl.cameraLock;

		m_idleTime = 0.0f;

		m_oldPushAttack = false;
		m_jumpEnable = true;

		m_moveStickTouchPos = InputTouchProxy.instance.ConvertSpriteToVirtualScreen( m_spriteMoveStickPosition );
		m_attackTouchPos = InputTouchProxy.instance.ConvertSpriteToVirtualScreen( m_spriteAttackPanelPosition );

		// Jump circle centre in virtual screen coordinates, taken from the jump panel sprite.
		m_jumpPanelPos = InputTouchProxy.instance.ConvertSpriteToVirtualScreen( m_spriteJumpPanelCenterPosition );

		m_weaponChange = GetComponentInChildren<GUIPlayerWeaponChange>();
		m_weaponChange.parent = this;

		// カメラ情報を渡す
		m_playerControl.InitCameraControl( m_cameraControl );

		// Reference start of the dash swipe direction used by UpdateDash.
		m_overBoostStartPosition = m_spriteJumpPanelCenterPosition;

		m_itemPad = GetComponentInChildren<GUIItemPad>();
		if( m_itemPad != null ) {
			m_itemPad.Init( m_playerControl.playerItemPalette );
		}

		GUICockpitAlert cockpitAlert = GetComponentInChildren<GUICockpitAlert>();
		if( cockpitAlert != null ) {
			cockpitAlert.Init( this );
		}

		// Update calls into this object without a null check once control is enabled.
		m_escapeButton = GetComponentInChildren<GUIPlayerEscapeButton>();
	}

	/// <summary>
	/// Sizes the per-slot rotation array and sets the default attack range and stick radii, which
	/// Start leaves as they are; a GUIOverBoostActive child is used without a null check.
	/// </summary>
	private void Awake() {
		m_lockRotation = new float[ m_lockOnSpriteGroup.Length ];

		m_attackTouchPos = new Vector2( 0.83f, 0.23f );
		m_attackTouchRange = 0.15f;

		m_moveStickTouchPos = new Vector2( 0.05f, 0.147f );
		m_moveStickTouchMin = 0.10f;
		m_moveStickTouchMax = 0.20f;

		m_attackHistoryCount = 0;

		m_lockOnSpriteLockWaitTrans = m_lockOnSpriteLockWait.transform;

		// UIパーツ調整
		GUIPlayerMoveStick  playerMoveStick = GetComponentInChildren<GUIPlayerMoveStick>();
		if( playerMoveStick != null ) {
			playerMoveStick.parent = this;
		}

		GUIOverBoostActive  overBoostActive = GetComponentInChildren<GUIOverBoostActive>();
		overBoostActive.Init( this );
	}

	/// <summary>
	/// Null-tolerant release used by OnDestroy.
	/// </summary>
	private void DestroyRelease( InputTouchResource _input ) {
		if( _input != null ) {
			_input.Release();
		}
	}

	/// <summary>
	/// Returns the held touch resources to InputTouchProxy when the controller is destroyed.
	/// </summary>
	private void OnDestroy() {
		DestroyRelease( m_moveInput );
		DestroyRelease( m_jumpInput );
		DestroyRelease( m_attackInput );
		DestroyRelease( m_itemInput );
		DestroyRelease( m_cameraInput );
	}

	/// <summary>
	/// Cursor drawing runs before the auto-play check, so lock markers stay visible even when no
	/// input is read.
	/// </summary>
	private void Update() {
		UpdateLockOnCursor();

		// Keeps the shared angle in [0, 360); one subtraction is enough as long as a frame adds
		// less than 360 degrees, which at 720°/s holds for frames under half a second.
		m_lockCursorRotation += m_lockCursorRotationSpeed * deltaTime;
		if (m_lockCursorRotation >= 360) {
			m_lockCursorRotation -= 360;
		}

		if( m_playerControl.isDebugAutoPlay ) {
			return;
		}

		m_playerControlInfo.Clear();

		// Idle time only grows while InputTouchProxy reports no touches.
		if( InputTouchProxy.instance.IsEmpty() ) {
			m_idleTime += deltaTime;
		} else {
			m_idleTime = 0.0f;
		}

		// Zero unless UpdateMoveStick writes a direction, so a disabled controller sends no
		// movement.
		m_playerControlInfo.moveVec = Vector2.zero;
		if( m_enableControl ) {
			// 移動スティック操作
			UpdateMoveStick();

			// 脱出
			m_escapeButton.UpdateEscapeButton();

			// 攻撃操作は敵AI制御中でも変更できるように手前に出した
			UpdateAttackChange();

			// While the item pad is open, jump, attack, reload, item and target switching are
			// skipped; camera touch registration is blocked too in UpdateCameraImpl.
			if( !m_itemPad.isActive ) {	// パッド開いているとき操作拒否
				// ジャンプ操作
				UpdateJump();

				// 攻撃操作
				UpdateAttack();

				// リロード操作
				UpdateReload();

				// アイテム使用
				UpdateItem();

				if( m_playerControl.cameraLock != null ) {
					// ロックオン中で指ずらしによるターゲット切り替え
					m_playerControl.cameraLock.LocalPlayerTargetChange();
				}
			}
		}

		// カメラ操作
		UpdateCamera();
		// Facing is read after the camera update so it follows this frame's camera.
		if( m_enableControl ) {
			UpdateDirection();
		}
		// プレイヤー制御更新
		m_playerControl.UpdatePlayerControl( m_playerControlInfo );
	}

	/// <summary>
	/// 移動スティック操作する
	/// </summary>
	private void UpdateMoveStick() {
		// Keyboard or gamepad axes give the base direction; a held stick touch below replaces it.
		m_playerControlInfo.moveVec = new Vector2( Input.GetAxis( "Horizontal" ), Input.GetAxis( "Vertical" ) );
		if( Input.GetButtonDown( "Jump" ) ) {
			m_playerControlInfo.step = true;	// ステップ発動
		}
		// A held touch that was removed or can no longer be found is released so the zone can
		// claim a new finger this same frame.
		if( m_moveInput != null ) {
			// タッチ情報の状態チェック
			if( m_moveInput.isRemoved ) {	// このフレームで消えている
				m_moveInput.Release();
				m_moveInput = null;
			} else {
				bool tempFind;
				InputTouchProxy.instance.GetTouchWithResource( m_moveInput, out tempFind );
				if( !tempFind ) {	// タッチデータを引き続き参照できなくなった
					m_moveInput.Release();
					m_moveInput = null;
				}
			}
		}
		if( m_moveInput == null ) {	// タッチ範囲内にないか、タッチ情報の状態が不正
			// タッチ範囲内にタッチしている箇所のチェック
			m_moveInput = InputTouchProxy.instance.RegistCircleTouchFinger( m_moveStickTouchPos, m_moveStickTouchMax, "playerMove" );
		}

		if( m_moveInput == null ) {	// タッチ範囲内にタッチしていなかった
			return;
		}

		bool foundFinger;
		// タッチデータ取得
		CommonTouch touch = InputTouchProxy.instance.GetTouchWithResource( m_moveInput, out foundFinger );
		if( !foundFinger ) {
			m_moveInput.Release();
			m_moveInput = null;
			return;
		}

		Vector2 position = touch.virtualPosition;
		Vector2 sub = position - m_moveStickTouchPos;

		// Only the direction is used, so the result has length 1 however far the finger is; with
		// centre (0.05, 0.147) and a finger at (0.15, 0.147) it is (1, 0), and a finger exactly on
		// the centre gives the zero vector.
		m_playerControlInfo.moveVec = (sub).normalized;
	}

	/// <summary>
	/// カメラ操作する
	/// </summary>
	private void UpdateCamera() {
		// Outside combat UpdateCameraImpl is skipped, so the camera receives whatever info was
		// last Set.
		if( m_enableControl ) {	// 戦闘処理中のみカメラ操作
			UpdateCameraImpl();
		}
		if( m_cameraControl != null ) {
			// The lock manager is told which camera is active before the camera update runs.
			m_cameraLock.activeCamera = m_cameraControl.activeCamera;
			m_cameraControl.UpdateCamera( m_cameraControlInfo );
		}
	}

	/// <summary>
	/// 射撃方法を決定
	/// </summary>
	private void UpdateAttack() {
		bool continueInput = true;		// 入力引継ぎ
		// Disable timers count down and are clamped at 0.
		m_attack2SlideDisableTimer -= deltaTime;
		m_attack3SlideDisableTimer -= deltaTime;
		m_relodaDisableTimer -= deltaTime;
		m_attack2SlideDisableTimer = Mathf.Max( 0.0f, m_attack2SlideDisableTimer );
		m_attack3SlideDisableTimer = Mathf.Max( 0.0f, m_attack3SlideDisableTimer );
		m_relodaDisableTimer = Mathf.Max( 0.0f, m_relodaDisableTimer );


		// No attack finger held: the timers reset, continueInput is cleared so the flick history
		// restarts, and a new finger is looked for within m_attackTouchRange of the panel.
		if( m_attackInput == null ) {	// タッチ範囲内にタッチしてない
			m_attack2SlideDisableTimer = 0;
			m_attack3SlideDisableTimer = 0;
			m_relodaDisableTimer = 0;
			continueInput = false;
			m_attackInput = InputTouchProxy.instance.RegistCircleTouchFinger( m_attackTouchPos, m_attackTouchRange, "playerAttackPanel" );
		}

		// タッチ操作が行われてない時はキーボード操作でロック可能としておく
		bool  pushLockInput = false;
		// On desktop editors and players the Lock button keeps the attack path active without any
		// touch.
		switch(Application.platform) {
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.WindowsPlayer:
		case RuntimePlatform.WindowsEditor:
			if( Input.GetButton( "Lock" ) ) {	// キーボードからラストオーダー指示
				pushLockInput = true;
			}
			break;
		}
		bool foundFinger = false;
		CommonTouch touch = new CommonTouch();
		if( m_attackInput != null ) {
			// タッチデータ取得
			touch = InputTouchProxy.instance.GetTouchWithResource( m_attackInput, out foundFinger );
		}
		// Release path: if the attack was pressed last frame and held no longer than pushTime, it
		// becomes an attackNoLockTrig tap.
		if( !foundFinger && !pushLockInput ) {	// タッチデータがなくなった
			if( m_oldPushAttack && m_attackHoldTime <= InputTouchProxy.pushTime ) {
				m_playerControlInfo.attackNoLockTrig = true;
			}
			m_oldPushAttack = false;
			m_attackHoldTime = 0.0f;
			// The resource is only released when m_cameraLock is set.
			if( m_cameraLock != null && m_attackInput != null ) {	// 記録先があるならリリースする
				m_attackInput.Release();
				m_attackInput = null;
			}
			return;
		}

		if( m_attackInput != null ) {
			// 移動方向記録
			if( !continueInput ) {	// 継続入力していない場合は、軌跡の記録を最初からやる
				for( int a = 0; a < m_attackPositionHistory.Length; ++a ) {
					m_attackPositionHistory[ a ] = Vector2.zero;
					m_attackTimeHistory[ a ] = 0.0f;
				}
			}
			// Writes the slot at the counter and advances it; with count 2 slot 2 is written and
			// the counter wraps to 0.
			m_attackPositionHistory[ m_attackHistoryCount ] = touch.virtualDeltaPosition;
			m_attackTimeHistory[ m_attackHistoryCount ] = deltaTime;
			m_attackHistoryCount = ( m_attackHistoryCount + 1 ) % m_attackPositionHistory.Length;

			// Sum of the buffered deltas, the finger's movement over the last three frames.
			Vector2 total = Vector2.zero;
			for( int a = 0; a < m_attackPositionHistory.Length; ++a ) {
				total += m_attackPositionHistory[ a ];
			}


			// CCW Up Left
			Vector2 upVec = new Vector2( -1f, 1f );
			Vector2	downVec = -upVec;

			float upAngle = Vector2.Angle( upVec, total );
			float downAngle = Vector2.Angle( downVec, total );

			// A flick needs at least 30 sprite units of movement and a direction within 30° of one
			// of the two; the flick then starts the opposite flick's timer, blocking a reverse
			// flick for m_slideInterval seconds.
			if( InputTouchProxy.instance.ConvertVirtualScreenSizeToSpriteSize( total.magnitude ) >= 30f ) {
				// フリック操作認定
				if( m_attack2SlideDisableTimer <= 0f && upAngle <= 30f ) {
					m_playerControlInfo.attackTrig2 = true;
					m_attack3SlideDisableTimer = m_slideInterval;
					m_relodaDisableTimer = m_slideInterval;
				}
				if( m_attack3SlideDisableTimer <= 0f && downAngle <= 30f ) {
					m_playerControlInfo.attackTrig3 = true;
					m_attack2SlideDisableTimer = m_slideInterval;
					m_relodaDisableTimer = m_slideInterval;
				}
			}
		}

		// Remembered so the next frame's release check knows the attack was pressed.
		m_oldPushAttack = true;

		// タッチ攻撃クリック検出
		if( m_attackHoldTime < m_lockOnHoldTime ) {
			m_attackHoldTime += deltaTime;
		}

		// Set every frame the attack touch or Lock key is held.
		m_playerControlInfo.attackTrig = true;
	}

	/// <summary>
	/// 攻撃手法の変更
	/// </summary>
	private void UpdateAttackChange() {
		m_weaponChange.UpdateChange();

		// The weapon-change GUI's selected slot is passed on every frame.
		m_playerControlInfo.weaponChange = m_weaponChange.selectSlot;
	}

	/// <summary>
	/// リロード
	/// </summary>
	private void UpdateReload() {
		// The timer is reset when no finger is held, so on release it equals the hold time; a
		// release within pushTime counts as a reload tap.
		m_reloadHoldTime += deltaTime;

		if( m_reloadInput != null ) {
			bool foundFinger;
			InputTouchProxy.instance.GetTouchWithResource( m_reloadInput, out foundFinger );
			if( !foundFinger ) {
				if( m_reloadHoldTime <= InputTouchProxy.pushTime ) {
					m_playerControlInfo.reload = true;
				}
				m_reloadInput.Release();
				m_reloadInput = null;
			}
		}
		if( m_reloadInput == null ) {
			m_reloadHoldTime = 0.0f;
			// The reload circle is rebuilt each frame from its sprite position and
			// m_reloadCircleSize.
			Vector2 pos = InputTouchProxy.instance.ConvertSpriteToVirtualScreen( m_spriteReloadPosition );
			float size = InputTouchProxy.instance.ConvertSpriteSizeToVirtualScreenSize( m_reloadCircleSize );
			m_reloadInput = InputTouchProxy.instance.RegistCircleTouchFinger( pos, size, "reload" );
			if (m_reloadInput != null) {
				m_reloadHoldTime = 0.0f;
			}
		}
	}

	/// <summary>
	/// ジャンプ操作する
	/// </summary>
	private void UpdateJump() {
		// Works like reload: a finger lifted within pushTime triggers a step, unless a dash
		// already cleared m_jumpEnable for this touch.
		m_jumpHoldTime += deltaTime;
		if( m_jumpInput != null ) {
			bool foundFinger;
			InputTouchProxy.instance.GetTouchWithResource( m_jumpInput, out foundFinger );
			if( !foundFinger ) {	// タッチデータがなくなった
				if( m_jumpHoldTime <= InputTouchProxy.pushTime && m_jumpEnable )	{
					m_playerControlInfo.step = true;
				}
				m_jumpInput.Release();
				m_jumpInput = null;
			}
		}

		// ダッシュ操作
		UpdateDash();

		// A newly claimed jump touch records its start in sprite coordinates as the origin for
		// dash detection.
		if( m_jumpInput == null ) {
			m_jumpEnable = true;
			m_jumpHoldTime = 0.0f;
			m_jumpInput = InputTouchProxy.instance.RegistCircleTouchFinger( m_jumpPanelPos, m_jumpPanelRange, "playerActionButton" );
			if( m_jumpInput != null ) {
				m_jumpHoldTime = 0.0f;
				bool foundFinger;
				CommonTouch touch = InputTouchProxy.instance.GetTouchWithResource( m_jumpInput, out foundFinger );
				if( foundFinger ) {
					m_spJumpStart = InputTouchProxy.instance.ConvertVirtualScreenToSprite( touch.virtualPosition );
				}
			}
		}
	}

	/// <summary>
	/// ダッシュ操作する
	/// </summary>
	private void UpdateDash() {
		// With no jump touch the accumulated panel movement is cleared.
		if( m_jumpInput == null ) {
			m_jumpPanelMoveTotal = Vector2.zero;
			return;
		}

		bool foundFinger;
		// タッチデータ取得
		CommonTouch touch = InputTouchProxy.instance.GetTouchWithResource( m_jumpInput, out foundFinger );
		if( !foundFinger ) {
			m_jumpInput.Release();
			m_jumpInput = null;
			m_jumpPanelMoveTotal = Vector2.zero;
			return;
		}

		m_jumpPanelMoveTotal += touch.virtualDeltaPosition;
		// The swipe is compared with the goal direction; overBoost fires each frame the finger
		// sits within 30° of it and at least 70 sprite units from the start. From start (0, 0)
		// with the goal straight up, a finger at (10, 80) is about 7.1° off and 80.6 units away,
		// so it fires.
		Vector2 overBoostSub = m_overBoostGoal - (Vector2)m_overBoostStartPosition;
		Vector2 spTouchSub = InputTouchProxy.instance.ConvertVirtualScreenToSprite( touch.virtualPosition ) - m_spJumpStart;
		float angle = Vector2.Angle( overBoostSub, spTouchSub );
		float length = spTouchSub.magnitude;

		if( angle <= 30f && length >= 70.0f ) {
			m_playerControlInfo.overBoost = true;
			m_jumpEnable = false;
		}
	}

	/// <summary>
	/// カメラ更新
	/// </summary>
	private void UpdateCameraImpl() {
		// Zero delta and no shot-gun position unless a camera touch is found below.
		Vector2 _delta = new Vector2( 0.0f, 0.0f );
		// しょっとガン座標値計算
		bool isShotIgn = false;
		Vector2 shootIgnPos = new Vector2( 0.0f, 0.0f );

		// タッチ情報の状態チェック
		if( m_cameraInput != null ) {
			bool needRelease = false;
			if( m_cameraInput.isRemoved ) {
				needRelease = true;
			}
			if( !needRelease ) {
				bool checkFinger;
				InputTouchProxy.instance.GetTouchWithResource( m_cameraInput, out checkFinger );
				if( !checkFinger ) {
					needRelease = true;
				}
			}
			if( needRelease ) {	// 画面からタッチデータが削除された
				OnCameraTouchRemove();
			}
		}
		if( m_cameraInput == null && !m_itemPad.isActive ) {	// パッド開いているとき操作拒否
			// The first position of a new camera touch is stored as the start point for the
			// tap-versus-drag test.
			m_cameraInput = InputTouchProxy.instance.RegistTouchAnywhere( "playerCamera" );
			if( m_cameraInput != null ) {
				bool foundFinger;
				CommonTouch touch = InputTouchProxy.instance.GetTouchWithResource( m_cameraInput, out foundFinger );
				if( foundFinger ) {
					m_attackTouchFirstPosition = touch.virtualPosition;
				}
			}
		}

		// Set with a zero delta first so frames without a readable camera touch send no rotation.
		m_cameraControlInfo.Set( _delta, m_idleTime, isShotIgn, shootIgnPos );
		if( m_cameraInput == null ) {	// タッチ範囲内にタッチしていなかった
			return;
		}

		m_cameraTouchTimer += deltaTime;

		bool touchFound;
		// タッチデータ取得
		CommonTouch _touch = InputTouchProxy.instance.GetTouchWithResource( m_cameraInput, out touchFound );
		if( !touchFound ) {
			return;
		}
		// Kept so OnCameraTouchRemove can use the last position after the finger is gone.
		m_oldCmaeraTouch = _touch;

		// しょっとガンが起動しているか確認
		_delta = _touch.virtualDeltaPosition;
		// Horizontal drag is inverted before it reaches the camera.
		_delta.x = -_delta.x;

		m_cameraControlInfo.Set( _delta, m_idleTime, isShotIgn, shootIgnPos );
	}

	/// <summary>
	/// カメラ操作中にタッチを削除したときの処理
	/// </summary>
	private void OnCameraTouchRemove() {
		if( m_cameraInput == null ) {
			return;
		}

		// Start and end of the camera touch in sprite units; their difference is the drag length.
		Vector2 secondPos = InputTouchProxy.instance.ConvertVirtualScreenToSprite( m_attackTouchFirstPosition );
		Vector2 endPos = InputTouchProxy.instance.ConvertVirtualScreenToSprite( m_oldCmaeraTouch.virtualPosition );
		Vector2 sub = secondPos - endPos;

		if( m_cameraInput != null ) {
			// ロックオンしないのでタッチ情報を開放する
			m_cameraInput.Release();
			m_cameraInput = null;
		}

		// A lock-on tap needs a drag of at most m_attackTouchInvalidMove (60 by default) sprite
		// units, a closed item pad and a hold no longer than pushTime.
		if( sub.magnitude <= m_attackTouchInvalidMove &&
				!m_itemPad.isActive &&
				m_cameraTouchTimer <= InputTouchProxy.pushTime ) {
			// ロックオン
			LockOn( m_oldCmaeraTouch );
		}
		// Reset whether or not a lock-on happened, so the next camera touch is timed from zero.
		m_cameraTouchTimer = 0.0f;
	}

	/// <summary>
	/// Picks the enemy whose viewport position is closest to the tap, considering only objects
	/// inside the viewport and in front of the camera; squared distance is compared, and with &lt;=
	/// a tie goes to the later object.
	/// </summary>
	private void LockOn( CommonTouch _touch ) {
		StageStatic stageStatic = StageStatic.instance;
		if( stageStatic == null ) {
			return;
		}

		CameraLockObject lockTarget = null;

		Vector2 touchScreenPosition = InputTouchProxy.instance.ConvertInputToViewport( _touch.virtualPosition );
		float lockLengthMin = float.MaxValue;
		Camera camera = m_cameraControl.activeCamera;

		Ray	ray = camera.ViewportPointToRay( touchScreenPosition );
		Vector3	forward = ray.direction;

		foreach( CameraLockObject obj in stageStatic.lockObjCollection ) {
			if( obj == null ) {
				continue;
			}

			if( obj.type != CameraLockObject.Type.Enemy ) {
				// エネミーのみロック可能
				continue;
			}

			Vector3 viewportPosition = camera.WorldToViewportPoint( obj.transform.position );
			if( viewportPosition.x < 0 || viewportPosition.x > 1 ||
				viewportPosition.y < 0 || viewportPosition.y > 1 ||
				viewportPosition.z < 0 ) {
				continue;
			}

			Vector2 sub = (Vector2)viewportPosition - touchScreenPosition;
			float lockLength = sub.sqrMagnitude;
			if( lockLength <= lockLengthMin ) {
				lockTarget = obj;
				lockLengthMin = lockLength;
			}
		}

		if( lockTarget == null ) {
			return;
		}

		// 仮想のワールド座標を取っておく
		// 座標で距離を取る時に方向ベクトルには符号が考慮されないので、注意
		float worldLength = ( lockTarget.attachTransform.position - m_playerControl.attachTransform.position ).magnitude;
		// The virtual point lies on the tapped ray at the target-to-player distance, so the marker
		// starts under the finger rather than on the target.
		m_tempLockVirtualWorldPosition = camera.transform.position + forward.normalized * worldLength;
		m_tempLockVirtualSpritePosition = InputTouchProxy.instance.ConvertVirtualScreenToSprite( _touch.virtualPosition );

		// Handed to PlayerControl as this frame's lock-on request.
		m_playerControlInfo.lockonTarget = lockTarget;
	}

	/// <summary>
	/// 向きを更新する
	/// </summary>
	private void UpdateDirection() {
		Transform transform = m_cameraControl.activeCamera.transform;
		Vector3	forward = transform.forward;

		// Camera forward flattened onto the ground plane and normalised; a camera looking straight
		// down gives a zero vector.
		m_playerControlInfo.direction = new Vector3( forward.x, 0.0f, forward.z ).normalized;
	}

	/// <summary>
	/// ロックオンカーソル更新
	/// </summary>
	private void UpdateLockOnCursor() {
		PlayerLockOn cameraLock = m_cameraLock;
		Camera camera = m_cameraControl.activeCamera;
		if( m_playerControl == null ) {
			return;
		}

		PlayerWeaponManager playerWeaponManager = m_playerControl.weaponManager;
		PlayerWeapon playerWeapon = playerWeaponManager.activeWeapon;
		PlayerWeaponSingle weaponSingle = playerWeapon.GetWeaponSingle( WeaponData.ActionType.ACT1 );

		// 仮ロックマーカー
		UpdateTempLockMarker();

		Vector3	fire = playerWeapon.firePoint.position;

		int	msIndex = 0;
		// 画面内ロックオンオブジェクト数だけ回す
		for( int o = 0; o < cameraLock.lockCollectionCapacity; ++o ) {
			CameraLockObject obj = cameraLock.GetLockObject( o );
			if( obj == null || obj == m_tempLockSave ) {	// 仮ロック中マーカーは上で処理する
				continue;
			}

			m_lockRotation[ msIndex ] += m_lockCursorRotationSpeed * deltaTime;
			UISprite  sprite = m_lockOnSpriteGroup[ msIndex ];
			UISprite  outerSprite = m_lockOnSpriteOuterGroup[ msIndex ];
			Transform spriteTransform = sprite.transform;
			Transform outerTransform = outerSprite.transform;

			// ロック状態のフェイズ番号計算
			float distance = ( fire - obj.attachTransform.position ).magnitude;
			float lockRate = weaponSingle.GetDistanceRate( distance );

			// スプライトにワールド座標を設定
			Vector3 viewportPosition = camera.WorldToViewportPoint( obj.attachTransform.position );
			Vector3	worldPosition = m_guiCamera.ViewportToWorldPoint( viewportPosition );
			worldPosition.z = spriteTransform.position.z;
			spriteTransform.position = worldPosition;
			outerTransform.position = worldPosition;

			outerTransform.rotation = Quaternion.AngleAxis( m_lockRotation[ msIndex ], Vector3.forward );

			// 登場
			sprite.gameObject.active = true;
			outerSprite.gameObject.active = true;

			if (lockRate <= m_lockCursorRate1)
			{
				sprite.spriteName = m_lockInnerSpriteName[0];
				outerSprite.spriteName = m_lockOuterSpriteName[0];
			}
			else if (lockRate <= m_lockCursorRate2)
			{
				sprite.spriteName = m_lockInnerSpriteName[1];
				outerSprite.spriteName = m_lockOuterSpriteName[1];
			}
			else
			{
				sprite.spriteName = m_lockInnerSpriteName[2];
				outerSprite.spriteName = m_lockOuterSpriteName[2];
			}
			++msIndex;
			// Lock objects beyond the number of sprite slots get no cursor.
			if( msIndex >= m_lockOnSpriteGroup.Length ) {
				break;
			}
		}

		// 残りのデータは非表示にしておく
		for( int o = msIndex; o < m_lockOnSpriteGroup.Length; ++o ) {
			m_lockRotation[ o ] = 0.0f;
			UISprite  sprite = m_lockOnSpriteGroup[ o ];
			UISprite  outerSprite = m_lockOnSpriteOuterGroup[ o ];
			sprite.gameObject.active = false;
			outerSprite.gameObject.active = false;
		}
	}

	/// <summary>
	/// 仮ロック表示
	/// </summary>
	private void UpdateTempLockMarker() {
		PlayerLockOn  cameraLock = m_cameraLock;
		Camera camera = m_cameraControl.activeCamera;
		switch( m_tempLockState ) {
		case TempLockDispState.Idle:
			// A new temporary lock shows the wait sprite at the virtual point; a lock that is not
			// auto-search remembers its object for the move phase and plays the pre-lock sound,
			// while an auto-search lock plays the lock sound straight away.
			if( cameraLock.tempLockObject != null ) {	// 仮ロック
				// uGui座標計算
				Vector3 viewportPosition = camera.WorldToViewportPoint( m_tempLockVirtualWorldPosition );
				Vector3 worldPosition = m_guiCamera.ViewportToWorldPoint( viewportPosition );

				// カーソルマーカの立ち上がりの開始
				m_tempLockState = TempLockDispState.TempLock;
				m_lockOnSpriteLockWait.gameObject.active = true;
				m_tempLockVirtualSpritePosition.z = 15.0f;
				m_lockOnSpriteLockWaitTrans.position = worldPosition;
				m_lockOnSpriteLockWaitTrans.rotation = Quaternion.AngleAxis( m_lockCursorRotation, Vector3.forward );

				if( !cameraLock.isTempLockObjectAutoSearch ) {	// 仮ロック動作が主観状態でないので移動型のマーカーを記録しておく
					m_tempLockSave = cameraLock.tempLockObject;
					SoundManager.instance.Play( SoundID.SE_BATTLE_PRE_LOCK );
				} else {	// 仮ロック動作が主観状態ならそのまま確定音を鳴らす
					SoundManager.instance.Play( SoundID.SE_BATTLE_LOCK );
				}
			}
			break;
		case TempLockDispState.TempLock:
			// Both lock and temporary lock gone returns to Idle; the temporary lock gone but the
			// lock held switches to Move with the lock sound; otherwise the saved object is kept
			// current.
			if( !cameraLock.IsLock && cameraLock.tempLockObject == null ) {	// 仮ロック解除
				m_tempLockState = TempLockDispState.Idle;
				m_tempLockSave = null;
			} else if( cameraLock.tempLockObject == null ) {	// 仮ロックマーカーを移動開始に変更
				m_tempLockState = TempLockDispState.Move;
				SoundManager.instance.Play( SoundID.SE_BATTLE_LOCK );
			} else {
				// 保管
				m_tempLockSave = cameraLock.tempLockObject;
			}
			break;
		case TempLockDispState.Move:
			// Move ends once the marker has finished and cleared m_tempLockSave below.
			if( m_tempLockSave == null ) {
				m_tempLockState = TempLockDispState.Idle;
			}
			break;
		}

		// With no saved object the marker is hidden and its timer reset.
		if( m_tempLockSave == null ) {
			m_lockOnSpriteLockWait.gameObject.active = false;
			m_tempLockMarkTimer = 0.0f;
			return;
		}

		// uGui座標計算
		Vector3 viewportPosition2 = camera.WorldToViewportPoint( m_tempLockVirtualWorldPosition );
		Vector3 worldPosition2 = m_guiCamera.ViewportToWorldPoint( viewportPosition2 );
		worldPosition2.z = 0.0f;

		float temp = 0.0f;
		// In Move, temp stays 0 for m_tempLockMarkTimerMoveWait seconds and then rises to 1 over
		// m_tempLockMarkTimerMove; with 0.3 and 0.5, a timer of 0.55 gives (0.55 - 0.3) / 0.5 =
		// 0.5, and 1 is reached at 0.8 seconds.
		if( m_tempLockState == TempLockDispState.Move ) {
			m_tempLockMarkTimer += deltaTime;
			if( m_tempLockMarkTimer >= m_tempLockMarkTimerMoveWait ) {
				float moveTimer = m_tempLockMarkTimer - m_tempLockMarkTimerMoveWait;
				temp = moveTimer / m_tempLockMarkTimerMove;
				temp = Mathf.Min( temp, 1.0f );
			}
		}

		m_lockOnSpriteLockWaitTrans.position = worldPosition2;
		m_lockOnSpriteLockWaitTrans.rotation = Quaternion.AngleAxis( m_lockCursorRotation, Vector3.forward );

		// At 1 the saved object is cleared, which sends the state machine back to Idle on the next
		// frame.
		if( temp >= 1.0f ) {
			// マーカー移動完了
			m_tempLockSave = null;
		}
	}

	/// <summary>
	/// アイテム使用
	/// </summary>
	private void UpdateItem() {
		// Claims a finger within m_itemButtonSize sprite units of the item button.
		if( m_itemInput == null ) {
			Vector2 pos = InputTouchProxy.instance.ConvertSpriteToVirtualScreen( m_spriteItemUseButtonPosition );
			float size = InputTouchProxy.instance.ConvertSpriteSizeToVirtualScreenSize( m_itemButtonSize );
			m_itemInput = InputTouchProxy.instance.RegistCircleTouchFinger( pos, size, "itemButton" );
		}

		if( m_itemInput == null ) {
			return;
		}

		bool foundFinger;
		InputTouchProxy.instance.GetTouchWithResource( m_itemInput, out foundFinger );
		// The item pad opens when the finger lifts, however long it was held.
		if( !foundFinger ) {	// タッチデータがなくなった
			m_itemInput.Release();
			m_itemInput = null;
			m_itemPad.StartItemPad();
		}
	}

	/// <summary>
	/// タッチ情報デバッグ出力
	/// </summary>
	/// <param name="_y">Y座標</param>
	/// <param name="_resource">デバッグ出力する情報</param>
	/// <param name="_name">デバッグ出力する名前</param>
	private void DebugOutput( int _y, InputTouchResource _resource, string _name ) {
		// Draws one label at height _y with the resource's finger id, active flag and debug
		// number, or the name with ":null".
		if( _resource == null ) {
			GUI.Label( new Rect( 100.0f, _y, 500.0f, 64.0f ), _name + ":null" );
		} else {
			GUI.Label( new Rect( 100.0f, _y, 500.0f, 64.0f ), _name + " fingerId:" + _resource.fingerId + " isActive:" + _resource.isActive + " debugNo:" + _resource.debugNo );
		}
	}
}
