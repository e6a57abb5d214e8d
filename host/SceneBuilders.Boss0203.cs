using UnityEngine;

/// <summary>
/// Boss 02 (worm, map005_desert) with its child units, and boss 03 (tiger, map001_dome_tiger):
/// the map's own objects added to the mission scene.
/// </summary>
public static partial class SceneBuilders
{
	/// <summary>The models the controllers instantiate, with the nodes their scripts look up.</summary>
	const string BOSS02_MODEL_PATH = "Model/Boss/Boss002/boss002";
	const string BOSS02CH_MODEL_PATH = "Model/Boss/Boss002/boss002ch";
	const string BOSS03_MODEL_PATH = "Model/Boss/Boss003/boss003";
	static readonly string[] BOSS02_MODEL_NODES = { "nc_b_head" };
	static readonly string[] BOSS02CH_MODEL_NODES = { "nc_b_mouth02" };
	static readonly string[] BOSS03_MODEL_NODES = { "nc_b_sippo_3", "nc_b_kuti" };

	/// <summary>The thunder bullet boss03Attack instantiates (BossWepParamCollection bullet type 9).</summary>
	const string BOSS03_THUNDER_PATH = "Effect/Boss/BossWeapon/Bullet/Thunder";
	/// <summary>The worm's beam and the tiger's plasma bomb (bullet types 5 and 7: weapons fire only bullets that carry ShotBullet).</summary>
	const string BOSS02_BEAM_PATH = "Effect/Boss/BossWeapon/Bullet/Boss002Beam";
	const string BOSS03_PLASMA_BOMB_PATH = "Effect/Boss/BossWeapon/Bullet/PlasmaBomb";

	/// <summary>The areas round the desert (BossComm reads nine), the child units' three search paths, the tiger's bushes.</summary>
	const int BOSS02_AREA_COUNT = 9;
	const float BOSS02_AREA_RADIUS = 1000.0f;
	const int BOSS02CH_PATH_COUNT = 3;
	const int BOSS02CH_PATH_NODES = 4;
	const float BOSS02CH_PATH_RADIUS = 600.0f;
	const int BOSS03_BUSH_COUNT = 4;
	const float BOSS03_BUSH_RADIUS = 800.0f;

	/// <summary>Where the bosses stand at the start: away from the players' start.</summary>
	static readonly Vector3 BOSS_START_POS = new Vector3( 0.0f, 0.0f, 1000.0f );

	/// <summary>The radius of each boss's body, the sphere the player's bullets hit.</summary>
	const float BOSS02_BODY_RADIUS = 150.0f;
	const float BOSS02_HEAD_HEIGHT = 10.0f;
	const float BOSS02CH_BODY_RADIUS = 50.0f;
	const float BOSS03_BODY_RADIUS = 80.0f;
	/// <summary>
	/// The tiger's attack colliders: the tail's sweep round its body (it lashes from 200 away), the claw's reach ahead
	/// (it claws from 150 away) and radius.
	/// </summary>
	const float BOSS03_TAIL_RADIUS = 150.0f;
	const float BOSS03_CLAW_REACH = 100.0f;
	const float BOSS03_CLAW_RADIUS = 60.0f;
	/// <summary>The radius of the thunder's strike round the player's place it falls on.</summary>
	const float BOSS03_THUNDER_RADIUS = 100.0f;

	static void RegisterBoss0203()
	{
		MissionSetups["map005_desert"] = SetupBoss02;
		MissionSetups["map001_dome_tiger"] = SetupBoss03;
	}

	static Vector3 Boss0203Ring( int _i, int _count, float _radius )
	{
		return Quaternion.Euler( 0.0f, 360.0f * _i / _count, 0.0f ) * Vector3.forward * _radius;
	}

