using System.Linq;
using UnityEngine;
using Xunit;

[Collection( "Engine" )]
public sealed class Boss01Tests : EngineTest
{
	/// <summary>
	/// Loads boss 01's map through the host's builder and runs until the local player (made by its PlayerInitializer)
	/// is on the stage, 300 in front of the boss. The SoundManager the title scene leaves behind (DontDestroyOnLoad)
	/// is made first, as the game starts there. The room's mission is selected first, as
	/// the game reaches a map only from a room; PlayerControl.Start puts the player on the stage.
	/// </summary>
	static boss01Control StartMap()
	{
		new GameObject( "SoundManager" ).AddComponent<SoundManager>();
		RoomMission.Select( MissionList.instance.Get( 0 ) );
		Application.LoadLevel( "map001_dome_gorilla" );
		EngineLoop.Step();
		boss01Control control = (boss01Control)Object.FindObjectOfType( typeof( boss01Control ) );
		Assert.NotNull( control );
		EngineLoop.Run( 2 );
		PlayerControl player = EngineLoop.FindAll<PlayerControl>().First();
		player.transform.position = control.transform.position + Vector3.forward * 300.0f;
		Assert.True( EngineLoop.RunUntil( () => StageStatic.instance.playerCollection.length > 0, 300 ) );
		return control;
	}

	/// <summary>
	/// Hits the boss the way a bullet does (SendMessage ApplyDamage) with one of the boss weapon parameters.
	/// </summary>
	static void Hit( boss01Control _control, PlayerControl _player )
	{
		WeaponParam param = null;
		foreach ( WeaponParam p in BossWepParamCollection.instance.m_param ) {
			if ( param == null && p.damageType == WeaponParam.DamageType.DAMAGE && p.attackPower > 0 ) {
				param = p;
			}
		}
		ShotHitInfo info = new ShotHitInfo( new AttackInfo( _player, null, param ), _control.transform.position, 0.0f, false );
		_control.gameObject.SendMessage( "ApplyDamage", info );
	}

	[Fact]
	public void PicksThePlayerAndAttacks()
	{
		boss01Control control = StartMap();
		PlayerControl player = StageStatic.instance.playerCollection[0];
		boss01Attack attack = control.GetComponent<boss01Attack>();

		Assert.True( EngineLoop.RunUntil( () => control.Target == player.transform && attack.isAttack, 900 ) );
		Assert.Equal( BossStatus.LifeState.First, control.LifeState );
	}

	[Fact]
	public void DamageMovesTheLifeStateOnAndTheGimmickStarts()
	{
		boss01Control control = StartMap();
		PlayerControl player = StageStatic.instance.playerCollection[0];
		boss01StateDecide decide = control.GetComponent<boss01StateDecide>();
		boss01MapGimmickManager gimmicks = boss01MapGimmickManager.instance;

		// the first life state has no rubble attack: the floors stay down
		EngineLoop.Run( 600 );
		foreach ( boss01MapGimmick g in gimmicks.GimmickArray ) {
			Assert.True( g.isEnd );
		}

		BossStatus status = control.GetComponent<BossStatus>();
		while ( control.LifeState == BossStatus.LifeState.First ) {
			Hit( control, player );
		}
		Assert.Equal( BossStatus.LifeState.Middle, control.LifeState );
		Assert.True( status.NowLife <= status.MaxLife / 2 );

		// the new life state starts the gimmick: rubble, the floors rise, the boss jumps onto the floor farthest from its target
		Assert.True( EngineLoop.RunUntil( () => control.isGimmickStart, 600 ) );
		Assert.True( EngineLoop.RunUntil( () => decide.NowGimmick != null, 600 ) );
		boss01MapGimmick floor = decide.NowGimmick;
		Assert.False( floor.isEnd );
		Assert.True( EngineLoop.RunUntil( () => MathUtil.GetCircleDistance( control.transform.position, floor.transform.position ) < 100.0f, 300 ) );
	}

	[Fact]
	public void LifeAtZeroDestroysTheBoss()
	{
		boss01Control control = StartMap();
		PlayerControl player = StageStatic.instance.playerCollection[0];
		BossStatus status = control.GetComponent<BossStatus>();

		while ( status.NowLife > 0 ) {
			Hit( control, player );
		}
		Assert.True( EngineLoop.RunUntil( () => StageStatic.instance.isBossDestroy, 300 ) );
	}

	[Fact]
	public void ActionListsKeepTheRubbleOutOfTheFirstStateAndTheGimmickApart()
	{
		boss01ActionList list = new boss01ActionList( 1 );

		foreach ( BossActionDecide.ActionDecide[] range in list.FirstAction ) {
			foreach ( BossActionDecide.ActionDecide act in range ) {
				Assert.NotEqual( (int)boss01StateDecide.ActionState.Gareki, act.StateNo );
			}
		}
		Assert.Contains( list.MiddleAction[0], act => act.StateNo == (int)boss01StateDecide.ActionState.Gareki );
		foreach ( BossActionDecide.ActionDecide[] range in list.GetGimmickAction() ) {
			Assert.NotEmpty( range );
			foreach ( BossActionDecide.ActionDecide act in range ) {
				Assert.True( act.StateNo == (int)boss01StateDecide.ActionState.Missile || act.StateNo == (int)boss01StateDecide.ActionState.GimmickJump );
			}
		}
	}
}
