#region IF EDIT
#if true
#define DEBUG_ENABLE			// デバッグ情報出力
#endif
#endregion

using UnityEngine;

// プレイヤーの武器

//------------------------------------------------------------------------------------
public sealed class PlayerWeaponSingle : MonoBehaviour {
	#region CLASSIFIER

	public enum State { 
		Idle = 0,
		Start,

		Active,
	};

	public struct ShotFireInfo
	{
		public Vector3			startPosition;
		public CameraLockObject	lockObject;

		Vector3					m_direction;
		Vector3					m_targetPos;

		public void InitLock( Vector3 _start, CameraLockObject _lock )
		{
			startPosition = _start;
			lockObject = _lock;

			if( _lock != null ) {
				m_targetPos = _lock.transform.position;

				m_direction = (m_targetPos - _start).normalized;

			}
		}

		public Vector3 direction {
			get {
				return m_direction;
			}

			set { 
				m_direction = value;
				Vector3 dist = m_targetPos - startPosition;
				m_targetPos = startPosition + (value * (dist.magnitude));
			}
		}

		public Vector3 targetPos {
			get {
				return m_targetPos;
			}

			set { 
				m_targetPos = value;
				m_direction = (value - startPosition).normalized;
			}
		}

		public float distance {
			get {
				return (targetPos - startPosition).magnitude;
			}
		}
	}



	#endregion

	#region MEMBER

	PlayerWeapon			m_parent;

	WeaponData.ActionType		m_actionType;
	WeaponParam					m_weaponParam;
	public State				m_state = State.Idle;
	public bool					m_updateFixed = false;
	AttackInfo					m_attackInfo;

	float						m_weaponAttackTimer = 0f;

#region MUZZLEFLASH
	ShotMuzzleFlash				m_shotMuzzuleFlash = null;

#endregion

	PlayerWeapon.WeaponMotionType	m_weaponMotionType;


	TrickInt					m_magazineAmmo = (TrickInt)0;
	TrickInt					m_magazineAmmoMax = (TrickInt)0;
	TrickInt					m_spareAmmo = (TrickInt)0;
	TrickInt					m_spareAmmoMax = (TrickInt)0;

	bool						m_fireRequest = false;
	PlayerAnimationControl.AnimationUpper		m_playerAnimation	
		= PlayerAnimationControl.AnimationUpper.Invalid;

	TrickFloat					m_reloadTimer	
		= (TrickFloat)0f;
	int							m_multiSpreadFireCount	
		= 0;
	TrickFloat					m_noFireTimer 
		= (TrickFloat)0f;
	bool						m_forceReload	=	false;
	bool						m_stepAfterCritical	= false;


	// 発射に関するデータをここに
	TrickFloat					m_fireStartTime;	// 発射に必要な待ち時間


	TrickInt					m_attackPower;
	float						m_outLifeTime		=	0f;

	ShotBullet					m_lastFireBullet	= null;

	float						m_reloadTime		=	0;

	const float					SUB_RESPONSE_MIN	=	0.5f;
	float						m_subResponse		=	0.0f;

	const float					CHARGE_RESPONSE_MIN	=	0.5f;
	float						m_chargeResponse	=	0.0f;

	Vector3						m_fireStartPosition;
	Vector3						m_fireDirection;
	CameraLockObject			m_fireLockObject;

	public State state { get { return m_state; } }

	// 武器実行タイプ
	public bool isFixUpdate { set { m_updateFixed = value; } }

	float deltaTime { 
		get {
			if( m_updateFixed ) return Time.fixedDeltaTime;
			return Time.deltaTime;
		}}

	public WeaponData.ActionType	actionType { 
		get { return m_actionType; }
	}

	public WeaponParam weaponParam { 
		get { return m_weaponParam; }
	}

	public float weaponInterval { 
		get	{ return weaponParam.attackInterval; }
	}

	public float weaponAttackTimer { 
		get { return m_weaponAttackTimer; }
	}

	public int magazineAmmo { 
		get { return (int)m_magazineAmmo; }
	}

	// 残弾の最大値(マガジン最大ではありません) 
	public int magazineAmmoMax { 
		get { return (int)m_magazineAmmoMax; }
	}

	public int spareAmmo { 
		get { return (int)m_spareAmmo; }
	}

	// 　攻撃力
	public int attackPower { get { return m_attackInfo.attackPower; } }

	// 　四肢破壊で与えるダメージ
	public int lifeMaxDamage { get { return m_attackInfo.lifeMaxDamage; } }

	public float reloadTime { get { return m_reloadTime; } }

	public int spareAmmoMax { 
		get { return (int)m_spareAmmoMax; }
	}

