using System;
using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// MissionFactor's end rules the map holds in MissionScene's factor arrays, judged offline by MissionScene (no game
/// server: the title's test start), each driven through the game's own code. All players dead (PLAYER_ALL_DEAD in
/// the failed factors) is not covered: MissionFactor.CheckPlayerAllDead always returns Normal in the first commit, so
/// a dead player (PlayerLife at 0) leaves the mission running.
/// </summary>
[Collection( "Engine" )]
public sealed class MissionFactorTests : ServerTest
{
	const string LEVEL = "map002_savanna_lizard";

	/// <summary>
	/// A rule in the map's success factors, met through the game's code, ends the mission with Success once
	/// MissionScene's end wait is over (SceneManager.missionResult), and the result screen follows:
	/// "targets": the map's TargetObjects (with their TargetObjectManager) broken by hits of the player's rifle on
	/// their TargetObjectHit parts; "npc": the map's NpcCharacter, met by the player's catch area, follows the
	/// player and walks into its NpcGoalArea (NpcGoalManager).
	/// </summary>
	[Theory]
	[InlineData( "targets" )]
	[InlineData( "npc" )]
	public void SuccessRuleEndsTheMissionWithSuccessAndOpensTheResult( string _rule )
	{
		LogInWithCharacter( "Factor" );
		// a room with the first mission, as the create-room window makes it (the player's start position reads its rank)
		RoomInfo room = new RoomInfo();
		room.roomNo = 0;
		MissionRoomComm.CreateNewRoom( room );
		MissionRoomComm.MissionSettingNewRoom( MissionList.instance.Get( 0 ), string.Empty );
		// This waits until the room setup has finished before the level loads, since the start
		// position reads the room's rank.
		Assert.True( Until( () => MissionRoomComm.instance.isRoomInEnd, 10 ) );
		// The builder is registered before OnTitleEnd loads the level, so the factors and objects
		// are in the scene that MissionScene judges.
		EngineLoop.RegisterLevel( LEVEL, () => SceneBuilders.BuildMission( LEVEL, false, root => {
			MissionScene scene = root.GetComponent<MissionScene>();
			if ( _rule == "targets" ) {
				// This is the only success factor, so the mission can only succeed once every
				// target is broken.
				scene.m_successFactor1 = new MissionFactor[] { Factor( MissionFactor.FactorType.TARGET_OBJECT_ALL_BREAK ) };
				SceneBuilders.Node( "TargetObjectManager", root, typeof( TargetObjectManager ) );
				Target( root, "Target0", new Vector3( 10f, 0f, 10f ) );
				Target( root, "Target1", new Vector3( -10f, 0f, 10f ) );
			} else {
				scene.m_successFactor1 = new MissionFactor[] { Factor( MissionFactor.FactorType.NPC_ALL_GOAL ) };
				SceneBuilders.Node( "NpcGoalManager", root, typeof( NpcGoalManager ) );
				Npc( root, new Vector3( 0f, 0f, 30f ) );
				GameObject goal = SceneBuilders.Node( "NpcGoalArea", root, typeof( NpcGoalArea ), typeof( SphereCollider ) );
				goal.transform.position = new Vector3( 0f, 0f, 15f );
				goal.GetComponent<SphereCollider>().radius = 2f;
			}
		} ) );
		SceneManager.instance.missionType = SceneManager.MissionType.SavannaLizard;
		SceneManager.instance.OnTitleEnd();
		Assert.True( EngineLoop.RunUntil( () => Application.loadedLevelName == LEVEL && MissionScene.instance != null
			&& StageStatic.instance != null && StageStatic.instance.playerCollection.length > 0, 60 * 60 ) );
		PlayerControl player = StageStatic.instance.playerCollection[0];
		EngineLoop.Run( 10 );
		// With no rule met yet, the result is still Invalid and the state Main. So the Success
		// below comes from the rule, not from the mission ending by itself.
		Assert.Equal( MissionResult.Result.Invalid, SceneManager.instance.missionResult.result );
		Assert.Equal( MissionScene.State.Main, MissionScene.instance.m_state );
		// Exceptions are checked before the rule is driven, so a setup failure shows apart from
		// one caused by the rule.
		Assert.True( Exceptions() == string.Empty, Exceptions() );

		if ( _rule == "targets" ) {
			BreakTargets( player );
		} else {
			LeadNpcToGoal( player );
		}

		// The result is set only after MissionScene's end wait, so it is polled. 60 * 60 caps the
		// loop at 3600 steps.
		Assert.True( EngineLoop.RunUntil( () => SceneManager.instance.missionResult.result != MissionResult.Result.Invalid, 60 * 60 ), Last( 15 ) );
		Assert.Equal( MissionResult.Result.Success, SceneManager.instance.missionResult.result );
		Assert.True( EngineLoop.RunUntil( () => Application.loadedLevelName == "menuMissionResult" && Find<ResultScene>() != null, 60 * 60 ),
			Application.loadedLevelName + "\n" + Last( 15 ) );
		Assert.True( Exceptions() == string.Empty, Exceptions() );
	}

	/// <summary>
	/// The exceptions the game logged (the loop logs them and goes on).
	/// </summary>
	static string Exceptions()
	{
		// Any logged message containing "Exception" counts. An empty result means none was logged.
		return string.Join( "\n", Array.FindAll( UnityEngine.Debug.Messages, m => m.Contains( "Exception" ) ) );
	}

	static MissionFactor Factor( MissionFactor.FactorType _type )
	{
		MissionFactor factor = new MissionFactor();
		factor.m_factorType = _type;
		return factor;
	}

