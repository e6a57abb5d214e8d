/*
 * Highlights the active weapon slot among four slot frames. Update does nothing until the
 * manager's active index changes. It then shows a base frame for each slot below weaponMax, and
 * the highlight sprite only for the active slot.
 */
using UnityEngine;

public sealed class GUIPlayerWeaponSelect : MonoBehaviour {	
	public SpriteObject m_sprite1;
	public SpriteObject m_sprite2;
	public SpriteObject m_sprite3;
	public SpriteObject m_sprite4;
	public SpriteObject m_spriteBase1;
	public SpriteObject m_spriteBase2;
	public SpriteObject m_spriteBase3;
	public SpriteObject m_spriteBase4;
	
	public GUIPlayerController m_playerController;
	
	private PlayerControl m_player;
	private SpriteObject[] m_spriteArray;
	private SpriteObject[] m_spriteBaseArray;
	
	private int m_oldSelect;
	
	private void Start() {
		m_player = m_playerController.playerControl;
		if( m_player == null ) {
			DebugUtil.LogError( "Player or Sprite is null" );
			GameObject.Destroy( gameObject );
			return;
		}
		
		// -1 makes the first Update redraw for any active index of zero or more.
		m_oldSelect = -1;
		
		m_spriteArray = new SpriteObject[4];
		m_spriteBaseArray = new SpriteObject[4];
		m_spriteArray[0] = m_sprite1;
		m_spriteArray[1] = m_sprite2;
		m_spriteArray[2] = m_sprite3;
		m_spriteArray[3] = m_sprite4;
		
		m_spriteBaseArray[0] = m_spriteBase1;
		m_spriteBaseArray[1] = m_spriteBase2;
		m_spriteBaseArray[2] = m_spriteBase3;
		m_spriteBaseArray[3] = m_spriteBase4;
	}
	
	private void Update() {
		PlayerWeaponManager manager =m_player.weaponManager;
		if( m_oldSelect == manager.activeWeaponIndex ) {
			return;
		}
		
		m_oldSelect = manager.activeWeaponIndex;
		int totalWeapon = manager.weaponMax;
		// Base frames are refreshed only when the selection changes, so a change in weaponMax
		// alone does not update them.
		for( int i = 0; i < 4; i++ ) {
			if( i < totalWeapon ) {
				m_spriteBaseArray[i].visible = true;
			}
			else {
				m_spriteBaseArray[i].visible = false;
			}
		}

		for( int i = 0; i < 4; i++ ) {
			bool set = false;
			if( i == manager.activeWeaponIndex ) {
				set = true;
			}
			m_spriteArray[i].visible = set;
		}
	}
}
