/*
 * Serializable record of phase and group ints with mission id and operation point arrays.
 */
using System;

[Serializable]
public struct Ope_group_adjusted{
	public int	 phase;						// 作戦エリア.
	public int	 operationGroup;			// 作戦グループ.
	public int[] mission_id;				// ミッション.
	public int[] operationPoint;			// 作戦Pt.
}
