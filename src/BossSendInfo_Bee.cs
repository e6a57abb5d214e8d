/*
 * Collects what this client reports about the bee boss's five generators and its formation, then
 * writes it into an outgoing packet. Setters accumulate damage and set flags between sends.
 * CommSerialize writes comm_id, the five generator pairs and formation_init in that order, then
 * clears everything except comm_id, so each packet carries only what was set since the previous
 * one.
 */
using CommPacketUtil;

public class BossSendInfo_Bee
{
	public const int GENERATOR_MAX = 5;
	
	public int comm_id;							//		受け取った通信ＩＤ
	public BossBeeGeneratorSendInfo[] generator_send = new BossBeeGeneratorSendInfo[GENERATOR_MAX];
	public int formation_init;					//		団子化設定
	
	public BossSendInfo_Bee()
	{
		for(int i=0; i<GENERATOR_MAX; ++i) generator_send[i] = new BossBeeGeneratorSendInfo();
		Reset();
	}
	public void Copy( ref BossSendInfo_Bee _src )
	{
		comm_id = _src.comm_id;
		formation_init = _src.formation_init;
		for(int i=0; i<GENERATOR_MAX; ++i)
		{
			// Damage is added onto this object's pending value rather than replacing it: with 3
			// pending here and 5 in _src, the result is 8. alive is overwritten.
			_src.generator_send[i].copy( ref generator_send[i] );
		}
	}
	//通信出力
	public void CommSerialize( CommSerializer _serialize )
	{
		_serialize.SerializeInt32 (ref comm_id);
		for(int i=0; i<GENERATOR_MAX; ++i)
		{
			generator_send[i].CommSerialize(_serialize);
		}
		_serialize.SerializeInt32 (ref formation_init);
		Reset();
	}
	public void Reset()
	{
		formation_init = 0;
		for(int i=0; i<GENERATOR_MAX; ++i)
		{
			generator_send[i].reset();
		}
	}
	
	public void SetGeneratorDamage( int _no, int _damage )
	{
		if( _no < 0 || _no >= GENERATOR_MAX ) return;
		generator_send[_no].damage += _damage;
	}
	public void SetGeneratorIsAlive( int _no, bool _host )
	{
		if( _no < 0 || _no >= GENERATOR_MAX ) return;
		// 1 when this client is host, otherwise -1; Reset returns it to 0.
		generator_send[_no].alive = (_host) ? 1 : (-1);
	}
	public void SetBeeFormationSetup()
	{
		formation_init = 1;
	}
	
    public class BossBeeGeneratorSendInfo
	{
		public int damage;			//		ギミックダメージ
		public int alive;			//		生存  1:生存時 -1:無関係
		
		public BossBeeGeneratorSendInfo()
		{
			Init();
		}
		public void Init()
		{
			damage = 0;
			alive = 0;
		}
		public void reset()
		{
			damage = 0;
			alive = 0;
		}
		public void copy( ref BossBeeGeneratorSendInfo _obj )
		{
			_obj.damage += damage;
			_obj.alive = alive;
		}
		
		public void CommSerialize( CommSerializer _serialize )
		{
			_serialize.SerializeInt32 (ref damage);
			_serialize.SerializeInt32 (ref alive);
		}
	}
}
