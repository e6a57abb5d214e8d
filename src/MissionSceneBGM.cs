/*
 * Picks the battle BGM once, when the scene starts, from the boss type of
 * MissionRoomComm.selectMission; each listed boss type maps to one track.
 */
using UnityEngine;

public sealed class MissionSceneBGM : MonoBehaviour
{
	void Start()
	{
		switch( MissionRoomComm.selectMission.bossType )
		{
			case GameConst.BossType.GORILLA:
				SoundManager.instance.PlayBGM( SoundID.BGM_BATTLE_AMAZON );
			break;

			case GameConst.BossType.WORM:
				SoundManager.instance.PlayBGM( SoundID.BGM_BATTLE_VALLEY );
			break;
			
			case GameConst.BossType.TIGER:
				SoundManager.instance.PlayBGM( SoundID.BGM_BATTLE_AMAZON2 );
			break;
			
			case GameConst.BossType.BEE:
				SoundManager.instance.PlayBGM( SoundID.BGM_BATTLE_VALLEY2 );
			break;
			
			case GameConst.BossType.DINOSAUR:
				SoundManager.instance.PlayBGM( SoundID.BGM_BATTLE_DESERT );
			break;
			
			case GameConst.BossType.EAGLE:
				SoundManager.instance.PlayBGM( SoundID.BGM_BATTLE_MOUNTAIN );
			break;
			// Boss types without their own case fall back to the same track as GORILLA.
			default:
				SoundManager.instance.PlayBGM( SoundID.BGM_BATTLE_AMAZON );
			break;
		}
	}
}