	public ShotBullet lastFireBullet {
		get { return m_lastFireBullet; }
	}
	public float fireStartTime {
		get { return (float)m_fireStartTime; }
	}

	public PlayerWeapon playerWeapon { 
		get { return m_parent;}
	}

	private PlayerControl playerControl {
		get { return m_parent.playerControl; }
	}

	public int multiSpreadFireCount {
		set { m_multiSpreadFireCount = value; }
	}		// マルチスプレッド弾の発射弾数


	// リロードを強制されているか？
	public bool needForceReload { get { return m_forceReload;}}

	public float chargeLifeTime {
		set { m_outLifeTime = value; }
	}

	public bool isTrapWeapon { get {
			if ( m_weaponParam != null && 
				  m_weaponParam.weaponType == WeaponParam.WeaponType.TRAP_SET ) return true;

			return false;
		}}


	// リロードを警告スべき時 true				   
	public bool needReloadAlert { get {
			if( isTrapWeapon ) return false;	// トラップ武器の残弾は無視する

			if( m_magazineAmmo == 0 ) return true;
			return false;
		}}



	


	bool EnableLockWaitTime()
	{
		switch( weaponParam.weaponType )
		{
			// スナイパー
			case WeaponParam.WeaponType.SNIPER_RIFLE:
				return false;
		}

		if( m_actionType != WeaponData.ActionType.ACT1 ){
			return false;
		}

		return true;
	}




	// 使用可能な武器かどうか
	public bool isUseful { get { 
			PlayerControl pc;
			pc = m_parent.playerControl;

			if( pc == null ) return true;

			if( m_weaponParam == null ) return false;


			switch( weaponType ) {
			case WeaponParam.WeaponType.INVALID:
				return false;
			
			case WeaponParam.WeaponType.TRAP_SET:
			case WeaponParam.WeaponType.TRAP_RUN:
				return pc.enableTrap;
			
			}


			switch( m_actionType ) {
			case WeaponData.ActionType.ACT1:
				return pc.enableAttackTypeA;
			
			case WeaponData.ActionType.ACT2:
				return pc.enableAttackTypeB;
			
			case WeaponData.ActionType.ACT3:
				return pc.enableAttackTypeC;
			}

			return true;
	} }





	public bool canFire { get {
			if(	isUseful == false ) return false;
			if( m_weaponParam == null ) return false;
			if( m_weaponAttackTimer > 0f ) return false;

			switch( weaponType ) {
			case WeaponParam.WeaponType.TRAP_SET:
				return m_parent.actveTrapCount < m_weaponParam.trapSetCount;

			case WeaponParam.WeaponType.TRAP_RUN:
				return m_parent.actveTrapCount > 0;
			
			default:
				if( magazineAmmo > 0 ) return true;
				
				DebugUtil.LogIxravio("canfire false(reload!)");
				return false;
			}
		}}

	public bool needAttackMotion { get { 
			switch( weaponParam.weaponType ) {
			// スナイパー
			case WeaponParam.WeaponType.SNIPER_RIFLE:
				return false;
	        }

			return true;	
		}}


	public float subReloadTime { get {
			// リロード時間を短縮する
			float	normal	=	m_weaponParam.attackInterval;
			float	response=	m_subResponse;
			response = Mathf.Clamp( response, 0f, 1f );
			float	sub		=	(1.0f - response) * normal * SUB_RESPONSE_MIN;

			return normal - sub;
	}}

	public float chargeFullTime { get {
			float normal = m_weaponParam.chargeTimeMax;
			float response = m_chargeResponse;
			response = Mathf.Clamp( response, 0f, 1f );
			float sub = (1.0f - response) * normal * CHARGE_RESPONSE_MIN;

			return normal - sub;
	}}

	// 足が止まっている時に自動リロード中か
	public bool needAutoReloadStart	
	{ get { return canReloadWalk; }}


	// 武器攻撃可能時の、移動の可否	高機動以上は移動受付　共通武器はスナイパーだけだめ
	public bool canAttackWalk	
	{ get { 
		if(m_actionType == WeaponData.ActionType.ACT1){
	        switch( weaponParam.weaponType )
	        {
	        	// スナイパー
	        	case WeaponParam.WeaponType.SNIPER_RIFLE:
	                return false;
	        }
		}else{ 

			PlayerWeaponSingle normal = m_parent.GetWeaponSingle( WeaponData.ActionType.ACT1 );
			return normal.canReloadWalk;
		}

        return true;
	}}



