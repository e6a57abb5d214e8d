/*
 * Holds worm boss state read from a packet: a_seach, childset_area, childcollect_no and
 * combi_target_chkin_no, then five values for each of three children. Reset zeroes the four
 * integers, builds fresh child entries and clears the received flag. Serialize reads everything
 * and sets the flag. ChildInfo hands out a copy of one child, and Duplicate gives a target its own
 * child entries.
 */
using UnityEngine;
using CommPacketUtil;

#region BossUnqWormRecv

public class BossUnqWormRecv : IBossUnqRecvElem
{	
	public const int CHILD_MAX = 3;
//以下受け取る情報
	public int a_seach;
	public int childset_area;
	public int childcollect_no;
	public int combi_target_chkin_no;
	public BossWormChildRecvInfo[] childInfo = new BossWormChildRecvInfo[CHILD_MAX];
	
	public BossUnqWormRecv()
	{
		SetBossID( global::GameConst.BossType.WORM );
	}
	public override void Reset()
	{
		a_seach = 0;
		childset_area = 0;
		childcollect_no = 0;
		combi_target_chkin_no = 0;
		// Child entries exist only after this, so it must run before Serialize, ChildInfo or
		// ToString.
		for(int i=0; i<CHILD_MAX; ++i) childInfo[i] = new BossWormChildRecvInfo();
		SetRecv(false);
	}
	//通信出力
	public override void Serialize( CommSerializer _comm )
	{
		_comm.SerializeInt32 (ref a_seach);
		_comm.SerializeInt32 (ref childset_area);
		_comm.SerializeInt32 (ref childcollect_no);
		_comm.SerializeInt32 (ref combi_target_chkin_no);
		for(int i=0; i<CHILD_MAX; ++i)
		{
			childInfo[i].Serialize(_comm);
		}
		SetRecv(true);
	}
	public override void Duplicate( ref IBossUnqRecvElem _idest )
	{
		BossUnqWormRecv dest = (BossUnqWormRecv)_idest;
		if(dest == null) return;
		
		dest.a_seach = a_seach;
		dest.childset_area = childset_area;
		dest.childcollect_no = childcollect_no;
		dest.combi_target_chkin_no = combi_target_chkin_no;
		
		for(int i=0; i<CHILD_MAX; ++i)
		{
			// A target made by CreateUniqueObj has not been Reset, so entries are created here
			// before copying.
			dest.childInfo[i] = new BossWormChildRecvInfo();
			childInfo[i].copy(ref dest.childInfo[i]);
		}
	}
	public bool ChildInfo( int _no, out BossWormChildRecvInfo _child )
	{
		if( _no < 0 || _no >= CHILD_MAX )
		{
			_child = null;
			return false;
		}
		// The caller receives a separate copy, so changing it does not alter the stored child.
		_child = new BossWormChildRecvInfo();
		childInfo[_no].copy(ref _child);
		
		return true;
	}
	public override string ToString()
	{
		return "BossUnqWormRecv: sch:"+a_seach+" setArea:"+childset_area+" colNo:"+childcollect_no+" cmbTg:"+combi_target_chkin_no
					+ " cld[0]"+childInfo[0].ToString()
					+ " cld[1]"+childInfo[1].ToString()
					+ " cld[2]"+childInfo[2].ToString();
	}
	
	public class BossWormChildRecvInfo
	{
		//以下受け取る情報
		public int target_chk_in_no;	
		public Vector3 position;
		public int hp;					
		public int seach;				
		public int action;				
		
		public BossWormChildRecvInfo()
		{
			reset();
		}
		public void reset()
		{
			target_chk_in_no = -1;
			position = Vector3.zero;
			hp = -1;
			seach = 0;
			action = 0;
		}
		public void copy( ref BossWormChildRecvInfo _obj )
		{
			//以下受け取る情報
			_obj.target_chk_in_no = target_chk_in_no;
			// Copies the components one by one into the target's own position; since Vector3 is a
			// struct, the result matches assigning it whole.
			_obj.position.x = position.x;
			_obj.position.y = position.y;
			_obj.position.z = position.z;
			_obj.hp = hp;
			_obj.seach = seach;
			_obj.action = action;
		}
		
		public void Serialize( CommSerializer _comm )
		{
			//以下受け取る情報
			_comm.SerializeInt32 (ref target_chk_in_no);
			_comm.SerializeVector3 (ref position);
			_comm.SerializeInt32 (ref hp);				
			_comm.SerializeInt32 (ref seach);			
			_comm.SerializeInt32 (ref action);			
		}
		public override string ToString()
		{
			// position is left out of this text.
			return " tg:"+target_chk_in_no+" hp:"+hp+" sch:"+seach+" act:"+action;
		}
	}
}

#endregion
