/*
 * Holds the eagle boss's blast rotation, cyclone fall flag and cyclone count as read from a
 * packet. Reset zeroes them and clears the received flag, Serialize reads them in that order and
 * sets it, and Duplicate copies all three.
 */
using UnityEngine;
using CommPacketUtil;

#region BossUnqEagleRecv

public class BossUnqEagleRecv : IBossUnqRecvElem
{
	//以下受け取る情報
	public float blastRotY;
	public int cycloneFall;
	public int cycloneCount;
	
	public BossUnqEagleRecv()
	{
		SetBossID( global::GameConst.BossType.EAGLE );
	}
	public override void Reset()
	{
		blastRotY = 0.0f;
		cycloneFall = 0;
		cycloneCount = 0;
		SetRecv(false);
	}
	//通信出力
	public override void Serialize( CommSerializer _comm )
	{
		_comm.SerializeFloat(ref blastRotY);
		_comm.SerializeInt32(ref cycloneFall);	
		_comm.SerializeInt32(ref cycloneCount);	
		SetRecv(true);
	}
	public override void Duplicate( ref IBossUnqRecvElem _idest )
	{
		BossUnqEagleRecv dest = (BossUnqEagleRecv)_idest;
		if(dest == null) return;
		
		dest.blastRotY = blastRotY;
		dest.cycloneFall = cycloneFall;
		dest.cycloneCount = cycloneCount;
	}
}

#endregion
