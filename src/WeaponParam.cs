/*
 * Describes one weapon as a serializable set of values that is filled once by one of two
 * constructors: one reads a player weapon master row (WeaponListParam), the other a boss weapon
 * row (BossWepParamList). Each constructor copies fields, casts integer codes to the nested enums,
 * turns percentage integers into fractions and looks up bullet, muzzle and hit prefabs through the
 * matching collection's instance. Fields a constructor does not assign keep their initializers or
 * type defaults, so the two origins populate different subsets. No member of the class writes a
 * field after construction; the properties only read, and some derive values on each read, such as
 * scaling distances by 10 or routing sound numbers to the player or boss collection by range.
 */
using UnityEngine;

/// <summary>
/// 武器パラメータ
/// </summary>
[System.Serializable]
public class WeaponParam {
	
	//----------------------------------------------------------------------------------------
	// 定数.
	//----------------------------------------------------------------------------------------

	/// <summary>
	/// マルチロックの最大数
	/// </summary>
	public const int MULTILOCK_MAX = 3;

	/// <summary>
	/// ヒット判定サークルの距離基準
	/// </summary>
	public const float HIT_CIRCLE_BASE_DISTANCE = 100f;

	/// <summary>
	/// ボス武器発射音の先頭番号
	/// </summary>
	private const int BOSS_FIRE_SE_FIRST = 102;

	/// <summary>
	/// ボス武器発射音の末尾番号
	/// </summary>
	private const int BOSS_FIRE_SE_LAST = 112;

	/// <summary>
	/// ボス武器ヒット音の先頭番号
	/// </summary>
	private const int BOSS_HIT_SE_FIRST = 113;

	/// <summary>
	/// ボス武器ヒット音の末尾番号
	/// </summary>
	private const int BOSS_HIT_SE_LAST = 117;

	//----------------------------------------------------------------------------------------
	// 列挙.
	//----------------------------------------------------------------------------------------

	/// <summary>
	/// 武器クラス反区分
	/// </summary>
	public enum WeaponClass{
		INVALID = 0,							///< 無効値
		ENTRY,									///< 入門用（低級）
		MIDDLE,									///< 中級
		HIGH_END,								///< 高級
		RARE,									///< レア
		SUPER_RARE,								///< スーパーレア
		/// <summary>
		/// MAX equals the count of the members before it, here 6, so it can size arrays indexed by
		/// this enum.
		/// </summary>
		MAX,
	}

	/// <summary>
	/// 武器大区分
	/// </summary>
	public enum WeaponKind{
		INVALID = 0,							///< 無効値
		ASRT_RIFLE,								///< アサルトライフル
		SNIPER_RIFLE,							///< スナイパーライフル
		BAZOOKA,								///< バズーカ
		TRAP,									///< トラップ
		/// <summary>
		/// The three BREED_ kinds are the only values for which isBreed (and isBleed) returns true.
		/// </summary>
		BREED_ASRT_RIFLE,						///< ブリードアサルトライフル
		BREED_SNIPER_RIFLE,						///< ブリードスナイパーライフル
		BREED_BAZOOKA,							///< ブリードバズーカ
		/// <summary>
		/// MAX equals the count of the members before it, here 8.
		/// </summary>
		MAX,
	}

	/// <summary>
	/// 武器種別
	/// </summary>
	public enum WeaponType{
		INVALID = 0,			///< 無効値
		ASLT_RIFLE,				///< アサルトライフル
		SNIPER_RIFLE,			///< スナイパーライフル
		MISSILE,				///< 誘導ミサイル
		/// <summary>
		/// isTrap is true only for TRAP_SET, and only when the weapon's action is ACT1; TRAP_RUN
		/// never makes isTrap true.
		/// </summary>
		TRAP_SET,				///< 設置型トラップ
		TRAP_RUN,				///< 継続型トラップ
		/// <summary>
		/// NeedWeapon3ChargeGauge accepts CHARGE_MISSILE, CHARGE_SPREAD and CHARGE_LASER, but
		/// isChargeType accepts only CHARGE_MISSILE.
		/// </summary>
		CHARGE_MISSILE,			///< チャージミサイル
		BEAM,					///< ビーム兵器
		WORMCLD_POISON,			///< ワームクラウド汁
		CHARGE_SPREAD,			///< チャージ拡散
		B_NORMAL,				///< ボス武器ノーマル
		CHARGE_LASER,			///< チャージレーザー
		DINO_FLAME,				///< ディノ火炎放射
		EAGLE_CUTTER,			///< イーグル魔法
		/// <summary>
		/// MAX equals the count of the members before it, here 14.
		/// </summary>
		MAX,
	}

	/// <summary>
	/// ダメージ判定タイプ
	/// </summary>
	public enum DamageType{
		DAMAGE = 0,			///< ダメージ与える
		/// <summary>
		/// trapBindTime returns a non-zero time only when the weapon's damage type is TRAP_BIND.
		/// </summary>
		TRAP_BIND,			///< 束縛トラップ
		TRAP_BOMB,			///< 爆弾トラップ
		HEAL_STOP,			///< 回復停止トラップ
	}

	/// <summary>
	/// 制御エフェクトの種別
	/// </summary>
	public enum DispControl{
		NONE = 0,		///< エフェクト無し
		RIFLE,			///< ライフル銃を構えた時のエフェクト
		CHARGE_LASER,	///< チャージレーザー時のエフェクト
	}

	/// <summary>
	/// ヒットエフェクトの種別
	/// </summary>
	public enum HitEffect{
		INVALID = 0,		///< 無効
		HIT_BULLET,			///< 銃弾ヒットエフェクト
		HIT_ROCKET,			///< ミサイルヒットエフェクト
		HIT_BEAM,			///< レーザービームヒットエフェクト
		/// <summary>
		/// HIT_CHARGE_LASER has the value 4, the number that effectPrefab and
		/// effectPrefabChargeLaser compare hitEffectType against.
		/// </summary>
		HIT_CHARGE_LASER,	///< チャージレーザーヒットエフェクト
	}

	/// <summary>
	/// アイコンの種別
	/// </summary>
	public enum IconIndex
	{
		ASLT_RIFLE = 0,
		SNIPER_RIFLE,
		BAZOOKA,
		MISSILE,
		TRAP_BOMB,
		TRAP_BIND,
		/// <summary>
		/// MAX equals the count of the members before it, here 6.
		/// </summary>
		MAX,
	}

	/// <summary>
	/// プレイヤーモーションの種別
	/// </summary>
	public enum PlayerMotionType{
		MOTION_ASLT = 0,		///< アサルトライフルモーション
		MOTION_SNIPER,			///< スナイパーライフルモーション
		MOTION_BAZOOKA,			///< バズーカモーション
		MOTION_TRAP,			///< トラップモーション（未実装）
		MOTION_INVALID,			///< 無効タイプ
		STAND,					///< 立ち撃ちモーション（撃ち続けると自動リロード）
	}

