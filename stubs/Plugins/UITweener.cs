// Stand-in for NGUI 2.x: IgnoreTimeScale and the tweener base class UITweener.
using UnityEngine;

/// <summary>
/// Base of the NGUI components that animate in real time, whatever Time.timeScale is.
/// </summary>
public class IgnoreTimeScale : MonoBehaviour
{
	/// <summary>
	/// Measures the real time of this frame. The stand-in's clock has no separate real time and the game never
	/// changes Time.timeScale, so the frame's real time is Time.deltaTime.
	/// </summary>
	protected float UpdateRealTimeDelta()
	{
		return Time.deltaTime;
	}
}

/// <summary>
/// Tweens between its start (factor 0) and end (factor 1) over 'duration' seconds after 'delay' seconds.
/// Play(true) runs it forward, Play(false) back; when the end is reached it calls 'callWhenFinished' on
/// 'eventReceiver' with itself as argument and disables itself, as NGUI 2 does.
/// </summary>
public class UITweener : IgnoreTimeScale
{
	/// <summary>Seconds to wait before the tween starts.</summary>
	public float delay = 0f;

	/// <summary>Seconds the tween takes from start to end.</summary>
	public float duration = 1f;

	/// <summary>Object that receives 'callWhenFinished' when the tween ends.</summary>
	public GameObject eventReceiver;

	/// <summary>Name of the method called on 'eventReceiver' (argument: this tweener) when the tween ends.</summary>
	public string callWhenFinished;

	bool mStarted = false;
	float mStartTime = 0f;
	float mDuration = 0f;
	float mAmountPerDelta = 1f;
	float mFactor = 0f;

	/// <summary>Factor change per second (negative when playing in reverse).</summary>
	float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs((duration > 0f) ? 1f / duration : 1000f) * ((mAmountPerDelta < 0f) ? -1f : 1f);
			}
			return mAmountPerDelta;
		}
	}

	void Update()
	{
		float delta = UpdateRealTimeDelta();
		float time = Time.time;

		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
		}

		if (time < mStartTime) return;

		// Advance the sampling factor
		mFactor += amountPerDelta * delta;

		// Once out of range the one-time tween is finished
		if (mFactor > 1f || mFactor < 0f)
		{
			mFactor = Mathf.Clamp(mFactor, 0f, 1f);

			// Notify the event listener target
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}

			// Disable this script unless the call above played it again in the other direction
			if ((mFactor == 1f && mAmountPerDelta > 0f) || (mFactor == 0f && mAmountPerDelta < 0f))
			{
				enabled = false;
			}
		}
	}

	/// <summary>Plays the tween forward (to the end) or in reverse (back to the start).</summary>
	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
	}

	/// <summary>Puts the tween back at the start of its current direction; the delay counts again.</summary>
	public void Reset()
	{
		mStarted = false;
		mFactor = (mAmountPerDelta < 0f) ? 1f : 0f;
	}
}
