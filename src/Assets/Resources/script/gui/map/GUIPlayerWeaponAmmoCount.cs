/*
 * Shows the active weapon's ammo as up to three digit sprites in three groups: the ACT1 magazine
 * count, and the ACT2 and ACT3 totals of spare plus magazine ammo. Awake pairs the inspector
 * sprites into NumberSprite groups. Start caches the player and seeds the last-shown counts.
 * Update polls the weapon manager each frame. Each group is redrawn through UpdateNumber only when
 * its count differs from the cached one. The ACT2 and ACT3 groups switch to a "none" icon when the
 * active weapon lacks that action.
 */
using UnityEngine;

public sealed class GUIPlayerWeaponAmmoCount : MonoBehaviour {
	private const int MAX_NUMBER = 3;
	private const int NO_SUB_LEFT_X = 928;
	private const int NO_SUB_TOP_Y = 224;
	private const int MAX_KETA = 3;
	
	private enum NumberType {
		Main,
		Other,
	}
	
	/// <summary>
	/// Groups the three digit sprites of one counter; Get maps digit index 0, 1, 2 to ones, tens
	/// and hundreds, and any other index to null.
	/// </summary>
	private struct NumberSprite {
		public NumberType type;
		public UISprite sprite_1;
		public UISprite sprite_10;
		public UISprite sprite_100;
		
		public NumberSprite( NumberType _type, UISprite _sprite_1, UISprite _sprite_10, UISprite _sprite_100 ) {
			type = _type;
			sprite_1 = _sprite_1;
			sprite_10 = _sprite_10;
			sprite_100 = _sprite_100;
		}
		
		public UISprite Get( int _i ) {
			switch( _i ) {
			case 0:	return sprite_1;
			case 1: return sprite_10;
			case 2: return sprite_100;
			}
			return null;
		}
	}
		
	public GUIPlayerController m_playerController;
	public UISprite m_mainCount_100;
	public UISprite m_mainCount_10;
	public UISprite m_mainCount_1;
	public UISprite m_burstCount_100;
	public UISprite m_burstCount_10;
	public UISprite m_burstCount_1;
	public UISprite m_chargeCount_100;
	public UISprite m_chargeCount_10;
	public UISprite m_chargeCount_1;
	
	private NumberSprite m_numberMain;
	private NumberSprite m_numberSub;
	private NumberSprite m_numberCharge;
	public UISprite m_iconSubNone;
	public UISprite m_iconChargeNone;

	private PlayerControl m_player;
	private int m_oldCount;
	private int m_oldCountSub;
	private int m_oldCountCharge;
	
	private void Awake() {
		// Arguments go ones first so that Get(i) returns the sprite for the i-th digit counted
		// from the right, as UpdateNumber expects.
		m_numberMain = new NumberSprite( NumberType.Main, m_mainCount_1, m_mainCount_10, m_mainCount_100 );
		m_numberCharge = new NumberSprite( NumberType.Other, m_chargeCount_1, m_chargeCount_10, m_chargeCount_100 );
		m_numberSub = new NumberSprite( NumberType.Other, m_burstCount_1, m_burstCount_10, m_burstCount_100 );
	}
	
	private void Start() {
		m_player = m_playerController.playerControl;
		if( m_player == null ) {
			DebugUtil.LogError( "Player or Sprite is null" );
			GameObject.Destroy( gameObject );
			return;
		}
		
		// -1 differs from any count of zero or more, so the first Update redraws all three
		// counters.
		m_oldCount = -1;
		m_oldCountSub = -1;
		m_oldCountCharge = -1;
	}
	
	private void Update() {
		PlayerWeaponManager manager = m_player.weaponManager;
		PlayerWeapon weapon = manager.activeWeapon;
		PlayerWeaponSingle weaponSingle1 = weapon.GetWeaponSingle( WeaponData.ActionType.ACT1 );
		
		// These run before the main count's early return, so the ACT2 and ACT3 counters refresh
		// even on frames where the magazine count is unchanged.
		UpdateSub();
		UpdateCharge();
		
		int count = weaponSingle1.magazineAmmo;
		
		if( count == m_oldCount ) {
			return;
		}
		m_oldCount = count;
		
		UpdateNumber( m_numberMain, count );
	}
	
