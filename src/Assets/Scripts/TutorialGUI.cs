/*
 * Drives the tutorial's on-screen hint sprites through a per-frame state machine: Init waits for
 * StageStatic and a local player, WaitTitle and WaitMiniTitle spawn the two title prefabs after
 * their delays, and Main then updates every hint sprite each frame. The two wait states share
 * m_timer, which is reset on each transition. Other scripts reach the component through instance
 * and call StartWeaponChangeSprite or StartArrowSprite, which only set countdown timers that
 * UpdateMain consumes.
 */
using UnityEngine;

public sealed class TutorialGUI : MonoBehaviour	// class TutorialGUI
{
	/// <summary>
	/// 状態.
	/// </summary>
	private enum State
	{
		/// <summary>
		/// 初期化.
		/// </summary>
		Init,
		/// <summary>
		/// タイトル表示を待つ.
		/// </summary>
		WaitTitle,
		/// <summary>
		/// ミニタイトル表示を待つ.
		/// </summary>
		WaitMiniTitle,
		/// <summary>
		/// メイン.
		/// </summary>
		Main,
	}

	/// <summary>
	/// 武器変更したらこの時間表示する
	/// </summary>
	public float m_weaponChangeDispTime = 0.5f;

	/// <summary>
	/// 開始タイトル.
	/// </summary>
	public UnityEngine.Object	m_startTitlePrefab;
	/// <summary>
	/// 開始ミニタイトル.
	/// </summary>
	public UnityEngine.Object	m_startMiniTitlePrefab;

	/// <summary>
	/// タイトル表示する時間.
	/// </summary>
	public float	m_titleWaitTime = 1.5f;
	/// <summary>
	/// ミニタイトル表示する時間.
	/// </summary>
	public float	m_miniTitleWaitTime = 0.5f;

	/// <summary>
	/// 移動スプライト
	/// </summary>
	public SpriteObject		m_moveSprite;
	/// <summary>
	/// 攻撃スプライト
	/// </summary>
	public SpriteObject		m_attackSprite;
	/// <summary>
	/// リロードスプライト
	/// </summary>
	public SpriteObject		m_reloadSprite;
	/// <summary>
	/// 武器切り替えスプライト
	/// </summary>
	public SpriteObject		m_weaponChangeSprite;
	/// <summary>
	/// ステップスプライト
	/// </summary>
	public SpriteObject		m_stepSprite;
	/// <summary>
	/// バーストスプライト
	/// </summary>
	public SpriteObject		m_burstSprite;
	/// <summary>
	/// チャージスプライト
	/// </summary>
	public SpriteObject		m_chargeSprite;
	/// <summary>
	/// オーバーブーストスプライト.
	/// </summary>
	public SpriteObject			m_overBoostSprite;


	/// <summary>
	/// 移動スプライトを表示する時間
	/// </summary>
	public float	m_moveSpriteDispTime = 3.0f;

	/// <summary>
	/// プレイヤー
	/// </summary>
	private PlayerControl	m_player;

	/// <summary>
	/// 状態.
	/// </summary>
	private State			m_state;

	/// <summary>
	/// Both countdowns are set from outside, decremented in UpdateMain and clamped at 0.
	/// </summary>
	private float m_weaponChangeSpriteTimer = 0.0f;	//武器切り替えスプライトの残り時間
	private float m_stepSpriteTimer = 0.0f;	//ステップスプライトの残り時間
	private float m_timer = 0.0f;	//状態タイマー(汎用)
	/// <summary>
	/// Counts up from entering Main and is compared against m_moveSpriteDispTime, the same limit as
	/// the move sprite, so with 3.0 both sprites show for the first 3 seconds.
	/// </summary>
	private float m_timerAttackr = 0.0f;
	private float m_timerMove = 0.0f;

	private static TutorialGUI s_instance = null;

	/// <summary>
	/// インスタンスを呼ぶ
	/// </summary>
	public static TutorialGUI instance
	{
		// Lazily finds a TutorialGUI in the scene, or creates a new GameObject with one, so
		// callers never receive null.
		get {
			if ( s_instance == null )
			{
				if ( s_instance == null )
				{
					s_instance = FindObjectOfType(typeof(TutorialGUI)) as TutorialGUI;
				}
			
				if ( s_instance == null )
				{
					GameObject obj = new GameObject("TutorialGUI");
					s_instance = obj.AddComponent(typeof(TutorialGUI)) as TutorialGUI;
				}
			}
			return s_instance;
		}
	}

