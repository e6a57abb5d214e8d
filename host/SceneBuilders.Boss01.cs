using UnityEngine;

/// <summary>
/// Boss 01 (gorilla) in its map map001_dome_gorilla: the map's own objects added to the mission scene.
/// </summary>
public static partial class SceneBuilders
{
	/// <summary>Boss 01's model: the nodes boss01Attack looks up (rocket punch hands, chest, missile pod, gun).</summary>
	const string BOSS01_MODEL_PATH = "Model/Boss/Boss001/boss001";
	static readonly string[] BOSS01_MODEL_NODES = { "nc_b_L_te", "nc_b_R_te", "nc_b_mune", "n_missile", "n_gun" };

	/// <summary>The bullet prefabs the attacks instantiate (BossWepParamCollection bullet types 3, 4 and 5).</summary>
	const string BOSS01_GAREKI_PATH = "Effect/Boss/BossWeapon/Bullet/Gareki";
	const string BOSS01_ROCKET_PUNCH_L_PATH = "Effect/Boss/BossWeapon/Bullet/RocketPunch_L";
	const string BOSS01_ROCKET_PUNCH_R_PATH = "Effect/Boss/BossWeapon/Bullet/RocketPunch_R";
	/// <summary>The missile the missile weapon fires (bullet type 1; weapons fire only bullets that carry ShotBullet).</summary>
	const string BOSS01_MISSILE_PATH = "Effect/Boss/BossWeapon/Bullet/Missile";

	/// <summary>Floors of the map gimmick (one lift sound each: SE_BS001_LIFT_UP_DOWN_1..8), on a ring round the dome.</summary>
	const int BOSS01_GIMMICK_COUNT = 8;
	const float BOSS01_GIMMICK_RADIUS = 800.0f;
	const float BOSS01_GIMMICK_DEPTH = -300.0f;

	/// <summary>Where the gorilla stands at the start: just ahead of the players' start.</summary>
	static readonly Vector3 BOSS01_START_POS = new Vector3( 0.0f, 0.0f, 300.0f );

	/// <summary>The radius of the boss's body, the sphere the player's bullets hit (centred that high above its feet).</summary>
	const float BOSS01_BODY_RADIUS = 100.0f;
	/// <summary>
	/// The fists' attack colliders: how far ahead of the boss they land (boss01Control punches from 120 away) and their
	/// radius; the radius of the ground round the boss its landings hit.
	/// </summary>
	const float BOSS01_FIST_REACH = 100.0f;
	const float BOSS01_FIST_RADIUS = 60.0f;
	const float BOSS01_AREA_RADIUS = 300.0f;
	/// <summary>The radius of the falling rubble's hit sphere, round the player's place it falls on.</summary>
	const float BOSS01_GAREKI_RADIUS = 100.0f;

	static void RegisterBoss01()
	{
		MissionSetups["map001_dome_gorilla"] = SetupBoss01;
	}

