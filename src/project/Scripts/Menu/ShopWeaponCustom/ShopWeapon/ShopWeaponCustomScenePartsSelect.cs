/*
 * Drives the parts-select step of weapon custom. Init shows the panel, sets four part icons and
 * refreshes the selection. Exec reacts to the pressed button: it toggles whether the material's
 * burst or charge part replaces the base one, or it moves on to the combine spec scene or back.
 * Each toggle rebuilds the preview model from the base main part plus the chosen burst and charge
 * parts, and shows or hides the material part's spec panel. The choices are stored on the manager,
 * and Init does not reset them.
 */
using UnityEngine;

/// <summary>
/// カスタム: 素材武器から取るパーツ (バースト・チャージ) を選ぶ画面
/// </summary>
public class ShopWeaponCustomScenePartsSelect : ShopWeaponCustomSceneBase
{
	private const string BUTTON_NAME_OK = "button_ok";
	private const string BUTTON_NAME_CANCEL = "button_cancel";
	private const string BUTTON_NAME_BURST = "button_burst";
	private const string BUTTON_NAME_CHARGE = "button_charge";

	public ShopWeaponCustomScenePartsSelect( ShopWeaponCustom _manager ) : base( _manager ) {
	}

	public override void Init() {
		m_Manager.SetPanelEnable( ShopWeaponCustom.ePanel.PARTS_SELECT, true );

		// Icon  左: 素体のパーツ  右: 素材のパーツ
		SetIcon( m_Manager.m_PartsSelectBurstLeft, m_Manager.BasePartsBurstWeaponParam );
		// A null param hides its sprite, so a material without that part shows an empty slot.
		SetIcon( m_Manager.m_PartsSelectBurstRight, m_Manager.AddPartsBurstWeaponParam );
		SetIcon( m_Manager.m_PartsSelectChargeLeft, m_Manager.BasePartsChargeWeaponParam );
		SetIcon( m_Manager.m_PartsSelectChargeRight, m_Manager.AddPartsChargeWeaponParam );

		UpdateSelect();
	}

	public override void Finish() {
		m_Manager.SetPanelEnable( ShopWeaponCustom.ePanel.PARTS_SELECT, false );
	}

	public override void Exec() {
		if( m_Button == null ) {
			return;
		}
		switch( m_Button.name ) {
		case BUTTON_NAME_BURST:
			// 素材にバーストパーツがあれば選択を切り替え
			if( m_Manager.AddPartsBurstWeaponParam != null ) {
				m_Manager.IsSelectAddWeaponPartsBurst = !m_Manager.IsSelectAddWeaponPartsBurst;
				UpdateSelect();
				// ACT2 is the burst part type and ACT3 the charge part type, matching the cost
				// lookups under OK.
				ShowPartsSpec( m_Manager.IsSelectAddWeaponPartsBurst, WeaponData.ActionType.ACT2 );
			}
			break;
		case BUTTON_NAME_CHARGE:
			if( m_Manager.AddPartsChargeWeaponParam != null ) {
				m_Manager.IsSelectAddWeaponPartsCharge = !m_Manager.IsSelectAddWeaponPartsCharge;
				UpdateSelect();
				ShowPartsSpec( m_Manager.IsSelectAddWeaponPartsCharge, WeaponData.ActionType.ACT3 );
			}
			break;
		case BUTTON_NAME_OK:
			// OK does nothing until at least one material part is selected.
			if( m_Manager.IsSelectAddWeaponPartsBurst || m_Manager.IsSelectAddWeaponPartsCharge ) {
				// 合成後の武器とコスト・時間
				int cost = 0;
				int time = 0;
				// Unselected slots keep the base part, and cost and time sum only the selected
				// material parts. For example, burst alone gives its ACT2 cost and time while
				// charge stays the base part.
				WeaponParam burst = m_Manager.BasePartsBurstWeaponParam;
				WeaponParam charge = m_Manager.BasePartsChargeWeaponParam;
				if( m_Manager.IsSelectAddWeaponPartsBurst ) {
					burst = m_Manager.AddPartsBurstWeaponParam;
					cost += ShopWeaponCustom.GetChengePartsCost( m_Manager.AddWeaponItemBoxSingle, WeaponData.ActionType.ACT2 );
					time += ShopWeaponCustom.GetChengePartsTime( m_Manager.AddWeaponItemBoxSingle, WeaponData.ActionType.ACT2 );
				}
				if( m_Manager.IsSelectAddWeaponPartsCharge ) {
					charge = m_Manager.AddPartsChargeWeaponParam;
					cost += ShopWeaponCustom.GetChengePartsCost( m_Manager.AddWeaponItemBoxSingle, WeaponData.ActionType.ACT3 );
					time += ShopWeaponCustom.GetChengePartsTime( m_Manager.AddWeaponItemBoxSingle, WeaponData.ActionType.ACT3 );
				}
				m_Manager.Cost = cost;
				m_Manager.Time = time;
				// The main part always comes from the base weapon; only burst and charge can
				// change.
				m_Manager.SetSpecWeaponParam( m_Manager.BaseMainWeaponParam, burst, charge );
				m_Manager.SetNextSceneState( ShopWeaponCustom.eSceneState.WEAPON_SPEC_COMBINE, false, true );
			}
			break;
		case BUTTON_NAME_CANCEL:
			// Returns to the previous scene; the selections stay on the manager.
			m_Manager.SetPrevSceneState();
			break;
		}
	}

