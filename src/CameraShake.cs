using UnityEngine;

public sealed class CameraShake : MonoBehaviour
{
	//=========================================================================
	// public変数
	//=========================================================================
	public float m_shakeMaxDefault = 2.0f;	//!< ゆれる最大値.

	// 揺れる値の取得.
	public float right { get { return m_right; } }
	public float up { get { return m_up; } }

	//=========================================================================
	// private変数
	//=========================================================================
	public enum State
	{
		Idle,
		Main,
	}
	private State m_state = State.Idle;					//!< 現在の状態.
	private float m_shakeTime = 0;						//!< 動く時間.
	private float m_shakeMax = 0;						//!< 最大値.
	private float m_timer = 0;							//!< 計測用の時間.
	private float m_right = 0;							//!< 揺れ幅.
	private float m_up = 0;								//!< 揺れ幅.
	
	// Use this for initialization
	void Start ()
	{
	
	}

	/// <summary>
	/// 設定揺れ幅(時間).
	/// </summary>
	/// <param name="_time"></param>
	public void ShakeDefault( float _time )
	{
		// Shaking begins on the next Update. During a running shake only the time and size are
		// replaced and m_timer keeps counting: after 0.3 s, a new 1 s shake runs just 0.7 s more.
		m_shakeTime = _time;
		m_shakeMax = m_shakeMaxDefault;
	}

	/// <summary>
	/// ゆらすための関数.
	/// </summary>
	/// <param name="_time">Time.</param>
	/// <param name="_shakeSize">Shake size.</param>
	public void Shake( float _time , float _shakeSize )
	{
		m_shakeTime = _time;
		m_shakeMax = _shakeSize;
	}

	/// <summary>
	/// 更新関数.
	/// </summary>
	void Update ()
	{
		switch(m_state)
		{
			case State.Idle:
			UpdateIdle();
			break;
			case State.Main:
			UpdateMain();
			break;
		}
	}

	/// <summary>
	/// アイドル時の更新処理.
	/// </summary>
	private void UpdateIdle()
	{
		// 動かす状態になるか判定する. -1.0 なので、動かしたくは行けない.
		if( m_shakeTime > 0f )
		{
			// A zero or negative time never starts a shake.
			m_state = State.Main;
		}
	}

	/// <summary>
	/// メイン時の更新処理.
	/// </summary>
	private void UpdateMain()
	{
		m_timer += Time.deltaTime;

		// 動かす状態を超えたので、解除する.
		if( m_timer >= m_shakeTime )
		{
			// Offsets are reset so that they read zero while idle.
			m_shakeTime = 0f;
			m_state = State.Idle;
			m_right = 0f;
			m_up = 0;
			m_timer = 0f;
			return;
		}

		// 指定の値を適応させる.
		m_right = (Random.value - 0.5f) * m_shakeMax;
		// Random.value lies in [0,1], so each offset stays within half the maximum either way: ±1
		// with the default 2.0.
		m_up = (Random.value - 0.5f) * m_shakeMax;
	}
}
