using System;

[Serializable]
 public struct Avatar_Info{
	public int   m_job;
	/// <summary>
	/// Kept as a byte, not a bool, the same as m_isMale in Score_info_pc.
	/// </summary>
	public byte  m_isMale;						// 是男
	public int   m_avatarHead;					// 頭
	public int   m_avatarBody;					// 体
	public int   m_avatarLeg;					// 足
	public int   m_avatarFace;					// 顔
	public int 	 m_avatarColor;					// 色
	public ushort weaponid_0;					// 00 = （手の武器）
	public ushort weaponid_1;					// 00 = （腰の武器）
	public ushort weaponid_2;					// 00 = （背中の武器）
	public ushort weaponid_3;					// 00 = （背中の武器(予備)）
}