	// リロード中の移動可能
	public bool canReloadWalk
	{ get { 
		if( m_actionType == WeaponData.ActionType.ACT1 ) {
			return true;
		}
		
		// 共通武器の1/3/4は、Cが有効な時のみ リロード中移動可
		PlayerWeaponSingle normal = m_parent.GetWeaponSingle( WeaponData.ActionType.ACT1 );
		return normal.canReloadWalk;
	}}






	public WeaponParam.WeaponType weaponType { get { 
			WeaponParam.WeaponType ret = weaponParam.weaponType;
			switch( ret )
			{
			// トラップ武器
			case WeaponParam.WeaponType.TRAP_SET:


				// ACTがトラップ設置以外の場合は　通常武器として振る舞う
				switch( m_actionType ) {
				case WeaponData.ActionType.ACT1:
					// ACT1は使えない
					ret = WeaponParam.WeaponType.INVALID;
					break;
				
				case WeaponData.ActionType.ACT2:
					// 設置
					ret = WeaponParam.WeaponType.TRAP_SET;
					break;
				
				case WeaponData.ActionType.ACT3:
					// 強制起爆
					ret = WeaponParam.WeaponType.TRAP_RUN;
					break;
				}
				

				break;
			

			}
			return ret;
	}}

	// 攻撃武器としてのインターバル	（スナイパーライフル対応）
	float attackInterval { get { 
			WeaponParam.WeaponType type = weaponType;
			switch( type )
			{
			// 強制起爆
			case WeaponParam.WeaponType.TRAP_RUN:
				return 0f;	// インターバル無し
	        }
			
			return weaponParam.attackInterval;
	}}


	public PlayerAnimationControl.AnimationUpper attackUpperMotion {
		get {
			if( needAttackMotion == false ) return PlayerAnimationControl.AnimationUpper.Invalid;
			return m_playerAnimation;
		}
	}

	#endregion

	public float GetDistanceRate( float _distance )
	{
		float rate = 0f;

		if( _distance < 40f ){
			rate = m_attackInfo.distanceZeroSpec;
		}
		else if( _distance < 150f ){
			rate = m_attackInfo.distanceShortSpec;
		}
		else if( _distance < 290f ){
			rate = m_attackInfo.distanceMiddleSpec;
		}
		else if( _distance < 490f ){
			rate = m_attackInfo.distanceLongSpec;
		}
		else{
			rate = m_attackInfo.distanceVeryLongSpec;
		}

		return rate;
	}

	#region IF

	// 初期化
	// この時点で武器情報は渡されていないのでとりあえずｆ初期化のみ
	public void Awake() {
		m_shotMuzzuleFlash = gameObject.AddComponent<ShotMuzzleFlash>();

		m_weaponAttackTimer = 
		m_reloadTimer = 
		m_noFireTimer =
		m_fireStartTime	=	0;

		m_magazineAmmo =
		m_magazineAmmoMax =
		m_spareAmmo = 
		m_spareAmmoMax = 
		m_attackPower	=	0;
		
		m_subResponse = 1.0f;
		m_chargeResponse = 1.0f;
	}

	public void Init(  PlayerWeapon     _parent
					 , WeaponData.ActionType _actionType
					 , WeaponParam  _weaponParam )
	{
		m_parent = _parent;
		m_actionType = _actionType;
		m_weaponParam = _weaponParam;

		if( m_weaponParam == null )		return;

		m_attackPower = (TrickInt)_weaponParam.attackPower;
		m_fireStartTime = (TrickFloat)_weaponParam.lockOnTime;
		m_reloadTime = _weaponParam.reloadTime;

		m_attackInfo = new AttackInfo( _parent.playerControl, _weaponParam.effectPrefab, _weaponParam );

		// 残弾は初期状態がある
		if( m_shotMuzzuleFlash != null ) {
			m_shotMuzzuleFlash.Init( _weaponParam );
		}

		switch( weaponType ) {
		case WeaponParam.WeaponType.TRAP_SET:
			m_magazineAmmo = 1;	// 同時に設置できる最大数
			m_spareAmmo = _weaponParam.maxSpareAmmo;	// 総数
			break;
		
		case WeaponParam.WeaponType.TRAP_RUN:
			m_magazineAmmo = _weaponParam.maxSpareAmmo;	// 予備弾数
			m_spareAmmo = 0;
			break;
		
		case WeaponParam.WeaponType.INVALID:
			m_magazineAmmo = 0;
			m_spareAmmo = 0;
			break;
		
		default:
			m_magazineAmmo = _weaponParam.magazineCount;			// 初期状態は 残弾が満タン
			m_spareAmmo = _weaponParam.maxSpareAmmo;				// 予備弾は限りなく伸ばすよｗ
			break;
		}



		m_spareAmmoMax = m_spareAmmo;
		m_magazineAmmoMax = m_magazineAmmo;
	}

