using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builders of the screens around a mission: mission select, mission room, loading, empty load scene, result,
/// tutorial list and tutorial missions, the mission maps, ranking and server error.
/// </summary>
public static partial class SceneBuilders
{
	/// <summary>
	/// Map scene names (SceneManager.CreateMission) and tutorial scene names (SceneManager.CreateTutorial).
	/// </summary>
	static readonly string[] FLOW_MISSION_LEVELS = {
		"map001_dome_gorilla", "map005_desert", "map001_dome_tiger", "map002_savanna_lizard",
		"map003_mountain_eagle", "map007_cave_lizard", "map005_desert_dino", "map003_ruincity_bee",
	};
	const int FLOW_TUTORIAL_COUNT = 6;

	/// <summary>
	/// Mission buttons per operation in the create-room window (MissionList has at most this many per operation).
	/// </summary>
	const int FLOW_MISSIONS_PER_OPERATION = 3;

	/// <summary>
	/// The result scene's full attack score (its inspector value, as the time, speed and skill scores' 2,500,000).
	/// </summary>
	const int FLOW_SCORE_ATTACK_FULL = 2500000;

	/// <summary>
	/// Extra setup per map scene name, run on the scene root before it is activated (boss objects of that map).
	/// </summary>
	public static readonly Dictionary<string, Action<GameObject>> MissionSetups = new Dictionary<string, Action<GameObject>>();

	static void RegisterFlow()
	{
		EngineLoop.RegisterLevel( "missionSelect", BuildMissionSelect );
		EngineLoop.RegisterLevel( "missionRoom", BuildMissionRoom );
		EngineLoop.RegisterLevel( "missionLoading", BuildMissionLoading );
		EngineLoop.RegisterLevel( "emptyLoadScene", BuildEmptyLoadScene );
		EngineLoop.RegisterLevel( "menuMissionResult", BuildMissionResult );
		EngineLoop.RegisterLevel( "tutorial_list", BuildTutorialList );
		EngineLoop.RegisterLevel( "ranking", BuildRanking );
		EngineLoop.RegisterLevel( "serverError", BuildServerError );
		foreach ( string level in FLOW_MISSION_LEVELS ) {
			string name = level;
			EngineLoop.RegisterLevel( name, () => BuildMission( name, false, null ) );
		}
		for ( int i = 1; i <= FLOW_TUTORIAL_COUNT; ++i ) {
			string name = "tutorial_00" + i;
			EngineLoop.RegisterLevel( name, () => BuildMission( name, true, null ) );
		}
	}

	//------------------------------------------------------------------
	// placeholders
	//------------------------------------------------------------------

	/// <summary>
	/// Fills the named inspector fields of _owner with blank children carrying the field's component type.
	/// "m_name[4]" fills an array of 4.
	/// </summary>
	static void FlowPlace( Component _owner, params string[] _fields )
	{
		foreach ( string spec in _fields ) {
			string name = spec;
			int count = -1;
			int bracket = spec.IndexOf( '[' );
			if ( bracket >= 0 ) {
				name = spec.Substring( 0, bracket );
				count = int.Parse( spec.Substring( bracket + 1, spec.Length - bracket - 2 ) );
			}
			FieldInfo field = FlowField( _owner.GetType(), name );
			if ( count < 0 ) {
				field.SetValue( _owner, FlowPlaceholder( name, _owner.gameObject, field.FieldType ) );
			} else {
				Type element = field.FieldType.GetElementType();
				Array array = Array.CreateInstance( element, count );
				for ( int i = 0; i < count; ++i ) {
					array.SetValue( FlowPlaceholder( name + i, _owner.gameObject, element ), i );
				}
				field.SetValue( _owner, array );
			}
		}
	}

