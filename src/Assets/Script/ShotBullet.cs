/*
 * Drives one fired projectile frame by frame. Init picks a movement strategy and a hit-test
 * strategy from the weapon type. Each Update then moves the projectile, checks lifetime, and asks
 * the hit strategy (or a pending collider hit) whether something was struck; on a hit it spawns
 * effects, shakes the camera, plays a sound and usually destroys itself. The strategies hold this
 * component and read its transform, target, mask and distance back through the properties.
 * Otherwise it counts down time and travel distance and refreshes an optional trail, while a
 * display path delays rifle meshes and draws a tapering charge-laser line.
 */
using UnityEngine;

public sealed class ShotBullet : MonoBehaviour
{
	/// <summary>
	/// Each constant is a single layer bit (layers 14, 15 and 16); Init ORs them into m_hitMask,
	/// which the hit strategies pass to Physics.Raycast.
	/// </summary>
	private const int HIT_MASK_MAP = (1 << 14);			//!< 地形
	private const int HIT_MASK_TARGET_PLAYER = (1 << 15);	//!< ターゲットにできるプレイヤー
	private const int HIT_MASK_TARGET_ENEMY = (1 << 16);	//!< ターゲットにできるエネミー

	public Color m_startColor;
	public Color m_endColor;
	public Material m_lineMaterial ;
	public bool m_drawLine = true;
	public float m_lineWidth = 0.2f;
	public float m_lineLength = 100f;
	/// <summary>
	/// Delay in seconds before the trail line is drawn; DispControl reuses it as the delay before a
	/// rifle mesh is shown.
	/// </summary>
	public float m_lineNotDrawTime = 0.05f;
	public Object m_laserLinePrefab;
	public GameObject m_ObjectHitEffectPrefab;
	public bool m_HitEffectSetParent = false;

	/// <summary>
	/// Remaining lifetime in seconds, seeded from the weapon's lifeTime and counted down only on
	/// frames without a hit.
	/// </summary>
	private float m_timer;
	/// <summary>
	/// Remaining travel budget; each frame's displacement is subtracted, except for CHARGE_LASER.
	/// </summary>
	private float m_lifeDistance;
	/// <summary>
	/// Initial velocity handed to Init; the movement strategies copy this struct in their
	/// constructors, so writing it later does not steer the projectile.
	/// </summary>
	public Vector3 m_move;
	private Transform m_transform;
	private AttackInfo m_attackInfo;
	private LineRenderer m_lineRenderer;
	private WeaponParam m_weaponParam;
	private ShotBulletMoveBase m_shotMove;
	private ShotHitBase m_shotHit;
	private GameObject m_target;
	private int m_hitMask;
	private float m_totalMoveDistance = 0;
	private bool m_forceCritical = false;
	private int		m_hitBtlSE = 0;	
	private float m_lineRenderTimer = 0f;
	private bool	m_stopRequest = false;
	/// <summary>
	/// Optional external lifetime set through lifeTime. When positive, or once StopRequest is
	/// called, m_lifeTimer accumulates and the object is destroyed when it reaches this value;
	/// after StopRequest with a value of 0 the next Update destroys it at once, since 0 &gt;= 0.
	/// </summary>
	public float	m_outLifeTime = 0f;
	public float  m_lifeTimer = 0f;
	
	/// <summary>
	/// Set in Start; ShotHitLine clears it through MoveUpdate when a flame lands on terrain, which
	/// stops UpdateMove while hit tests continue.
	/// </summary>
	private bool m_moveUpdate;	///< 更新を行うならtrue。
	/// <summary>
	/// Set from outside through ColliderHit; when true, Update uses m_colliderHitResult and skips
	/// the ray test.
	/// </summary>
	private bool m_colliderHit;	///< コリジョンヒットしたならtrue
	private ShotHitBase.HitResult m_colliderHitResult = new ShotHitBase.HitResult();	///< コリジョンヒット時の情報
	
	// 表示制御用
	private MeshRenderer	m_meshRenderer;
	private float			m_dispTimer;
	private GameObject		m_chargeLaserLine;
	private LineRenderer[]	m_chargeLaserLineRenderer;
	private Vector3 m_fireStartPosition;
	/// <summary>
	/// Starting widths for the first four charge-laser line renderers, in the order
	/// GetComponentsInChildren returns them; renderers past the fourth keep their own width while
	/// the line tapers.
	/// </summary>
	private static readonly float[] m_lineFirstWidth = new float[]
	{
		5f,		// 1段目
		10f,	// 2段目
		7f,		// 3段目
		7f,		// 4段目
	};
	
