/*
 * Animates a SpriteObject's offset, rotation and scale over time. Update advances a timer unless
 * the animation is paused, and the animMove, animRotation and animScale properties turn that timer
 * into values between the start and end settings through rate. The animation registers with its
 * sprite in Start or Init and unregisters in OnDestroy, or when Init switches it to another
 * sprite. A looping animation never reports isEnd.
 */
using UnityEngine;

/// <summary>
/// SpriteObjectのアニメーション.
/// 待ち時間の後、移動・回転・拡縮を開始値から終了値へ時間で補間する。
/// 値はSpriteObjectが基準の位置・回転・拡縮に加えて表示する。
/// </summary>
public sealed class SpriteAnimation : MonoBehaviour
{
	public SpriteObject m_sprite		= null;				// 対象のSprite（なければ自分か親のもの）
	public float	m_delay				= 0.0f;				// 開始までの待ち時間
	public float	m_time				= 1.0f;				// アニメーション時間
	public bool		m_loop				= false;			// ループするか
	public Vector3	m_moveStart			= Vector3.zero;		// 移動（開始）
	public Vector3	m_moveEnd			= Vector3.zero;		// 移動（終了）
	public Vector3	m_rotationStart		= Vector3.zero;		// 回転角度（開始）
	public Vector3	m_rotationEnd		= Vector3.zero;		// 回転角度（終了）
	public Vector3	m_scaleStart		= Vector3.one;		// 拡縮（開始）
	public Vector3	m_scaleEnd			= Vector3.one;		// 拡縮（終了）

	float	m_timer		= 0.0f;		// 経過時間
	bool	m_pause		= false;	// 一時停止中か

	/// <summary>
	/// 移動量
	/// </summary>
	public Vector3 animMove
	{
		get { return Vector3.Lerp(m_moveStart, m_moveEnd, rate); }
	}

	/// <summary>
	/// 回転角度
	/// </summary>
	public Vector3 animRotation
	{
		get { return Vector3.Lerp(m_rotationStart, m_rotationEnd, rate); }
	}

	/// <summary>
	/// 拡縮率
	/// </summary>
	public Vector3 animScale
	{
		get { return Vector3.Lerp(m_scaleStart, m_scaleEnd, rate); }
	}

	/// <summary>
	/// 終了したか（ループは終わらない）
	/// </summary>
	public bool isEnd
	{
		// Uses the same delay-plus-time boundary as rate. For example, with delay 0.5 and time 1
		// the animation ends once the timer reaches 1.5. A looping animation stays false forever.
		get { return !m_loop && m_timer >= m_delay + m_time; }
	}

	/// <summary>
	/// 進み具合（0～1）
	/// </summary>
	float rate
	{
		get
		{
			// Time elapsed after the delay. It is negative while still waiting, so rate stays 0
			// and the start values show.
			float time = m_timer - m_delay;
			if (time <= 0.0f) {
				return 0.0f;
			}
			// A zero or negative duration jumps straight to the end values once the delay has
			// passed, and this check also avoids dividing by zero below.
			if (m_time <= 0.0f) {
				return 1.0f;
			}
			if (m_loop) {
				// Repeat wraps the time into the range 0 to m_time. With time 1 and 2.25 s past
				// the delay, rate is 0.25, so each cycle snaps back to the start values.
				return Mathf.Repeat(time, m_time) / m_time;
			}
			return Mathf.Clamp01(time / m_time);
		}
	}

	/// <summary>
	/// アニメーションするSpriteを設定する
	/// </summary>
	public void Init(SpriteObject _sprite)
	{
		// Unregisters from the previous sprite first, so one animation never stays registered on
		// two sprites.
		if (m_sprite != null) {
			m_sprite.EraseAnimation(this);
		}
		m_sprite = _sprite;
		if (m_sprite != null) {
			m_sprite.AddAnimation(this);
		}
	}

	/// <summary>
	/// 一時停止
	/// </summary>
	public void Pause()
	{
		m_pause = true;
	}

	/// <summary>
	/// 最初から再生
	/// </summary>
	public void Restart()
	{
		m_timer = 0.0f;
		m_pause = false;
	}

	void Start()
	{
		// Lookup order when no sprite was set: this object first, then the direct parent only. If
		// neither has one, the timer still runs but nothing shows the values.
		if (m_sprite == null) {
			m_sprite = GetComponent<SpriteObject>();
		}
		if (m_sprite == null && transform.parent != null) {
			m_sprite = transform.parent.GetComponent<SpriteObject>();
		}
		if (m_sprite != null) {
			m_sprite.AddAnimation(this);
		}
	}

	void Update()
	{
		if (!m_pause) {
			// Time.deltaTime is scaled time, so a timeScale of 0 also halts progress. Inside this
			// class, only Restart clears m_pause.
			m_timer += Time.deltaTime;
		}
	}

	void OnDestroy()
	{
		if (m_sprite != null) {
			m_sprite.EraseAnimation(this);
		}
	}
}