	/// <summary>
	/// 武器切り替えスプライトを表示させる
	/// </summary>
	public void StartWeaponChangeSprite()
	{
		// Restarts the countdown at full length. TutorialFlowWeaponChange calls this every frame
		// while it waits, so the sprite stays up until 0.5 s after the last call.
		m_weaponChangeSpriteTimer = m_weaponChangeDispTime;
	}

	/// <summary>
	/// ステップスプライトを表示させる
	/// </summary>
	public void StartArrowSprite( float _time )
	{
		// TutorialTarget calls this with 1 s on each attack attempt.
		m_stepSpriteTimer = _time;
	}

	//とりあえず静的参照だけしとくか
	private void Awake () 
	{
		// The first instance wins; a later duplicate destroys its whole GameObject.
		if ( s_instance != null )
		{
			//すでにあったら自身が消える
			Destroy( gameObject );
			
			return;
		}
		
		s_instance = this;
	}

	private void SetVisible( SpriteObject _sprite, bool _visible )
	{
		if ( _sprite != null )
		{
			_sprite.visible = _visible;
		}
	}

	private void Start()
	{
		if ( m_weaponChangeSprite != null )
		{
			m_weaponChangeSprite.visible = false;
		}

		// Hides every assigned sprite so none show before the Main state takes over; null slots
		// are skipped.
		SetVisible( m_moveSprite,   false );
		SetVisible( m_attackSprite, false );
		SetVisible( m_reloadSprite, false );
		SetVisible( m_weaponChangeSprite, false );
		SetVisible( m_stepSprite, false );
		SetVisible( m_burstSprite, false );
		SetVisible( m_chargeSprite, false );
		SetVisible( m_overBoostSprite, false );
	}

	private void Update()
	{
		switch( m_state )
		{
		case State.Init : UpdateInit(); break;
		case State.WaitTitle : UpdateWaitTitle(); break;
		case State.WaitMiniTitle : UpdateWaitMiniTitle(); break;
		case State.Main : UpdateMain();break;
		}
	}

	private void UpdateInit()
	{
		StageStatic stageStatic = StageStatic.instance;
		if ( stageStatic == null )
		{
			return;
		}

		// Stays in Init until a local player exists; m_player is cached here for UpdateReload and
		// UpdateOverBoost.
		foreach ( PlayerControl player in stageStatic.playerCollection )
		{
			if ( player.isLocalPlayer )
			{
				m_player = player;

				m_state = State.WaitTitle;

				break;
			}
		}
	}

	/// <summary>
	/// タイトル表示を待つ
	/// </summary>
	private void UpdateWaitTitle()
	{
		// Example: with m_titleWaitTime 1.5, the title spawns on the first frame where accumulated
		// time reaches 1.5 s, and the mini title follows 0.5 s after that.
		m_timer += Time.deltaTime;
		if ( m_timer < m_titleWaitTime )
		{
			return;
		}

		if ( m_startTitlePrefab != null )
		{
			Instantiate( m_startTitlePrefab );
		}

		m_state = State.WaitMiniTitle;

		// Reset so the mini-title delay is counted from this moment, not from Init.
		m_timer = 0.0f;
	}

	private void UpdateWaitMiniTitle()
	{
		m_timer += Time.deltaTime;
		if ( m_timer < m_miniTitleWaitTime )
		{
			return;
		}

		if ( m_startMiniTitlePrefab != null )
		{
			Instantiate( m_startMiniTitlePrefab );
		}

		m_state = State.Main;

		m_timer = 0.0f;
	}

	/// <summary>
	/// メインフェーズ
	/// </summary>
	private void UpdateMain()
	{
		// Every sprite is recomputed each frame, so its visibility always reflects the current
		// timers and player state.
		UpdateMove();
		UpdateAttack();
		UpdateReload();
		UpdateWeaponChange();
		UpdateStep();
		UpdateBurst();
		UpdateCharge();
		UpdateOverBoost();
	}

