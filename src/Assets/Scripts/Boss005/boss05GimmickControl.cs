/*
 * Runs a destructible gimmick with a life count. In the Idle state, hits lower its life. At zero
 * it plays a sound and effects, removes its lock, enables its hit triggers and enters Stop for 60
 * seconds, then restores life and returns to Idle. Every frame after the state step, the centre
 * rotation speed ramps down or up over 2 seconds, and the cylinder, frame and player collider sink
 * or rise 65 units over 2 seconds while the shadow shrinks. In the lobby, damage is counted for
 * Damage to read and clear, and life comes from SetRecvInfo.
 */
using UnityEngine;

/// <summary>
/// ギミック処理
/// </summary>
public class boss05GimmickControl : MonoBehaviour {

	// 定数定義 ---------------------------------
	private const float	STOP_TIME	= 60.0f;	// 停止時間

	/// <summary>
	/// Seconds for the rotation speed to ramp fully between 0 and its maximum.
	/// </summary>
	private const float ROTATE_TIME	= 2.0f;

	/// <summary>
	/// Seconds for a full lowering or raising. MOVE_POS_Y is the drop in world Y, MOVE_SCALE is
	/// subtracted from the shadow's X and Z scale, and MOVE_EFF_TIME is the gap between smoke
	/// spawns.
	/// </summary>
	private const float	MOVE_TIME	= 2.0f;
	private const float MOVE_POS_Y	= 65.0f;
	private const float MOVE_SCALE	= 0.8f;
	private const float MOVE_EFF_TIME = 1.0f;

	// モデルパス
	private const string MODEL_PATH = "Model/Boss/Boss005/bind_large";
	// エフェクトのパス
	private const string FINISH_BOMB_EFFECT_PATH	= "Effect/Boss/Boss003/efe_bs003_plzm_explosion";
	private const string FINISH_EFFECT_PATH			= "Effect/Boss/BossCommon/efe_black_smoke_a";
	private const string MOVE_EFFECT_PATH			= "Effect/Boss/BossCommon/efe_bs_smoke_b03";

	// フィールドパラメータ ---------------------
	// ロック
	public BossCreateLockObj m_CreateLockObj = null;

	// プレイヤー当たり判定の高さ取得用
	public Transform m_PlayerHitCollider = null;

	// マップ当たり判定
	public GameObject m_MapHitObj = null;

	/// <summary>
	/// Triggers switched on when life runs out; each turns itself off after its own active time.
	/// </summary>
	public boss05GimmickHitTrgger[] m_HitColliders;
	
	private Transform			m_Transform			= null;
	private GameObject			m_Model				= null;

	private CollectNode			m_ModelNode			= null;
	private GameObject			m_FinishBombEffectPrefab	= null;
	private GameObject			m_FinishEffectPrefab		= null;
	private GameObject			m_FinishEffectObj			= null;

	/// <summary>
	/// A new enum value is 0, so the gimmick starts in Idle.
	/// </summary>
	private State				m_state				= new State();

	private bool				m_gimmick_end		= false;	
	private int					m_no				= 0;

	private int					m_Life				= 0;
	/// <summary>
	/// Default maximum; SetRecvInfo may replace it once in the lobby.
	/// </summary>
	private int					m_MaxLife			= 5;
	
	private bool				m_isSetup			= false;
	private float				m_stop_time			= 0.0f;
	private boss05Collection	m_collection		= null;

	private RotateObject		m_rotate_control	= null;		// ローテーション制御
	private float				m_rotate_time		= 0.0f;		// ローテーション時間
	/// <summary>
	/// Filled in Awake from the RotateObject's configured speed and used as the top of the speed
	/// ramp.
	/// </summary>
	private float				m_rotate_MaxSpeed	= 0.0f;		// 最大スピード
	
