using UnityEngine;

/// <summary>
/// Boss 04 (iguana) in map007_cave_lizard and boss 05 (dinosaur) in map005_desert_dino: the maps' own objects
/// added to the mission scene.
/// </summary>
public static partial class SceneBuilders
{
	/// <summary>Boss 04's model: the node the controller collects its bones from.</summary>
	const string BOSS04_MODEL_PATH = "Model/Boss/Boss004/boss004";
	/// <summary>Boss 05's model and the model of its gimmick (the rotating centre its control looks up).</summary>
	const string BOSS05_MODEL_PATH = "Model/Boss/Boss005/boss005";
	const string BOSS05_GIMMICK_MODEL_PATH = "Model/Boss/Boss005/bind_large";
	/// <summary>The bullet prefabs the attacks instantiate: the falling stones and the mortar.</summary>
	const string BOSS04_STONE_PATH = "Effect/Boss/BossWeapon/Bullet/Boss004Stone";
	const string BOSS05_MORTAR_PATH = "Effect/Boss/BossWeapon/Bullet/Boss005Mortar";
	/// <summary>The stone each falling stone drops (the stone row's bullet 28), and the reach of its fall.</summary>
	const string BOSS04_STONE_BLT_PATH = "Effect/Boss/BossWeapon/Bullet/Boss004StoneBlt";
	const float BOSS04_STONE_BLT_RADIUS = 50.0f;
	/// <summary>The beam bullets the stick beam and the lasers fire (weapons fire only bullets that carry ShotBullet).</summary>
	const string BOSS04_BEAM_PATH = "Effect/Boss/BossWeapon/Bullet/Boss004BeamBlt";
	const string BOSS05_BEAM_PATH = "Effect/Boss/BossWeapon/Bullet/Boss005Beam";

	/// <summary>
	/// The four corners of the cave's roll course: every route of RollMoveNodeCheck joins two of them
	/// (Straight1 0-1, Straight2 2-3, Curve1 0-2 / 0-3, Curve2 1-3 / 1-2, bounds as listed).
	/// </summary>
	static readonly Vector3[] BOSS04_CORNERS = {
		new Vector3( -600.0f, 0.0f, 600.0f ), new Vector3( 600.0f, 0.0f, 600.0f ),
		new Vector3( -600.0f, 0.0f, -600.0f ), new Vector3( 600.0f, 0.0f, -600.0f ),
	};
	static readonly object[] BOSS04_ROUTES = {
		boss04Control.STRAIGHT_MOVE1, 0, 1, boss04Control.STRAIGHT_MOVE2, 2, 3,
		boss04Control.CURVE_MOVE1_L, 0, 2, boss04Control.CURVE_MOVE1_R, 0, 3,
		boss04Control.CURVE_MOVE2_L, 1, 3, boss04Control.CURVE_MOVE2_R, 1, 2,
		boss04Control.BOUND_MOVEW_L, 0, 2, boss04Control.BOUND_MOVEW_R, 0, 3,
		boss04Control.BOUND_MOVEE_L, 1, 3, boss04Control.BOUND_MOVEE_R, 1, 2,
		boss04Control.BOUND_MOVES_L, 3, 0, boss04Control.BOUND_MOVES_R, 3, 1,
		boss04Control.BOUND_MOVEN_L, 2, 1, boss04Control.BOUND_MOVEN_R, 2, 0,
	};
	const int BOSS04_ROUTE_NODES = 25;
	/// <summary>The iguana starts ahead of the players' start (the cave's centre, facing +z), inside its roll course.</summary>
	static readonly Vector3 BOSS04_START_POS = new Vector3( 0.0f, 0.0f, 400.0f );
	/// <summary>The dinosaur starts ahead of the players' start (the map's centre, facing +z), inside its gimmicks' ring.</summary>
	static readonly Vector3 BOSS05_START_POS = new Vector3( 0.0f, 0.0f, 400.0f );
	/// <summary>Radius of a boss's shot target: the body the player's bullets hit.</summary>
	const float BOSS_HIT_RADIUS = 40.0f;
	/// <summary>Layer of the bosses' attack colliders (UnityLayer.HIT_MASK_BOSS_ATTACK).</summary>
	const int BOSS_ATTACK_LAYER = 21;
	/// <summary>
	/// Radii of the iguana's and the dinosaur's attack colliders: the rolling / charging body, and the tail's sweep round
	/// the body (its stamp, its turn).
	/// </summary>
	const float BOSS04_BODY_HIT_RADIUS = 80.0f;
	const float BOSS04_TAIL_HIT_RADIUS = 150.0f;
	const float BOSS05_BODY_HIT_RADIUS = 100.0f;
	const float BOSS05_TAIL_HIT_RADIUS = 150.0f;
	const int BOSS05_GIMMICK_COUNT = 3;

