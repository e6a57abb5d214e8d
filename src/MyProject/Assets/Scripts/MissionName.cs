/*
 * Holds integer IDs for mission names, laid out as four consecutive blocks of six (0–5, 6–11,
 * 12–17, 18–23).
 */
using UnityEngine;

public class MissionName
{	
	public const short GORILLA1 = 0;
	public const short GORILLA2 = 1;
	public const short GORILLA3 = 2;
	public const short GORILLA4 = 3;
	public const short GORILLA5 = 4;
	public const short GORILLA6 = 5;

	public const short WORM1 = 6;
	public const short WORM2 = 7;
	public const short WORM3 = 8;
	public const short WORM4 = 9;
	public const short WORM5 = 10;
	public const short WORM6 = 11;

	public const short TIGER1 = 12;
	public const short TIGER2 = 13;
	public const short TIGER3 = 14;
	public const short TIGER4 = 15;
	public const short TIGER5 = 16;
	public const short TIGER6 = 17;

	public const short BEE1 = 18;
	public const short BEE2 = 19;
	public const short BEE3 = 20;
	public const short BEE4 = 21;
	public const short BEE5 = 22;
	public const short BEE6 = 23;

	/// <summary>
	/// One past the highest ID, so it equals the number of names.
	/// </summary>
	public const short TEXT_MAX = 24;

	
}
