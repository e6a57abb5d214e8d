using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player prefabs PlayerInitializer instantiates in a mission map: the player base, the local player's HUD and
/// camera, and the remote players' CommController, each with the inspector fields and named children their own
/// code looks up or dereferences.
/// </summary>
public static partial class SceneBuilders
{
	/// <summary>Bone paths PlayerControl and the weapon manager look up under the model's Animation.</summary>
	static readonly string[] PLAYER_MODEL_NODES = {
		"n_under/kosi_position/n_upper/nc_b_hara/nc_b_mune/n_boost_l",
		"n_under/kosi_position/n_upper/nc_b_hara/nc_b_mune/n_boost_r",
		"n_under/nc_b_kosi",
		"n_under/kosi_position/n_upper/nc_b_hara/nc_b_mune/nc_b_L_sakotu/nc_b_L_ude01/nc_b_L_ude02/nc_b_L_te",
		"n_under/kosi_position/n_upper/nc_b_hara/nc_b_mune/nc_b_R_sakotu/nc_b_R_ude01/nc_b_R_ude02/nc_b_R_te/nc_b_weapon",
	};

	/// <summary>Layer of the player's hit body (ShotBullet HIT_MASK_TARGET_PLAYER).</summary>
	const int PLAYER_HIT_LAYER = 15;

	/// <summary>
	/// A child of a prefab: outside the scene like its parent (no callbacks until it is instantiated).
	/// </summary>
	public static GameObject PrefabNode( string _name, GameObject _parent, params Type[] _components )
	{
		GameObject obj = EngineLoop.CreatePrefab( _name, _components );
		obj.transform.parent = _parent.transform;
		return obj;
	}

	static T PrefabPart<T>( string _name, GameObject _parent ) where T : Component
	{
		return PrefabNode( _name, _parent, typeof( T ) ).GetComponent<T>();
	}