	static void RegisterBoss0405()
	{
		MissionSetups["map007_cave_lizard"] = SetupBoss04;
		MissionSetups["map005_desert_dino"] = SetupBoss05;
	}

	/// <summary>
	/// map007_cave_lizard: the boss weapon parameters, the roll course (BossMoveNodeCollection), the stone prefab,
	/// and boss 04 with the components and inspector fields its scripts use.
	/// </summary>
	public static void SetupBoss04( GameObject _root )
	{
		Node( "BossWepParamCollection", _root, typeof( BossWepParamCollection ) );

		// the roll course: one BossMoveNode per route, its nodes named by number, each linked to its neighbours
		GameObject course = Node( "BossMoveNodeCollection", _root );
		BossMoveNode[] routes = new BossMoveNode[BOSS04_ROUTES.Length / 3];
		for ( int r = 0; r < routes.Length; ++r ) {
			GameObject route = Node( (string)BOSS04_ROUTES[r * 3], course );
			Vector3 from = BOSS04_CORNERS[(int)BOSS04_ROUTES[r * 3 + 1]];
			Vector3 to = BOSS04_CORNERS[(int)BOSS04_ROUTES[r * 3 + 2]];
			BossNodeLeaf[] leaves = new BossNodeLeaf[BOSS04_ROUTE_NODES];
			for ( int i = 0; i < BOSS04_ROUTE_NODES; ++i ) {
				leaves[i] = Node( i.ToString(), route, typeof( BossNodeLeaf ) ).GetComponent<BossNodeLeaf>();
				leaves[i].transform.position = Vector3.Lerp( from, to, (float)i / (BOSS04_ROUTE_NODES - 1) );
			}
			for ( int i = 0; i < BOSS04_ROUTE_NODES; ++i ) {
				leaves[i].m_LinkNodes = (i == 0) ? new BossNodeLeaf[] { leaves[1] }
					: (i == BOSS04_ROUTE_NODES - 1) ? new BossNodeLeaf[] { leaves[i - 1] }
					: new BossNodeLeaf[] { leaves[i - 1], leaves[i + 1] };
			}
			routes[r] = route.AddComponent<BossMoveNode>();
		}
		course.AddComponent<BossMoveNodeCollection>().m_NodeArray = routes;

		BossBullet( BOSS04_BEAM_PATH );

		// the falling stones BreakShelter drops
		GameObject stone = ResourceLoadUtil.Load( BOSS04_STONE_PATH );
		if ( stone.GetComponent<boss04Stone>() == null ) {
			stone.AddComponent<BossAttackData>();
			stone.AddComponent<boss04Stone>().m_AttackData = stone.GetComponent<BossAttackData>();
		}
		GameObject stoneBlt = ResourceLoadUtil.Load( BOSS04_STONE_BLT_PATH );
		if ( stoneBlt.GetComponent<boss04StoneBlt>() == null ) {
			BossAttackCollider( stoneBlt, BOSS04_STONE_BLT_RADIUS );
			stoneBlt.AddComponent<boss04StoneBlt>();
		}

		// its tail node: where the tail stamp strikes
		BossModel( BOSS04_MODEL_PATH, new[] { "boss_node_top", "nb_tail" } );
		// the clips the stick beam (fires 1.45 s - 2.6 s in) and the tail stamp (1.44 s) wait in
		BossClip( BOSS04_MODEL_PATH, "bs004_atk_laser_st", 3.0f, WrapMode.Default );
		BossClip( BOSS04_MODEL_PATH, "bs004_atk_stamp", 2.0f, WrapMode.Default );
		GameObject boss = BossNode( "boss004", _root, typeof( boss04Control ) );
		boss04Control control = boss.GetComponent<boss04Control>();
		control.m_targetSelect = boss.GetComponent<BossTargetSelect>();
		control.m_BossComm = BossJoin( boss );
		control.m_Status = boss.GetComponent<BossStatus>();
		control.m_BossDamage = boss.GetComponent<BossDamage>();
		control.m_bossAttackData = boss.GetComponent<BossAttackData>();
		control.m_stateBlock = boss.GetComponent<BossStateBlock>();
		FlowPlace( control, "m_LockObject", "m_ShotTarget[8]", "m_NoEnter[12]" );
		BossTargets( boss, control.m_LockObject, control.m_ShotTarget );

		boss04StateDecide decide = boss.AddComponent<boss04StateDecide>();
		decide.m_control = control;
		decide.m_stateBlock = control.m_stateBlock;
		control.m_StateDecide = decide;

		// the attack colliders: the rolling body and the tail (its sweep round the body); the breath and the two stick beams
		boss04Attack attack = boss.AddComponent<boss04Attack>();
		attack.m_control = control;
		attack.m_attackColider = BossHits( BossHit( "AttackHitBody", boss, BOSS04_BODY_HIT_RADIUS ), BossHit( "AttackHitTail", boss, BOSS04_TAIL_HIT_RADIUS ) );
		BossLockOn( attack, boss );
		attack.m_BreathWeapon = BossWeapon( "BreathWeapon", boss );
		attack.m_LaserLWeapon = BossWeapon( "LaserLWeapon", boss );
		attack.m_LaserRWeapon = BossWeapon( "LaserRWeapon", boss );
		control.m_Attack = attack;
		// placed once its parts are made (they keep the places they are made at)
		boss.transform.position = BOSS04_START_POS;
	}

