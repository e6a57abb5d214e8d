/*
 * Draws two weapon gauges and two cursors for the active weapon each frame. The cursors show
 * whether the ACT2 and ACT3 weapons can fire. The B gauge tracks ACT2 reload progress and the C
 * gauge tracks the time left until the ACT3 reload ends; both switch to the charge level when the
 * weapon type needs a charge gauge. Each gauge is cut into ten steps named by sprite suffix, and
 * the sprite name is reassigned only when the step changes.
 */
using UnityEngine;

public sealed class GUIPlayerWeaponGauge : MonoBehaviour {
	public GUIPlayerController m_playerController;
	public UISprite m_gaugeC;
	public UISprite m_gaugeCBase;
	public UISprite m_gaugeB;
	public UISprite m_gaugeBBase;
	public UISprite m_cursorBurst;
	public UISprite m_cursorCharge;
	
	private PlayerControl m_player;
	private PlayerWeapon m_weapon;
	/// <summary>
	/// Last step drawn per gauge; -1 forces the first visible frame to set a sprite name.
	/// </summary>
	private int m_beforeGaugeBCount;
	private int m_beforeGaugeCCount;
	
	private void Start() {
		m_player = m_playerController.playerControl;

		m_beforeGaugeBCount = -1;
		m_beforeGaugeCCount = -1;
	}
	
	private void Update() {
		PlayerWeaponManager manager = m_player.weaponManager;
		m_weapon = manager.activeWeapon;
		
		bool useCursorBurst = false;
		if( m_weapon.ExistWeapon( WeaponData.ActionType.ACT2 ) ) {
			PlayerWeaponSingle weaponSingle = m_weapon.GetWeaponSingle( WeaponData.ActionType.ACT2 );
			useCursorBurst = weaponSingle.canFire;
		}
		m_cursorBurst.gameObject.active = useCursorBurst;
		
		bool useCursorCharge = false;
		if( m_weapon.ExistWeapon( WeaponData.ActionType.ACT3 ) ) {
			PlayerWeaponSingle weaponSingle = m_weapon.GetWeaponSingle( WeaponData.ActionType.ACT3 );
			useCursorCharge = weaponSingle.canFire;
		}
		m_cursorCharge.gameObject.active = useCursorCharge;
		
		UpdateNewGauge( m_gaugeB, WeaponData.ActionType.ACT2, ref m_beforeGaugeBCount );
		UpdateNewGaugeC( m_gaugeC, WeaponData.ActionType.ACT3, ref m_beforeGaugeCCount );
	}
	
	private void UpdateNewGauge( UISprite _sprite, WeaponData.ActionType _actionType, ref int _beforeCount) {
		PlayerWeaponSingle weaponSingle = m_weapon.GetWeaponSingle( _actionType );
		WeaponParam param = weaponSingle.weaponParam;

		float maxGage = 1.0f;
		float nowGage = 0.0f;
		if( weaponSingle.isUseful == true ) {
			maxGage = weaponSingle.subReloadTime;
			// The fill is the elapsed part of the reload: subReloadTime minus the remaining attack
			// timer.
			nowGage = maxGage - weaponSingle.weaponAttackTimer;
			if( WeaponParam.NeedWeapon3ChargeGauge( param.weaponType ) ) {
				maxGage = param.chargeTimeMax;
				nowGage = m_weapon.attack3Charge;
			}
		}
		float gageValue = nowGage / maxGage;
		
		// Maps a 0..1 fill to steps 1 to 10: 0.5 gives (int)4.5 + 1 = 5, 1.0 gives 10, and
		// anything above 1 is capped at 10.
		int gageCount = (int)( 9.0f * gageValue ) + 1;
		if( gageCount > 10 ) {
			gageCount = 10;
		}

		// Below 1% the gauge is hidden rather than showing step 1.
		if( weaponSingle.isUseful == false || gageValue < 0.01f ) {
			_sprite.gameObject.active = false;
			return;
		}
		_sprite.gameObject.active = true;
		
		if( gageCount == _beforeCount ) {
			return;
		}
		
		_beforeCount = gageCount;
		_sprite.spriteName = "gaugeB_" + gageCount.ToString( "D2" );
	}
	