	/// <summary>
	/// 被弾時のプレイヤーのリアクション
	/// </summary>
	public enum PlayerReaction{
		Normal = 0,		///< 通常
		Down,			///< ダウン
		/// <summary>
		/// The WeaponListParam constructor always assigns None; only the boss constructor takes the
		/// reaction from data.
		/// </summary>
		None,			///< のけ反りなし
		Short,			///< のけ反り短い
		DownTornade,	///< 竜巻＋のけぞり
	}


//　共通情報

	public string     name;						///< ウェポンの名前

	/// <summary>
	/// Both constructors end by copying this number, as text, into name.
	/// </summary>
	public int		m_uniqueNo;					///< 武器固有番号 .
	public string	m_fileName;					///< モデルのファイル名 .
	public string	m_partsAFileName;			///< Aパーツ武器のファイル名 .
	public WeaponType		m_weaponType;		///< 武器種別 .
	public WeaponClass		m_weaponClass;		///< 武器クラス区分 .
	public WeaponKind		m_weaponKind; 		///< 武器大区分 .
	public DamageType		m_damageType;		///< ダメージ判定タイプ .
	public PlayerMotionType    m_playerMotionType;	///< プレイヤーのモーションタイプ
	public PlayerReaction   m_playerReaction;	///< 被弾時のプレイヤーのリアクション
    public WeaponData.ActionType m_actionType; ///< アクションパターン
	public int				m_attackPower;		///< 攻撃力 .
	/// <summary>
	/// Derived at construction as attackPower × lifeDamageRate / 100 in integer arithmetic, so the
	/// remainder is dropped.
	/// </summary>
	public int				m_lifeMaxDamage;	///< 耐久値依存ダメージ
	/// <summary>
	/// Receives the same source rate as m_lifeMaxDamageRate, but only the WeaponListParam
	/// constructor sets it.
	/// </summary>
	public int				m_dispLifeDamageRate; ///< 耐久値依存ダメージの割合 (こちらが別途管理)
	public float			m_attckInterval;	///< 攻撃間隔 .
	public float			m_lockOnTime;		///< ロックオン . 発射開始にかかる時間
	public GameObject		m_bulletPrefab;		///< 銃弾のプレハブ .
	public GameObject		m_effectPrefab;		///< エフェクトのプレハブ .
	public GameObject		m_fireEffect;		///< 発射エフェクト .
	public GameObject		m_antHitEffectPrefab; ///< アンチ弾ヒットエフェクト.

	/// <summary>
	/// Stored in master-data units; the bulletSpeed property multiplies by 10 on every read.
	/// </summary>
	public float			m_bulletSpeed;		///< 弾速（マップ上での移動価値数）
	public MultiFireParam	m_multiFire;		///< 複数同時発射時のパラメータ情報
	public int				m_muzzleEffectType;	///< マズルエフェクトタイプ
	public DispControl		m_dispControlType;	///< 制御エフェクトの種別

	/// <summary>
	/// The initializer array has MULTILOCK_MAX null slots. The WeaponListParam constructor replaces
	/// it with three filled entries; the boss constructor leaves it as it is.
	/// </summary>
	public WeaponMultiLockArea[]	m_multiLockArea = new WeaponMultiLockArea[MULTILOCK_MAX];		///< マルチロック領域設定データ
	public int				m_lifeMaxDamageRate;///< ライフ上限依存ダメージ割合
	public bool				m_enableShop;		///< ショップで購入できるか
	public int				m_defaultSubParts;	///< サブパーツの初期値
	public int				m_defaultChargeParts;	///< チャージパーツの初期値

	public int				m_buyPrice;			///< 購入金額
	public int				m_sellPrice;		///< 売却金額
	public float			m_critialRate;		///< クリティカル攻撃発生率 .
	public float			m_criticalDamageRate;	///< クリティカル攻撃時ダメージ倍率 .
	public float			m_attackArea;		///< 攻撃範囲（半径） .
	/// <summary>
	/// The initializer 1f stays in effect only if neither constructor runs; both constructors
	/// overwrite these five values from data divided by 100.
	/// </summary>
	public float			m_distanceZeroSpec = 1f;	///< 距離減衰ダメージ計算 0m距離補正
	public float			m_distanceShortSpec = 1f;	///< 距離減衰ダメージ計算 短距離補正
	public float			m_distanceMiddleSpec = 1f;	///< 距離減衰ダメージ計算 中距離補正
	public float			m_distanceLongSpec = 1f;	///< 距離減衰ダメージ計算 遠距離補正
	public float			m_distanceVeryLongSpec = 1f;///< 距離減衰ダメージ計算 超遠距離補正
	public float			m_chargeTimeMax;	///< チャージ時間の最大
	public int				m_hitEffectType;	///< ヒットエフェクトの種別
	/// <summary>
	/// These initial values of 10 remain when the action type matches none of the cases in the
	/// WeaponListParam constructor's switch.
	/// </summary>
	public int				m_magazineCount = 10;		///< マガジン装填数
    public int m_ammoCount = 10;			///< 総弾数
    public int m_reinforceCount;	///< 強化可能回数
    public int m_attackPowerAddOnce;		///< 攻撃力の強化値
    public int m_attackPowerMax;				///< 強化後攻撃力最大値
	public int				m_magazineCountAddOnce; ///< マガジン増加分
	public int				m_magazineCountMax;	///< 強化後マガジン最大値
	public float			m_fireStartTimeDownOnce;///< 発射開始間隔の減少値
	public float			m_fireStartTimeMin;	///< 発射開始間隔の減少後の最小値
	public float			m_criticalRateAddOnce;	///< クリティカル発生率の上昇値
	public float			m_reloadDownAddOnce;///< リロード時間の減少値
	public int				m_lifeMaxDamgaeRateAddOnce;	///< ライフ上限依存ダメージの上昇値
	public float			m_criticalDamageRateAddOnce;///< クリティカルダメージの上昇値
	public float			m_attackAreaAddOnce;///< 攻撃範囲の上昇値
	public float			m_distanceRateAddOnce;	///< 距離減衰ダメージ計算 増加補正
	public int				m_distanceRateAddOnceDisp;	///< 距離減衰ダメージ計算 表示増加補正
	public int				m_distanceZeroSpecDisp;	///< 表示専用 距離減衰ダメージ計算 0m距離補正
	public int				m_distanceShortSpecDisp;	///< 表示専用 距離減衰ダメージ計算 短距離補正
	public int				m_distanceMiddleSpecDisp;	///< 表示専用 距離減衰ダメージ計算 中距離補正
	public int				m_distanceLongSpecDisp;	///< 表示専用 距離減衰ダメージ計算 遠距離補正
	public int				m_distanceVeryLongSpecDisp;	///< 表示専用 距離減衰ダメージ計算 超遠距離補正
	public int				m_distanceRateUpgradeBase;	///< 距離減衰ダメージ計算 アップグレードの基準値
	public float			m_homingAngle;		///< 自動誘導の力の大きさ.
	public float			m_homingMaxTotal;	///< 自動誘導の弾が消滅するまでに向きを変える合計限界角度
	public float			m_lifeTime;			///< 発射後自動で爆発するまでの時間（秒）
	public float			m_lifeDistance;		///< 射程距離
	/// <summary>
	/// Raw master-data size; the hitCircleSize property returns it multiplied by 10.
	/// </summary>
	public float			m_hitCircleSize;	///< ヒット判定用サークルのサイズ.
	/// <summary>
	/// Assigned by neither constructor, so it stays 0 unless set elsewhere, and boostAttackInterval
	/// then falls back to attackInterval.
	/// </summary>
	public float			m_boostAttackInterval;	///< ブースト中攻撃間隔
	public float			m_reloadTime;		///< リロード時間（秒）
	public float			m_reloadTimeDownOnce;///< リロード時間減少時間（秒）
	public int 				m_trapSetCount;		///< 設置トラップ/維持トラップの最大数
	public IconIndex		m_iconIndex;		///< アイコンの種別
	public string			m_iconName;			///< アイコンの名称