	/// <summary>
	/// map001_dome_gorilla: the boss weapon parameters, the floor gimmick (boss01MapGimmickManager and its floors,
	/// linked round the ring), boss01Collection, and boss 01 (its controller first: its Awake names the boss
	/// whose weapon table BossAttackData reads) with the components, weapons, lock-on and inspector fields its scripts use.
	/// </summary>
	public static void SetupBoss01( GameObject _root )
	{
		Node( "BossWepParamCollection", _root, typeof( BossWepParamCollection ) );
		Node( "boss01Collection", _root, typeof( boss01Collection ) );

		// the floors rise from below the ground to y = 0 (boss01MapGimmick.StateUp)
		GameObject gimmickRoot = Node( "boss01MapGimmickManager", _root );
		boss01MapGimmick[] gimmicks = new boss01MapGimmick[BOSS01_GIMMICK_COUNT];
		for ( int i = 0; i < BOSS01_GIMMICK_COUNT; ++i ) {
			float angle = 360.0f * i / BOSS01_GIMMICK_COUNT;
			Vector3 dir = Quaternion.Euler( 0.0f, angle, 0.0f ) * Vector3.forward;
			GameObject floor = Node( "map001_moveflor" + i, gimmickRoot );
			floor.transform.position = dir * BOSS01_GIMMICK_RADIUS + Vector3.up * BOSS01_GIMMICK_DEPTH;
			GameObject collider = Node( "Collider", floor );
			collider.transform.localPosition = Vector3.zero;
			GameObject dropPos = Node( "DropPos", floor );
			dropPos.transform.position = dir * (BOSS01_GIMMICK_RADIUS * 0.5f);
			gimmicks[i] = floor.AddComponent<boss01MapGimmick>();
			gimmicks[i].m_ColliderObject = collider;
			gimmicks[i].m_gimmickDropPos = dropPos.transform;
		}
		for ( int i = 0; i < BOSS01_GIMMICK_COUNT; ++i ) {
			gimmicks[i].m_nextGimmick = gimmicks[(i + 1) % BOSS01_GIMMICK_COUNT];
			gimmicks[i].m_backGimmick = gimmicks[(i + BOSS01_GIMMICK_COUNT - 1) % BOSS01_GIMMICK_COUNT];
		}
		gimmickRoot.AddComponent<boss01MapGimmickManager>().m_gimmick = gimmicks;

		// the model the controller instantiates: an Animation and the nodes the attack script attaches to
		GameObject model = ResourceLoadUtil.Load( BOSS01_MODEL_PATH );
		if ( model.GetComponent<Animation>() == null ) {
			model.AddComponent<Animation>();
			foreach ( string node in BOSS01_MODEL_NODES ) {
				Node( node, model );
			}
		}

		BossBullet( BOSS01_MISSILE_PATH );

		// the falling rubble (with one rubble piece) and the two fists
		GameObject gareki = ResourceLoadUtil.Load( BOSS01_GAREKI_PATH );
		if ( gareki.GetComponent<boss01Gareki>() == null ) {
			BossAttackCollider( gareki, BOSS01_GAREKI_RADIUS );
			gareki.AddComponent<boss01Gareki>().m_GarekiObjPrefab = new GameObject[] {
				EngineLoop.CreatePrefab( "GarekiObj", typeof( boss01GarekiObj ) ) };
		}
		GameObject punchL = ResourceLoadUtil.Load( BOSS01_ROCKET_PUNCH_L_PATH );
		if ( punchL.GetComponent<boss01RocketPunch>() == null ) {
			BossAttackCollider( punchL, BOSS01_FIST_RADIUS );
			punchL.AddComponent<boss01RocketPunch>().m_model_type = boss01RocketPunch.MODEL_TYPE.MODEL_L;
		}
		GameObject punchR = ResourceLoadUtil.Load( BOSS01_ROCKET_PUNCH_R_PATH );
		if ( punchR.GetComponent<boss01RocketPunch>() == null ) {
			BossAttackCollider( punchR, BOSS01_FIST_RADIUS );
			punchR.AddComponent<boss01RocketPunch>().m_model_type = boss01RocketPunch.MODEL_TYPE.MODEL_R;
		}

		GameObject boss = BossNode( "boss001", _root, typeof( boss01Control ) );
		boss01Control control = boss.GetComponent<boss01Control>();
		control.m_targetSelect = boss.GetComponent<BossTargetSelect>();
		control.m_Status = boss.GetComponent<BossStatus>();
		control.m_BossDamage = boss.GetComponent<BossDamage>();
		control.m_bossAttackData = boss.GetComponent<BossAttackData>();
		control.m_stateBlock = boss.GetComponent<BossStateBlock>();

		boss01StateDecide decide = boss.AddComponent<boss01StateDecide>();
		decide.m_control = control;
		control.m_StateDecide = decide;

		// the attack colliders: both fists (where they land, ahead of the boss), the chest (body press), the ground round the boss
		boss01Attack attack = boss.AddComponent<boss01Attack>();
		attack.m_control = control;
		attack.m_attackColider = BossHits( BossHit( "AttackHitHandL", boss, BOSS01_FIST_RADIUS ), BossHit( "AttackHitHandR", boss, BOSS01_FIST_RADIUS ),
			BossHit( "AttackHitBody", boss, BOSS01_BODY_RADIUS ), BossHit( "AttackHitArea", boss, BOSS01_AREA_RADIUS ) );
		attack.m_attackColider[0].transform.localPosition = attack.m_attackColider[1].transform.localPosition = Vector3.forward * BOSS01_FIST_REACH;
		BossLockOn( attack, boss );
		BossBody( boss, BOSS01_BODY_RADIUS, true );
		control.m_BossComm = BossJoin( boss );
		attack.m_MissileWeapon = BossWeapon( "MissileWeapon", boss );
		attack.m_ValcanWeapon = BossWeapon( "ValcanWeapon", boss );
		attack.m_LastPunchLWeapon = BossWeapon( "LastPunchLWeapon", boss );
		attack.m_LastPunchRWeapon = BossWeapon( "LastPunchRWeapon", boss );
		control.m_Attack = attack;
		// placed once its parts are made (a new child stays where it is made, at the origin)
		boss.transform.position = BOSS01_START_POS;
	}

	/// <summary>
	/// The body a boss prefab carries: a sphere round the boss's feet on the enemy layer, whose AttackHit hands the
	/// player's hits to the boss, and (_lockable) the Enemy lock target the player's lock-on finds there.
	/// </summary>
	static void BossBody( GameObject _boss, float _radius, bool _lockable )
	{
		GameObject body = Node( "BodyHit", _boss, typeof( SphereCollider ), typeof( AttackHit ) );
		body.layer = UnityLayer.LAYER_NO_ENEMY_HIT;
		body.transform.localPosition = Vector3.zero;
		body.GetComponent<SphereCollider>().radius = _radius;
		body.GetComponent<AttackHit>().m_HitObj = _boss;
		if ( _lockable ) {
			Node( "LockObject", body, typeof( CameraLockObject ) ).transform.localPosition = Vector3.zero;
		}
	}
}
