// Stand-in for Unity 4.x AudioSource and AudioClip: no sound device, a source records that it plays and for how long.
namespace UnityEngine
{
	/// <summary>Sound data; a blank clip (the placeholder Resources.Load gives) has no samples, so its length is 0.</summary>
	public class AudioClip : Object
	{
		private float m_length;

		/// <summary>Length of the clip in seconds.</summary>
		public float length
		{
			get { return m_length; }
		}
	}

	/// <summary>Plays a sound; here it only records that it plays, until its clip's length has passed (never for a loop).</summary>
	public class AudioSource : Behaviour
	{
		private bool m_isPlaying;
		private float m_startTime;

		/// <summary>Clip the source plays.</summary>
		public AudioClip clip { get; set; }

		/// <summary>Whether the clip starts again when it ends.</summary>
		public bool loop { get; set; }

		/// <summary>
		/// Whether Play was called and the sound has not ended: Stop ends it, and a clip that does not loop ends
		/// after its length (a zero-length clip plays for the frame it started in). Without a clip nothing ends it.
		/// </summary>
		public bool isPlaying
		{
			get
			{
				if (!m_isPlaying) return false;
				// Unity reports false for a source without a clip; this stays true until Stop.
				if (clip == null || loop) return true;
				return Time.time - m_startTime <= clip.length;
			}
		}

		public void Play()
		{
			m_isPlaying = true;
			m_startTime = Time.time;
		}

		public void Stop()
		{
			m_isPlaying = false;
		}
	}
}
