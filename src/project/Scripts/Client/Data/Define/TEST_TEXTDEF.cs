using UnityEngine;

//test用テキストID
	//リソースとしてによって定義は変更されない
public class TEST_TEXT
{
	public const short ID_TEST6				= 0;			//1行 23文字
	public const short ID_TEST				= 1;			//1行 12文字
	public const short ID_TEST2				= 2;			//4行 21文字
	public const short ID_EMPTY_TEST		= 3;			//empty
	public const short ID_TEST3				= 4;			//2行 38文字
	public const short ID_TEST4				= 5;			//2行 34文字
	public const short ID_TEST5				= 6;			//9行 64文字
	public const short ID_TEST7				= 7;			
	public const short ID_TEST8				= 8;			//8行 63文字
	public const short ID_SPECIAL			= 9;			//twitaの改行テスト
	public const short ID_TEST_INSTALL		= 10;
	
	/// <summary>
	/// One past the last ID (10). Keep it equal to the entry count when adding IDs.
	/// </summary>
	public const short TEXT_MAX				= 11;
}
