/*
 * Collects this client's reports on the gorilla boss's eight gimmicks: damage, distance to the
 * player and ownership state, plus end and drop flags. CommSerialize writes comm_id, eight
 * damages, eight distances, then gimmick_end and gimmick_drop. gimmick_alive is kept and copied
 * here but is not among the written values. Writing resets everything except comm_id.
 */
using UnityEngine;
using CommPacketUtil;

#region BossSendInfo_Gorilla

public class BossSendInfo_Gorilla
{
	public const int GIMMICK_MAX = 8;
	
	public int comm_id;						//		受け取った通信ＩＤ
	public int[] gimmick_damage = new int[GIMMICK_MAX];
	public float[] gimmick_dist2player = new float[GIMMICK_MAX];
	public int[] gimmick_alive = new int[GIMMICK_MAX];	//  1:生存中 0:死亡中 -1:未所有
	public int gimmick_end;					//		ギミック破壊終了
	public int gimmick_drop;				//		ギミック破壊アイテム出現
	
	public BossSendInfo_Gorilla()
	{
		Reset();
	}
	public void Copy( ref BossSendInfo_Gorilla _src )
	{
		comm_id = _src.comm_id;
		for(int i=0; i<GIMMICK_MAX; ++i)
		{
			// Going through the setter means damage is added to what is already pending, while
			// distance is simply replaced.
			SetGimmickDamage( i, _src.gimmick_damage[i] );
			SetGimmickDistance2Player( i, _src.gimmick_dist2player[i] );
			gimmick_alive[i] = _src.gimmick_alive[i];
		}
		gimmick_end = _src.gimmick_end;
		gimmick_drop = _src.gimmick_drop;
	}
	//通信出力
	public void CommSerialize( CommSerializer _serialize )
	{
		_serialize.SerializeInt32 (ref comm_id);
		for(int i=0; i<GIMMICK_MAX; ++i)
		{
			_serialize.SerializeInt32 (ref gimmick_damage[i]);
		}
		for(int i=0; i<GIMMICK_MAX; ++i)
		{
			_serialize.SerializeFloat (ref gimmick_dist2player[i]);
		}
		_serialize.SerializeInt32 (ref gimmick_end);	
		_serialize.SerializeInt32 (ref gimmick_drop);	
		Reset();
	}
	public void SetGimmickDamage( int _no, int _damage )
	{
		if( _no < 0 || _no >= GIMMICK_MAX ) return;
		gimmick_damage[_no] += _damage;
	}
	public void SetGimmickDistance2Player( int _no, float _dist )
	{
		if( _no < 0 || _no >= GIMMICK_MAX ) return;
		gimmick_dist2player[_no] = _dist;
	}
	public void SetGimmickAlive( int _no, bool _host, bool _end )
	{
		if( _no < 0 || _no >= GIMMICK_MAX ) return;
		
		// Host and not ended gives 1, host and ended gives 0, and a non-host always gives -1
		// whatever _end is.
		int value = (-1);	//未所有
		if(_host)
		{
			value = (_end) ? (0):(1);
		}
		gimmick_alive[_no] = value;
	}
	public void SetGimmickEnd()
	{
		gimmick_end = 1;
	}
	public void SetGimmickDrop()
	{
		gimmick_drop = 1;
	}
	
	public void Reset()
	{
		for(int i=0; i<GIMMICK_MAX; ++i)
		{
			gimmick_damage[i] = 0;
			gimmick_dist2player[i] = 0;
			gimmick_alive[i] = (-1);
		}
		gimmick_end = 0;
		gimmick_drop = 0;
	}
}

#endregion
