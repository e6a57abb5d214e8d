//
// オートプレイテスト
//

#define DEBUG_ENABLE

using UnityEngine;

public class TestAutoPlayer : MonoBehaviour
{
	private const string DEBUG_MENU_NAME = "AutoPlay";
	private const string DEBUG_MENU_NODAMAGE_NAME = "NoDamage";
	private const string DEBUG_MENU_DEAD_NAME = "HP:0";
	private const string DEBUG_MENU_LIGHTPROBE_NAME = "LightProbe";
	private const string DEBUG_MENU_BOSS_LIFE_NAME = "BossLifeView";

	// プレイヤーの情報
	public PlayerControl m_playerInfo = null;
	/// <summary>
	/// Camera commands are sent only when this field is set.
	/// </summary>
	public CameraControl m_cameraControl = null;
	// オートプレイスタート
	public bool m_autoStart = false;
	// 移動のON/OFF
	public bool m_moveEnable = false;
	// 攻撃のON/OFF
	public bool m_attackEnable = false;
	// サブ攻撃のON/OFF
	public bool m_attackSubEnable = false;
	// 溜め攻撃のON/OFF
	public bool m_attackChargeEnable = false;
	// ジャンプのON/OFF
	public bool m_jumpEnable = false;
	// 攻撃Bのオン/オフ
	public bool m_attackBEnable = false;
	// ステップON/OFF
	public bool m_stepEnable = false;
	// ステップ攻撃について
	public bool m_stepAttackEnable = false;
	// リロードON/OFF
	public bool m_reloadEnable = false;
	// タッチロック有効化
	public bool m_touchLock = false;
	// ロック可能距離
	public float m_lockInterval = 2.0f;
	// 高速制御有効
	public bool m_fastControl = false;

	// コントロールデータ
	PlayerControl.PlayerControlInfo m_playerControlInfo = new PlayerControl.PlayerControlInfo();

	// カメラコントロール
	CameraControl.CameraControlInfo m_cameraControlInfo = new CameraControl.CameraControlInfo();

	// 汎用カウンタ
	float m_timer = 0.0f;

	// トグル用タイマ
	float m_toggleTimer = 0.0f;

	// ステータス
	enum State
	{
		Init = 0,	// 初期化
		Attack,		// 攻撃
		AttackCharge,	// 攻撃溜め
		AttackB,	// 攻撃B
		Step,		// ステップ
		Jump,		// ジャンプ
		Move,		// 移動
		Rotate,		// 回転
		Reload,		// リロード
		Idle,		// 待機
		TouchLock,	// タッチロック
		FastControl,	// 高速制御
	};
	/// <summary>
	/// Setting the state through this property resets m_timer. Each Update method can therefore
	/// compare m_timer with the time spent in its own state.
	/// </summary>
	State state {
		get{ return m_state; }
		set
		{
			m_state = value;
			// ステイトの切り替わりでカウンタ初期化
			m_timer = 0.0f;
		}
	}
	State m_state = State.Init;

	public int	m_stepCount = 0;
	int	m_touchCount = 0;
	int m_fastCount = 0;
	Vector2 m_touchCenter;
	float m_touchSize;

	bool	m_chargeFirst = true;

	bool m_attackBEnd = false;

	int m_moveCount = 0;

	float deltaTime {
		get { return Time.deltaTime; }
	}

	bool b_useLightProbe = true;

	// Use this for initialization
	void Start()
	{
		m_timer = 0.0f;
		// Centre and size of the touch circle that CheckToggle watches.
		m_touchCenter = new Vector2( 1.45f, 0.95f );
		m_touchSize = 0.1f;
		m_toggleTimer = 0.0f;
		m_chargeFirst = true;
		if( DebugMenu.instance != null )
		{
		}
	}

	/// <summary>
	/// Debug menu callback that toggles auto play. From Init it starts the cycle at Attack and
	/// marks the player as auto-played. From any other state it goes back to Init, clears that mark
	/// and leaves any camera lock.
	/// </summary>
	bool DebugStart( int _param /* ignored */, Object _paramObject /* ignored */ )
	{
		if( state != State.Init ){
			state = State.Init;
			m_playerInfo.isDebugAutoPlay = false;
			// ロック中の可能性があるのでロック解除
			if( m_playerInfo.cameraLock.isLock )
			{
				m_playerInfo.cameraLock.ExitLock();
			}
		} else {
			// オートプレイ開始
			state = State.Attack;
			m_playerInfo.isDebugAutoPlay = true;
			Debug.Log( "オートプレイ開始" );
		}

		return	true;
	}

