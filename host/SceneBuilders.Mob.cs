using UnityEngine;

/// <summary>
/// The mobs of the mission maps: the mob table (MobRespawnParamCollection) with the mob prefab its rows name, and
/// the respawn point (EnemyLoopAvoidMobRespawn) that sends them at the players, added to every boss map.
/// </summary>
public static partial class SceneBuilders
{
	/// <summary>Where the mobs come in: ahead of the players' start, facing it.</summary>
	static readonly Vector3 MOB_RESPAWN_POS = new Vector3( 0.0f, 0.0f, 400.0f );

	/// <summary>The radius of a mob's hit part, the sphere the player's bullets hit.</summary>
	const float MOB_HIT_RADIUS = 30.0f;

	/// <summary>
	/// MobRespawnParamCollection (its m_mobPrefab: the prefab of the table's mob_prefab 1) and the respawn point,
	/// which takes the table's row for the boss's rank (appear time, life, speed, attack) in its Start.
	/// </summary>
	static void MobRespawn( GameObject _root )
	{
		MobRespawnParamCollection table = Node( "MobRespawnParamCollection", _root, typeof( MobRespawnParamCollection ) ).GetComponent<MobRespawnParamCollection>();
		table.m_mobPrefab = new GameObject[] { MobPrefab() };
		GameObject respawn = Node( "MobRespawn", _root, typeof( EnemyLoopAvoidMobRespawn ) );
		respawn.transform.position = MOB_RESPAWN_POS;
		respawn.transform.rotation = Quaternion.Euler( 0.0f, 180.0f, 0.0f );
	}

	/// <summary>
	/// The mob prefab: EnemyLoopAvoidMob with its status, attack data, attack (three bullet weapons, its lock-on aimed
	/// at the players), its Enemy lock target, and its hit part on the enemy layer, whose AttackHit hands the player's
	/// hits to the mob.
	/// </summary>
	static GameObject MobPrefab()
	{
		GameObject obj = EngineLoop.CreatePrefab( "Mob", typeof( CharacterController ), typeof( EnemyLoopAvoidMob ), typeof( BossStatus ),
			typeof( BossAttackData ), typeof( EnemyLoopAvoidMobAttack ), typeof( PlayerLockOn ), typeof( LockOnOwner ) );
		EnemyLoopAvoidMob mob = obj.GetComponent<EnemyLoopAvoidMob>();
		EnemyLoopAvoidMobAttack attack = obj.GetComponent<EnemyLoopAvoidMobAttack>();
		mob.m_Status = obj.GetComponent<BossStatus>();
		mob.m_AttackData = obj.GetComponent<BossAttackData>();
		mob.m_Attack = attack;
		attack.m_control = mob;
		attack.m_lockOnSystem = obj.GetComponent<PlayerLockOn>();
		attack.m_lockOnSystem.m_lockType = CameraLockObject.Type.Player;
		attack.m_lockOnOwner = obj.GetComponent<LockOnOwner>();
		attack.m_Bullet1Weapon = MobWeapon( "Bullet1Weapon", obj );
		attack.m_Bullet2Weapon = MobWeapon( "Bullet2Weapon", obj );
		attack.m_Bullet3Weapon = MobWeapon( "Bullet3Weapon", obj );
		mob.m_lockObj = PrefabNode( "LockObj", obj, typeof( CameraLockObject ) );
		mob.m_lockObj.GetComponent<CameraLockObject>().m_type = CameraLockObject.Type.Enemy;
		GameObject hit = PrefabNode( "Hit", obj, typeof( SphereCollider ), typeof( AttackHit ) );
		hit.layer = UnityLayer.LAYER_NO_ENEMY_HIT;
		hit.GetComponent<SphereCollider>().radius = MOB_HIT_RADIUS;
		hit.GetComponent<AttackHit>().m_HitObj = obj;
		return obj;
	}

	static PlayerWeapon MobWeapon( string _name, GameObject _mob )
	{
		PlayerWeapon weapon = PrefabPart<PlayerWeapon>( _name, _mob );
		weapon.m_owner = _mob;
		return weapon;
	}
}
