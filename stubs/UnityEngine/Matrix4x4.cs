// Stand-in for Unity 4.x Matrix4x4: real math.
using System.Globalization;

namespace UnityEngine
{
	/// <summary>4x4 transform matrix (column vectors: m[row, column], translation in column 3).</summary>
	public struct Matrix4x4
	{
		/// <summary>
		/// Only the fields, identity, TRS and ToString exist in this stub. Unity's Matrix4x4 also
		/// has an indexer, multiplication, MultiplyPoint and inverse.
		/// </summary>
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f;
				m.m11 = 1f;
				m.m22 = 1f;
				m.m33 = 1f;
				return m;
			}
		}

		/// <summary>Translation * rotation * scale.</summary>
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 xAxis = q * new Vector3(1f, 0f, 0f);
			Vector3 yAxis = q * new Vector3(0f, 1f, 0f);
			Vector3 zAxis = q * new Vector3(0f, 0f, 1f);
			Matrix4x4 m = new Matrix4x4();
			m.m00 = xAxis.x * s.x; m.m01 = yAxis.x * s.y; m.m02 = zAxis.x * s.z; m.m03 = pos.x;
			m.m10 = xAxis.y * s.x; m.m11 = yAxis.y * s.y; m.m12 = zAxis.y * s.z; m.m13 = pos.y;
			m.m20 = xAxis.z * s.x; m.m21 = yAxis.z * s.y; m.m22 = zAxis.z * s.z; m.m23 = pos.z;
			m.m33 = 1f;
			return m;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture,
				"{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
				m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
		}
	}
}