	/// <summary>
	/// map005_desert: the boss weapon parameters, the child collection, the areas and child search paths,
	/// and the worm with its state decision, its lock-object creator, its core bomb and its child unit prefab.
	/// </summary>
	public static void SetupBoss02( GameObject _root )
	{
		Node( "BossWepParamCollection", _root, typeof( BossWepParamCollection ) );
		Node( "boss02chCollection", _root, typeof( boss02chCollection ) );

		GameObject areaRoot = Node( "BossAreaNodeCollection", _root );
		BossAreaNode[] areas = new BossAreaNode[BOSS02_AREA_COUNT];
		for ( int i = 0; i < BOSS02_AREA_COUNT; ++i ) {
			GameObject area = Node( "Area" + i, areaRoot, typeof( BossAreaNode ) );
			area.transform.position = Boss0203Ring( i, BOSS02_AREA_COUNT, BOSS02_AREA_RADIUS );
			areas[i] = area.GetComponent<BossAreaNode>();
		}
		areaRoot.AddComponent<BossAreaNodeCollection>().m_AreaNodeArray = areas;

		// the child units' search paths: a loop of nodes each, every node linked to its neighbours
		GameObject pathRoot = Node( "BossMoveNodeCollection", _root );
		BossMoveNode[] paths = new BossMoveNode[BOSS02CH_PATH_COUNT];
		for ( int p = 0; p < BOSS02CH_PATH_COUNT; ++p ) {
			GameObject path = Node( "Boss002chSeachMoveNodes_" + (char)('A' + p), pathRoot );
			BossNodeLeaf[] leaves = new BossNodeLeaf[BOSS02CH_PATH_NODES];
			for ( int i = 0; i < BOSS02CH_PATH_NODES; ++i ) {
				GameObject leaf = Node( i.ToString(), path, typeof( BossNodeLeaf ) );
				leaf.transform.position = Boss0203Ring( i + p * BOSS02CH_PATH_NODES, BOSS02CH_PATH_COUNT * BOSS02CH_PATH_NODES, BOSS02CH_PATH_RADIUS );
				leaves[i] = leaf.GetComponent<BossNodeLeaf>();
			}
			for ( int i = 0; i < BOSS02CH_PATH_NODES; ++i ) {
				leaves[i].m_LinkNodes = new BossNodeLeaf[] {
					leaves[(i + BOSS02CH_PATH_NODES - 1) % BOSS02CH_PATH_NODES], leaves[(i + 1) % BOSS02CH_PATH_NODES] };
			}
			paths[p] = path.AddComponent<BossMoveNode>();
		}
		pathRoot.AddComponent<BossMoveNodeCollection>().m_NodeArray = paths;

		// the head just out of the sand (the worm's lock object is made on it while it is above the ground)
		BossModel( BOSS02_MODEL_PATH, BOSS02_MODEL_NODES ).transform.FindChild( BOSS02_MODEL_NODES[0] ).localPosition = Vector3.up * BOSS02_HEAD_HEIGHT;
		BossModel( BOSS02CH_MODEL_PATH, BOSS02CH_MODEL_NODES );
		BossBullet( BOSS02_BEAM_PATH );

		// the core bomb: its own character controller and the blast's hit sphere
		GameObject coreBomb = EngineLoop.CreatePrefab( "boss02CoreBomb", typeof( CharacterController ), typeof( boss02CoreBomb ) );
		// the blast's sphere grows from Unity's default radius (boss02CoreBomb widens it)
		GameObject coreHit = Node( "AttackHit", coreBomb );
		BossAttackCollider( coreHit, 0.5f );
		coreHit.AddComponent<BossAttackHit>();
		boss02CoreBomb bomb = coreBomb.GetComponent<boss02CoreBomb>();
		bomb.m_CharacterController = coreBomb.GetComponent<CharacterController>();
		bomb.m_attackHit = coreHit.GetComponent<BossAttackHit>();

		GameObject child = EngineLoop.CreatePrefab( "boss002ch", typeof( CharacterController ), typeof( BossStatus ),
			typeof( BossTargetSelect ), typeof( BossAttackData ), typeof( boss02chControl ), typeof( boss02chStateDecide ), typeof( boss02chAttack ) );
		boss02chControl childControl = child.GetComponent<boss02chControl>();
		childControl.m_CharacterController = child.GetComponent<CharacterController>();
		childControl.m_Status = child.GetComponent<BossStatus>();
		childControl.m_targetSelect = child.GetComponent<BossTargetSelect>();
		childControl.m_bossAttackData = child.GetComponent<BossAttackData>();
		childControl.m_StateDecide = child.GetComponent<boss02chStateDecide>();
		childControl.m_StateDecide.m_control = childControl;
		childControl.m_Attack = child.GetComponent<boss02chAttack>();
		childControl.m_Attack.m_control = childControl;
		childControl.m_Attack.m_Bullet1Weapon = Node( "Bullet1Weapon", child, typeof( PlayerWeapon ) ).GetComponent<PlayerWeapon>();
		childControl.m_Attack.m_Bullet2Weapon = Node( "Bullet2Weapon", child, typeof( PlayerWeapon ) ).GetComponent<PlayerWeapon>();
		BossLockOn( childControl.m_Attack, child );
		childControl.m_lockObject = Node( "LockObject", child, typeof( CameraLockObject ) );
		childControl.m_LastCoreBombPrefab = coreBomb;
		childControl.m_CoreBombPos = Node( "CoreBombPos", child ).transform;
		BossBody( child, BOSS02CH_BODY_RADIUS, false );
		childControl.m_ItemGenerater = child.AddComponent<BossItemGenerator>();

		GameObject boss = Node( "boss002", _root, typeof( boss02Control ), typeof( CharacterController ), typeof( BossStatus ),
			typeof( BossTargetSelect ), typeof( BossDamage ), typeof( BossAttackData ), typeof( boss02StateDecide ), typeof( boss02WalkSmoke ) );
		boss02Control control = boss.GetComponent<boss02Control>();
		control.m_CharacterController = boss.GetComponent<CharacterController>();
		control.m_Status = boss.GetComponent<BossStatus>();
		control.m_targetSelect = boss.GetComponent<BossTargetSelect>();
		control.m_BossDamage = boss.GetComponent<BossDamage>();
		control.m_BossDamage.m_Status = control.m_Status;
		control.m_BossDamage.m_targetSelect = control.m_targetSelect;
		control.m_StateDecide = boss.GetComponent<boss02StateDecide>();
		control.m_StateDecide.m_control = control;
		control.m_WalkSmoke = boss.GetComponent<boss02WalkSmoke>();
		control.m_WalkSmoke.m_walkSmokePrefab = EngineLoop.CreatePrefab( "WalkSmoke", typeof( boss02WalkSmokeEffect ) );
		control.m_ChildPrefab = child;
		control.m_CoreBombPrefab = coreBomb;
		control.m_CoreBombPos = Node( "CoreBombPos", boss ).transform;
		BossBody( boss, BOSS02_BODY_RADIUS, false );
		control.m_BossComm = BossJoin( boss );

		// the attack: the body's collider (the tackle), the gatling and the beam, aimed by the boss's lock-on
		boss02Attack attack = boss.AddComponent<boss02Attack>();
		attack.m_control = control;
		attack.m_attackData = boss.GetComponent<BossAttackData>();
		attack.m_attackColider = BossHits( BossHit( "AttackHitBody", boss, BOSS02_BODY_RADIUS ) );
		BossLockOn( attack, boss );
		attack.m_GatlingWeapon = BossWeapon( "GatlingWeapon", boss );
		attack.m_BeamWeapon = BossWeapon( "BeamWeapon", boss );
		control.m_Attack = attack;

		// the head can be locked on while it is above the ground
		boss02LockObjCreate lockCreate = Node( "LockObjCreate", boss, typeof( boss02LockObjCreate ) ).GetComponent<boss02LockObjCreate>();
		lockCreate.m_posTrigger = new PosTrigger();
		lockCreate.m_posTrigger.m_yPosWatch = true;
		lockCreate.m_LockObjPrefab = EngineLoop.CreatePrefab( "LockObject", typeof( CameraLockObject ) );
		control.m_LockObjCreate = new boss02LockObjCreate[] { lockCreate };
		control.m_LockNodeName = new string[] { BOSS02_MODEL_NODES[0] };
		// placed once its parts are made (a new child stays where it is made, at the origin)
		boss.transform.position = BOSS_START_POS;
	}

