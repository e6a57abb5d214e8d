using System.Reflection;
using UnityEngine;

/// <summary>
/// Boss 07 (eagle, map003_mountain_eagle) and boss 08 (bee, map003_ruincity_bee): the maps' own objects added to the mission scene.
/// </summary>
public static partial class SceneBuilders
{
	/// <summary>Boss 07's model: the nodes boss07Control / boss07Attack look up (body, foot and wing guns).</summary>
	const string BOSS07_MODEL_PATH = "Model/Boss/Boss007/boss007";
	static readonly string[] BOSS07_MODEL_NODES = { "asi_L_wepon", "asi_R_wepon", "hane_L_wepon", "hane_R_wepon", "nc_b_asiL1", "nc_b_asiL2",
		"nc_b_asiR1", "nc_b_atama", "nc_b_haneL_2", "nc_b_haneR_1", "nc_b_haneR_2", "nc_b_kataL", "nc_b_kosi", "nc_b_mune", "nc_b_sippo",
		"nc_b_wakiL_3", "nc_b_wakiR_3" };
	/// <summary>Boss 07 hovers at this height (boss07Control.InitPosY is where the map places it), ahead of the players' start.</summary>
	static readonly Vector3 BOSS07_START_POS = new Vector3( 0.0f, 300.0f, 1000.0f );
	/// <summary>Radii of the eagle's attack colliders: its body as it dives, its cyclone and its last attack's larger cyclone.</summary>
	const float BOSS07_DIVE_HIT_RADIUS = 100.0f;
	const float BOSS07_CYCLONE_RADIUS = 200.0f;
	const float BOSS07_CYCLONE_LARGE_RADIUS = 400.0f;
	/// <summary>
	/// The rocks the cyclone drops onto the players and raises round itself (bullets 22 and 25 of its rows), and the
	/// radius of their hit spheres.
	/// </summary>
	const string BOSS07_FALL_ROCK_PATH = "Effect/Boss/BossWeapon/Bullet/Boss007FallRock";
	const string BOSS07_RISE_ROCK_PATH = "Effect/Boss/BossWeapon/Bullet/Boss007RiseRock";
	const float BOSS07_ROCK_RADIUS = 50.0f;

	/// <summary>Boss 08's model: the nodes boss08Control.BunbleInit and its tasks look up.</summary>
	const string BOSS08_MODEL_PATH = "Model/Boss/Boss008/boss008";
	static readonly string[] BOSS08_MODEL_NODES = { "b08_g01", "b08_g02", "b08_g03", "b08_g04", "b08_g05", "boss_node_top", "nc_b_L_wing",
		"nc_b_R_fang", "nc_b_R_wing", "nc_b_abd", "nc_b_body", "nc_b_gene", "nc_b_head", "nl_cannon01", "nl_cannon02", "nl_cannon03",
		"nl_cannon04", "nl_cannon05", "nl_cannon06", "nl_missile" };
	/// <summary>Boss 08 starts at the far side of the map ahead of the players' start, floating at boss08Control.m_InitY's height.</summary>
	static readonly Vector3 BOSS08_START_POS = new Vector3( 0.0f, 45.0f, 1000.0f );
	/// <summary>Radius of the bee's needle attack colliders (on its abdomen, nc_b_gene).</summary>
	const float BOSS08_NEEDLE_HIT_RADIUS = 80.0f;
	/// <summary>The flash bomb the bee's flash bomb attack drops over each player, and the bullet its bombs fire.</summary>
	const string BOSS08_FLASH_BOMB_PATH = "Effect/Boss/BossWeapon/Bullet/boss008FlashBomb";
	const string BOSS08_FLASH_BOMB_BULLET_PATH = "Effect/Boss/BossWeapon/Bullet/boss008FlashBombBlt";
	/// <summary>Generator formations boss08Control chooses from (FIRST/MIDDLE_FORMATION numbers 0..5).</summary>
	const int BOSS08_FORMATION_COUNT = 6;

	static void RegisterBoss0708()
	{
		MissionSetups["map003_mountain_eagle"] = SetupBoss07;
		MissionSetups["map003_ruincity_bee"] = SetupBoss08;
	}

