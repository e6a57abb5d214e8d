// Stand-in for Unity 4.x particles: emitters keep their emission switch; no particles are simulated.
namespace UnityEngine
{
	/// <summary>Legacy particle emitter: emit switches emission on/off.</summary>
	public class ParticleEmitter : Component
	{
		private bool m_emit = true;

		public bool emit
		{
			get { return m_emit; }
			set { m_emit = value; }
		}
	}

	/// <summary>Shuriken particle system: emission switch and the count of live particles.</summary>
	public class ParticleSystem : Component
	{
		private bool m_enableEmission = true;

		public bool enableEmission
		{
			get { return m_enableEmission; }
			set { m_enableEmission = value; }
		}

		/// <summary>Live particles: none, as the stand-in simulates no particles.</summary>
		public int particleCount
		{
			get { return 0; }
		}
	}
}
