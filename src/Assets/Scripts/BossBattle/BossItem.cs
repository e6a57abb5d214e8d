/*
 * A boss item pickup with two states. In Idle it travels by the vector set through SetMoveVector,
 * falls under the stage gravity, and slides to a stop on the ground plane at y 0. It disappears
 * with a lost effect once m_destroyTime passes. OnItemCatch switches it to Catch: it then homes in
 * on the catcher at m_moveSpeed, and within m_getDistance it calls OnItemGet on the catcher and
 * destroys itself. Awake loads the lost effect and creates the model chosen by m_modelType under
 * this transform.
 */
using UnityEngine;

/// <summary>
/// ボスアイテム.
/// </summary>
public sealed class BossItem : MonoBehaviour
{
	#region define

	/// <summary>
	/// The enum's order indexes MODEL_PATH, so each new value needs a path at the same position.
	/// </summary>
	public enum ModelType
	{
		TYPE_A,
		TYPE_B,
		TYPE_C,
	}

	private enum State
	{
		Idle,
		Catch,
	}

	#endregion

	#region const

	/// <summary>
	/// ロストエフェクトプレハブのパス.
	/// </summary>
	private const string LOST_EFFECT_PATH = "Effect/Boss/BossCommon/efe_pl_elemets_lost";

	/// <summary>
	/// アイテムタイプAのパス.
	/// </summary>
	private const string MODEL_A_PATH = "Effect/Boss/BossCommon/element_a";

	/// <summary>
	/// アイテムタイプBのパス.
	/// </summary>
	private const string MODEL_B_PATH = "Effect/Boss/BossCommon/element_b";

	/// <summary>
	/// アイテムタイプCのパス.
	/// </summary>
	private const string MODEL_C_PATH = "Effect/Boss/BossCommon/element_c";

	#endregion

	#region field

	/// <summary>
	/// アイテムタイプ.
	/// </summary>
	public ModelType m_modelType;

	/// <summary>
	/// 吸い込み地点までの距離.
	/// </summary>
	public float m_getDistance = 15.0f;

	/// <summary>
	/// 吸い込み移動の速度.
	/// </summary>
	public float m_moveSpeed = 50.0f;

	/// <summary>
	/// 放出移動の速度をカットする割合.
	/// </summary>
	public float m_moveBreak;

	/// <summary>
	/// このアイテムを消滅させるタイミング.
	/// </summary>
	public float m_destroyTime = 5.0f;

	/// <summary>
	/// アイテム当たり判定のサイズ.
	/// 地面当たり判定用.
	/// </summary>
	public float m_size = 5.0f;

	/// <summary>
	/// ブーストを回復する時間.
	/// </summary>
	public float m_overBoostHealSecond;

	/// <summary>
	/// アイテムを拾ったら何個分排出するか.
	/// </summary>
	public int m_getItemCount;

	#endregion

	#region member

	/// <summary>
	/// Starts as Idle and moves to Catch only through OnItemCatch; UpdateCatch sends it back to
	/// Idle if the catcher is gone.
	/// </summary>
	private State m_state;
	private BossItemCatch m_catch;

	/// <summary>
	/// タイマー.
	/// </summary>
	private float m_timer;

	/// <summary>
	/// 放出移動値.
	/// </summary>
	private Vector3 m_move;

	/// <summary>
	/// ロストエフェクトプレハブ.
	/// </summary>
	private GameObject m_lostEffectPrefab;

	/// <summary>
	/// モデルタイプごとのパス.
	/// </summary>
	private string[] MODEL_PATH =
	{
		MODEL_A_PATH, MODEL_B_PATH, MODEL_C_PATH
	};

	/// <summary>
	/// デバッグ用速度.
	/// </summary>
	public float m_debugSpeed;

	#endregion

	#region accessor