	/// <summary>
	/// PlayerBase: the player (CharacterController, PlayerControl, its weapon manager, life, hit, lock-on, over
	/// boost, danger catch, item catch, name plate, shadow, avatar prefab) and the camera target beside it.
	/// _baseParam: the prefab's PlayerBaseParam values.
	/// </summary>
	public static GameObject PlayerBasePrefab( PlayerBaseParam _baseParam )
	{
		GameObject playerBase = EngineLoop.CreatePrefab( "PlayerBase" );
		GameObject obj = PrefabNode( "Player", playerBase, typeof( CharacterController ), typeof( PlayerControl ),
			typeof( PlayerWeaponManager ), typeof( LockOnOwner ), typeof( PlayerLockOn ), typeof( PlayerOverBoost ) );
		PrefabNode( "CameraTarget", playerBase, typeof( CameraTargetPlayer ) );
		PlayerControl control = obj.GetComponent<PlayerControl>();
		control.m_transForm = obj.transform;
		control.m_characterController = obj.GetComponent<CharacterController>();
		control.m_weaponManager = obj.GetComponent<PlayerWeaponManager>();
		control.m_owner = obj.GetComponent<LockOnOwner>();
		control.m_lockOn = obj.GetComponent<PlayerLockOn>();
		control.m_playerOverBoost = obj.GetComponent<PlayerOverBoost>();
		control.m_baseParam = _baseParam;
		for ( int i = 0; i < control.m_avatarParam.Length; ++i ) {
			control.m_avatarParam[i] = new PlayerParam();
		}
		// the body boss bullets and attack colliders hit: layer 15 (ShotBullet's target player mask), tag PlayerHit
		// (BossColliderHit), handing the hit to the player
		control.m_damageHit = PrefabPart<PlayerHit>( "Hit", obj );
		control.m_damageHit.m_playerInfo = control;
		control.m_damageHit.gameObject.layer = PLAYER_HIT_LAYER;
		control.m_damageHit.gameObject.tag = "PlayerHit";
		SphereCollider body = control.m_damageHit.gameObject.AddComponent<SphereCollider>();
		body.center = new Vector3( 0f, 80f, 0f );
		body.radius = 90f;
		// the fire point effect of the Jaganote's charge laser
		control.m_chargeLaserStartEffectPrefab = EngineLoop.CreatePrefab( "ChargeLaserStart" );
		PrefabNode( "Life", obj, typeof( PlayerLife ) );
		PrefabNode( "DangerCatch", obj, typeof( PlayerDangerCatch ) );
		// the catch area of the boss items (a trigger whose radius PlayerControl sets from the job's item area)
		PrefabNode( "ItemCatch", obj, typeof( SphereCollider ), typeof( BossItemCatch ) ).GetComponent<SphereCollider>().isTrigger = true;
		PrefabNode( "OverBoostEffect", obj, typeof( PlayerOverBoostEffect ) );
		GameObject plate = PrefabNode( "NamePlatePosition", obj, typeof( GUIPlayerNamePlate ) );
		plate.GetComponent<GUIPlayerNamePlate>().m_target = control;
		GameObject font = PrefabNode( "font", plate, typeof( TextMesh ), typeof( MeshRenderer ), typeof( SystemFontTexture ), typeof( SystemFont ) );
		font.GetComponent<SystemFont>().m_fontTexture = font.GetComponent<SystemFontTexture>();
		font.GetComponent<SystemFont>().m_text = string.Empty;
		// four weapon slots (PlayerWeaponManager fills them from the character's weapons)
		PlayerWeaponManager weapons = control.m_weaponManager;
		for ( int i = 0; i < PlayerWeaponManager.WEAPON_MAX; ++i ) {
			weapons.m_weapon[i] = PrefabPart<PlayerWeapon>( "Weapon" + i, obj );
			weapons.m_weapon[i].m_owner = obj;
			weapons.m_weaponModel[i] = PrefabPart<PlayerWeaponModel>( "WeaponModel" + i, obj );
			weapons.m_weaponSetting[i] = new PlayerWeaponSetting();
		}

		control.m_shadow = PrefabNode( "Shadow", obj );
		CameraLockObject lockTarget = PrefabPart<CameraLockObject>( "LockTarget", obj );
		lockTarget.m_type = CameraLockObject.Type.Player;
		control.m_myLockTarget = lockTarget.gameObject;

		// the avatar: PlayerAvatar with the model's Animation and its bones
		GameObject avatar = EngineLoop.CreatePrefab( "Avatar", typeof( PlayerAvatar ) );
		GameObject model = PrefabNode( "Model", avatar, typeof( Animation ) );
		foreach ( string path in PLAYER_MODEL_NODES ) {
			GameObject node = model;
			foreach ( string name in path.Split( '/' ) ) {
				Transform child = node.transform.FindChild( name );
				node = child != null ? child.gameObject : PrefabNode( name, node );
			}
		}
		// the trap setting motion of the trap weapons (motion type MOTION_TRAP, clip names headed "trap"; PlayerTrapSet
		// plays it over the job's trap set time)
		foreach ( PlayerAnimationControl.AnimationType type in PLAYER_TRAP_SET_CLIPS.Keys ) {
			string name = PlayerAnimationControl.GetAnimationAllBodyName( type, "trap" );
			model.GetComponent<Animation>().AddClip( new AnimationClip( name, PLAYER_TRAP_SET_CLIPS[type] ), name );
		}
		control.m_avatarPrefab = avatar;
		control.m_baseModelPrefab = EngineLoop.CreatePrefab( "BaseModel" );
		return playerBase;
	}

	/// <summary>Radius of each job's boss item catch area.</summary>
	const float PLAYER_ITEM_AREA = 150f;
	/// <summary>The view cameras' distance behind the player and the default camera's height over it.</summary>
	const float CAMERA_DISTANCE = 400f;
	const float CAMERA_OFFSET_Y = 150f;
	/// <summary>Move speed and step distance of a job by its Move rank (PlayerBaseParam.GetJobAbility, A..D).</summary>
	static readonly float[] PLAYER_MOVE_BY_RANK = { 360f, 300f, 270f, 240f };
	/// <summary>Gauge a job's step uses by its Action rank (A..D).</summary>
	static readonly float[] PLAYER_STEP_RATE_BY_RANK = { 0.2f, 0.25f, 0.3f, 0.35f };
	/// <summary>
	/// Seconds a job takes to set a trap by its Trap rank (A..D, and None: the Jaganote, which can't, keeps
	/// PlayerBaseParam's time for no job).
	/// </summary>
	static readonly float[] PLAYER_TRAP_SET_TIME_BY_RANK = { 2f, 2.5f, 3f, 3.5f, 3f };
	/// <summary>
	/// Lengths (seconds) of the trap setting clips: crouching, the hands on the ground (the trap is set at its end),
	/// standing up. PlayerTrapSet plays them at the speed that fits them into the job's trap set time.
	/// </summary>
	static readonly Dictionary<PlayerAnimationControl.AnimationType, float> PLAYER_TRAP_SET_CLIPS = new Dictionary<PlayerAnimationControl.AnimationType, float> {
		{ PlayerAnimationControl.AnimationType.TrapSetStart, 0.5f },
		{ PlayerAnimationControl.AnimationType.TrapSetLoop, 1f },
		{ PlayerAnimationControl.AnimationType.TrapSetEnd, 0.5f },
	};

