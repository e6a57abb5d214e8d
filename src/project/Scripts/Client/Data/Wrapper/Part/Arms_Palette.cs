/*
 * Serializable value type with three ushort ids A, B and C, each with power, chambers and rapid
 * bytes, plus an isCombined flag.
 */
using System;

[Serializable]
public struct Arms_Palette{
	public ushort id_A;
	public ushort id_B;
	public ushort id_C;
	
	public byte  power_A;
	public byte  chambers_A;
	public byte  rapid_A;		//レート
	
	public byte  power_B;
	public byte  chambers_B;
	public byte  rapid_B;		//レート
	
	public byte  power_C;
	public byte  chambers_C;
	public byte  rapid_C;		//レート
	
	public bool  isCombined;			//処理
};