	// スキルにより影響を受けるステータスの初期化と更新
	public void InitPlayerReinforce( ItemBoxWeaponSingle _single ) 
	{
		if( _single == null ) return;
		if( _single.baseParam == null ) return;
		if( _single.baseParam.isTrap ) return;	// トラップは処理しない

		// リロードタイムCSV直読み対策

		m_reloadTime = _single.GetReloadTime( m_actionType );
		switch( m_actionType ) {
		case WeaponData.ActionType.ACT1:
			//	発射待機時間応答率
			m_fireStartTime = (TrickFloat)_single.fireStartTime;
			break;
		case WeaponData.ActionType.ACT2:
			//	リロード時間応答率
			m_subResponse = _single.fireStartTimeSub;
			break;

		case WeaponData.ActionType.ACT3:
			// レーザー発射待機時間応答率
			m_chargeResponse = _single.fireStartTimeCharge;
			break;
		}

		switch( weaponType ) {
		case WeaponParam.WeaponType.TRAP_SET:
			m_magazineAmmo = 1;	// 同時に設置できる最大数
			m_spareAmmo = (TrickInt)_single.GetMagazineCount( m_actionType );	// 総数
			break;
		
		case WeaponParam.WeaponType.TRAP_RUN:
			m_magazineAmmo = _single.GetMagazineCount( m_actionType );	// 予備弾数
			m_spareAmmo = (TrickInt)0;
			break;
		
		case WeaponParam.WeaponType.INVALID:
			m_magazineAmmo = (TrickInt)0;
			m_spareAmmo = (TrickInt)0;
			break;
		
		default:

			m_magazineAmmo	=	(TrickInt)_single.GetMagazineCount( m_actionType );

			if( actionType == WeaponData.ActionType.ACT1 && m_spareAmmo > (TrickInt)0 ) {
				m_spareAmmo		=	m_magazineAmmo;	// 予備弾は限りなく伸ばすよｗ
			}
			
			if( m_actionType == WeaponData.ActionType.ACT2 ) {
				m_magazineAmmo = (TrickInt)1;
				m_spareAmmo = (TrickInt)(_single.GetMagazineCount( m_actionType ) - 1);
				if( m_spareAmmo <= (TrickInt)0 ) {
					m_magazineAmmo = (TrickInt)0;
					m_spareAmmo = (TrickInt)0;
				}
			}

			m_attackPower = (TrickInt)_single.GetAttackPower( m_actionType );	// 攻撃力

			break;
		}


		m_spareAmmoMax = m_spareAmmo;
		m_magazineAmmoMax = m_magazineAmmo;

		m_attackInfo.attackPower = (int)m_attackPower;	// 攻撃力
		m_attackInfo.lifeMaxDamage = (int)((float)m_attackPower * _single.GetLifeMaxDamageRate( m_actionType ) / 100);	// 四肢破壊で与えるダメージ
		m_attackInfo.criticalRate = _single.GetCriticalRate( m_actionType );	// クリティカル発生確率
		m_attackInfo.criticalDamageRate = _single.GetCriticalDamageRate( m_actionType );	// クリティカルでダメージアップするレート
		m_attackInfo.distanceZeroSpec = _single.GetDistanceRateZero( m_actionType );	// 超超近距離でダメージアップするレート
		m_attackInfo.distanceShortSpec = _single.GetDistanceRateShort( m_actionType );	// 近距離ダメージレート
		m_attackInfo.distanceMiddleSpec = _single.GetDistanceRateMiddle( m_actionType );	// 中距離ダメージレート
		m_attackInfo.distanceLongSpec = _single.GetDistanceRateLong( m_actionType );	// 遠距離ダメージレート
		m_attackInfo.distanceVeryLongSpec = _single.GetDistanceRateVeryLong( m_actionType );	// 超遠距離ダメージレート
	}


	void Update() {
		if( m_updateFixed == false ) UpdateImpl();
	}

	void FixedUpdate() { 
		if( m_updateFixed == true ) UpdateImpl();
	}