	/// <summary>
	/// The player prefab's PlayerBaseParam as the maps use it (life, heal, over boost, and each job's life rate,
	/// natural heal, move speed, step distance, step gauge rate and trap set time, graded by the job's ranks).
	/// </summary>
	public static PlayerBaseParam PlayerBaseParamDefault()
	{
		PlayerBaseParam param = new PlayerBaseParam();
		param.m_lifeBase = 1000f;
		param.m_itemElementAreaVanguard = param.m_itemElementAreaJaganote = param.m_itemElementAreaScout = param.m_itemElementAreaStrider = PLAYER_ITEM_AREA;
		param.m_lifeRate = 1f;
		param.m_lifeRateVanguard = param.m_lifeRateJaganote = param.m_lifeRateScout = param.m_lifeRateStrider = 1f;
		param.m_healBase = 10f;
		// each job's natural heal: from 5 s after a hit, at the heal rate 1 (PlayerBaseParam's values for no job)
		param.m_healStartVanguard = param.m_healStartJaganote = param.m_healStartScout = param.m_healStartStrider = 5f;
		param.m_healRateVanguard = param.m_healRateJaganote = param.m_healRateScout = param.m_healRateStrider = 1f;
		param.m_healDevide = 1f;
		param.m_healIntervalSecond = 1f;
		param.m_actionHealStartTime = 0f;
		param.m_actionHealBase = 0.5f;
		param.m_actionHealRate = 0f;
		param.m_overBoostBase = 3f;
		param.m_overBoostRate = 1f;
		param.m_moveSpeedVanguard = param.m_stepMoveDistanceVanguard = PlayerMove( PlayerBaseParam.Job.Vanguard );
		param.m_moveSpeedJaganote = param.m_stepMoveDistanceJaganote = PlayerMove( PlayerBaseParam.Job.Jaganote );
		param.m_moveSpeedScout = param.m_stepMoveDistanceScout = PlayerMove( PlayerBaseParam.Job.Scout );
		param.m_moveSpeedStrider = param.m_stepMoveDistanceStrider = PlayerMove( PlayerBaseParam.Job.Strider );
		param.m_stepActionRateVanguard = PlayerStepRate( PlayerBaseParam.Job.Vanguard );
		param.m_stepActionRateJaganote = PlayerStepRate( PlayerBaseParam.Job.Jaganote );
		param.m_stepActionRateScout = PlayerStepRate( PlayerBaseParam.Job.Scout );
		param.m_stepActionRateStrider = PlayerStepRate( PlayerBaseParam.Job.Strider );
		param.m_trapTimeAreaVanguard = PlayerTrapSetTime( PlayerBaseParam.Job.Vanguard );
		param.m_trapTimeAreaJaganote = PlayerTrapSetTime( PlayerBaseParam.Job.Jaganote );
		param.m_trapTimeAreaScout = PlayerTrapSetTime( PlayerBaseParam.Job.Scout );
		param.m_trapTimeAreaStrider = PlayerTrapSetTime( PlayerBaseParam.Job.Strider );
		param.m_stepTimeBase = 0.5f;
		param.m_stepTimeMin = 0.2f;
		param.m_overBoostMoveRateBase = 1.5f;
		param.m_overBoostMoveRateMax = 2f;
		param.m_attackAnimRotMax = 30f;
		param.m_attackAnimRotLockMax = 30f;
		return param;
	}

	static float PlayerMove( PlayerBaseParam.Job _job )
	{
		return PLAYER_MOVE_BY_RANK[(int)PlayerBaseParam.GetJobAbility( _job, PlayerBaseParam.JobAbility.Move )];
	}

