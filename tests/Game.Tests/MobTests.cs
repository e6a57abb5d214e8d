using System;
using UnityEngine;
using Xunit;

/// <summary>
/// A mob of the boss maps (EnemyLoopAvoidMob, spawned by EnemyLoopAvoidMobRespawn as a boss map places it) in a
/// mission scene with the local player (PlayerScene): it takes the player as its target, closes in, fires on its
/// attack timer, and the player's fire takes its life through the BossDamage of its hit part until it dies.
/// </summary>
[Collection( "Engine" )]
public sealed class MobTests : ServerTest
{
	const int MOB_LIFE = 300;

	[Fact]
	public void AMobTargetsThePlayerClosesInFiresAndDiesOfItsDamage()
	{
		MobSetupInfo info = new MobSetupInfo();
		info.MobPrefab = MobPrefab();
		info.AppearTime = 0.5f;
		info.Life = MOB_LIFE;
		info.LiveTime = 600f;
		EnemyLoopAvoidMobRespawn respawn = null;
		PlayerControl player = PlayerScene.Start( root => {
			SceneBuilders.Node( "BossWepParamCollection", root, typeof( BossWepParamCollection ) );
			respawn = SceneBuilders.Node( "MobRespawn", root, typeof( EnemyLoopAvoidMobRespawn ) ).GetComponent<EnemyLoopAvoidMobRespawn>();
			respawn.transform.position = new Vector3( 0f, 0f, 500f );
			respawn.m_mobSetupInfo = info;
			respawn.DebugOnce = true;
		} );

		// it appears at the respawn point and takes the player as its target
		Assert.True( EngineLoop.RunUntil( () => Mob() != null, 60 ), TestScenes.Errors() );
		EnemyLoopAvoidMob mob = Mob();
		Assert.Same( player, mob.TargetPlayer );
		float start = Distance( mob, player );

		// it closes in and attacks on its timer: its bullets fly at the player
		Assert.True( EngineLoop.RunUntil( () => mob.isAttackState, 1800 ), "dist " + start + " -> " + Distance( mob, player ) + " pos " + mob.transform.position + " " + TestScenes.Errors() + TestScenes.Last( 10 ) );
		Assert.True( Distance( mob, player ) < start );
		bool wasAttack = false;
		Assert.True( EngineLoop.RunUntil( () => { wasAttack |= mob.m_Attack.isAttack; return Shot( player ) != null; }, 900 ), "attacked " + wasAttack + " lock " + mob.m_Attack.LockObject + " bullets " + new System.Collections.Generic.List<ShotBullet>( EngineLoop.FindAll<ShotBullet>() ).Count + " param " + mob.m_Attack.GetParam( 1 ) + TestScenes.Errors() + TestScenes.Last( 10 ) );

		// the player's fire, locked on to it, hits its hit part: BossDamage takes the life off its BossStatus until it dies
		BossStatus status = mob.GetComponent<BossStatus>();
		int life = status.NowLife;
		for ( int i = 0; i < 40 && Mob() != null && status.NowLife == life; ++i ) {
			BattleInput.Attack( 15 );
		}
		Assert.True( status.NowLife < life, TestScenes.Errors() );
		for ( int i = 0; i < 200 && Mob() != null && !mob.isDead; ++i ) {
			BattleInput.Attack( 15 );
		}
		EngineLoop.Run( 2 );
		Assert.Null( Mob() );
		Assert.Null( GameObject.Find( "MobTempTarget" ) );
		TestScenes.AssertNoException();
	}

	static float Distance( EnemyLoopAvoidMob _mob, PlayerControl _player )
	{
		return ( _mob.transform.position - _player.attachTransform.position ).magnitude;
	}

	static EnemyLoopAvoidMob Mob()
	{
		foreach ( EnemyLoopAvoidMob mob in EngineLoop.FindAll<EnemyLoopAvoidMob>() ) {
			return mob;
		}
		return null;
	}

	/// <summary>A bullet aimed at the player's lock target.</summary>
	static ShotBullet Shot( PlayerControl _player )
	{
		GameObject target = _player.GetComponentInChildren<CameraLockObject>().gameObject;
		foreach ( ShotBullet bullet in EngineLoop.FindAll<ShotBullet>() ) {
			if ( bullet.target == target ) {
				return bullet;
			}
		}
		return null;
	}

	/// <summary>
	/// The mob prefab: EnemyLoopAvoidMob with its status, attack data, attack (three bullet weapons, its lock-on
	/// aimed at players), its lock target and its hit part (BossDamage on its status).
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
		attack.m_Bullet1Weapon = Weapon( "Bullet1Weapon", obj );
		attack.m_Bullet2Weapon = Weapon( "Bullet2Weapon", obj );
		attack.m_Bullet3Weapon = Weapon( "Bullet3Weapon", obj );
		GameObject lockObj = SceneBuilders.PrefabNode( "LockObj", obj, typeof( CameraLockObject ) );
		lockObj.GetComponent<CameraLockObject>().m_type = CameraLockObject.Type.Enemy;
		mob.m_lockObj = lockObj;
		GameObject hit = SceneBuilders.PrefabNode( "Hit", obj, typeof( BossDamage ), typeof( SphereCollider ), typeof( AttackHit ) );
		hit.GetComponent<BossDamage>().m_Status = mob.m_Status;
		hit.GetComponent<AttackHit>().m_HitObj = hit;
		hit.GetComponent<SphereCollider>().radius = 30f;
		hit.layer = UnityLayer.LAYER_NO_ENEMY_HIT;
		return obj;
	}

	static PlayerWeapon Weapon( string _name, GameObject _mob )
	{
		PlayerWeapon weapon = SceneBuilders.PrefabNode( _name, _mob, typeof( PlayerWeapon ) ).GetComponent<PlayerWeapon>();
		weapon.m_owner = _mob;
		return weapon;
	}
}