	public bool				m_hitCameraShake;	///< カメラの揺れ
	public float			m_hitCameraShakeTime;///< カメラの揺れ時間

	public float			m_XZAngleLimit;		///< XZ角度制限
	public float			m_YZAngleLimit;		///< YZ角度制限

	//　サウンド情報
	public int				m_bulletType;		///< 銃弾タイプ
	/// <summary>
	/// The boss constructor stores the data number plus BOSS_FIRE_SE_FIRST; the player constructor
	/// stores it unchanged. fireSoundSE uses that offset to choose which collection resolves the
	/// sound.
	/// </summary>
	public int				m_fireSoundSE;		///< 発射音
	public int				m_hitSoundSE;		///< ヒット音
	public int				m_hitSoundSEPlayer;	///< プレイヤー専用ヒット音

	/// <summary>
	/// Only the boss constructor assigns this, so player weapons keep 1 and ForcePlayhitSE is true
	/// for them.
	/// </summary>
	public int				m_force_play_hitSE = 1;	///< ヒット音強制再生

	/// <summary>
	/// Assigned only by the boss constructor; it converts the data value to float.
	/// </summary>
	public float			m_healStopTime;		///< 回復停止時間/デバフ時間

	/// <summary>
	/// マスターパラメータから生成
	/// </summary>
	/// <param name="_param">パラメータデータ</param>
	public WeaponParam( WeaponListParam _param )
	{
        // 識別情報系.
        m_uniqueNo = _param.uniqueNo;
        // Identity and classification: the integer codes below are cast straight to enums, and C#
        // keeps any integer, in range or not, as the enum value.
        m_fileName = _param.modelName;
        m_partsAFileName = _param.partsAModel;
        m_weaponType = (WeaponParam.WeaponType)_param.weaponType;
        // The class tier comes from the row's weaponRare column.
        m_weaponClass = (WeaponParam.WeaponClass)_param.weaponRare;
        m_weaponKind = (WeaponParam.WeaponKind)_param.weaponKind;
        m_damageType = (WeaponParam.DamageType)_param.damageType;
        m_playerMotionType = (WeaponParam.PlayerMotionType)_param.playerMotionType;
		// Player weapon data has no reaction column, so every player weapon gets
		// PlayerReaction.None.
		m_playerReaction = PlayerReaction.None;

        // 基礎ステータス.
        m_actionType = (WeaponData.ActionType)_param.actionType;
        m_attackPower = _param.attackPower;
		m_lifeMaxDamageRate = _param.lifeDamageRate;
		// The product is formed in int before dividing; e.g. attackPower 33 and rate 10 give 330 /
		// 100 = 3.
		m_lifeMaxDamage = (_param.attackPower * _param.lifeDamageRate / 100);
		m_dispLifeDamageRate = _param.lifeDamageRate;
        m_attckInterval = _param.shotInterval;
        m_lockOnTime = _param.fireStartTime;
        m_reloadTime = _param.reloadTime;
        // m_reloadTimeDownOnce and m_reloadDownAddOnce (set further down) both take
        // Pre_reloadTime, so the two properties return the same number.
        m_reloadTimeDownOnce = _param.Pre_reloadTime;
        m_bulletSpeed = _param.bulletSpeed;
        m_attackArea = _param.attackRadious;

        // マルチロック周り.
        m_multiFire = new MultiFireParam();
        // A new MultiFireParam is created for each weapon, so these four settings are never shared
        // with another WeaponParam.
        m_multiFire.m_multiFireType = (MultiFireParam.MultiFireType)_param.multiFirePattern;
        m_multiFire.m_fireCount = _param.multiFireCount;
        m_multiFire.m_multiRange = _param.multiFireRange;
        m_multiFire.m_delayTime = _param.multiFireDelayTime;
        

        /* 強化パラメータ */
        m_reinforceCount = _param.Max_up;
        m_attackPowerAddOnce = _param.Per_attackPower;
        // The ceiling after all upgrades: e.g. base 100, 5 per upgrade, Max_up 10 gives 5 × 10 +
        // 100 = 150.
        m_attackPowerMax = _param.Per_attackPower * m_reinforceCount + m_attackPower;
		m_magazineCountAddOnce = _param.Per_magazineCount;
		m_fireStartTimeDownOnce = _param.Per_fireStartTime;
		// The floor of the fire-start time after every upgrade: e.g. 1.0 − 0.05 × 10 = 0.5. No
		// lower bound is applied, so large step values give a negative result.
		m_fireStartTimeMin = m_lockOnTime - m_fireStartTimeDownOnce * m_reinforceCount;
		// The master data holds percentages; multiplying by 0.01 turns 5 into 0.05.
		m_criticalRateAddOnce = _param.Pre_criticalRate * 0.01f;
		m_criticalDamageRateAddOnce = _param.PrecriticalDamageRate * 0.01f;
		m_reloadDownAddOnce = _param.Pre_reloadTime;
		m_lifeMaxDamgaeRateAddOnce = _param.Pre_lifeDamage;



        // 溜め撃ち.
        m_chargeTimeMax = _param.chargeTime;
        // Every slot must be constructed before the per-slot assignments below; multiLockMax also
        // reads every slot.
        m_multiLockArea = new WeaponMultiLockArea[3];
        for (int i = 0; i < m_multiLockArea.Length; ++i)
        {
            m_multiLockArea[i] = new WeaponMultiLockArea();
        }
        // Index 0, 1 and 2 take the charge columns with suffix 1, 2 and 3 respectively.
        m_multiLockArea[0].m_angle = _param.chargeLockAngle1;
        m_multiLockArea[0].m_distance = _param.chargeLockDistance1;
        m_multiLockArea[0].m_multiLockCount = _param.chargeMultiLock1;
        m_multiLockArea[0].m_fireCount = _param.chargeFireCount1;
        m_multiLockArea[0].m_attackTime = _param.chargeAttackTime1;
        m_multiLockArea[1].m_angle = _param.chargeLockAngle2;
        m_multiLockArea[1].m_distance = _param.chargeLockDistance2;
        m_multiLockArea[1].m_multiLockCount = _param.chargeMultiLock2;
        m_multiLockArea[1].m_fireCount = _param.chargeFireCount2;
        m_multiLockArea[1].m_attackTime = _param.chargeAttackTime2;
        m_multiLockArea[2].m_angle = _param.chargeLockAngle3;
        m_multiLockArea[2].m_distance = _param.chargeLockDistance3;
        m_multiLockArea[2].m_multiLockCount = _param.chargeMultiLock3;
        m_multiLockArea[2].m_fireCount = _param.chargeFireCount3;
        m_multiLockArea[2].m_attackTime = _param.chargeAttackTime3;


        /* 確率系 */
        m_critialRate = (float)_param.criticalRate * 0.01f;
        m_criticalDamageRate = (float)_param.criticalDamageRate * 0.01f;
		// Distance multipliers become fractions, e.g. 80 becomes 0.8.
		m_distanceZeroSpec = (float)_param.distanceZero * 0.01f;
		m_distanceShortSpec = (float)_param.distanceShort * 0.01f;
		m_distanceMiddleSpec = (float)_param.distanceMiddle * 0.01f;
		m_distanceLongSpec = (float)_param.distanceLong * 0.01f;
		m_distanceVeryLongSpec = (float)_param.distanceVeryLong * 0.01f;
		m_distanceRateAddOnce = (float)_param.distanceRateAddOnce * 0.01f;
		// The display copies keep the undivided integer, e.g. 80, so the UI can show percentages
		// without rounding.
		m_distanceZeroSpecDisp = (int)_param.distanceZero;
		m_distanceShortSpecDisp = (int)_param.distanceShort;
		m_distanceMiddleSpecDisp = (int)_param.distanceMiddle;
		m_distanceLongSpecDisp = (int)_param.distanceLong;
		m_distanceVeryLongSpecDisp = (int)_param.distanceVeryLong;
		m_distanceRateUpgradeBase = _param.distanceUpgradeBase;
		m_distanceRateAddOnceDisp = (int)_param.distanceRateAddOnce;

		// 自動誘導関連
		m_homingAngle = _param.homingAngle;
		m_homingMaxTotal = _param.homingAngleMax;
		m_lifeTime = _param.lifeTime;
		m_lifeDistance = _param.lifeDistance;
		m_hitCircleSize = _param.hitCircleSize;

        // アイコン関連.
        m_iconIndex = (WeaponParam.IconIndex)_param.iconIndex;
        m_iconName = _param.iconName;

		// Any non-zero shopEnable counts as true; with 0 the field keeps its default of false.
		if(_param.shopEnable != 0){
			m_enableShop = true;
		}

		m_defaultSubParts = _param.partsBModel;
		m_defaultChargeParts = _param.partsCModel;
		m_buyPrice = _param.price;
		m_sellPrice = _param.sell;

		// サウンド情報
		m_fireSoundSE = _param.fireSE;
		m_hitSoundSE = _param.hitSE;

		// Magazine and total ammo depend on the action slot. An action type with no case here
		// keeps the field initializers of 10 and 10.
		switch( (WeaponData.ActionType)_param.actionType )
		{
		case WeaponData.ActionType.ACT1:// メイン攻撃
			m_magazineCount = _param.magazineCount;
            // The main attack holds twice its magazine in total; e.g. magazineCount 30 gives ammo
            // 60, so maxSpareAmmo is 30.
            m_ammoCount = m_magazineCount * 2;
			break;
		case WeaponData.ActionType.ACT2:// サブ攻撃
			// The sub attack loads one shot at a time and the data value becomes the total; e.g. 3
			// gives magazine 1 and ammo 3, so maxSpareAmmo is 2.
			m_magazineCount = 1;
            m_ammoCount = _param.magazineCount;
			break;
		case WeaponData.ActionType.ACT3:// チャージ攻撃
			m_magazineCount = _param.magazineCount;
			m_ammoCount = _param.magazineCount;
			// For the charge attack, magazine equals total (maxSpareAmmo 0) and the attack
			// interval is forced to 0 whatever the data says.
			m_attckInterval = 0;
			break;
		}
		// Computed after the switch so that it builds on the adjusted magazine; e.g. ACT2 with 1
		// per upgrade and 5 upgrades gives 1 × 5 + 1 = 6.
		m_magazineCountMax = m_magazineCountAddOnce * m_reinforceCount + m_magazineCount;

		m_trapSetCount = _param.trapSetCount;

		//-----------マスターデータの番号でアセット呼び出し---------------

		m_bulletType = _param.bulletType;

		// Prefabs are looked up by number through WeaponParamCollection.instance, so that
		// collection must be reachable when this constructor runs.
		m_bulletPrefab = WeaponParamCollection.instance.GetBulletPrefab(m_bulletType);

		m_fireEffect = WeaponParamCollection.instance.GetMuzzlePrefab(_param.muzzleEffect);

		m_effectPrefab = WeaponParamCollection.instance.GetHitEffect(_param.hitEffect);

		// The raw number is kept along with the prefab, because effectPrefab and
		// effectPrefabChargeLaser branch on it.
		m_hitEffectType = _param.hitEffect;

		m_muzzleEffectType = _param.muzzleEffect;

		m_dispControlType = (WeaponParam.DispControl)_param.dispControl;


		// Goes through the uniqueNo property, so it must come after m_uniqueNo is assigned.
		name = uniqueNo.ToString();
	}

