/*
 * Holds the received boss-specific state for one boss and picks the concrete receiver class from
 * the boss type. Serialize reads the next block into that receiver and replaces it when the type
 * changes. Duplicate builds an independent copy with the same values and received flag. With no
 * receiver, IsRecv gives false, SetRecv does nothing and ToString returns a fixed empty text.
 */
using UnityEngine;
using CommPacketUtil;

#region BossRecvUnique

public class BossRecvUnique
{
	private IBossUnqRecvElem boss_recv = null;
	public BossRecvUnique()
	{
		boss_recv = null;
	}
	public bool IsRecv()													{ return (boss_recv==null)?false:boss_recv.IsRecv(); }
	public void SetRecv( bool _b )											{ if(boss_recv!=null)boss_recv.SetRecv( _b ); }
	public IBossUnqRecvElem BossUnqElem()									{ return boss_recv; }
	
	
	public override string ToString()
	{
		return (boss_recv==null)?"BossRecvUnique-empty!":boss_recv.ToString();
	}
	
	public void Serialize( global::GameConst.BossType _id, CommSerializer _comm )
	{
		// A new receiver is made only when none exists or the type differs. Reset follows because
		// the bee, dinosaur and worm receivers create their info entries there.
		if( boss_recv==null || boss_recv.BossID()!=_id )
		{
			CreateUniqueObj( _id, ref boss_recv );
			if(boss_recv!=null) boss_recv.Reset();
		}
		if(boss_recv!=null) boss_recv.Serialize( _comm );
	}
	
	private void CreateUniqueObj( global::GameConst.BossType _id, ref IBossUnqRecvElem _boss_recv )
	{
		// Types without a case body leave the reference as it was.
		switch( _id )
		{
		case global::GameConst.BossType.INVALID:
		case global::GameConst.BossType.MAX:		break;
		case global::GameConst.BossType.GORILLA:	_boss_recv = new BossUnqGorillaRecv();	break;
		case global::GameConst.BossType.WORM:		_boss_recv = new BossUnqWormRecv();		break;
		case global::GameConst.BossType.TIGER:		_boss_recv = new BossUnqTigerRecv();	break;
		case global::GameConst.BossType.IGUANA:		break;
		case global::GameConst.BossType.DINOSAUR:	_boss_recv = new BossUnqDinoRecv();		break;
		case global::GameConst.BossType.HUMAN:		break;
		case global::GameConst.BossType.EAGLE:		_boss_recv = new BossUnqEagleRecv();	break;
		case global::GameConst.BossType.BEE:		_boss_recv = new BossUnqBeeRecv();		break;
		case global::GameConst.BossType.TOWER:		break;
		case global::GameConst.BossType.INSECT:		break;
		}
	}
	public BossRecvUnique Duplicate()
	{
		BossRecvUnique dest = new BossRecvUnique();
		if(boss_recv!=null)
		{
			// dest gets a new object of the same concrete type, so the element's Duplicate can
			// cast it.
			CreateUniqueObj( boss_recv.BossID(), ref dest.boss_recv );
			boss_recv.Duplicate( ref dest.boss_recv );
			dest.boss_recv.SetRecv( boss_recv.IsRecv() );
		}
		return dest;
	}
	
}

#endregion
