/*
 * Drives the weapon spec panel of the weapon custom shop in one of five modes fixed at
 * construction: plain viewing, choosing a base or add-on material, confirming a combine, or
 * watching a weapon in development. Init shows the overlay for the mode, rebuilds the 3D model and
 * selects the main slot. After that the manager calls Exec, which routes to the mode's handler.
 * Each handler reads the button held in m_Button from the base class and moves its own small state
 * machine, with at most one message window open in m_MsgWindow. Every slot change goes through
 * SetSelectWeaponType, which redraws the slot sprites, the model layer, the combine delta arrows,
 * the gauges and the custom count label.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class ShopWeaponCustomSceneWeaponSpec : ShopWeaponCustomSceneBase {
	private const string BUTTON_NAME_DEVELOP_RECEIVE = "button_receive";

	private enum eSelectWeaponType {
		MAIN,
		BURST,
		CHARGE
	}
	/// <summary>
	/// Slot whose sprite is lit and whose stats are shown; it maps to ActionType ACT1, ACT2 or ACT3
	/// in SetSelectWeaponType.
	/// </summary>
	private eSelectWeaponType	m_SelectWeaponType = eSelectWeaponType.MAIN;

	public enum eType {
		NORMAL,
		MATERIAL_ENTRY_BASE,
		MATERIAL_ENTRY_ADD,
		COMBINE,
		DEVELOPING
	}
	/// <summary>
	/// Set once in the constructor; it picks the overlay shown in Init, the Exec branch, and the
	/// data source used for the gauges.
	/// </summary>
	private eType m_Type;

	private enum eMaterialEntryStatus {
		OK,
		ERROR_NO_ENTRY_WEAPON
	}
	/// <summary>
	/// The single open dialog. While it is non-null, the material and develop handlers wait for it
	/// to end instead of reacting to buttons, and each path destroys its GameObject before clearing
	/// the field.
	/// </summary>
	private MessageWindowNGUI	m_MsgWindow;
	private PlayerWeaponModel	m_PlayerWeaponModel;
	private enum eCombineState {
		IDLE,
		WAIT_COMBINE_MSG,
		WAIT_COMBINE_COMM,
		COMBINE,
		WAIT_FAIL_MSG,
	}
	private eCombineState	m_CombineState = eCombineState.IDLE;

	private enum eDevelopState {
		IDLE,
		RECEIVE_RESULT,
		WAIT_MSG_END,
	}
	/// <summary>
	/// Starts at IDLE, the enum's default value, and is only used in DEVELOPING mode.
	/// </summary>
	private eDevelopState	m_DevelopState;
	/// <summary>
	/// Becomes true the first time the character's build status reads END, so the finished dialog
	/// opens only once.
	/// </summary>
	private bool			m_DevelopReceive;
	private UILabel			m_DevelopLabelLostTime;

	private UILabel	m_LabelCustomCount;

	//----- method -----

	// コンストラクタ.
	public ShopWeaponCustomSceneWeaponSpec( ShopWeaponCustom _manager, eType _type) :
		base( _manager ) {
		m_Type = _type;
	}

	// 初期化.
	public override void Init() {
		m_Manager.SetPanelEnable( ShopWeaponCustom.ePanel.WEAPON_SPEC, true );

		// 「素材からの仕様」の下地
		{
			bool enable = false;
			// The same material overlay serves both the base and the add-on entry modes.
			if ( m_Type == eType.MATERIAL_ENTRY_BASE || m_Type == eType.MATERIAL_ENTRY_ADD ) enable = true;

			Transform target = m_Manager.m_WeaponSpec.transform.FindChild( "StateMaterialEntry" );
			if ( target != null ) {
				target.gameObject.SetActiveRecursively( enable );
			}
		}

		// 「合成」の表示
		{
			bool enable = (m_Type == eType.COMBINE);
			Transform target = m_Manager.m_WeaponSpec.transform.FindChild( "StateCombine" );
			if ( target != null ) {
				target.gameObject.SetActiveRecursively( enable );
				if ( enable == true ) {
					// 合成コストのセット.
					Transform price = target.FindChild( "label_price" );
					if ( price != null ) {
						UILabel labelPrice = price.GetComponent<UILabel>();
						if ( labelPrice != null ) {
							labelPrice.text = m_Manager.Cost.ToString();
						}
					}
					// 完成時間のセット.
					Transform time = target.FindChild( "label_time" );
					if ( time != null ) {
						UILabel labelTime = time.GetComponent<UILabel>();
						if ( labelTime != null ) {
							// Manager.Time is passed as a count of minutes; see
							// CombineGetDispTimeStringFromSecond.
							labelTime.text = CombineGetDispTimeStringFromSecond( m_Manager.Time);
						}
					}
				}
			}
		}
		// 「制作中」の表示
		{
			bool enable = (m_Type == eType.DEVELOPING);

			Transform target = m_Manager.m_WeaponSpec.transform.FindChild( "StateDeveloping" );
			if ( target != null ) {
				target.gameObject.SetActiveRecursively( enable );
				if ( enable == true ) {
					// アームズの装備データを取得.
					Arms_Palette currentArms = PlayerData.instance.ActiveCharacterData.weaponArmsInfo;

					// データベースから装備武器のパラメータを取得.
					WeaponParam param1 = WeaponParamCollection.instance.GetData( currentArms.id_A, WeaponData.ActionType.ACT1 );
					WeaponParam param2 = WeaponParamCollection.instance.GetData( currentArms.id_B, WeaponData.ActionType.ACT2 );
					WeaponParam param3 = WeaponParamCollection.instance.GetData( currentArms.id_C, WeaponData.ActionType.ACT3 );

					// ゲージ用パラメータの生成と表示
					m_Manager.SetSpecWeaponParam( param1, param2, param3 );

					// The receive button stays hidden until ExecDeveloping sees the build status
					// reach END.
					Transform receiveButton_Transform = target.FindChild(BUTTON_NAME_DEVELOP_RECEIVE);
					if(receiveButton_Transform != null){
						receiveButton_Transform.gameObject.SetActiveRecursively(false);
					}
				}
				// 終了時間のセット.
				Transform developTime = target.FindChild( "label_develop_time" );
				if ( developTime != null ) {
					m_DevelopLabelLostTime = developTime.GetComponent<UILabel>();
				}
			}
		}
		// カスタム回数の表示
		{
			Transform target = m_Manager.m_WeaponSpec.transform.FindChild( "label_custom_count" );
			if ( target != null ) {
				m_LabelCustomCount = target.GetComponent<UILabel>();
				if ( m_LabelCustomCount != null ) {
					// Cleared here and filled later by SetSelectWeaponType once a slot is chosen.
					m_LabelCustomCount.text = string.Empty;
				}
			}
		}

		// モデルの表示
		if ( m_Manager.m_SpecWeaponModel != null ) {
			// Object.Destroy takes effect after the current update, so the child count and indices
			// stay valid while this loop runs.
			int num = m_Manager.m_SpecWeaponModel.transform.GetChildCount();
			for ( int i=0; i < num; i++ ) {
				Transform child = m_Manager.m_SpecWeaponModel.transform.GetChild( i );
				Object.Destroy( child.gameObject );
			}
			m_PlayerWeaponModel = m_Manager.m_SpecWeaponModel.GetComponent<PlayerWeaponModel>();
			m_Manager.SetupShowWeaponModel( m_PlayerWeaponModel, m_Manager.SpecMainWeaponParam, m_Manager.SpecPartsBurstWeaponParam, m_Manager.SpecPartsChargeWeaponParam );
			// Must run after SetupShowWeaponModel, because it sets the layer on
			// m_PlayerWeaponModel and reads the manager's spec params.
			SetSelectWeaponType( eSelectWeaponType.MAIN );
		}
	}
	// 終了.
	public override void Finish() {
		m_Manager.SetPanelEnable( ShopWeaponCustom.ePanel.WEAPON_SPEC, false );
	}
	
	// 実行.
	public override void Exec() {
		// A value outside the five cases does nothing, so the scene then ignores all input.
		switch ( m_Type ) {
		case eType.NORMAL :
			ExecNormal();
			break;
		case eType.MATERIAL_ENTRY_BASE :
		case eType.MATERIAL_ENTRY_ADD :
			ExecMaterialEntry();
			break;
		case eType.COMBINE :
			ExecCombine();
			break;
		case eType.DEVELOPING :
			ExecDeveloping();
			break;
		}
	}

	private void ExecNormal() {
		ExecCommon();
	}
	private void ExecMaterialEntry() {
		// While a dialog is open, all input is ignored. The dialog is destroyed once it ends, and
		// button handling resumes on the next call.
		if ( m_MsgWindow != null ) {
			if ( m_MsgWindow.isEnd ) {
				Object.Destroy( m_MsgWindow.gameObject );
				m_MsgWindow = null;
			}
			return;
		}

		ExecCommon();

		// 選択されたボタンに対する処理.
		if ( m_Button != null) {
			switch( m_Button.name) {
			case "button_entry" : // 素材に登録.
				if ( m_MsgWindow == null ) {
					// Only assault rifles, sniper rifles and bazookas can be registered as
					// material. Any other main weapon kind gets error message 86 and the selection
					// is unchanged.
					if ( m_Manager.SpecMainWeaponParam.weaponKind != WeaponParam.WeaponKind.ASRT_RIFLE &&
						 m_Manager.SpecMainWeaponParam.weaponKind != WeaponParam.WeaponKind.SNIPER_RIFLE &&
						 m_Manager.SpecMainWeaponParam.weaponKind != WeaponParam.WeaponKind.BAZOOKA ) {
						
						string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 86 );
						m_MsgWindow = m_Manager.OpenMessageWindow( message, MessageWindowNGUI.MessageType.Ok, MessageWindowNGUI.MessageLevel.Error );
					} else if ( m_Manager.IsGuidance ) {
						// In guidance, picking the base goes on to the add-weapon item box and
						// keeps the scene stack. Picking the add-on clears the stack and goes to
						// material select, like the normal path.
						if ( m_Type == eType.MATERIAL_ENTRY_BASE ) {
							m_Manager.SetBaseWeaponParam( m_Manager.SpecWeaponItemBoxSingle );
							m_Manager.SetNextSceneState( ShopWeaponCustom.eSceneState.ITEM_BOX_SELECT_ADD_WEAPON, false, true );
						} else {
							m_Manager.SetAddWeaponParam( m_Manager.SpecWeaponItemBoxSingle );
							m_Manager.SceneStackClear();
							m_Manager.SetNextSceneState( ShopWeaponCustom.eSceneState.MATERIAL_SELECT, false, false );
						}
					} else {
						if ( m_Type == eType.MATERIAL_ENTRY_BASE ) {
							m_Manager.SetBaseWeaponParam( m_Manager.SpecWeaponItemBoxSingle );
						} else {
							m_Manager.SetAddWeaponParam( m_Manager.SpecWeaponItemBoxSingle );
						}
						m_Manager.SceneStackClear();
						m_Manager.SetNextSceneState( ShopWeaponCustom.eSceneState.MATERIAL_SELECT, false, false );
					}
				}
				break;
			}
		}
	}
	private void ExecCombine() {
		// Combine flow: IDLE asks for confirmation, WAIT_COMBINE_MSG starts the server request,
		// WAIT_COMBINE_COMM reads its result, and then the scene either leaves through COMBINE or
		// shows an error in WAIT_FAIL_MSG and goes back to IDLE.
		switch ( m_CombineState ) {
		case eCombineState.IDLE :
			ExecCommon();

			// 選択されたボタンに対する処理.
			if ( m_Button != null) {
				switch( m_Button.name) {
				case "button_combine" : // 合成.
					// The null check stops a second click from opening a second confirmation
					// dialog.
					if ( m_MsgWindow == null ) {
						string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 96 );
						m_MsgWindow = m_Manager.OpenMessageWindow( message, MessageWindowNGUI.MessageType.OkCancel, MessageWindowNGUI.MessageLevel.Normal );
						m_CombineState = eCombineState.WAIT_COMBINE_MSG;
					}
					break;
				}
			}
			break;

		case eCombineState.WAIT_COMBINE_MSG :
			// The result is read before the window is destroyed. Cancel, or any result other than
			// Ok, just returns to IDLE with no request sent.
			if ( m_MsgWindow != null && m_MsgWindow.isEnd ) {
				MessageWindowNGUI.Result result = m_MsgWindow.result;
				Object.Destroy( m_MsgWindow.gameObject );
				m_MsgWindow = null;
				if ( result == MessageWindowNGUI.Result.Ok ) {
					// A false return means the request could not be started. It shows message 95
					// and never enters the comm wait.
					bool ret = m_Manager.WeaponCustomCommStart();
					if ( ret == true) {
						// サーバ待機へ
						m_CombineState = eCombineState.WAIT_COMBINE_COMM;
					} else {
						string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 95 );
						m_MsgWindow = m_Manager.OpenMessageWindow( message, MessageWindowNGUI.MessageType.Ok, MessageWindowNGUI.MessageLevel.Normal );
						// OK後失敗メッセージ表示へ.
						m_CombineState = eCombineState.WAIT_FAIL_MSG;
					}
				} else {
					// 合成待機へ戻る.
					m_CombineState = eCombineState.IDLE;
				}
			}
			break;

		case eCombineState.WAIT_COMBINE_COMM :
			if ( m_Manager.IsCommEnd == true ) {
				// The default target is the failure wait, so any result other than success has to
				// pass through a dialog. Lack of money has its own message, 55, and every other
				// error shares message 97.
				eCombineState nextState = eCombineState.WAIT_FAIL_MSG;
				switch ( m_Manager.CommResult ) {
				case enumERR_CODE.COMMAND_SUCCESS :
					nextState = eCombineState.COMBINE;
					break;
				case enumERR_CODE.ERR_LESSMONEY :
					{
						string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 55 );
						m_MsgWindow = m_Manager.OpenMessageWindow( message, MessageWindowNGUI.MessageType.Ok, MessageWindowNGUI.MessageLevel.Normal );
						nextState = eCombineState.WAIT_FAIL_MSG;
					}
					break;
				default :
					{
						string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 97 );
						m_MsgWindow = m_Manager.OpenMessageWindow( message, MessageWindowNGUI.MessageType.Ok, MessageWindowNGUI.MessageLevel.Normal );
						nextState = eCombineState.WAIT_FAIL_MSG;
					}
					break;
				}
				m_CombineState = nextState;
			}
			break;

		case eCombineState.COMBINE :
			// The stack is cleared before going back, so the previous state is reached without
			// passing through the screens pushed in between.
			m_Manager.SceneStackClear();
			m_Manager.SetPrevSceneState();
			break;

		case eCombineState.WAIT_FAIL_MSG :
			if ( m_MsgWindow != null ) {
				// Only an Ok result closes the failure dialog; the state then returns to IDLE so
				// the player can try the combine again.
				if ( m_MsgWindow.isEnd && m_MsgWindow.result == MessageWindowNGUI.Result.Ok ) {
					Object.Destroy( m_MsgWindow.gameObject );
					m_MsgWindow = null;
					m_CombineState = eCombineState.IDLE;
				}
			}
			break;
		}
	}
	private void ExecDeveloping() {
		// Develop flow: IDLE counts down and then waits for the receive button, RECEIVE_RESULT
		// waits for the server, and WAIT_MSG_END waits for the closing dialog before leaving.
		switch (m_DevelopState) {
		case eDevelopState.IDLE:
			// 完成時間表示
			if ( m_DevelopLabelLostTime != null ) {
				// The remaining time is read from ShopCreateCountDown and redrawn on every call.
				m_DevelopLabelLostTime.text = DevelopEndGetDispTimeStringFromSecond( ShopCreateCountDown.lostSecond);
			}
			// 「できあがったよ!!」表示チェック.
			if ( !m_DevelopReceive ) {
				// Once the status is END, the receive button is shown and both time displays are
				// hidden. The dialog must then be closed with Ok before the receive button is
				// handled.
				if ( PlayerData.instance.ActiveCharacterData.weaponCustomStatus == CharacterData.WeaponCreateStatus.END ) {
					// 武器ができたので， MessageWindow 表示し，完成時間，
					m_DevelopReceive = true;
					// 「OKを押してから前の画面に戻る…」のダイアログを表示してください．
					string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 98 );
					m_MsgWindow = m_Manager.OpenMessageWindow( message, MessageWindowNGUI.MessageType.Ok, MessageWindowNGUI.MessageLevel.Normal );
					// 受け取るボタンを表示
					Transform developing = m_Manager.m_WeaponSpec.transform.FindChild( "StateDeveloping" );
					if ( developing != null ) {
						// ボタン出現
						Transform receiveButton_Transform = developing.FindChild(BUTTON_NAME_DEVELOP_RECEIVE);
						if(receiveButton_Transform != null){
							receiveButton_Transform.gameObject.SetActiveRecursively(true);
						}
						// 時間表示非表示
						Transform timeDevelop = developing.FindChild("label_develop_time");
						if(timeDevelop != null){
							timeDevelop.gameObject.SetActiveRecursively(false);
						}
						// 時間表示部消去
						Transform time_develop = developing.FindChild("time_develop");
						if(time_develop != null){
							time_develop.gameObject.SetActiveRecursively(false);
						}
					}
				}
			} else {
				if ( m_MsgWindow != null ) {
					if ( m_MsgWindow.isEnd && m_MsgWindow.result == MessageWindowNGUI.Result.Ok ) {
						Object.Destroy( m_MsgWindow.gameObject );
						m_MsgWindow = null;
					}
				} else {
					if ( m_Button != null ) {
						switch ( m_Button.name ) {
						case BUTTON_NAME_DEVELOP_RECEIVE:
							m_Manager.WeaponCustomReceiveCommStart();
							// The state changes right after the request is sent, so the button is
							// not handled again while the request is in flight.
							m_DevelopState = eDevelopState.RECEIVE_RESULT;
							break;
						}
					}
				}
			}
			// Runs on every IDLE call, even while the dialog is open, so back and slot buttons
			// keep working there.
			ExecCommon();
			break;
		case eDevelopState.RECEIVE_RESULT:
			// 結果待ち
			if(m_Manager.IsCommEnd){
				switch ( m_Manager.CommResult ) {
				case enumERR_CODE.COMMAND_SUCCESS :
					// On success the scene leaves straight away. The failure cases open a dialog
					// and leave from WAIT_MSG_END instead.
					m_Manager.SceneStackClear();
					m_Manager.SetPrevSceneState();
					break;
				case enumERR_CODE.ERR_BAG_FULL :
					{
						// 「荷物がいっぱいです。受け取れません。\n不要なアイテムを破棄してください。」のダイアログ表示
						string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 80 );
						m_MsgWindow = m_Manager.OpenMessageWindow( message, MessageWindowNGUI.MessageType.Ok, MessageWindowNGUI.MessageLevel.Normal );
					}
					break;
				default :
					{
						// 「受け取りに失敗しました。<改行>制作中のアイテム一覧へ戻ります。」を表示
						string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 79 );
						m_MsgWindow = m_Manager.OpenMessageWindow( message, MessageWindowNGUI.MessageType.Ok, MessageWindowNGUI.MessageLevel.Normal );
					}
					break;
				}
				// Set for every result; in the success case the scene has already asked to go
				// back.
				m_DevelopState = eDevelopState.WAIT_MSG_END;
			}
			break;
		case eDevelopState.WAIT_MSG_END:
			// ダイアログボタン入力まち
			if ( m_MsgWindow != null ) {
				// Either failure dialog leads back to the previous scene once it is closed with
				// Ok.
				if ( m_MsgWindow.isEnd && m_MsgWindow.result == MessageWindowNGUI.Result.Ok ) {
					Object.Destroy( m_MsgWindow.gameObject );
					m_MsgWindow = null;
					m_Manager.SceneStackClear();
					m_Manager.SetPrevSceneState();
				}
			}
			break;
		}

	}

	/// <summary>
	/// Handles input shared by every mode: back, and the three slot buttons. A slot button does
	/// nothing when the manager has no parameter for that slot.
	/// </summary>
	private void ExecCommon() {
		// 選択されたボタンに対する処理.
		if ( m_Button != null) {
			switch( m_Button.name) {
			case "button_cancel" : // 戻る.
				m_Manager.SetPrevSceneState();
				break;
			case "button_main" : // メイン.
				if ( m_Manager.SpecMainWeaponParam != null ) {
					SetSelectWeaponType( eSelectWeaponType.MAIN );
				}
				break;
			case "button_burst" : // バースト.
				if ( m_Manager.SpecPartsBurstWeaponParam != null ) {
					SetSelectWeaponType( eSelectWeaponType.BURST );
				}
				break;
			case "button_charge" : // チャージ.
				if ( m_Manager.SpecPartsChargeWeaponParam != null ) {
					SetSelectWeaponType( eSelectWeaponType.CHARGE );
				}
				break;
			}
		}
	}
	/// <summary>
	/// Maps the slot to an ActionType: MAIN is ACT1, BURST is ACT2, CHARGE is ACT3. A slot with no
	/// parameter shows "parts_no"; otherwise its sprite is on when selected and off when not.
	/// </summary>
	private void SetSelectWeaponType( eSelectWeaponType _type) {
		m_SelectWeaponType = _type;

		WeaponData.ActionType	actionType = WeaponData.ActionType.ACT1;
		if ( m_SelectWeaponType == eSelectWeaponType.MAIN ) {
			actionType = WeaponData.ActionType.ACT1;
		}
		string spriteMainName = "parts_no";
		if ( m_Manager.SpecMainWeaponParam != null ) {
			spriteMainName = (m_SelectWeaponType == eSelectWeaponType.MAIN) ? "parts_main_on" : "parts_main_off";
		}
		m_Manager.m_WeaponSpecSpriteMain.spriteName = spriteMainName;

		if ( m_SelectWeaponType == eSelectWeaponType.BURST ) {
			actionType = WeaponData.ActionType.ACT2;
		}
		string spriteBurstName = "parts_no";
		if ( m_Manager.SpecPartsBurstWeaponParam != null ) {
			spriteBurstName = (m_SelectWeaponType == eSelectWeaponType.BURST) ? "parts_burst_on" : "parts_burst_off";
		}
		m_Manager.m_WeaponSpecSpriteBurst.spriteName = spriteBurstName;

		if ( m_SelectWeaponType == eSelectWeaponType.CHARGE ) {
			actionType = WeaponData.ActionType.ACT3;
		}
		string spriteChargeName = "parts_no";
		if ( m_Manager.SpecPartsChargeWeaponParam != null ) {
			spriteChargeName = (m_SelectWeaponType == eSelectWeaponType.CHARGE) ? "parts_charge_on" : "parts_charge_off";
		}
		m_Manager.m_WeaponSpecSpriteCharge.spriteName = spriteChargeName;

		// Moves the shown model to the layer of the chosen action, using the model set up in Init.
		m_Manager.SetLayerShowWeaponModel( m_PlayerWeaponModel, actionType);

		// 合成ならば数値の増減を表示する.
		if ( m_Type == eType.COMBINE ) {
			// アドオンがフォーカスされていれば増減を表示.
			bool enable = false;
			// Delta arrows appear only for a burst or charge slot taken from the add-on weapon.
			// switchOn means the base has no part in that slot, so every stat is new and all seven
			// icons show an up arrow, since the zero deltas pass the >= 0 test.
			bool switchOn = true;
			switch ( actionType ) {
			case WeaponData.ActionType.ACT2 :
				if ( m_Manager.IsSelectAddWeaponPartsBurst ) {
					enable = true;
					switchOn = ( m_Manager.BaseWeaponItemBoxSingle.subParam == null );
				}
				break;
			case WeaponData.ActionType.ACT3 :
				if ( m_Manager.IsSelectAddWeaponPartsCharge ) {
					enable = true;
					switchOn = ( m_Manager.BaseWeaponItemBoxSingle.chargeParam == null );
				}
				break;
			}
			if ( enable ) {
				float f_Reload = 0f;
				float f_Response = 0f;
				float f_Critical = 0f;
				float f_CriticalAttack = 0f;
				int i_Attack = 0;
				int i_Destroy = 0;
				int i_Magazine = 0;
				bool b_Reload = true;
				bool b_Response = true;
				bool b_Critical = true;
				bool b_CriticalAttack = true;
				bool b_Attack = true;
				bool b_Destroy = true;
				bool b_Magazine = true;
				if ( !switchOn ) {
					// Each delta is the add-on value minus the base value, and an icon is shown
					// only when its delta is non-zero. For example, attack 120 on the add-on
					// against 100 on the base gives i_Attack 20, shown with an up arrow; 90
					// against 100 gives -10, shown with a down arrow.
					f_Reload = m_Manager.AddWeaponItemBoxSingle.GetReloadTime(actionType) - m_Manager.BaseWeaponItemBoxSingle.GetReloadTime(actionType);
					f_Response = m_Manager.AddWeaponItemBoxSingle.GetResponse(actionType) - m_Manager.BaseWeaponItemBoxSingle.GetResponse(actionType);
					f_Critical = m_Manager.AddWeaponItemBoxSingle.GetCriticalRate(actionType) - m_Manager.BaseWeaponItemBoxSingle.GetCriticalRate(actionType);
					f_CriticalAttack = m_Manager.AddWeaponItemBoxSingle.GetCriticalDamageRate(actionType) - m_Manager.BaseWeaponItemBoxSingle.GetCriticalDamageRate(actionType);
					i_Attack = m_Manager.AddWeaponItemBoxSingle.GetAttackPower(actionType) - m_Manager.BaseWeaponItemBoxSingle.GetAttackPower(actionType);
					i_Destroy = m_Manager.AddWeaponItemBoxSingle.GetLifeMaxDamageRate(actionType) - m_Manager.BaseWeaponItemBoxSingle.GetLifeMaxDamageRate(actionType);
					i_Magazine = m_Manager.AddWeaponItemBoxSingle.GetMagazineCount(actionType) - m_Manager.BaseWeaponItemBoxSingle.GetMagazineCount(actionType);
					b_Reload = (f_Reload != 0f);
					b_Response = (f_Response != 0f);
					b_Critical = (f_Critical != 0f);
					b_CriticalAttack = (f_CriticalAttack != 0f);
					b_Attack = (i_Attack != 0);
					b_Destroy = (i_Destroy != 0);
					b_Magazine = (i_Magazine != 0);
				}
				m_Manager.m_WeaponSpecParamIconReload.gameObject.SetActiveRecursively( b_Reload );
				m_Manager.m_WeaponSpecParamIconResponse.gameObject.SetActiveRecursively( b_Response );
				m_Manager.m_WeaponSpecParamIconCritical.gameObject.SetActiveRecursively( b_Critical );
				m_Manager.m_WeaponSpecParamIconCriticalAtk.gameObject.SetActiveRecursively( b_CriticalAttack );
				m_Manager.m_WeaponSpecParamIconAttack.gameObject.SetActiveRecursively( b_Attack );
				m_Manager.m_WeaponSpecParamIconDestroy.gameObject.SetActiveRecursively( b_Destroy );
				m_Manager.m_WeaponSpecParamIconMagazine.gameObject.SetActiveRecursively( b_Magazine );

				string add = "parameter_cursor_up";
				string sub = "parameter_cursor_down";
				m_Manager.m_WeaponSpecParamIconReload.spriteName = (f_Reload >= 0f) ? add : sub;
				m_Manager.m_WeaponSpecParamIconResponse.spriteName = (f_Response >= 0f) ? add : sub;
				m_Manager.m_WeaponSpecParamIconCritical.spriteName = (f_Critical >= 0f) ? add : sub;
				m_Manager.m_WeaponSpecParamIconCriticalAtk.spriteName = (f_CriticalAttack >= 0f) ? add : sub;
				m_Manager.m_WeaponSpecParamIconAttack.spriteName = (i_Attack >= 0) ? add : sub;
				m_Manager.m_WeaponSpecParamIconDestroy.spriteName = (i_Destroy >= 0) ? add : sub;
				m_Manager.m_WeaponSpecParamIconMagazine.spriteName = (i_Magazine >= 0) ? add : sub;
			} else {
				m_Manager.m_WeaponSpecParamIconReload.gameObject.SetActiveRecursively( false );
				m_Manager.m_WeaponSpecParamIconResponse.gameObject.SetActiveRecursively( false );
				m_Manager.m_WeaponSpecParamIconCritical.gameObject.SetActiveRecursively( false );
				m_Manager.m_WeaponSpecParamIconCriticalAtk.gameObject.SetActiveRecursively( false );
				m_Manager.m_WeaponSpecParamIconAttack.gameObject.SetActiveRecursively( false );
				m_Manager.m_WeaponSpecParamIconDestroy.gameObject.SetActiveRecursively( false );
				m_Manager.m_WeaponSpecParamIconMagazine.gameObject.SetActiveRecursively( false );
			}
			// The radius icon is hidden in every combine view.
			m_Manager.m_WeaponSpecParamIconRadius.gameObject.SetActiveRecursively( false );
		}

		// パラメータゲージの表示
		if ( m_Manager.m_SpecWeaponModel != null ) {
			ShopRecipeWeaponSpec spec = m_Manager.m_SpecWeaponModel.GetComponent<ShopRecipeWeaponSpec>();
			// The item box entry takes priority. If there is none, COMBINE shows the base weapon's
			// main slot and shows each sub slot from the add-on only when that part is taken from
			// it. Other modes show the raw WeaponParam of the slot.
			if ( m_Manager.SpecWeaponItemBoxSingle != null ) {
				SetLabelCustomCount( m_Manager.SpecWeaponItemBoxSingle, actionType);
				m_Manager.SetupShowWeaponParam( m_Manager.SpecWeaponItemBoxSingle, actionType, spec );
			} else {
				if ( m_Manager.SpecMainWeaponParam != null ) {
					if ( m_Type == eType.COMBINE ) {
						ItemBoxWeaponSingle param = null;
						switch ( actionType ) {
						case WeaponData.ActionType.ACT1 :
							param = m_Manager.BaseWeaponItemBoxSingle;
							break;
						case WeaponData.ActionType.ACT2 :
							param = m_Manager.IsSelectAddWeaponPartsBurst ? m_Manager.AddWeaponItemBoxSingle : m_Manager.BaseWeaponItemBoxSingle;
							break;
						case WeaponData.ActionType.ACT3 :
							param = m_Manager.IsSelectAddWeaponPartsCharge ? m_Manager.AddWeaponItemBoxSingle : m_Manager.BaseWeaponItemBoxSingle;
							break;
						}
						SetLabelCustomCount( param, actionType);
						m_Manager.SetupShowWeaponParam( param, actionType, spec );
					} else {
						WeaponParam param = null;
						switch ( actionType ) {
						case WeaponData.ActionType.ACT1 :
							param = m_Manager.SpecMainWeaponParam;
							break;
						case WeaponData.ActionType.ACT2 :
							param = m_Manager.SpecPartsBurstWeaponParam;
							break;
						case WeaponData.ActionType.ACT3 :
							param = m_Manager.SpecPartsChargeWeaponParam;
							break;
						}
						// 制作中の強化回数表示に差し替え.
						if (m_Type == eType.DEVELOPING) {
							Arms_Palette currentArms = PlayerData.instance.ActiveCharacterData.weaponArmsInfo;
							if ( m_LabelCustomCount != null ) {
								// 「<Count>/<Max>」
								string text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 111 );
								// None of these tags contain regex special characters, so Replace
								// swaps every literal occurrence.
								Regex regexCount = new Regex( "<Count>" );
								Regex regexMax = new Regex( "<Max>" );
								// In DEVELOPING mode the count is read from the equipped arms
								// palette instead of from an item box, and the maximum comes from
								// the slot's WeaponParam.
								text = regexCount.Replace( text, GetReinforceCount( actionType).ToString() );
								text = regexMax.Replace( text, param.reinforceCount.ToString() );
								m_LabelCustomCount.text = text;
							}
						}

						// The main weapon parameter is passed along with the slot parameter,
						// unlike the item box path.
						m_Manager.SetupShowWeaponParamEx( m_Manager.SpecMainWeaponParam, param, spec );
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds the power, chambers and rapid upgrade counts of the equipped arms for the given slot.
	/// For example, power_B 2, chambers_B 1 and rapid_B 0 give 3 for ACT2. Any other action type
	/// gives 0.
	/// </summary>
	public int GetReinforceCount( WeaponData.ActionType _actionType) {
		Arms_Palette armsInfo = PlayerData.instance.ActiveCharacterData.weaponArmsInfo;
		switch(_actionType) {
		case WeaponData.ActionType.ACT1 :
			return armsInfo.power_A + armsInfo.chambers_A + armsInfo.rapid_A;
		case WeaponData.ActionType.ACT2 :
			return armsInfo.power_B + armsInfo.chambers_B + armsInfo.rapid_B;
		case WeaponData.ActionType.ACT3 :
			return armsInfo.power_C + armsInfo.chambers_C + armsInfo.rapid_C;
		default :
			return 0;
		}
	}
	private void SetLabelCustomCount( ItemBoxWeaponSingle _single, WeaponData.ActionType _actionType ) {
		// A null item box leaves the label unchanged.
		if ( _single == null ) return;
		if ( m_LabelCustomCount != null ) {
			WeaponParam param = _single.GetWeaponParam( _actionType );
			// 「<Count>/<Max>」
			string text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 111 );
			Regex regexCount = new Regex( "<Count>" );
			Regex regexMax = new Regex( "<Max>" );
			// The count comes from the item box's own reinforce total, and the maximum from that
			// slot's WeaponParam.reinforceCount, written into menu text 111.
			text = regexCount.Replace( text, _single.GetReinforceCount( _actionType).ToString() );
			text = regexMax.Replace( text, param.reinforceCount.ToString() );
			m_LabelCustomCount.text = text;
		}
	}

	/// <summary>
	/// Takes a count of minutes and splits it into hours and minutes, with the day part always 0.
	/// Each part is zero-padded to two digits and joined by separator text 179. For example, 135
	/// gives "02", "15" and "00" in that order.
	/// </summary>
	private string CombineGetDispTimeStringFromSecond( int _timeMinute ){
		int time_Minute = _timeMinute%60;
		int time_Hour = _timeMinute/60;
		int time_Day = 0;
		
		string time_MinuteString = time_Minute.ToString("D2");
		string time_HourString = time_Hour.ToString("D2");
		string time_DayString = time_Day.ToString("D2");
		
		string dev_string = TextResourceManager.instance.GetString(TextResourceManager.TextGroup.MENU, 179);
		
		string time_string = time_HourString + dev_string + time_MinuteString + dev_string + time_DayString;
		
		return time_string;
	}
	
	/// <summary>
	/// Splits the remaining seconds into hours, minutes and seconds, each at least two digits, and
	/// substitutes them into menu text 99. For example, 3725 gives 01, 02 and 05. Hours are not
	/// capped, so 100 hours or more prints three digits.
	/// </summary>
	private string DevelopEndGetDispTimeStringFromSecond( int _lostSecond){
		int time_Hour = _lostSecond / 3600;
		_lostSecond %= 3600;
		int time_Minute = _lostSecond / 60;
		_lostSecond %= 60;

		string text = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 99 );
		Regex regexHour = new Regex( "<Hour>" );
		Regex regexMinute = new Regex( "<Minute>" );
		Regex regexSecond = new Regex( "<Second>" );
		text = regexHour.Replace( text, time_Hour.ToString("D2") );
		text = regexMinute.Replace( text, time_Minute.ToString("D2") );
		text = regexSecond.Replace( text, _lostSecond.ToString("D2") );
		return text;
	}

}