	/// <summary>
	/// map005_desert_dino: the boss weapon parameters, the gimmicks (boss05Collection), the mortar prefab,
	/// and boss 05 with the components and inspector fields its scripts use.
	/// </summary>
	public static void SetupBoss05( GameObject _root )
	{
		Node( "BossWepParamCollection", _root, typeof( BossWepParamCollection ) );

		// the gimmick's model: the rotating centre and the frame it raises and lowers
		GameObject gimmickModel = ResourceLoadUtil.Load( BOSS05_GIMMICK_MODEL_PATH );
		if ( gimmickModel.transform.FindChild( "center_cylinder" ) == null ) {
			Node( "center_cylinder", gimmickModel, typeof( RotateObject ) );
			Node( "main_frame", gimmickModel );
		}
		boss05GimmickControl[] gimmicks = new boss05GimmickControl[BOSS05_GIMMICK_COUNT];
		for ( int i = 0; i < BOSS05_GIMMICK_COUNT; ++i ) {
			GameObject gimmick = Node( "boss05Gimmick" + i, _root );
			gimmick.transform.position = Quaternion.Euler( 0.0f, 120.0f * i, 0.0f ) * Vector3.forward * 800.0f;
			boss05GimmickHitTrgger hit = Node( "GimmickHit", gimmick, typeof( boss05GimmickHitTrgger ) ).GetComponent<boss05GimmickHitTrgger>();
			gimmicks[i] = gimmick.AddComponent<boss05GimmickControl>();
			gimmicks[i].No = i;
			gimmicks[i].m_HitColliders = new boss05GimmickHitTrgger[] { hit };
		}
		Node( "boss05Collection", _root, typeof( boss05Collection ) ).GetComponent<boss05Collection>().GimmickArray = gimmicks;

		BossBullet( BOSS05_BEAM_PATH );

		// the mortar the cannon puts over the target; it drops its bombs with its own attack
		GameObject mortar = ResourceLoadUtil.Load( BOSS05_MORTAR_PATH );
		if ( mortar.GetComponent<boss05Mortar>() == null ) {
			mortar.AddComponent<BossAttackData>();
			boss05MortarAttack mortarAttack = mortar.AddComponent<boss05MortarAttack>();
			mortarAttack.m_attackData = mortar.GetComponent<BossAttackData>();
			mortarAttack.m_bombFireWeapon = BossWeapon( "BombFireWeapon", mortar );
			mortar.AddComponent<boss05Mortar>().m_attack = mortarAttack;
		}

		BossModel( BOSS05_MODEL_PATH );
		GameObject boss = BossNode( "boss005", _root, typeof( boss05Control ) );
		boss05Control control = boss.GetComponent<boss05Control>();
		control.m_targetSelect = boss.GetComponent<BossTargetSelect>();
		control.m_BossComm = BossJoin( boss );
		control.m_Status = boss.GetComponent<BossStatus>();
		control.m_BossDamage = boss.GetComponent<BossDamage>();
		control.m_bossAttackData = boss.GetComponent<BossAttackData>();
		control.m_stateBlock = boss.GetComponent<BossStateBlock>();
		FlowPlace( control, "m_LockObject", "m_ShotTarget[5]", "m_NoEnter[2]" );
		BossTargets( boss, control.m_LockObject, control.m_ShotTarget );

		boss05StateDecide decide = boss.AddComponent<boss05StateDecide>();
		decide.m_control = control;
		decide.m_stateBlock = control.m_stateBlock;
		control.m_StateDecide = decide;

		// the attack colliders: the charging body and the tail (its sweep round the body as it turns); the two lasers,
		// the flame, plasma and missiles
		boss05Attack attack = boss.AddComponent<boss05Attack>();
		attack.m_control = control;
		attack.m_attackColider = BossHits( BossHit( "AttackHitBody", boss, BOSS05_BODY_HIT_RADIUS ), BossHit( "AttackHitTail", boss, BOSS05_TAIL_HIT_RADIUS ) );
		BossLockOn( attack, boss );
		attack.m_LaserWeaponL = BossWeapon( "LaserWeaponL", boss );
		attack.m_LaserWeaponR = BossWeapon( "LaserWeaponR", boss );
		attack.m_FlameWeapon = BossWeapon( "FlameWeapon", boss );
		attack.m_PlasmaWeapon = BossWeapon( "PlasmaWeapon", boss );
		attack.m_MissileWeapon = BossWeapon( "MissileWeapon", boss );
		control.m_Attack = attack;
		// placed once its parts are made (they keep the places they are made at)
		boss.transform.position = BOSS05_START_POS;
	}

