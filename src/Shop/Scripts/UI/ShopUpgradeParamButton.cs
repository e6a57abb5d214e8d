/*
 * Fills and handles one row of the weapon upgrade screen. Init takes the weapon's parameters, the
 * stat Type and the owned weapon entry. It activates the row and writes the success rate, the
 * current and upgraded values, and the required IE for that stat, taking rates and costs from
 * ShopReinforceParam. GetUpgraceSuccessRate is static, so a rate can be read without a row. A push
 * on the row calls the single onPush delegate with the row itself, and index tells the receiver
 * which row it was.
 */
using UnityEngine;

// 武器強化画面の項目ボタン画面表示
public class ShopUpgradeParamButton : MonoBehaviour 
{
	//------------------------------------------------------------------------
	// デリゲート
	//------------------------------------------------------------------------
	public delegate void ButtonEvent(ShopUpgradeParamButton _button);

	//------------------------------------------------------------------------
	// 定数
	//------------------------------------------------------------------------

	// 距離対策値の上限値
	private const float DISTANCE_MAX = 1.0f;

	public enum ButtonKind
	{
		ButtonNormal = 0,   // 通常ボタン
		ButtonDistance,     // 距離対策値だけ．それ以外は押せないボタン
	}

	//------------------------------------------------------------------------
	// フィールド
	//------------------------------------------------------------------------
	public ButtonKind m_buttonKind;

	public UISprite m_spriteParamType; // 強化パラメータ種類表示用スプライト
	public UILabel  m_labelBefore;     // 強化前パラメータ表示用ラベル
	public UILabel  m_labelAfter;      // 強化後パラメータ表示用ラベル
	public UILabel  m_labelRate;       // 強化成功率表示ラベル
	public UILabel  m_labelIE;         // 必要経験値表示用ラベル

	public UILabel  m_distanceZero;     // 極近距離での命中補正
	public UILabel  m_distanceShort;    // 近距離での命中補正
	public UILabel  m_distanceMiddle;   // 中距離での命中補正
	public UILabel  m_distanceLong;     // 遠距離での命中補正
	public UILabel  m_distanceVeryLong; // 極遠距離での命中補正

	// 押されたときのイベント
	private ButtonEvent    m_onPush;
	
	// プロパティ--------------------------------------------------------------
	public ButtonEvent onPush
	{
		get
		{
			return m_onPush;
		}
		// Assignment replaces any earlier handler instead of adding to it.
		set
		{
			m_onPush = value;
		}
	}

	// 武器強化項目の何番目に位置しているか
	private int m_index;
	/// <summary>
	/// Position of this row in the upgrade list, assigned by the code that builds the rows.
	/// </summary>
	public int index
	{
		get { return m_index; }
		set { m_index = value; }
	}


	// 強化画面種類
	public enum Type
	{
		/// <summary>
		/// Invalid is 0, so an unset Type matches no stat case in Init or GetUpgraceSuccessRate.
		/// </summary>
		Invalid = 0,
		ReloadTime,       // リロード時間
			Responce,         // 発射反応時間
			AttackPower,      // 攻撃力
			CriticalRate,     // クリティカル率
			CriticalPower,    // クリティカル倍率
			LifeMaxDamage,    // 耐久度
			MagazineCount,    // 弾倉数
			DistanceRate,     // 距離対策値
			AttackArea,       // 弾幅
			Max,              // 最大
	}

	/// <summary>
	/// Set at the start of Init, so type still reports the last stat shown after Hide.
	/// </summary>
	private Type m_type;
	public Type type { get { return m_type; } } 

	//------------------------------------------------------------------------
	// 距離対策値説明欄更新
	//------------------------------------------------------------------------
	private void SetDistanceRate(UILabel _label, float _before, float _add)
	{
		// A row that lacks one of the five distance labels skips it.
		if ( null == _label ) return;

		float value = _before;
		// Only a positive current value receives the increase, so a range at 0 stays 0. The sum is
		// capped at DISTANCE_MAX and shown as a whole percent: 0.95 + 0.1 = 1.05 is capped to 1.0
		// and prints "100", while 0.4 + 0.1 prints "50".
		if ( value > 0.0f )
		{
			value += _add;
			if ( value > DISTANCE_MAX )
			{
				value = DISTANCE_MAX;
			}
		}

		_label.text = (value * 100.0f).ToString("F0");
	}