	/// <summary>
	/// Three entries: centre cylinder, main frame and the player hit collider. Any null entry is
	/// skipped when reading or moving.
	/// </summary>
	private Transform[]			m_move_obj			= null;		// 制御オブジェクト
	private float[]				m_move_init_y		= null;		// 初期座標Y
	private float				m_move_time			= 0.0f;		// 移動時間
	private Transform			m_shadow_obj		= null;		// 影オブジェクト
	private Vector3				m_init_scale		= Vector3.zero;	// スケール初期値

	private GameObject			m_effect_prefab		= null;		// エフェクト
	private float				m_move_eff_time		= 0.0f;		// エフェクト間隔
	
	private OnlineBehaviour		m_onlineBehaviour	= null;		// オンライン
	/// <summary>
	/// Hits counted in the lobby instead of lowering Life; read and cleared through Damage.
	/// </summary>
	private int		m_damage			= 0;		// ロビーダメージ

	/// <summary>ステート列挙</summary>
	private enum State {
		Idle = 0,
		Stop,
	}

	/// <summary>終了フラグ</summary>
	public bool isEnd {
		get {
			return m_gimmick_end;
		}
	}
	
	public int No {
		get {
			return m_no;
		}
		set {
			m_no = value;
		}
	}

	public int Life {
		get {
			return m_Life;
		}
		set {
			m_Life = value;
		}
	}
	
	/// <summary>
	/// Read-and-clear: after two lobby hits, the first read returns 2 and the next returns 0.
	/// </summary>
	public int Damage {
		get {
			int damage = m_damage;
			m_damage = 0;
			return damage;
		}
	}

	private bool isLobby {
		get {
			return BossUtil.isLobby( m_onlineBehaviour );
		}
	}

	private bool isStopState {
		get {
			return m_state == State.Stop;
		}
	}

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	void Awake()
	{
		// モデル生成
		m_Transform	= transform;
		// The model is built as a child of this transform, and its nodes are looked up through
		// CollectNode.
		m_Model		= ResourceLoadUtil.Create( MODEL_PATH , m_Transform, true );

		m_FinishBombEffectPrefab	= ResourceLoadUtil.Load( FINISH_BOMB_EFFECT_PATH );
		m_FinishEffectPrefab		= ResourceLoadUtil.Load( FINISH_EFFECT_PATH );

		m_ModelNode = new CollectNode( m_Model );

		// ローテーション設置
		GameObject rotNode = m_ModelNode.GetNode( "center_cylinder" );
		m_rotate_control = rotNode.GetComponent<RotateObject>();
		if ( m_rotate_control != null ) {
			// The current speed becomes the maximum; RotateControl overwrites rotateSpeed_y every
			// frame after this.
			m_rotate_MaxSpeed = m_rotate_control.rotateSpeed_y;
		}

		// 移動オブジェクト設定
		m_move_obj = new Transform[3];
		m_move_init_y = new float[3];
		m_move_obj[0] = m_ModelNode.GetNodeTransform( "center_cylinder" );
		m_move_obj[1] = m_ModelNode.GetNodeTransform( "main_frame" );
		// The player hit collider is moved with the model so its height follows the gimmick.
		m_move_obj[2] = m_PlayerHitCollider;

		// Starting at MOVE_TIME means the objects begin fully raised at their recorded Y.
		m_move_time = MOVE_TIME;

		// 移動オブジェクト初期座標
		for ( int i=0; i<m_move_obj.Length; i++ ) {
            if ( m_move_obj[ i ] != null ) {
				// World Y is recorded here as the raised position; lowered Y is this minus
				// MOVE_POS_Y.
				m_move_init_y[ i ] = m_move_obj[ i ].position.y;
			}
		}

		m_shadow_obj = m_ModelNode.GetNodeTransform("bind_kage");
		if ( m_shadow_obj != null ) {
			// The initial shadow scale is the full size restored when raised.
			m_init_scale = m_shadow_obj.localScale;
		}
		
		// エフェクト
		m_effect_prefab = ResourceLoadUtil.Load( MOVE_EFFECT_PATH );
	}
	