	/// <summary>
	/// マスターパラメータから生成
	/// </summary>
	/// <param name="_param">パラメータデータ</param>
	public WeaponParam( BossWepParamList _param )
	{
		// 識別情報系.
		m_uniqueNo = _param.uniqueNo;
		// Boss rows have no model, class, kind, motion, action or shop data, so those fields keep
		// their defaults, and m_actionType stays at the enum's zero value.
		m_weaponType = (WeaponParam.WeaponType)_param.weaponType;
		m_damageType = (WeaponParam.DamageType)_param.damageType;
		// Unlike the player constructor, the reaction comes from the data row.
		m_playerReaction = (PlayerReaction)_param.PlayerReaction;

		// 基礎ステータス.
		m_attackPower = _param.attackPower;
		m_lifeMaxDamage = (_param.attackPower * _param.lifeDamageRate / 100);
		m_lifeMaxDamageRate = _param.lifeDamageRate;
		m_attckInterval = _param.shotInterval;
		m_lockOnTime = _param.fireStartTime;
		m_bulletSpeed = _param.bulletSpeed;

		// マルチロック周り.
		m_multiFire = new MultiFireParam();
		m_multiFire.m_multiFireType = (MultiFireParam.MultiFireType)_param.multiFirePattern;
		m_multiFire.m_fireCount = _param.multiFireCount;
		m_multiFire.m_multiRange = _param.multiFireRange;
		m_multiFire.m_delayTime = _param.multiFireDelayTime;

		/* 確率系 */
		m_critialRate = (float)_param.criticalRate * 0.01f;
		m_criticalDamageRate = (float)_param.criticalDamageRate * 0.01f;
		m_distanceZeroSpec = (float)_param.distanceZero * 0.01f;
		m_distanceShortSpec = (float)_param.distanceShort * 0.01f;
		m_distanceMiddleSpec = (float)_param.distanceMiddle * 0.01f;
		m_distanceLongSpec = (float)_param.distanceLong * 0.01f;
		m_distanceVeryLongSpec = (float)_param.distanceVeryLong * 0.01f;

		// 自動誘導関連
		m_homingAngle = _param.homingAngle;
		m_homingMaxTotal = _param.homingAngleMax;
		m_lifeTime = _param.lifeTime;
		m_lifeDistance = _param.lifeDistance;
		m_hitCircleSize = _param.hitCircleSize;

		// Boss weapons always hold twice their magazine in total, just like ACT1 player weapons.
		m_magazineCount = _param.magazineCount;
		m_ammoCount = _param.magazineCount * 2;

		//-----------マスターデータの番号でアセット呼び出し---------------

		m_bulletType = _param.bulletType;

		m_bulletPrefab = BossWepParamCollection.instance.GetBulletPrefab(m_bulletType);

		m_fireEffect = BossWepParamCollection.instance.GetMuzzlePrefab(_param.muzzleEffect);

		m_effectPrefab = BossWepParamCollection.instance.GetHitEffect(_param.hitEffect);

		// Only boss weapons fill this prefab; for player weapons AnyHitEffect returns null.
		m_antHitEffectPrefab = BossWepParamCollection.instance.GetAnyHitEffect(_param.anyhitEffect);

		m_muzzleEffectType = _param.muzzleEffect;

		m_hitCameraShake = _param.CameraShake;
		m_hitCameraShakeTime = _param.CameraShakeTime;

		m_XZAngleLimit = _param.xzAngleLimit;
		m_YZAngleLimit = _param.yzAngleLimit;

		// Boss sound numbers are shifted into their own ranges, e.g. fireSE 3 becomes 105 and
		// hitSE 2 becomes 115, so the sound getters can recognise them by comparing against the
		// FIRST constants.
		m_fireSoundSE = _param.fireSE + BOSS_FIRE_SE_FIRST;
		m_hitSoundSE = _param.hitSE + BOSS_HIT_SE_FIRST;
		// Overrides the initial value of 1; any other value makes ForcePlayhitSE false.
		m_force_play_hitSE = _param.force_play_hitSE;
		// Uses the same hit-sound offset as m_hitSoundSE, so hitSoundSEPlayerOnly resolves it
		// through the boss range as well.
		m_hitSoundSEPlayer = _param.hitSoundSEPlayer + BOSS_HIT_SE_FIRST;

		m_healStopTime = (float)_param.healStopTime;

		name = uniqueNo.ToString();
	}