	bool DebugNoDamage( int _param /* ignored */, Object _paramObject /* ignored */ )
	{
		m_playerInfo.debugNoDamage = !m_playerInfo.debugNoDamage;

		return	true;
	}

	bool DebugDie( int _param /* ignored */, Object _paramObject /* ignored */ )
	{
		DebugUtil.LogIxravio( "プレイヤー即死" );
		m_playerInfo.playerLife.Damage( m_playerInfo.playerLife.lifeMax );
		return 	true;
	}

	bool DebugLightProbe( int _param, Object _paramObject )
	{
		if ( null != m_playerInfo &&
			 null != m_playerInfo.m_avatar )
		{
			b_useLightProbe = !b_useLightProbe;
			m_playerInfo.m_avatar.SetUseLightProbes( b_useLightProbe );
		}
		return	true;
	}

	bool DebugBossLifeView( int _param, Object _paramObject )
	{
		BossLifeGauge.SetDebugDisp( true );
		return	true;
	}

	void OnDestroy()
	{
		if( DebugMenu.instance != null )
		{
			DebugUtil.LogIxravio( "Destroy Debug menuItem" );
		}
	}

	/// <summary>
	/// m_toggleTimer grows while the circle is touched or m_autoStart is true, and reaching 1
	/// clears m_autoStart. It adds Time.fixedDeltaTime once per rendered frame, so with a 0.02 step
	/// it takes 50 frames.
	/// </summary>
	void CheckToggle()
	{
		// タッチ確認
		if( InputTouchProxy.instance.IsTouchCircle( m_touchCenter, m_touchSize ) == false &&
			m_autoStart == false )
		{
			m_toggleTimer = 0.0f;
			return;
		}

		// タイマーをカウント
		m_toggleTimer += Time.fixedDeltaTime;
		if( m_toggleTimer >= 1.0f )
		{
			m_toggleTimer = 0.0f;
			m_autoStart = false;
			return;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if( m_playerInfo == null )
		{
			return;
		}

		CheckToggle();

		// タイマーをインクリメント
		m_timer += deltaTime;

		// 要求データクリア
		m_playerControlInfo.Clear();
		m_cameraControlInfo.Clear();

		// プレイヤーが行動不能状態なら何もしない
		if(m_playerInfo.isOverHeat == false){

			// The main cycle is Attack, AttackCharge, AttackB, Step, Idle, Move, TouchLock,
			// Reload, then back to Attack. A state whose enable flag is off moves on in its first
			// frame. Jump goes straight to Attack. While the player is overheated no handler runs,
			// but m_timer keeps growing.
			switch( state )
			{
			case State.Init:
				// 初期化
				UpdateInit();
				break;
			case State.Attack:
				// 攻撃
				UpdateAttack();
				break;
			case State.AttackCharge:
				// 溜め攻撃
				UpdateAttackCharge();
				break;
			case State.AttackB:
				// 攻撃B
				UpdateAttackB();
				break;
			case State.Step:
				// ステップ
				UpdateStep();
				break;
			case State.Idle:
				// 待機
				UpdateIdle();
				break;
			case State.Jump:
				// ジャンプ
				UpdateJump();
				break;
			case State.Move:
				// 移動
				UpdateMove();
				break;
			case State.Rotate:
				// 回転
				UpdateRotate();
				break;
			case State.Reload:
				// リロード
				UpdateReload();
				break;
			case State.TouchLock:
				// タッチロック
				UpdateTouchLock();
				break;
			case State.FastControl:
				// 高速制御
				UpdateFastControl();
				break;
			default:
				break;
			}
		}
		// オートプレイ中でなければ処理しない
		if(state != State.Init)
		{
			// プレイヤーのコントロールを操作する
			m_playerInfo.UpdatePlayerControl( m_playerControlInfo );

			if( m_cameraControl != null )
			{
				m_cameraControl.UpdateCamera( m_cameraControlInfo );
			}
		}
	}

	// 初期化
	void UpdateInit()
	{
		// とくになにもしない
	}

	// 攻撃
	void UpdateAttack()
	{
		// 最大で3秒
		if( m_timer >= 3.0f ||
		    m_attackEnable == false )
		{
			// 次のステイトへ(溜め攻撃)
			state = State.AttackCharge;
			if( m_playerInfo.cameraLock.isLock )
			{
			}
		}
		else
		{
			if( !m_playerInfo.cameraLock.isLock )
			{
			}

			// 攻撃ボタン（左手）
			m_playerControlInfo.attackTrig = true;
			// The left attack is held for up to 3 seconds. From 0.5 seconds on, the right attack
			// is added if m_attackSubEnable is set.
			if( m_timer > 0.5f &&
			    m_attackSubEnable == true )
			{
				// 攻撃ボタン(右手)
				m_playerControlInfo.attackTrig2 = true;
			}
		}
	}

	void UpdateAttackCharge()
	{
		// 最大1秒
		if( m_timer >= 1.0f ||
		    m_attackChargeEnable == false )
		{
			// 次のステイト(攻撃B)へ
			state = State.AttackB;
			m_playerControlInfo.attackTrig = false;
			m_chargeFirst = true;
		}
		else
		{
			// The charge button is pressed only in the first frame, while the left attack is held
			// for up to 1 second. m_chargeFirst is reset on exit so the next cycle presses it
			// again.
			if( m_chargeFirst )
			{
				// 溜め攻撃ボタン
				m_playerControlInfo.attackTrig3 = true;
				m_chargeFirst = false;
			}
			// 攻撃ボタン（左手）
			m_playerControlInfo.attackTrig = true;
		}
	}

	// 攻撃B
	void UpdateAttackB()
	{
		if( m_timer >= 0.4f ||
		    m_attackBEnable == false )
		{
			// 次のステイトへ
			state = State.Step;
			m_attackBEnd = false;
		}
		else
		{
			// 攻撃ボタン（左手）
			m_playerControlInfo.attackTrig = true;
			// The right attack is pressed once, at 0.3 seconds into the 0.4-second window.
			// m_attackBEnd stops it from repeating and is cleared when the state ends.
			if( !m_attackBEnd && m_timer >= 0.3f ){
				m_attackBEnd = true;
				// 攻撃ボタン(右手)
				m_playerControlInfo.attackTrig2 = true;
			}

		}
	}

	// ステップ
	void UpdateStep()
	{
		// 最大0.4秒
		if( m_timer >= 0.4f ||
		    m_stepEnable == false )
		{
			// 次のステイトへ
			state = State.Idle;
			// Advances the step pattern through 0, 1, 2 and back to 0 for the next cycle.
			m_stepCount = ( m_stepCount + 1 ) % 3;

			return;
		}

		if( m_stepAttackEnable == true ){
			// ステップ中に攻撃ボタン押してみる
			m_playerControlInfo.attackTrig2 = true;
		}

		// ステップボタン
		m_playerControlInfo.step = true;

		switch( m_stepCount )
		{
			// 前ステップ
		case 0:
			m_playerControlInfo.moveVec = new Vector2( 1.0f, 0.0f );
			m_playerControlInfo.moveVec = new Vector2( 0.0f, 0.0f );
			break;
			// 後ステップ
		case 1:
			m_playerControlInfo.moveVec = new Vector2( -1.0f, 0.0f );
			m_playerControlInfo.moveVec = new Vector2( 0.0f, 0.0f );
			break;
			// 左、右ステップ
		case 2:
		default:
			m_playerControlInfo.moveVec = new Vector2( 0.0f, -1.0f ).normalized;
			m_playerControlInfo.moveVec = new Vector2( 0.0f, 0.0f );
			break;

		}

		// The step keeps the player's current facing.
		m_playerControlInfo.direction = m_playerInfo.direction;
	}

	// 待機
	void UpdateIdle()
	{
		// Waits 1.5 seconds without input, then moves on to Move.
		if( m_timer >= 1.5f)
		{
			// 次のステイトへ
			state = State.Move;
		}
		else
		{
			// 何もしない
		}
	}

	// ジャンプ
	void UpdateJump()
	{
		// 次のステイトへ
		state = State.Attack;
	}

	// 移動
	void UpdateMove()
	{
		// 最大で3秒
		if( m_timer >= 3.0f ||
		    m_moveEnable == false )
		{
			// 次のステイトへ
			state = State.TouchLock;
			m_touchCount = 0;
			// m_moveCount picks the next Move's heading from +Z, +X, -Z and -X in turn. The
			// movement input below is still applied in this exit frame.
			m_moveCount = ( m_moveCount + 1 ) % 4;
		}

		m_playerControlInfo.moveVec = new Vector2( 0.0f, 1.0f );
		m_cameraControlInfo.Set( Vector2.zero, 10.0f, false, Vector2.zero );

		switch( m_moveCount )
		{
		case 0:
			m_playerControlInfo.direction = new Vector3( 0, 0, 1 );
			break;
		case 1:
			m_playerControlInfo.direction = new Vector3( 1, 0, 0 );
			break;
		case 2:
			m_playerControlInfo.direction = new Vector3( 0, 0, -1 );
			break;
		case 3:
		default:
			m_playerControlInfo.direction = new Vector3( -1, 0, 0 );
			break;
		}
	}

	// 回転
	void UpdateRotate()
	{
	}

	// タッチロック
	void UpdateTouchLock()
	{
		// The touch lock lasts at most 4 seconds, after which the cycle goes on to Reload.
		if( m_touchLock == false || m_timer >= 4.0f )
		{
			// 次の状態へ
			state = State.Reload;
			m_touchCount = 0;

			return;
		}

		// タッチロック
		StageStatic	stage = StageStatic.instance;
		CameraLockObject lockObject = null;

		if( stage == null )
		{
			return;
		}

		// Takes the first non-null lock object of the Enemy type in the stage's collection.
		foreach( CameraLockObject obj in stage.lockObjCollection )
		{
			if( obj == null )
			{
				continue;
			}

			if( obj.type != CameraLockObject.Type.Enemy )
			{
				continue;
			}

			lockObject = obj;
			break;
		}

		if( lockObject != null )
		{
			m_playerControlInfo.moveVec = new Vector2( 0.0f, 1.0f );
			// Points the player toward the target. A zero vector is left as it is.
			Vector3	dir = lockObject.attachTransform.position - m_playerInfo.attachTransform.position;
			if( dir != Vector3.zero )
			{
				dir = dir.normalized;
			}
			m_playerControlInfo.direction = dir;
		}

		// The lock target is sent in the first frame, then once more when m_timer reaches
		// m_lockInterval. With the default of 2, that is at 0 seconds and 2 seconds. If no enemy
		// was found, null is sent and the count still advances.
		switch( m_touchCount )
		{
		case 0:
			m_playerControlInfo.lockonTarget = lockObject;
			m_touchCount++;
			break;
		case 1:
			if( m_timer >= m_lockInterval ){
				m_playerControlInfo.lockonTarget = lockObject;
				m_touchCount++;
				DebugUtil.LogIxravio( "2回目ロック" );
			}
			break;
		}
	}

	// リロード
	void UpdateReload()
	{
		// 最大4秒
		if( m_reloadEnable == false ||
		    m_timer >= 4.0f )
		{
			// 次のステイトへ
			state = State.Attack;
		}

		// リロードボタン
		m_playerControlInfo.reload = true;
	}

	// 高速制御
	void UpdateFastControl()
	{
		// This state writes m_state directly instead of using the property, so m_timer is not
		// reset by these transitions.
		if( m_fastControl == false )
		{
			m_fastCount = 0;
			m_state = State.Attack;
			return;
		}

		// オートプレイだとボタンを押し続けられなくて
		// 普通に攻撃するだけだと、60FPSのデータは再現できない
		// そのため、すこしボタンをおしてから開放するようにして
		// 30FPSの作りを再現する
		switch( m_fastCount )
		{
		case 0:
			// 攻撃ボタン(左)
			m_playerControlInfo.attackTrig = true;
			break;
		case 1:
			// 攻撃ボタン(左)
			m_playerControlInfo.attackTrig = true;
			break;
		case 2:
			// 攻撃ボタン離す
			break;
		case 3:
			// 攻撃ボタン離す
			break;
		case 4:
			// 攻撃ボタン離す
			break;
		case 5:
			// 攻撃ボタン離す
			break;
		case 6:
			// 攻撃ボタン離す
			break;
		default:
			// 攻撃ボタン離す
			m_fastCount = 0;
			m_state = State.Move;
			return;
		}

		m_fastCount++;
	}
}
