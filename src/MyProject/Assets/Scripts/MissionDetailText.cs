/*
 * Holds integer IDs for mission detail texts, six per creature group in four consecutive blocks
 * (0–5, 6–11, 12–17, 18–23).
 */
using UnityEngine;

public class MissionDetailText
{	
	public const short GORILLA_1 = 0;
	public const short GORILLA_2 = 1;
	public const short GORILLA_3 = 2;
	public const short GORILLA_4 = 3;
	public const short GORILLA_5 = 4;
	public const short GORILLA_6 = 5;

	public const short WORM_1 = 6;
	public const short WORM_2 = 7;
	public const short WORM_3 = 8;
	public const short WORM_4 = 9;
	public const short WORM_5 = 10;
	public const short WORM_6 = 11;

	public const short TIGER_1 = 12;
	public const short TIGER_2 = 13;
	public const short TIGER_3 = 14;
	public const short TIGER_4 = 15;
	public const short TIGER_5 = 16;
	public const short TIGER_6 = 17;

	public const short BEE_1 = 18;
	public const short BEE_2 = 19;
	public const short BEE_3 = 20;
	public const short BEE_4 = 21;
	public const short BEE_5 = 22;
	public const short BEE_6 = 23;

	/// <summary>
	/// Total count of IDs, one past the last value (23), usable as an array size.
	/// </summary>
	public const short TEXT_MAX = 24;
}