	//------------------------------------------------------------------------
	// ボタンを非表示に
	//------------------------------------------------------------------------
	public void Hide()
	{
		// Deactivates the row and all its children; Init activates them again.
		gameObject.SetActiveRecursively(false);
	}



	//------------------------------------------------------------------------
	// 「武器強化成功率」の取得
	//------------------------------------------------------------------------
	public static float GetUpgraceSuccessRate(WeaponParam _param, Type _type, ItemBoxWeaponSingle _single)
	{
		// Maps each stat to its ShopReinforceParam rate getter using the weapon's actionType;
		// AttackArea, Invalid and Max yield 0.
		switch ( _type )
		{
		case Type.ReloadTime:
			// リロード時間
			return ShopReinforceParam.GetReloadRate(_single, _param.actionType);

		case Type.Responce:
			// 発射反応時間
			return ShopReinforceParam.GetResponseRate(_single, _param.actionType);

		case Type.AttackPower:
			// 攻撃力
			return ShopReinforceParam.GetAttackPowerRate(_single, _param.actionType);

		case Type.CriticalRate:
			// クリティカル率
			return ShopReinforceParam.GetCriticalRateRate(_single, _param.actionType);

		case Type.CriticalPower:
			// クリティカル倍率
			return ShopReinforceParam.GetCriticalDamageRateRate(_single, _param.actionType);

		case Type.LifeMaxDamage:
			// 耐久度
			return ShopReinforceParam.GetLifeMaxDamageRate(_single, _param.actionType);

		case Type.MagazineCount:
			// 弾倉数
			return ShopReinforceParam.GetMagazineCountRate(_single, _param.actionType);

		case Type.DistanceRate:
			// 距離対策値
			return ShopReinforceParam.GetDistanceRateRate(_single, _param.actionType);

		case Type.AttackArea:
		default:
			return 0.0f;
		}
	}


	//------------------------------------------------------------------------
	// 武器によって初期化
	//------------------------------------------------------------------------
	public void Init(WeaponParam _param, Type _type, ItemBoxWeaponSingle _single)
	{
		// MECHA is passed to every IE getter that takes a category; the magazine and distance
		// getters take none.
		const ShopReinforceParam.IE_CATEGORY IE_CATEGORY = ShopReinforceParam.IE_CATEGORY.MECHA;   // 必要経験値の計算方法

		// Text 65 is appended as the percent suffix to the rate label and to the critical and
		// durability values.
		string str = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 65);    // %表記文字列
		m_type = _type;

		// Activates the row before the labels are written, undoing any earlier Hide.
		gameObject.SetActiveRecursively(true);

		// 成功率
		if ( null != m_labelRate )
		{
			// Uses default float formatting, unlike the F0/F2 formats of the value labels.
			m_labelRate.text = GetUpgraceSuccessRate(_param, _type, _single).ToString() + str;
		}

