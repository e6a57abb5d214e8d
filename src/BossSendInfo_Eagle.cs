/*
 * Holds the eagle boss values this client reports: a blast rotation, a cyclone fall flag and a
 * cyclone count, written after comm_id in that order.
 */
using CommPacketUtil;

public class BossSendInfo_Eagle
{
	public int comm_id;				//		受け取った通信ＩＤ
	public float blastRotY;
	public int cycloneFall;
	public int cycloneCount;
	
	public BossSendInfo_Eagle()
	{
		blastRotY = 0.0f;
		cycloneFall = 0;
		cycloneCount = 0;
		Reset();
	}
	public void Copy( ref BossSendInfo_Eagle _src )
	{
		comm_id = _src.comm_id;
		blastRotY = _src.blastRotY;
		cycloneFall = _src.cycloneFall;
		cycloneCount = _src.cycloneCount;
	}
	//通信出力
	public void CommSerialize( CommSerializer _serialize )
	{
		_serialize.SerializeInt32 (ref comm_id);
		_serialize.SerializeFloat (ref blastRotY);
		_serialize.SerializeInt32 (ref cycloneFall);
		_serialize.SerializeInt32 (ref cycloneCount);
		Reset();
	}
	/// <summary>
	/// Empty, so unlike the other send classes, values persist across CommSerialize calls until a
	/// setter changes them.
	/// </summary>
	public void Reset()
	{
	}
	
	public void SetBlastRotY( float _rotY )
	{
		blastRotY = _rotY;
	}
	public void SetCycloneFall( bool _flag )
	{
		cycloneFall = (_flag)?(1):(0);
	}
	public void SetCycloneExecCount( int _count )
	{
		cycloneCount = _count;
	}
}
