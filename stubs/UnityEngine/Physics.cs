// Stand-in for Unity 4.x physics: sphere/capsule colliders, ray casts against them, CharacterController on a y=0 ground.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of all colliders; a ray cast hits the shape of enabled colliders on active objects.</summary>
	public class Collider : Component
	{
		private bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		/// <summary>A trigger: its overlaps with other colliders send OnTriggerEnter / OnTriggerExit (Physics.UpdateTriggers).</summary>
		public bool isTrigger { get; set; }

		/// <summary>World axis-aligned bounds of the shape.</summary>
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		/// <summary>The point of the bounds nearest to position (position itself when inside).</summary>
		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			Vector3 min = b.min;
			Vector3 max = b.max;
			return new Vector3(
				Mathf.Clamp(position.x, min.x, max.x),
				Mathf.Clamp(position.y, min.y, max.y),
				Mathf.Clamp(position.z, min.z, max.z));
		}

		/// <summary>Distance along the ray (direction normalized) to the shape, with the surface normal; false when missed or starting inside.</summary>
		internal virtual bool IntersectRay(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			return false;
		}

		/// <summary>Length of a local unit axis in world space.</summary>
		internal float AxisScale(Vector3 axis)
		{
			return (transform.TransformPoint(axis) - transform.TransformPoint(Vector3.zero)).magnitude;
		}

		internal static bool RaySphere(Vector3 origin, Vector3 direction, Vector3 center, float radius, out float distance)
		{
			distance = 0f;
			Vector3 oc = origin - center;
			float b = Vector3.Dot(oc, direction);
			float c = Vector3.Dot(oc, oc) - radius * radius;
			if (c <= 0f)
			{
				return false;
			}
			float h = b * b - c;
			if (h < 0f || b > 0f)
			{
				return false;
			}
			distance = -b - (float)System.Math.Sqrt(h);
			return true;
		}

		/// <summary>Ray against the capsule round segment a-b; false when missed or starting inside.</summary>
		internal static bool RayCapsule(Vector3 origin, Vector3 direction, Vector3 a, Vector3 b, float radius, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			if ((origin - ClosestOnSegment(origin, a, b)).sqrMagnitude <= radius * radius)
			{
				return false;
			}
			bool hit = false;
			float best = float.MaxValue;
			float t;
			if (RaySphere(origin, direction, a, radius, out t) && t < best)
			{
				best = t;
				hit = true;
			}
			if (RaySphere(origin, direction, b, radius, out t) && t < best)
			{
				best = t;
				hit = true;
			}
			Vector3 axis = b - a;
			float axisLength = axis.magnitude;
			if (axisLength > 0f)
			{
				axis = axis / axisLength;
				Vector3 oa = origin - a;
				Vector3 dPerp = direction - axis * Vector3.Dot(direction, axis);
				Vector3 oPerp = oa - axis * Vector3.Dot(oa, axis);
				float qa = Vector3.Dot(dPerp, dPerp);
				float qb = Vector3.Dot(oPerp, dPerp);
				float qc = Vector3.Dot(oPerp, oPerp) - radius * radius;
				float h = qb * qb - qa * qc;
				if (qa > 0f && h >= 0f)
				{
					t = (-qb - (float)System.Math.Sqrt(h)) / qa;
					float along = Vector3.Dot(oa + direction * t, axis);
					if (t >= 0f && along >= 0f && along <= axisLength && t < best)
					{
						best = t;
						hit = true;
					}
				}
			}
			if (!hit)
			{
				return false;
			}
			distance = best;
			Vector3 point = origin + direction * best;
			normal = (point - ClosestOnSegment(point, a, b)).normalized;
			return true;
		}

		internal static Vector3 ClosestOnSegment(Vector3 point, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float lengthSq = ab.sqrMagnitude;
			if (lengthSq <= 0f)
			{
				return a;
			}
			return a + ab * Mathf.Clamp01(Vector3.Dot(point - a, ab) / lengthSq);
		}

		internal static Bounds SegmentBounds(Vector3 a, Vector3 b, float radius)
		{
			Vector3 min = new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z)) - Vector3.one * radius;
			Vector3 max = new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z)) + Vector3.one * radius;
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}

	/// <summary>A sphere of radius round center (local), scaled by the largest axis scale.</summary>
	public class SphereCollider : Collider
	{
		private float m_radius = 0.5f;
		private Vector3 m_center = Vector3.zero;

		public float radius
		{
			get { return m_radius; }
			set { m_radius = value; }
		}

		public Vector3 center
		{
			get { return m_center; }
			set { m_center = value; }
		}

		public override Bounds bounds
		{
			get { return new Bounds(WorldCenter(), Vector3.one * (WorldRadius() * 2f)); }
		}

		internal override bool IntersectRay(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			Vector3 worldCenter = WorldCenter();
			normal = Vector3.zero;
			if (!RaySphere(origin, direction, worldCenter, WorldRadius(), out distance))
			{
				return false;
			}
			normal = (origin + direction * distance - worldCenter).normalized;
			return true;
		}

		private Vector3 WorldCenter()
		{
			return transform.TransformPoint(m_center);
		}

		private float WorldRadius()
		{
			return m_radius * Mathf.Max(AxisScale(Vector3.right), Mathf.Max(AxisScale(Vector3.up), AxisScale(Vector3.forward)));
		}
	}

	/// <summary>A capsule along a local axis (direction 0 = X, 1 = Y, 2 = Z) of total height, radius 0.5.</summary>
	public class CapsuleCollider : Collider
	{
		private const float Radius = 0.5f;

		private int m_direction = 1;
		private float m_height = 2f;

		public int direction
		{
			get { return m_direction; }
			set { m_direction = value; }
		}

		public float height
		{
			get { return m_height; }
			set { m_height = value; }
		}

		public override Bounds bounds
		{
			get
			{
				Vector3 a, b;
				float radius;
				WorldShape(out a, out b, out radius);
				return SegmentBounds(a, b, radius);
			}
		}

		internal override bool IntersectRay(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			Vector3 a, b;
			float radius;
			WorldShape(out a, out b, out radius);
			return RayCapsule(origin, direction, a, b, radius, out distance, out normal);
		}

		private void WorldShape(out Vector3 a, out Vector3 b, out float radius)
		{
			Vector3 axis = m_direction == 0 ? Vector3.right : (m_direction == 2 ? Vector3.forward : Vector3.up);
			Vector3 side1 = m_direction == 0 ? Vector3.up : Vector3.right;
			Vector3 side2 = m_direction == 2 ? Vector3.up : Vector3.forward;
			float half = Mathf.Max(0f, m_height * 0.5f - Radius);
			a = transform.TransformPoint(-axis * half);
			b = transform.TransformPoint(axis * half);
			radius = Radius * Mathf.Max(AxisScale(side1), AxisScale(side2));
		}
	}

	public enum CollisionFlags
	{
		None = 0,
		Below = 4,
	}

	/// <summary>What OnControllerColliderHit receives.</summary>
	public class ControllerColliderHit
	{
		private readonly Vector3 m_normal;

		internal ControllerColliderHit(Vector3 normal)
		{
			m_normal = normal;
		}

		/// <summary>Normal of the surface hit.</summary>
		public Vector3 normal
		{
			get { return m_normal; }
		}
	}

	/// <summary>
	/// Moves its object without a physics body: a Y capsule of height 2, radius 0.5 for ray casts. The only
	/// surface it collides with is the ground plane y = 0 (the ground height the game assumes when it has none).
	/// </summary>
	public class CharacterController : Collider
	{
		private const float Height = 2f;
		private const float Radius = 0.5f;

		/// <summary>
		/// Moves the transform by motion. A downward move from on/above the ground that would end below y = 0
		/// stops on the ground: the result is CollisionFlags.Below and OnControllerColliderHit is sent.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 from = transform.position;
			Vector3 to = from + motion;
			CollisionFlags flags = CollisionFlags.None;
			if (motion.y < 0f && from.y >= 0f && to.y < 0f)
			{
				to.y = 0f;
				flags = CollisionFlags.Below;
			}
			transform.position = to;
			if (flags == CollisionFlags.Below)
			{
				gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit(Vector3.up), SendMessageOptions.DontRequireReceiver);
			}
			return flags;
		}

		public override Bounds bounds
		{
			get
			{
				Vector3 a, b;
				float radius;
				WorldShape(out a, out b, out radius);
				return SegmentBounds(a, b, radius);
			}
		}

		internal override bool IntersectRay(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			Vector3 a, b;
			float radius;
			WorldShape(out a, out b, out radius);
			return RayCapsule(origin, direction, a, b, radius, out distance, out normal);
		}

		private void WorldShape(out Vector3 a, out Vector3 b, out float radius)
		{
			float half = Height * 0.5f - Radius;
			a = transform.TransformPoint(Vector3.up * -half);
			b = transform.TransformPoint(Vector3.up * half);
			radius = Radius * Mathf.Max(AxisScale(Vector3.right), AxisScale(Vector3.forward));
		}
	}

	/// <summary>Ray casts against the enabled colliders of active objects; trigger events of overlapping bounds.</summary>
	public static class Physics
	{
		private static HashSet<KeyValuePair<Collider, Collider>> s_touching = new HashSet<KeyValuePair<Collider, Collider>>();
		/// <summary>The layer collision matrix of the project's physics settings: the pairs of layers that never meet.</summary>
		private static readonly bool[,] s_ignoreLayers = new bool[32, 32];

		/// <summary>Sets whether colliders on layer1 and layer2 never meet (the layer collision matrix; all meet unless set).</summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			s_ignoreLayers[layer1, layer2] = s_ignoreLayers[layer2, layer1] = ignore;
		}

		/// <summary>
		/// The frame's trigger events, as Unity's physics step sends them: for each pair of enabled colliders on running
		/// objects, one of them a trigger, on layers that meet, whose bounds began to overlap, OnTriggerEnter to each object
		/// with the other collider; for each pair that stopped, OnTriggerExit.
		/// </summary>
		internal static void UpdateTriggers()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (Collider c in EngineLoop.FindAll<Collider>())
			{
				if (c.enabled && c.gameObject.IsRunning) colliders.Add(c);
			}
			HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider trigger in colliders)
			{
				if (!trigger.isTrigger) continue;
				Bounds a = trigger.bounds;
				foreach (Collider other in colliders)
				{
					Bounds b = other.bounds;
					if (other == trigger || other.gameObject == trigger.gameObject || (other.isTrigger && touching.Contains(new KeyValuePair<Collider, Collider>(other, trigger)))) continue;
					if (s_ignoreLayers[trigger.gameObject.layer, other.gameObject.layer]) continue;
					if (a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z)
					{
						touching.Add(new KeyValuePair<Collider, Collider>(trigger, other));
					}
				}
			}
			HashSet<KeyValuePair<Collider, Collider>> before = s_touching;
			s_touching = touching;
			foreach (KeyValuePair<Collider, Collider> pair in touching)
			{
				if (!before.Contains(pair) && !before.Contains(new KeyValuePair<Collider, Collider>(pair.Value, pair.Key))) SendTrigger("OnTriggerEnter", pair);
			}
			foreach (KeyValuePair<Collider, Collider> pair in before)
			{
				if (!touching.Contains(pair) && !touching.Contains(new KeyValuePair<Collider, Collider>(pair.Value, pair.Key))) SendTrigger("OnTriggerExit", pair);
			}
		}

		private static void SendTrigger(string message, KeyValuePair<Collider, Collider> pair)
		{
			if (pair.Key != null && pair.Value != null && !pair.Key.gameObject.m_destroyed && !pair.Value.gameObject.m_destroyed)
			{
				pair.Key.gameObject.SendMessage(message, pair.Value, SendMessageOptions.DontRequireReceiver);
				pair.Value.gameObject.SendMessage(message, pair.Key, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>No overlaps carried into a new run (EngineLoop.Reset).</summary>
		internal static void ResetTriggers()
		{
			s_touching = new HashSet<KeyValuePair<Collider, Collider>>();
		}

		/// <summary>
		/// The nearest collider hit within distance on the layers in layerMask; a ray starting inside a
		/// collider does not hit it.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			bool found = false;
			float nearest = distance;
			List<Collider> colliders = new List<Collider>(EngineLoop.FindAll<Collider>());
			foreach (Collider collider in colliders)
			{
				if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0)
				{
					continue;
				}
				float d;
				Vector3 normal;
				if (collider.IntersectRay(origin, dir, out d, out normal) && d <= nearest)
				{
					nearest = d;
					found = true;
					hitInfo.point = origin + dir * d;
					hitInfo.normal = normal;
					hitInfo.distance = d;
					hitInfo.collider = collider;
				}
			}
			return found;
		}
	}
}
