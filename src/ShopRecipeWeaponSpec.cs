/*
 * Shows the stats of one weapon part. A WeaponSpec struct is filled by one of two InitWeaponParam
 * overloads: one uses raw params, and the other uses an item-box weapon's reinforced values. Init
 * then formats the struct into the labels and icon, and Clear blanks the labels. Set skips both
 * null labels and null text, so a field left null in the spec keeps whatever text its label
 * already had.
 */
using UnityEngine;

/// <summary>
/// レシピから生成する武器のステータス表示
/// </summary>
public sealed class ShopRecipeWeaponSpec : MonoBehaviour {
	/// <summary> スプライトアイコン </summary>
	public UISprite m_spriteWeaponIcon;
	/// <summary> 武器名ラベル </summary>
	public UILabel m_labelWeaponName;
	/// <summary> クラスラベル  </summary>
	public UILabel m_labelClass;
	/// <summary> パーツ名ラベル </summary>
	public UILabel m_labelPartsName;
	/// <summary> パーツクラスラベル </summary>
	public UILabel m_labelPartsClass;
	/// <summary> リロードラベル </summary>
	public UILabel m_labelReload;
	/// <summary> 応答性ラベル </summary>
	public UILabel m_labelResponse;
	/// <summary> クリティカルラベル </summary>
	public UILabel m_labelCritical;
	/// <summary> クリティカルパワーラベル </summary>
	public UILabel m_labelCriticalPower;
	/// <summary> アタックラベル </summary>
	public UILabel m_labelAttack;
	/// <summary> デストロイラベル </summary>
	public UILabel m_labelDestroy;
	/// <summary> マガジンラベル </summary>
	public UILabel m_labelMagazine;
	/// <summary> 着弾ダメージ範囲表示 </summary>
	public UILabel m_labelRadious;
	/// <summary> ランク0距離補正 </summary>
	public UILabel m_labelRangeZero;
	/// <summary> ランク01距離補正 </summary>
	public UILabel m_labelRangeShort;
	/// <summary> ランク2距離補正 </summary>
	public UILabel m_labelRangeMiddle;
	/// <summary> ランク3距離補正 </summary>
	public UILabel m_labelRangeLong;
	/// <summary> ランク4距離補正 </summary>
	public UILabel m_labelRangeVeryLong;

	/// <summary> 武器表示の名前に冠する前置 </summary>
	private string m_weaponNameHeader = string.Empty; // ステータス表示の頭につける名前
	/// <summary>
	/// Prepended to the weapon name in Init; it defaults to empty, so the name shows alone.
	/// </summary>
	public string weaponNameHeader { 
		get { return m_weaponNameHeader; } 
		set { m_weaponNameHeader = value; }
	}

	/// <summary>
	/// 武器ステータス初期化用構造体
	/// </summary>
	public struct WeaponSpec {
		/// <summary>
		/// Being a struct, WeaponSpec is filled through InitWeaponParam on a local variable and
		/// then passed to Init as a copy.
		/// </summary>
		public string name;			// 武器名
		public string partsName;	// パーツの名称
		public string iconName;		// アイコンのスプライト名

		public WeaponParam.WeaponClass weaponClass;	// 武器本体のクラス
		public WeaponParam.WeaponClass partsClass;	// パーツのクラス

		public float reload;			// リロード
		public float response;			// 応答性
		public float critical;			// クリティカル
		public float criticalPower;		// クリティカルパワー
		public int attack;				// アタック
		public int destroy;				// デストロイ
		public int magazine;			// マガジン
		public int radious;				// 着弾ダメージ範囲
		/// <summary>
		/// The five range fields hold the display values copied from the param's *SpecDisp fields,
		/// or from the box's distance getters.
		/// </summary>
		public int rangeZero;				// 距離ランク
		public int rangeShort;				// 距離ランク0
		public int rangeMiddle;				// 距離ランク1
		public int rangeLong;				// 距離ランク2
		public int rangeVeryLong;				// 距離ランク3

