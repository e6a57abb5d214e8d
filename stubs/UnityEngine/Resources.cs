// Stand-in for Unity 4.x Resources and TextAsset: files under the repository's Resources/ folders, else blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] m_bytes;

		internal TextAsset(byte[] bytes) { m_bytes = bytes; }

		public byte[] bytes { get { return m_bytes; } }

		/// <summary>The bytes as UTF-8 text (a byte order mark is skipped).</summary>
		public string text
		{
			get
			{
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}
	}

	public static class Resources
	{
		private static readonly object s_lock = new object();
		private static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
		private static bool s_searched;
		private static string s_root;
		private static List<string> s_folders;

		/// <summary>The folder holding Game.sln, found upwards from the program's folder (null if none).</summary>
		internal static string RepoRoot
		{
			get
			{
				lock (s_lock)
				{
					if (!s_searched)
					{
						s_searched = true;
						for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
						{
							if (File.Exists(Path.Combine(d.FullName, "Game.sln")))
							{
								s_root = d.FullName;
								break;
							}
						}
					}
					return s_root;
				}
			}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		/// <summary>
		/// A file path, path.bytes or path.txt under any Resources/ folder of the repository is a TextAsset. Otherwise a blank
		/// placeholder: an empty GameObject outside the scene named after the path's last part (untyped or GameObject loads),
		/// or an empty instance of the asked type; a missing TextAsset is null. The same path gives the same object.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			string key = type.FullName + "|" + path;
			lock (s_lock)
			{
				Object cached;
				if (s_loaded.TryGetValue(key, out cached) && cached != null) return cached;
			}
			string last = path.Substring(path.LastIndexOf('/') + 1);
			Object result = null;
			string file = FindFile(path);
			if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
			{
				result = new TextAsset(File.ReadAllBytes(file));
			}
			else
			{
				result = Placeholder(last, type);
			}
			if (result == null) return null;
			result.name = last;
			lock (s_lock) s_loaded[key] = result;
			return result;
		}

		/// <summary>A blank asset: an empty GameObject outside the scene (untyped / GameObject), an empty instance of other asset types, null for TextAsset.</summary>
		internal static Object Placeholder(string name, Type type)
		{
			Object result = null;
			if (type == typeof(Object) || type == typeof(GameObject))
			{
				result = EngineLoop.CreatePrefab(name);
			}
			else if (type != typeof(TextAsset) && typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Component).IsAssignableFrom(type))
			{
				result = (Object)Activator.CreateInstance(type);
			}
			if (result != null) result.name = name;
			return result;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation operation = new AsyncOperation();
			operation.Complete();
			return operation;
		}

		private static string FindFile(string path)
		{
			foreach (string folder in Folders())
			{
				foreach (string candidate in new string[] { path, path + ".bytes", path + ".txt" })
				{
					string full = Path.Combine(folder, candidate);
					if (File.Exists(full)) return full;
				}
			}
			return null;
		}

		private static List<string> Folders()
		{
			string root = RepoRoot;
			lock (s_lock)
			{
				if (s_folders == null)
				{
					s_folders = new List<string>();
					if (root != null) Search(new DirectoryInfo(root), s_folders);
				}
				return s_folders;
			}
		}

		private static void Search(DirectoryInfo dir, List<string> found)
		{
			foreach (DirectoryInfo sub in dir.EnumerateDirectories())
			{
				if (sub.Name.StartsWith(".") || sub.Name == "bin" || sub.Name == "obj") continue;
				if (sub.Name == "Resources") found.Add(sub.FullName);
				Search(sub, found);
			}
		}
	}
}