	public GameObject target
	{
		get { return m_target; }
	}

	public Vector3 move
	{
		get { return m_move; }
	}
	
	public void StopRequest()
	{
		m_stopRequest = true;
	}
	
	public int hitBtlSE
	{
		get { return m_hitBtlSE; }
		set { m_hitBtlSE = value; }
	}
	
	#region プロパティ

	/// <summary>
	/// The setter also notifies the hit strategy, so moves made through this property reach
	/// OnPositionChange; writing transform.position directly bypasses it.
	/// </summary>
	public Vector3 position
    {
        get
        {
            return m_transform.position;
        }
        set
        {
            m_transform.position = value;

            if (m_shotHit != null)
                m_shotHit.OnPositionChange(value);
        }
    }
    
    public Vector3 fireStartPosition { get { return m_fireStartPosition; } }

    public WeaponParam weaponParam
    {
        get { return m_weaponParam; }
    }

    public int hitMask
    {
        get { return m_hitMask; }
    }

    public AttackInfo attackInfo
    {
        get { return m_attackInfo; }
    }

    public float totalMoveDistance
    {
        get { return m_totalMoveDistance; }
    }

    public bool forceCritical
    {
        get { return m_forceCritical;  }
    }

    public float lifeTime
    {
        set { m_outLifeTime = value; }
    }
    
    public bool MoveUpdate { get { return m_moveUpdate; } set { m_moveUpdate = value; } }
    public bool ColliderHit { set { m_colliderHit = value; } }
    public ShotHitBase.HitResult ColliderHitResult { set { m_colliderHitResult = value; } }
    public ShotBulletMoveBase MoveProcess { get { return m_shotMove; } }
    public ShotHitBase HitProcess { get { return m_shotHit; } }
    
    /// <summary>
    /// True for charge lasers and flames. Update still runs hit effects and sound for them but
    /// leaves the object alive, so it can keep hitting on later frames.
    /// </summary>
    public bool isNotDestroyOnAnyHit
    {
    	get
    	{
			switch (m_weaponParam.weaponType)
			{ 
			case WeaponParam.WeaponType.CHARGE_LASER:
			case WeaponParam.WeaponType.DINO_FLAME:
				return true;
			default: break;
			}
			return false;
		}
    }
    #endregion

    public void Init(AttackInfo _attackInfo, WeaponParam _param, Vector3 _move, GameObject _target, CameraLockObject.Type _lockType)
    {
        Init(_attackInfo, _param, _move, _target, _lockType, false);
    }

    /// <summary>
    /// Must run before the first Update, which dereferences the strategies and weapon parameters
    /// set only here. Transform, parameters and m_move are assigned before the factories because
    /// the strategy constructors read bullet.transform, position, move and weaponParam. The
    /// strategies read the target each frame.
    /// </summary>
    public void Init(AttackInfo _attackInfo, WeaponParam _param, Vector3 _move, GameObject _target, CameraLockObject.Type _lockType, bool _forceCritical)
    {
        m_transform = gameObject.transform;
        m_attackInfo = _attackInfo;
        m_weaponParam = _param;
        m_move = _move;
        m_shotMove = CreateShotBulletMove(m_weaponParam);
        m_shotHit = CreateShotHit(m_weaponParam);
        m_target = _target;

        m_timer = _param.lifeTime;
        m_lifeDistance = _param.lifeDistance;
        m_hitMask = HIT_MASK_MAP | HIT_MASK_TARGET_PLAYER | HIT_MASK_TARGET_ENEMY;
        m_forceCritical = _forceCritical;
        m_lineRenderTimer = 0f;
        // Captured after m_transform is set; charge-laser rays and the laser line start from this
        // point.
        m_fireStartPosition = this.position;
        m_lifeTimer = 0f;
        
        // A Player lock type drops the enemy bit, so rays only test the terrain and player layers.
        if( _lockType == CameraLockObject.Type.Player )
        {
        	m_hitMask = HIT_MASK_MAP | HIT_MASK_TARGET_PLAYER;
        }
        
        DispControlInit();
        
        // Projectiles tagged BossBeam or BulletCollider pass the weapon parameters to each direct
        // child; children without a SetWeaponParam receiver are ignored.
        switch( this.gameObject.tag )
        {
        case "BossBeam":
        case "BulletCollider":
	        foreach( Transform child in this.transform )
	        {
	        	if( child != null )
	        	{
					child.gameObject.SendMessage( "SetWeaponParam", m_weaponParam, SendMessageOptions.DontRequireReceiver );
				}
			}
        	break;
        }
    }