		switch ( _type )
		{
		case Type.ReloadTime: // リロード時間

			m_spriteParamType.spriteName = "upParam_reload";

			m_labelBefore.text = _single.GetReloadTime(_param.actionType).ToString("F2");
			// Reload time improves by going down, so after = before minus the per-step decrease,
			// with two decimals: 1.50 - 0.10 prints 1.40.
			m_labelAfter.text = (_single.GetReloadTime(_param.actionType) - _param.reloadTimeDownOnce).ToString("F2");
			m_labelIE.text = ShopReinforceParam.GetReloadIE(_single, _param.actionType, IE_CATEGORY).ToString();
			break;

		case Type.Responce: // 発射反応時間
			m_spriteParamType.spriteName = "upParam_response";

			m_labelBefore.text = _single.GetFireStartTime(_param.actionType).ToString("F2");
			// Response time is handled the same way as reload time: the per-step decrease is
			// subtracted.
			m_labelAfter.text = (_single.GetFireStartTime(_param.actionType) - _param.fireStartTimeDownOnce).ToString("F2");
			m_labelIE.text = ShopReinforceParam.GetResponseIE(_single, _param.actionType, IE_CATEGORY).ToString();
			break;

		case Type.AttackPower: // 攻撃力
			m_spriteParamType.spriteName = "upParam_attack";

			m_labelBefore.text = _single.GetAttackPower(_param.actionType).ToString();
			m_labelAfter.text = (_single.GetAttackPower(_param.actionType) + _param.attackPowerAddOnce).ToString();
			m_labelIE.text = ShopReinforceParam.GetAttackPowerIE(_single, _param.actionType, IE_CATEGORY).ToString();
			break;

		case Type.CriticalRate: // クリティカル率
			m_spriteParamType.spriteName = "upParam_critical";

			// The critical rate is stored as a fraction and shown as a percent: 0.15 with an add
			// of 0.05 prints 15 and 20, each followed by the suffix.
			m_labelBefore.text = (_single.GetCriticalRate(_param.actionType) * 100.0f).ToString("F0") + str;
			m_labelAfter.text = ((_single.GetCriticalRate(_param.actionType) + _param.criticalRateAddOnce) * 100.0f).ToString("F0") + str;
			m_labelIE.text = ShopReinforceParam.GetCriticalRateIE(_single, _param.actionType, IE_CATEGORY).ToString();
			break;

		case Type.CriticalPower: // クリティカル倍率
			m_spriteParamType.spriteName = "upParam_power";

			m_labelBefore.text = (_single.GetCriticalDamageRate(_param.actionType) * 100.0f).ToString("F0") + str;
			m_labelAfter.text = ((_single.GetCriticalDamageRate(_param.actionType) + _param.criticalDamageRateAddOnce) * 100.0f).ToString("F0") + str;
			m_labelIE.text = ShopReinforceParam.GetCriticalDamageRateIE(_single, _param.actionType, IE_CATEGORY).ToString();
			break;

		case Type.LifeMaxDamage: // 耐久度
			m_spriteParamType.spriteName = "upParam_destroy";

			// Before uses default formatting and after uses F0; neither is multiplied by 100.
			m_labelBefore.text = _single.GetLifeMaxDamageRate(_param.actionType).ToString() + str;
			m_labelAfter.text = (_single.GetLifeMaxDamageRate(_param.actionType) + _param.lifeMaxDamgaeRateAddOnce).ToString("F0") + str;
			m_labelIE.text = ShopReinforceParam.GetLifeMaxDamageIE(_single, _param.actionType, IE_CATEGORY).ToString();
			break;

		case Type.MagazineCount: // 弾倉数
			m_spriteParamType.spriteName = "upParam_magazine";

			m_labelBefore.text = _single.GetMagazineCount(_param.actionType).ToString();
			m_labelAfter.text = (_single.GetMagazineCount(_param.actionType) + _param.magazineCountAddOnce).ToString("F0");
			m_labelIE.text = ShopReinforceParam.GetMagazineCountIE(_single, _param.actionType).ToString();
			break;


		case Type.DistanceRate: // 距離対策値
			{
				// The distance row shows five range labels instead of before/after and sets no
				// sprite name; each label gets the same per-step add through SetDistanceRate.
				float addRate = _param.distanceRateAddOnce;
				SetDistanceRate(m_distanceZero, _single.GetDistanceRateZero(_param.actionType), addRate);
				SetDistanceRate(m_distanceShort, _single.GetDistanceRateShort(_param.actionType), addRate);
				SetDistanceRate(m_distanceMiddle, _single.GetDistanceRateMiddle(_param.actionType), addRate);
				SetDistanceRate(m_distanceLong, _single.GetDistanceRateLong(_param.actionType), addRate);
				SetDistanceRate(m_distanceVeryLong, _single.GetDistanceRateVeryLong(_param.actionType), addRate);

				m_labelIE.text = ShopReinforceParam.GetDistanceRateIE(_single, _param.actionType).ToString();
				break;
			}


		case Type.AttackArea: // 弾幅
			// AttackArea writes before and after only; m_labelIE keeps whatever text it had.
			m_spriteParamType.spriteName = "upParam_distance";

			m_labelBefore.text = _single.GetAttackArea(_param.actionType).ToString();
			m_labelAfter.text = (_single.GetAttackArea(_param.actionType) + _param.attackAreaAddOnce).ToString("F0");
			break;
		}
	}

	//------------------------------------------------------------------------
	// ボタンがおされた
	//------------------------------------------------------------------------
	private void OnPushButton(GameObject _sender)
	{
		// A row with no handler ignores the push.
		if ( null != m_onPush)
		{
			m_onPush(this);
		}
	}
}