	/// <summary>
	/// map003_mountain_eagle: the boss weapon parameters, the cyclone's rock prefabs and boss 07 (its controller first: its
	/// Awake names the boss whose weapon table BossAttackData reads) with the components and inspector fields its scripts use.
	/// </summary>
	public static void SetupBoss07( GameObject _root )
	{
		Node( "BossWepParamCollection", _root, typeof( BossWepParamCollection ) );
		BossModel( BOSS07_MODEL_PATH, BOSS07_MODEL_NODES );

		// the cyclone's falling and rising rocks
		GameObject fallRock = ResourceLoadUtil.Load( BOSS07_FALL_ROCK_PATH );
		if ( fallRock.GetComponent<boss07FallRock>() == null ) {
			BossAttackCollider( fallRock, BOSS07_ROCK_RADIUS );
			fallRock.AddComponent<boss07FallRock>();
		}
		GameObject riseRock = ResourceLoadUtil.Load( BOSS07_RISE_ROCK_PATH );
		if ( riseRock.GetComponent<boss07RiseRock>() == null ) {
			BossAttackCollider( riseRock, BOSS07_ROCK_RADIUS );
			riseRock.AddComponent<boss07RiseRock>();
		}

		GameObject boss = BossNode( "boss007", _root, typeof( boss07Control ) );
		boss.AddComponent<BossMotionLinkUtility>();
		boss07Control control = boss.GetComponent<boss07Control>();
		control.m_Status = boss.GetComponent<BossStatus>();
		control.m_BossComm = BossJoin( boss );
		control.m_TargetSelect = boss.GetComponent<BossTargetSelect>();
		control.m_Damage = boss.GetComponent<BossDamage>();
		control.m_AttackData = boss.GetComponent<BossAttackData>();
		control.m_StateBlock = boss.GetComponent<BossStateBlock>();
		control.m_LinkUtil = boss.GetComponent<BossMotionLinkUtility>();
		// the shot target and the lock object, on the chest
		control.m_ObjAttachInfo = new boss07Control.ObjectAttachInfo[] { new boss07Control.ObjectAttachInfo(), new boss07Control.ObjectAttachInfo() };
		control.m_ObjAttachInfo[0].gameObject = Node( "ShotTarget", boss );
		control.m_ObjAttachInfo[1].gameObject = Node( "LockObject", boss );
		foreach ( boss07Control.ObjectAttachInfo info in control.m_ObjAttachInfo ) {
			info.boneName = "nc_b_mune";
		}
		BossTargets( boss, control.m_ObjAttachInfo[1].gameObject, control.m_ObjAttachInfo[0].gameObject );

		boss07StateDecide decide = boss.AddComponent<boss07StateDecide>();
		decide.m_Control = control;
		control.m_StateDecide = decide;

		// the cyclone (its radii, the last attack's the larger) and its two attack colliders of those radii
		boss07CycloneObject cyclone = Node( "CycloneObject", _root, typeof( boss07CycloneObject ) ).GetComponent<boss07CycloneObject>();
		cyclone.m_Control = control;
		cyclone.m_CycloneParamRadius = BOSS07_CYCLONE_RADIUS;
		cyclone.m_CycloneLargeParamRadius = BOSS07_CYCLONE_LARGE_RADIUS;
		control.m_CycloneObject = cyclone;

		boss07Attack attack = boss.AddComponent<boss07Attack>();
		attack.m_Control = control;
		attack.m_AttackColider = BossHits( BossHit( "AttackHitDive", boss, BOSS07_DIVE_HIT_RADIUS ) );
		attack.m_AtkColCyclone = BossHit( "AtkColCyclone", cyclone.gameObject, BOSS07_CYCLONE_RADIUS );
		attack.m_AtkColCycloneLarge = BossHit( "AtkColCycloneLarge", cyclone.gameObject, BOSS07_CYCLONE_LARGE_RADIUS );
		cyclone.m_TrAtkColCyclone = attack.m_AtkColCyclone.transform;
		cyclone.m_TrAtkColCycloneLarge = attack.m_AtkColCycloneLarge.transform;
		Weapons( attack, boss );
		control.m_Attack = attack;
		// placed once its parts are made (they keep the places they are made at)
		boss.transform.position = BOSS07_START_POS;
	}

