using System;
using System.Text;
using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// The online layer against the server stand-in: OnlineBehaviour logs in as TitleScene drives it and PlayerData
/// loads the stored character; a room that MissionRoomComm creates shows in a second client's room list.
/// </summary>
[Collection( "Engine" )]
public sealed class OnlineTests : ServerTest
{
	[Fact]
	public void OnlineBehaviourLogsInAndPlayerDataLoadsTheStoredCharacter()
	{
		OnlineBehaviour online = OnlineBehaviour.Instance();

		// the server already holds the player's character (made earlier from the same device id)
		RawClient maker = new RawClient( online.clientHostName, "Stored", (int)PlayerBaseParam.Job.Scout, false, 2 );
		// The character is made and the raw connection closed before LogIn, so PlayerData finds it
		// among the stored characters when it loads them.
		Assert.Equal( 127, maker.Command( setComm_command.C_Cmake, 0 ) );
		maker.Close();

		LogIn();

		// The job, flag and 2 are the values the raw client made the character with.
		AssertOnlyCharacter( "Stored", PlayerBaseParam.Job.Scout, false, 2 );
	}

	[Fact]
	public void ARoomMissionRoomCommCreatesShowsInASecondClientsRoomList()
	{
		OnlineBehaviour online = OnlineBehaviour.Instance();
		RawClient maker = new RawClient( online.clientHostName, "Owner", (int)PlayerBaseParam.Job.Vanguard, true, 0 );
		Assert.Equal( 127, maker.Command( setComm_command.C_Cmake, 0 ) );
		maker.Close();
		LogIn();

		// as the create-room window does: a free room, then its mission
		RoomInfo room = new RoomInfo();
		room.roomNo = 3;
		MissionRoomComm.CreateNewRoom( room );
		MissionList.MissionInfo mission = MissionList.instance.GetMissionByMissionNo( 29 );	// tiger, rank 3
		MissionRoomComm.MissionSettingNewRoom( mission, string.Empty );
		Wait( () => MissionRoomComm.instance.m_state == MissionRoomComm.State.Active, 10 );
		Assert.Equal( MissionRoomComm.RoomInResult.Success, MissionRoomComm.instance.roomInResult );

		// another player reads the room list as RoomList does (Getrm of each room)
		RawClient other = new RawClient( Encoding.Unicode.GetBytes( "other device" ), "Other", (int)PlayerBaseParam.Job.Jaganote, true, 0 );
		try {
			Assert.Equal( 127, other.Command( setComm_command.C_Cmake, 0 ) );
			// Getrm takes the room number complemented into a byte: ~2 is -3 as an int, 253 as a
			// byte. unchecked lets that constant narrow.
			Assert.Equal( 127, other.Command( setComm_command.C_Getrm, unchecked( (byte)~2 ) ) );
			// No room 2 was created, so its second byte reads 0; room 3's is above 0 once it holds
			// the new room.
			Assert.Equal( 0, other.client.RoomDataA[2][1] );
			Assert.Equal( 127, other.Command( setComm_command.C_Getrm, unchecked( (byte)~3 ) ) );
			byte[] data = other.client.RoomDataA[3];
			Assert.True( data[1] > 0 );
			RoomInfo listed;
			RoomList.CoomDataToRoomInfo( data, 3, out listed );
			Assert.True( listed.enable );
			Assert.Equal( "Owner", listed.ownerName.TrimEnd( '\0' ) );
			Assert.Equal( GameConst.BossType.TIGER, listed.bossType );
			Assert.Equal( 3, listed.rank );
			// Only the owner has entered the room.
			Assert.Equal( 1, listed.currentCount );
		} finally {
			other.Close();
		}
	}

	//------------------------------------------------------------------

	/// <summary>
	/// As TitleScene does, with the weapon table the title scene holds.
	/// </summary>
	private static void LogIn()
	{
		new GameObject( "WeaponParamCollection" ).AddComponent<WeaponParamCollection>();
		LogInAsTheTitleDoes();
	}
}
