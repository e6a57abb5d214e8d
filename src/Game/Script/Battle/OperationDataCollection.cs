/*
 * Holds a fixed, read-only table of OperationData entries, read by index through Get and sized
 * through GetCount.
 */
#define DEBUG_ENABLE

using UnityEngine;

/*
 * OperationDataCollection.cs
 */

public class OperationDataCollection
{
	/// <summary>
	/// Private, so the class is used only through its static members.
	/// </summary>
	private OperationDataCollection()
	{

	}

	/// <summary>
	/// Each entry's first argument equals its index, running from 0 to 32.
	/// </summary>
	private static readonly OperationData[] COLLECTION = 
		{
		new OperationData(0,0,0,0),
		new OperationData(1,1,1,0),
		new OperationData(2,1,2,0),
		new OperationData(3,1,3,1),
		new OperationData(4,1,4,1),
		new OperationData(5,1,5,1),
		new OperationData(6,1,6,2),
		new OperationData(7,1,7,2),
		new OperationData(8,1,8,2),
		new OperationData(9,1,9,3),
		new OperationData(10,1,10,3),
		new OperationData(11,1,11,4),
		new OperationData(12,2,1,0),
		new OperationData(13,2,2,0),
		new OperationData(14,2,3,1),
		new OperationData(15,2,4,1),
		new OperationData(16,2,5,2),
		new OperationData(17,2,6,2),
		new OperationData(18,2,7,3),
		new OperationData(19,2,8,3),
		new OperationData(20,2,9,4),
		new OperationData(21,2,10,4),
		new OperationData(22,2,11,4),
		new OperationData(23,2,12,4),
		new OperationData(24,2,13,5),
		new OperationData(25,2,14,5),
		new OperationData(26,2,15,5),
		new OperationData(27,3,1,0),
		new OperationData(28,3,2,0),
		new OperationData(29,3,3,0),
		new OperationData(30,3,4,1),
		new OperationData(31,3,5,1),
		new OperationData(32,3,6,2) 
		};
	
	/// <summary>
	/// No range check: an index outside 0 to GetCount()-1 throws IndexOutOfRangeException.
	/// </summary>
	public static OperationData Get(int _i)
	{
		return COLLECTION[_i];
	}
	
	public static int GetCount()
	{
		return COLLECTION.Length;
	}
}
