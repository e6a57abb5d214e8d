using UnityEngine;

/// <summary>
/// A value type: assigning or passing it copies every field, so changing a copy leaves the source
/// entry as it was. String fields copy only the reference.
/// </summary>
public struct WeaponListParam
{
	/// <summary>
	/// WeaponParamCollection.GetData returns null for 0 (INVALID_NO), so an entry numbered 0 can
	/// never be looked up. Lookup pairs this number with the action type, and where a pair repeats
	/// the earlier entry wins.
	/// </summary>
	public int			uniqueNo;		// ゲーム内一意のユニークナンバー
	public int			weaponType;		// 武器種別（ライフル、ハンドガン等　武器ごとに設定）
	public int			playerMotionType;	// プレイヤーモーション割り当て　(TPS基準)
	public int			actionType;			// アクション種別
	public int			weaponKind;			// 武器の種類	0：通常弾　1：連射	2：爆発弾	3	atkタゲ
	public int			weaponRare;			// 必要レアリティー
	public int			shopEnable;			// 店で買えるかどうか ( 1:できる   それ以外 ：　できない）
	public int			price;				// 値段
	public int			sell;				// 売却価格
	public string		modelName;			// モデル名
	/// <summary>
	/// partsAModel is a string while partsBModel and partsCModel are ints, so the three are not
	/// interchangeable in positional calls.
	/// </summary>
	public string		partsAModel;		// 別パーツモデル名 
	public int			partsBModel;		// 別パーツモデル名 
	public int			partsCModel;		// 別パーツモデル名 
	public float		fireStartTime;		// 発動フレーム
	public float		Per_fireStartTime;	// 発動フレーム 補正単位(レベルアップ分 ÷ (残り回数 or 攻撃間隔) で攻撃間隔を縮める想定

	/// <summary>
	/// GetBulletPrefab maps 0 to 6 to prefabs, and any other value gives m_bulletPrefabNormal.
	/// </summary>
	public int			bulletType;			// 弾の種類、0 ~
	public int			dispControl; 		// 弾の表示がおかしいので表示を調整(1以上ならかの値を調整量として使用する)

	public int			damageType; 		// ダメージタイプ 1～ 5のいずれか(覚えてない) 
	public int			Max_up;				// 強化可能かどうか  -1:範囲制限なし  0:無し  1～:１じゃないと レベルアップしない

	public int			attackPower;		// 攻撃力
	public int			Per_attackPower;	// 攻撃力 補正単位(レベルアップで1増加する想定)
	public int			lifeDamageRate;		// 相手のHPを参照したダメージ割合(％)
	public int			Pre_lifeDamage;		// 相手のHPを参照したダメージ割合(％) 補正単位(レベルアップ時に時乗算)
	public int			magazineCount;		// 弾数
	public int			Per_magazineCount;	// 弾数 補正単位(レベルアップで1増加する想定)
	public float		reloadTime;			// リロード時間
	public float		Pre_reloadTime;		// リロード時間 補正単位(レベルアップで下記数値を reloadTime から引く想定)
	public float		bulletSpeed;		// 弾速度（射程距離扱い、調整は距離30万＝30Mで　近距離(東京観光心境だと20M)、中距離(原宿～渋谷)、長距離(新宿)、超長距離(海、富士など)の4種）
								//0: N/A
								//1：78.1341	38.2
								//2：101.336	38.6
								//3：123.3	39.3
								//4：145	40.3
								//5：165.157	45
								//6：184.876	45

	public float		shotInterval;		// 攻撃間隔
	public float		hitCircleSize;		// 当たり判定の球半径
	public float		criticalRate;		// クリティカル発生率
	public float		Pre_criticalRate;	// クリティカル発生率 補正単位(レベルアップで1減少する想定)
	public float		criticalDamageRate;	// 会心ダメージ割合
	public float		PrecriticalDamageRate; //会心ダメージ割合 補正単位(レベルアップで0.06増加する想定)