	void UpdateImpl()  { 
		bool loop = false;
		m_lastFireBullet = null;
		do {
			switch( m_state ) {
			case State.Idle:	loop = UpdateIdle();	break;
			case State.Start:	loop = UpdateStart();	break;
			case State.Active:	loop = UpdateActive();	break;
			default:	loop = true;	break;
			}
		} while( loop == false );
		
	
	}

	
	bool UpdateIdle() {
		m_playerAnimation	= PlayerAnimationControl.AnimationUpper.Invalid;
		
		if( m_weaponParam == null )		return true;	// 武器無し

		// リロードを強制された場合は発射を許可しない
		if( m_forceReload ) {
			m_fireRequest = false;
		}
		
		// 武器発射要求が来ているなら発射する
		if( m_fireRequest ) {
			m_state = State.Start;
			m_startTimer = 0f;
			return false;
		}


		// 共通武器としてのACT2、リロード能力
		if( m_actionType == WeaponData.ActionType.ACT2 
			&& m_magazineAmmo <= (TrickInt)0 && m_spareAmmo > (TrickInt)0 ) {
			// 予備弾はあるけど、マガジン内が０の時	常時リロード時間をカウントするものとする

			// リロード経過時間
			
			float setting = 1f;
			

			if( m_parent != null && m_parent.playerControl != null ) {
				setting = m_parent.playerControl.weaponChargeRateBC;
			}

			m_reloadTimer += deltaTime * setting;
			
			m_weaponAttackTimer = subReloadTime - m_reloadTimer;	// ACT2の武器攻撃不能時間に対応させる

			if( m_reloadTimer >= subReloadTime ) {
				// リロード時間となり、リロード発生
				Reload();
				
				// 経過時間リセット
				m_reloadTimer = (TrickFloat)0f;
			}
		}

		// ACT3のアサルトライフルは待機中も発射間隔を更新する
		if( m_actionType == WeaponData.ActionType.ACT3 
			&& m_weaponParam.weaponType == WeaponParam.WeaponType.ASLT_RIFLE ) {
			if( m_weaponAttackTimer > 0f ) {
				m_weaponAttackTimer -= deltaTime;
			}
		}

		// 発射していないのでマズルフラッシュを止める
		m_shotMuzzuleFlash.isActiveEmit = false;
		
		return true;
	}


	// 発射準備状態
	#region INNER	EDIT
	float			m_startTimer 	= 0f;
	#endregion


	bool UpdateStart() {
		m_playerAnimation	= PlayerAnimationControl.AnimationUpper.AttackStart;

		if( m_parent != null && m_parent.playerControl != null ) {
			PlayerAnimationControl.AnimationUpper tmp;
			tmp = m_parent.playerControl.animationControl.animationUpper;
			if( tmp == PlayerAnimationControl.AnimationUpper.Attack ) m_playerAnimation = PlayerAnimationControl.AnimationUpper.Attack;
		}


		// 発射待機状態
		if( EnableLockWaitTime() == false ) {
			m_state = State.Active;
			return false;
		}

		m_startTimer += deltaTime;
		// 発射可能時間に達した
		if( m_startTimer >= m_fireStartTime ) {
			m_state = State.Active;
			return false;
		} 


		// 発射可能時間待ち
		// 発射待ち中に発射要求が解除されたらアイドル状態になる
		if( m_fireRequest == false ) {
			m_state = State.Idle;
		}
		m_fireRequest = false;


		
		return true;
	}
	

	bool UpdateActive() {
		m_playerAnimation	= PlayerAnimationControl.AnimationUpper.Attack;

		// 発射インターバルの更新 - 通常タイプ
		if( m_actionType == WeaponData.ActionType.ACT2 ) {
			if( m_magazineAmmo <= (TrickInt)0 && m_spareAmmo > (TrickInt)0 ) {
					m_weaponAttackTimer -= deltaTime;
			}
		}
		else {
			m_weaponAttackTimer -= deltaTime;
		}




		// NoFireStand効果	発射し続けると自動リロード

		// リロードが行われない　ﾀｲﾏｰ
		float mustReloadTime = 0.3f;

		if( m_parent != null && m_parent.playerControl != null && m_actionType == WeaponData.ActionType.ACT1 ) 
		{
			switch( weaponParam.playerMotionType ) {
			case WeaponParam.PlayerMotionType.STAND:
				// 射撃可能発射
				if( m_magazineAmmo <= 0 ) {
					m_noFireTimer += deltaTime;

					// 指定時間以上発射が出来ていない
					if( m_noFireTimer >= mustReloadTime ) {
						m_noFireTimer = (TrickFloat)0f;

						// もし、残弾が無く、リロードし始めていないならば
						// Reloadを強制する
						m_forceReload = true;
						m_fireRequest = false;
					}
				}
				else{
					m_noFireTimer = (TrickFloat)0f;
				}
				break;
			}
		}


		// 発射要求が来ているか
		if( m_fireRequest ) {
			FireImpl();
			m_fireRequest = false;
		} 
		else {
			// 撃ってないならIdle
			m_state = State.Idle;
			return false;
		}

		return true;
	}