	static float PlayerStepRate( PlayerBaseParam.Job _job )
	{
		return PLAYER_STEP_RATE_BY_RANK[(int)PlayerBaseParam.GetJobAbility( _job, PlayerBaseParam.JobAbility.Action )];
	}

	static float PlayerTrapSetTime( PlayerBaseParam.Job _job )
	{
		return PLAYER_TRAP_SET_TIME_BY_RANK[(int)PlayerBaseParam.GetJobAbility( _job, PlayerBaseParam.JobAbility.Trap )];
	}

	/// <summary>Radius of a trap's blast: the sphere round where it is set whose colliders its run hits.</summary>
	const float TRAP_RADIUS = 200f;
	/// <summary>Layer of a trap's blast, which (in the project's layer collision matrix) meets only the enemies' hit bodies.</summary>
	const int TRAP_HIT_LAYER = 23;

	/// <summary>
	/// The trap the trap weapons set (their bullet prefab, WeaponParamCollection bullet type 2): Trap, with the
	/// trigger sphere (TrapHit) that gathers what is in its blast.
	/// </summary>
	public static GameObject TrapPrefab()
	{
		GameObject trap = EngineLoop.CreatePrefab( "Trap", typeof( Trap ) );
		GameObject hit = PrefabNode( "TrapHit", trap, typeof( SphereCollider ), typeof( TrapHit ) );
		hit.GetComponent<SphereCollider>().isTrigger = true;
		hit.GetComponent<SphereCollider>().radius = TRAP_RADIUS;
		hit.layer = TRAP_HIT_LAYER;
		for ( int layer = 0; layer < 32; ++layer ) {
			Physics.IgnoreLayerCollision( TRAP_HIT_LAYER, layer, layer != UnityLayer.LAYER_NO_ENEMY_HIT );
		}
		trap.GetComponent<Trap>().m_hitObject = hit;
		return trap;
	}