	/// <summary>
	/// Start is called just before any of the
	/// Update methods is called the first time.
	/// </summary>
	void Start()
	{
		m_collection = boss05Collection.instance;

		// 初期値格納
		m_Life = m_MaxLife;
		
		// オンライン
		GameObject objCOMM = GameObject.Find( "COMMObject" );
        if ( objCOMM != null ) {
            m_onlineBehaviour = objCOMM.GetComponent<OnlineBehaviour>();
        }

		// 当たり判定無効
		ColliderDeactive();
		if ( m_CreateLockObj != null ) {
			m_CreateLockObj.Create( false, false );
		}
	}
	
	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	void Update()
	{
		// Retried each frame in case the instance was not available in Start.
		if ( m_collection == null ) {
			m_collection = boss05Collection.instance;
		}

		// ステートごとに処理の分岐
		switch( m_state ) {
			case State.Idle:
				StateIdle();
				break;
			case State.Stop:
				StateStop();
				break;
		}
		
		// ローテーション更新
		RotateControl();
		// 上下移動
		GimmickControl();
	}

	/// <summary>待機ステート</summary>
	private void StateIdle() {
		// ライフゼロになったら
		if ( m_Life <= 0 ) {
			// SE再生
			SoundManager.instance.Play3D( SoundID.SE_167_ChemicalTank + m_no , m_Transform.position );

			// ロック削除
			if ( m_CreateLockObj != null ) {
				m_CreateLockObj.Delete();
			}

			// 爆発エフェクト
			PrefabCreate.Create( m_FinishBombEffectPrefab , m_Transform, false );
			// 回転エフェクト
			m_FinishEffectObj = PrefabCreate.Create( m_FinishEffectPrefab , m_Transform, true );
			// 足元位置に合わせるためオフセット値を加算
			if ( m_FinishEffectObj != null ) {
				// The effect is raised 20 units after creation.
				m_FinishEffectObj.transform.position += new Vector3( 0, 20.0f, 0 );
			}

			// 当たり判定有効
			ColliderActive();

			// Cleared so StateStop starts counting from zero.
			m_stop_time = 0.0f;
			// 停止ステートへ
			m_state = State.Stop;
		}
	}

	/// <summary>停止ステート</summary>
	private void StateStop() {
		// ロビー処理
		if ( isLobby ) {
			// In the lobby, Life above zero, set through SetRecvInfo, makes m_stop_time exceed
			// STOP_TIME, so the gimmick leaves Stop on this same frame.
			if ( m_Life > 0 ) {
				m_stop_time = STOP_TIME + Time.deltaTime;
			}
		}
		else {
			m_stop_time += Time.deltaTime;
		}

		// 経過時間が停止秒数を超えたら
		if ( m_stop_time > STOP_TIME ) {
			// エフェクト削除
			Destroy( m_FinishEffectObj );

			// ロック生成
			if ( m_CreateLockObj != null ) {
				m_CreateLockObj.Create( false, false );
			}

			// 当たり判定無効
			ColliderDeactive();

			// ライフ再設定
			m_Life = m_MaxLife;
			m_state = State.Idle;
		}
	}

	/// <summary>当たり判定有効化</summary>
	private void ColliderActive() {
		foreach( boss05GimmickHitTrgger hit in m_HitColliders ) {
			if ( hit != null ) {
				hit.Activate();
			}
		}
	}

	/// <summary>当たり判定無効化</summary>
	private void ColliderDeactive() {
		foreach( boss05GimmickHitTrgger hit in m_HitColliders ) {
			if ( hit != null ) {
				hit.Deactivate();
			}
		}
	}