	static FieldInfo FlowField( Type _type, string _name )
	{
		for ( Type t = _type; t != null; t = t.BaseType ) {
			FieldInfo field = t.GetField( _name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
			if ( field != null ) {
				return field;
			}
		}
		throw new MissingFieldException( _type.Name, _name );
	}

	static object FlowPlaceholder( string _name, GameObject _parent, Type _type )
	{
		if ( _type == typeof( GameObject ) ) {
			return Node( _name, _parent );
		}
		if ( _type == typeof( MenuDragButton ) ) {
			return StartButton( _name, _parent );
		}
		if ( _type == typeof( SystemFont ) ) {
			return StartFont( _name, _parent );
		}
		return Node( _name, _parent, _type ).GetComponent( _type );
	}

	/// <summary>
	/// A blank prefab carrying _type, returned as that component.
	/// </summary>
	static T FlowPrefab<T>( string _name ) where T : Component
	{
		return EngineLoop.CreatePrefab( _name, typeof( T ) ).GetComponent<T>();
	}

	/// <summary>
	/// A MenuScrollBar with the children its Awake looks up.
	/// </summary>
	static MenuScrollBar FlowScrollBar( string _name, GameObject _parent )
	{
		GameObject bar = Node( _name, _parent );
		MenuDragButton button = StartButton( "ScrollButton", bar );
		// the area the scroll button drags in (screen pixels): scrollRate is its position in it
		button.m_enableMoveRect = true;
		button.m_moveRect = new Rect( 0f, 0f, 16f, 256f );
		Node( "SpriteScrollBar", bar, typeof( SpriteObject ) );
		return bar.AddComponent<MenuScrollBar>();
	}

	/// <summary>
	/// The boss model viewer of the room windows, with no models to load.
	/// </summary>
	static MissionSelectBossModel FlowBossModel( GameObject _parent )
	{
		MissionSelectBossModel model = Node( "BossModel", _parent, typeof( MissionSelectBossModel ) ).GetComponent<MissionSelectBossModel>();
		model.m_bossCreateBundle = new AssetBundleCreate[0];
		model.m_bossCreatePrefab = new ResourceCreate[0];
		model.m_animationName = new string[0];
		return model;
	}

	//------------------------------------------------------------------
	// scenes
	//------------------------------------------------------------------

	/// <summary>
	/// missionSelect: MissionSelectScene with its roomSelect / RoomJoin / RoomCreate children, and the RoomList.
	/// </summary>
	static void BuildMissionSelect()
	{
		Node( "RoomList", null, typeof( RoomList ) ).active = true;

		GameObject root = Node( "MissionSelectScene", null, typeof( MissionSelectScene ) );
		MissionSelectScene scene = root.GetComponent<MissionSelectScene>();
		scene.m_messageWindowPrefab = StartMessageWindowPrefab();
		FlowPlace( scene, "m_allScreenButton" );

		MissionRoomSelect select = Node( "roomSelect", root, typeof( MissionRoomSelect ) ).GetComponent<MissionRoomSelect>();
		FlowPlace( select, "m_tween" );
		MissionSelectRoomButtonNGUI button = Node( "roomButton", select.gameObject, typeof( MissionSelectRoomButtonNGUI ) ).GetComponent<MissionSelectRoomButtonNGUI>();
		FlowPlace( button, "m_passwordIcon", "m_buttonBase", "m_roomNo_1", "m_roomNo_10", "m_phaseNo_1", "m_phaseNo_10",
			"m_operationNo_1", "m_operationNo_10", "m_operationSubNo_1", "m_operationSubNo_10", "m_ownerName", "m_memberCount" );
		select.m_roomButtonTemplate = button.gameObject;

		MissionRoomJoin join = Node( "RoomJoin", root, typeof( MissionRoomJoin ) ).GetComponent<MissionRoomJoin>();
		FlowPlace( join, "m_achievementManager", "m_bossCamera", "m_roomWindowTween", "m_windowRoot", "m_memberInfoRoot", "m_missionInfoRoot",
			"m_memberName[4]", "m_operationTitle", "m_missionTitle",
			"m_spriteRoom_1", "m_spriteRoom_10", "m_spritePhase_1", "m_spritePhase_10",
			"m_spriteOperation_1", "m_spriteOperation_10", "m_spriteMission_1", "m_spriteMission_10",
			"m_labelTarget", "m_labelStage", "m_labelSubject", "m_labelReward" );
		join.m_bossModel = FlowBossModel( join.gameObject );
		join.m_messageBoxPrefab = StartMessageWindowNGUIPrefab().GetComponent<MessageWindowNGUI>();
		join.m_stringInputPrefab = FlowPrefab<StringInput>( "StringInput" ).gameObject;

		MissionRoomCreate create = Node( "RoomCreate", root, typeof( MissionRoomCreate ) ).GetComponent<MissionRoomCreate>();
		FlowPlace( create, "m_achievementManager", "m_tweenOperationList", "m_rootObjectOperationList",
			"m_tweenDetailSetting", "m_rootObjectDetailSetting", "m_phaseLabel" );
		create.m_messageWindowPrefab = StartMessageWindowPrefab().GetComponent<MessageWindow>();
		GameObject listSet = Node( "ListSet", create.gameObject, typeof( UIDraggablePanel ), typeof( UITweener ) );
		Node( "Button_operation", Node( "list", listSet ) );
		create.m_listSet = listSet;
		MissionSelectOperationButton operation = Node( "operationButton", create.gameObject, typeof( MissionSelectOperationButton ) ).GetComponent<MissionSelectOperationButton>();
		FlowPlace( operation, "m_title", "m_spriteOperationNo_1", "m_spriteOperationNo_10", "m_spriteClearMission[" + FLOW_MISSIONS_PER_OPERATION + "]",
			"m_spriteMissionEnd[" + FLOW_MISSIONS_PER_OPERATION + "]" );
		create.m_operationButtonTemplate = operation;

		MissionSelectWindow window = Node( "MissionSelectWindow", create.gameObject, typeof( MissionSelectWindow ) ).GetComponent<MissionSelectWindow>();
		FlowPlace( window, "m_tween", "m_rootObject", "m_needPassword",
			"m_missionSelectButtonOnRoot[" + FLOW_MISSIONS_PER_OPERATION + "]", "m_missionSelectButtonOffRoot[" + FLOW_MISSIONS_PER_OPERATION + "]",
			"m_roomNo_1", "m_roomNo_10", "m_phaseNo_1", "m_phaseNo_10", "m_operationNo_1", "m_operationNo_10", "m_missionNo_1", "m_missionNo_10",
			"m_labelTarget", "m_labelStage", "m_labelSubject", "m_labelReward", "m_labelOperationTitle", "m_missionInfoRoot" );
		window.m_messageWindowPrefab = StartMessageWindowNGUIPrefab().GetComponent<MessageWindowNGUI>();
		window.m_stringInputPrefab = FlowPrefab<StringInput>( "StringInput" );
		window.m_bossModel = FlowBossModel( window.gameObject );
		create.m_missionSelect = window;

		MissionDetailSettingNGUI detail = Node( "DetailSetting", create.gameObject, typeof( MissionDetailSettingNGUI ) ).GetComponent<MissionDetailSettingNGUI>();
		FlowPlace( detail, "m_fontOperationDetail", "m_fontOperationTitle", "m_spriteRoomNo_1", "m_spriteRoomNo_10",
			"m_spritePhase_1", "m_spritePhase_10", "m_spriteOperationNo_1", "m_spriteOperationNo_10",
			"m_spriteMissionComplete[" + FLOW_MISSIONS_PER_OPERATION + "]", "m_tweenDetail" );
		detail.m_stringInputPrefab = FlowPrefab<StringInput>( "StringInput" ).gameObject;
		detail.m_messageWindowPrefab = StartMessageWindowPrefab().GetComponent<MessageWindow>();
		detail.m_missionSelect = window;
		create.m_detailDialog = detail;

		root.active = true;
	}

	/// <summary>
	/// missionRoom: MissionRoomScene and the DontDestroyOnLoad scene object MissionWaitSessionComm.
	/// </summary>
	static void BuildMissionRoom()
	{
		Node( "MissionWaitSessionComm", null, typeof( MissionWaitSessionComm ) ).active = true;

		GameObject root = Node( "MissionRoomScene", null, typeof( MissionRoomScene ) );
		MissionRoomScene scene = root.GetComponent<MissionRoomScene>();
		scene.m_messageWindowPrefab = StartMessageWindowPrefab().GetComponent<MessageWindow>();
		FlowPlace( scene, "m_charaName[4]", "m_spriteEmpty[4]", "m_spriteStatus[4]" );
		root.active = true;
	}

	/// <summary>
	/// missionLoading: LoadingScene only.
	/// </summary>
	static void BuildMissionLoading()
	{
		Node( "LoadingScene", null, typeof( LoadingScene ) ).active = true;
	}

	/// <summary>
	/// emptyLoadScene: EmptyLoadScene only.
	/// </summary>
	static void BuildEmptyLoadScene()
	{
		Node( "EmptyLoadScene", null, typeof( EmptyLoadScene ) ).active = true;
	}

	/// <summary>
	/// menuMissionResult: ResultScene with its score displays, tweeners and labels, and the ResultComm.
	/// </summary>
	static void BuildMissionResult()
	{
		Node( "ResultComm", null, typeof( ResultComm ) ).active = true;

		GameObject root = Node( "ResultScene", null, typeof( ResultScene ) );
		ResultScene scene = root.GetComponent<ResultScene>();
		scene.m_messageWindowPrefab = StartMessageWindowNGUIPrefab().GetComponent<MessageWindowNGUI>();
		FlowPlace( scene, "m_spriteRank", "m_resultScoreDispTime", "m_resultScoreDispSpeed", "m_resultScoreDispAttack",
			"m_resultScoreDispSkill", "m_resultScoreDispTotal", "m_rankingName[4]",
			"m_scoreTweener", "m_rankingTweener", "m_materialTweener", "m_scoreOtherTweener",
			"m_materialRootObject", "m_missionCompleteTweener", "m_missionCompleteRoot", "m_missionCompleteIE[3]",
			"m_labelGrowthGet", "m_labelGrowthTotal", "m_labelIEGet", "m_labelIETotal",
			"m_spriteTimeMinute_10", "m_spriteTimeMinute_1", "m_spriteTimeSecond_10", "m_spriteTimeSecond_1" );
		foreach ( ResultScoreNGUI score in new ResultScoreNGUI[] { scene.m_resultScoreDispTime, scene.m_resultScoreDispSpeed,
			scene.m_resultScoreDispAttack, scene.m_resultScoreDispSkill, scene.m_resultScoreDispTotal } ) {
			FlowPlace( score, "m_socre[8]" );
		}
		scene.m_scoreAttackFull = FLOW_SCORE_ATTACK_FULL;
		root.active = true;
	}

	/// <summary>
	/// tutorial_list: TutorialSelectScene with its list fonts and buttons and the TutorialDetailWindow.
	/// </summary>
	static void BuildTutorialList()
	{
		GameObject root = Node( "TutorialSelectScene", null );
		for ( int i = 1; i <= 7; ++i ) {
			StartFont( "fontList" + i, root );
			StartButton( "buttonList" + i, root );
		}
		StartButton( "buttonBack", root );

		GameObject window = Node( "TutorialDetailWindow", root );
		Node( "AdvWindowSprite", window, typeof( SpriteObject ) );
		StartFont( "fontDetail", window );
		StartButton( "buttonNext", window );
		for ( int i = 1; i <= 3; ++i ) {
			StartFont( "DetailNextList" + i + "Font", window );
			Node( "DetailNextList" + i + "Sprite", window, typeof( SpriteObject ) );
			StartButton( "DetailNextList" + i + "Button", window );
		}
		TutorialDetailWindow detail = window.AddComponent<TutorialDetailWindow>();
		FlowPlace( detail, "m_spriteGroup", "m_buttonBack" );
		// one text action per line of each tutorial's explanation (MENU text, from TutorialSelectScene's detailStartID
		// up to the next tutorial's)
		detail.m_basic = FlowTutorialText( 5 );
		detail.m_burst = FlowTutorialText( 4 );
		detail.m_charge = FlowTutorialText( 4 );
		detail.m_weaponChange = FlowTutorialText( 3 );
		detail.m_step = FlowTutorialText( 3 );
		detail.m_overBoost = FlowTutorialText( 6 );
		detail.m_job = FlowTutorialText( 1 );
		detail.m_statusUp = FlowTutorialText( 4 );
		detail.m_weaponLevelUP = FlowTutorialText( 1 );
		detail.m_result = FlowTutorialText( 2 );
		detail.m_ranking = FlowTutorialText( 1 );
		detail.m_itemElement = FlowTutorialText( 1 );

		TutorialSelectScene scene = root.AddComponent<TutorialSelectScene>();
		scene.m_scroll = FlowScrollBar( "ScrollBar", root );
		root.active = true;
	}

	static TutorialDetailWindow.DeatilAction[] FlowTutorialText( int _lines )
	{
		TutorialDetailWindow.DeatilAction[] actions = new TutorialDetailWindow.DeatilAction[_lines];
		for ( int i = 0; i < _lines; ++i ) {
			actions[i] = new TutorialDetailWindow.DeatilAction();
			actions[i].detailType = TutorialDetailWindow.DetailType.TEXT;
			actions[i].param1 = i;
		}
		return actions;
	}

	/// <summary>
	/// ranking: RankingScene with its radio groups, scroll bar, job sprites and label prefab, and the RankingComm.
	/// </summary>
	static void BuildRanking()
	{
		Node( "RankingComm", null, typeof( RankingComm ) ).active = true;

		GameObject root = Node( "RankingScene", null );
		GameObject jobSelect = Node( "JobSelect", root );
		GameObject myRank = Node( "MyRankJobDisp", root );
		Node( "spriteBaseAll", myRank, typeof( SpriteObject ) );
		foreach ( string job in new string[] { "All", "Van", "Jag", "Sco", "Str" } ) {
			Node( "spriteTitleJob" + job, jobSelect, typeof( SpriteObject ) );
			Node( "spriteTitleJob" + job, myRank, typeof( SpriteObject ) );
		}
		RankingScene scene = root.AddComponent<RankingScene>();
		scene.m_labelPrefab = FlowPrefab<RankingLabel>( "RankingLabel" );
		FlowPlace( scene.m_labelPrefab, "m_spriteBase", "m_spriteRank", "m_spriteLoading", "m_spriteJob", "m_fontName", "m_fontRank", "m_fontScore" );
		scene.m_messageWindowPrefab = StartMessageWindowPrefab().GetComponent<MessageWindow>();
		scene.m_rankTypeSelect = StartRadio( root );
		scene.m_jobSelect = StartRadio( root );
		scene.m_jobSelectMyRank = StartRadio( root );
		scene.m_scrollBar = FlowScrollBar( "ScrollBar", root );
		FlowPlace( scene, "m_buttonBack" );
		root.active = true;
	}

	/// <summary>
	/// serverError: ServerErrorScene with its MessageWindow prefab.
	/// </summary>
	static void BuildServerError()
	{
		GameObject root = Node( "ServerErrorScene", null, typeof( ServerErrorScene ) );
		root.GetComponent<ServerErrorScene>().m_messageWindowPrefab = StartMessageWindowPrefab().GetComponent<MessageWindow>();
		root.active = true;
	}

	/// <summary>
	/// A mission map or tutorial: MissionScene (with its success / failure factors) and StageStatic, and one
	/// PlayerInitializer per player (the local one, then the others once GameComm reports enough members); a map has
	/// the boss's item drops and the mobs.
	/// _extra (or the MissionSetups entry of the level) adds the map's own objects before the root is activated.
	/// </summary>
	public static void BuildMission( string _level, bool _tutorial, Action<GameObject> _extra )
	{
		GameObject root = Node( "MissionScene", null, typeof( StageStatic ) );
		// the maps' gravity (down, in cm/s^2 as BossMoveControl's), which the falling rocks, rubble and items fall by
		root.GetComponent<StageStatic>().m_gravity = -BossMoveControl.GRAVITY;
		MissionScene scene = root.AddComponent<MissionScene>();
		scene.m_isTutorial = _tutorial;
		scene.m_successFactor1 = new MissionFactor[0];
		scene.m_failedFactor1 = new MissionFactor[0];
		scene.m_failedFactor2 = new MissionFactor[0];
		scene.m_failedFactor3 = new MissionFactor[0];
		if ( !_tutorial ) {
			scene.m_successFactor1 = new MissionFactor[] { Factor( MissionFactor.FactorType.BOSS_DESTROY, 0f ) };
			scene.m_failedFactor1 = new MissionFactor[] { Factor( MissionFactor.FactorType.PLAYER_ALL_DEAD, 0f ) };
			scene.m_failedFactor2 = new MissionFactor[] { Factor( MissionFactor.FactorType.TIME_UP_SECOND, 600f ) };
			BossItemRelease( root );
			MobRespawn( root );
		}

		// the game info the mission sends to the game server (a scene object: MissionScene and BossComm look it up)
		Node( "SendGameInfo", root, typeof( SendGameInfo ) );

		// the weapon table (with the bullet prefabs its Awake hands to the weapon parameters) and the item table the
		// player's weapons, avatar and items read
		WeaponParamCollection weapons = Node( "WeaponParamCollection", null, typeof( WeaponParamCollection ) ).GetComponent<WeaponParamCollection>();
		GameObject bullet = EngineLoop.CreatePrefab( "Bullet", typeof( ShotBullet ) );
		weapons.m_bulletPrefabNormal = bullet;
		weapons.m_bulletPrefabNormal1 = bullet;
		weapons.m_bulletPrefabNormal2 = TrapPrefab();
		weapons.m_bulletPrefabNormal3 = bullet;
		weapons.m_bulletPrefabNormal4 = bullet;
		weapons.m_bulletPrefabNormal5 = bullet;
		weapons.m_bulletPrefabNormal6 = bullet;
		weapons.m_bulletPrefabNormal7 = bullet;
		weapons.gameObject.active = true;
		Node( "ItemParamCollection", null, typeof( ItemParamCollection ) ).active = true;

		// the boss weapons' gun bullets (BossWepParamCollection loads them from Resources) carry their ShotBullet
		foreach ( string name in new string[] { "efe_blt_normal", "Boss002chBullet", "Plasma", "Boss007BlastBlt" } ) {
			GameObject bossBullet = Resources.Load( "Effect/Boss/BossWeapon/Bullet/" + name ) as GameObject;
			if ( bossBullet.GetComponent<ShotBullet>() == null ) {
				bossBullet.AddComponent<ShotBullet>();
			}
		}

		GameObject playerBase = PlayerBasePrefab( PlayerBaseParamDefault() );
		GameObject localOnly = LocalPlayerOnlyPrefab();
		GameObject commController = CommControllerPrefab();
		for ( int i = 0; i < (_tutorial ? 1 : 4); ++i ) {
			PlayerInitializer init = Node( "PlayerInitializer" + i, root, typeof( PlayerInitializer ) ).GetComponent<PlayerInitializer>();
			init.m_isLocal = (i == 0);
			init.m_isTutorial = _tutorial;
			init.m_needMemberCount = i + 1;
			init.m_prefabPlayerBase = playerBase;
			init.m_prefabLocalOnly = localOnly;
			init.m_prefabCommController = commController;
		}
		if ( _tutorial ) {
			FlowTutorial( _level, root );
		}

		Action<GameObject> setup;
		if ( MissionSetups.TryGetValue( _level, out setup ) ) {
			setup( root );
		}
		if ( _extra != null ) {
			_extra( root );
		}
		// the players' start points, where the map put its initializers (PlayerControl.Start moves each player to
		// the one of its comm number)
		PlayerInitializer[] inits = root.GetComponentsInChildren<PlayerInitializer>( true );
		for ( int i = 0; i < inits.Length; ++i ) {
			PlayerStartPosition start = Node( "PlayerStartPosition" + i, root, typeof( PlayerStartPosition ) ).GetComponent<PlayerStartPosition>();
			start.m_commNo = 255 - i;
			start.transform.position = inits[i].transform.position;
			start.transform.rotation = inits[i].transform.rotation;
		}
		root.active = true;
	}

	static MissionFactor Factor( MissionFactor.FactorType _type, float _param )
	{
		MissionFactor factor = new MissionFactor();
		factor.m_factorType = _type;
		factor.m_param1 = _param;
		return factor;
	}

	/// <summary>
	/// Where a tutorial places its targets: ahead of the player's start (the map's origin), low and near enough to stay
	/// in the view of the camera behind the player, out of which the lock-on lets its target go.
	/// </summary>
	static readonly Vector3[] FLOW_TUTORIAL_TARGETS = {
		new Vector3( -70f, 5f, 150f ), new Vector3( 0f, 5f, 150f ), new Vector3( 70f, 5f, 150f ),
	};

	/// <summary>The layer of what the players' bullets hit as enemies (ShotBullet's HIT_MASK_TARGET_ENEMY).</summary>
	const int FLOW_LAYER_TARGET_ENEMY = 16;

	/// <summary>The rifle every tutorial hands the player first (WeaponListParamCollection).</summary>
	const int FLOW_TUTORIAL_RIFLE = 2;

	/// <summary>
	/// A tutorial map's own parts: its end rule, the weapons its PlayerInitializer hands the player (m_tutorialSetting:
	/// body, burst part, charge part per slot), its gauge settings, TutorialTargetManager and the targets,
	/// TutorialFlowWeaponChange in the weapon change tutorial, and TutorialGUI with the sprites of what it teaches.
	/// </summary>
	static void FlowTutorial( string _level, GameObject _root )
	{
		PlayerInitializer init = _root.GetComponentsInChildren<PlayerInitializer>( true )[0];
		Node( "TutorialTargetManager", _root, typeof( TutorialTargetManager ) );
		TutorialGUI gui = Node( "TutorialGUI", _root, typeof( TutorialGUI ) ).GetComponent<TutorialGUI>();
		MissionFactor end = Factor( MissionFactor.FactorType.TUTORIAL_TARGET_BREAK, 0f );
		TutorialTarget.Type type = TutorialTarget.Type.Normal;
		int[][] weapons = { new int[] { FLOW_TUTORIAL_RIFLE, 0, 0 } };
		Vector3[] targets = FLOW_TUTORIAL_TARGETS;
		switch ( _level ) {
		case "tutorial_002":
			// the burst part (ACT2) breaks what the rifle's shots do not
			weapons[0][1] = 102;
			type = TutorialTarget.Type.BurstChargeOnly;
			FlowPlace( gui, "m_burstSprite" );
			break;
		case "tutorial_003":
			// the multi-lock missile charge (ACT3): one charge, one target
			weapons[0][2] = 201;
			type = TutorialTarget.Type.BurstChargeOnly;
			targets = new Vector3[] { FLOW_TUTORIAL_TARGETS[1] };
			FlowPlace( gui, "m_chargeSprite" );
			break;
		case "tutorial_004":
			// the rifle's targets, then (the flow's second phase) targets only the second weapon, the sniper rifle, breaks
			weapons = new int[][] { weapons[0], new int[] { 29, 0, 0 } };
			end = Factor( MissionFactor.FactorType.TUTORIAL_CLEAR, 0f );
			TutorialFlowWeaponChange flow = _root.AddComponent<TutorialFlowWeaponChange>();
			flow.m_initializer = init;
			flow.m_targetPrefab = FlowTutorialTarget( TutorialTarget.Type.Normal, null, Vector3.zero );
			FlowPlace( flow, "m_secondPhasePosition[2]" );
			flow.m_secondPhasePosition[0].transform.position = FLOW_TUTORIAL_TARGETS[0];
			flow.m_secondPhasePosition[1].transform.position = FLOW_TUTORIAL_TARGETS[2];
			FlowPlace( gui, "m_weaponChangeSprite" );
			break;
		case "tutorial_005":
			// a target that fires at the player, who steps aside until the time is up; the step gauge heals faster
			end = Factor( MissionFactor.FactorType.TIME_UP_SECOND, 30f );
			type = TutorialTarget.Type.Attacker;
			targets = new Vector3[] { FLOW_TUTORIAL_TARGETS[1] };
			init.m_tutorialBoostChange = true;
			init.m_tutorialBoostValue = 5f;
			FlowPlace( gui, "m_stepSprite" );
			break;
		case "tutorial_006":
			// targets only the over boost's shots break, the gauge full from the start
			type = TutorialTarget.Type.OverBoostOnly;
			init.m_tutorialBoostFull = true;
			FlowPlace( gui, "m_overBoostSprite" );
			break;
		default:
			// move, attack, reload
			FlowPlace( gui, "m_moveSprite", "m_attackSprite", "m_reloadSprite" );
			break;
		}
		_root.GetComponent<MissionScene>().m_successFactor1 = new MissionFactor[] { end };
		for ( int i = 0; i < init.m_tutorialSetting.Length; ++i ) {
			init.m_tutorialSetting[i] = new PlayerWeaponSetting();
			if ( i < weapons.Length ) {
				init.m_tutorialSetting[i].uniqueNo = weapons[i];
			}
		}
		foreach ( Vector3 position in targets ) {
			FlowTutorialTarget( type, _root, position );
		}
	}

	/// <summary>
	/// A TutorialTarget of _type at _position in _root's scene (a prefab when _root is null): its hit part
	/// (TutorialTargetHit with a collider on the layer the players' bullets hit) and the lock-on object the player aims
	/// at; an Attacker also holds the rifle it fires at the player with its own lock-on.
	/// </summary>
	static TutorialTarget FlowTutorialTarget( TutorialTarget.Type _type, GameObject _root, Vector3 _position )
	{
		bool prefab = _root == null;
		Type[] components = { typeof( TutorialTarget ), typeof( CameraLockObject ) };
		GameObject obj = prefab ? EngineLoop.CreatePrefab( "TutorialTarget", components ) : Node( "TutorialTarget", _root, components );
		TutorialTarget target = obj.GetComponent<TutorialTarget>();
		target.m_type = _type;
		obj.GetComponent<CameraLockObject>().m_type = CameraLockObject.Type.Enemy;
		target.m_hit = (TutorialTargetHit)FlowPart( "Hit", obj, typeof( TutorialTargetHit ), prefab );
		target.m_hit.gameObject.layer = FLOW_LAYER_TARGET_ENEMY;
		target.m_hit.gameObject.AddComponent<SphereCollider>().radius = 30f;
		if ( _type == TutorialTarget.Type.Attacker ) {
			target.m_lockOwner = obj.AddComponent<LockOnOwner>();
			target.m_lockSystem = (PlayerLockOn)FlowPart( "LockOn", obj, typeof( PlayerLockOn ), prefab );
			target.m_lockSystem.m_lockType = CameraLockObject.Type.Player;
			target.m_weapon = (PlayerWeapon)FlowPart( "Weapon", obj, typeof( PlayerWeapon ), prefab );
			target.m_weapon.m_owner = target.m_weapon.gameObject;
			target.m_weaponData = new WeaponData();
			target.m_weaponData.m_act1 = WeaponParamCollection.instance.GetData( FLOW_TUTORIAL_RIFLE, WeaponData.ActionType.ACT1 );
		}
		// placed last: its parts, made at the origin, move along
		obj.transform.position = _position;
		return target;
	}

	/// <summary>
	/// A child of _parent carrying _type: a prefab's part (no callbacks until it is instantiated) or a scene object's.
	/// </summary>
	static Component FlowPart( string _name, GameObject _parent, Type _type, bool _prefab )
	{
		return ( _prefab ? PrefabNode( _name, _parent, _type ) : Node( _name, _parent, _type ) ).GetComponent( _type );
	}
}
