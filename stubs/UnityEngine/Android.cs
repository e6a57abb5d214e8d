// Stand-in for Unity 4.x Android Java bridge: there is no Java VM here, so calls do nothing and return defaults.
using System;

namespace UnityEngine
{
#pragma warning disable CS8981 // Unity's name for the JNI union
	/// <summary>One JNI call argument.</summary>
	public struct jvalue
	{
		public bool z;
		public byte b;
		public char c;
		public short s;
		public int i;
		public long j;
		public float f;
		public double d;
		public IntPtr l;
	}
#pragma warning restore CS8981

	/// <summary>Raw JNI calls; without a Java VM every reference is null (IntPtr.Zero).</summary>
	public static class AndroidJNI
	{
		/// <summary>Opens a frame for local references; 0 = JNI_OK.</summary>
		public static int PushLocalFrame(int capacity)
		{
			return 0;
		}

		/// <summary>Closes the local frame, returning result as a reference in the outer frame.</summary>
		public static IntPtr PopLocalFrame(IntPtr result)
		{
			return result;
		}

		/// <summary>The static method's id in the class: no class is loaded, so none.</summary>
		public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig)
		{
			return IntPtr.Zero;
		}

		/// <summary>Calls a static Java method returning an object: nothing runs, so a null reference.</summary>
		public static IntPtr CallStaticObjectMethod(IntPtr clazz, IntPtr methodID, jvalue[] args)
		{
			return IntPtr.Zero;
		}
	}

	public static class AndroidJNIHelper
	{
		/// <summary>Packs call arguments as JNI values (objects such as strings would need the VM: null references).</summary>
		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			jvalue[] values = new jvalue[args.Length];
			for (int n = 0; n < args.Length; n++)
			{
				object arg = args[n];
				if (arg is bool) values[n].z = (bool)arg;
				else if (arg is byte) values[n].b = (byte)arg;
				else if (arg is char) values[n].c = (char)arg;
				else if (arg is short) values[n].s = (short)arg;
				else if (arg is int) values[n].i = (int)arg;
				else if (arg is long) values[n].j = (long)arg;
				else if (arg is float) values[n].f = (float)arg;
				else if (arg is double) values[n].d = (double)arg;
				else values[n].l = IntPtr.Zero;
			}
			return values;
		}

		/// <summary>Copies a Java array into a C# array: a null reference gives default(ArrayType).</summary>
		public static ArrayType ConvertFromJNIArray<ArrayType>(IntPtr array)
		{
			return default(ArrayType);
		}
	}

	/// <summary>An instance of a Java class; without a Java VM, calls do nothing and return default(T).</summary>
	public class AndroidJavaObject
	{
		/// <summary>Would construct the Java object; there is no VM to construct it in.</summary>
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return default(ReturnType);
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return default(FieldType);
		}

		/// <summary>JNI reference of the Java class: none without a VM.</summary>
		public IntPtr GetRawClass()
		{
			return IntPtr.Zero;
		}
	}

	/// <summary>A Java class, for its static members.</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
