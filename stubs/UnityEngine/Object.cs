// Stand-in for Unity 4.x UnityEngine.Object: names, cloning (Instantiate), destruction, "destroyed == null".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string m_name = "";
		internal bool m_destroyed;
		internal bool m_dontDestroyOnLoad;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value; }

		public override string ToString()
		{
			return (m_destroyed ? "null" : name) + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if ((object)o == null && other != null) return false;
			return CompareBaseObjects(this, o);
		}

		public override int GetHashCode() { return base.GetHashCode(); }

		private static bool CompareBaseObjects(Object a, Object b)
		{
			bool aNull = (object)a == null || a.m_destroyed;
			bool bNull = (object)b == null || b.m_destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
		public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
		public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }

		// ---- creation ----

		public static Object Instantiate(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				// An object that is neither a GameObject nor a Component gets a shallow memberwise
				// copy here, so its reference-type fields stay shared with the original. Unity
				// copies such objects through serialization instead.
				Object copy = (Object)original.MemberwiseClone();
				copy.m_dontDestroyOnLoad = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = go != null ? go : comp.gameObject;
			Dictionary<Object, Object> map;
			GameObject clone = CloneHierarchy(source, source.transform.position, source.transform.rotation, out map);
			return go != null ? clone : map[comp];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null) return Instantiate(original);
			GameObject source = go != null ? go : comp.gameObject;
			Dictionary<Object, Object> map;
			GameObject clone = CloneHierarchy(source, position, rotation, out map);
			return go != null ? clone : map[comp];
		}

		/// <summary>Clones source with its children and components, then puts the clone (a root) into the scene.</summary>
		private static GameObject CloneHierarchy(GameObject source, Vector3 position, Quaternion rotation, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneStructure(source, null, map, pairs);
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				CopyFields(pair.Key, pair.Value, map);
			}
			clone.SetName(source.name + "(Clone)");
			clone.transform.m_localPosition = position;
			clone.transform.m_localRotation = rotation;
			clone.transform.m_localScale = source.transform.localScale;
			clone.MakeLive();
			return clone;
		}

		private static GameObject CloneStructure(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name, false);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.m_activeSelf = src.m_activeSelf;
			map[src] = dst;
			map[src.transform] = dst.transform;
			Transform st = src.transform, dt = dst.transform;
			dt.m_localPosition = st.m_localPosition;
			dt.m_localRotation = st.m_localRotation;
			dt.m_localScale = st.m_localScale;
			if (parent != null) dt.AttachTo(parent);
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = dst;
				Behaviour b = c as Behaviour;
				if (b != null) ((Behaviour)copy).m_enabled = b.m_enabled;
				dst.m_components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.m_children.ToArray())
			{
				CloneStructure(child.gameObject, dt, map, pairs);
			}
			return dst;
		}

		private static readonly Assembly s_engineAssembly = typeof(Object).Assembly;

		/// <summary>Copies what Unity serializes: public and [SerializeField] fields of scripts; the plain state of engine components.</summary>
		private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Animation) ((Animation)dst).CopyClips((Animation)src);
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
			{
				bool engine = t.Assembly == s_engineAssembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
					if (engine)
					{
						Type ft = f.FieldType;
						if (ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft))
						{
							f.SetValue(dst, Remap(f.GetValue(src), map));
						}
						continue;
					}
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (!IsSerializable(f.FieldType, 0)) continue;
					f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, 0));
				}
			}
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object mapped;
			if (o != null && map.TryGetValue(o, out mapped)) return mapped;
			return value;
		}

		private static bool IsSerializable(Type t, int depth)
		{
			if (depth > 7) return false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType) return t.Assembly == s_engineAssembly || t.IsDefined(typeof(SerializableAttribute), false);
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsElement(t.GetElementType(), depth);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0], depth);
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		private static bool IsElement(Type t, int depth)
		{
			return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t, depth + 1);
		}

		/// <summary>Serialize-and-deserialize of one value: as in Unity, null strings, arrays, lists and serializable classes come back empty.</summary>
		private static object CloneValue(object value, Type t, Dictionary<Object, Object> map, int depth)
		{
			if (typeof(Object).IsAssignableFrom(t)) return Remap(value, map);
			if (t == typeof(string)) return value ?? "";
			if (t.IsValueType) return value;
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				Array src = (Array)value;
				Array arr = Array.CreateInstance(et, src == null ? 0 : src.Length);
				for (int i = 0; i < arr.Length; i++) arr.SetValue(CloneValue(src.GetValue(i), et, map, depth + 1), i);
				return arr;
			}
			if (t.IsGenericType)
			{
				Type et = t.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(t);
				if (value != null) foreach (object item in (IList)value) list.Add(CloneValue(item, et, map, depth + 1));
				return list;
			}
			if (depth >= 7) return value;
			object copy = Activator.CreateInstance(t, true);
			if (value == null) return copy;
			for (Type ct = t; ct != null && ct != typeof(object); ct = ct.BaseType)
			{
				foreach (FieldInfo f in ct.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (!IsSerializable(f.FieldType, depth + 1)) continue;
					f.SetValue(copy, CloneValue(f.GetValue(value), f.FieldType, map, depth + 1));
				}
			}
			return copy;
		}

		// ---- destruction ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			EngineLoop.QueueDestroy(obj, t);
		}

		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

		/// <summary>
		/// This stub ignores allowDestroyingAssets. Unity refuses to destroy an asset and logs an
		/// error when the flag is false.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null) return;
			EngineLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (target == null) return;
			Component c = target as Component;
			if (c != null) c.gameObject.m_dontDestroyOnLoad = true;
			else target.m_dontDestroyOnLoad = true;
		}

		/// <summary>The first component of the type on an active object of the scene.</summary>
		public static Object FindObjectOfType(Type type)
		{
			// Only components on running live objects are searched, so asking for GameObject or
			// any other non-component type always gives null here. Unity's FindObjectOfType also
			// finds GameObjects and other loaded objects.
			foreach (GameObject go in EngineLoop.LiveObjects())
			{
				if (!go.IsRunning) continue;
				foreach (Component c in go.m_components)
				{
					if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
				}
			}
			return null;
		}
	}
}