	public float		homingAngle;		// 追尾の最大角度
	public float		homingAngleMax;		// 追尾の最大角度( レベルアップで +時)
	public float		lifeTime;			// 生存時間
	public float		lifeDistance;		// 生存距離
	public float		attackRadious;		// 攻撃範囲(攻撃力に対する距離減衰を計算する時に使用)
	public int			multiFirePattern;	// 連射弾の発射パターン 0:全部同時に 1:弾数分散(撃ち切りの場合は最後の一発のみ通常)
	public int			multiFireCount;		// 連射弾の発射弾丸数
	public int			multiFireRange;		// 連射弾の発射範囲(半径/距離)
	public int			multiFireAngle;		// 連射弾の発射角度
	public int 			multiFireDelayTime; // 連射弾の発射ディレイ

	public float		distanceZero;		// 距離減衰の基準距離　ここより近づくと減衰しない
	public float		distanceShort;		// 規定ダメージの距離 (ダメージ距離 近)
	public float		distanceMiddle;		// 規定ダメージの距離 (ダメージ距離 中)
	public float		distanceLong;		// 規定ダメージの距離 (ダメージ距離 遠)
	public float		distanceVeryLong;	// 規定ダメージの距離 (ダメージ距離 最遠:これ以上遠いと射撃してはいけない　攻撃力は 0)

	// 遠い方へ　アビリティ待遇
	public int			distanceUpgradeBase;	// 距離ダメージアップ 発動レベル
	public int			distanceRateAddOnce;	// レベルアップ時 補正値 0.1 = 10%
	public int			trapSetCount;		// トラップの設置可能数(召喚数)

	/// <summary>
	/// GetMuzzlePrefab and GetHitEffect map 1 to 4 to their own prefabs. Zero and any value outside
	/// that range give the first one.
	/// </summary>
	public int			muzzleEffect;
	public int			hitEffect;
	public int			iconIndex;
	public string		iconName;
	/// <summary>
	/// WeaponParamCollection.GetSoundID accepts SE numbers 1 to 62, where 1 gives SoundID 29 and 62
	/// gives 90. Zero or any other value gives SoundID.INVALID.
	/// </summary>
	public int			fireSE;
	public int			hitSE;

	public float		chargeTime;				// チャージ時間(発動フレームの代わり)

	public float		chargeLockAngle1;		// チャージ中の恒久機能移行ロック範囲（度）①
	public float		chargeLockDistance1;	// チャージ中の恒久機能移行ロック範囲（距離）①
	public int			chargeFireCount1;		// チャージ時間１終了時に発射する弾の数
	public float		chargeAttackTime1;		// 恒久機能成功時の通常攻撃が可能な時間①
	public int			chargeMultiLock1;		// 恒久機能成功時の登録可能数①

	public float		chargeLockAngle2;		// 恒久機能②
	public float		chargeLockDistance2;
	public int			chargeFireCount2;
	public float		chargeAttackTime2;
	public int			chargeMultiLock2;

	public float		chargeLockAngle3;		// 恒久機能③
	public float		chargeLockDistance3;
	/// <summary>
	/// Group 3 stores the multi-lock count before the attack time, the reverse of groups 1 and 2.
	/// The constructor parameters and assignments keep this same swapped order.
	/// </summary>
	public int			chargeFireCount3;
	public int			chargeMultiLock3;
	public float		chargeAttackTime3;




