// Stand-in for Unity 4.x legacy Animation: named states whose time runs each frame; without art, blank 1-second clips.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		ClampForever = 8,
	}

	/// <summary>A clip of keyframes; with no art it is blank and only has a length.</summary>
	public class AnimationClip : Object
	{
		/// <summary>Length of a blank clip standing in for a missing one.</summary>
		internal const float PlaceholderLength = 1f;

		private readonly float m_length;
		private WrapMode m_wrapMode = WrapMode.Default;

		/// <summary>Stand-in only: a blank clip of the given length, as a scene builder gives the clips the real art would carry.</summary>
		public AnimationClip(string clipName, float length)
		{
			name = clipName;
			m_length = length;
		}

		public float length
		{
			get { return m_length; }
		}

		/// <summary>The wrap mode a state of this clip starts with.</summary>
		public WrapMode wrapMode
		{
			get { return m_wrapMode; }
			set { m_wrapMode = value; }
		}
	}

	/// <summary>Playback state of one clip in an Animation: time, speed, wrap mode, whether it plays.</summary>
	public class AnimationState
	{
		private readonly string m_name;
		private AnimationClip m_clip;
		private float m_time;
		private float m_speed = 1f;
		private WrapMode m_wrapMode = WrapMode.Default;
		private bool m_enabled;

		// cross-fade: weight moves to m_targetWeight at m_fadeSpeed per second; a state faded out stops
		internal float m_weight;
		internal float m_targetWeight;
		internal float m_fadeSpeed;

		internal AnimationState(string stateName, AnimationClip clip)
		{
			m_name = stateName;
			m_clip = clip;
			m_wrapMode = clip.wrapMode;
		}

		public string name
		{
			get { return m_name; }
		}

		public AnimationClip clip
		{
			get { return m_clip; }
			internal set { m_clip = value; }
		}

		/// <summary>Seconds played; keeps growing past length for Loop and ClampForever.</summary>
		public float time
		{
			get { return m_time; }
			set { m_time = value; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? m_time / length : 0f; }
			set { m_time = value * length; }
		}

		public float length
		{
			get { return m_clip.length; }
		}

		public float speed
		{
			get { return m_speed; }
			set { m_speed = value; }
		}

		public WrapMode wrapMode
		{
			get { return m_wrapMode; }
			set { m_wrapMode = value; }
		}

		/// <summary>Whether the state plays.</summary>
		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		internal void Rewind()
		{
			m_enabled = false;
			m_time = 0f;
			m_weight = 0f;
			m_targetWeight = 0f;
			m_fadeSpeed = 0f;
		}

		/// <summary>Advances one frame: time, cross-fade weight, and the end of a clip that plays once.</summary>
		internal void Advance(float deltaTime)
		{
			m_time += deltaTime * m_speed;
			if (m_fadeSpeed > 0f)
			{
				m_weight = Mathf.MoveTowards(m_weight, m_targetWeight, m_fadeSpeed * deltaTime);
				if (m_weight == m_targetWeight)
				{
					m_fadeSpeed = 0f;
					if (m_targetWeight == 0f)
					{
						Rewind();
						return;
					}
				}
			}
			bool once = m_wrapMode == WrapMode.Default || m_wrapMode == WrapMode.Once;
			if (once && (m_time >= length || m_time < 0f))
			{
				Rewind();
			}
		}
	}

	/// <summary>
	/// Plays named animation states. A name with no clip gets a blank clip of one second on first use, so code
	/// that polls time / normalizedTime / length sees it run. Playing states advance by Time.deltaTime * speed
	/// each frame while the component is enabled on an active object.
	/// </summary>
	public class Animation : Behaviour, IEnumerable
	{
		/// <summary>Name of the default clip of an imported model.</summary>
		private const string DefaultClipName = "Take 001";

		private readonly List<AnimationState> m_states = new List<AnimationState>();

		static Animation()
		{
			EngineLoop.FrameTick += AdvanceAll;
		}

		/// <summary>The state of the named clip (created blank, one second long, if there is none).</summary>
		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState state in m_states)
				{
					if (state.name == name)
					{
						return state;
					}
				}
				AnimationState placeholder = new AnimationState(name, new AnimationClip(name, AnimationClip.PlaceholderLength));
				m_states.Add(placeholder);
				return placeholder;
			}
		}

		/// <summary>Whether any state plays.</summary>
		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in m_states)
				{
					if (state.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>Plays the default clip.</summary>
		public bool Play()
		{
			return Play(m_states.Count > 0 ? m_states[0].name : DefaultClipName);
		}

		/// <summary>Plays the state at full weight and stops the others; a state already playing goes on from where it is.</summary>
		public bool Play(string animation)
		{
			AnimationState target = this[animation];
			foreach (AnimationState state in m_states)
			{
				if (state != target)
				{
					state.Rewind();
				}
			}
			target.enabled = true;
			target.m_weight = 1f;
			target.m_targetWeight = 1f;
			target.m_fadeSpeed = 0f;
			return true;
		}

		/// <summary>Fades the state in and the other playing states out over fadeLength seconds.</summary>
		public void CrossFade(string animation, float fadeLength = 0.3f)
		{
			if (fadeLength <= 0f)
			{
				Play(animation);
				return;
			}
			AnimationState target = this[animation];
			foreach (AnimationState state in m_states)
			{
				if (state == target)
				{
					continue;
				}
				if (state.enabled)
				{
					state.m_targetWeight = 0f;
					state.m_fadeSpeed = 1f / fadeLength;
				}
			}
			if (!target.enabled)
			{
				target.enabled = true;
				target.m_weight = 0f;
			}
			target.m_targetWeight = 1f;
			target.m_fadeSpeed = 1f / fadeLength;
		}

		/// <summary>Stops and rewinds all states.</summary>
		public void Stop()
		{
			foreach (AnimationState state in m_states)
			{
				state.Rewind();
			}
		}

		public int GetClipCount()
		{
			return m_states.Count;
		}

		/// <summary>Adds clip under newName (replacing the clip of a state of that name).</summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			foreach (AnimationState state in m_states)
			{
				if (state.name == newName)
				{
					state.clip = clip;
					state.wrapMode = clip.wrapMode;
					return;
				}
			}
			m_states.Add(new AnimationState(newName, clip));
		}

		/// <summary>An instantiated copy gets the clips of its original (as Unity's Instantiate copies them), rewound.</summary>
		internal void CopyClips(Animation original)
		{
			foreach (AnimationState state in original.m_states)
			{
				m_states.Add(new AnimationState(state.name, state.clip));
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(m_states).GetEnumerator();
		}

		private static void AdvanceAll()
		{
			float deltaTime = Time.deltaTime;
			foreach (Animation animation in new List<Animation>(EngineLoop.FindAll<Animation>()))
			{
				if (!animation.enabled)
				{
					continue;
				}
				foreach (AnimationState state in animation.m_states)
				{
					if (state.enabled)
					{
						state.Advance(deltaTime);
					}
				}
			}
		}
	}
}