	/// <summary>ローテーション制御</summary>
	private void RotateControl() {
		// Idle pushes the timer up and Stop pulls it down, so the speed ramps rather than jumps.
		if ( m_state == State.Idle ) {
			m_rotate_time += Time.deltaTime;
		}
		else if ( m_state == State.Stop ) {
			m_rotate_time -= Time.deltaTime;
		}
		
		if ( m_rotate_control != null ) {
			m_rotate_time = Mathf.Clamp( m_rotate_time , 0.0f , ROTATE_TIME );
			// The timer is mapped to a 0..1 fraction: with m_rotate_time 1.0 and ROTATE_TIME 2.0,
			// the speed becomes half the maximum.
			float temp = Mathf.InverseLerp( 0.0f , ROTATE_TIME , m_rotate_time );
			m_rotate_control.rotateSpeed_y = Mathf.Lerp( 0.0f , m_rotate_MaxSpeed , temp );
		}
	}

	/// <summary>ギミックの移動</summary>
	private void GimmickControl() {
		if ( m_state == State.Idle ) {
			m_move_time += Time.deltaTime;
		}
		else if ( m_state == State.Stop ) {
			m_move_time -= Time.deltaTime;
		}
		// Clamping keeps the timer in 0..2, so reversing state mid-move continues from the current
		// height.
		m_move_time = Mathf.Clamp( m_move_time , 0.0f , MOVE_TIME );
		float temp = Mathf.InverseLerp( 0.0f , MOVE_TIME , m_move_time );

		for( int i=0; i<m_move_obj.Length; i++ ) {
			// オブジェクト移動
			if ( m_move_obj[i] != null ) {
				// Example: with m_move_time 0.5 the fraction is 0.25, giving Y = init - 65 + 0.25
				// * 65 = init - 48.75.
				float newY = Mathf.Lerp( m_move_init_y[i] - MOVE_POS_Y , m_move_init_y[i] , temp );
				Vector3 pos = m_move_obj[i].position;
				m_move_obj[i].position = new Vector3( pos.x , newY , pos.z );
			}
		}
				
		// 影オブジェクト縮小
		if ( m_shadow_obj != null ) {
			float newX = Mathf.Lerp( m_init_scale.x - MOVE_SCALE , m_init_scale.x , temp );
			float newZ = Mathf.Lerp( m_init_scale.z - MOVE_SCALE , m_init_scale.z , temp );
			m_shadow_obj.localScale = new Vector3( newX , m_init_scale.y , newZ );
		}

		// エフェクト
		if ( m_effect_prefab != null ) {
			// エフェクト生成
			if ( ( m_move_time > 0 ) && ( m_move_time < MOVE_TIME ) ) {
				m_move_eff_time -= Time.deltaTime;
				if ( m_move_eff_time <= 0 ) {
					m_move_eff_time = MOVE_EFF_TIME;
					PrefabCreate.Create( m_effect_prefab , m_Transform, false );
				}
			}
			else {
				m_move_eff_time = 0;
			}
		}

		// マップ当たり判定
		if ( m_MapHitObj != null ) {
			// 下がったら当たり判定切り替え
			if ( m_move_time < MOVE_TIME ) {
				m_MapHitObj.active = false;
			}
			else {
				m_MapHitObj.active = true;
			}
		}
	}

	private void ApplyDamage( ShotHitInfo _shotInfo ) {
		// Hits count only in Idle; during Stop they are ignored.
		if ( m_state == State.Idle ) {
			if ( isLobby ) {
				// ロビー
				if ( !isStopState ) {
					m_damage ++;
				}
			}
			else {
				m_Life--;
			}
		}
	}

	public void SetRecvInfo( BossUnqDinoRecv.DinoGimmickRecvInfo _info ) {
		if ( isLobby ) {
			int mhp = _info.mhp;
			int hp	= _info.hp;

			m_Life = hp;

			// On the first lobby info with a positive mhp that differs from the current maximum,
			// the maximum is adopted and Life is set to mhp, overriding hp. For example, mhp 8
			// with hp 3 gives Life 8. Later calls copy only hp.
			if ( ( mhp > 0 ) && ( m_MaxLife != mhp ) && !m_isSetup ) {
				m_isSetup = true;

				m_Life = m_MaxLife = mhp;
			}
		}
	}
}
