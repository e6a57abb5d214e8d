// Stand-in for Unity 4.x RaycastHit: real math.
namespace UnityEngine
{
	/// <summary>What a raycast hit: point, surface normal, distance from the ray origin, and the collider.</summary>
	public struct RaycastHit
	{
		Vector3 m_Point;
		Vector3 m_Normal;
		float m_Distance;
		Collider m_Collider;

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }

		/// <summary>The collider that was hit (set by Physics).</summary>
		public Collider collider { get { return m_Collider; } internal set { m_Collider = value; } }
	}
}
