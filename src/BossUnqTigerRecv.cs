/*
 * Holds nine tiger boss values read from a packet in declaration order, from seach to chg_state.
 * Serialize reads them and sets the received flag; Duplicate copies every field into a target of
 * the same type.
 */
using UnityEngine;
using CommPacketUtil;

#region BossUnqTigerRecv

public class BossUnqTigerRecv : IBossUnqRecvElem
{
	//以下受け取る情報
	public int seach;				
	public int bushNo;				
	public int escape;
	public int cancel;
	public int escape_target;			
	public int escape_action;			
	public int claw;					
	public int force_chg;
	public int chg_state;
	
	public BossUnqTigerRecv()
	{
		SetBossID( global::GameConst.BossType.TIGER );
	}
	public override void Reset()
	{
		// Only the received flag is cleared; the nine values keep whatever was last read until the
		// next Serialize overwrites them.
		SetRecv(false);
	}
	//通信出力
	public override void Serialize( CommSerializer _comm )
	{
		// The nine fields are read in this fixed order, which defines their layout in the packet.
		_comm.SerializeInt32 (ref seach);
		_comm.SerializeInt32 (ref bushNo);
		_comm.SerializeInt32 (ref escape);
		_comm.SerializeInt32 (ref cancel);
		_comm.SerializeInt32 (ref escape_target);
		_comm.SerializeInt32 (ref escape_action);
		_comm.SerializeInt32 (ref claw);
		_comm.SerializeInt32 (ref force_chg);
		_comm.SerializeInt32 (ref chg_state);
		SetRecv(true);
	}
	public override void Duplicate( ref IBossUnqRecvElem _idest )
	{
		BossUnqTigerRecv dest = (BossUnqTigerRecv)_idest;
		if(dest == null) return;
		
		dest.seach = seach;
		dest.bushNo = bushNo;
		dest.escape = escape;
		dest.cancel = cancel;
		dest.escape_target = escape_target;
		dest.escape_action = escape_action;
		dest.claw = claw;
		dest.force_chg = force_chg;
		dest.chg_state = chg_state;
	}
	public override string ToString()
	{
		return "BossUnqTigerRecv: seach:"+seach+" bushNo:"+bushNo+" escape:"+escape+" cancel:"+cancel+" escapeTg:"+escape_target+" escapeAct:"+escape_action+" claw:"+claw+" Chg:"+force_chg+" ChgSt:"+chg_state;
	}
}

#endregion