	//----------------------------------------------------------------------------------------
	// プロパティ.
	//----------------------------------------------------------------------------------------

	/// <summary>
	/// 継続トラップ用のダメージ設定秒
	/// </summary>
	public float trapBindTime
	{
		get
		{
			// Non-bind traps get 0. For a bind trap the attack power becomes seconds at one tenth,
			// e.g. 30 gives 3.0.
			if ( damageType != DamageType.TRAP_BIND)
				return 0f;
			int attack = attackPower;
			return attack * 0.1f;
		}
	}

	/// <summary>
	/// 3つ目の チャージアクション が必要な武器か。
	/// </summary>
	public static bool NeedWeapon3ChargeGauge( WeaponParam.WeaponType _type ){
		// Static; it tests only the type passed in and no instance state.
		switch(_type){
		case WeaponParam.WeaponType.CHARGE_MISSILE:
		case WeaponParam.WeaponType.CHARGE_SPREAD:
		case WeaponParam.WeaponType.CHARGE_LASER:
			return true;
		}
		return false;
	}

	/// <summary>
	/// 必要ステータスデータ.
	/// </summary>
	public CharacterStatus needStatus
	{
		get
		{
			// Builds a new CharacterStatus on every read, and every requirement property it reads
			// returns 0.
			return new CharacterStatus()
			{
				maxHP = needStatusMaxHp,
				heal = needStatusHeal,
				reload = needStatusReload,
				criticalHit = needStatusCriticalHit,
				overBoost = needStatusOverBoost
			};
		}
	}


	/// <summary>
	/// 武器固有番号
	/// </summary>
	public int uniqueNo
	{
		get{ return m_uniqueNo; }
	}

	/// <summary>
	/// 武器アクション
	/// </summary>
	public WeaponData.ActionType actionType {
		get{ return m_actionType; }
	}

	/// <summary>
	/// モデルのファイル名.
	/// </summary>
	public string fileName
	{
		get{ return m_fileName; }
	}

	/// <summary>
	/// Aパーツ武器のファイル名.
	/// </summary>
	public string partsAFileName
	{
		get{ return m_partsAFileName; }
	}

	/// <summary>
	/// 武器タイプ .
	/// </summary>
	public WeaponType weaponType
	{
		get{ return m_weaponType; }
	}

	/// <summary>
	/// 武器クラス区分
	/// </summary>
	public WeaponClass weaponClass
	{
		get{ return m_weaponClass; }
	}

	/// <summary>
	/// 武器大区分
	/// </summary>
	public WeaponKind weaponKind
	{
		get{ return m_weaponKind; }
	}

	/// <summary>
	/// ダメージタイプ
	/// </summary>
	public DamageType damageType
	{
		get{ return m_damageType; }
	}

