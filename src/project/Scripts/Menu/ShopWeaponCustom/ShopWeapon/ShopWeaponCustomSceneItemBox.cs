/*
 * Lets the player pick a weapon from the item box for one slot of the customisation, base or add,
 * as set by the eType given to the constructor. Init points the container's push and icon
 * callbacks at this object, and Finish clears them. PushWeaponEvent either opens an error window
 * or stores the weapon, and the next Exec hands a stored weapon to the manager and moves to the
 * matching spec-entry state. While an error window is open, Exec does nothing else.
 */
using UnityEngine;

public class ShopWeaponCustomSceneItemBox : ShopWeaponCustomSceneBase
{
	public enum eType
	{
		WEAPON_BASE,
		WEAPON_ADD,
	}

	private const string BUTTON_NAME_CANCEL = "button_cancel";

	//=========================================================================
	private ItemBoxWeaponSingle  m_SelectWeaponItemBoxSingle;
	private MessageWindowNGUI    m_ErrorMsgWindow;
	private ShopWeaponCustomSceneItemBox.eType m_Type;

	//=========================================================================
	public ShopWeaponCustomSceneItemBox(ShopWeaponCustom _manager, ShopWeaponCustomSceneItemBox.eType _type)
		: base( _manager )
	{
		m_Type = _type;
	}
	public override void Init() {
		m_Manager.SetPanelEnable( ShopWeaponCustom.ePanel.ITEM_BOX, true );
		m_Manager.m_ItemBoxContainer.pushWeaponEvent = new ItemBoxContainer.PushWeaponEvent(PushWeaponEvent);
		m_Manager.m_ItemBoxContainer.needDisableIcon = new ItemBoxContainer.NeedDisableIcon(NeedDisableIcon);
		// The selected filter gets the same predicate as the disable-icon callback, so both mark
		// only the weapon already chosen for the other slot.
		m_Manager.m_ItemBoxContainer.needSelectedFilter = new ItemBoxContainer.NeedDisableIcon( NeedDisableIcon );
		m_Manager.m_ItemBoxContainer.disableIconType = ItemBoxContainer.DisableIconType.MENU_CUSTOMIZE;
	}

	public override void Finish() {
		m_Manager.m_ItemBoxContainer.pushWeaponEvent = null;
		m_Manager.m_ItemBoxContainer.needDisableIcon = null;
		m_Manager.m_ItemBoxContainer.needSelectedFilter = null;
		m_Manager.SetPanelEnable( ShopWeaponCustom.ePanel.ITEM_BOX, false );
	}

	public override void Exec() {
		// StopError
		if( m_ErrorMsgWindow != null ) {
			if( m_ErrorMsgWindow.isEnd ) {
				GameObject.Destroy( m_ErrorMsgWindow.gameObject );
				m_ErrorMsgWindow = null;
			}
			return;
		}

		// Select Weapon
		if( m_SelectWeaponItemBoxSingle != null ) {
			m_Manager.SetSpecWeaponParam( m_SelectWeaponItemBoxSingle );
			switch( m_Type ) {
			case eType.WEAPON_BASE: m_Manager.SetNextSceneState( ShopWeaponCustom.eSceneState.WEAPON_SPEC_MATERIAL_ENTRY_BASE, false, true ); break;
			case eType.WEAPON_ADD:  m_Manager.SetNextSceneState( ShopWeaponCustom.eSceneState.WEAPON_SPEC_MATERIAL_ENTRY_ADD, false, true ); break;
			default: m_Manager.SetPrevSceneState(); break;
			}
			return;
		}

		// Cancel
		if( m_Button != null ) {
			switch( m_Button.name ) {
			case BUTTON_NAME_CANCEL:
				// In guidance, cancelling from the add slot first resets the spec weapon to the
				// base weapon; every other cancel only returns to the previous state.
				if( m_Manager.IsGuidance ) {
					if( m_Type == eType.WEAPON_ADD ) {
						m_Manager.SetSpecWeaponParam( m_Manager.BaseWeaponItemBoxSingle );
						m_Manager.SetPrevSceneState();
					} else {
						m_Manager.SetPrevSceneState();
					}
				} else {
					m_Manager.SetPrevSceneState();
				}
				break;
			}
		}
	}