	/// <summary>The model a boss controller instantiates: an Animation and the node its bones are collected from.</summary>
	static void BossModel( string _path )
	{
		GameObject model = ResourceLoadUtil.Load( _path );
		if ( model.GetComponent<Animation>() == null ) {
			model.AddComponent<Animation>();
			Node( "boss_node_top", model );
		}
	}

	/// <summary>
	/// A clip of a boss model with the length (seconds) and wrap mode its art carries, where the boss code waits for a
	/// time inside it or for its loops.
	/// </summary>
	static void BossClip( string _model, string _clip, float _length, WrapMode _wrap )
	{
		AnimationClip clip = new AnimationClip( _clip, _length );
		clip.wrapMode = _wrap;
		ResourceLoadUtil.Load( _model ).GetComponent<Animation>().AddClip( clip, _clip );
	}

	/// <summary>
	/// The boss object with its controller first (its Awake names the boss whose weapon table BossAttackData reads)
	/// and the common boss components, linked as the inspector links them.
	/// </summary>
	static GameObject BossNode( string _name, GameObject _root, System.Type _control )
	{
		GameObject boss = Node( _name, _root, _control, typeof( CharacterController ), typeof( BossStatus ), typeof( BossTargetSelect ),
			typeof( BossDamage ), typeof( BossAttackData ), typeof( BossStateBlock ) );
		BossDamage damage = boss.GetComponent<BossDamage>();
		damage.m_Status = boss.GetComponent<BossStatus>();
		damage.m_targetSelect = boss.GetComponent<BossTargetSelect>();
		return boss;
	}

	/// <summary>
	/// Boss wiring, shared by every boss map: joins the boss to the room and to the item drops as the inspector links
	/// them. Adds BossComm (the host's actions go to the boss's BossStateBlock) and a BossItemGenerator child, and hands
	/// both to the boss's BossDamage. The caller sets its controller's m_BossComm to the BossComm returned.
	/// </summary>
	public static BossComm BossJoin( GameObject _boss )
	{
		BossComm comm = _boss.AddComponent<BossComm>();
		comm.m_stateBlock = _boss.GetComponent<BossStateBlock>();
		BossDamage damage = _boss.GetComponent<BossDamage>();
		damage.m_BossComm = comm;
		damage.m_ItemGenerater = Node( "ItemGenerator", _boss, typeof( BossItemGenerator ) ).GetComponent<BossItemGenerator>();
		return comm;
	}

