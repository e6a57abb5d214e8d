/*
 * Queues item-drop requests and releases their items over time. Only the front request advances.
 * It spawns one item per interval, and m_timer and m_count are shared across requests and reset
 * when the front one is removed. Each item's type is drawn by BossItemReleaseParam from
 * BossWepParamCollection.BossRank, or fixed for critical drops. It is launched toward the
 * requesting player, or along m_base or this object's forward. The launch speed is scaled by a
 * damage-based rate, given an upward component, and optionally turned by a random yaw within the
 * request's angle.
 */
using UnityEngine;

/// <summary>
/// ボスアイテムジェネレータ.
/// </summary>
public sealed class BossItemGenerator : MonoBehaviour
{
	/// <summary>
	/// One queued drop: how many items, the spacing in seconds, the horizontal speed, the yaw
	/// spread, the damage that sets the speed rate, and the player to aim at.
	/// </summary>
	private struct Request
	{
		public int count;
		public float angle;
		public float dropSpeed;
		public float interval;
		public int damageValue;
		public PlayerControl player;
		public bool critical;
		public int crit_itemtype;
		
		/// <summary>
		/// Plain drops are non-critical and carry item type 0, which Update ignores because
		/// critical is false.
		/// </summary>
		public void Set(int _count, float _angle, float _dropSpeed, float _interval, int _damageValue, PlayerControl _player )
		{
			Set( _count, _angle, _dropSpeed, _interval, _damageValue, _player, false, 0 );
		}
		public void Set(int _count, float _angle, float _dropSpeed, float _interval, int _damageValue, PlayerControl _player, bool _critical, int _crit_itemtype )
		{
			count = _count;
			angle = _angle;
			dropSpeed = _dropSpeed;
			interval = _interval;
			damageValue = _damageValue;
			player = _player;
			critical = _critical;
			crit_itemtype = _crit_itemtype;
		}
	}


	#region define

	private enum State
	{
		Idle,
		Main,
	}

	#endregion
	#region const

	/// <summary>
	/// リクエストの大きさの初期値.
	/// </summary>
	private const int REQUEST_ALLOC_DEFAULT = 8;

	#endregion

	#region field

	public float m_damageBaseValue = 200.0f;
	public float m_damageDivideValue = 100.0f;
	public float m_minSpeedRate = 0.5f;
	public float m_maxSpeedRate = 2.0f;
	public float m_dropSpeed;
	public Transform m_base;

	#endregion

	#region member

	/// <summary>
	/// アイテムプレハブ.
	/// </summary>
	private Object m_itemPrefab;

	/// <summary>
	/// リクエスト配列.
	/// </summary>
	private FlexArray<Request> m_request;

	/// <summary>
	/// タイマー.
	/// </summary>
	private float m_timer;

	/// <summary>
	/// カウント.
	/// </summary>
	private float m_count;

	private BossItemReleaseParam	m_releaseParam;

	#endregion

	#region accessor

	#endregion

	#region static method

	#endregion

	#region public method

	/// <summary>
	/// アイテムドロップ開始
	/// </summary>
	/// <param name="_count">Count.</param>
	/// <param name="_angle">Angle.</param>
	/// <param name="_dropSpeed">Drop speed.</param>
	/// <param name="_interval">Interval.</param>
	public void StartItemDrop(int _count, float _angle, float _dropSpeed, float _interval)
	{
		// With damage 100, the default tuning makes GetSpeedRate return its minimum of 0.5.
		StartItemDrop( _count, _angle, _dropSpeed, _interval, 100, null );
	}
	public void StartItemDrop(int _count, float _angle, float _dropSpeed, float _interval, int _damageValue, PlayerControl _player )
	{
		DebugUtil.LogIxravio("StartItemDrop damage = " + _damageValue.ToString() + " angle = " + _angle.ToString());
		Request	_request	= new Request();
		_request.Set(_count, _angle, _dropSpeed, _interval, _damageValue, _player);
		m_request.PushBack(_request);
	}
	public void StartCritItemDrop(int _count, float _angle, float _dropSpeed, float _interval, int _damageValue, PlayerControl _player, int _item_type )
	{
		DebugUtil.LogIxravio("StartCritItemDrop damage = " + _damageValue.ToString() + " angle = " + _angle.ToString());
		Request	_request	= new Request();
		_request.Set(_count, _angle, _dropSpeed, _interval, _damageValue, _player, true, _item_type);
		m_request.PushBack(_request);
	}

