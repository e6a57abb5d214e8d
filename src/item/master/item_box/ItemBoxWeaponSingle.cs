/*
 * Holds one weapon slot of the item box: a body id, two part ids, the reinforcement counts, and
 * the container number and local index of the slot it sits in. Stats are never stored. Each getter
 * looks up a WeaponParam per action type (ACT1 from the body, ACT2 from part B, ACT3 from part C),
 * then adds a per-step increment times an upgrade count. GetParamUpCount picks that count by
 * mapping the weapon kind and the stat to one of the three reinforcement slots. ItemBoxWeapon.Swap
 * moves these objects between array slots and then calls Swap here to trade the container
 * coordinates back.
 */
using UnityEngine;

public class ItemBoxWeaponSingle
{
	/// <summary>
	/// Stats that can be raised. GetParamUpCount only maps three of them per normal weapon kind and
	/// one per isBleed kind; any other stat gets an upgrade count of 0.
	/// </summary>
	public enum UpgradeParam
	{
		RELOAD_TIME,
		RESPONSE,
		CRITICAL_RATE,
		CRITICAL_DAMAGE_RATE,
		ATTACK_POWER,
		LIFEMAX_DAMAGE_RATE,
		MAGAZINE_COUNT,
		DISTANCE_RATE,
		ATTACK_RANGE,
	}

	/// <summary>
	/// A body id equal to this marks the slot as empty (see isEmpty); ItemBoxWeapon.GetEmptySingle
	/// and FindCountBaseId rely on it.
	/// </summary>
	public const short EMPTY_ID = 0;

	// ======================================
	// 構築

	private short m_idBody;
	/// <summary>
	/// Part ids B and C feed subParam (ACT2) and chargeParam (ACT3); assigning idBody overwrites
	/// both with the body's defaults.
	/// </summary>
	private short m_idPartsB;
	private short m_idPartsC;

	/// <summary>
	/// Per-action reinforcement counts (power, chambers and rapid for A, B and C) that
	/// GetReinforceCount and GetUpgradeCount read; set only through InitReinforce.
	/// </summary>
	private Arms_Palette armsReinforceParam;

	// コンテナ番号
	private int m_containerNo;
	/// <summary>
	/// Together with m_containerNo this is the slot's position, which index converts back to an
	/// array index; it belongs to the slot, not to the weapon data.
	/// </summary>
	private int m_containerLocalIndex;

	/// <summary>
	/// Only the position is set here; all ids start at 0, so a new object counts as empty until
	/// idBody is assigned.
	/// </summary>
	public ItemBoxWeaponSingle( int _containerNo, int _containerLocalIndex )
	{
		m_containerNo = _containerNo;
		m_containerLocalIndex = _containerLocalIndex;
	}

	// ======================================
	// Swap用

	static private void Swap<T>( ref T v1, ref T v2 )
	{
		T temp = v1;
		v1 = v2;
		v2 = temp;
	}

	// その兵器が合成兵器かどうか
	public bool isCombined
	{
		get
		{ 
			// Reads straight from the stored reinforcement data, so it reflects whatever
			// InitReinforce last supplied.
			return armsReinforceParam.isCombined;
		}
	}

	// データ交換
	static public void SwapData( ItemBoxWeaponSingle _single1, ItemBoxWeaponSingle _single2 )
	{
		// Trades the weapon contents (ids and reinforcement) while each object keeps its container
		// position, the opposite of Swap below.
		Swap( ref _single1.m_idBody, ref _single2.m_idBody );
		Swap( ref _single1.m_idPartsB, ref _single2.m_idPartsB );
		Swap( ref _single1.m_idPartsC, ref _single2.m_idPartsC );
		Swap( ref _single1.armsReinforceParam, ref _single2.armsReinforceParam );
	}

	/**
	 * 座席の入れ替え
	 */
	static public void Swap( ItemBoxWeaponSingle _single1, ItemBoxWeaponSingle _single2 )
	{ 
		// コンテナ座標交換
		int tempNo = _single1.m_containerNo;
		// Only the position fields are traded. ItemBoxWeapon.Swap has just exchanged the two
		// objects in its array, so trading positions back leaves each array slot with the
		// coordinates it had before, and index still equals the array index.
		_single1.m_containerNo = _single2.m_containerNo;
		_single2.m_containerNo = tempNo;
		
		int tempLocalIndex = _single1.m_containerLocalIndex;
		_single1.m_containerLocalIndex = _single2.m_containerLocalIndex;
		_single2.m_containerLocalIndex = tempLocalIndex;
	}