	/// <summary>
	/// Parameters follow the field order one for one, including the swapped tail of group 3. Many
	/// neighbours share a type, so an argument shifted by one place still compiles and lands in the
	/// wrong field.
	/// </summary>
	public WeaponListParam( 	int _uniqueNo,		// ゲーム内一意のユニークナンバー
								int _weaponType,		// 武器種別（ライフル、ハンドガン等　武器ごとに設定）
								int _playerMotionType,	// プレイヤーモーション割り当て　(TPS基準)
								int _actionType,		// アクション種別
								int _weaponKind,		// 武器の種類	0：通常弾　1：連射	2：爆発弾	3	atkタゲ
								int _weaponRare,		// 必要レアリティー
								int _shopEnable,		// 店で買えるかどうか ( 1:できる   それ以外 ：　できない）
								int _price,				// 値段
								int _sell,				// 売却価格
								string		_modelName,			// モデル名
								string		_partsAModel,		// 別パーツモデル名 
								int			_partsBModel,		// 別パーツモデル名 
								int			_partsCModel,		// 別パーツモデル名 
								float _fireStartTime,		// 発動フレーム
								float _Per_fireStartTime,	// 発動フレーム 補正単位(レベルアップ分 ÷ (残り回数 or 攻撃間隔) で攻撃間隔を縮める想定

								int _bulletType,			// 弾の種類、0 ~
								int		_dispControl, 		// 弾の表示がおかしいので表示を調整(1以上ならかの値を調整量として使用する)

								int _damageType, 		// ダメージタイプ 1～ 5のいずれか(覚えてない) 
								int _Max_up,				// 強化可能かどうか  -1:範囲制限なし  0:無し  1～:１じゃないと レベルアップしない

								int _attackPower,		// 攻撃力
								int _Per_attackPower,	// 攻撃力 補正単位(レベルアップで1増加する想定)
								int _lifeDamageRate,		// 相手のHPを参照したダメージ割合(％)
								int _Pre_lifeDamage,		// 相手のHPを参照したダメージ割合(％) 補正単位(レベルアップ時に時乗算)
								int _magazineCount,		// 弾数
								int _Per_magazineCount,	// 弾数 補正単位(レベルアップで1増加する想定)
								float _reloadTime,		// リロード時間
								float _Pre_reloadTime,		// リロード時間 補正単位(レベルアップで下記数値を reloadTime から引く想定)
								float _bulletSpeed,		// 弾速度（射程距離扱い、調整は距離30万＝30Mで　近距離(東京観光心境だと20M)、中距離(原宿～渋谷)、長距離(新宿)、超長距離(海、富士など)の4種）
															//0: N/A
															//1：78.1341	38.2
															//2：101.336	38.6
															//3：123.3	39.3
															//4：145	40.3
															//5：165.157	45
															//6：184.876	45

								float _shotInterval,		// 攻撃間隔
								float _hitCircleSize,		// 当たり判定の球半径
								float _criticalRate,		// クリティカル発生率
								float _Pre_criticalRate,		// クリティカル発生率 補正単位(レベルアップで1減少する想定)
								float _criticalDamageRate,	// 会心ダメージ割合
								float _PrecriticalDamageRate, 	//会心ダメージ割合 補正単位(レベルアップで0.06増加する想定)

								float _homingAngle,		// 追尾の最大角度
								float _homingAngleMax,		// 追尾の最大角度( レベルアップで +時)
								float _lifeTime,			// 生存時間
								float _lifeDistance,		// 生存距離
								float _attackRadious,		// 攻撃範囲(攻撃力に対する距離減衰を計算する時に使用)
								int _multiFirePattern,		// 連射弾の発射パターン 0:全部同時に 1:弾数分散(撃ち切りの場合は最後の一発のみ通常)
								int _multiFireCount,		// 連射弾の発射弾丸数
								int _multiFireRange,		// 連射弾の発射範囲(半径/距離)
								int _multiFireAngle,		// 連射弾の発射角度
								int _multiFireDelayTime, // 連射弾の発射ディレイ

								float _distanceZero,		// 距離減衰の基準距離　ここより近づくと減衰しない
								float _distanceShort,		// 規定ダメージの距離 (ダメージ距離 近)
								float _distanceMiddle,		// 規定ダメージの距離 (ダメージ距離 中)
								float _distanceLong,		// 規定ダメージの距離 (ダメージ距離 遠)
								float _distanceVeryLong,	// 規定ダメージの距離 (ダメージ距離 最遠:これ以上遠いと射撃してはいけない　攻撃力は 0)

															// 遠い方へ　アビリティ待遇
								int _distanceUpgradeBase,	// 距離ダメージアップ 発動レベル
								int _distanceRateAddOnce,	// レベルアップ時 補正値 0.1 = 10%
								int _trapSetCount, 		// トラップの設置可能数(召喚数)

								int _muzzleEffect, 
								int _hitEffect, 
								int _iconIndex, 
								string _iconName, 
								int _fireSE, 
								int _hitSE, 

								float _chargeTime,			// チャージ時間(発動フレームの代わり)

								float _chargeLockAngle1,		// チャージ中の恒久機能移行ロック範囲（度）①
								float _chargeLockDistance1,	// チャージ中の恒久機能移行ロック範囲（距離）①
								int _chargeFireCount1,		// チャージ時間１終了時に発射する弾の数
								float _chargeAttackTime1,		// 恒久機能成功時の通常攻撃が可能な時間①
								int _chargeMultiLock1,		// 恒久機能成功時の登録可能数①

								float _chargeLockAngle2,		// 恒久機能②
								float _chargeLockDistance2,
								int _chargeFireCount2,
								float _chargeAttackTime2,
								int _chargeMultiLock2,

								float _chargeLockAngle3,		// 恒久機能③
								float _chargeLockDistance3,
								int _chargeFireCount3,
								int _chargeMultiLock3,
								float _chargeAttackTime3
								)

