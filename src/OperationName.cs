/*
 * Holds the same 0 to 33 values as OperationDetail, name for name, so one number picks matching
 * entries in both tables.
 */
using UnityEngine;

public class OperationName
{
	/// <summary>
	/// Zero marks no operation; the first group holds 1 to 11.
	/// </summary>
	public const short OPERATION_INVALID = 0;
	public const short OPERATION_1_1=1;
	public const short OPERATION_1_2=2;
	public const short OPERATION_1_3=3;
	public const short OPERATION_1_4=4;
	public const short OPERATION_1_5=5;
	public const short OPERATION_1_6=6;
	public const short OPERATION_1_7=7;
	public const short OPERATION_1_8=8;
	public const short OPERATION_1_9=9;
	public const short OPERATION_1_10=10;
	public const short OPERATION_1_11=11;

	/// <summary>
	/// The second group runs 12 to 26, following straight on from the first.
	/// </summary>
	public const short OPERATION_2_1 = 12;
	public const short OPERATION_2_2 = 13;
	public const short OPERATION_2_3 = 14;
	public const short OPERATION_2_4 = 15;
	public const short OPERATION_2_5 = 16;
	public const short OPERATION_2_6 = 17;
	public const short OPERATION_2_7 = 18;
	public const short OPERATION_2_8 = 19;
	public const short OPERATION_2_9 = 20;
	public const short OPERATION_2_10 = 21;
	public const short OPERATION_2_11 = 22;
	public const short OPERATION_2_12 = 23;
	public const short OPERATION_2_13 = 24;
	public const short OPERATION_2_14 = 25;
	public const short OPERATION_2_15 = 26;

	/// <summary>
	/// The third group runs 27 to 32.
	/// </summary>
	public const short OPERATION_3_1=27;
	public const short OPERATION_3_2=28;
	public const short OPERATION_3_3=29;
	public const short OPERATION_3_4=30;
	public const short OPERATION_3_5=31;
	public const short OPERATION_3_6=32;

	/// <summary>
	/// One past the last value, for sizing a table indexed by these constants.
	/// </summary>
	public const short TEXT_MAX = 33;
}
