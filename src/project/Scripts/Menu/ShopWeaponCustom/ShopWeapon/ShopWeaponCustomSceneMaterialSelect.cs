/*
 * Shows the two chosen materials, base on the left and add on the right, and lets the player
 * confirm, cancel, inspect or re-pick either one. Init rebuilds both sides from the manager's
 * weapon data, works out a select status and shows either the OK or the NG button to match. Exec
 * then reacts to the button recorded by the base class, with open error or confirmation windows
 * taking priority. Everything shown comes from the manager, so the screen reflects whatever the
 * item-box scenes stored there.
 */
using UnityEngine;

public class ShopWeaponCustomSceneMaterialSelect : ShopWeaponCustomSceneBase
{
	private const string BUTTON_NAME_OK = "button_ok";
	private const string BUTTON_NAME_NG = "button_ng";
	private const string BUTTON_NAME_CANCEL = "button_cancel";
	private const string BUTTON_NAME_LEFT_SPEC = "button_left_spec";
	private const string BUTTON_NAME_LEFT_SELECT = "button_left_select";
	private const string BUTTON_NAME_RIGHT_SPEC = "button_right_spec";
	private const string BUTTON_NAME_RIGHT_SELECT = "button_right_select";

	/// <summary>
	/// Result of the material check in Init. Only OK lets the OK button appear, and the NG button
	/// uses the other values to pick its message.
	/// </summary>
	private enum eMaterialSelectStatus {

		OK = 0,
		ERROR_NO_SELECT,
		ERROR_SAME_MATERIAL,
	}


	private eMaterialSelectStatus	m_SelectStatus;
	private MessageWindowNGUI m_ErrorMsgWindow;
	private MessageWindowNGUI m_StopCustomMsgWindow;

	public ShopWeaponCustomSceneMaterialSelect( ShopWeaponCustom _manager ) : base( _manager ) {
		// Stays ERROR_NO_SELECT until Init checks the manager's selection.
		m_SelectStatus = eMaterialSelectStatus.ERROR_NO_SELECT;
	}

