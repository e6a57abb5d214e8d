/*
 * Serializable pair of a ushort itemid and a byte itemnum.
 */
using System;

[Serializable]
public struct Item_Palette{
	public ushort itemid;
	public byte   itemnum;
};
