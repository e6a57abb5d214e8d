/*
 * Holds max and current HP for each of the dinosaur boss's four gimmicks as read from a packet.
 * Reset replaces all four entries with HP -1 and clears the received flag. Serialize reads them in
 * index order and sets the flag, and GimmickInfo returns a copy of one entry.
 */
using UnityEngine;
using CommPacketUtil;

#region BossUnqDinoRecv

public class BossUnqDinoRecv : IBossUnqRecvElem
{
	public const int GIMMICK_MAX = 4;
	
	//以下発生器情報転送クラス
	public DinoGimmickRecvInfo[] gimmickInfo = new DinoGimmickRecvInfo[GIMMICK_MAX];
	
	public BossUnqDinoRecv()
	{
		SetBossID( global::GameConst.BossType.DINOSAUR );
	}
	public override void Reset()
	{
		// The array starts with null entries and this is where they are first created, so Reset
		// must precede Serialize and ToString.
		for(int i=0; i<GIMMICK_MAX; ++i) gimmickInfo[i] = new DinoGimmickRecvInfo();
		SetRecv(false);
	}
	//通信出力
	public override void Serialize( CommSerializer _comm )
	{
		for(int i=0; i<GIMMICK_MAX; ++i)
		{
			gimmickInfo[i].Serialize(_comm);
		}
		SetRecv(true);
	}
	public override void Duplicate( ref IBossUnqRecvElem _idest )
	{
		BossUnqDinoRecv dest = (BossUnqDinoRecv)_idest;
		if(dest == null) return;
		
		for(int i=0; i<GIMMICK_MAX; ++i)
		{
			// Fresh entries are needed because a newly created target has not been Reset.
			dest.gimmickInfo[i] = new DinoGimmickRecvInfo();
			gimmickInfo[i].copy(ref dest.gimmickInfo[i]);
		}
	}
	public bool GimmickInfo( int _no, out DinoGimmickRecvInfo _gen )
	{
		if( _no < 0 || _no >= GIMMICK_MAX )
		{
			// Outside 0..3 the out value is null and the result false.
			_gen = null;
			return false;
		}
		_gen = new DinoGimmickRecvInfo();
		gimmickInfo[_no].copy(ref _gen);
		
		return true;
	}
	public override string ToString()
	{
		return "BossUnqDinoRecv: gmk[0]"+gimmickInfo[0].ToString()+" gmk[1]"+gimmickInfo[1].ToString()+" gmk[2]"+gimmickInfo[2].ToString()+" gmk[3]"+gimmickInfo[3].ToString();
	}
	
	#region DinoGimmickRecvInfo
	public class DinoGimmickRecvInfo
	{
		public int mhp;	//ギミック
		public int hp;	//ギミック
		
		public DinoGimmickRecvInfo()
		{
			reset();
		}
		public void reset()
		{
			mhp = -1;
			hp = -1;
		}
		public void copy( ref DinoGimmickRecvInfo _obj )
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
