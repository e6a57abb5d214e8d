// Stand-in for Unity 4.x Application, Time, Screen, SystemInfo and their enums (the stand-in plays the editor's part).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum ThreadPriority
	{
		Low = 0,
		Normal = 2,
	}

	public enum ScreenOrientation
	{
		LandscapeLeft = 3,
	}

	public static class Application
	{
		private static readonly List<string> s_openedUrls = new List<string>();

		/// <summary>WindowsEditor; settable (stand-in only) so tests can play another platform.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;

		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

		/// <summary>The project's Assets folder: src/Assets of the repository.</summary>
		public static string dataPath
		{
			get { return (Resources.RepoRoot ?? AppContext.BaseDirectory.TrimEnd('/', '\\')).Replace('\\', '/') + "/src/Assets"; }
		}

		public static string loadedLevelName { get { return EngineLoop.LoadedLevelName; } }

		public static void LoadLevel(string name) { EngineLoop.LoadLevel(name); }

		/// <summary>The operation is done once the level is loaded at the end of the frame (null for an unknown level).</summary>
		public static AsyncOperation LoadLevelAsync(string levelName) { return EngineLoop.LoadLevel(levelName); }

		public static void Quit() { EngineLoop.QuitRequested = true; }

		/// <summary>No browser here: the URL is only recorded.</summary>
		public static void OpenURL(string url)
		{
			lock (s_openedUrls) s_openedUrls.Add(url);
		}

		internal static void ResetState()
		{
			platform = RuntimePlatform.WindowsEditor;
			backgroundLoadingPriority = ThreadPriority.Normal;
			lock (s_openedUrls) s_openedUrls.Clear();
		}
	}

	public static class Time
	{
		/// <summary>The fixed frame step scaled by timeScale (fixedDeltaTime inside FixedUpdate).</summary>
		public static float deltaTime
		{
			get { return EngineLoop.s_inFixedUpdate ? fixedDeltaTime : EngineLoop.FrameTime * timeScale; }
		}

		public static float time { get { return EngineLoop.s_time; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get { return EngineLoop.s_frameCount; } }
	}

	public static class Screen
	{
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}

	public static class SystemInfo
	{
		private static string s_id;

		/// <summary>A stable hex id of this machine (SHA-1 of its name).</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_id == null)
				{
					byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
					s_id = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return s_id;
			}
		}
	}
}