	#endregion


	#region Operation

	// 発射命令
	public void Fire( Vector3 _startPosition
					, Vector3 _direction
					, CameraLockObject _lockObject ) 
	{

		// スナイパーライフルはプレイヤー専用
		if( weaponParam.weaponType == WeaponParam.WeaponType.SNIPER_RIFLE 
			&& m_parent.playerControl == null ) {

			DebugUtil.LogError( "SniperRifleはプレイヤー専用です" );
		}


		// 武器発射要求
		m_fireRequest = true;

		m_fireStartPosition = _startPosition;
		m_fireDirection		= _direction;
		m_fireLockObject	= _lockObject;
	}

	public void FireCharge( Vector3 _startPosition
							, Vector3 _direction
							, CameraLockObject _lockObject 
							, bool	_stepAfterCritical ) 
	{
		m_fireStartPosition	=	_startPosition;
		m_fireDirection		=	_direction;
		m_fireLockObject	=	_lockObject;
		m_stepAfterCritical	=	_stepAfterCritical;
		FireImpl();
	}


	// リロード
	public void Reload() {

		m_forceReload	=	false;


		if( m_spareAmmo <= 0 )		return;		// 予備弾の無い場合は不可能


		// 強制的にマガジンを満タン出来る
		int addammo = magazineAmmoMax;
		if( m_spareAmmo >= addammo ) {
			m_magazineAmmo = addammo;
			if( m_actionType != WeaponData.ActionType.ACT1 ) {
				m_spareAmmo -= addammo;
			}
		}
		else {
			m_magazineAmmo = m_spareAmmo;
			
			m_spareAmmo = 0;	// これで予備弾が尽きた
		}
	}

	// 実際に発射命令
	public void FireImpl() {
		

		if( weaponParam.weaponType == WeaponParam.WeaponType.SNIPER_RIFLE ) {
			// 発射不能
			if( canFire == false ) {

				// 発射不能だが何らかの方法でマズルフラッシュの
				// 消去命令が行われていない場合は、ここで強制的に消す
				m_shotMuzzuleFlash.isActiveEmit = false;
			}
		}
		else {
			if( canFire == false ) {
				m_shotMuzzuleFlash.isActiveEmit = false;
				return;
			}
		}

		switch( weaponType ) {
		case WeaponParam.WeaponType.INVALID:
			return;

		case WeaponParam.WeaponType.SNIPER_RIFLE:
			SniperRifleImpl();
			return;

		case WeaponParam.WeaponType.B_NORMAL:
			WeaponBNormalImpl();
			return;

		case WeaponParam.WeaponType.TRAP_SET:
			TrapSetImpl();
			return;

		case WeaponParam.WeaponType.TRAP_RUN:
			// 強制起爆はPlayerWeaponに置く
			m_parent.TrapRunImpl( m_actionType );
			return;

		}
		// 発射！
		FireBullet( m_fireStartPosition, m_fireDirection, m_fireLockObject );
	}

