/*
 * Holds the gorilla boss's per-gimmick HP values received over the network. Serialize reads
 * GIMMICK_MAX 32-bit ints in slot order and then marks the element received. Reset zeroes them and
 * clears that mark. Duplicate copies the values into another gorilla element.
 */
using UnityEngine;
using CommPacketUtil;

#region BossUnqGorillaRecv

public class BossUnqGorillaRecv : IBossUnqRecvElem
{
	public const int GIMMICK_MAX = BossSendInfo_Gorilla.GIMMICK_MAX;
//以下受け取る情報
	public int[] a_gimmick_hp = new int[GIMMICK_MAX];		// ギミック毎のライフ
	
	public BossUnqGorillaRecv()
	{
		SetBossID( global::GameConst.BossType.GORILLA );
	}
	public override void Reset()
	{
		for(int i=0; i<GIMMICK_MAX; ++i) a_gimmick_hp[i] = 0;
		SetRecv(false);
	}
	//通信出力
	public override void Serialize( CommSerializer _comm )
	{
		for(int i=0; i<GIMMICK_MAX; ++i)
		{
			_comm.SerializeInt32 (ref a_gimmick_hp[i]);
		}
		// The element is marked received only after every slot has been read.
		SetRecv(true);
	}
	public override void Duplicate( ref IBossUnqRecvElem _idest )
	{
		BossUnqGorillaRecv dest = (BossUnqGorillaRecv)_idest;
		if(dest == null) return;
		
		for(int i=0; i<GIMMICK_MAX; ++i)
		{
			dest.a_gimmick_hp[i] = a_gimmick_hp[i];
		}
	}
	public override string ToString()
	{
		return "BossUnqGorillaRecv: hp:"+string.Join(",", System.Array.ConvertAll(a_gimmick_hp, x => x.ToString()));
	}
}

#endregion