	public float overBoostHealTime{ get{ return m_overBoostHealSecond; } }
	/// <summary>
	/// Zero or negative settings count as 1, so a pickup always yields at least one.
	/// </summary>
	public int getItemCount{ get{ return m_getItemCount <= 0 ? 1 : m_getItemCount; }}

	#endregion

	#region public method

	public void SetMoveVector( Vector3 _move ){ m_move = _move; }

	/// <summary>
	/// 拾われた時
	/// </summary>
	public void OnItemCatch( BossItemCatch _catch )
	{
		// A second catch request is ignored, and the first catcher stays the target.
		if (m_state != State.Idle)
		{
			return;
		}

		m_state	= State.Catch;
		m_catch	= _catch;
	}

	#endregion

	#region private method

	/// <summary>
	/// 停止中アップデート.
	/// </summary>
	private void UpdateIdle()
	{
		m_timer += Time.deltaTime;
		if(m_timer >= m_destroyTime)
		{
			// Destroy is deferred to the end of the frame, so the movement below still runs once
			// more this frame.
			Instantiate(m_lostEffectPrefab, transform.position, Quaternion.identity);
			Destroy(gameObject);
		}

		// 重力
		m_move.y += StageStatic.instance.gravity * Time.deltaTime;

		// 地面とぶつかったかチェック
		Vector3 _position = gameObject.transform.position;
		// The item's bottom is taken as y minus m_size. With m_size 5 and y 3 it is lifted back to
		// 5 and its vertical speed is zeroed.
		if (_position.y - m_size <= 0.0f)
		{
			_position.y		= m_size;
			m_move.y		= 0.0f;

			// ブレーキ.
			float _speed	= m_move.magnitude;
			// Ground friction lowers speed linearly: speed 20, m_moveBreak 10 and a 0.1 s frame
			// give 19. The floor at 0 keeps the direction from flipping.
			_speed			-= m_moveBreak * Time.deltaTime;
			if( _speed < 0.0f ){
				_speed = 0.0f;
			}
			m_debugSpeed = _speed;
			// A zero vector normalizes to zero, so a stopped item stays still.
			m_move			= m_move.normalized * _speed;
		}

		// 移動.
		_position		+= m_move * Time.deltaTime;
		transform.position	= _position;
	}

	/// <summary>
	/// 吸い込み中アップデート.
	/// </summary>
	private void UpdateCatch()
	{
		// A destroyed catcher compares equal to null in Unity. The item then falls back to Idle
		// and keeps its old timer and motion.
		if (m_catch == null)
		{
			m_state = State.Idle;
			return;
		}

		Vector3 _targetPosition	= m_catch.transform.position;
		Vector3 _dir			= gameObject.transform.position;

		Vector3 _move			= _targetPosition - _dir;
		// Squared lengths are compared, so no square root is needed. A range of 15 means a squared
		// distance of 225 or less.
		if(_move.sqrMagnitude <= m_getDistance * m_getDistance)
		{
			// アイテム獲得.
			m_catch.OnItemGet( this );
			Destroy(gameObject);
		}
		else
		{
			// Each frame moves the item m_moveSpeed times the frame time straight at the catcher's
			// current position.
			_dir			+= _move.normalized * m_moveSpeed * Time.deltaTime;
			gameObject.transform.position = _dir;
		}
	}

	#endregion

	#region unity event

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Awake()
	{
		m_lostEffectPrefab	= ResourceLoadUtil.Load(LOST_EFFECT_PATH);
		// The enum value picks the path, so TYPE_B loads the second model.
		ResourceLoadUtil.Create(MODEL_PATH[(int)m_modelType], this.transform, true);
	}

	/// <summary>
	/// 起動時初期化.
	/// </summary>
	private void Start()
	{
		m_state		= State.Idle;
	}

	/// <summary>
	/// 毎フレーム更新.
	/// </summary>
	private void Update()
	{
		switch (m_state)
		{
		case State.Idle:	UpdateIdle();	break;
		case State.Catch:	UpdateCatch();	break;
		}
	}

	#endregion
}
