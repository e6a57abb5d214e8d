/*
 * Encodes a local time of day as hundredths of a second since midnight, formats such values as
 * hh:mm:ss.cc and subtracts them.
 */
using System;

/// <summary>
/// 時間ヘルパー
/// </summary>
public class DateTimeUtility {

	// 現在の時間値
	public static int CurrentTimeValue()
	{
		DateTime dt = System.DateTime.Now;
		int total_time;
		// For example 01:02:03.456 gives (3600+120+3)*100 + 45 = 372345.
		total_time = (((dt.Hour*3600)+(dt.Minute*60)+dt.Second)*100)+(dt.Millisecond/10);

		return total_time;
	}

	// 時間値→時刻文字列
	public static string TimeValueToStr( int _timeval )
	{
		int msec;
		int sec;
		int min;
		int hour;

		msec = (int)(_timeval % 100);
		sec = (int)((_timeval/100) % 60);
		min = (int)((_timeval/(100*60)) % 60);
		// Hours are not wrapped at 24.
		hour = (int)(_timeval/(100*60*60));
		return string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D2}",hour,min,sec,msec);
	}

	public static string NowString()
	{
		DateTime dt = System.DateTime.Now;

		return dt.Hour.ToString( "D2" ) + ":" + dt.Minute.ToString( "D2" ) + ":" + dt.Second.ToString( "D2" ) + "." + (dt.Millisecond/10).ToString( "D2" );
	}

	// 時間値の引き算
	//		_tm0 - _tm1 の時間式
	public static int SubtractTimeValue( int _tm0, int _tm1, ref int _r_msec )
	{
		// Returns whole seconds with the leftover hundredths in _r_msec: 372345 - 372200 = 145
		// gives 1 and 45; a negative difference gives negative parts.
		int val = _tm0 - _tm1;
		_r_msec = (int)(val%100);
		return val/100;
	}
}
