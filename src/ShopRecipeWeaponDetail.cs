/*
 * Runs a weapon detail screen for shop recipes and item-box weapons. The Init overloads fill the
 * labels, rebuild the weapon models under the load parents and, when set, build an avatar that
 * holds the weapon. SetCurrentParts switches between the main, burst and charge parts: it sets
 * model layers and button states, then refreshes the spec table through UpdatePartsParam. Update
 * runs a small state machine fed by flags that the OnPush handlers set. The buy and cannot-buy
 * paths open message windows, and once the state reaches End, result holds the outcome for the
 * caller to read.
 */
using UnityEngine;

/// <summary>
/// レシピ用武器詳細画面制御
/// </summary>
public sealed class ShopRecipeWeaponDetail : MonoBehaviour {
	/// <summary> 武器非選択中レイヤー </summary>
	private const int LAYER_NO_SELECT_WEAPON = 16;
	/// <summary> 選択中武器レイヤー </summary>
	private const int LAYER_SELECT_WEAPON = 25;
	/// <summary> 武器詳細画面ルートオブジェクト </summary>
	public GameObject m_detailRootObject;
	/// <summary> ベースモデル </summary>
	public Object m_baseModelPrefab;
	/// <summary> メッセージを出すときのz移動量 </summary>
	public float m_messageWindowZ = -0.5f;
	/// <summary> メッセージプレハブ </summary>
	public MessageWindowNGUI m_messageWindowPrefab;
	/// <summary> 武器名ラベル </summary>
	public UILabel m_labelWeaponName;
	/// <summary> 武器ランクラベル </summary>
	public UILabel m_labelWeaponRank;
	/// <summary> 武器強化回数ラベル </summary>
	public UILabel m_labelCustomCount;
	/// <summary> パーツの名前ラベル </summary>
	public UILabel m_paretsName;
	/// <summary> 値段ラベル </summary>
	public UILabel m_labelCost;
	/// <summary> 製造価格 </summary>
	public UILabel m_labelCreatePrice;
	/// <summary> 販売価格 </summary>
	public UILabel m_labelBuyPrice;
	/// <summary> 開発時間ラベル </summary>
	public UILabel m_labelDevelopTime;
	/// <summary> 武器説明文ラベル </summary>
	public UILabel m_weaponDetailText;
	/// <summary> スペック表エリア </summary>
	public ShopRecipeWeaponSpec m_weaponSpec;
	/// <summary> 武器読み込み先 </summary>
	public Transform m_modelLoadParent;
	/// <summary> バズーカみたいな脇下武器読み込み先 </summary>
	public Transform m_modelLoadParentUnder;
	/// <summary> 選択中アバター用武器モデル </summary>
	public PlayerWeaponModel m_playerWeaponModelAvatar;
	/// <summary> 選択中アバター </summary>
	public PlayerAvatar m_avatar;
	/// <summary> 現在の武器モデル </summary>
	public PlayerWeaponModel m_playerWeaponModel;
	/// <summary> 現在のパーツボタンで有効になっているボタン </summary>
	public GameObject[] m_activeButton;
	/// <summary> 現在のパーツボタンで無効になっているボタン </summary>
	public GameObject[] m_nonActiveButton;
	/// <summary> 現在のパーツでは効果が無い時に反応するボタン </summary>
	public GameObject[] m_emptyButton;
	/// <summary> 表示スプライト配列 </summary>
	public UISprite[] m_partsButtonSprite;
	/// <summary> 購入ボタン </summary>
	public GameObject m_buyButton;
	/// <summary> 購入ボタン (資源不足) </summary>
	public GameObject m_canNotButton;
	/// <summary> 購入ボタン (通信エラー) </summary>
	public GameObject m_canNotButtonIE;

	/// <summary>
	/// 状態
	/// </summary>
	private enum State {
		/// <summary> 初期化中 </summary>
		Init,
		/// <summary> 待機中 </summary>
		Main,
		/// <summary> エラーメッセージ待ち </summary>
		WaitErrorMessage,
		/// <summary> 購入メッセージ待ち </summary>
		WaitBuyMessage,
		/// <summary> 終了中 </summary>
		End,
	}

