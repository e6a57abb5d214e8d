/*
 * Blinks a UI widget's colour by lerping between a start and an end colour and back, one leg per
 * m_time seconds. Accumulated time goes through PingPong to get the blend factor. Pause freezes
 * the timer and keeps the current colour; Restart returns to the start colour and resumes.
 */
using UnityEngine;

/*
 * SpriteAnimationColor.cs
 * スプライトの色を開始色と終了色の間で往復させる（点滅）
 */

public sealed class SpriteAnimationColor : MonoBehaviour
{
	public UIWidget m_target;								// 色を変えるスプライト（なければ自分のもの）
	public Color m_colorStart = Color.white;				// 開始色
	public Color m_colorEnd = new Color(1.0f, 1.0f, 1.0f, 0.0f);	// 終了色
	public float m_time = 0.5f;								// 開始色から終了色までの時間

	private float m_timer;
	private bool m_pause;

	/// <summary>一時停止（色はそのまま）.</summary>
	public void Pause()
	{
		m_pause = true;
	}

	/// <summary>開始色から再生.</summary>
	public void Restart()
	{
		m_timer = 0.0f;
		m_pause = false;
		UpdateColor();
	}

	void Awake()
	{
		if (m_target == null) {
			m_target = GetComponent<UIWidget>();
		}
	}

	void Update()
	{
		if (m_pause) {
			return;
		}
		m_timer += Time.deltaTime;
		UpdateColor();
	}

	private void UpdateColor()
	{
		if (m_target == null) {
			return;
		}
		// With m_time 0.5 and a timer of 0.75, the ratio 1.5 ping-pongs to 0.5, i.e. halfway back
		// toward the start. m_time <= 0 holds the end colour.
		float rate = (m_time > 0.0f) ? Mathf.PingPong(m_timer / m_time, 1.0f) : 1.0f;
		m_target.color = Color.Lerp(m_colorStart, m_colorEnd, rate);
	}
}