		/// <summary>
		/// 武器のステータスの初期化
		/// </summary>
		/// <param name="_param">武器の持つ攻撃AC1のデータ</param>
		/// <param name="_partsParam">対応したパーツの武器パラメータ</param>
		public void InitWeaponParam(WeaponParam _param, WeaponParam _partsParam) {
			DebugUtil.LogIxravio("武器詳細スペック表示初期化(強化考慮無し) baseNo = " + _param.uniqueNo);

			iconName = _param.iconName;
			// The part name comes from the text group that matches the part's action type: main,
			// sub or charge names.
			if (_partsParam != null) {
				switch (_partsParam.actionType) {
				case WeaponData.ActionType.ACT1: partsName = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.WEAPON_NAME, _partsParam.uniqueNo); break;
				case WeaponData.ActionType.ACT2: partsName = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.WEAPON_NAME_SUB, _partsParam.uniqueNo); break;
				case WeaponData.ActionType.ACT3: partsName = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.WEAPON_NAME_CHARGE, _partsParam.uniqueNo); break;
				}
				partsClass = _partsParam.weaponClass;
			} else {
				// With no part param, stats come from the main param, but partsName stays null and
				// partsClass stays at its default. Set then skips the null name, so that label
				// keeps its previous text.
				_partsParam = _param; // _paramを_partsParamに入れとけ.
			}
			name = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.WEAPON_NAME, _param.uniqueNo);


			weaponClass = _param.weaponClass;
			reload		= _partsParam.reloadTime;
			response	= _partsParam.lockOnTime;
			critical	= _partsParam.critialRate;
			criticalPower = _partsParam.criticalDamageRate;
			attack		= _partsParam.attackPower;
			destroy		= _partsParam.lifeMaxDamageRate;
			magazine	= _partsParam.magazineCount;
			// The area is cast to int, so any fractional part is dropped.
			radious		= (int)_partsParam.attackArea;
			rangeZero = _partsParam.distanceZeroSpecDisp;
			rangeShort = _partsParam.distanceShortSpecDisp;
			rangeMiddle = _partsParam.distanceMiddleSpecDisp;
			rangeLong = _partsParam.distanceLongSpecDisp;
			rangeVeryLong = _partsParam.distanceVeryLongSpecDisp;
		}

		/// <summary>
		/// 武器のステータスの初期化(強化あり)
		/// </summary>
		/// <param name="_single">武器のアイテムボックス</param>
		/// <param name="_actionType">武器のアクションを指定</param>
		public void InitWeaponParam(ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType) {
			DebugUtil.LogIxravio("武器詳細スペック表示初期化(強化考慮有り) baseNo = " + _single.baseParam.uniqueNo);
			// Names, classes, icon and radius come from the raw overload first, and the stats
			// below then overwrite the raw values with reinforced ones. Radius is not overwritten,
			// so it stays the part's unreinforced attackArea.
			switch (_actionType) {
			case WeaponData.ActionType.ACT1: InitWeaponParam(_single.baseParam, _single.baseParam); break;
			case WeaponData.ActionType.ACT2: InitWeaponParam(_single.baseParam, _single.subParam); break;
			case WeaponData.ActionType.ACT3: InitWeaponParam(_single.baseParam, _single.chargeParam); break;
			}

			reload			= _single.GetReloadTime(_actionType);
			response		= _single.GetResponse(_actionType);
			critical		= _single.GetCriticalRate(_actionType);
			criticalPower	= _single.GetCriticalDamageRate(_actionType);
			attack			= _single.GetAttackPower(_actionType);
			destroy			= _single.GetLifeMaxDamageRate(_actionType);
			magazine		= _single.GetMagazineCount(_actionType);
			rangeZero = _single.GetDistanceRateDispZero(_actionType);
			rangeShort = _single.GetDistanceRateDispShort(_actionType);
			rangeMiddle = _single.GetDistanceRateDispMiddle(_actionType);
			rangeLong = _single.GetDistanceRateDispLong(_actionType);
			rangeVeryLong = _single.GetDistanceRateDispVeryLong(_actionType);

			// The upgrade count is only logged.
			DebugUtil.LogIxravio("distance Upgrade Count = " + _single.GetParamUpCount(ItemBoxWeaponSingle.UpgradeParam.DISTANCE_RATE, _actionType));
		}
	}

	/// <summary>
	/// 非表示
	/// </summary>
	public void Hide() {
		UnityUtil.SetActiveRelativeGameObject(this.gameObject, false);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_spec"></param>
	public void Init(WeaponSpec _spec) {
		// MENU 105 is a template holding <Value>. Destroy is inserted as is, while critical and
		// critical power are scaled by 100 and rounded with F0, so 0.154 shows as "15".
		string textFormat = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 105);
		System.Text.RegularExpressions.Regex valueRegex = new System.Text.RegularExpressions.Regex("<Value>");
		string destroy = valueRegex.Replace(textFormat, _spec.destroy.ToString());
		string critical = valueRegex.Replace(textFormat, (_spec.critical * 100.0f).ToString("F0"));
		string criticalPower = valueRegex.Replace(textFormat, (_spec.criticalPower * 100.0f).ToString("F0"));

		Set(m_labelWeaponName, m_weaponNameHeader + _spec.name);			//武器名
		Set(m_labelClass,GUIMyRoomWeaponSpecWindow.WeaponClassToString(_spec.weaponClass));				//クラス

		Set(m_labelPartsName, _spec.partsName);	//パーツ名
		Set(m_labelPartsClass, GUIMyRoomWeaponSpecWindow.WeaponClassToString(_spec.partsClass));		//クラス
		// F2 keeps two decimals, so 1.5 shows as "1.50".
		Set(m_labelReload, _spec.reload.ToString("F2"));		//リロード
		Set(m_labelResponse, _spec.response.ToString("F2"));		//応答性
		Set(m_labelCritical, critical);		//クリティカル
		Set(m_labelCriticalPower, criticalPower);	//クリティカルパワー
		Set(m_labelAttack, _spec.attack.ToString());		//アタック
		Set(m_labelDestroy, destroy);			//デストロイ
		Set(m_labelMagazine, _spec.magazine.ToString());		//マガジン
		Set(m_labelRadious, _spec.radious.ToString()); // 着弾範囲ダメージ
		Set(m_labelRangeZero, _spec.rangeZero.ToString());		//ランク0距離補正
		Set(m_labelRangeShort, _spec.rangeShort.ToString());		//ランク01距離補正
		Set(m_labelRangeMiddle, _spec.rangeMiddle.ToString());		//ランク2距離補正
		Set(m_labelRangeLong, _spec.rangeLong.ToString());	//ランク3距離補正
		Set(m_labelRangeVeryLong, _spec.rangeVeryLong.ToString());	//ランク4距離補正

		// The icon is updated only when a sprite is assigned.
		if ( m_spriteWeaponIcon != null ) m_spriteWeaponIcon.spriteName = _spec.iconName;
	}

	/// <summary>
	/// データのクリアー
	/// </summary>
	public void Clear() {
		// Clear blanks the labels only; the icon and the name header are left as they were.
		Set(m_labelWeaponName, string.Empty);			//武器名
		Set(m_labelClass, string.Empty);				//クラス
		Set(m_labelPartsName, string.Empty);		//パーツ名
		Set(m_labelPartsClass, string.Empty);			//クラス
		Set(m_labelReload, string.Empty);				//リロード
		Set(m_labelResponse, string.Empty);			//応答性
		Set(m_labelCritical, string.Empty);			//クリティカル
		Set(m_labelCriticalPower, string.Empty);		//クリティカルパワー
		Set(m_labelAttack, string.Empty);				//アタック
		Set(m_labelDestroy, string.Empty);				//デストロイ
		Set(m_labelMagazine, string.Empty);			//マガジン
		Set(m_labelRadious, string.Empty); // 着弾ダメージ範囲
		Set(m_labelRangeZero, string.Empty);			//ランク0距離補正
		Set(m_labelRangeShort, string.Empty);				//ランク01距離補正
		Set(m_labelRangeMiddle, string.Empty);				//ランク2距離補正
		Set(m_labelRangeLong, string.Empty);	//ランク3距離補正
		Set(m_labelRangeVeryLong, string.Empty);	//ランク4距離補正
	}

	/// <summary>
	/// ラベルへテキストをセットします.リッチテキスト対応.
	/// </summary>
	/// <param name="_label">ラベル UILabelの型</param>
	/// <param name="_text">リッチテキスト対応文字列</param>
	private void Set(UILabel _label, string _text) {
		// Null text is ignored rather than blanking the label.
		if (_label == null || _text == null) return;
		_label.text = _text;
	}
}
