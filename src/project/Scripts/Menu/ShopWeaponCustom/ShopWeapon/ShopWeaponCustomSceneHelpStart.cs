/*
 * Holds the help step: each LateExec checks HelpSystem, and once help is no longer active it moves
 * on to main-weapon selection from the item box.
 */
using UnityEngine;

public class ShopWeaponCustomSceneHelpStart : ShopWeaponCustomSceneBase
{
	public ShopWeaponCustomSceneHelpStart( ShopWeaponCustom _manager ) : base( _manager ) {
	}

	public override void LateExec() {

		// IsFinished 
		if( !HelpSystem.isActive ) {
			m_Manager.SetNextSceneState( ShopWeaponCustom.eSceneState.ITEM_BOX_SELECT_MAIN_WEAPON, false, false );
		}
	}


}
