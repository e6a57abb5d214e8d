using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection( "Engine" )]
public sealed class Boss0405Tests : EngineTest
{
	/// <summary>
	/// Loads a boss map through the host's builder; _block (if any) is handed to the boss's state block before its
	/// first frame, the way BossComm hands over the host's actions. Runs until the local player is on the stage,
	/// 300 in front of the boss. The SoundManager the title scene leaves behind (DontDestroyOnLoad) is made first,
	/// as the game starts there. The room's mission is selected first, as the
	/// game reaches a map only from a room; PlayerControl.Start puts the player on the stage.
	/// </summary>
	static T StartMap<T>( string _level, params int[] _block ) where T : MonoBehaviour
	{
		new GameObject( "SoundManager" ).AddComponent<SoundManager>();
		RoomMission.Select( MissionList.instance.Get( 0 ) );
		Application.LoadLevel( _level );
		EngineLoop.Step();
		T control = (T)Object.FindObjectOfType( typeof( T ) );
		Assert.NotNull( control );
		foreach ( int state in _block ) {
			control.GetComponent<BossStateBlock>().AddBlock( new BossStateBlock.StateBlockInfo( state, 0, -1 ) );
		}
		EngineLoop.Run( 2 );
		PlayerControl player = EngineLoop.FindAll<PlayerControl>().First();
		player.transform.position = control.transform.position + Vector3.forward * 300.0f;
		Assert.True( EngineLoop.RunUntil( () => StageStatic.instance.playerCollection.length > 0, 300 ) );
		return control;
	}

	/// <summary>
	/// Hits _target the way a bullet does (SendMessage ApplyDamage) with one of the boss's own weapon parameters.
	/// </summary>
	static void Hit( GameObject _target, MonoBehaviour _boss )
	{
		PlayerControl player = StageStatic.instance.playerCollection[0];
		WeaponParam param = _boss.GetComponent<BossAttackData>().GetWeaponParam( 0 );
		ShotHitInfo info = new ShotHitInfo( new AttackInfo( player, null, param ), _target.transform.position, 0.0f, false );
		_target.SendMessage( "ApplyDamage", info );
	}

	static int Count<T>( string _name ) where T : Component
	{
		int count = 0;
		foreach ( T c in EngineLoop.FindAll<T>() ) {
			if ( c.name.StartsWith( _name ) ) {
				++count;
			}
		}
		return count;
	}

	[Fact]
	public void Boss04RollsAlongTheCourseFromItsActionList()
	{
		boss04Control control = StartMap<boss04Control>( "map007_cave_lizard" );
		Vector3 start = control.transform.position;

		// every list of the first life state starts with a roll
		var rolls = new List<boss04Control.AIState> { boss04Control.AIState.RollStraight,
			boss04Control.AIState.RollCurve_L, boss04Control.AIState.RollBound_R };
		Assert.True( EngineLoop.RunUntil( () => rolls.Contains( control.Status ), 60 ) );
		boss04Control.AIState roll = control.Status;
		Assert.True( EngineLoop.RunUntil( () => control.Status != roll, 1200 ) );

		// it stops at an end of the route it rolled
		BossMoveNode route = BossMoveNodeCollection.instance.GetBossMoveNode( control.BeforeMoveNodeName );
		int end = route.GetNearNodeNo( control.transform.position );
		Assert.True( end == 0 || end == route.NodesCount - 1 );
		Assert.True( Vector3.Distance( route.GetNodePos( end ), control.transform.position ) < 30.0f );
		Assert.True( Vector3.Distance( start, control.transform.position ) > 500.0f );
	}