	{
		// Each field is set from its own parameter, so a new field needs both a new parameter and
		// an assignment here.
		this.uniqueNo=_uniqueNo;
		this.weaponType=_weaponType;
		this.playerMotionType=_playerMotionType;
		this.actionType=_actionType;
		this.weaponKind=_weaponKind;
		this.weaponRare=_weaponRare;
		this.shopEnable=_shopEnable;
		this.price=_price;
		this.sell=_sell;
		this.modelName=_modelName;
		this.partsAModel		= _partsAModel;
		this.partsBModel		= _partsBModel;
		this.partsCModel		= _partsCModel;
		this.fireStartTime=_fireStartTime;
		this.Per_fireStartTime=_Per_fireStartTime;
		this.bulletType=_bulletType;
		this.dispControl=_dispControl;
		this.damageType=_damageType;
		this.Max_up=_Max_up;
		this.attackPower=_attackPower;
		this.Per_attackPower=_Per_attackPower;
		this.lifeDamageRate=_lifeDamageRate;
		this.Pre_lifeDamage=_Pre_lifeDamage;
		this.magazineCount=_magazineCount;
		this.Per_magazineCount=_Per_magazineCount;
		this.reloadTime=_reloadTime;
		this.Pre_reloadTime=_Pre_reloadTime;
		this.bulletSpeed=_bulletSpeed;
		this.shotInterval=_shotInterval;
		this.hitCircleSize=_hitCircleSize;
		this.criticalRate=_criticalRate;
		this.Pre_criticalRate=_Pre_criticalRate;
		this.criticalDamageRate=_criticalDamageRate;
		this.PrecriticalDamageRate=_PrecriticalDamageRate;
		this.homingAngle=_homingAngle;
		this.homingAngleMax=_homingAngleMax;
		this.lifeTime=_lifeTime;
		this.lifeDistance=_lifeDistance;
		this.attackRadious=_attackRadious;
		this.multiFirePattern=_multiFirePattern;
		this.multiFireCount=_multiFireCount;
		this.multiFireRange=_multiFireRange;
		this.multiFireAngle=_multiFireAngle;
		this.multiFireDelayTime=_multiFireDelayTime;
		this.distanceZero=_distanceZero;
		this.distanceShort=_distanceShort;
		this.distanceMiddle=_distanceMiddle;
		this.distanceLong=_distanceLong;
		this.distanceVeryLong=_distanceVeryLong;
		this.distanceUpgradeBase=_distanceUpgradeBase;
		this.distanceRateAddOnce=_distanceRateAddOnce;
		this.trapSetCount=_trapSetCount;
		this.muzzleEffect=_muzzleEffect;
		this.hitEffect=_hitEffect;
		this.iconIndex=_iconIndex;
		this.iconName=_iconName;
		this.fireSE=_fireSE;
		this.hitSE=_hitSE;
		this.chargeTime = _chargeTime;

		this.chargeLockAngle1		= _chargeLockAngle1;
		this.chargeLockDistance1	= _chargeLockDistance1;
		this.chargeFireCount1		= _chargeFireCount1;
		this.chargeAttackTime1		= _chargeAttackTime1;
		this.chargeMultiLock1		= _chargeMultiLock1;

		this.chargeLockAngle2		= _chargeLockAngle2;
		this.chargeLockDistance2	= _chargeLockDistance2;
		this.chargeFireCount2		= _chargeFireCount2;
		this.chargeAttackTime2		= _chargeAttackTime2;
		this.chargeMultiLock2		= _chargeMultiLock2;

		this.chargeLockAngle3		= _chargeLockAngle3;
		this.chargeLockDistance3	= _chargeLockDistance3;
		this.chargeFireCount3		= _chargeFireCount3;
		// Set in the group 3 field order, multi-lock count before attack time.
		this.chargeMultiLock3		= _chargeMultiLock3;

		this.chargeAttackTime3		= _chargeAttackTime3;

	}
}