	/// <summary>
	/// map003_ruincity_bee: the boss weapon parameters, boss08Collection (the generators register there), the generator
	/// formations, and boss 08 with the components and inspector fields its scripts use. The model is joined by
	/// BossBundleInitialize in the game (SendMessage "BunbleInit" right after the boss is made, before its scripts start); here Boss0708ModelJoin sends it on Awake.
	/// </summary>
	public static void SetupBoss08( GameObject _root )
	{
		Node( "BossWepParamCollection", _root, typeof( BossWepParamCollection ) );
		Node( "boss08Collection", _root, typeof( boss08Collection ) );
		GameObject model = BossModel( BOSS08_MODEL_PATH, BOSS08_MODEL_NODES );
		// the clips the tasks wait in: the generator set / taken at 1.4 s, the rise after a fall from 1.5 s, the last
		// attack fired 0.6 s - 1.4 s in; the flash bomb charges for three turns of its loop
		BossClip( BOSS08_MODEL_PATH, "bs008_generator_recovery", 2.0f, WrapMode.Default );
		BossClip( BOSS08_MODEL_PATH, "bs008_down_ed", 2.5f, WrapMode.Default );
		BossClip( BOSS08_MODEL_PATH, "bs008_finish_st", 2.0f, WrapMode.Default );
		BossClip( BOSS08_MODEL_PATH, "bs008_atk_missile_lp", 1.0f, WrapMode.Loop );

		// the flash bomb: it fires its bombs with its own attack
		BossBullet( BOSS08_FLASH_BOMB_BULLET_PATH );
		GameObject flashBomb = ResourceLoadUtil.Load( BOSS08_FLASH_BOMB_PATH );
		if ( flashBomb.GetComponent<boss08FlashBomb>() == null ) {
			flashBomb.AddComponent<BossAttackData>();
			boss08FlashBombAttack flashAttack = flashBomb.AddComponent<boss08FlashBombAttack>();
			flashAttack.m_attackData = flashBomb.GetComponent<BossAttackData>();
			flashAttack.m_bombFireWeapon = BossWeapon( "BombFireWeapon", flashBomb );
			flashAttack.m_bombFireWideWeapon1 = BossWeapon( "BombFireWideWeapon1", flashBomb );
			flashAttack.m_bombFireWideWeapon2 = BossWeapon( "BombFireWideWeapon2", flashBomb );
			flashAttack.m_bombFireWideWeapon3 = BossWeapon( "BombFireWideWeapon3", flashBomb );
			BossLockOn( flashAttack, flashBomb );
			flashBomb.AddComponent<boss08FlashBomb>().m_attack = flashAttack;
		}

		GameObject boss = BossNode( "boss008", _root );
		boss08Control control = boss.AddComponent<boss08Control>();
		control.m_CharacterController = boss.GetComponent<CharacterController>();
		control.m_BossComm = BossJoin( boss );
		control.m_Status = boss.GetComponent<BossStatus>();
		control.m_targetSelect = boss.GetComponent<BossTargetSelect>();
		control.m_BossDamage = boss.GetComponent<BossDamage>();
		control.m_bossAttackData = boss.GetComponent<BossAttackData>();
		control.m_LinkUtil = boss.GetComponent<BossMotionLinkUtility>();
		control.m_NeedleCollider = BossHit( "NeedleCollider", boss, BOSS08_NEEDLE_HIT_RADIUS );
		control.m_HoveringEffectPos = Node( "HoveringEffectPos", boss ).transform;
		control.m_NeedleEffectPos = Node( "NeedleEffectPos", boss ).transform;
		control.m_LockObject = Node( "LockObject", boss );
		control.m_ShotTarget = Node( "ShotTarget", boss );
		control.m_NoEnter = new GameObject[] { Node( "NoEnterBody", boss ), Node( "NoEnterGene", boss ) };
		BossTargets( boss, control.m_LockObject, control.m_ShotTarget );
		control.m_GeneratorPrefab = new GameObject[BOSS08_FORMATION_COUNT];
		for ( int i = 0; i < BOSS08_FORMATION_COUNT; ++i ) {
			control.m_GeneratorPrefab[i] = EngineLoop.CreatePrefab( "boss08Generator" + i, typeof( boss08GenCreate ) );
		}

		boss08StateDecide decide = boss.AddComponent<boss08StateDecide>();
		decide.m_Control = control;
		control.m_StateDecide = decide;

		boss08Attack attack = boss.AddComponent<boss08Attack>();
		attack.m_control = control;
		attack.m_attackColider = BossHits( BossHit( "AttackHitNeedle", boss, BOSS08_NEEDLE_HIT_RADIUS ) );
		Weapons( attack, boss );
		control.m_Attack = attack;

		boss.AddComponent<Boss0708ModelJoin>().m_Model = model;
		boss.transform.position = BOSS08_START_POS;
	}

	/// <summary>The boss model prefab the controller loads: an Animation and the named nodes its scripts look up.</summary>
	static GameObject BossModel( string _path, string[] _nodes )
	{
		GameObject model = ResourceLoadUtil.Load( _path );
		if ( model.GetComponent<Animation>() == null ) {
			model.AddComponent<Animation>();
			foreach ( string node in _nodes ) {
				Node( node, model );
			}
		}
		return model;
	}

	/// <summary>The boss object with the shared boss components, its damage linked to status and target select.</summary>
	static GameObject BossNode( string _name, GameObject _root )
	{
		GameObject boss = Node( _name, _root, typeof( CharacterController ), typeof( BossStatus ), typeof( BossTargetSelect ),
			typeof( BossDamage ), typeof( BossAttackData ), typeof( BossStateBlock ), typeof( BossMotionLinkUtility ) );
		BossDamage damage = boss.GetComponent<BossDamage>();
		damage.m_Status = boss.GetComponent<BossStatus>();
		damage.m_targetSelect = boss.GetComponent<BossTargetSelect>();
		return boss;
	}

	/// <summary>One PlayerWeapon child per PlayerWeapon field of the attack script, and the lock-on they aim with.</summary>
	static void Weapons( BossAttackBase _attack, GameObject _boss )
	{
		BossLockOn( _attack, _boss );
		foreach ( FieldInfo field in _attack.GetType().GetFields() ) {
			if ( field.FieldType == typeof( PlayerWeapon ) ) {
				field.SetValue( _attack, Node( field.Name, _boss, typeof( PlayerWeapon ) ).GetComponent<PlayerWeapon>() );
			}
		}
	}
}

/// <summary>
/// Plays BossBundleInitialize's part for boss 08: sends the boss the loaded model ("BunbleInit") when it is made, before its scripts start.
/// </summary>
public class Boss0708ModelJoin : MonoBehaviour
{
	public GameObject m_Model;

	void Awake()
	{
		GameObject model = (GameObject)Object.Instantiate( m_Model );
		SendMessage( "BunbleInit", model );
	}
}
