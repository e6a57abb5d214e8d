/*
 * Gathers this client's damage to the dinosaur boss's four gimmicks and a trap-hit flag, then
 * writes them as comm_id, four damage values and trap_hit. Writing clears the damage and the flag
 * but leaves comm_id, so the next packet starts from zero.
 */
using CommPacketUtil;

public class BossSendInfo_Dino
{
	public const int GIMMICK_MAX = 4;
	
	public int comm_id;							//		受け取った通信ＩＤ
	public DinoGimmickSendInfo[] gimmick_send = new DinoGimmickSendInfo[GIMMICK_MAX];
	public int trap_hit;						//		トラップヒット
	
	public BossSendInfo_Dino()
	{
		for(int i=0; i<GIMMICK_MAX; ++i) gimmick_send[i] = new DinoGimmickSendInfo();
		Reset();
	}
	public void Copy( ref BossSendInfo_Dino _src )
	{
		comm_id = _src.comm_id;
		for(int i=0; i<GIMMICK_MAX; ++i)
		{
			// Adds the source damage to this object's pending damage instead of overwriting it.
			_src.gimmick_send[i].copy( ref gimmick_send[i] );
		}
		trap_hit = _src.trap_hit;
	}
	//通信出力
	public void CommSerialize( CommSerializer _serialize )
	{
		_serialize.SerializeInt32 (ref comm_id);
		for(int i=0; i<GIMMICK_MAX; ++i)
		{
			gimmick_send[i].CommSerialize(_serialize);
		}
		_serialize.SerializeInt32 (ref trap_hit);
		Reset();
	}
	public void Reset()
	{
		for(int i=0; i<GIMMICK_MAX; ++i)
		{
			gimmick_send[i].reset();
		}
		trap_hit = 0;
	}
	
	public void SetGimmickDamage( int _no, int _damage )
	{
		if( _no < 0 || _no >= GIMMICK_MAX ) return;
		// Repeated hits accumulate until the next CommSerialize; indexes outside 0..3 are ignored.
		gimmick_send[_no].damage += _damage;
	}
	public void SetTrapHit()
	{
		trap_hit = 1;
	}
	
    public class DinoGimmickSendInfo
	{
		public int damage;			//		ギミックダメージ
		
		public DinoGimmickSendInfo()
		{
			Init();
		}
		public void Init()
		{
			damage = 0;
		}
		public void reset()
		{
			damage = 0;
		}
		public void copy( ref DinoGimmickSendInfo _obj )
		{
			_obj.damage += damage;
		}
		
		public void CommSerialize( CommSerializer _serialize )
		{
			_serialize.SerializeInt32 (ref damage);
		}
	}
}