	/// <summary>
	/// 移動スプライト
	/// </summary>
	private void UpdateMove()
	{
		m_timerMove += Time.deltaTime;
		SetVisible( m_moveSprite, m_timerMove < m_moveSpriteDispTime );
	}

	/// <summary>
	/// 攻撃スプライト
	/// </summary>
	private void UpdateAttack()
	{
		m_timerAttackr += Time.deltaTime;
		SetVisible( m_attackSprite, m_timerAttackr < m_moveSpriteDispTime );
	}

	/// <summary>
	/// リロードスプライト
	/// </summary>
	private void UpdateReload()
	{
		if ( m_reloadSprite == null )
		{
			return;
		}

		// Mirrors the player's reload alert each frame, with no timer.
		m_reloadSprite.visible = m_player.needReloadAlert;
	}

	/// <summary>
	/// 武器変更スプライト
	/// </summary>
	private void UpdateWeaponChange()
	{
		if ( m_weaponChangeSprite == null )
		{
			return;
		}

		m_weaponChangeSpriteTimer -= Time.deltaTime;
		// Clamping at 0 keeps the timer from drifting negative, so the next Start call gives the
		// full duration.
		if ( m_weaponChangeSpriteTimer <= 0.0f )
		{
			//一定時間たったので表示を消しておく
			m_weaponChangeSpriteTimer = 0.0f;
			m_weaponChangeSprite.visible = false;
		}
		else
		{
			m_weaponChangeSprite.visible = true;
		}
	}

	/// <summary>
	/// ステップスプライト
	/// </summary>
	private void UpdateStep()
	{
		if ( m_stepSprite == null )
		{
			return;
		}

		m_stepSpriteTimer -= Time.deltaTime;
		if ( m_stepSpriteTimer <= 0.0f )
		{
			//一定時間たったので表示を消しておく
			m_stepSpriteTimer = 0.0f;
			m_stepSprite.visible = false;
		}
		else
		{
			m_stepSprite.visible = true;
		}
	}

	/// <summary>
	/// バーストスプライト
	/// </summary>
	private void UpdateBurst()
	{
		if ( m_burstSprite == null )
		{
			return;
		}

		// Burst is tied to ACT2 and charge to ACT3.
		UpdateBurstOrCharge( m_burstSprite, WeaponData.ActionType.ACT2 );
	}

	/// <summary>
	/// チャージスプライト
	/// </summary>
	private void UpdateCharge()
	{
		if ( m_chargeSprite == null )
		{
			return;
		}

		UpdateBurstOrCharge( m_chargeSprite, WeaponData.ActionType.ACT3 );
	}

	/// <summary>
	/// オーバーブーストスプライト.
	/// </summary>
	private void UpdateOverBoost()
	{
		if ( m_overBoostSprite == null )
		{
			return;
		}
		
		// Visible while the player's overBoost.boostTime is zero or below, hidden otherwise.
		if ( m_player.overBoost.boostTime <= 0.0f )
		{
			m_overBoostSprite.visible = true;
		}
		else
		{
			m_overBoostSprite.visible = false;
		}
	}

	/// <summary>
	/// バースト、チャージ共通処理
	/// </summary>
	/// <param name="_sprite">更新するスプライト</param>
	/// <param name="_type">攻撃タイプ</param>
	private void UpdateBurstOrCharge( SpriteObject _sprite, WeaponData.ActionType _type )
	{
		if ( _sprite == null )
		{
			return;
		}

		// Hidden first, so any early return below leaves the sprite hidden.
		_sprite.visible = false;

		// Reads the local player from StageStatic on every call rather than using the cached
		// m_player.
		PlayerControl player = StageStatic.instance.GetLocalPlayer();
		PlayerWeapon weapon = player.weaponManager.activeWeapon;

		if ( weapon == null )
		{
			return;
		}

		PlayerWeaponSingle weaponSingle = weapon.GetWeaponSingle( _type );

		if ( weaponSingle == null )
		{
			return;
		}

		// Shown only while the active weapon's action of this type reports canFire.
		if ( weaponSingle.canFire )
		{
			_sprite.visible = true;
		}
	}
}
