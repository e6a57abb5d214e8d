/*
 * Holds bee boss state read from a packet: max and current HP for each of five generators,
 * followed by formation, charge_down and gen_enable. Reset builds fresh generator entries with HP
 * -1 and clears the received flag. Serialize reads in that order and sets the flag. Callers get
 * generators through GeneratorInfo, which hands back a copy.
 */
using UnityEngine;
using CommPacketUtil;

#region BossUnqBeeRecv

public class BossUnqBeeRecv : IBossUnqRecvElem
{
	public const int GENERATOR_MAX = 5;
	//以下受け取る情報
	public int formation;		
	public int charge_down;		
	public int gen_enable;
	//以下発生器情報転送クラス
	public BossBeeGaneratorRecvInfo[] generatorInfo = new BossBeeGaneratorRecvInfo[GENERATOR_MAX];
	
	public BossUnqBeeRecv()
	{
		SetBossID( global::GameConst.BossType.BEE );
	}
	public override void Reset()
	{
		// The generator array starts with null entries, so Reset, or Duplicate into a copy, must
		// run before Serialize or ToString touches it. formation and gen_enable are not cleared
		// here.
		for(int i=0; i<GENERATOR_MAX; ++i) generatorInfo[i] = new BossBeeGaneratorRecvInfo();
		charge_down = 0;
		SetRecv(false);
	}
	//通信出力
	public override void Serialize( CommSerializer _comm )
	{
		for(int i=0; i<GENERATOR_MAX; ++i)
		{
			generatorInfo[i].Serialize(_comm);
		}
		_comm.SerializeInt32(ref formation);
		_comm.SerializeInt32(ref charge_down);
		_comm.SerializeInt32(ref gen_enable);
		SetRecv(true);
	}
	public override void Duplicate( ref IBossUnqRecvElem _idest )
	{
		BossUnqBeeRecv dest = (BossUnqBeeRecv)_idest;
		if(dest == null) return;
		
		dest.formation = formation;
		dest.charge_down = charge_down;
		dest.gen_enable = gen_enable;
		
		for(int i=0; i<GENERATOR_MAX; ++i)
		{
			// A target built by CreateUniqueObj has not been Reset, so its entries are created
			// here before copying.
			dest.generatorInfo[i] = new BossBeeGaneratorRecvInfo();
			generatorInfo[i].copy(ref dest.generatorInfo[i]);
		}
	}
	public bool GeneratorInfo( int _no, out BossBeeGaneratorRecvInfo _gen )
	{
		if( _no < 0 || _no >= GENERATOR_MAX )
		{
			_gen = null;
			return false;
		}
		// Returns a fresh copy, so the caller's changes never reach the stored entry.
		_gen = new BossBeeGaneratorRecvInfo();
		generatorInfo[_no].copy(ref _gen);
		
		return true;
	}
	public override string ToString()
	{
		return "BossUnqBeeRecv: form "+formation+" chgdwn "+charge_down+" enable "+gen_enable
					+" gen[0]"+generatorInfo[0].ToString()
					+" gen[1]"+generatorInfo[1].ToString()
					+" gen[2]"+generatorInfo[2].ToString()
					+" gen[3]"+generatorInfo[3].ToString()
					+" gen[4]"+generatorInfo[4].ToString();
	}
	
	#region BossBeeGaneratorRecvInfo
	public class BossBeeGaneratorRecvInfo
	{
		public int mhp;	//ギミック
		public int hp;	//ギミック
		
		public BossBeeGaneratorRecvInfo()
		{
			reset();
		}
		public void reset()
		{
			mhp = -1;
			hp = -1;
		}
		public void copy( ref BossBeeGaneratorRecvInfo _obj )
		{
			_obj.mhp	= mhp;
			_obj.hp		= hp;
		}
		
		public void Serialize( CommSerializer _comm )
		{
			_comm.SerializeInt32 (ref mhp);			
			_comm.SerializeInt32 (ref hp);			
		}
		public override string ToString ()
		{
			return " mhp:"+mhp+" hp:"+hp;
		}
	}
	#endregion
}

#endregion