	/// <summary>
	/// map001_dome_tiger: the boss weapon parameters, the bushes (BossMoveNodeCollection, each with its escape point),
	/// the thunder bullet, and the tiger with its attack (hit colliders, plasma weapons).
	/// </summary>
	public static void SetupBoss03( GameObject _root )
	{
		Node( "BossWepParamCollection", _root, typeof( BossWepParamCollection ) );

		GameObject bushRoot = Node( "BossMoveNodeCollection", _root );
		BossMoveNode[] bushes = new BossMoveNode[BOSS03_BUSH_COUNT];
		for ( int i = 0; i < BOSS03_BUSH_COUNT; ++i ) {
			GameObject bush = Node( "Bush" + i, bushRoot, typeof( BossMoveNode ), typeof( boss03BushEscape ) );
			bush.transform.position = Boss0203Ring( i, BOSS03_BUSH_COUNT, BOSS03_BUSH_RADIUS );
			GameObject escape = Node( "EscapePoint", bush );
			escape.transform.position = bush.transform.position * 1.1f;
			bush.GetComponent<boss03BushEscape>().m_EscapePoint = escape.transform;
			bushes[i] = bush.GetComponent<BossMoveNode>();
		}
		bushRoot.AddComponent<BossMoveNodeCollection>().m_NodeArray = bushes;

		BossModel( BOSS03_MODEL_PATH, BOSS03_MODEL_NODES );
		BossBullet( BOSS03_PLASMA_BOMB_PATH );
		GameObject thunder = ResourceLoadUtil.Load( BOSS03_THUNDER_PATH );
		if ( thunder.GetComponent<boss03Thunder>() == null ) {
			BossAttackCollider( thunder, BOSS03_THUNDER_RADIUS );
			thunder.AddComponent<boss03Thunder>();
		}

		// the control first: its Awake sets the boss id the attack data loads with
		GameObject boss = Node( "boss003", _root, typeof( boss03Control ), typeof( CharacterController ), typeof( BossStatus ),
			typeof( BossTargetSelect ), typeof( BossDamage ), typeof( BossAttackData ), typeof( boss03Attack ), typeof( boss03BushEffect ) );
		boss03Control control = boss.GetComponent<boss03Control>();
		control.m_CharacterController = boss.GetComponent<CharacterController>();
		control.m_Status = boss.GetComponent<BossStatus>();
		control.m_targetSelect = boss.GetComponent<BossTargetSelect>();
		control.m_BossDamage = boss.GetComponent<BossDamage>();
		control.m_BossDamage.m_Status = control.m_Status;
		control.m_BossDamage.m_targetSelect = control.m_targetSelect;
		control.m_bossAttackData = boss.GetComponent<BossAttackData>();

		boss03Attack attack = boss.GetComponent<boss03Attack>();
		attack.m_control = control;
		// the attack colliders: the tail (its sweep round the body), the mouth (the pounce), the claw (where it lands, ahead)
		attack.m_attackColider = BossHits( BossHit( "AttackHitTail", boss, BOSS03_TAIL_RADIUS ), BossHit( "AttackHitDiv", boss, BOSS03_BODY_RADIUS ),
			BossHit( "AttackHitClaw", boss, BOSS03_CLAW_RADIUS ) );
		attack.m_attackColider[2].transform.localPosition = Vector3.forward * BOSS03_CLAW_REACH;
		attack.m_plasmaBombWeapon = Node( "PlasmaBombWeapon", boss, typeof( PlayerWeapon ) ).GetComponent<PlayerWeapon>();
		attack.m_plasmaWeapon = new PlayerWeapon[] {
			Node( "PlasmaWeaponL", boss, typeof( PlayerWeapon ) ).GetComponent<PlayerWeapon>(),
			Node( "PlasmaWeaponR", boss, typeof( PlayerWeapon ) ).GetComponent<PlayerWeapon>() };
		foreach ( PlayerWeapon weapon in attack.m_plasmaWeapon ) {
			weapon.m_owner = boss;
		}
		attack.m_plasmaBombWeapon.m_owner = boss;
		BossLockOn( attack, boss );
		control.m_Attack = attack;
		BossBody( boss, BOSS03_BODY_RADIUS, true );
		control.m_BossComm = BossJoin( boss );
		boss.GetComponent<boss03BushEffect>().m_EffectPrefab = EngineLoop.CreatePrefab( "BushEffect" );
		boss.transform.position = BOSS_START_POS;
	}
}
