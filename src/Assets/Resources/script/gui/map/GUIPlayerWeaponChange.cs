/*
 * Drives the weapon-change overlay as a three-state touch machine. The public UpdateChange
 * advances the state. In Init, a short tap on the circular select button moves to MainStart, which
 * passes straight to Main on the next call. In Main, a short tap on the select button, or
 * needEndSoon turning true, returns to Init. A short tap on one of four rectangular slot buttons
 * stores that slot in selectSlot and also returns to Init. Update runs every frame on its own,
 * refreshing the current weapon icon and showing or hiding the overlay for the current state.
 */
using UnityEngine;

public sealed class GUIPlayerWeaponChange : MonoBehaviour {	
	public enum State {
		Init,
		MainStart,
		Main,
	}
	
	public Vector3 m_spriteWeaponSelectButtonPosition;
	public float m_buttonSize;
	public UISprite m_currentWeaponIcon;
	public UISprite m_weaponSelectButton;
	
	public Vector3[] m_spriteWeaponChangeButton = new Vector3[4];
	public float m_spriteWeaponChangeButtonSize;
	public UISprite[] m_weaponIcon = new UISprite[4];
	public UISprite[] m_weaponKind = new UISprite[4];
	public float m_changeMoveSprite = 52.0f;
	public UISprite[] m_weaponAmmoBase = new UISprite[4];
	
	public UISprite m_windowBase;
	
	private GUIPlayerController m_playerController;
	private InputTouchResource m_input;
	/// <summary>
	/// Marks slots holding a weapon; SetVisible shows a slot's icon and kind only when its entry is
	/// set.
	/// </summary>
	private bool[] m_existWeapon = new bool[4];
	public State m_state; //public for debug
	private Vector2 m_vsSelectButton; //仮想スクリーンで見たボタンの位置
	private float m_vsMoveButtonSize; //仮想スクリーンで見たボタンの大きさ,円なので横縦両方これを使う
	private float m_touchTimer;
	private float m_touchWeaponTimer;
	private InputTouchResource m_inputWeapon;
	/// <summary>
	/// Slot whose rectangle took the pending touch; it is copied to m_selectSlot only if that touch
	/// ends within the push time.
	/// </summary>
	private int m_selectSlot;
	private int m_pushSlot;
	
	public GUIPlayerController parent {
		set { m_playerController = value; }
	}
	
	public int selectSlot {
		get { return m_selectSlot; }
	}
	
