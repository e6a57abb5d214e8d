using System.Linq;
using UnityEngine;
using Xunit;

[Collection( "Engine" )]
public sealed class Boss0708Tests : EngineTest
{
	/// <summary>
	/// Loads a map through the host's builder (the SoundManager the title scene leaves behind made first) and runs
	/// until the local player is on the stage; the player then stands _dist away from the map's centre.
	/// </summary>
	static PlayerControl StartMap( string _level, float _dist )
	{
		new GameObject( "SoundManager" ).AddComponent<SoundManager>();
		RoomMission.Select( MissionList.instance.Get( 0 ) );
		Application.LoadLevel( _level );
		EngineLoop.Run( 3 );
		PlayerControl player = EngineLoop.FindAll<PlayerControl>().First();
		Assert.True( EngineLoop.RunUntil( () => StageStatic.instance.playerCollection.length > 0, 300 ) );
		player = StageStatic.instance.playerCollection[0];
		player.transform.position = new Vector3( 0f, 0f, _dist );
		return player;
	}

	/// <summary>
	/// Hits _boss the way a bullet does (SendMessage ApplyDamage) until its life state is _state.
	/// </summary>
	static bool HitUntil( GameObject _boss, BossStatus _status, PlayerControl _player, BossStatus.LifeState _state )
	{
		WeaponParam param = null;
		foreach ( WeaponParam p in BossWepParamCollection.instance.m_param ) {
			if ( param == null && p.damageType == WeaponParam.DamageType.DAMAGE && p.attackPower > 0 ) {
				param = p;
			}
		}
		for ( int i = 0; i < 10000 && _status.NowState != _state; i++ ) {
			_boss.SendMessage( "ApplyDamage", new ShotHitInfo( new AttackInfo( _player, null, param ), _boss.transform.position, 0.0f, false ) );
		}
		return _status.NowState == _state;
	}

	/// <summary>While the bee takes a generator in, its recovery motion has run to 1.4 s (the stand-in's blank clip stops at one).</summary>
	static bool HoldRecovery( boss08Control _bee, AnimationState _recovery )
	{
		if ( _bee.Motion.NowRequestState == (int)boss08Motion.AnimeRequestState.CollectGenerator_St && _recovery.time < 1.4f ) {
			_recovery.time = 1.4f;
		}
		return true;
	}

	[Fact]
	public void EagleFliesDivesAndRaisesItsCycloneAtHalfLife()
	{
		PlayerControl player = StartMap( "map003_mountain_eagle", 500f );
		boss07Control eagle = (boss07Control)Object.FindObjectOfType( typeof( boss07Control ) );
		Assert.True( eagle.MoveControl.Flying );
		Assert.InRange( eagle.transform.position.y, eagle.InitPosY - 5f, eagle.InitPosY + 5f );

		// at middle range the first-life lists are the energy blast and the dive
		Assert.True( EngineLoop.RunUntil( () => eagle.Motion.NowRequestState == (int)boss07Motion.AnimeRequestState.Dive_St, 30 * 120 ) );

		// half its life gone, the cyclone comes next (after the fall the damage causes)
		Assert.True( HitUntil( eagle.gameObject, eagle.m_Status, player, BossStatus.LifeState.Middle ) );
		Assert.True( EngineLoop.RunUntil( () => eagle.Motion.NowRequestState == (int)boss07Motion.AnimeRequestState.Cyclone_St, 30 * 120 ) );
	}

	[Fact]
	public void DamageMovesTheEaglesLifeStateOnAndBringsItDown()
	{
		PlayerControl player = StartMap( "map003_mountain_eagle", 500f );
		boss07Control eagle = (boss07Control)Object.FindObjectOfType( typeof( boss07Control ) );
		Assert.Equal( BossStatus.LifeState.First, eagle.LifeState );

		Assert.True( HitUntil( eagle.gameObject, eagle.m_Status, player, BossStatus.LifeState.Middle ) );
		Assert.True( EngineLoop.RunUntil( () => eagle.Motion.NowRequestState == (int)boss07Motion.AnimeRequestState.Rise_St, 30 * 10 ) );
		Assert.True( HitUntil( eagle.gameObject, eagle.m_Status, player, BossStatus.LifeState.Pinch ) );
	}

	[Fact]
	public void BeeSetsUpAndCollectsItsGeneratorsAndFiresNeedleAndFlashBomb()
	{
		PlayerControl player = StartMap( "map003_ruincity_bee", 600f );
		boss08Control bee = (boss08Control)Object.FindObjectOfType( typeof( boss08Control ) );

		// the stand-in's blank clips last one second; the generator motion holds past the 1.4 s where the tasks set and take the generator
		AnimationState recovery = bee.Motion.Animation["bs008_generator_recovery"];
		recovery.wrapMode = WrapMode.ClampForever;

		// it flies over from the far side and sets a generator down, and collects it when its time is up
		Assert.True( EngineLoop.RunUntil( () => boss08Collection.instance.GeneratorArray.Length > 0, 30 * 60 ) );
		Assert.True( EngineLoop.RunUntil( () => bee.Motion.NowRequestState == (int)boss08Motion.AnimeRequestState.CollectGenerator_St, 30 * 90 ) );
		Assert.True( EngineLoop.RunUntil( () => HoldRecovery( bee, recovery ) && boss08Collection.instance.GeneratorArray.Length == 0, 30 ) );

		// at close range, the needle is on every table
		Assert.True( EngineLoop.RunUntil( () => HoldRecovery( bee, recovery ) && bee.Status == boss08Control.AIState.NeedleAttack, 30 * 300 ) );

		// damage moves it to its middle life and it goes down
		Assert.True( HitUntil( bee.gameObject, bee.m_Status, player, BossStatus.LifeState.Middle ) );
		Assert.True( EngineLoop.RunUntil( () => bee.Status == boss08Control.AIState.Down, 30 * 10 ) );

		// the flash bomb is on the middle and pinch tables, at middle and far range: the player steps back 300 while the bee waits
		Assert.True( EngineLoop.RunUntil( () => {
			HoldRecovery( bee, recovery );
			if ( bee.Status == boss08Control.AIState.SkillWait ) {
				Vector3 pos = bee.transform.position;
				pos.y = 0f;
				player.transform.position = pos + Vector3.forward * 300f;
			}
			return bee.Status == boss08Control.AIState.FlashBomb;
		}, 30 * 600 ) );
	}
}
