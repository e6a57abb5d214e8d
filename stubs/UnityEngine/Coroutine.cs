// Stand-in for Unity 4.x yield instructions: YieldInstruction, WaitForSeconds, AsyncOperation, Coroutine.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	/// <summary>A background load; done when the engine has carried it out (level loads: at the end of the frame).</summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }

		internal void Complete()
		{
			isDone = true;
			progress = 1f;
		}
	}

	/// <summary>A running coroutine; EngineLoop resumes it once per frame, after Update, when what it yielded is over.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		private readonly IEnumerator m_routine;
		internal bool m_done;
		private int m_resumeFrame;
		private float m_resumeTime;
		private Coroutine m_waitCoroutine;
		private Coroutine m_waiter;
		private AsyncOperation m_waitOperation;
		private WWW m_waitWWW;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routine = routine;
		}

		internal bool IsReady
		{
			get
			{
				return Time.frameCount >= m_resumeFrame && Time.time >= m_resumeTime
					&& (m_waitCoroutine == null || m_waitCoroutine.m_done)
					&& (m_waitOperation == null || m_waitOperation.isDone)
					&& (m_waitWWW == null || m_waitWWW.isDone);
			}
		}

		/// <summary>Runs the routine to its next yield and records what it waits for.</summary>
		internal void Advance()
		{
			m_waitCoroutine = null;
			m_waitOperation = null;
			m_waitWWW = null;
			bool more;
			try
			{
				more = m_routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (m_done) return;
			if (!more)
			{
				Finish();
				return;
			}
			object current = m_routine.Current;
			m_resumeFrame = Time.frameCount + 1;
			m_resumeTime = 0f;
			if (current is WaitForSeconds) m_resumeTime = Time.time + ((WaitForSeconds)current).m_seconds;
			else if (current is Coroutine) m_waitCoroutine = (Coroutine)current;
			else if (current is IEnumerator) m_waitCoroutine = m_owner.StartCoroutine((IEnumerator)current);
			else if (current is AsyncOperation) m_waitOperation = (AsyncOperation)current;
			else if (current is WWW) m_waitWWW = (WWW)current;
			if (m_waitCoroutine != null && !m_waitCoroutine.m_done) m_waitCoroutine.m_waiter = this;
		}

		/// <summary>Ends the routine; a coroutine that yielded this one goes on at once, as in Unity.</summary>
		private void Finish()
		{
			m_done = true;
			Coroutine waiter = m_waiter;
			m_waiter = null;
			if (waiter != null && !waiter.m_done && waiter.m_waitCoroutine == this && !waiter.m_owner.m_destroyed && waiter.m_owner.gameObject.IsRunning)
			{
				waiter.Advance();
			}
		}

		internal void Stop()
		{
			m_done = true;
		}
	}
}