	private void SetIcon( UISprite _sprite, WeaponParam _param ) {
		if( _sprite == null ) {
			return;
		}
		_sprite.enabled = ( _param != null );
		if( _param != null ) {
			_sprite.spriteName = _param.iconName;
		}
	}

	// 選択状態の表示とモデル
	private void UpdateSelect() {
		if( m_Manager.m_PartsSelectBurst != null ) {
			m_Manager.m_PartsSelectBurst.Play( m_Manager.IsSelectAddWeaponPartsBurst );
		}
		if( m_Manager.m_PartsSelectCharge != null ) {
			m_Manager.m_PartsSelectCharge.Play( m_Manager.IsSelectAddWeaponPartsCharge );
		}

		if( m_Manager.m_PartsSelectWeaponModel != null ) {
			// Destroy is deferred to the end of the frame, so the child count and indices stay
			// valid while the loop runs.
			for( int i = 0, num = m_Manager.m_PartsSelectWeaponModel.transform.GetChildCount(); i < num; i++ ) {
				Transform t = m_Manager.m_PartsSelectWeaponModel.transform.GetChild( i );
				GameObject.Destroy( t.gameObject );
			}
			// Uses the same choice rule as under OK, so the preview matches what would be
			// combined.
			WeaponParam burst = m_Manager.IsSelectAddWeaponPartsBurst ? m_Manager.AddPartsBurstWeaponParam : m_Manager.BasePartsBurstWeaponParam;
			WeaponParam charge = m_Manager.IsSelectAddWeaponPartsCharge ? m_Manager.AddPartsChargeWeaponParam : m_Manager.BasePartsChargeWeaponParam;
			PlayerWeaponModel weaponModel = m_Manager.m_PartsSelectWeaponModel.GetComponent<PlayerWeaponModel>();
			m_Manager.SetupShowWeaponModel( weaponModel, m_Manager.BaseMainWeaponParam, burst, charge );
		}
	}

	// 選んだ素材パーツの性能
	private void ShowPartsSpec( bool _show, WeaponData.ActionType _type ) {
		// Toggling a part off hides the spec panel. Toggling it on shows the material weapon's
		// spec for that part type.
		m_Manager.SetPanelEnable( ShopWeaponCustom.ePanel.PARTS_SPEC, _show );
		if( _show ) {
			ShopRecipeWeaponSpec spec = m_Manager.m_PartsSpec.GetComponent<ShopRecipeWeaponSpec>();
			m_Manager.SetupShowWeaponParam( m_Manager.AddWeaponItemBoxSingle, _type, spec );
		}
	}
}