	/// <summary>
	/// Damage of 0 or less skips the formula and uses a neutral rate of 1.
	/// </summary>
	private float GetSpeedRate( int _damage ){
		if( _damage <= 0 ){ return 1.0f; }


		float _dmg = (float)_damage;
		// With base 200 and divisor 100: damage 350 gives 1.5. Damage 100 gives -1, clamped up to
		// 0.5. Damage 500 gives 3, clamped down to 2.
		float _rate = (_dmg - m_damageBaseValue) / m_damageDivideValue;
		_rate = Mathf.Clamp( _rate, m_minSpeedRate, m_maxSpeedRate);
		return _rate;
	}

	#endregion

	#region private method

	#endregion

	#region unity event

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Awake()
	{
		m_request = new FlexArray<Request>(REQUEST_ALLOC_DEFAULT);
		// A non-positive setting is replaced by an upward launch speed of 150.
		if( m_dropSpeed <= 0 ){
			m_dropSpeed = 150.0f;
		}
	}

	/// <summary>
	/// 起動時初期化.
	/// </summary>
	private void Start()
	{
	}

	/// <summary>
	/// 毎フレーム処理.
	/// </summary>
	private void Update()
	{
		// The parameter instance is looked up lazily, and again on each frame while it is still
		// missing.
		if( m_releaseParam == null ){
			m_releaseParam = BossItemReleaseParam.instance;
		}

		if (m_request.Length <= 0)
		{
			return;
		}

		m_timer	+= Time.deltaTime;
		Request _request	= m_request[0];
		Vector3 _forward = transform.forward;
		if( m_base != null ){
			_forward = m_base.forward;
		}
		// A long frame can release several items at once. With an interval of 0.1 and a timer of
		// 0.25, two items spawn and 0.05 carries over.
		while( m_timer >= _request.interval )
		{
			// Completion is only noticed when the timer reaches the interval again, so a request
			// leaves the queue one interval after its last item. Resetting the timer to 0 drops
			// any leftover time.
			if (m_count >= _request.count)
			{
				m_timer = 0;
				m_count = 0;
				m_request.EraseIndex(0);
				break;
			}
			m_timer -= _request.interval;
			m_count++;


			// Critical requests replace the rank-based random draw with their fixed item type.
			int _type = m_releaseParam.GetItemType(BossWepParamCollection.BossRank);
			if( _request.critical ){
				_type = _request.crit_itemtype;
			}
			m_itemPrefab = m_releaseParam.GetItemPrefab( _type );
			// スピードレート計算.
			float _speedRate = GetSpeedRate( _request.damageValue );

			// Without a prefab no item is made, but the count still rises.
			if (m_itemPrefab != null)
			{
				if( _request.player != null ){
					// The aim is flattened to the horizontal plane. A player straight above leaves
					// a zero vector, so only the upward speed remains.
					_forward = _request.player.attachTransform.position - transform.position;
					_forward.y = 0;
					if( _forward != Vector3.zero ){
						_forward = _forward.normalized;
					}
					DebugUtil.LogIxravio("向きをプレイヤー方向に調整 " + _forward.ToString("F3"));
				}
				GameObject _item = Instantiate(m_itemPrefab, transform.position, Quaternion.identity) as GameObject;
				// Returning here ends this frame's work and keeps the timer for the next frame.
				if( _item == null ){ return; }
				BossItem _bossItem = _item.GetComponent<BossItem>();
				// With a dropSpeed of 40 and a rate of 1.5, the horizontal speed is 60 and the
				// upward speed is 150 times 1.5, which is 225.
				Vector3 _move = _forward * _request.dropSpeed * _speedRate;
				_move.y += m_dropSpeed * _speedRate;

				if (_request.angle > 0.0f)
				{
					// The random factor lies in -0.5 to 0.5, so an angle of 45 turns the launch by
					// up to 22.5 degrees either way around the Y axis.
					float _dice = Random.value - 0.5f;
					float _deg = _request.angle * _dice;
					Quaternion _angle = Quaternion.AngleAxis(_deg, new Vector3(0.0f, 1.0f, 0.0f));
					_move = _angle * _move;
				}

				_bossItem.SetMoveVector(_move);
			}
		}
	}

	#endregion
}