	/// <summary>
	/// LocalPlayerOnly: the HUD (GUIPlayerController with its lock-on cursors, weapon change and over-boost
	/// display) and the camera (CameraControl with its default, lock-on, boss-destroy and effect cameras and shake).
	/// </summary>
	public static GameObject LocalPlayerOnlyPrefab()
	{
		GameObject localOnly = EngineLoop.CreatePrefab( "LocalPlayerOnly" );

		GameObject hud = PrefabNode( "GUIPlayerController", localOnly, typeof( GUIPlayerController ) );
		GUIPlayerController controller = hud.GetComponent<GUIPlayerController>();
		controller.m_guiCamera = PrefabPart<Camera>( "GUICamera", hud );
		controller.m_lockOnSpriteLockWait = PrefabPart<UISprite>( "LockWait", hud );
		controller.m_lockOnSpriteGroup = new UISprite[] { PrefabPart<UISprite>( "LockInner", hud ) };
		controller.m_lockOnSpriteOuterGroup = new UISprite[] { PrefabPart<UISprite>( "LockOuter", hud ) };
		controller.m_lockInnerSpriteName = new string[] { "lock_in_0", "lock_in_1", "lock_in_2" };
		controller.m_lockOuterSpriteName = new string[] { "lock_out_0", "lock_out_1", "lock_out_2" };
		GUIOverBoostActive overBoost = PrefabPart<GUIOverBoostActive>( "OverBoostActive", hud );
		overBoost.m_spriteBase = PrefabPart<UISprite>( "Base", overBoost.gameObject );
		overBoost.m_spriteGauge = PrefabPart<UISprite>( "Gauge", overBoost.gameObject );
		overBoost.m_spriteNumber_100 = PrefabPart<UISprite>( "Number100", overBoost.gameObject );
		overBoost.m_spriteNumber_10 = PrefabPart<UISprite>( "Number10", overBoost.gameObject );
		overBoost.m_spriteNumber_1 = PrefabPart<UISprite>( "Number1", overBoost.gameObject );
		GUIPlayerWeaponChange weaponChange = PrefabPart<GUIPlayerWeaponChange>( "WeaponChange", hud );
		weaponChange.m_currentWeaponIcon = PrefabPart<UISprite>( "CurrentWeapon", weaponChange.gameObject );
		weaponChange.m_weaponSelectButton = PrefabPart<UISprite>( "SelectButton", weaponChange.gameObject );
		weaponChange.m_windowBase = PrefabPart<UISprite>( "WindowBase", weaponChange.gameObject );
		for ( int i = 0; i < weaponChange.m_weaponIcon.Length; ++i ) {
			weaponChange.m_weaponIcon[i] = PrefabPart<UISprite>( "WeaponIcon" + i, weaponChange.gameObject );
			weaponChange.m_weaponKind[i] = PrefabPart<UISprite>( "WeaponKind" + i, weaponChange.gameObject );
			weaponChange.m_weaponAmmoBase[i] = PrefabPart<UISprite>( "WeaponAmmoBase" + i, weaponChange.gameObject );
		}

		GameObject camera = PrefabNode( "CameraControl", localOnly, typeof( CameraControl ) );
		CameraControl control = camera.GetComponent<CameraControl>();
		control.m_camera = PrefabPart<Camera>( "Camera", camera );
		control.m_cameraDefault = PrefabPart<CameraDefault>( "CameraDefault", camera );
		control.m_cameraDefault.m_camera = PrefabPart<Camera>( "Camera", control.m_cameraDefault.gameObject );
		// behind and above the player's body (radius 90, in the maps' centimetres), not inside it
		control.m_cameraDefault.m_distance = CAMERA_DISTANCE;
		control.m_cameraDefault.m_cameraOffsetY = CAMERA_OFFSET_Y;
		control.m_cameraLockOn = PrefabPart<CameraLockOn>( "CameraLockOn", camera );
		control.m_cameraLockOn.m_camera = PrefabPart<Camera>( "Camera", control.m_cameraLockOn.gameObject );
		control.m_cameraLockOn.m_distance = CAMERA_DISTANCE;
		control.m_cameraBossDestroy = PrefabPart<CameraBossDestroy>( "CameraBossDestroy", camera );
		PrefabPart<Camera>( "Camera", control.m_cameraBossDestroy.gameObject );
		// the camera move it plays round the shot-down boss (an animated object)
		control.m_cameraBossDestroy.m_moveObject = EngineLoop.CreatePrefab( "CameraBossDestroyMove", typeof( Animation ) );
		control.m_effectCamera = PrefabPart<EffectCameraControl>( "EffectCamera", camera );
		PrefabPart<Camera>( "Camera", control.m_effectCamera.gameObject );
		PrefabNode( "CameraShake", camera, typeof( CameraShake ) );
		PlayerHudControls( controller );
		return localOnly;
	}

	/// <summary>Icon textures of the item pad: one per icon index the consumables of ItemListParamCollection name.</summary>
	const int HUD_PAD_ICON_TEXTURES = 13;

	/// <summary>
	/// The HUD's touch parts GUIPlayerController's Awake/Start look up, placed on the 960 x 640 sprite screen (origin
	/// in the middle): the mission start animation that hands over control, the move stick (lower left), the
	/// attack panel (lower right), the jump panel (right; a slide up from it is the over boost), the reload and item
	/// buttons, the weapon change window (top right), the escape button (top left), the item pad and the alert.
	/// </summary>
	static void PlayerHudControls( GUIPlayerController _controller )
	{
		GameObject hud = _controller.gameObject;
		_controller.m_spriteMoveStickPosition = new Vector3( -340f, -180f, 0f );
		_controller.m_spriteAttackPanelPosition = new Vector3( 320f, -170f, 0f );
		_controller.m_spriteJumpPanelCenterPosition = new Vector3( 410f, 40f, 0f );
		_controller.m_overBoostGoal = new Vector2( 410f, 240f );
		_controller.m_spriteReloadPosition = new Vector3( 180f, -270f, 0f );
		_controller.m_reloadCircleSize = 30f;
		_controller.m_spriteItemUseButtonPosition = new Vector3( -420f, 60f, 0f );

		GUIMissionStartMove startMove = PrefabPart<GUIMissionStartMove>( "MissionStartMove", hud );
		startMove.m_parent = _controller;
		startMove.m_animationGroupRoot = PrefabNode( "Animations", startMove.gameObject );
		PrefabPart<SpriteAnimation>( "MissionStart", startMove.m_animationGroupRoot ).m_time = 1.5f;

		GUIPlayerMoveStick stick = PrefabPart<GUIPlayerMoveStick>( "MoveStick", hud );
		stick.m_sprite = PrefabPart<UISprite>( "Stick", stick.gameObject );
		stick.m_spriteMoveRange = 30f;

		GUIPlayerWeaponChange weaponChange = hud.GetComponentInChildren<GUIPlayerWeaponChange>();
		weaponChange.m_spriteWeaponSelectButtonPosition = new Vector3( 300f, 270f, 0f );
		weaponChange.m_buttonSize = 40f;
		weaponChange.m_spriteWeaponChangeButtonSize = 80f;
		for ( int i = 0; i < weaponChange.m_spriteWeaponChangeButton.Length; ++i ) {
			weaponChange.m_spriteWeaponChangeButton[i] = new Vector3( 30f + i * 90f, 170f, 0f );
		}

		GUIPlayerEscapeButton escape = PrefabPart<GUIPlayerEscapeButton>( "EscapeButton", hud );
		escape.m_messageBoxPrefab = StartMessageWindowNGUIPrefab().GetComponent<MessageWindowNGUI>();
		escape.m_sprieEscapePosition = new Vector3( -430f, 280f, 0f );
		escape.m_escapeButtonSize = 30f;

		GUICockpitAlert alert = PrefabPart<GUICockpitAlert>( "CockpitAlert", hud );
		alert.m_spriteTimeLost = PrefabPart<UISprite>( "TimeLost", alert.gameObject );
		alert.m_spriteReload = PrefabPart<UISprite>( "Reload", alert.gameObject );

		PlayerHudItemPad( hud );
	}