	/// <summary>
	/// The parts of a boss the player's fire and lock-on find (the controller attaches them to the model's bones): each
	/// shot target a sphere on the enemy layer whose AttackHit passes the bullets' hits to the boss, the lock object
	/// the boss's CameraLockObject of type Enemy.
	/// </summary>
	static void BossTargets( GameObject _boss, GameObject _lockObject, params GameObject[] _shotTargets )
	{
		_lockObject.AddComponent<CameraLockObject>().m_type = CameraLockObject.Type.Enemy;
		foreach ( GameObject target in _shotTargets ) {
			target.layer = UnityLayer.LAYER_NO_ENEMY_HIT;
			target.AddComponent<SphereCollider>().radius = BOSS_HIT_RADIUS;
			target.AddComponent<AttackHit>().m_HitObj = _boss;
		}
	}

	/// <summary>
	/// The scene's BossItemReleaseParam (how much damage releases an item, and the item prefabs of each type), which
	/// BossStatus and BossItemGenerator look up: each item a BossItem of its model type on the item layer, tagged for
	/// the player's catch area.
	/// </summary>
	public static void BossItemRelease( GameObject _root )
	{
		BossItemReleaseParam release = Node( "BossItemReleaseParam", _root, typeof( BossItemReleaseParam ) ).GetComponent<BossItemReleaseParam>();
		GameObject[] items = new GameObject[3];
		for ( int i = 0; i < items.Length; ++i ) {
			items[i] = EngineLoop.CreatePrefab( "BossItem" + i, typeof( BossItem ), typeof( SphereCollider ) );
			items[i].GetComponent<BossItem>().m_modelType = (BossItem.ModelType)i;
			items[i].tag = "item";
			items[i].layer = UnityLayer.LAYER_NO_ITEM;
		}
		release.m_item1Prefab = items[0];
		release.m_item2Prefab = items[1];
		release.m_item3Prefab = items[2];
	}

	/// <summary>A bullet prefab the boss weapons fire.</summary>
	static void BossBullet( string _path )
	{
		GameObject bullet = ResourceLoadUtil.Load( _path );
		if ( bullet.GetComponent<ShotBullet>() == null ) {
			bullet.AddComponent<ShotBullet>();
		}
	}

	/// <summary>The lock-on the boss weapons aim with: the players are its targets, the boss its owner.</summary>
	static void BossLockOn( BossAttackBase _attack, GameObject _boss )
	{
		_attack.m_lockOnOwner = _boss.AddComponent<LockOnOwner>();
		_attack.m_lockOnSystem = Node( "LockOn", _boss, typeof( PlayerLockOn ) ).GetComponent<PlayerLockOn>();
		_attack.m_lockOnSystem.m_lockType = CameraLockObject.Type.Player;
	}

	/// <summary>The attack colliders of a boss prefab (BossAttackHitCollection), in the order its attack script numbers them.</summary>
	static BossAttackHitCollection BossHits( params BossAttackHit[] _hits )
	{
		BossAttackHitCollection hits = new BossAttackHitCollection();
		hits.m_Colider = _hits;
		return hits;
	}

	/// <summary>
	/// One attack collider of a boss prefab: a BossAttackHit with a trigger sphere of _radius on the boss-attack layer
	/// (off the layers the bullets' rays hit), at its parent's place until the attack script attaches it to a bone of
	/// the model; while its attack activates it, its OnTriggerEnter with the player's Hit body (tag PlayerHit) hands the
	/// attack's damage to the player.
	/// </summary>
	static BossAttackHit BossHit( string _name, GameObject _parent, float _radius )
	{
		GameObject hit = Node( _name, _parent );
		hit.transform.localPosition = Vector3.zero;
		BossAttackCollider( hit, _radius );
		return hit.AddComponent<BossAttackHit>();
	}

	/// <summary>
	/// The collider an attack object of a boss carries (an attack collider, a falling rock, a thunder, a fist): a trigger
	/// sphere of _radius on the boss-attack layer, whose OnTriggerEnter with the player's Hit body lets its
	/// BossColliderHit hand the damage to the player.
	/// </summary>
	static void BossAttackCollider( GameObject _obj, float _radius )
	{
		_obj.layer = BOSS_ATTACK_LAYER;
		SphereCollider sphere = _obj.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = _radius;
	}

	/// <summary>A boss weapon that fires from its own object.</summary>
	static PlayerWeapon BossWeapon( string _name, GameObject _parent )
	{
		PlayerWeapon weapon = Node( _name, _parent, typeof( PlayerWeapon ) ).GetComponent<PlayerWeapon>();
		weapon.m_owner = weapon.gameObject;
		return weapon;
	}
}