	/// <summary>
	/// Chooses which one of the three purchase buttons SetOkOrBuy leaves visible.
	/// </summary>
	public enum OkButtonType {
		/// <summary> OKボタン </summary>
		Ok,
		/// <summary> OKボタン化通信エラー時 </summary>
		IeError,
		/// <summary> OKボタンか資材不足時 </summary>
		MaterialError,
	}

	/// <summary>
	/// 結果
	/// </summary>
	public enum Result {
		/// <summary> 結果なし </summary>
		None,
		/// <summary> 装備決定 </summary>
		Decide,
		/// <summary> 戻る </summary>
		Cancel,
		/// <summary> 素材リスト </summary>
		MaterialList,
		/// <summary> 購入 </summary>
		Buy,
	}

	/// <summary> 現在の状態 </summary>
	private State m_state;
	/// <summary> 現在の結果 </summary>
	private Result m_result;
	/// <summary> 現在のパーツ </summary>
	private WeaponData.ActionType m_currentParts;

	/// <summary> 戻るボタンを押したフラグ </summary>
	private bool m_pushBack;
	/// <summary> 素材リストボタンを押したフラグ </summary>
	private bool m_pushMaterialList;
	/// <summary> 資材が足りない時にボタンを押したフラグ </summary>
	private bool m_pushCanNotBuy;
	/// <summary> 購入ボタンを押したフラグ </summary>
	private bool m_pushBuy;

	/// <summary> 現在の設計図 </summary>
	private WeaponRecipe m_recipe;
	/// <summary> エラーメッセージウィンドウ </summary>
	private MessageWindowNGUI m_messageWindow;
	/// <summary> ベースモデルクローン </summary>
	private Object m_baseModelClone;
	/// <summary> 武器情報 </summary>
	private ItemBoxWeaponSingle m_weaponBox;
	/// <summary> メイン武器パラメータ </summary>
	private WeaponParam m_mainParam;

	/// <summary> 現在の結果 </summary>
	public Result result { get { return m_result; } }

	/// <summary> 現在のパーツ </summary>
	public WeaponData.ActionType currentParts { get { return m_currentParts; } }

	/// <summary> 武器がバーストに対応しているかどうか </summary>
	private bool enableBurst {
		get {
			// An item-box weapon decides by its own burst part id, and a plain weapon by the main
			// param's default sub part. A value of 0 or less means no burst, so with
			// defaultSubParts 0 the burst button is hidden.
			if (m_weaponBox != null) { return m_weaponBox.idPartsB > 0; }
			// Reads m_mainParam, so it is only meaningful after SetCurrentParts has stored the
			// main param.
			return m_mainParam.defaultSubParts > 0;
		}
	}

	/// <summary> 武器がチャージに対応しているかどうか </summary>
	private bool enableCharge {
		get {
			if (m_weaponBox != null) { return m_weaponBox.idPartsC > 0; }
			return m_mainParam.defaultChargeParts > 0;
		}
	}

	/// <summary> バーストのパラメータ </summary>
	private WeaponParam burstParam {
		get {
			// Returns null when no burst part exists, so UpdatePartsParam can receive a null parts
			// param for ACT2.
			if (!enableBurst) return null;
			if (m_weaponBox != null) { return m_weaponBox.subParam; }
			// Looks up the burst part by its id with action type ACT2; the charge lookup below
			// uses ACT3.
			return WeaponParamCollection.instance.GetData(m_mainParam.defaultSubParts, WeaponData.ActionType.ACT2);
		}
	}

