// Stand-in for Unity 4.x AudioSource: no sound device, it records that it was told to play.
namespace UnityEngine
{
	/// <summary>Plays a sound; here it only records that it plays.</summary>
	public class AudioSource : Behaviour
	{
		private bool m_isPlaying;

		/// <summary>Whether Play was called (there is no clip to end).</summary>
		public bool isPlaying
		{
			get { return m_isPlaying; }
		}

		public void Play()
		{
			m_isPlaying = true;
		}
	}
}
