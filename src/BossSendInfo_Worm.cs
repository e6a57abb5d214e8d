/*
 * Collects what this client reports about the worm boss's three children and its combi_attackNo.
 * Setters fill each child's position, distance, damage, alive and seachwait values. CommSerialize
 * writes comm_id, combi_attackNo and each child's five values, then resets. The reset keeps
 * comm_id and each child's position and distance, so those are resent until changed, while damage,
 * alive, seachwait and combi_attackNo return to 0.
 */
using UnityEngine;
using CommPacketUtil;

public class BossSendInfo_Worm
{
	public const int CHILD_MAX = 3;
	
	public int comm_id;						//		受け取った通信ＩＤ
	public int combi_attackNo;
	public BossWormChildSendInfo[] child_send = new BossWormChildSendInfo[CHILD_MAX];
	
	public BossSendInfo_Worm()
	{
		for(int i=0; i<CHILD_MAX; ++i) child_send[i] = new BossWormChildSendInfo();
		Reset();
	}
	public void Copy( ref BossSendInfo_Worm _src )
	{
		comm_id = _src.comm_id;
		combi_attackNo = _src.combi_attackNo;
		for(int i=0; i<CHILD_MAX; ++i)
		{
			// Position, distance, alive and seachwait are overwritten from _src; damage is added
			// onto the pending amount.
			_src.child_send[i].copy( ref child_send[i] );
		}
	}
	//通信出力
	public void CommSerialize( CommSerializer _serialize )
	{
		_serialize.SerializeInt32 (ref comm_id);
		_serialize.SerializeInt32 (ref combi_attackNo);
		for(int i=0; i<CHILD_MAX; ++i)
		{
			child_send[i].CommSerialize(_serialize);
		}
		Reset();
	}
	public void Reset()
	{
		combi_attackNo = 0;
		for(int i=0; i<CHILD_MAX; ++i)
		{
			child_send[i].reset();
		}
	}
	
	public void SetChildPos( int _no, Vector3 _pos )
	{
		if( _no < 0 || _no >= CHILD_MAX ) return;
		child_send[_no].pos = _pos;
	}
	public void SetChildDamage( int _no, int _damage )
	{
		if( _no < 0 || _no >= CHILD_MAX ) return;
		child_send[_no].damage += _damage;
	}
	public void SetChildDistance2Player( int _no, float _dist )
	{
		if( _no < 0 || _no >= CHILD_MAX ) return;
		child_send[_no].dist = _dist;
	}
	public void SetChildIsAlive( int _no, bool _host )
	{
		if( _no < 0 || _no >= CHILD_MAX ) return;
		child_send[_no].alive = (_host) ? 1 : (-1);
	}
	public void SetChildSeachWait( int _no, bool _host, int _wait )
	{
		if( _no < 0 || _no >= CHILD_MAX ) return;
		// A host stores _wait as given; any other client stores -1.
		child_send[_no].seachwait = (_host) ? _wait : (-1);
	}
	
    public class BossWormChildSendInfo
	{
		public Vector3 pos;			//		ワーム幼虫の座標
		public int damage;			//		ワーム幼虫ダメージ
		public float dist;			//		ユーザーとの距離
		public int alive;			//		ワーム幼虫の生存  1:生存時 -1:無関係
		public int seachwait;		//		感知待機設定
		
		public BossWormChildSendInfo()
		{
			Init();
		}
		public void Init()
		{
			pos = Vector3.zero;
			dist = 0.0f;
			damage = 0;
			alive = 0;
			seachwait = 0;
		}
		public void reset()
		{
			damage = 0;
			alive = 0;
			seachwait = 0;
		}
		public void copy( ref BossWormChildSendInfo _obj )
		{
			_obj.pos = pos;
			_obj.dist = dist;
			_obj.damage += damage;
			_obj.alive = alive;
			_obj.seachwait = seachwait;
		}
		
		public void CommSerialize( CommSerializer _serialize )
		{
			// This write order, position, distance, damage, alive, seachwait, fixes the layout
			// each child takes in the packet.
			_serialize.SerializeVector3 (ref pos);
			_serialize.SerializeFloat (ref dist);
			_serialize.SerializeInt32 (ref damage);
			_serialize.SerializeInt32 (ref alive);
			_serialize.SerializeInt32 (ref seachwait);
		}
	}
}