	// 銃弾の生成	Attackerは各Fire命令が設定
	public void FireBullet( Vector3 _startPosition
						, Vector3 _direction
						, CameraLockObject _lockObject ) 
	{

		// 武器が有効でない
		if( canFire == false )		return;


		m_fireStartPosition = _startPosition;
		m_fireDirection		= _direction;
		m_fireLockObject	= _lockObject;

		WeaponParam weapon = m_weaponParam;
		ShotFireInfo firepos = new ShotFireInfo();

		//　基本情報
		firepos.lockObject = _lockObject;
		firepos.startPosition = _startPosition;
		firepos.direction = _direction;


		if( _lockObject != null ) {
			firepos.InitLock( _startPosition, _lockObject );
			Vector3 dir = (_lockObject.transform.position - _startPosition);
			firepos.direction = dir.normalized;
		}

		switch( weapon.weaponType ) {
		// チャージミサイル砲は別のロックオンターゲットを持つことがある
		case WeaponParam.WeaponType.CHARGE_MISSILE:
			if( _direction != Vector3.zero ) firepos.direction = _direction.normalized;
			break;
		}

		// MuzzleFlash開始

		if( m_shotMuzzuleFlash != null ) {
			m_shotMuzzuleFlash.StartEffect( m_parent.firePoint );
		}
		if( m_parent.firePoint == null ) {
			DebugUtil.LogIxravio( "MuzzuleFlash Parent = null" );
		}



		// マルチプルタイプ情報
		MultiFireParam multi = weapon.multiFireParam;
		MultiFireParam.MultiFireType multiType = multi.multiFireType;
		int fireCount = multi.fireCount;

		if(	fireCount <= 1 ) {
			fireCount = 1;
			multiType = MultiFireParam.MultiFireType.SINGLE;
		}

		AttackInfo attack = m_attackInfo;
		if( weaponParam.weaponType == WeaponParam.WeaponType.CHARGE_SPREAD ) {
			fireCount = m_multiSpreadFireCount;
			if( fireCount <= 1 ) {
				multiType = MultiFireParam.MultiFireType.SINGLE;
			}
		}

		
		for( int i=0; i<fireCount; ++i ) {

			ShotFireInfo finalpos = firepos;
			Vector3 right = m_parent.lockon.owner.gameObject.transform.right;
			Vector3 up = m_parent.lockon.owner.gameObject.transform.up;
			
			float angle = multi.m_multiRange / (fireCount-1) * i;
			
			switch( multiType ) {
				case MultiFireParam.MultiFireType.SINGLE:
					break;

				case MultiFireParam.MultiFireType.S_LINE:	// ターゲットへ横に銃弾をばらつかせる
					Vector3 pos = (-right * (multi.m_multiRange/2.0f)) + (right * angle);
					if( _lockObject != null ) {
						finalpos.targetPos = firepos.targetPos + pos;
					}
					break;

				case MultiFireParam.MultiFireType.V_LINE:	// ターゲットへ縦に銃弾をばらつかせる
					Vector3 vpos = (-up * (multi.m_multiRange/2.0f)) + (up * angle);
					finalpos.targetPos = firepos.targetPos + vpos;
					break;

				case MultiFireParam.MultiFireType.S_WAY:	// ショットガン風に弾を広げるぜー
				case MultiFireParam.MultiFireType.V_WAY:	// 縦にショットガン風

				Vector3 way = m_parent.lockon.owner.transform.up;
				if( multiType == MultiFireParam.MultiFireType.V_WAY ) {
					way = m_parent.lockon.owner.transform.right;
				}
				angle -= multi.m_multiRange/2.0f;
				Quaternion q = Quaternion.AngleAxis( angle, way );
				finalpos.direction = q * finalpos.direction;

				break;
			}
			finalpos = CircleSizeCalc( finalpos, _lockObject );
			

			Object bulletbase = Instantiate( weapon.bulletPrefab, finalpos.startPosition, m_parent.playerControl != null ? Quaternion.LookRotation( finalpos.direction ) : m_parent.BulletRotate );
			GameObject bulletobj = bulletbase as GameObject;
			if( bulletobj == null )		return;


			ShotBullet bullet = bulletobj.GetComponent("ShotBullet") as ShotBullet;
			if( bullet == null ) {
				DebugUtil.Log( "Fire Not Bullet" );
				return;
			}

			if( audio != null ) {
				audio.Play();
			}


			GameObject	targetobject = null;
			

			if( _lockObject != null ) targetobject = _lockObject.gameObject;



			// ステップ攻撃中クリティカル
			bool overBoost = false;
			if( m_parent.playerControl != null ) {
				overBoost = m_parent.playerControl.overBoost.isActive;

				// このフラグは DashAttack-Action時に某所で設定される
				// 壁レンゲキの壁を待っている時に攻撃武器をあまり使
				// っていないとステップクリティカルが発生した
				switch( m_actionType ) {
				case WeaponData.ActionType.ACT2:
				case WeaponData.ActionType.ACT3:
					if( m_parent.playerControl.enableStepAfterCritical || m_stepAfterCritical ) {
						overBoost = true;
					}
					break;
				}
			}




			CameraLockObject.Type lockobjtype = CameraLockObject.Type.Player;
			if( _lockObject != null ) {
				lockobjtype = _lockObject.type;
			}
			else{
				if( m_parent.lockon != null ) {
					lockobjtype = m_parent.lockon.lockType;
				}
			}


			bullet.Init( attack, weapon, finalpos.direction * weapon.bulletSpeed, targetobject, lockobjtype, overBoost );
			bullet.hitBtlSE	=	weapon.hitSoundSE;	
			bullet.lifeTime =	m_outLifeTime;

			m_lastFireBullet = bullet;

			// 弾の消費
			FireAmmoOnce();
			
			//	残弾がゼロならファイア終了
			if( m_magazineAmmo <= (TrickInt)0 ) break;
		}


		// 発射時のパーツ
		FireOnce( firepos.startPosition );
		m_shotMuzzuleFlash.isActiveEmit = true;
	}

