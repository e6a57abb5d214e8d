/*
 * Computes the IE cost and the success chance of one weapon upgrade for each upgrade parameter.
 * Every public getter passes its parameter to CalcIE or CalcRate. Both are keyed on how many times
 * that parameter has already been upgraded for the given action type, so cost and chance move
 * together after each upgrade. Only the base cost depends on the category, and the magazine-count
 * and distance-rate getters use the bleed base regardless of weapon.
 */
using UnityEngine;

/// <summary>
/// 武器強化1回分の必要IEと成功率 (パラメータごと)
///	その項目をこれまでに何回強化したか (ItemBoxWeaponSingle.GetParamUpCount) で決まる
/// </summary>
public class ShopReinforceParam
{
	/// <summary>
	/// 必要IEの計算方法
	/// </summary>
	public enum IE_CATEGORY
	{
		MECHA,	// 通常の兵器
		BRD,	// 出血系(闇)兵器
	}

	const int IE_BASE_MECHA	= 100;		// 通常兵器 1回目の必要IE
	const int IE_BASE_BRD	= 300;		// 出血系兵器 1回目の必要IE
	const float RATE_MAX	= 100.0f;	// 1回目の成功率(%)
	const float RATE_DOWN	= 5.0f;		// 強化1回ごとに下がる成功率(%)
	const float RATE_MIN	= 30.0f;	// 成功率の下限(%)

	// 必要IE: 強化済み回数+1 倍
	static int CalcIE(ItemBoxWeaponSingle _single, ItemBoxWeaponSingle.UpgradeParam _param, WeaponData.ActionType _actionType, IE_CATEGORY _category)
	{
		// Number of earlier upgrades of this parameter for this action type. CalcRate reads the
		// same count.
		int count = _single.GetParamUpCount(_param, _actionType);
		int ieBase = (_category == IE_CATEGORY.BRD) ? IE_BASE_BRD : IE_BASE_MECHA;
		// Cost grows linearly with no cap. A standard weapon costs 100, 200, 300 for its 1st, 2nd
		// and 3rd upgrade, and a bleed weapon 300, 600, 900. For example, count 4 on BRD gives 300
		// × 5 = 1500.
		return ieBase * (count + 1);
	}

	// 成功率(%): 強化済み回数だけ下がる
	static float CalcRate(ItemBoxWeaponSingle _single, ItemBoxWeaponSingle.UpgradeParam _param, WeaponData.ActionType _actionType)
	{
		int count = _single.GetParamUpCount(_param, _actionType);
		// Drops 5 points per earlier upgrade and stops at 30. Count 0 gives 100, count 8 gives 60,
		// count 14 reaches 30, and count 20 would give 0 but is clamped to 30. The result is a
		// percentage, not a 0–1 fraction.
		return Mathf.Max(RATE_MIN, RATE_MAX - RATE_DOWN * count);
	}

	// リロード時間
	public static int GetReloadIE(ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType, IE_CATEGORY _category)
	{
		// Each IE/Rate pair only fixes the UpgradeParam. The caller passes the category for every
		// parameter except magazine count and distance rate.
		return CalcIE(_single, ItemBoxWeaponSingle.UpgradeParam.RELOAD_TIME, _actionType, _category);
	}
	public static float GetReloadRate(ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType)
	{
		return CalcRate(_single, ItemBoxWeaponSingle.UpgradeParam.RELOAD_TIME, _actionType);
	}

	// 発射反応時間
	public static int GetResponseIE(ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType, IE_CATEGORY _category)
	{
		return CalcIE(_single, ItemBoxWeaponSingle.UpgradeParam.RESPONSE, _actionType, _category);
	}
	public static float GetResponseRate(ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType)
	{
		return CalcRate(_single, ItemBoxWeaponSingle.UpgradeParam.RESPONSE, _actionType);
	}

	// 攻撃力
	public static int GetAttackPowerIE(ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType, IE_CATEGORY _category)
	{
		return CalcIE(_single, ItemBoxWeaponSingle.UpgradeParam.ATTACK_POWER, _actionType, _category);
	}
	public static float GetAttackPowerRate(ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType)
	{
		return CalcRate(_single, ItemBoxWeaponSingle.UpgradeParam.ATTACK_POWER, _actionType);
	}

	// クリティカル率
	public static int GetCriticalRateIE(ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType, IE_CATEGORY _category)
	{
		return CalcIE(_single, ItemBoxWeaponSingle.UpgradeParam.CRITICAL_RATE, _actionType, _category);
	}
	public static float GetCriticalRateRate(ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType)
	{
		return CalcRate(_single, ItemBoxWeaponSingle.UpgradeParam.CRITICAL_RATE, _actionType);
	}

	// クリティカル倍率
	public static int GetCriticalDamageRateIE(ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType, IE_CATEGORY _category)
	{
		return CalcIE(_single, ItemBoxWeaponSingle.UpgradeParam.CRITICAL_DAMAGE_RATE, _actionType, _category);
	}
	public static float GetCriticalDamageRateRate(ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType)
	{
		return CalcRate(_single, ItemBoxWeaponSingle.UpgradeParam.CRITICAL_DAMAGE_RATE, _actionType);
	}

	// 耐久度
	public static int GetLifeMaxDamageIE(ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType, IE_CATEGORY _category)
	{
		return CalcIE(_single, ItemBoxWeaponSingle.UpgradeParam.LIFEMAX_DAMAGE_RATE, _actionType, _category);
	}
	public static float GetLifeMaxDamageRate(ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType)
	{
		return CalcRate(_single, ItemBoxWeaponSingle.UpgradeParam.LIFEMAX_DAMAGE_RATE, _actionType);
	}

	// 弾倉数 (出血系兵器だけの項目)
	public static int GetMagazineCountIE(ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType)
	{
		// Takes no category argument: this parameter is always charged at the bleed base, 300 per
		// step.
		return CalcIE(_single, ItemBoxWeaponSingle.UpgradeParam.MAGAZINE_COUNT, _actionType, IE_CATEGORY.BRD);
	}
	public static float GetMagazineCountRate(ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType)
	{
		// Rate takes no category, so every parameter follows the same success schedule.
		return CalcRate(_single, ItemBoxWeaponSingle.UpgradeParam.MAGAZINE_COUNT, _actionType);
	}

	// 距離対策値 (出血系兵器だけの項目)
	public static int GetDistanceRateIE(ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType)
	{
		return CalcIE(_single, ItemBoxWeaponSingle.UpgradeParam.DISTANCE_RATE, _actionType, IE_CATEGORY.BRD);
	}
	public static float GetDistanceRateRate(ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType)
	{
		return CalcRate(_single, ItemBoxWeaponSingle.UpgradeParam.DISTANCE_RATE, _actionType);
	}
}