	public bool isActive {
		get {
			switch( m_state ) {
			case State.MainStart:
			case State.Main:
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// True when the overlay should close: while an item pad is active or once the mission result
	/// is decided. False while no MissionScene exists.
	/// </summary>
	private bool needEndSoon {
		get {
			MissionScene instance = MissionScene.instance;
			if( instance == null ) {
				return false;
			}
			if( m_playerController.isActiveItemPad ) {
				return true;
			}
			
			return instance.isResultDecide;
		}
	}

	private void Start() {
		// Converted only here, so the select button's touch area is fixed from Start on.
		m_vsSelectButton = InputTouchProxy.instance.ConvertSpriteToVirtualScreen( m_spriteWeaponSelectButtonPosition );
		m_vsMoveButtonSize = InputTouchProxy.instance.ConvertSpriteSizeToVirtualScreenSize( m_buttonSize );
		
		InitSprite();
		
		SetVisible( false );
	}
	
	private void Update() {
		
		PlayerControl player = m_playerController.playerControl;
		PlayerWeaponManager weaponManager =player.weaponManager;
		PlayerWeapon activeWeapon = weaponManager.activeWeapon;
		// Refreshed every frame with no kind sprite, so the icon follows weapon switches in every
		// state.
		if( activeWeapon != null ) {
			WeaponParam param = activeWeapon.GetWeaponParam( WeaponData.ActionType.ACT1 );
			InitWeaponIconSprite( param, m_currentWeaponIcon, null );
		}
		
		switch( m_state ) {
		case State.Init:
			UpdateInitDisp();
			break;
		case State.MainStart:
			UpdateMainStartDisp();
			break;
		case State.Main:
			UpdateMainDisp();
			break;
		}
	}
	
	public void UpdateChange() {		
		switch( m_state ) {
		case State.Init:
			UpdateInit();
			break;
		case State.MainStart:
			UpdateMainStart();
			break;
		case State.Main:
			UpdateMain();
			break;
		}
	}
	
	/// <summary>
	/// Ammo bases follow only the visible flag, while icons and kind labels also need a weapon in
	/// that slot.
	/// </summary>
	private void SetVisible( bool _visible ) {
		
		m_windowBase.gameObject.active = _visible;
		for( int i = 0; i < m_weaponIcon.Length; i++ ) {
			m_weaponIcon[i].gameObject.active = _visible && m_existWeapon[i];
			m_weaponKind[i].gameObject.active = _visible && m_existWeapon[i];
			m_weaponAmmoBase[i].gameObject.active = _visible;
		}
	}
	
	private void InitSprite() {
		PlayerControl player = m_playerController.playerControl;
		PlayerWeaponManager manager = player.weaponManager;
		for( int i = 0; i < 4; i++ ) {
			// Slots beyond weaponMax are hidden; slots within it that hold no weapon are skipped
			// and keep their previous state.
			if( i >= manager.weaponMax ) {
				m_weaponIcon[i].gameObject.active = false;
				m_weaponKind[i].gameObject.active = false;
			}
			else {
				PlayerWeapon weapon = manager.GetWeapon( i );
				if( weapon == null ) {
					continue;
				}
				m_existWeapon[i] = true;
				
				InitWeaponIconSprite( weapon.GetWeaponParam( WeaponData.ActionType.ACT1 ), m_weaponIcon[i], m_weaponKind[i] );
			}
		}
	}
	
	/// <summary>
	/// Maps the weapon's icon index to an icon sprite and a kind sprite. A null sprite is skipped,
	/// and an icon index outside the six listed cases leaves the names unchanged.
	/// </summary>
	public static void InitWeaponIconSprite( WeaponParam _param, UISprite _icon, UISprite _type ) {
		if( _icon != null ) {
			switch( _param.iconIndex ) {
			case WeaponParam.IconIndex.ASLT_RIFLE:
				_icon.spriteName = "weapon_icon_asl";
				break;
			case WeaponParam.IconIndex.SNIPER_RIFLE:
				_icon.spriteName = "weapon_icon_snp";
				break;
			case WeaponParam.IconIndex.BAZOOKA:
				_icon.spriteName = "weapon_icon_bzk";
				break;
			case WeaponParam.IconIndex.MISSILE:
				_icon.spriteName = "weapon_icon_msl";
				break;
			case WeaponParam.IconIndex.TRAP_BOMB:
				_icon.spriteName = "weapon_icon_bom";
				break;
			case WeaponParam.IconIndex.TRAP_BIND:
				_icon.spriteName = "weapon_icon_bnd";
				break;
			}
		}
		if( _type != null ) {
			switch( _param.iconIndex ) {
			case WeaponParam.IconIndex.ASLT_RIFLE:
				_type.spriteName = "weapon_ctgl_asr";
				break;
			case WeaponParam.IconIndex.SNIPER_RIFLE:
				_type.spriteName = "weapon_ctgl_snp";
				break;
			case WeaponParam.IconIndex.BAZOOKA:
				_type.spriteName = "weapon_ctgl_bzk";
				break;
			case WeaponParam.IconIndex.MISSILE:
				_type.spriteName = "weapon_ctgl_msl";
				break;
			case WeaponParam.IconIndex.TRAP_BOMB:
				_type.spriteName = "weapon_ctgl_bom";
				break;
			case WeaponParam.IconIndex.TRAP_BIND:
				_type.spriteName = "weapon_ctgl_bnd";
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns true once the tracked touch is gone, either removed or no longer pressed. It then
	/// releases the touch and clears m_input so the caller registers a fresh one on its next call.
	/// While the touch is held, m_touchTimer keeps counting.
	/// </summary>
	private bool TouchReleaseCheck() {
		m_touchTimer += m_playerController.deltaTime;  //tutotialの進行状況により同期処理を変化させる必要があるのでゲームタイムではなくチュートリアル用のデルタタイムを使う
		
		bool touchLost = false;
		if( m_input.isRemoved ) {
			touchLost = true;
		}
		bool isTouch;
		InputTouchProxy.instance.GetTouchWithResource( m_input, out isTouch );
		if( !isTouch ) {
			touchLost = true;
		}
		if( touchLost ) {
			m_input.Release();
			m_input = null;
		}
		return touchLost;
	}
	
	private void UpdateInitDisp() {
		SetVisible( false );
	}
	
	private void UpdateInit() {
		if( needEndSoon ) {
			return;
		}
		
		// Runs on the first call, and on the call after a release: it registers the circle touch
		// and starts timing from zero.
		if( m_input == null ) {
			m_input = InputTouchProxy.instance.RegistCircleTouchFinger( m_vsSelectButton, m_vsMoveButtonSize, "weaponChange" );
			
			m_touchTimer = 0.0f;
		}
		else {
			if( TouchReleaseCheck() ) {
				// A hold longer than the push time is released without changing state, and the
				// button is registered again on the next call.
				if( m_touchTimer <= InputTouchProxy.pushTime ) {
					//離したらスタート
					m_state = State.MainStart;
					m_touchTimer = 0.0f;
				}
			}
		}
	}
	
	private void UpdateMainStartDisp() {
	}
	
	private void UpdateMainDisp() {
		// Rebuilding the slot sprites every frame while in Main keeps them in step with the weapon
		// list.
		InitSprite();
		SetVisible( true );
	}
	
	/// <summary>
	/// MainStart lasts a single call of UpdateChange before Main takes over.
	/// </summary>
	private void UpdateMainStart() {
		m_state = State.Main;
	}
	
	private void UpdateMain() {
		if( m_input == null ) {
			m_input = InputTouchProxy.instance.RegistCircleTouchFinger( m_vsSelectButton, m_vsMoveButtonSize, "weaponChange" );
			m_touchTimer = 0.0f;
		}
		else {
			if( TouchReleaseCheck() ) {
				if( m_touchTimer <= InputTouchProxy.pushTime ) {
					//離したら何事もなく解除
					m_state = State.Init;
					m_touchTimer = 0.0f;
					return;
				}
			}
		}
		
		if( needEndSoon ) {
			m_state = State.Init;
			return;
		}
		
		if( m_inputWeapon == null ) {
			m_touchWeaponTimer = 0.0f;
			// Tries each slot rectangle in order and keeps the first registration that succeeds,
			// with m_pushSlot recording its slot. The converted button size is halved on both axes
			// before it is passed.
			for( int i = 0; i < 4; i++ ) {
				Vector2 vsButton = InputTouchProxy.instance.ConvertSpriteToVirtualScreen( m_spriteWeaponChangeButton[i] );
				float vsx = InputTouchProxy.instance.ConvertSpriteSizeToVirtualScreenSize( m_spriteWeaponChangeButtonSize ) * 0.5f;
				float vsy = InputTouchProxy.instance.ConvertSpriteSizeToVirtualScreenSize( m_spriteWeaponChangeButtonSize ) * 0.5f;
				m_inputWeapon = InputTouchProxy.instance.RegistRectTouchFinger( vsButton, new Vector2( vsx, vsy ), "weaponChange" );
				if( m_inputWeapon != null ) {
					m_pushSlot = i;
					break;
				}
			}
		}
		else {
			m_touchWeaponTimer += m_playerController.deltaTime;
			bool lost = false;
			if( m_inputWeapon.isRemoved ) {
				lost = true;
			}
			else {
				bool isTouch;
				InputTouchProxy.instance.GetTouchWithResource( m_inputWeapon, out isTouch );
				if( !isTouch ) {
					lost = true;
				}
			}
			
			// As with the select button, a slot counts only as a tap released within the push
			// time. A longer hold just frees the touch, and a slot is registered again on the next
			// call.
			if( lost ) {
				m_inputWeapon.Release();
				m_inputWeapon = null;
				if( m_touchWeaponTimer <= InputTouchProxy.pushTime ) {
					m_selectSlot = m_pushSlot;
					m_state = State.Init;
				}
			}
		}
	}
}