	/// <summary>
	/// 被弾時のプレイヤーのリアクション
	/// </summary>
	public PlayerReaction playerReaction
	{
		get{ return m_playerReaction; }
	}

	/// <summary>
	/// プレイヤーモーションタイプ
	/// </summary>
	public PlayerMotionType playerMotionType {
		get { return m_playerMotionType; }
	}

	/// <summary>
	/// ブリード武器であるかどうか .
	/// </summary>
	public bool isBleed
	{
		get{ return isBreed; }
	}

	/// <summary>
	/// ブリード武器であるかどうか .
	/// </summary>
	public bool isBreed
	{
		get{
			// isBleed forwards here, so the two names always agree.
			switch( m_weaponKind )
			{
			case WeaponKind.BREED_ASRT_RIFLE:
			case WeaponKind.BREED_SNIPER_RIFLE:
			case WeaponKind.BREED_BAZOOKA:
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// 弾速.
	/// </summary>
	public float bulletSpeed
	{
		// Scales the stored master-data speed by 10, e.g. 5 becomes 50.
		get{ return m_bulletSpeed*10; }
	}

	/// <summary>
	/// 弾プレハブ.
	/// </summary>
	public GameObject bulletPrefab
	{
		get{ return m_bulletPrefab; }
	}

	/// <summary>
	/// エフェクトのプレハブ .
	/// </summary>
	public GameObject effectPrefab
	{
		get{
			// When the hit effect number is 4 (HitEffect.HIT_CHARGE_LASER), the prefab is withheld
			// here and handed out by effectPrefabChargeLaser instead, so at most one of the two
			// getters returns it.
			if( hitEffectType == 4 ){
				return null;
			}
			return m_effectPrefab;
		}
	}

	/// <summary>
	/// Chargeレーザー用エフェクト
	/// </summary>
	public GameObject effectPrefabChargeLaser
	{
		get{
			// The mirror of effectPrefab: it returns the stored prefab only for hit effect 4. Boss
			// weapons never set the number, so for them this returns null.
			if( hitEffectType == 4 ){
				return m_effectPrefab;
			}
			return null;
		}
	}

	/// <summary>
	/// 発射エフェクト
	/// </summary>
	public GameObject fireEfrfect{
		get{ return m_fireEffect; }
	}

	/// <summary>
	/// 発射エフェクト
	/// </summary>
	public GameObject fireEffect{
		get{ return m_fireEffect; }
	}

	/// <summary>
	/// アンチ用ヒットエフェクト
	/// </summary>
	public GameObject AnyHitEffect{
		get{ return m_antHitEffectPrefab; }
	}

	/// <summary>
	/// マズルエフェクトタイプ
	/// </summary>
	public int muzzleEffectType{
		get{ return m_muzzleEffectType; }
	}

	/// <summary>
	/// 制御エフェクトの種別
	/// </summary>
	public DispControl dispControlType {
		get{ return m_dispControlType; }
	}

	/// <summary>
	/// 攻撃間隔 .
	/// </summary>
	public float attackInterval
	{
		get{ return m_attckInterval; }
	}

	/// <summary>
	/// 攻撃力 .
	/// </summary>
	public int attackPower
	{
		get{ return m_attackPower; }
	}

	/// <summary>
	/// 耐久値依存ダメージ .
	/// </summary>
	public int lifeMaxDamage
	{
		get{ return m_lifeMaxDamage; }
	}

	/// <summary>
	/// 耐久値依存ダメージ割合 .
	/// </summary>
	public int lifeMaxDamageRate
	{
		get{ return m_lifeMaxDamageRate; }
	}

	/// <summary>
	/// 発射開始にかかる時間
	/// </summary>
	public float lockOnTime
	{
		get{ return m_lockOnTime; }
	}

	/// <summary>
	/// マルチロックタイプ
	/// </summary>
	public MultiFireParam.MultiFireType multiFireType
	{
		// Reads through MultiFireParam's own property, so m_multiFire must be non-null; both
		// constructors create it.
		get{ return m_multiFire.multiFireType; }
	}

	/// <summary>
	/// マルチロックパラメータ
	/// </summary>
	public MultiFireParam multiFireParam
	{
		get { return m_multiFire; }
	}

	/// <summary>
	/// クリティカル発生率 .
	/// </summary>
	public float critialRate
	{
		get{ return m_critialRate; }
	}

	/// <summary>
	/// クリティカル発生時ダメージ倍率 .
	/// </summary>
	public float criticalDamageRate
	{
		get{ return m_criticalDamageRate; }
	}

	/// <summary>
	/// ヒットエフェクトの種別
	/// </summary>
	public int hitEffectType
	{
		get { return m_hitEffectType; }
	}
	/// <summary>
	/// 攻撃範囲（半径）
	/// </summary>
	public float attackArea
	{
		get { return m_attackArea; }
	}

	/// <summary>
	/// チャージタイプ
	/// </summary>
	public bool isChargeType
	{
		get
		{
			// Only CHARGE_MISSILE qualifies; CHARGE_SPREAD and CHARGE_LASER return false here.
			switch( weaponType )
			{
			case WeaponType.CHARGE_MISSILE:
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// チャージ時間の最大
	/// </summary>
	public float chargeTimeMax
	{
		get
		{
			// Zero or a negative value, including a boss weapon that never sets it, is replaced by
			// 50.
			if( m_chargeTimeMax <= 0f ){
				return 50f;
			}
			return m_chargeTimeMax;
		}
	}

	/// <summary>
	/// 多段ロックの最大ロック数
	/// </summary>
	public int multiLockMax
	{
		get
		{
			// Takes the largest multiLockCount over all slots; e.g. counts 1, 3 and 2 give 3, and
			// all zeros give 0. Every slot is dereferenced, so all of them must have been
			// constructed.
			int count = 0;
			foreach( WeaponMultiLockArea data in m_multiLockArea )
			{
				if( data.multiLockCount > count ){
					count = data.multiLockCount;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// 継続系トラップか？
	/// </summary>
	public bool isTrap{
		get{
			// Any action other than ACT1 logs a warning and answers false, even if the type is a
			// trap.
			if( actionType != WeaponData.ActionType.ACT1 )
			{
				DebugUtil.LogWarning("メイン攻撃のみを想定したプロパティです");
				return false;
			}
			return weaponType == WeaponType.TRAP_SET;
		}
	}

	/// <summary>
	/// 強化可能回数
	/// </summary>
	public int reinforceCount
	{
		get { return m_reinforceCount; }
	}

	/// <summary>
	/// 攻撃力の強化値
	/// </summary>
	public int attackPowerAddOnce
	{
		get { return m_attackPowerAddOnce; }
	}

	/// <summary>
	/// 強化後攻撃力最大値
	/// </summary>
	public int attackPowerMax
	{
		get { return m_attackPowerMax; }
	}

	/// <summary>
	/// マガジン増加分
	/// </summary>
	public int magazineCountAddOnce
	{
		get { return m_magazineCountAddOnce; }
	}

	/// <summary>
	/// 強化後マガジン最大値
	/// </summary>
	public int magazineCountMax
	{
		get { return m_magazineCountMax; }
	}

	/// <summary>
	/// 発射開始間隔の減少値
	/// </summary>
	public float fireStartTimeDownOnce
	{
		get { return m_fireStartTimeDownOnce; }
	}

	/// <summary>
	/// 発射開始間隔の減少後の最小値
	/// </summary>
	public float fireStartTimeMin
	{
		get { return m_fireStartTimeMin; }
	}

	/// <summary>
	/// クリティカル発生率の上昇値
	/// </summary>
	public float criticalRateAddOnce
	{
		get { return m_criticalRateAddOnce; }
	}

	/// <summary>
	/// リロード時間の減少値
	/// </summary>
	public float reloadDownAddOnce
	{
		get { return m_reloadDownAddOnce; }
	}

	/// <summary>
	/// ライフ上限依存ダメージの上昇値
	/// </summary>
	public int lifeMaxDamgaeRateAddOnce
	{
		get { return m_lifeMaxDamgaeRateAddOnce; }
	}

	/// <summary>
	/// クリティカルダメージの上昇値
	/// </summary>
	public float criticalDamageRateAddOnce
	{
		get { return m_criticalDamageRateAddOnce; }
	}

	/// <summary>
	/// 攻撃範囲の上昇値
	/// </summary>
	public float attackAreaAddOnce
	{
		get { return m_attackAreaAddOnce; }
	}

	/// <summary>
	/// 距離減衰ダメージ計算 増加補正
	/// </summary>
	public float distanceRateAddOnce
	{
		get { return m_distanceRateAddOnce; }
	}

	/// <summary>
	/// 距離減衰ダメージ計算 増加補正(表示用)
	/// </summary>
	public int distanceRateAddOnceDisp
	{
		get { return m_distanceRateAddOnceDisp; }
	}

	/// <summary>
	/// 距離減衰ダメージ計算 0m距離補正
	/// </summary>
	public float distanceZeroSpec
	{
		get { return m_distanceZeroSpec; }
	}

	/// <summary>
	/// 距離減衰ダメージ計算 短距離補正
	/// </summary>
	public float distanceShortSpec
	{
		get { return m_distanceShortSpec; }
	}

	/// <summary>
	/// 距離減衰ダメージ計算 中距離補正
	/// </summary>
	public float distanceMiddleSpec
	{
		get { return m_distanceMiddleSpec; }
	}

	/// <summary>
	/// 距離減衰ダメージ計算 遠距離補正
	/// </summary>
	public float distanceLongSpec
	{
		get { return m_distanceLongSpec; }
	}

	/// <summary>
	/// 距離減衰ダメージ計算 超遠距離補正
	/// </summary>
	public float distanceVeryLongSpec
	{
		get { return m_distanceVeryLongSpec; }
	}

	/// <summary>
	/// 距離減衰ダメージ計算 0m距離補正(表示用)
	/// </summary>
	public int distanceZeroSpecDisp
	{
		get { return m_distanceZeroSpecDisp; }
	}

	/// <summary>
	/// 距離減衰ダメージ計算 短距離補正(表示用)
	/// </summary>
	public int distanceShortSpecDisp
	{
		get { return m_distanceShortSpecDisp; }
	}

	/// <summary>
	/// 距離減衰ダメージ計算 中距離補正(表示用)
	/// </summary>
	public int distanceMiddleSpecDisp
	{
		get { return m_distanceMiddleSpecDisp; }
	}

	/// <summary>
	/// 距離減衰ダメージ計算 遠距離補正(表示用)
	/// </summary>
	public int distanceLongSpecDisp
	{
		get { return m_distanceLongSpecDisp; }
	}

	/// <summary>
	/// 距離減衰ダメージ計算 超遠距離補正(表示用)
	/// </summary>
	public int distanceVeryLongSpecDisp
	{
		get { return m_distanceVeryLongSpecDisp; }
	}

	/// <summary>
	/// 距離減衰ダメージ計算 ベース(表示用)
	/// </summary>
	public int distanceRateUpgradeBase
	{
		get { return m_distanceRateUpgradeBase; }
	}

	/// <summary>
	/// 必要ステータス：MAXHP
	/// </summary>
	public int needStatusMaxHp
	{
		// This and the four requirement properties after it are all the constant 0.
		get{ return 0; }
	}

	/// <summary>
	/// 必要ステータス：治癒力
	/// </summary>
	public int needStatusHeal
	{
		get{ return 0; }
	}

	/// <summary>
	/// 必要ステータス：装填力
	/// </summary>
	public int needStatusReload
	{
		get{ return 0; }
	}

	/// <summary>
	/// 必要ステータス：クリティカル
	/// </summary>
	public int needStatusCriticalHit
	{
		get{ return 0; }
	}

	/// <summary>
	/// 必要ステータス：オーバーブースト
	/// </summary>
	public int needStatusOverBoost
	{
		get{ return 0; }
	}

	/// <summary>
	/// ショップで購入できるか
	/// </summary>
	public bool enableShop
	{
		get{ return m_enableShop; }
	}

	/// <summary>
	/// サブパーツの初期値
	/// </summary>
	public int defaultSubParts
	{
		get{ return m_defaultSubParts; }
	}

	/// <summary>
	/// チャージパーツの初期値
	/// </summary>
	public int defaultChargeParts
	{
		get{ return m_defaultChargeParts; }
	}

	/// <summary>
	/// 買値
	/// </summary>
	public int buyPrice
	{
		get{ return m_buyPrice; }
	}

	/// <summary>
	/// 売値
	/// </summary>
	public int sellPrice
	{
		get{ return m_sellPrice; }
	}

	/// <summary>
	/// 発射時のSE
	/// </summary>
	public int fireSoundSE{
		get{
			SoundID id = SoundID.INVALID;
			// Numbers at or above BOSS_FIRE_SE_FIRST come from the boss constructor's offset and
			// are resolved within 102 to 112 by BossWepParamCollection. Lower numbers go to
			// WeaponParamCollection's single-argument lookup.
			if( m_fireSoundSE >= BOSS_FIRE_SE_FIRST ){
				id = BossWepParamCollection.GetSoundID( m_fireSoundSE, BOSS_FIRE_SE_FIRST, BOSS_FIRE_SE_LAST );
			}else{
				id = WeaponParamCollection.GetSoundID( m_fireSoundSE );
			}
			return (int)id;
		}
	}


	/// <summary>
	/// ヒット時のSE
	/// </summary>
	public int hitSoundSE{
		get{
			SoundID id = SoundID.INVALID;
			// The same routing as fireSoundSE, with the hit range 113 to 117; e.g. a stored 115 is
			// resolved through the boss collection.
			if( m_hitSoundSE >= BOSS_HIT_SE_FIRST ){
				id = BossWepParamCollection.GetSoundID( m_hitSoundSE, BOSS_HIT_SE_FIRST, BOSS_HIT_SE_LAST );
			}else{
				id = WeaponParamCollection.GetSoundID( m_hitSoundSE );
			}
			return (int)id;
		}
	}

	/// <summary>
	/// ヒット時のSE（プレイヤー専用）
	/// </summary>
	public int hitSoundSEPlayerOnly{
		get{
			SoundID id = SoundID.INVALID;
			// The same range test as hitSoundSE, applied to the player-only hit number.
			if( m_hitSoundSEPlayer >= BOSS_HIT_SE_FIRST ){
				id = BossWepParamCollection.GetSoundID( m_hitSoundSEPlayer, BOSS_HIT_SE_FIRST, BOSS_HIT_SE_LAST );
			}else{
				id = WeaponParamCollection.GetSoundID( m_hitSoundSEPlayer );
			}
			return (int)id;
		}
	}

	/// <summary>
	/// ヒット音強制再生
	/// </summary>
	public bool ForcePlayhitSE{
		get{
			// Only the exact value 1 counts as forced; 0, 2 or negative values all mean not
			// forced.
			return m_force_play_hitSE == 1;
		}
	}

	/// <summary>
	/// ヒット音を再生できるか
	/// </summary>
	public bool EnablePlayHitSE{
		get{
			// Forced weapons may always play. Otherwise play only if the resolved hit sound is not
			// already playing, and never when there is no SoundManager instance.
			if( ForcePlayhitSE ){
				return true;
			}
			if( SoundManager.instance != null ){
				return !SoundManager.instance.isPlayingSE( (SoundID)hitSoundSE );
			}
			return false;
		}
	}

	/// <summary>
	/// 誘導力
	/// </summary>
	public float homingAngle
	{
		get	{ return m_homingAngle;	}
	}

	/// <summary>
	/// 誘導限界角度
	/// </summary>
	public float homingMaxTotal
	{
		get { return m_homingMaxTotal; }
	}

	/// <summary>
	/// 爆発までの寿命時間
	/// </summary>
	public float lifeTime
	{
		get { return m_lifeTime; }
	}

	/// <summary>
	/// マガジン容量
	/// </summary>
	public int magazineCount{
		get{ return m_magazineCount; }
	}

	/// <summary>
	/// 総弾数
	/// </summary>
	public int ammoCount{
		get{ return m_ammoCount; }
	}

	/// <summary>
	/// リロード時間（秒）
	/// </summary>
	public float reloadTime{
		get{ return m_reloadTime; }
	}

	/// <summary>
	/// リロード時間減少時間（秒）
	/// </summary>
	public float reloadTimeDownOnce {
		get{ return m_reloadTimeDownOnce; }
	}

	/// <summary>
	/// アイコンの種別
	/// </summary>
	public IconIndex iconIndex{
		get { return m_iconIndex; }
	}
	/// <summary>
	/// アイコンの名称
	/// </summary>
	public string iconName{
		get { return m_iconName; }
	}
	/// <summary>
	/// 最大備蓄弾数
	/// </summary>
	public int maxSpareAmmo{
		// Derived on every read: 60 total with a magazine of 30 leaves 30 spare, while a charge
		// action leaves 0.
		get{ return ammoCount - magazineCount; }
	}

	/// <summary>
	/// 設置トラップ/維持トラップの最大数
	/// </summary>
	public int trapSetCount{
		get{ return m_trapSetCount; }
	}

	/// <summary>
	/// カメラを揺らすか
	/// </summary>
	public bool isCameraShake{
		get{ return m_hitCameraShake; }
	}
	/// <summary>
	/// カメラを揺らす時間
	/// </summary>
	public float CameraShakeTime{
		get{ return m_hitCameraShakeTime; }
	}

	/// <summary>
	/// XZ角度制限
	/// </summary>
	public float XZAngleLimit{
		get { return m_XZAngleLimit; }
	}

	/// <summary>
	/// YZ角度制限
	/// </summary>
	public float YZAngleLimit{
		get { return m_YZAngleLimit; }
	}

	/// <summary>
	/// 銃弾タイプ
	/// </summary>
	public int bulletType{
		get{ return m_bulletType; }
	}

	/// <summary>
	/// ブースト中攻撃間隔
	/// </summary>
	public float boostAttackInterval{
		// A positive boost interval wins; 0 or a negative value falls back to the normal attack
		// interval.
		get{ return m_boostAttackInterval > 0f ? m_boostAttackInterval : attackInterval; }
	}

	/// <summary>
	/// ブースト中攻撃間隔倍率
	/// </summary>
	public float boostAttackIntervalRate{
		get{
			// The ratio of the normal interval to the boost interval, e.g. 0.2 / 0.1 = 2. It
			// returns 1 whenever either value is not positive, which also avoids dividing by zero.
			if( m_boostAttackInterval <= 0f || attackInterval <= 0f ){
				return 1f;
			}
			return attackInterval / m_boostAttackInterval;
		}
	}

	/// <summary>
	/// 射程距離
	/// </summary>
	public float lifeDistance
	{
		// The range is stored in master-data units and multiplied by 10 on read, the same scale as
		// bulletSpeed.
		get { return m_lifeDistance*10; }
	}

	/// <summary>
	/// ヒット判定用サークルのサイズ.
	/// </summary>
	public float hitCircleSize
	{
		// Scaled by 10 like bulletSpeed and lifeDistance; e.g. a stored 1.5 reads as 15.
		get { return m_hitCircleSize * 10; }
	}

	/// <summary>
	/// 回復停止時間/デバフ時間
	/// </summary>
	public float HealStopTime
	{
		get { return m_healStopTime; }
	}

	/// <summary>
	/// マルチロックエリアを取得
	/// </summary>
	/// <param name="_i">マルチロック設定番号</param>
	public WeaponMultiLockArea GetMultiLockArea( int _i )
	{
		// Indices outside 0 to Length − 1 return null, e.g. 3 with three slots. For a boss weapon
		// an index in range still yields null, because its array slots were never filled.
		if( _i < 0 || ( m_multiLockArea.Length - 1 ) < _i )
		{
			return null;
		}
		return m_multiLockArea[_i];
	}
}