	// 強化数を得る(属性別）
	public int GetReinforceCount( WeaponData.ActionType _actionType )
	{
		// Total reinforcement for one action type is the sum of its three counts, e.g. power_A 2 +
		// chambers_A 1 + rapid_A 0 gives 3 for ACT1; unknown action types give 0.
		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1: return armsReinforceParam.power_A + armsReinforceParam.chambers_A + armsReinforceParam.rapid_A;
		case WeaponData.ActionType.ACT2: return armsReinforceParam.power_B + armsReinforceParam.chambers_B + armsReinforceParam.rapid_B;
		case WeaponData.ActionType.ACT3: return armsReinforceParam.power_C + armsReinforceParam.chambers_C + armsReinforceParam.rapid_C;
		}
		return 0;
	}

	// バランサーのアップ項目を得る
	private int GetUpgradeCount( WeaponData.ActionType _actionType, int _index )
	{
		// Slot 0 is power, 1 is chambers and 2 is rapid for the chosen action's letter; an index
		// outside 0 to 2 or an unknown action type gives 0.
		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			switch( _index )
			{
				case 0 : return armsReinforceParam.power_A;
				case 1 : return armsReinforceParam.chambers_A;
				case 2 : return armsReinforceParam.rapid_A;
			}
			break;
		case WeaponData.ActionType.ACT2:
			switch( _index )
			{
				case 0 : return armsReinforceParam.power_B;
				case 1 : return armsReinforceParam.chambers_B;
				case 2 : return armsReinforceParam.rapid_B;
			}
			break;
		case WeaponData.ActionType.ACT3:
			switch( _index )
			{
				case 0 : return armsReinforceParam.power_C;
				case 1 : return armsReinforceParam.chambers_C;
				case 2 : return armsReinforceParam.rapid_C;
			}
			break;
		}
		return 0;
	}
	
		
	// パラメータのアップ数を得る
	public int GetParamUpCount( UpgradeParam _param, WeaponData.ActionType _actionType )
	{
		// With no body data there is nothing to upgrade, so every stat reports 0 rather than
		// reading a null WeaponParam.
		if( baseParam == null )
		{
			return 0;
		}

		// Normal kinds spread three stats over the three slots in kind-specific order: a sniper
		// rifle asking CRITICAL_DAMAGE_RATE uses slot 1, so with chambers_B 4 and ACT2 it returns
		// 4. Kinds not listed fall through to 0.
		if( !baseParam.isBleed )
		{
			// 闇兵器以外は固定
			switch( baseParam.weaponKind )
			{
			case WeaponParam.WeaponKind.ASRT_RIFLE:		// アサルト
				switch( _param )
				{
					case UpgradeParam.RELOAD_TIME:		// 装填時間を得る
					 	return GetUpgradeCount( _actionType, 0 );
						
					case UpgradeParam.RESPONSE:		// 反応速度を得る
						return GetUpgradeCount( _actionType, 1 );
						
					case UpgradeParam.CRITICAL_RATE:	// クリティカル率を得る
						return GetUpgradeCount( _actionType, 2 );
				}
				break;

			case WeaponParam.WeaponKind.SNIPER_RIFLE:	// スナイパー
				switch( _param )
				{
					case UpgradeParam.CRITICAL_RATE:	// クリティカル率を得る
						return GetUpgradeCount( _actionType, 0 );
						
					case UpgradeParam.CRITICAL_DAMAGE_RATE:	// クリティカルダメージを得る
						return GetUpgradeCount( _actionType, 1 );
						
					case UpgradeParam.ATTACK_POWER:		// 火力を得る
						return GetUpgradeCount( _actionType, 2 );
				}
				break;

			case WeaponParam.WeaponKind.BAZOOKA:	// バズーカ
				switch( _param )
				{
					case UpgradeParam.ATTACK_POWER:		// 火力を得る
						return GetUpgradeCount( _actionType, 0 );
					
					case UpgradeParam.LIFEMAX_DAMAGE_RATE:	// 最大HPダメージを得る
						return GetUpgradeCount( _actionType, 1 );
						
					case UpgradeParam.RELOAD_TIME:		// 装填時間を得る
						return GetUpgradeCount( _actionType, 2 );
				}
				break;
			}
		}
		else
		{
			// 闇兵器

			switch( baseParam.weaponKind )
			{
			// Each isBleed kind has a single upgradable stat, always read from slot 0 (power);
			// every other stat for these kinds returns 0.
			case WeaponParam.WeaponKind.BREED_ASRT_RIFLE:
				if( _param == UpgradeParam.MAGAZINE_COUNT )
				{
					// 閃光手榴弾
					return GetUpgradeCount( _actionType, 0 );
				}
			break;

			case WeaponParam.WeaponKind.BREED_SNIPER_RIFLE:
				if( _param == UpgradeParam.DISTANCE_RATE )
				{
					// ガン
					return GetUpgradeCount( _actionType, 0 );
				}
			break;
			
			case WeaponParam.WeaponKind.BREED_BAZOOKA:
				if( _param == UpgradeParam.ATTACK_RANGE )
				{
					// ミサイル
					return GetUpgradeCount( _actionType, 0 );
				}
			break;
			}
		}

		return 0;
	}
	
	// ティアによる数字を得る
	public int GetMaxReinforceAttackPower( WeaponData.ActionType _actionType )
	{
		// ACT1 reads the body's cap, ACT2 part B's and ACT3 part C's. A missing WeaponParam or an
		// unknown action type leaves the cap at 0.
		int power = 0;
		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			if( baseParam != null )
			{
				power = baseParam.attackPowerMax;
			}
			break;
		case WeaponData.ActionType.ACT2:
			if( subParam != null )
			{
				power = subParam.attackPowerMax;
			}
			break;
		case WeaponData.ActionType.ACT3:
			if( chargeParam != null )
			{
				power = chargeParam.attackPowerMax;
			}
			break;
		}
		return power;
	}
	
	// さらに反応速度を強化できるか
	public bool EnableReinforceFireStartTime( WeaponData.ActionType _actionType )
	{
		// Response time improves by going down, so reinforcement remains possible while the
		// current value is still at least 0.01 above the minimum. E.g. current 0.50 and minimum
		// 0.45 give 0.05, which is true. Current 0.455 gives 0.005, which is false. The tolerance
		// absorbs float rounding from repeated subtraction.
		float maxVal = GetMaxReinforceFireStartTime( _actionType );
		float val = GetFireStartTime( _actionType );
		
		float diff = val - maxVal;
		return diff >= 0.01f;
	}
	
	// ティアによる数字を得る
	public float GetMaxReinforceFireStartTime( WeaponData.ActionType _actionType )
	{
		// The cap here is the minimum fire start time; a missing WeaponParam yields 0, which makes
		// EnableReinforceFireStartTime compare against 0.
		float power = 0f;
		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			if( baseParam != null )
			{
				power = baseParam.fireStartTimeMin;
			}
			break;
		case WeaponData.ActionType.ACT2:
			if( subParam != null )
			{
				power = subParam.fireStartTimeMin;
			}
			break;
		case WeaponData.ActionType.ACT3:
			if( chargeParam != null )
			{
				power = chargeParam.fireStartTimeMin;
			}
			break;
		}
		return power;
	}
	
	// さらに攻撃力を強化できるか
	public bool EnableReinforceAttackPower( WeaponData.ActionType _actionType )
	{
		int attackPower = GetAttackPower( _actionType );
		int maxAttackPower = GetMaxReinforceAttackPower( _actionType );
		
		
		// Strictly less than the cap, so reaching the cap exactly stops further attack
		// reinforcement; if the cap lookup gives 0, this is false for any non-negative power.
		return attackPower < maxAttackPower;
	}

	// ティアによる数字を得る
	public int GetMaxReinforceMagazineCount( WeaponData.ActionType _actionType )
	{
		// Same shape as the other cap getters: the per-action WeaponParam supplies
		// magazineCountMax, or 0 when it is missing.
		int power = 0;
		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			if( baseParam != null )
			{
				power = baseParam.magazineCountMax;
			}
			break;
		case WeaponData.ActionType.ACT2:
			if( subParam != null )
			{
				power = subParam.magazineCountMax;
			}
			break;
		case WeaponData.ActionType.ACT3:
			if( chargeParam != null )
			{
				power = chargeParam.magazineCountMax;
			}
			break;
		}
		return power;
	}

	// さらにマガジン数を強化できるか
	public bool EnableReinforceMagazineCount( WeaponData.ActionType _actionType )
	{
		// Compares the live magazine count, upgrades included, against the cap; true only while
		// count is strictly below it.
		int count = GetMagazineCount( _actionType );
		int maxCount = GetMaxReinforceMagazineCount( _actionType );
		
		
		return count < maxCount;
	}

	
	// ======================================
	// プロパティ

	/**
	 * 中身があるかどうか判定する
	 */
	public bool isEmpty
	{
		// Only the body id decides emptiness; part ids and reinforcement are ignored.
		get { return m_idBody == EMPTY_ID; }
	}

	// 攻撃力を取得する
	public int GetAttackPower( WeaponData.ActionType _actionType )
	{
		switch( _actionType )
		{
			case WeaponData.ActionType.ACT1: return attackPowerMain;
			case WeaponData.ActionType.ACT2: return attackPowerSub;
			case WeaponData.ActionType.ACT3: return attackPowerCharge;
		}
		// An action type outside the three cases falls back to the main weapon's value, unlike
		// GetResponse, which returns 100.
		return attackPowerMain;
	}
	
	// マガジン数を取得
	public int GetMagazineCount( WeaponData.ActionType _actionType )
	{
		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1: return magazineCountMain;
		case WeaponData.ActionType.ACT2: return magazineCountSub;
		case WeaponData.ActionType.ACT3: return magazineCountCharge;
		}
		return magazineCountMain;
	}
	
	// 反応速度を得る
	public float GetFireStartTime( WeaponData.ActionType _actionType )
	{
		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			return fireStartTime;
		case WeaponData.ActionType.ACT2:
			return fireStartTimeSub;
		case WeaponData.ActionType.ACT3:
			return fireStartTimeCharge;
		}
		return fireStartTime;
	}

	public float GetReloadTime( WeaponData.ActionType _actionType )
	{
		// The count comes from GetParamUpCount, so only kinds that map RELOAD_TIME (assault rifle
		// and bazooka) actually shorten it.
		int count = GetParamUpCount( UpgradeParam.RELOAD_TIME, _actionType );
		
		// Stays 100 only when the action type matches no case.
		float returnVal = 100.0f;		// エラー時は大きめの値を返す
		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			// Each upgrade subtracts a fixed step, e.g. reloadTime 3.0 minus 0.2 × 2 gives 2.6; no
			// lower bound is applied.
			returnVal = baseParam.reloadTime - baseParam.reloadTimeDownOnce * count;
			break;

		case WeaponData.ActionType.ACT2:
			returnVal = subParam.reloadTime - subParam.reloadTimeDownOnce * count;
			break;

		case WeaponData.ActionType.ACT3:
			returnVal = chargeParam.reloadTime - chargeParam.reloadTimeDownOnce * count;
			break;
		}
		
		return returnVal;
	}

	public float GetCriticalRate( WeaponData.ActionType _actionType )
	{
		int count = GetParamUpCount( UpgradeParam.CRITICAL_RATE, _actionType );
		
		float returnVal = 0.0f;
		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			returnVal = baseParam.critialRate + baseParam.criticalRateAddOnce * count;
			break;

		case WeaponData.ActionType.ACT2:
			returnVal = subParam.critialRate + subParam.criticalRateAddOnce * count;
			break;

		case WeaponData.ActionType.ACT3:
			returnVal = chargeParam.critialRate + chargeParam.criticalRateAddOnce * count;
			break;
		}
		
		// The rate is capped at 1.0 but has no lower bound, e.g. 0.9 + 0.05 × 3 = 1.05 becomes
		// 1.0.
		if( returnVal > 1.0f )
		{
			returnVal = 1.0f;
		}
		
		return returnVal;
	}

	public float GetCriticalDamageRate( WeaponData.ActionType _actionType )
	{
		int count = GetParamUpCount( UpgradeParam.CRITICAL_DAMAGE_RATE, _actionType );

		float returnVal = 0.0f;
		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			returnVal = baseParam.criticalDamageRate + baseParam.criticalDamageRateAddOnce * count;
			break;

		case WeaponData.ActionType.ACT2:
			returnVal = subParam.criticalDamageRate + subParam.criticalDamageRateAddOnce * count;
			break;

		case WeaponData.ActionType.ACT3:
			returnVal = chargeParam.criticalDamageRate + chargeParam.criticalDamageRateAddOnce * count;
			break;
		}
		return returnVal;
	}

	public int GetLifeMaxDamageRate( WeaponData.ActionType _actionType )
	{
		int returnVal = 0;

		// The increment is an integer, so the result is base + step × count with no cap, e.g. 10 +
		// 5 × 2 = 20.
		int count = GetParamUpCount( UpgradeParam.LIFEMAX_DAMAGE_RATE, _actionType );

		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			returnVal = baseParam.lifeMaxDamageRate + baseParam.lifeMaxDamgaeRateAddOnce * count;
			break;

		case WeaponData.ActionType.ACT2:
			returnVal = subParam.lifeMaxDamageRate + subParam.lifeMaxDamgaeRateAddOnce * count;
			break;

		case WeaponData.ActionType.ACT3:
			returnVal = chargeParam.lifeMaxDamageRate + chargeParam.lifeMaxDamgaeRateAddOnce * count;
			break;
		}
		return returnVal;
	}
	
	public float GetAttackArea( WeaponData.ActionType _actionType )
	{
		float returnVal = 0.0f;
		
		// Only BREED_BAZOOKA maps ATTACK_RANGE, so for other kinds the count is 0 and the base
		// area is returned unchanged.
		float count = GetParamUpCount( UpgradeParam.ATTACK_RANGE, _actionType );

		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			returnVal = baseParam.attackArea + baseParam.attackAreaAddOnce * count;
			break;

		case WeaponData.ActionType.ACT2:
			returnVal = subParam.attackArea + subParam.attackAreaAddOnce * count;
			break;

		case WeaponData.ActionType.ACT3:
			returnVal = chargeParam.attackArea + chargeParam.attackAreaAddOnce * count;
			break;
		}
		return returnVal;
	}
	
	// 減算はあふれることはないが、一応ゼロをきることはないようにする
	private	float	DistanceSub( float _base, float _add )
	{
		// A zero or negative base passes through untouched. Otherwise base + add is clamped to 0
		// to 1, e.g. 0.8 + 0.3 gives 1.0 and 0.8 − 0.9 gives 0.
		if( _base <= 0.0f )
		{
			return _base;
		}
		// あふれたらカットする
		return Mathf.Clamp( _base + _add, 0.0f, 1.0f );
	}
	
	/// <summary>
	/// All five distance-rate getters share one pattern: a band's base spec plus
	/// distanceRateAddOnce times the DISTANCE_RATE count, passed through DistanceSub. Only
	/// BREED_SNIPER_RIFLE gets a non-zero count.
	/// </summary>
	public float GetDistanceRateZero( WeaponData.ActionType _actionType )
	{
		float returnVal = 0.0f;

		int count = GetParamUpCount( UpgradeParam.DISTANCE_RATE, _actionType );

		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			returnVal = DistanceSub( baseParam.distanceZeroSpec ,  baseParam.distanceRateAddOnce * count );
			break;

		case WeaponData.ActionType.ACT2:
			returnVal = DistanceSub( subParam.distanceZeroSpec , subParam.distanceRateAddOnce * count );
			break;

		case WeaponData.ActionType.ACT3:
			returnVal = DistanceSub( chargeParam.distanceZeroSpec , chargeParam.distanceRateAddOnce * count );
			break;
		}
		return returnVal;
	}
	
	/// <summary>
	/// Same as GetDistanceRateZero, but for the short-range band spec.
	/// </summary>
	public float GetDistanceRateShort( WeaponData.ActionType _actionType )
	{
		float returnVal = 0.0f;

		int count = GetParamUpCount( UpgradeParam.DISTANCE_RATE, _actionType );

		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			returnVal = DistanceSub( baseParam.distanceShortSpec ,  baseParam.distanceRateAddOnce * count );
			break;

		case WeaponData.ActionType.ACT2:
			returnVal = DistanceSub( subParam.distanceShortSpec , subParam.distanceRateAddOnce * count );
			break;

		case WeaponData.ActionType.ACT3:
			returnVal = DistanceSub( chargeParam.distanceShortSpec , chargeParam.distanceRateAddOnce * count );
			break;
		}
		return returnVal;
	}

	/// <summary>
	/// Same calculation using the middle-range band spec.
	/// </summary>
	public float GetDistanceRateMiddle( WeaponData.ActionType _actionType )
	{
		float returnVal = 0.0f;

		int count = GetParamUpCount( UpgradeParam.DISTANCE_RATE, _actionType );

		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			returnVal = DistanceSub( baseParam.distanceMiddleSpec ,  baseParam.distanceRateAddOnce * count );
			break;

		case WeaponData.ActionType.ACT2:
			returnVal = DistanceSub( subParam.distanceMiddleSpec , subParam.distanceRateAddOnce * count );
			break;

		case WeaponData.ActionType.ACT3:
			returnVal = DistanceSub( chargeParam.distanceMiddleSpec , chargeParam.distanceRateAddOnce * count );
			break;
		}
		return returnVal;
	}
	
	/// <summary>
	/// Same calculation using the long-range band spec.
	/// </summary>
	public float GetDistanceRateLong( WeaponData.ActionType _actionType )
	{
		float returnVal = 0.0f;

		int count = GetParamUpCount( UpgradeParam.DISTANCE_RATE, _actionType );

		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			returnVal = DistanceSub( baseParam.distanceLongSpec ,  baseParam.distanceRateAddOnce * count );
			break;

		case WeaponData.ActionType.ACT2:
			returnVal = DistanceSub( subParam.distanceLongSpec , subParam.distanceRateAddOnce * count );
			break;

		case WeaponData.ActionType.ACT3:
			returnVal = DistanceSub( chargeParam.distanceLongSpec , chargeParam.distanceRateAddOnce * count );
			break;
		}
		return returnVal;
	}
	
	/// <summary>
	/// Same calculation using the very-long-range band spec.
	/// </summary>
	public float GetDistanceRateVeryLong( WeaponData.ActionType _actionType )
	{
		float returnVal = 0.0f;

		int count = GetParamUpCount( UpgradeParam.DISTANCE_RATE, _actionType );

		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			returnVal = DistanceSub( baseParam.distanceVeryLongSpec ,  baseParam.distanceRateAddOnce * count );
			break;

		case WeaponData.ActionType.ACT2:
			returnVal = DistanceSub( subParam.distanceVeryLongSpec , subParam.distanceRateAddOnce * count );
			break;

		case WeaponData.ActionType.ACT3:
			returnVal = DistanceSub( chargeParam.distanceVeryLongSpec , chargeParam.distanceRateAddOnce * count );
			break;
		}
		return returnVal;
	}
	
	/// <summary>
	/// Integer display version of DistanceSub. A base of zero or less is returned as is. Otherwise
	/// only the top is clamped, to 100, e.g. 90 + 15 gives 100; a sum below 0 is not raised.
	/// </summary>
	private	int	DistanceSubDisp( int _base, int _add )
	{
		if( _base <= 0 )
		{
			return _base;
		}
		
		int calcVal = _base + _add;
		
		// あふれたらカットする
		if( calcVal > 100 )
		{
			calcVal = 100;
		}
		return calcVal;
	}
	
	// 表示量を返す
	public int GetDistanceRateDispZero( WeaponData.ActionType _actionType )
	{
		int returnVal = 0;

		int count = GetParamUpCount( UpgradeParam.DISTANCE_RATE, _actionType );

		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			returnVal = DistanceSubDisp( baseParam.distanceZeroSpecDisp ,  baseParam.distanceRateAddOnceDisp * count );
			break;

		case WeaponData.ActionType.ACT2:
			returnVal = DistanceSubDisp( subParam.distanceZeroSpecDisp , subParam.distanceRateAddOnceDisp * count );
			break;

		case WeaponData.ActionType.ACT3:
			returnVal = DistanceSubDisp( chargeParam.distanceZeroSpecDisp , chargeParam.distanceRateAddOnceDisp * count );
			break;
		}
		return returnVal;
	}
	
	public int GetDistanceRateDispShort( WeaponData.ActionType _actionType )
	{
		int returnVal = 0;

		int count = GetParamUpCount( UpgradeParam.DISTANCE_RATE, _actionType );

		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			returnVal = DistanceSubDisp( baseParam.distanceShortSpecDisp ,  baseParam.distanceRateAddOnceDisp * count );
			break;

		case WeaponData.ActionType.ACT2:
			returnVal = DistanceSubDisp( subParam.distanceShortSpecDisp , subParam.distanceRateAddOnceDisp * count );
			break;

		case WeaponData.ActionType.ACT3:
			returnVal = DistanceSubDisp( chargeParam.distanceShortSpecDisp , chargeParam.distanceRateAddOnceDisp * count );
			break;
		}
		return returnVal;
	}

	public int GetDistanceRateDispMiddle( WeaponData.ActionType _actionType )
	{
		int returnVal = 0;

		int count = GetParamUpCount( UpgradeParam.DISTANCE_RATE, _actionType );

		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			returnVal = DistanceSubDisp( baseParam.distanceMiddleSpecDisp ,  baseParam.distanceRateAddOnceDisp * count );
			break;

		case WeaponData.ActionType.ACT2:
			returnVal = DistanceSubDisp( subParam.distanceMiddleSpecDisp , subParam.distanceRateAddOnceDisp * count );
			break;

		case WeaponData.ActionType.ACT3:
			returnVal = DistanceSubDisp( chargeParam.distanceMiddleSpecDisp , chargeParam.distanceRateAddOnceDisp * count );
			break;
		}
		return returnVal;
	}
	
	public int GetDistanceRateDispLong( WeaponData.ActionType _actionType )
	{
		int returnVal = 0;

		int count = GetParamUpCount( UpgradeParam.DISTANCE_RATE, _actionType );

		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			returnVal = DistanceSubDisp( baseParam.distanceLongSpecDisp ,  baseParam.distanceRateAddOnceDisp * count );
			break;

		case WeaponData.ActionType.ACT2:
			returnVal = DistanceSubDisp( subParam.distanceLongSpecDisp , subParam.distanceRateAddOnceDisp * count );
			break;

		case WeaponData.ActionType.ACT3:
			returnVal = DistanceSubDisp( chargeParam.distanceLongSpecDisp , chargeParam.distanceRateAddOnceDisp * count );
			break;
		}
		return returnVal;
	}
	
	public int GetDistanceRateDispVeryLong( WeaponData.ActionType _actionType )
	{
		int returnVal = 0;

		int count = GetParamUpCount( UpgradeParam.DISTANCE_RATE, _actionType );

		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			returnVal = DistanceSubDisp( baseParam.distanceVeryLongSpecDisp ,  baseParam.distanceRateAddOnceDisp * count );
			break;

		case WeaponData.ActionType.ACT2:
			returnVal = DistanceSubDisp( subParam.distanceVeryLongSpecDisp , subParam.distanceRateAddOnceDisp * count );
			break;

		case WeaponData.ActionType.ACT3:
			returnVal = DistanceSubDisp( chargeParam.distanceVeryLongSpecDisp , chargeParam.distanceRateAddOnceDisp * count );
			break;
		}
		return returnVal;
	}
	
	/// <summary>
	/// Same action-to-part mapping as the stat getters, with unknown action types falling back to
	/// the body's data.
	/// </summary>
	public WeaponParam GetWeaponParam( WeaponData.ActionType _actionType )
	{
		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1: return baseParam;
		case WeaponData.ActionType.ACT2: return subParam;
		case WeaponData.ActionType.ACT3: return chargeParam;
		}
		return baseParam;
	}

	// メイン
	public WeaponParam baseParam { get{ return WeaponParamCollection.instance.GetData( m_idBody , WeaponData.ActionType.ACT1 ); } }
	// サブ
	public WeaponParam subParam { get{ return WeaponParamCollection.instance.GetData( m_idPartsB , WeaponData.ActionType.ACT2 ); } }
	// チャージ
	public WeaponParam chargeParam { get{ return WeaponParamCollection.instance.GetData( m_idPartsC , WeaponData.ActionType.ACT3 ); } }

	// 攻撃力を取得する
	public int attackPowerMain { get { return baseParam.attackPower + baseParam.attackPowerAddOnce * GetParamUpCount( UpgradeParam.ATTACK_POWER , WeaponData.ActionType.ACT1 ); } }
	/// <summary>
	/// Sub and charge attack power return 0 when that part has no data; the main value reads
	/// baseParam directly.
	/// </summary>
	public int attackPowerSub { get { return subParam == null ? 0 : subParam.attackPower + subParam.attackPowerAddOnce * GetParamUpCount( UpgradeParam.ATTACK_POWER , WeaponData.ActionType.ACT2 ); } }
	public int attackPowerCharge { get { return chargeParam == null ? 0 : chargeParam.attackPower + chargeParam.attackPowerAddOnce * GetParamUpCount( UpgradeParam.ATTACK_POWER , WeaponData.ActionType.ACT3 ); } }
	
	/// <summary>
	/// Main magazine count uses magazineCount, while sub and charge below start from ammoCount; all
	/// add magazineCountAddOnce per MAGAZINE_COUNT upgrade.
	/// </summary>
	public int magazineCountMain { get {
			int upCount = GetParamUpCount( UpgradeParam.MAGAZINE_COUNT , WeaponData.ActionType.ACT1 );
			return( baseParam.magazineCount + baseParam.magazineCountAddOnce * upCount );
		}
	}
	public int magazineCountSub { get {
			if( subParam == null )
			{
				return 0;
			}
			int upCount = GetParamUpCount( UpgradeParam.MAGAZINE_COUNT , WeaponData.ActionType.ACT2 );
			DebugUtil.LogIxravio( string.Format( "count = {0}, addOnce={1}, ammoCount={2}, id = {3}" , upCount , subParam.magazineCountAddOnce, subParam.ammoCount, this.m_idPartsB ) );
			// E.g. ammoCount 6 and magazineCountAddOnce 2 with 3 upgrades gives 12.
			return( subParam.ammoCount + subParam.magazineCountAddOnce * upCount );
		}
	}
	public int magazineCountCharge { get {
			if( chargeParam == null)
			{
				return 0;
			}
			int upCount = GetParamUpCount( UpgradeParam.MAGAZINE_COUNT , WeaponData.ActionType.ACT3 );
			return( chargeParam.ammoCount + chargeParam.magazineCountAddOnce * upCount );
		}
	}

	// 応答時間
	public float GetResponse(WeaponData.ActionType _actionType)
	{
		// Same mapping as GetFireStartTime, but an unmatched action type yields 100 instead of the
		// main value.
		switch( _actionType )
		{
		case WeaponData.ActionType.ACT1:
			return fireStartTime;

		case WeaponData.ActionType.ACT2:
			return fireStartTimeSub;

		case WeaponData.ActionType.ACT3:
			return fireStartTimeCharge;
		}
		return 100.0f;
	}
	// 応答時間
	public float fireStartTime { get {
			int upCount = GetParamUpCount( UpgradeParam.RESPONSE , WeaponData.ActionType.ACT1 );
			// Response starts from lockOnTime and drops one fireStartTimeDownOnce per RESPONSE
			// upgrade, e.g. 1.0 − 0.1 × 2 = 0.8.
			return( baseParam.lockOnTime - baseParam.fireStartTimeDownOnce * upCount );
		}
	}
	public float fireStartTimeSub { get {
			if( subParam != null)
			{
				int upCount = GetParamUpCount( UpgradeParam.RESPONSE , WeaponData.ActionType.ACT2 );
				return( subParam.lockOnTime - subParam.fireStartTimeDownOnce * upCount );
			}
			return 0.0f;
		}
	}
	public float fireStartTimeCharge { get {
			if( chargeParam != null)
			{
				int upCount = GetParamUpCount( UpgradeParam.RESPONSE , WeaponData.ActionType.ACT3 );
				return( chargeParam.lockOnTime - chargeParam.fireStartTimeDownOnce * upCount );
			}
			return 0.0f;
		}
	}

	// 強化状態を初期化する
	public void InitReinforce( Arms_Palette _armsReinforceParam )
	{
		// Replaces the reinforcement data wholesale; every upgrade-dependent getter reads it on
		// its next call.
		armsReinforceParam = _armsReinforceParam;
	}

	// コンテナ番号
	public int containerNo { get{ return m_containerNo; } }

	// コンテナローカルのインデックス
	public int containerLocalIndex { get{ return m_containerLocalIndex; } }
	
	// コンテナから配列のインデックスを得る
	public int index {
		get {
			// Converts the stored container position back to an array index through ItemBoxWeapon,
			// so it depends on Swap having kept positions tied to slots.
			return  ItemBoxWeapon.GetContainerToIndex( containerNo , containerLocalIndex );
		}
	}
	
	public short idBody
	{
		set{
				// The id must be stored before baseParam is read, because baseParam looks up
				// m_idBody.
				m_idBody = value;
				WeaponParam weaponParam = baseParam;
				if( weaponParam != null )
				{
					// Setting a body resets both parts to that body's defaults; when the lookup
					// gives null, the old part ids stay.
					idPartsB = (short)baseParam.defaultSubParts;
					idPartsC = (short)baseParam.defaultChargeParts;
				}
			}
		get { return m_idBody; }
	}
		
	// パーツＢ
	public short idPartsB
	{
		set{ m_idPartsB = value; }
		get { return m_idPartsB; }
	}
	
	// パーツＣ
	public short idPartsC
	{
		set{ m_idPartsC = value; }
		get { return m_idPartsC; }
	}

}
