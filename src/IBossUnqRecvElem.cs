/*
 * Abstract base for boss-specific receive data. It tracks which boss the data belongs to and
 * whether it has been received. Subclasses set the boss in their constructor and implement Reset,
 * Serialize and Duplicate.
 */
using UnityEngine;
using CommPacketUtil;

#region IBossUnqRecvElem

/// <summary>
/// ボス固有の受信情報(BossUnq*Recv)の基底.
/// どのボスの情報か(BossID)と, 受信済みか(IsRecv)を持ち, 中身の読み込みと複製はボス毎に書く.
/// </summary>
public abstract class IBossUnqRecvElem
{
	/// <summary>
	/// This stays INVALID until a subclass calls SetBossID.
	/// </summary>
	private global::GameConst.BossType boss_id = global::GameConst.BossType.INVALID;
	private bool b_recv = false;

	public global::GameConst.BossType BossID()				{ return boss_id; }
	public void SetBossID( global::GameConst.BossType _id )	{ boss_id = _id; }
	public bool IsRecv()									{ return b_recv; }
	public void SetRecv( bool _b )							{ b_recv = _b; }

	/// <summary>受信前の状態に戻す.</summary>
	public abstract void Reset();
	/// <summary>通信データから読み込む.</summary>
	public abstract void Serialize( CommSerializer _comm );
	/// <summary>同じボスの受信情報へ中身を写す.</summary>
	public abstract void Duplicate( ref IBossUnqRecvElem _idest );
}

#endregion