	/// <summary>
	/// A breakable target as a map holds it: the TargetObject with its lock-on object, and its hit part
	/// (TargetObjectHit with a collider) that bullets hit.
	/// </summary>
	static void Target( GameObject _root, string _name, Vector3 _position )
	{
		GameObject obj = SceneBuilders.Node( _name, _root, typeof( TargetObject ) );
		obj.transform.position = _position;
		TargetObject target = obj.GetComponent<TargetObject>();
		target.m_maxLife = 300;
		target.m_lockObject = SceneBuilders.Node( "LockOn", obj );
		GameObject hit = SceneBuilders.Node( "Hit", obj, typeof( TargetObjectHit ), typeof( SphereCollider ) );
		hit.transform.localPosition = Vector3.zero;
		hit.GetComponent<TargetObjectHit>().m_parent = target;
	}

	/// <summary>
	/// An NPC as a map holds it: NpcCharacter with its model's Animation and its catch part (tag npc, with a collider).
	/// </summary>
	static void Npc( GameObject _root, Vector3 _position )
	{
		GameObject obj = SceneBuilders.Node( "Npc", _root, typeof( NpcCharacter ) );
		obj.transform.position = _position;
		NpcCharacter npc = obj.GetComponent<NpcCharacter>();
		npc.m_rotationBaseAngle = 10f;
		npc.m_moveStopAngle = 60f;
		npc.m_rotationSpeed = 180f;
		npc.m_rotationSpeedInMove = 2f;
		npc.m_moveSpeed = 5f;
		// The NPC stops within 2 of the player and starts again beyond 4. The gap keeps it from
		// stopping and starting on each step.
		npc.m_moveLimitDistance = 2f;
		npc.m_moveRestartDistance = 4f;
		SceneBuilders.Node( "Model", obj, typeof( Animation ) );
		GameObject catchPart = SceneBuilders.Node( "Catch", obj, typeof( NpcCharacterCatch ), typeof( SphereCollider ) );
		catchPart.transform.localPosition = Vector3.zero;
		catchPart.tag = GameConst.TAG_NPC;
	}

	/// <summary>
	/// Hits each target's hit part with the player's rifle the way a bullet does (SendMessage OnAttackHit) until all
	/// are broken; the mission goes on while one is left.
	/// </summary>
	static void BreakTargets( PlayerControl _player )
	{
		WeaponParam rifle = _player.weaponManager.activeWeapon.GetWeaponParam( WeaponData.ActionType.ACT1 );
		// The hits are copied into a fixed array before any target is destroyed, so breaking them
		// does not change what is walked.
		TargetObjectHit[] hits = new System.Collections.Generic.List<TargetObjectHit>( EngineLoop.FindAll<TargetObjectHit>() ).ToArray();
		Assert.Equal( 2, hits.Length );
		for ( int i = 0; i < hits.Length; ++i ) {
			TargetObjectHit hit = hits[i];
			// The cap of 1000 hits makes a target that never breaks fail at the assert instead of
			// looping. hit compares equal to null once its object is destroyed.
			for ( int n = 0; n < 1000 && hit != null; ++n ) {
				hit.gameObject.SendMessage( "OnAttackHit", new ShotHitInfo( new AttackInfo( _player, null, rifle ), hit.transform.position, 0f, false ),
					SendMessageOptions.DontRequireReceiver );
				EngineLoop.Step();
			}
			Assert.True( hit == null, "target not broken" );
			// Only after the first break, 30 steps show that one target left keeps the mission in
			// Main.
			if ( i == 0 ) {
				EngineLoop.Run( 30 );
				Assert.Equal( MissionScene.State.Main, MissionScene.instance.m_state );
				Assert.False( TargetObjectManager.instance.isAllBreak );
			}
		}
		Assert.True( TargetObjectManager.instance.isAllBreak );
	}

	/// <summary>
	/// The player's catch area meets the NPC (its BossItemCatch gets the NPC's trigger contact), the NPC turns and
	/// walks to the player, and on its way enters the goal area: the stand-in has no trigger events, so the contact
	/// of the NPC's collider with the goal's sphere is delivered as OnTriggerEnter when their spheres overlap.
	/// </summary>
	static void LeadNpcToGoal( PlayerControl _player )
	{
		NpcCharacter npc = Find<NpcCharacter>();
		SphereCollider npcCollider = npc.GetComponentInChildren<NpcCharacterCatch>().GetComponent<SphereCollider>();
		BossItemCatch itemCatch = _player.GetComponentInChildren<BossItemCatch>();
		itemCatch.gameObject.SendMessage( "OnTriggerEnter", npcCollider );
		Vector3 start = npc.transform.position;

		Assert.True( EngineLoop.RunUntil( () => {
			NpcGoalArea goal = Find<NpcGoalArea>();
			if ( goal != null ) {
				SphereCollider area = goal.GetComponent<SphereCollider>();
				// The spheres overlap when the distance between centres is at most the sum of the
				// radii. Goal at z 15 and NPC at z 30 means the NPC must come within those radii
				// of z 15, so it walks well over 10.
				if ( ( area.transform.position - npcCollider.transform.position ).magnitude <= area.radius + npcCollider.radius ) {
					goal.gameObject.SendMessage( "OnTriggerEnter", npcCollider );
				}
			}
			return NpcGoalManager.instance.isGoalAll;
		}, 60 * 60 ), "npc at " + npc.transform.position + " player at " + _player.attachTransform.position + "\n" + Last( 15 ) );
		// Moving more than 10 from its start shows the NPC walked to the goal.
		Assert.True( ( npc.transform.position - start ).magnitude > 10f );
		EngineLoop.Run( 2 );
		Assert.True( npc.isGoal );
	}
}