	// Use this for initialization
	void Start ()
	{
		m_moveUpdate = true;
		m_colliderHit = false;
		m_transform = gameObject.transform;

		// 軌跡用ラインの生成初期化
		if (m_drawLine)
		{
			// The trail is a two-point LineRenderer added at runtime; Update rewrites both points
			// each frame once m_lineNotDrawTime has passed.
			m_lineRenderer = gameObject.AddComponent<LineRenderer>();
			m_lineRenderer.material = m_lineMaterial ;
			m_lineRenderer.SetColors(m_startColor, m_endColor);
			m_lineRenderer.SetWidth(m_lineWidth, m_lineWidth);
			m_lineRenderer.SetVertexCount(2);
		}
	}

	#region 破棄処理
	
	/// <summary>
	/// Removes objects the projectile created outside its own hierarchy, namely the hit strategy's
	/// impact effect and the charge-laser line, both instantiated without a parent.
	/// </summary>
	void OnDestroy()
	{
		if (m_shotHit != null)
			m_shotHit.Release();
		
		DispControlDestroy();
	}
	
	#endregion
	
	#region 毎フレーム更新
	
	// Update is called once per frame
	void Update()
	{
		// Taken before moving so that the frame's displacement can feed the distance budget, the
		// total distance and the trail.
		Vector3 oldPosition = m_transform.position;

		DispControl();
		
		if (m_moveUpdate)
		{
			// 目標位置へ移動
			m_shotMove.UpdateMove();
		}
		
		ShotHitBase.HitResult hitResult = new ShotHitBase.HitResult();
		
		// External lifetime is checked before the hit test; once it expires the object is
		// destroyed without a final hit test.
		if (m_outLifeTime > 0f || m_stopRequest) {
			m_lifeTimer += Time.deltaTime;
			if (m_lifeTimer >= m_outLifeTime) {
				Destroy(this.gameObject);
				return;
			}
		}

		// 当たり判定
		if (m_colliderHit || m_shotHit.UpdateHit(out hitResult))
		{
			// A pending collider hit short-circuits UpdateHit, so no ray is cast that frame and
			// OnAnyHit is called only for ray hits.
			if (!m_colliderHit)
			{
				m_shotMove.OnAnyHit(hitResult);
			}
			
			if (m_colliderHit)
			{
				// Collider hits supply their own hit point and object, but the distance is
				// replaced by the distance travelled up to the previous frame.
				hitResult = m_colliderHitResult;
				hitResult.distance = totalMoveDistance;
			}
			
			//エフェクトイベント分け
			if (weaponParam != null)
			{		
				if( weaponParam.AnyHitEffect != null )
				{
					// Spawned at the hit point; with m_HitEffectSetParent it is then parented to
					// the struck object.
					GameObject HitEffect = Instantiate( weaponParam.AnyHitEffect, hitResult.hitPoint, Quaternion.identity ) as GameObject;
					
					if( HitEffect != null )
					{
						// エフェクトのタグごとにパラメーター変更
						if( HitEffect.tag == "WormChEffect" )
						{
							// ワームポイズンエフェクトの場合
							// 継続時間を入れる
							HitEffect.SendMessage( "SetWormChEffectTime", m_weaponParam, SendMessageOptions.DontRequireReceiver );
						}
						
						if( HitEffect.tag == "FlashBombEffect" )
						{
							// フラッシュボムエフェクトの場合
							// 当たり判定を発行したオブジェクトをhitobjectに入れる
							HitEffect.SendMessage( "SetHitObject", hitResult.hitObject, SendMessageOptions.DontRequireReceiver );
						}
						
						if( m_HitEffectSetParent )
						{
							AttachObject.SetParent( HitEffect.transform, hitResult.hitObject.transform );
						}
					}
				}
				
				// カメラが揺れる処理
				if( weaponParam.isCameraShake )
				{
					BossUtil.CameraShake( weaponParam.CameraShakeTime );
				}
			}
			
			// The sound ID is stored as an int, and zero means no hit sound.
			if( m_hitBtlSE != 0 && m_weaponParam.EnablePlayHitSE)
			{
				SoundManager.instance.Play3D( ( SoundID )m_hitBtlSE, hitResult.hitPoint );
			}

			//なるべくメソッドごとに派生クラスを作るようなことはしたくないが、とにかくエフェクト出すので１つくらい良いか。
			if (!isNotDestroyOnAnyHit)
			{
				Destroy(this.gameObject);
			}
			// Hit frames return here, so the timer, the distance budget, the total distance and
			// the trail below advance only on frames without a hit.
			return;
		}
		
		// 移動量
		Vector3 oldMove = m_transform.position - oldPosition;
		// For a zero displacement normalized gives a zero vector, which collapses the trail to a
		// single point.
		Vector3 newMove = oldMove.normalized;
		float moveDistance = oldMove.magnitude;
		
		// 寿命
		m_timer -= Time.deltaTime;

		// Charge lasers are exempt from the distance budget; only m_timer or the external lifetime
		// ends them.
		if (weaponParam.weaponType != WeaponParam.WeaponType.CHARGE_LASER)
			m_lifeDistance -= moveDistance;

		// Example: with lifeDistance 50, a rifle moving 2 units per frame is destroyed on its 25th
		// hit-free frame, unless the timer runs out first.
		if (m_timer <= 0f || m_lifeDistance <= 0f)
		{
			Destroy(this.gameObject);
			return;
		}
		
		m_totalMoveDistance += moveDistance;
		
		m_lineRenderTimer += Time.deltaTime;
		
		// 軌跡線の表示
		if (m_drawLine && m_lineRenderTimer >= m_lineNotDrawTime)
		{
			m_lineRenderer.SetPosition(0, oldPosition);
			// The trail starts at the previous position and extends m_lineLength ahead along the
			// travel direction.
			m_lineRenderer.SetPosition(1, oldPosition + (newMove * m_lineLength));
		}
	}
	
