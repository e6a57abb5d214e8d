using UnityEngine;

/// <summary>
/// 迫撃砲
/// </summary>
public class boss05Mortar : MonoBehaviour {

	private const float	CHANGE_INTERVAL	= 0.5f;		// 場所切替クールタイム
	private const int	MAX_SHOT		= 5;		// 最大発射回数

	/// <summary>ステート列挙</summary>
	private enum State {
		Wait = 0,	// 待機
		Fire,		// 発射中
		End,		// 終了
	}

	public boss05MortarAttack	m_attack		= null;		// 攻撃

	private Transform			m_Transform		= null;		// トランスフォーム
	private State				m_state			= new State();	// ステート

	private WeaponParam			m_param			= null;		// 発射攻撃パラメータ
	private Transform			m_target		= null;		// ターゲットトランスフォーム
	private float				m_time			= 0.0f;		// 経過時間
	private float				m_fire_time		= 0.0f;		// 発射までの時間
	private float				m_change_time	= 0.0f;		// 場所変更クールタイム
	private float				m_interval		= 0.0f;		// 着弾ごとの間隔
	private int					m_cnt			= 0;		// 着弾回数
	private bool				m_isBomb1		= true;		// 爆弾１か

	/// <summary>初期化</summary>
	public void Init( WeaponParam _param , Transform _target , int _attackNo ) {
		// 攻撃パラメータ格納
		m_param		= _param;
		m_target	= _target;
		
		// Y座標最大値へ設定
		if ( m_target != null ) {
			// Height 100 above the target. The same height is reused on every relocation below.
			this.gameObject.transform.position = new Vector3( m_target.position.x , 100.0f , m_target.position.z );
		}

		if ( m_param != null ) {
			// 待機時間設定
			m_fire_time = m_param.lockOnTime;
		}

		// Attack number 5 selects a single Bomb1 shot; any other number uses repeated Bomb2.
		m_isBomb1 = ( _attackNo == 5 );
	}
	
	/// <summary>
	/// Start is called just before any of the
	/// Update methods is called the first time.
	/// </summary>
	void Start() {
		// m_Transform is set only here, so Init, which can run before Start, uses
		// gameObject.transform directly.
		m_Transform = transform;
	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	void Update() {
		// ステートごとに処理の分岐
		switch( m_state ) {
			case State.Wait:
				StateWait();	// 待機ステート
				break;
			case State.Fire:
				StateFire();	// 発射中ステート
				break;
			case State.End:
				StateEnd();		// 終了ステート
				break;
		}
	}

	/// <summary>待機状態</summary>
	private void StateWait() {
		m_time += Time.deltaTime;

		// 移動後、待機時間が経過
		if ( m_time > m_fire_time ) {
			// Fires after lockOnTime has passed; without parameters that wait is 0.
			m_time = 0.0f;

			// 爆弾１の場合
			if ( m_isBomb1 ) {
				// 終了状態へ移行
				m_state = State.End;

				// Y座標最大値へ設定
				m_Transform.position = new Vector3( m_target.position.x , 100.0f , m_target.position.z );
				
				// 攻撃開始
				if ( m_attack != null ) {
					m_attack.AttackStart( (int)boss05MortarAttack.AttackType.Bomb1 );
				}
			}
			// 爆弾２の場合
			else {
				// Without Bomb2 parameters nothing fires and the mortar goes straight to End.
				WeaponParam param = m_attack.GetParam( (int)boss05MortarAttack.AttackParamIndex.DinoBomb2 );
				if ( param != null ) {
					// 発射間隔取得
					m_interval = param.attackInterval;

					// 発射状態へ移行
					m_state = State.Fire;

					// Y座標最大値へ設定
					m_Transform.position = new Vector3( m_target.position.x , 100.0f , m_target.position.z );

					// 攻撃開始
					if ( m_attack != null ) {
						m_attack.AttackStart( (int)boss05MortarAttack.AttackType.Bomb2 );
					}
				}
				else {
					// 終了状態へ移行
					m_state = State.End;
				}
			}
		}
	}
	
	/// <summary>発射状態</summary>
	private void StateFire() {
		m_time			+= Time.deltaTime;
		m_change_time	+= Time.deltaTime;

		// クールタイム経過
		if ( m_change_time > CHANGE_INTERVAL ) {
			// Every CHANGE_INTERVAL (0.5 s) the mortar re-centres on the target's current x and z.
			m_change_time = 0.0f;
			// Y座標最大値へ設定
			m_Transform.position = new Vector3( m_target.position.x , 100.0f , m_target.position.z );
		}
					
		// 時間が発射間隔を超えたら
		if ( m_time > m_interval ) {
			m_time = 0.0f;

			// Counts intervals: MAX_SHOT 5 with an interval of 0.4 gives about 2 s in Fire before
			// End.
			m_cnt ++;
			// 最大発射回数を超えたら終了
			if ( m_cnt >= MAX_SHOT ) {
				m_state = State.End;
			}
		}
	}

	/// <summary>終了状態</summary>
	private void StateEnd() {
		m_time += Time.deltaTime;
		// 経過時間を超えたら削除
		if ( m_time > 0.5f ) {
			// Removed 0.5 s after entering End; m_time was zeroed just before every switch to End.
			Destroy( this.gameObject );
		}
	}
}