	//=========================================================================
	private void PushWeaponEvent( ItemBoxWeaponSingle _weaponSingle ) {
		WeaponParam mainWeaponParam      = _weaponSingle.GetWeaponParam( WeaponData.ActionType.ACT1 );
		WeaponParam partsBurstWeaponParam = _weaponSingle.GetWeaponParam( WeaponData.ActionType.ACT2 );
		WeaponParam partsChargeWeaponParam = _weaponSingle.GetWeaponParam( WeaponData.ActionType.ACT3 );
		if( mainWeaponParam.weaponKind != WeaponParam.WeaponKind.ASRT_RIFLE &&
		    mainWeaponParam.weaponKind != WeaponParam.WeaponKind.SNIPER_RIFLE &&
		    mainWeaponParam.weaponKind != WeaponParam.WeaponKind.BAZOOKA ) {
			// Error
			// Not Support Weapon
			if( m_ErrorMsgWindow == null ) {
				string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 86 );
				m_ErrorMsgWindow = m_Manager.OpenMessageWindow( message, MessageWindowNGUI.MessageType.Ok, MessageWindowNGUI.MessageLevel.Error );
			}
		} else if( mainWeaponParam.isBleed ) {
			if( m_ErrorMsgWindow == null ) {
				string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 86 );
				m_ErrorMsgWindow = m_Manager.OpenMessageWindow( message, MessageWindowNGUI.MessageType.Ok, MessageWindowNGUI.MessageLevel.Error );
			}
		} else if( _weaponSingle.isCombined ) {
			if( m_ErrorMsgWindow == null ) {
				string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 87 );
				m_ErrorMsgWindow = m_Manager.OpenMessageWindow( message, MessageWindowNGUI.MessageType.Ok, MessageWindowNGUI.MessageLevel.Error );
			}
		} else {

			// A weapon with the same index as the one chosen for the other slot is refused. For
			// example, with the add weapon at index 5, pushing index 5 in the base slot shows text
			// 90, while pushing index 7 stores it.
			bool isSelectedWeapon = false;
			if( m_Type == eType.WEAPON_BASE ) {
				if( m_Manager.AddWeaponItemBoxSingle != null && m_Manager.AddWeaponItemBoxSingle.index == _weaponSingle.index ) {
					isSelectedWeapon = true;
				}
			} else {
				if( m_Manager.BaseWeaponItemBoxSingle != null && m_Manager.BaseWeaponItemBoxSingle.index == _weaponSingle.index ) {
					isSelectedWeapon = true;
				}
			}

			// 選んだ素体と同じ
			if( isSelectedWeapon ) {
				if( m_ErrorMsgWindow == null ) {
					string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 90 );
					m_ErrorMsgWindow = m_Manager.OpenMessageWindow( message, MessageWindowNGUI.MessageType.Ok, MessageWindowNGUI.MessageLevel.Error );
				}
			} else {
				// Ok
				m_SelectWeaponItemBoxSingle = _weaponSingle;
			}
		}
	}

	/// <summary>
	/// True only when the index matches the weapon chosen for the other slot; false while that slot
	/// is empty.
	/// </summary>
	private bool NeedDisableIcon( ItemBoxWeaponSingle _weaponSingle ) {

		bool isSelectedWeapon = false;
		if( m_Type == eType.WEAPON_BASE ) {
			if( m_Manager.AddWeaponItemBoxSingle != null && m_Manager.AddWeaponItemBoxSingle.index == _weaponSingle.index ) {
				isSelectedWeapon = true;
			}
		} else {
			if( m_Manager.BaseWeaponItemBoxSingle != null && m_Manager.BaseWeaponItemBoxSingle.index == _weaponSingle.index ) {
				isSelectedWeapon = true;
			}
		}

		return isSelectedWeapon;
	}
}
