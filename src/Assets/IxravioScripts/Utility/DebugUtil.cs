/*
 * Routes log messages to Unity's Debug.Log, LogWarning and LogError. Every method carries the
 * DEBUG_ENABLE conditional, so unless that symbol is defined each call, including building its
 * message string, is removed from callers. Most methods also test one static switch in
 * DebugEnvironment, letting a category be turned on at run time while others stay silent; Log,
 * LogWarning and LogError test none.
 */
using UnityEngine;

/// <summary>
/// Switches are plain static fields, so each starts false and keeps its last value for the whole
/// session; ixravio is initialized explicitly to the same false.
/// </summary>
public sealed class DebugEnvironment
{
	//デバッグログのオンオフ
	public static	bool	ixravio		= false;
	public static	bool	zalvolio;
	public static	bool	mibenex;
	public static	bool	belroria;
	public static	bool	sound;
	public static	bool	menu;
	public static   bool	qualenix;
	public static   bool	boss;
	public static   bool	okabe;
}

public sealed class DebugUtil
{
	/// <summary>
	/// Only the build symbol gates these three; TextResourceManager uses them for load, index and
	/// unloaded-group messages.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	Log(string _message)
	{
		Debug.Log(_message);
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogWarning(string _message)
	{
		Debug.LogWarning(_message);
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogError(string _message)
	{
		Debug.LogError(_message);
	}

	/// <summary>
	/// Also gated by DebugEnvironment.ixravio, so the missing-material notice from SpriteObject and
	/// the DebugMenu destroy message appear only when that switch is on.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogIxravio(string _message)
	{
		// The switch is read at call time, so changing it mid-session takes effect on the next
		// message.
		if (DebugEnvironment.ixravio){
			Debug.Log(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogWarningIxravio(string _message)
	{
		if (DebugEnvironment.ixravio)
		{
			Debug.LogWarning(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogErrorIxravio(string _message)
	{
		if (DebugEnvironment.ixravio)
		{
			Debug.LogError(_message);
		}
	}

	/// <summary>
	/// Info, warning and error levels share the one qualenix flag, so this category cannot show
	/// errors while hiding info.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogQualenix(string _message)
	{
		if (DebugEnvironment.qualenix){
			Debug.Log(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogWarningQualenix(string _message)
	{
		if (DebugEnvironment.qualenix)
		{
			Debug.LogWarning(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogErrorQualenix(string _message)
	{
		if (DebugEnvironment.qualenix)
		{
			Debug.LogError(_message);
		}
	}

	/// <summary>
	/// Each following group repeats that pattern for its own switch; the level only selects which
	/// Debug method is called.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogZalvolio(string _message)
	{
		if (DebugEnvironment.zalvolio)
		{
			Debug.Log(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogWarningZalvolio(string _message)
	{
		if (DebugEnvironment.zalvolio)
		{
			Debug.LogWarning(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogErrorZalvolio(string _message)
	{
		if (DebugEnvironment.zalvolio)
		{
			Debug.LogError(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogMibenex(string _message)
	{
		if (DebugEnvironment.mibenex)
		{
			Debug.Log(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogWarningMibenex(string _message)
	{
		if (DebugEnvironment.mibenex)
		{
			Debug.LogWarning(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogErrorMibenex(string _message)
	{
		if (DebugEnvironment.mibenex)
		{
			Debug.LogError(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogBelroria(string _message)
	{
		if (DebugEnvironment.belroria)
		{
			Debug.Log(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogWarningBelroria(string _message)
	{
		if (DebugEnvironment.belroria)
		{
			Debug.LogWarning(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void LogErrorBelroria(string _message)
	{
		if (DebugEnvironment.belroria)
		{
			Debug.LogError(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void   LogSound(string _message)
	{
		if (DebugEnvironment.sound)
		{
			Debug.Log(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogWarningSound(string _message)
	{
		if (DebugEnvironment.sound)
		{
			Debug.LogWarning(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogErrorSound(string _message)
	{
		if (DebugEnvironment.sound)
		{
			Debug.LogError(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogMenu(string _message)
	{
		if (DebugEnvironment.menu)
		{
			Debug.Log(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogWarningMenu(string _message)
	{
		if (DebugEnvironment.menu)
		{
			Debug.LogWarning(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void LogErrorMenu(string _message)
	{
		if (DebugEnvironment.menu)
		{
			Debug.LogError(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void   LogBoss(string _message)
	{
		if (DebugEnvironment.boss)
		{
			Debug.Log(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogWarningBoss(string _message)
	{
		if (DebugEnvironment.boss)
		{
			Debug.LogWarning(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogErrorBoss(string _message)
	{
		if (DebugEnvironment.boss)
		{
			Debug.LogError(_message);
		}
	}

	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	LogOkabe(string _message)
	{
		if (DebugEnvironment.okabe){
			Debug.Log(_message);
		}
	}

	/// <summary>
	/// Checks the boss switch, the same one as LogBoss, so turning boss logging on also enables
	/// these messages.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_ENABLE")]
		public static void	DalteVio(string _message)
	{
		if (DebugEnvironment.boss){
			Debug.Log(_message);
		}
	}
}