	#endregion

	#region 表示制御
	
	// 表示制御の初期化
	private void DispControlInit()
	{
		// RIFLE hides the first child mesh until DispControl reveals it; CHARGE_LASER creates the
		// laser line. Other display types need no setup.
		switch( m_weaponParam.dispControlType )
		{
		case WeaponParam.DispControl.RIFLE:
			m_meshRenderer = GetComponentInChildren<MeshRenderer>();
			m_dispTimer = 0.0f;
			if( m_meshRenderer != null )
			{
				m_meshRenderer.renderer.enabled = false;
			}
			break;
		case WeaponParam.DispControl.CHARGE_LASER:
			DispControlInitChargeLaser();
			break;
		}
	}
	
	// 溜め撃ち用線管理初期化
	private void DispControlInitChargeLaser()
	{
		// Without a prefab, or when the instance is not a GameObject, the renderer array stays
		// null and DispControlChargeLaser does nothing.
		if( m_laserLinePrefab == null )
			return;
		
		// 線本体生成
		m_chargeLaserLine = Instantiate( m_laserLinePrefab ) as GameObject;
		
		if( m_chargeLaserLine == null )
			return;
		
		// Renderer取得
		m_chargeLaserLineRenderer = m_chargeLaserLine.GetComponentsInChildren<LineRenderer>();
		
		// 発射地点からターゲット方向(Y軸に依存しない方向)へ向ける
		Transform line = m_chargeLaserLine.transform;
		// The line is turned by the angle between its forward and the direction to the target,
		// about their cross product. A zero direction, or a forward that is parallel or opposite
		// to it, leaves the line unrotated.
		if( m_target != null )
		{
			Transform targetTransform = m_target.transform;
			Vector3 forward = line.forward;
			Vector3 direction = targetTransform.position - line.position;
			if( direction != Vector3.zero )
			{
				Vector3 axis		= Vector3.Cross( forward, direction );
				float angle			= Vector3.Angle( forward, direction );
				if( axis != Vector3.zero )
				{
					Quaternion rot 		= Quaternion.AngleAxis( angle, axis );
					line.rotation = line.rotation * rot;
				}
			}
		}
		
		// Drawn once right away so the line is placed before the first Update.
		DispControlChargeLaser();
	}
		