	public override void Init() {
		m_Manager.SetPanelEnable( ShopWeaponCustom.ePanel.MATERIAL_SELECT, true );

		// Delete Model
		// BaseWeapon
		if( m_Manager.m_MaterialSelectBaseWeaponModel != null ) {
			// Child models left from an earlier visit are destroyed before new ones are set up.
			// The count is read once, and Unity's Destroy takes effect at the end of the frame, so
			// GetChild(i) still reaches every child during the loop.
			for( int i = 0, num = m_Manager.m_MaterialSelectBaseWeaponModel.transform.GetChildCount(); i < num; i++ ) {
				Transform t = m_Manager.m_MaterialSelectBaseWeaponModel.transform.GetChild( i );
				GameObject.Destroy( t.gameObject );
			}
			ShopRecipeWeaponSpec recipeWeaponSpec = m_Manager.m_MaterialSelectBaseWeaponModel.GetComponent<ShopRecipeWeaponSpec>();
			if( recipeWeaponSpec != null ) {
				recipeWeaponSpec.Clear();
			}
			// The icon is hidden here and shown again below only if a base weapon is chosen, so an
			// empty slot shows no stale icon.
			if( m_Manager.m_MaterialSelectWeaponIconLeft != null ) {
				m_Manager.m_MaterialSelectWeaponIconLeft.enabled = false;
			}
		}

		// AddWeapon
		if( m_Manager.m_MaterialSelectAddWeaponModel != null ) {
			for( int i = 0, num = m_Manager.m_MaterialSelectAddWeaponModel.transform.GetChildCount(); i < num; i++ ) {
				Transform t = m_Manager.m_MaterialSelectAddWeaponModel.transform.GetChild( i );
				GameObject.Destroy( t.gameObject );
			}
			ShopRecipeWeaponSpec recipeWeaponSpec = m_Manager.m_MaterialSelectAddWeaponModel.GetComponent<ShopRecipeWeaponSpec>();
			if( recipeWeaponSpec != null ) {
				recipeWeaponSpec.Clear();
			}
			if( m_Manager.m_MaterialSelectWeaponIconRight != null ) {
				m_Manager.m_MaterialSelectWeaponIconRight.enabled = false;
			}
		}

		// Base
		if( m_Manager.BaseMainWeaponParam != null ) {
			// Model
			if( m_Manager.m_MaterialSelectBaseWeaponModel != null ) {
				// Weapon
				PlayerWeaponModel weaponModel = m_Manager.m_MaterialSelectBaseWeaponModel.GetComponent<PlayerWeaponModel>();
				// The model gets the main, burst-parts and charge-parts params, while the spec
				// panel shows only the ACT1 values of the item-box entry.
				m_Manager.SetupShowWeaponModel( weaponModel, m_Manager.BaseMainWeaponParam, m_Manager.BasePartsBurstWeaponParam, m_Manager.BasePartsChargeWeaponParam );

				// Param
				ShopRecipeWeaponSpec recipeWeaponSpec = m_Manager.m_MaterialSelectBaseWeaponModel.GetComponent<ShopRecipeWeaponSpec>();
				m_Manager.SetupShowWeaponParam( m_Manager.BaseWeaponItemBoxSingle, WeaponData.ActionType.ACT1, recipeWeaponSpec );
			}

			// Icon
			if( m_Manager.m_MaterialSelectWeaponIconLeft != null ) {
				m_Manager.m_MaterialSelectWeaponIconLeft.enabled = true;
				m_Manager.m_MaterialSelectWeaponIconLeft.spriteName = m_Manager.BaseMainWeaponParam.iconName;
			}
		}

		// Add
		if( m_Manager.AddMainWeaponParam != null ) {
			// Model
			if( m_Manager.m_MaterialSelectAddWeaponModel != null ) {
				// Weapon
				PlayerWeaponModel weaponModel = m_Manager.m_MaterialSelectAddWeaponModel.GetComponent<PlayerWeaponModel>();
				m_Manager.SetupShowWeaponModel( weaponModel, m_Manager.AddMainWeaponParam, m_Manager.AddPartsBurstWeaponParam, m_Manager.AddPartsChargeWeaponParam );

				// Param
				ShopRecipeWeaponSpec recipeWeaponSpec = m_Manager.m_MaterialSelectAddWeaponModel.GetComponent<ShopRecipeWeaponSpec>();
				m_Manager.SetupShowWeaponParam( m_Manager.AddWeaponItemBoxSingle, WeaponData.ActionType.ACT1, recipeWeaponSpec );
			}

			// Icon
			if( m_Manager.m_MaterialSelectWeaponIconRight != null ) {
				m_Manager.m_MaterialSelectWeaponIconRight.enabled = true;
				m_Manager.m_MaterialSelectWeaponIconRight.spriteName = m_Manager.AddMainWeaponParam.iconName;
			}
		}

		// Check Material
		if( (m_Manager.BaseMainWeaponParam == null) || m_Manager.AddMainWeaponParam == null ) {
			m_SelectStatus = eMaterialSelectStatus.ERROR_NO_SELECT;
		} else if( m_Manager.BaseWeaponItemBoxSingle.index == m_Manager.AddWeaponItemBoxSingle.index ) {
			// Both slots holding the same item-box index gives ERROR_SAME_MATERIAL; for example,
			// base index 3 with add index 3 fails, while 3 with 4 is OK.
			m_SelectStatus = eMaterialSelectStatus.ERROR_SAME_MATERIAL;
		} else {
			m_SelectStatus = eMaterialSelectStatus.OK;
		}

		// Enabled Button
		GameObject buttonPanelObj = m_Manager.m_MaterialSelect;
		if( buttonPanelObj != null ) {
			Transform buttonOk      = buttonPanelObj.transform.FindChild( BUTTON_NAME_OK );
			Transform buttonNg      = buttonPanelObj.transform.FindChild( BUTTON_NAME_NG );
			if( buttonOk != null ) {
				// Exactly one of OK and NG is active, so a failed check can only be answered by NG
				// and its message.
				buttonOk.gameObject.SetActiveRecursively( m_SelectStatus == eMaterialSelectStatus.OK );
			}
			if( buttonNg != null ) {
				buttonNg.gameObject.SetActiveRecursively( m_SelectStatus != eMaterialSelectStatus.OK );
			}
		}

		// Label
		Transform labelObj = m_Manager.m_MaterialSelect.transform.FindChild( "label_confirm" );
		// The confirm label's text is set again on each Init.
		if( labelObj != null ) {
			UILabel label = labelObj.GetComponent<UILabel>();
			if( label != null ) {
				string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 91 );
				label.text = message;
			}
		}
	}

	public override void Finish() {
		m_Manager.SetPanelEnable( ShopWeaponCustom.ePanel.MATERIAL_SELECT, false );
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

		// StopMessage
		if( m_StopCustomMsgWindow != null ) {
			// This is the cancel confirmation: closing it with Ok abandons the material choice and
			// returns to the previous state, and any other result stays here.
			if( m_StopCustomMsgWindow.isEnd ) {
				if( m_StopCustomMsgWindow.result == MessageWindowNGUI.Result.Ok ) {
					m_Manager.SetPrevSceneState();
				}
				GameObject.Destroy( m_StopCustomMsgWindow.gameObject );
				m_ErrorMsgWindow = null;
			}
			return;
		}

		if( m_Button != null ) {
			switch( m_Button.name ) {
			case BUTTON_NAME_OK:
				// Check Material
				if( m_Manager.BaseMainWeaponParam != null && m_Manager.AddMainWeaponParam != null ) {
					m_Manager.SetNextSceneState( ShopWeaponCustom.eSceneState.PARTS_SELECT, false, true );
				}
				break;
			case BUTTON_NAME_NG:
				// Error
				if( m_ErrorMsgWindow == null ) {
					// ERROR_NO_SELECT shows text 89 and ERROR_SAME_MATERIAL shows text 90, the
					// same text the item box shows for a duplicate pick.
					switch( m_SelectStatus ) {
					case eMaterialSelectStatus.ERROR_NO_SELECT: {
							string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 89 );
							m_ErrorMsgWindow = m_Manager.OpenMessageWindow( message, MessageWindowNGUI.MessageType.Ok, MessageWindowNGUI.MessageLevel.Error );
						}
						break;
					case eMaterialSelectStatus.ERROR_SAME_MATERIAL: {
							string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 90 );
							m_ErrorMsgWindow = m_Manager.OpenMessageWindow( message, MessageWindowNGUI.MessageType.Ok, MessageWindowNGUI.MessageLevel.Error );
						}
						break;
					}
				}
				break;
			case BUTTON_NAME_CANCEL: {
					// Cancel does not leave at once; it opens an Ok/Cancel window that Exec
					// watches above.
					string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 92 );
					m_StopCustomMsgWindow = m_Manager.OpenMessageWindow( message, MessageWindowNGUI.MessageType.OkCancel, MessageWindowNGUI.MessageLevel.Normal );
				}
				break;
			case BUTTON_NAME_LEFT_SPEC:
				// Spec
				if( m_Manager.BaseWeaponItemBoxSingle != null ) {
					m_Manager.SetSpecWeaponParam( m_Manager.BaseWeaponItemBoxSingle );
					m_Manager.SetNextSceneState( ShopWeaponCustom.eSceneState.WEAPON_SPEC, false, true );
				} else if( m_ErrorMsgWindow == null ) {
					string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 89 );
					m_ErrorMsgWindow = m_Manager.OpenMessageWindow( message, MessageWindowNGUI.MessageType.Ok, MessageWindowNGUI.MessageLevel.Error );
				}
				break;
			case BUTTON_NAME_LEFT_SELECT:
				// Select
				m_Manager.SetNextSceneState( ShopWeaponCustom.eSceneState.ITEM_BOX_SELECT_MAIN_WEAPON, false, true );
				break;
			case BUTTON_NAME_RIGHT_SPEC:
				// Spec
				if( m_Manager.AddWeaponItemBoxSingle != null ) {
					m_Manager.SetSpecWeaponParam( m_Manager.AddWeaponItemBoxSingle );
					m_Manager.SetNextSceneState( ShopWeaponCustom.eSceneState.WEAPON_SPEC, false, true );
				} else if( m_ErrorMsgWindow == null ) {
					string message = TextResourceManager.instance.GetString( TextResourceManager.TextGroup.MENU, 89 );
					m_ErrorMsgWindow = m_Manager.OpenMessageWindow( message, MessageWindowNGUI.MessageType.Ok, MessageWindowNGUI.MessageLevel.Error );
				}
				break;
			case BUTTON_NAME_RIGHT_SELECT:
				// Select
				m_Manager.SetNextSceneState( ShopWeaponCustom.eSceneState.ITEM_BOX_SELECT_ADD_WEAPON, false, true );
				break;
			}
		}
	}
}
