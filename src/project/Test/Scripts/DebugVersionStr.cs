/*
 * Static access to a fixed version string, plus an Enable flag reread from
 * LocalSettings.isDevelopDebug on each get.
 */
using UnityEngine;

/// <summary>
/// テスト用バージョン表示クラス.
/// </summary> 
public class DebugVersionStr 
{
	private static readonly string version_str = "2012/07/23 beta ver0.30.01";
	
	/// <summary>表示有効.</summary>
	public static bool Enable { 
		get{ return LocalSettings.isDevelopDebug; }
	}
	public static string VersionStr { 
		get{ return version_str; }
	}
}