	/// <summary>
	/// Shows the "none" icon and hides all three digits of the group.
	/// </summary>
	private void UpdateNumberNone( NumberSprite _number, UISprite _noneSprite ) {
		_noneSprite.gameObject.active = true;
		_number.Get( 0 ).gameObject.active = false;
		_number.Get( 1 ).gameObject.active = false;
		_number.Get( 2 ).gameObject.active = false;
	}
	
	private void UpdateNumber( NumberSprite _number, int _ammoCount ) {
		// Three digits hold at most 999; e.g. 1200 displays as 999 and -5 as 0.
		_ammoCount = Mathf.Clamp( _ammoCount, 0, 999 );

		int count = _ammoCount;
		int activeCnt = 0;
		// Digits are drawn from the right, and the loop stops after the highest nonzero digit, so
		// no leading zeros appear. For 47, the ones sprite gets suffix "07" and the tens gets
		// "04", then count reaches 0 and activeCnt is 2. A count of 0 still shows one digit.
		for( int cntDigit = 0; cntDigit < MAX_NUMBER; cntDigit++ ) {
			int number = count % 10;
			
			UISprite sp = _number.Get( cntDigit );
			sp.gameObject.active = true;
			if( _number.type == NumberType.Main ) {
				sp.spriteName = "weapon_num_" + number.ToString( "D2" );
			}
			else {
				sp.spriteName = "OB_num_" + number.ToString( "D2" );
			}
			activeCnt++;
			
			count /= 10;
			if( count <= 0 ) {
				break;
			}
		}
		
		// Hides the digit sprites above the highest one drawn; for 47 only the hundreds sprite is
		// hidden.
		for( int i = activeCnt; i < MAX_NUMBER; i++ ) {
			UISprite sp = _number.Get( i );			
			sp.gameObject.active = false;
		}
	}
	
	private void UpdateSub() {
		PlayerWeaponManager manager = m_player.weaponManager;
		PlayerWeapon weapon = manager.activeWeapon;
		PlayerWeaponSingle weaponSingle1 = weapon.GetWeaponSingle( WeaponData.ActionType.ACT2 );
		
		// Unlike the main counter, this one shows spare and magazine ammo together.
		int count = weaponSingle1.spareAmmo + weaponSingle1.magazineAmmo;
		
		if( weapon.ExistWeapon( WeaponData.ActionType.ACT2 ) == false ) {
			UpdateNumberNone( m_numberSub, m_iconSubNone );
			// Resetting the cache makes the count redraw when a weapon with this action becomes
			// active again.
			m_oldCountSub = -1;
			return;
		}
		if( m_iconSubNone != null ) {
			m_iconSubNone.gameObject.active = false;
		}
		
		if( count == m_oldCountSub ) {
			return;
		}
		
		m_oldCountSub = count;
		
		UpdateNumber( m_numberSub, count );
	}
	
	private void UpdateCharge() {
		PlayerWeaponManager manager = m_player.weaponManager;
		PlayerWeapon weapon = manager.activeWeapon;
		PlayerWeaponSingle weaponSingle1 = weapon.GetWeaponSingle( WeaponData.ActionType.ACT3 );
		
		int count = weaponSingle1.spareAmmo + weaponSingle1.magazineAmmo;
		
		if( weapon.ExistWeapon( WeaponData.ActionType.ACT3 ) == false ) {
			UpdateNumberNone( m_numberCharge, m_iconChargeNone );
			m_oldCountCharge = -1;
			return;
		}
		if( m_iconChargeNone != null ) {
			m_iconChargeNone.gameObject.active = false;
		}
		
		if( count == m_oldCountCharge ) {
			return;
		}
		
		m_oldCountCharge = count;
		
		UpdateNumber( m_numberCharge, count );
	}
}