	// 溜め撃ち用線管理
	private void DispControlChargeLaser()
	{
		// Called from DispControl before movement, so the line's end point lags the projectile by
		// one frame.
		if( m_chargeLaserLineRenderer == null )
			return;
		
		// 発射地点からとりあえず自身の位置へ線を描く
		foreach( LineRenderer chargeLaserRenderer in m_chargeLaserLineRenderer )
		{
			chargeLaserRenderer.SetPosition( 0, m_fireStartPosition );
			chargeLaserRenderer.SetPosition( 1, this.position );
		}
		
		// 寿命が0.3秒以下になったら少しずつ細くする
		float remain = m_outLifeTime - m_lifeTimer;
		// Tapers only when an external lifetime is set. Example: m_outLifeTime 1.0 and m_lifeTimer
		// 0.85 give remain 0.15 and rate 0.5, so the widths become 2.5, 5, 3.5 and 3.5.
		if( remain < 0.3f && m_outLifeTime > 0.0f )
		{
			float rate = remain / 0.3f;
			rate = Mathf.Clamp( rate, 0.0f, 1.0f );
			
			for( int i = 0; i < m_chargeLaserLineRenderer.Length; ++i )
			{
				if( i >= m_lineFirstWidth.Length )
					break;
				m_chargeLaserLineRenderer[i].SetWidth( m_lineFirstWidth[i] * rate, m_lineFirstWidth[i] * rate );
			}
		}
	}
	
	// 表示制御
	private void DispControl()
	{
		switch( m_weaponParam.dispControlType )
		{
		case WeaponParam.DispControl.RIFLE:
			// Once the delay has passed the mesh is enabled and is never hidden again.
			m_dispTimer += Time.deltaTime;
			if( m_dispTimer >= m_lineNotDrawTime && m_meshRenderer != null )
			{
				m_meshRenderer.renderer.enabled = true;
			}
			break;
		case WeaponParam.DispControl.CHARGE_LASER:
			DispControlChargeLaser();
			break;
		}
	}
	
	// 表示制御破棄
	private void DispControlDestroy()
	{
		// チャージレーザー
		if( m_chargeLaserLine != null )
		{
			Destroy( m_chargeLaserLine );
			m_chargeLaserLine = null;
		}
		
		m_chargeLaserLineRenderer = null;
	}
	
	#endregion
	
	#region シンプルファクトリ

	/// <summary>
	/// Unlisted types, including CHARGE_LASER and DINO_FLAME, fall back to the rifle mover, so the
	/// charge laser gets ShotBulletMoveRifle, whose OnAnyHit snaps it to hit points.
	/// </summary>
	private ShotBulletMoveBase CreateShotBulletMove(WeaponParam _param)
	{
		switch (_param.weaponType)
		{
		case WeaponParam.WeaponType.ASLT_RIFLE:
			return new ShotBulletMoveRifle(this, _param);

        case WeaponParam.WeaponType.MISSILE:
            return new ShotBulletMoveMissile(this, _param);

		case WeaponParam.WeaponType.BEAM:
			return new ShotBulletMoveBeam(this, _param);

        case WeaponParam.WeaponType.WORMCLD_POISON:
            return new ShotBulletMoveRifle(this, _param);			// 速度制御はライフル弾と共通でいいみたい

		case WeaponParam.WeaponType.EAGLE_CUTTER:
			return new ShotBulletMoveWindCutter(this, _param);
		}
		return new ShotBulletMoveRifle(this, _param);
	}

	/// <summary>
	/// Only BEAM gets the beam tester; every other type, including charge laser, flame and cutter,
	/// uses ShotHitLine.
	/// </summary>
	private ShotHitBase CreateShotHit(WeaponParam _param)
	{
		switch (_param.weaponType)
		{
		case WeaponParam.WeaponType.ASLT_RIFLE:
            case WeaponParam.WeaponType.MISSILE:
			return new ShotHitLine(this);
			
		case WeaponParam.WeaponType.BEAM:
			return new ShotHitBeam(this);

            case WeaponParam.WeaponType.WORMCLD_POISON:
                return new ShotHitLine(this);							// ライフル弾と同じ
		}
		return new ShotHitLine(this);
	}
	#endregion
}