	/// <summary>
	/// The item pad: its textures, the sprite prefab of its icons and counts, one icon per palette slot in a row
	/// under the use area (GUIItemPad fixes the pad's and the use area's rectangles), the count digits' texture cells
	/// (0..9) and the item's detail text.
	/// </summary>
	static void PlayerHudItemPad( GameObject _hud )
	{
		GUIItemPad pad = PrefabPart<GUIItemPad>( "ItemPad", _hud );
		GameObject obj = pad.gameObject;
		pad.m_textureIcon = new SpriteManager[HUD_PAD_ICON_TEXTURES];
		for ( int i = 0; i < pad.m_textureIcon.Length; ++i ) {
			pad.m_textureIcon[i] = PrefabPart<SpriteManager>( "TextureIcon" + i, obj );
		}
		pad.m_textureBase = PrefabPart<SpriteManager>( "TextureBase", obj );
		pad.m_texturePalette01 = PrefabPart<SpriteManager>( "TexturePalette01", obj );
		pad.m_textureItemCount = PrefabPart<SpriteManager>( "TextureItemCount", obj );
		pad.m_spriteUseArea = new SpriteObject[] { PrefabPart<SpriteObject>( "UseArea", obj ) };
		pad.m_spritePrefab = EngineLoop.CreatePrefab( "ItemSprite", typeof( SpriteObject ) );
		int slots = PlayerItemPalette.MAX;
		pad.m_iconSpritePosCenter = new Vector2[slots];
		pad.m_countSpritePosition = new Vector2[slots];
		for ( int i = 0; i < slots; ++i ) {
			pad.m_iconSpritePosCenter[i] = new Vector2( -150f + i * 90f, -60f );
			pad.m_countSpritePosition[i] = new Vector2( -130f + i * 90f, -90f );
		}
		pad.m_iconSpriteTextureLeftUp = new Vector2[] { Vector2.zero };
		pad.m_iconSpriteSize = new Vector2( 64f, 64f );
		pad.m_countSpriteTextureLeftUp = new Vector2[10];
		for ( int i = 0; i < pad.m_countSpriteTextureLeftUp.Length; ++i ) {
			pad.m_countSpriteTextureLeftUp[i] = new Vector2( i * 16f, 0f );
		}
		pad.m_countSpriteSize = new Vector2( 16f, 16f );
		pad.m_apperOffset = new Vector2( 0f, -300f );
		pad.m_textMesh = PrefabNode( "DetailText", obj, typeof( TextMesh ), typeof( MeshRenderer ) ).GetComponent<TextMesh>();
	}

	/// <summary>
	/// CommController: a remote player's controller (its player is handed over by PlayerInitializer).
	/// </summary>
	public static GameObject CommControllerPrefab()
	{
		return EngineLoop.CreatePrefab( "CommController", typeof( CommController ) );
	}
}