	/// <summary> チャージのパラメータ </summary>
	private WeaponParam chargeParam {
		get {
			if (!enableCharge) return null;
			if (m_weaponBox != null) { return m_weaponBox.chargeParam; }
			return WeaponParamCollection.instance.GetData(m_mainParam.defaultChargeParts, WeaponData.ActionType.ACT3);
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake() {
		// The clone is made once here and passed to m_avatar.Create on every avatar Init; if no
		// prefab is assigned, it stays null.
		if (m_baseModelPrefab != null) {
			m_baseModelClone = Object.Instantiate(m_baseModelPrefab);
		}
		if (m_modelLoadParentUnder == null) {
			// With no underarm parent assigned, both parents refer to the same transform, so the
			// clear and reset loops in Init visit the same children twice.
			m_modelLoadParentUnder = m_modelLoadParent;
		}
	}

	/// <summary>
	/// 開始
	/// </summary>
	private void Start() {

	}

	/// <summary>
	/// 現在武器セット
	/// </summary>
	/// <param name="_baseParam">母体武器ID</param>
	/// <param name="_type">攻撃タイプ</param>
	private void SetCurrentParts(WeaponParam _baseParam, WeaponData.ActionType _type) {
		// Both fields are stored before the flags are built, because enableBurst and enableCharge
		// read m_mainParam and m_weaponBox.
		m_currentParts = _type;
		m_mainParam = _baseParam;

		DebugUtil.LogIxravio("SetCurrentParts " + _type);

		// 一度全ボタンの有効無効をセット
		bool[] activeFlags = new bool[]{ true, enableBurst, enableCharge };
		// The loop uses (int)_type as the slot index into these arrays, so main, burst and charge
		// sit at slots 0, 1 and 2.
		string[] spriteHeaders = new string[]{ "parts_main_", "parts_burst_", "parts_charge_" };
		// Layer 25 marks the selected part and 16 the others. ACT1 puts all three arguments on the
		// selected layer, while ACT2 and ACT3 raise only the second or third one.
		switch (_type) {
		case WeaponData.ActionType.ACT1: m_playerWeaponModel.SetLayer(LAYER_SELECT_WEAPON, LAYER_SELECT_WEAPON, LAYER_SELECT_WEAPON); break;
		case WeaponData.ActionType.ACT2: m_playerWeaponModel.SetLayer(LAYER_NO_SELECT_WEAPON, LAYER_SELECT_WEAPON, LAYER_NO_SELECT_WEAPON); break;
		case WeaponData.ActionType.ACT3: m_playerWeaponModel.SetLayer(LAYER_NO_SELECT_WEAPON, LAYER_NO_SELECT_WEAPON, LAYER_SELECT_WEAPON); break;
		}

		// An available slot shows its active button and shows its non-active button only when not
		// selected. It gets the header plus "on" or "off" as its sprite and hides its empty
		// marker. An unavailable slot hides both buttons and shows the empty marker, so with no
		// charge part slot 2 shows only m_emptyButton[2]. m_activeButton and m_nonActiveButton are
		// indexed up to 2 with no length check, so both need three entries.
		for (int i=0; i<3; i++) {
			bool selected = (int)_type == i;
			if (activeFlags[i]) {
				UnityUtil.SetActiveRelativeGameObject(m_activeButton[i], true);
				if ( m_nonActiveButton[i] != null ) UnityUtil.SetActiveRelativeGameObject(m_nonActiveButton[i], !selected);
				if ( i < m_partsButtonSprite.Length ) {
					if ( selected ) m_partsButtonSprite[i].spriteName = spriteHeaders[i] + "on";
					else m_partsButtonSprite[i].spriteName = spriteHeaders[i] + "off";
				}
				if (i<m_emptyButton.Length) if (m_emptyButton[i] != null) m_emptyButton[i].SetActiveRecursively(false);
			} else {
				UnityUtil.SetActiveRelativeGameObject(m_activeButton[i], false);
				if (m_nonActiveButton[i] != null ) UnityUtil.SetActiveRelativeGameObject(m_nonActiveButton[i], false);
				if (i<m_emptyButton.Length) if (m_emptyButton[i] != null) m_emptyButton[i].SetActiveRecursively(true);
			}
		}

		// Rebuilds the spec table for the part just chosen.
		UpdatePartsParam();
	}

	/// <summary>
	/// Skips unassigned labels so optional UI pieces can be left empty.
	/// </summary>
	private void Set(UILabel _label, string _text) {
		if (_label != null) _label.text = _text;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_single">武器情報</param>
	public void Init(ItemBoxWeaponSingle _single) { Init(_single, WeaponData.ActionType.ACT1); }
	public void Init(ItemBoxWeaponSingle _single, WeaponData.ActionType _type) {
		// Init(WeaponParam) resets m_weaponBox to null, so the box is assigned only after it.
		// SetCurrentParts then runs again so that part availability and the spec come from the
		// box's reinforced data.
		Init(_single.baseParam);
		m_weaponBox = _single;

		SetCurrentParts(m_weaponBox.baseParam, _type);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_param">主武器IDの武器パラメータ</param>
	public void Init(WeaponParam _param) {

		// 有効化
		if (m_detailRootObject != null) m_detailRootObject.SetActiveRecursively(true);

		// クラス変数
		m_weaponBox = null;
		// Switching to Main is what lets Update react to button flags. Before any Init, the
		// default Init state does nothing.
		m_state = State.Main;
		m_result = Result.None;

		// Clears presses left over from an earlier showing of the screen.
		m_pushBack = false;
		m_pushMaterialList = false;
		m_pushCanNotBuy = false;
		m_pushBuy = false;

		DebugUtil.LogIxravio("武器詳細初期化 ベース武器uniqueNo = " + _param.uniqueNo);

		// テキス取得だの
		Set(m_labelWeaponName, TextResourceManager.instance.GetString(TextResourceManager.TextGroup.WEAPON_NAME, _param.uniqueNo));
		// Shows sellPrice here; Init(WeaponRecipe) replaces it with the recipe price afterwards.
		Set(m_labelCost, _param.sellPrice.ToString());
		Set(m_labelWeaponRank, GUIMyRoomWeaponSpecWindow.WeaponClassToString(_param.weaponClass));
		Set(m_labelCustomCount, _param.reinforceCount.ToString());
		Set(m_labelBuyPrice, _param.buyPrice.ToString());

		// 既存の武器モデルの消去
		foreach (Transform obj in m_modelLoadParent) Destroy(obj.gameObject);
		foreach (Transform obj in m_modelLoadParentUnder) Destroy(obj.gameObject);

		// 武器モデルの生成
		if (m_playerWeaponModel != null) {
			Transform parentTransform = m_modelLoadParent;
			// Weapons with bazooka motion are built under the underarm parent.
			if (_param.playerMotionType == WeaponParam.PlayerMotionType.MOTION_BAZOOKA) parentTransform = m_modelLoadParentUnder;

			// 武器モデルの生成
			m_playerWeaponModel.Init(parentTransform, _param.uniqueNo, _param.defaultSubParts, _param.defaultChargeParts);


			// 武器モデルの範囲をログ出力
			if (m_playerWeaponModel.mainParts != null) {
				// The bounds are only logged.
				Bounds bounds = m_playerWeaponModel.mainParts.bounds;
				DebugUtil.LogIxravio("center = " + bounds.center.ToString());
				DebugUtil.LogIxravio("_min = " + bounds.min.ToString() + ", max = " + bounds.max.ToString());
				DebugUtil.LogIxravio("size = " + bounds.size);
			}
		}

		// 武器モデルのローカルポジション及びスケールの一応の初期化
		foreach (Transform obj in m_modelLoadParent) {
			obj.localScale = Vector3.one;
			obj.localPosition = Vector3.zero;
		}
		foreach (Transform obj in m_modelLoadParentUnder) {
			obj.localScale = Vector3.one;
			obj.localPosition = Vector3.zero;
		}

		// デフォルトパーツをセット
		SetCurrentParts(_param, WeaponData.ActionType.ACT1);

		// レイヤー設定
		UnityUtil.SetLayerRelativeGameObject(m_modelLoadParent.gameObject, LAYER_SELECT_WEAPON);
		UnityUtil.SetLayerRelativeGameObject(m_modelLoadParentUnder.gameObject, LAYER_SELECT_WEAPON);

		// アバター関連の初期化
		if (m_avatar != null && m_playerWeaponModelAvatar != null) {
			// アバター初期化
			CharacterData data = PlayerData.instance.ActiveCharacterData;
			// Builds the avatar from the clone made in Awake and the active character's data.
			m_avatar.Create(m_baseModelClone, data);
			m_avatar.rootObject.transform.localScale = Vector3.one;

			// レイヤー設定
			UnityUtil.SetLayerRelativeGameObject(m_avatar.gameObject, LAYER_SELECT_WEAPON);

			// アバター武器生成
			Transform armParentTransfrom = m_avatar.transform.parent;
			// The weapon is attached to the right-hand weapon bone, found by a fixed path under
			// the animation object.
			Transform parent = m_avatar.attachAnimation.transform.Find(
				"n_under/kosi_position/n_upper/nc_b_hara/nc_b_mune/nc_b_R_sakotu/nc_b_R_ude01/nc_b_R_ude02/nc_b_R_te/nc_b_weapon");

			m_playerWeaponModelAvatar.Init(parent, _param.uniqueNo, _param.defaultSubParts, _param.defaultChargeParts);

			// アバター武器チルドレンのローカルポジション及びスケールの一応の初期化
			foreach (Transform obj in parent) {
				obj.localScale = Vector3.one;
				obj.localPosition = Vector3.zero;
			}

			// レイヤー設定
			UnityUtil.SetLayerRelativeGameObject(armParentTransfrom.gameObject, LAYER_SELECT_WEAPON);

			// 不可視化
			m_avatar.gameObject.SetActiveRecursively(false);

			// アニメーション開始
			RunAnimation(_param);
		}
	}

	/// <summary>
	/// アニメーション再生
	/// </summary>
	/// <param name="_param">パラメータ</param>
	private void RunAnimation(WeaponParam _param) {
		// Trap-motion weapons play the Idle full-body animation, and all others play AttackWait,
		// both with a header derived from the weapon param.
		string anim_name_header = PlayerAnimationControl.GetAnimationNameHeader(_param);
		string animName = string.Empty;
		if (_param.playerMotionType == WeaponParam.PlayerMotionType.MOTION_TRAP) {
			animName = PlayerAnimationControl.GetAnimationAllBodyName(PlayerAnimationControl.AnimationType.Idle, anim_name_header);
		} else {
			animName = PlayerAnimationControl.GetAnimationAllBodyName(PlayerAnimationControl.AnimationType.AttackWait, anim_name_header);
		}

		// While in Main, UpdateMain calls this every frame, so Play is issued again each frame.
		m_avatar.attachAnimation.Play(animName);
	}

	/// <summary>
	/// 製造ボタン,製造不可能ボタンのセット
	/// </summary>
	/// <param name="_type">製造ボタンかを指定</param>
	public void SetOkOrBuy(OkButtonType _type) {
		// All three are hidden first so at most one ends up visible. A value outside the three
		// cases leaves all three hidden.
		UnityUtil.SetActiveRelativeGameObject(m_buyButton, false);
		UnityUtil.SetActiveRelativeGameObject(m_canNotButton, false);
		UnityUtil.SetActiveRelativeGameObject(m_canNotButtonIE, false);

		switch (_type) {
		case OkButtonType.Ok: UnityUtil.SetActiveRelativeGameObject(m_buyButton, true); break;
		case OkButtonType.IeError: UnityUtil.SetActiveRelativeGameObject(m_canNotButtonIE, true); break;
		case OkButtonType.MaterialError: UnityUtil.SetActiveRelativeGameObject(m_canNotButton, true); break;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_recipe">開発レシピ</param>
	public void Init(WeaponRecipe _recipe) {
		// ベースの武器(MAIN)
		WeaponParam param = WeaponParamCollection.instance.GetData(_recipe.weaponID, WeaponData.ActionType.ACT1);

		// Runs first because it resets state, flags and m_weaponBox; the recipe labels below then
		// overwrite its cost text.
		Init(param);

		// 開発可能レシピ
		m_recipe = _recipe;

		// Replaces the sellPrice text written by Init(param) with the recipe price.
		if (m_labelCost != null) m_labelCost.text = _recipe.price.ToString();					// 値段まわり
		if (m_labelCreatePrice != null) m_labelCreatePrice.text = _recipe.createPrice.ToString();	// 製造価格
		
		// 開発時間...ここだけ"分"が出てくるからベタでいいや
		int s = _recipe.makeTime % 60;
		int m = (_recipe.makeTime - s)/60;
		int h = 0; //残り時間から計算してるから切ったりする必要はない
		string strS = s.ToString("D2");
		string strM = m.ToString("D2");
		string strH = h.ToString("D2");
		// The same MENU 179 unit text is placed after both minutes and seconds.
		string hunStr = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 179);
		
		// Unlike the other labels, this one is not null-checked, so it must be assigned.
		m_labelDevelopTime.text = strM +  hunStr + strS + hunStr + strH;
		
		//資源不足チェック
		int e = _recipe.price;
		int pe = PlayerData.instance.ActiveCharacterData.itemElement;

		bool developEnable = true;
		// Only a price above the character's itemElement counts as a shortfall; an equal amount is
		// enough.
		if (e > pe) {
			//不足
			developEnable = false;
		}
		
		// When CanDevelopRecipe is true, all three buttons are hidden. Otherwise affordability
		// picks buy or cannot-buy, and the IE button is shown only through SetOkOrBuy.
		if (PlayerData.instance.ActiveCharacterData.CanDevelopRecipe(m_recipe) == true) {
			if (m_buyButton != null) UnityUtil.SetActiveRelativeGameObject(m_buyButton, false);
			if (m_canNotButton != null) UnityUtil.SetActiveRelativeGameObject(m_canNotButton, false);
			if (m_canNotButtonIE != null) UnityUtil.SetActiveRelativeGameObject(m_canNotButtonIE, false);
		} else {
			if (m_buyButton != null) UnityUtil.SetActiveRelativeGameObject(m_buyButton, developEnable);
			if (m_canNotButton != null) UnityUtil.SetActiveRelativeGameObject(m_canNotButton, !developEnable);
			if (m_canNotButtonIE != null) UnityUtil.SetActiveRelativeGameObject(m_canNotButtonIE, false);
		}
	}

	/// <summary>
	/// パーツ用パラメータの更新
	/// </summary>
	private void UpdatePartsParam() {
		WeaponParam mainParam = m_mainParam;
		// Starts as the main param for ACT1. For ACT2 or ACT3, it can become null when that part
		// is unavailable.
		WeaponParam partsParam = mainParam;
		switch (m_currentParts) {
		case WeaponData.ActionType.ACT2: partsParam = burstParam; break;
		case WeaponData.ActionType.ACT3: partsParam = chargeParam; break;
		}

		ShopRecipeWeaponSpec.WeaponSpec spec = new ShopRecipeWeaponSpec.WeaponSpec();
		// An item-box weapon takes its spec from reinforced values. Its count label is rebuilt
		// from MENU 111, with <Count> set to the part's reinforcement count and <Max> set to
		// partsParam.reinforceCount. With 2 and 5, the result is the template text holding 2 and
		// 5, which replaces the count set in Init.
		if (m_weaponBox != null) {
			// アイテムボックス武器
			DebugUtil.LogIxravio("buttonInit index = " + m_weaponBox.index + ", reinforceCount = " + m_weaponBox.GetReinforceCount(WeaponData.ActionType.ACT1));
			spec.InitWeaponParam(m_weaponBox, m_currentParts); // 詳細説明の情報を更新
			string reinforceCountText = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 111); // 強化回数
			System.Text.RegularExpressions.Regex regex1 = new System.Text.RegularExpressions.Regex("<Count>");
			System.Text.RegularExpressions.Regex regex2 = new System.Text.RegularExpressions.Regex("<Max>");
			reinforceCountText = regex1.Replace(reinforceCountText, m_weaponBox.GetReinforceCount(m_currentParts).ToString());
			reinforceCountText = regex2.Replace(reinforceCountText, partsParam.reinforceCount.ToString());
			Set(m_labelCustomCount, reinforceCountText);
		} else {	// 初期武器
			// Without a box, a null partsParam is handled inside InitWeaponParam by falling back
			// to the main param.
			spec.InitWeaponParam(mainParam, partsParam);
		}

		// m_weaponSpec is used without a null check.
		m_weaponSpec.Init(spec);	// スペック表
		if (m_weaponDetailText != null) {
			// The description always comes from the main weapon, whichever part is selected.
			m_weaponDetailText.text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.WEAPON_DETAIL, mainParam.uniqueNo);
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update() {
		switch (m_state) {
		case State.Init: UpdateInit(); break;
		case State.Main: UpdateMain(); break;
		case State.WaitErrorMessage: UpdateWaitErrorMessage(); break;
		case State.WaitBuyMessage: UpdateWaitBuyMessage(); break;
		case State.End:	UpdateEnd(); break;
		}
	}

	/// <summary>
	/// 初期化中
	/// </summary>
	private void UpdateInit() {

	}
	/// <summary>
	/// 待機中
	/// </summary>
	private void UpdateMain() {

		// 戻る
		if (m_pushBack) {
			// Back is checked before material list, buy and cannot-buy, so it wins if several
			// flags are set in one frame. These two flags are not cleared, because End stops
			// UpdateMain until the next Init clears them.
			m_state = State.End;
			m_result = Result.Cancel;
			return;
		}

		// 素材リスト
		if (m_pushMaterialList) {
			m_state = State.End;
			m_result = Result.MaterialList;
			return;
		}

		// モーション更新
		if (m_avatar != null && m_playerWeaponModelAvatar != null) {
			// Reissues the idle or wait animation every frame while the screen waits.
			RunAnimation(m_mainParam);
		}

		// 武器生成
		if (m_pushBuy) {
			// Cleared so that one press opens exactly one dialog.
			m_pushBuy = false;
			// m_recipe is set only by Init(WeaponRecipe), so the buy path needs that overload.
			WeaponRecipe recipe = m_recipe;
			int iePrice = recipe.price;
			int plIE = PlayerData.instance.ActiveCharacterData.itemElement;
			// This is the balance shown after purchase: with 500 and a price of 120, <Value2> gets
			// 500 and <Value3> gets 380.
			int plNewIE = plIE - iePrice;

			string weaponName = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.WEAPON_NAME, recipe.weaponID);
			string messageText = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 178);
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("<Value>");
			System.Text.RegularExpressions.Regex regex2 = new System.Text.RegularExpressions.Regex("<Value2>");
			System.Text.RegularExpressions.Regex regex3 = new System.Text.RegularExpressions.Regex("<Value3>");
			messageText = regex.Replace(messageText, weaponName);
			messageText = regex2.Replace(messageText, plIE.ToString());
			messageText = regex3.Replace(messageText, plNewIE.ToString());
			// An OkCancel dialog; UpdateWaitBuyMessage reads the answer.
			StartMessage(messageText, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.OkCancel);

			m_state = State.WaitBuyMessage;
			return;
		}

		// 資材不足ボタン
		if (m_pushCanNotBuy) {
			// Shows the shortage text in an Ok-only dialog, which UpdateWaitErrorMessage closes.
			m_pushCanNotBuy = false;
			string error_text = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 177);
			StartMessage(error_text, MessageWindowNGUI.MessageLevel.Normal, MessageWindowNGUI.MessageType.Ok);
			m_state = State.WaitErrorMessage;
			return;
		}
	}

	// エラーメッセージ待ち
	private void UpdateWaitErrorMessage() {
		// Polls every frame until the window reports it is finished, then destroys it and returns
		// to Main.
		if (!m_messageWindow.isEnd) return;
		Destroy(m_messageWindow.gameObject);
		m_messageWindow = null;
		m_state = State.Main;

	}
	private void UpdateWaitBuyMessage() {
		if (!m_messageWindow.isEnd) return;
		MessageWindowNGUI.Result result = m_messageWindow.result;
		// Ok ends the screen with Result.Buy, and Cancel returns to Main so the player can choose
		// again.
		switch (result) {
		case MessageWindowNGUI.Result.Ok:
			m_state = State.End;
			m_result = Result.Buy;
			break;
		case MessageWindowNGUI.Result.Cancel:
			m_state = State.Main;
			break;
		}

		Destroy(m_messageWindow.gameObject);
	}

	/// <summary>
	/// メッセージ開始
	/// </summary>
	/// <param name="_message">メッセージ内容</param>
	/// <param name="_level">優先度</param>
	/// <param name="_type">タイプ</param>
	private void StartMessage(string _message, MessageWindowNGUI.MessageLevel _level, MessageWindowNGUI.MessageType _type) {
		// The window is created from the prefab, and its z is then set to m_messageWindowZ
		// (default -0.5) so it shows in front.
		m_messageWindow = Object.Instantiate(m_messageWindowPrefab) as MessageWindowNGUI;
		m_messageWindow.StartWindow(_message, _level, _type);
		Vector3 vec = m_messageWindow.transform.position;
		vec.z = m_messageWindowZ;
		m_messageWindow.transform.position = vec;
	}

	/// <summary>
	/// 更新(終了)
	/// </summary>
	private void UpdateEnd() {

	}

	/// <summary>
	/// キャンセルボタンを押した
	/// </summary>
	/// <param name="_sender">どこからか</param>
	private void OnPushCancelButton(GameObject _sender) {
		// Only sets a flag. UpdateMain acts on it during the next Update, so state changes always
		// happen inside Update.
		m_pushBack = true;
	}

	/// <summary>
	/// マテリアルリストへ
	/// </summary>
	/// <param name="_sender"></param>
	private void OnPushMaterialListbutton(GameObject _sender) {
		m_pushMaterialList = true;
	}

	/// <summary>
	/// メイン攻撃を選択
	/// </summary>
	/// <param name="_sender">送信者</param>
	private void OnPushMainAttackButton(GameObject _sender) {
		// Part buttons switch immediately instead of going through flags, and they reuse the
		// stored main param.
		SetCurrentParts(m_mainParam, WeaponData.ActionType.ACT1);
	}

	/// <summary>
	/// バースト攻撃を選択
	/// </summary>
	/// <param name="_sender">送信者</param>
	private void OnPushBurstAttackButton(GameObject _sender) {
		SetCurrentParts(m_mainParam, WeaponData.ActionType.ACT2);
	}

	/// <summary>
	/// チャージ攻撃を選択
	/// </summary>
	/// <param name="_sender">送信者</param>
	private void OnPushChargeAttackButton(GameObject _sender) {
		SetCurrentParts(m_mainParam, WeaponData.ActionType.ACT3);
	}

	private void OnPushButtonBuy(GameObject _sender) {
		DebugUtil.LogIxravio("OnPushButtonBuy");
		// The flag is consumed by UpdateMain, which builds the confirm dialog from m_recipe.
		m_pushBuy = true;
	}

	private void OnPushButtonCanNotBuy(GameObject _sender) {
		DebugUtil.LogIxravio("OnPushButtonCanNotBuy");
		// The flag is consumed by UpdateMain, which shows the MENU 177 shortage message.
		m_pushCanNotBuy = true;
	}
}