	[Fact]
	public void Boss04BoundsJumpsOntoTheStickAndFiresItsBeam()
	{
		boss04Control control = StartMap<boss04Control>( "map007_cave_lizard", (int)boss04StateDecide.ActionState.RollBound_R );
		// the stand-in's blank clips last 1 s; the beam starts 1.45 s into the real clip, so the blank one loops
		control.BossModel.GetComponent<Animation>()["bs004_atk_laser_st"].wrapMode = WrapMode.Loop;

		Assert.True( EngineLoop.RunUntil( () => control.Status == boss04Control.AIState.RollJump, 900 ) );
		Assert.True( EngineLoop.RunUntil( () => control.Status == boss04Control.AIState.StickIdle, 900 ) );
		Assert.True( EngineLoop.RunUntil( () => control.Status == boss04Control.AIState.StickBeam, 300 ) );
		Assert.Equal( 0, Count<ShotBullet>( "Boss004BeamBlt" ) );
		Assert.True( EngineLoop.RunUntil( () => Count<ShotBullet>( "Boss004BeamBlt" ) == 2, 120 ) );
	}

	[Fact]
	public void Boss04DamageMovesItsLifeStateOnToDeath()
	{
		boss04Control control = StartMap<boss04Control>( "map007_cave_lizard" );
		BossStatus status = control.GetComponent<BossStatus>();

		while ( control.LifeState == BossStatus.LifeState.First ) {
			Hit( control.gameObject, control );
		}
		Assert.Equal( BossStatus.LifeState.Middle, control.LifeState );
		while ( control.LifeState == BossStatus.LifeState.Middle ) {
			Hit( control.gameObject, control );
		}
		Assert.Equal( BossStatus.LifeState.Pinch, control.LifeState );
		while ( status.NowLife > 0 ) {
			Hit( control.gameObject, control );
		}
		Assert.True( EngineLoop.RunUntil( () => control.isDead || control.Status == boss04Control.AIState.LastAttack_Die, 300 ) );
	}

	[Fact]
	public void Boss05ChargesFiresItsMortarAndItsGimmicksTakeDamage()
	{
		boss05Control control = StartMap<boss05Control>( "map005_desert_dino",
			(int)boss05StateDecide.ActionState.Charge1, (int)boss05StateDecide.ActionState.Cannon );
		boss05Attack attack = control.GetComponent<boss05Attack>();

		Assert.True( EngineLoop.RunUntil( () => control.Status == boss05Control.AIState.Charge1, 60 ) );
		Vector3 start = control.transform.position;
		Assert.True( EngineLoop.RunUntil( () => attack.isAttack, 600 ) );
		Assert.True( EngineLoop.RunUntil( () => control.Status == boss05Control.AIState.Cannon, 1200 ) );
		Assert.True( Vector3.Distance( start, control.transform.position ) > 20.0f );
		Assert.True( EngineLoop.RunUntil( () => Count<boss05Mortar>( "Boss005Mortar" ) > 0, 300 ) );

		boss05GimmickControl gimmick = boss05Collection.instance.GimmickArray[0];
		GameObject hit = gimmick.m_HitColliders[0].gameObject;
		Assert.False( hit.active );
		int life = gimmick.Life;
		Hit( gimmick.gameObject, control );
		Assert.Equal( life - 1, gimmick.Life );
		while ( gimmick.Life > 0 ) {
			Hit( gimmick.gameObject, control );
		}
		EngineLoop.Run( 1 );
		Assert.True( hit.active );
	}

	[Fact]
	public void Boss05DamageMovesItsLifeStateOnToDeath()
	{
		boss05Control control = StartMap<boss05Control>( "map005_desert_dino" );
		BossStatus status = control.GetComponent<BossStatus>();

		while ( control.LifeState == BossStatus.LifeState.First ) {
			Hit( control.gameObject, control );
		}
		Assert.Equal( BossStatus.LifeState.Middle, control.LifeState );
		while ( control.LifeState == BossStatus.LifeState.Middle ) {
			Hit( control.gameObject, control );
		}
		Assert.Equal( BossStatus.LifeState.Pinch, control.LifeState );
		while ( status.NowLife > 0 ) {
			Hit( control.gameObject, control );
		}
		Assert.True( EngineLoop.RunUntil( () => control.isDead || control.Status == boss05Control.AIState.LastAttack_Die, 300 ) );
	}
}
