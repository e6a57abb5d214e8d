/*
 * Serializable record of a recipe number, two time strings, an int difference and an Arms_Palette.
 */
using System;

[Serializable]
public struct Blacktime{
	public int  	Recipeno;				//レシピ
	public string 	Comp_time; 				//完成時間を格納。起動時ロード
	public string 	Current_time;				//現在時間を格納。起動時ロード
 	public int  	Diffrence_time;			//起動時に一度同期を取る
	
	public Arms_Palette Comp_arms;				//完成した装備
};