	// 射撃開始時
	void FireOnce( Vector3 _firePoint ) {

		// 発射記憶時間
		m_outLifeTime = 0f;

		// 射撃開始処理
		m_weaponAttackTimer	=	attackInterval;

		// ロックショットなので直後にリロードしてよい
		if( weaponParam.weaponType == WeaponParam.WeaponType.SNIPER_RIFLE ) {
			m_weaponAttackTimer = 0;
		}

		// とりあえずサウンド　IDをそのまま格納して野良定数引き
		SoundID snd = (SoundID)m_weaponParam.fireSoundSE;
		if( snd != (SoundID)0 ) {
			SoundManager.instance.Play3D( snd, _firePoint );
		}


		switch( m_actionType ) {
		case WeaponData.ActionType.ACT2:
		case WeaponData.ActionType.ACT3:
			if( m_parent.playerControl != null ) {
				m_parent.playerControl.ClearStepAfterAttackTimer();
			}
			m_stepAfterCritical = false;
			break;
		}
	}

	//　銃弾発射による
	// 残弾の変動
	void FireAmmoOnce() {
		m_magazineAmmo--;
	}

	#endregion


	// 種類別

	// スナイパーライフル
	void SniperRifleImpl() {
		if( m_parent.playerControl == null ) {
			DebugUtil.LogError( "SniperRifleはプレイヤー専用です" );
			return;
		}
		
		if( m_parent.playerControl.canStartPlayerAction ) {
			m_parent.playerControl.StartPlayerAction( new PlayerActionSniperRifle( m_parent.playerControl
																					, this
																					, m_fireLockObject ) );
		}
	}

	void WeaponBNormalImpl() {
		if( m_parent.playerControl == null ) {
			DebugUtil.LogError( "WeaponBNormalはプレイヤー専用です" );
			return;
		}

		if( m_parent.playerControl.canStartPlayerAction ) {
			m_parent.playerControl.StartPlayerAction( new PlayerActionWeaponAttack( m_parent.playerControl
																					, this
																					, m_fireLockObject ) );
		}
	}


	// TRAP SetAreaFire
	void TrapSetImpl() {
		DebugUtil.Log( "TrapSetImpl" );
		if( m_parent.actveTrapCount >= m_weaponParam.trapSetCount ) {
			if( m_weaponParam.trapSetCount == 0 ) {
				DebugUtil.LogError( "トラップ最大設置数が０になっています" );
			}

			DebugUtil.Log( "TrapCount is max" );

			return;
		}
		
		if( m_parent.playerControl.StartPlayerAction(
									new PlayerTrapSet( 
											 m_parent.playerControl
											 , m_parent
											 , m_weaponParam
											 , m_actionType)) == false ) {
			DebugUtil.Log( "Trapset PlayerAction Regist Failed" );
		}


	}

	
	// TRAP 設置成功時
	public void OnTrapSetSuccess() {
		FireOnce( m_parent.playerControl.attachTransform.position );
		FireAmmoOnce();
	}



	// TRAP 強制起爆おんり
	public void OnTrapRun() {
		Vector3 fireFoint = Vector3.zero;
		if( m_parent != null && m_parent.playerControl != null ) {
			fireFoint = m_parent.playerControl.attachTransform.position;
		}

		FireOnce( fireFoint );
		FireAmmoOnce();
	}


	ShotFireInfo CircleSizeCalc( ShotFireInfo _src, CameraLockObject _obj ) {
		WeaponParam param = m_weaponParam;

		// エイム有効フラグが立っていない武器はエイム不可で無条件に直進する
		if( param.hitCircleSize <= 0.0f ) {
			return _src;
		}

		float	hitAreaSize		= _src.distance/100;
		Vector3	randomDir		= Random.onUnitSphere;
		Vector3	randomDirPos	= randomDir * hitAreaSize * param.hitCircleSize;

		_src.targetPos = _src.targetPos + randomDirPos;

		return _src;
	}


	public void HealAmmmo( int _count ) {

		if( m_actionType == WeaponData.ActionType.ACT3 ) {
			// チャージ
			m_magazineAmmo += _count;
			if( m_magazineAmmo > magazineAmmoMax ) {
				m_magazineAmmo = magazineAmmoMax;
			}
		}
		else {
			int addmax = (int)m_spareAmmoMax;
			
			if( m_actionType == WeaponData.ActionType.ACT2 ) {
				addmax += magazineAmmoMax;
			} 
			
			m_spareAmmo += _count;
			
			if( m_spareAmmo > addmax ) {
				m_spareAmmo = addmax;
			}
		}
	}


	// ボス
	public void BossNoFire() {
		m_weaponAttackTimer -= deltaTime;
	}
}