	private void UpdateNewGaugeC( UISprite _sprite, WeaponData.ActionType _actionType, ref int _beforeCount) {
		PlayerWeaponSingle weaponSingle = m_weapon.GetWeaponSingle( _actionType );
		
		// The gauge is hidden outright unless the player has attack type C enabled.
		if( ! m_playerController.playerControl.enableAttackTypeC ) {
			_sprite.gameObject.active = false;
			return;
		}

		WeaponParam param = weaponSingle.weaponParam;

		float maxGage = 1.0f;
		float nowGage = 0.0f;
		//C(マガジン)のゲージはリロード終了までの時間を表現する意味合いに変更
		if( weaponSingle.isUseful == true ) {
			maxGage = weaponSingle.weaponInterval;
			nowGage = maxGage - weaponSingle.weaponAttackTimer;
			if( WeaponParam.NeedWeapon3ChargeGauge( param.weaponType ) ) {
				maxGage = weaponSingle.chargeFullTime;
				nowGage = m_weapon.attack3Charge;
			}
		}
		float gageValue = nowGage / maxGage;
		
		int gageCount = (int)( 9.0f * gageValue ) + 1;
		if( gageCount > 10 ) {
			gageCount = 10;
		}
		// A fill of -0.3 gives (int)(-2.7) + 1 = -1, which is clamped to 0 and then hides the
		// gauge.
		if( gageCount < 0 ) {
			gageCount = 0;
			gageValue = 0.0f;
		}
		
		if( weaponSingle.isUseful == false || gageValue < 0.01f ) {
			_sprite.gameObject.active = false;
			return;
		}
		_sprite.gameObject.active = true;
		
		if( gageCount == _beforeCount ) {
			return;
		}
		
		_beforeCount = gageCount;
		_sprite.spriteName = "gaugeA_" + gageCount.ToString( "D2" );
	}
	
	/// <summary>
	/// Array variant that activates the first gageCount sprites and hides the rest; with five
	/// sprites, a fill of 0.6 shows three. When maxGage is not positive it activates the last
	/// sprite and returns before dividing.
	/// </summary>
	private void UpdateGauge( UISprite[] _sprite, WeaponData.ActionType _actionType, ref int _beforeCount ) {
		PlayerWeaponSingle weaponSingle = m_weapon.GetWeaponSingle( _actionType );
		WeaponParam param = weaponSingle.weaponParam;

		float maxGage = 1.0f;
		float nowGage = 0.0f;
		if( weaponSingle.isUseful == true ) {
			maxGage = weaponSingle.weaponInterval;
			nowGage = maxGage - weaponSingle.weaponAttackTimer;
			if( WeaponParam.NeedWeapon3ChargeGauge( param.weaponType ) ) {
				maxGage = param.chargeTimeMax;
				nowGage = m_weapon.attack3Charge;
			}
		}
		if( maxGage <= 0.0f ) {
			_sprite[_sprite.Length - 1].gameObject.active = true;
			//0除算はしない。
			return;
		}
		float gageValue = nowGage / maxGage;
		
		int gageCount = (int)( _sprite.Length * gageValue );
		// An unusable weapon hides every sprite.
		if( weaponSingle.isUseful == false ) {
			gageCount = 0;
		}
		
		if( gageCount == _beforeCount ) {
			return;
		}
		
		//■マスク方式
		for( int i = 0; i < _sprite.Length; i++ ) {
			if( i >= gageCount ) {
				_sprite[i].gameObject.active = false;
			}
			else {
				_sprite[i].gameObject.active = true;
			}
		}
		
		_beforeCount = gageCount;
	}
}
