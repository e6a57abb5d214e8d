/*
 * Reports this client's distance to each of the tiger boss's eight bushes. CommSerialize writes
 * comm_id then the eight distances, and zeroes the distances afterwards.
 */
using CommPacketUtil;

public class BossSendInfo_Tiger
{
	public const int BUSH_MAX = 8;
	
	public int comm_id;							//		受け取った通信ＩＤ
	public float[] bush_dist = new float[BUSH_MAX];
	
	public BossSendInfo_Tiger()
	{
		Reset();
	}
	public void Copy( ref BossSendInfo_Tiger _src )
	{
		comm_id = _src.comm_id;
		for(int i=0; i<BUSH_MAX; ++i)
		{
			bush_dist[i] = _src.bush_dist[i];
		}
	}
	//通信出力
	public void CommSerialize( CommSerializer _serialize )
	{
		_serialize.SerializeInt32 (ref comm_id);
		for(int i=0; i<BUSH_MAX; ++i)
		{
			_serialize.SerializeFloat (ref bush_dist[i]);
		}
		Reset();
	}
	public void Reset()
	{
		for(int i=0; i<BUSH_MAX; ++i)
		{
			bush_dist[i] = 0;
		}
	}
	public void SetBushDistance( int _no, float _dist )
	{
		// Out-of-range bush numbers are ignored without notice.
		if( _no >=0 && _no < BUSH_MAX ) bush_dist[_no] = _dist;
	}
}
