//キャラクター間で共通のパラメータデータの型を作る
public struct BossWepParamList {
    
	public int uniqueNo;
	public int group_no;
    public int boss_id;
	public int boss_rank;
	public float skill_wait_sec;
	public int weaponType;
	public float fireStartTime;
	public int bulletType;
	public int damageType;
	public int attackPower;
	public int lifeDamageRate;
	public int magazineCount;
	public float bulletSpeed;
	public float shotInterval;
	public float hitCircleSize;
	public float criticalRate;
	public float criticalDamageRate;
	/// <summary>
	/// The struct stores homingAngle and homingAngleMax separately and never checks that the first
	/// stays within the second.
	/// </summary>
	public float homingAngle;
	public float homingAngleMax;
	public float lifeTime;
	public float lifeDistance;
	/// <summary>
	/// The multi-fire settings are three ints and one float with no bounds enforced here, so zero
	/// or negative counts pass through as given.
	/// </summary>
	public int multiFirePattern;
	public int multiFireCount;
	public int multiFireRange;
	public float multiFireDelayTime;
	/// <summary>
	/// Nothing here checks that the five distance values rise in order from zero to very long; any
	/// ordering comes only from the values passed in.
	/// </summary>
	public float distanceZero;
	public float distanceShort;
	public float distanceMiddle;
	public float distanceLong;
	public float distanceVeryLong;
	public int muzzleEffect;
	public int hitEffect;
	public int anyhitEffect;
	public int fireSE;
	public int hitSE;
	public int force_play_hitSE;
	public int hitSoundSEPlayer;
	public int PlayerReaction;
	/// <summary>
	/// The CameraShake flag and CameraShakeTime are independent fields, so a shake time can be
	/// stored even while the flag is false.
	/// </summary>
	public bool CameraShake;
	public float CameraShakeTime;
	/// <summary>
	/// These two angle limits are plain floats with no range applied when the struct is built.
	/// </summary>
	public float xzAngleLimit;
	public float yzAngleLimit;
	public float healStopTime;

	/// <summary>
	/// Each of the 43 arguments maps, in the same order as the field declarations, to the field
	/// with the same name minus the underscore, and is stored unchanged with no range checks,
	/// clamping or defaults, so every caller must pass every value explicitly.
	/// </summary>
	public BossWepParamList(int _uniqueNo, int _group_no, int _boss_id, int _boss_rank, float _skill_wait_sec, int _weaponType, float _fireStartTime, int _bulletType,
	                        int _damageType, int _attackPower, int _lifeDamageRate, int _magazineCount, float _bulletSpeed, float _shotInterval,
	                        float _hitCircleSize, float _criticalRate, float _criticalDamageRate, float _homingAngle, float _homingAngleMax,
	                        float _lifeTime, float _lifeDistance, int _multiFirePattern, int _multiFireCount, int _multiFireRange, float _multiFireDelayTime,
	                        float _distanceZero, float _distanceShort, float _distanceMiddle, float _distanceLong, float _distanceVeryLong, int _muzzleEffect, 
	                        int _hitEffect, int _anyhitEffect, int _fireSE, int _hitSE, int _force_play_hitSE, int _hitSoundSEPlayer, int _PlayerReaction, 
	                        bool _CameraShake, float _CameraShakeTime, float _xzAngleLimit, float _yzAngleLimit, float _healStopTime) {
        // Every field is assigned exactly once here; dropping an assignment leaves that field at
        // its type's default (0, 0f or false) or, with older C# compilers, stops the struct from
        // compiling.
        uniqueNo = _uniqueNo;
		group_no = _group_no;
		boss_id = _boss_id;
		boss_rank = _boss_rank;
		skill_wait_sec = _skill_wait_sec;
		weaponType = _weaponType;
		fireStartTime = _fireStartTime;
		bulletType = _bulletType;
		damageType = _damageType;
		attackPower = _attackPower;
		lifeDamageRate = _lifeDamageRate;
		magazineCount = _magazineCount;
		bulletSpeed = _bulletSpeed;
		shotInterval = _shotInterval;
        hitCircleSize = _hitCircleSize;
		criticalRate = _criticalRate;
		criticalDamageRate = _criticalDamageRate;
		homingAngle = _homingAngle;
		homingAngleMax = _homingAngleMax;
		lifeTime = _lifeTime;
		lifeDistance = _lifeDistance;
        multiFirePattern = _multiFirePattern;
        multiFireCount = _multiFireCount;
        multiFireRange = _multiFireRange;
        multiFireDelayTime = _multiFireDelayTime;
		distanceZero = _distanceZero;
        distanceShort = _distanceShort;
        distanceMiddle = _distanceMiddle;
        distanceLong = _distanceLong;
        distanceVeryLong = _distanceVeryLong;
		muzzleEffect = _muzzleEffect;
		hitEffect = _hitEffect;
		anyhitEffect = _anyhitEffect;
		fireSE = _fireSE;
		hitSE = _hitSE;
		force_play_hitSE = _force_play_hitSE;
		hitSoundSEPlayer = _hitSoundSEPlayer;
		PlayerReaction = _PlayerReaction;
		CameraShake = _CameraShake;
		CameraShakeTime = _CameraShakeTime;
		xzAngleLimit = _xzAngleLimit;
		yzAngleLimit = _yzAngleLimit;
		healStopTime = _healStopTime;
    }
}
