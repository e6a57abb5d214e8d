using UnityEngine;

//
// ボーンをアニメーションさせる
//
public sealed class TestBoneControl : MonoBehaviour
{
	// 動作させるアニメーション
	public Animation	m_anim = null;

	// 動作させるボーン
	public Transform	m_bone;

	// ボーンを動作させる角度
	public float		m_angle = 0.0f;

	// 動作させる時間
	public float		m_interval = 0.0f;

	// 動作経過時間
	private float		m_timer = 0.0f;

	// Use this for initialization
	void Start()
	{
		if( m_anim != null )
		{
			m_anim.Play( "aslt_rotation_test" );
		}
	}

	// Update is called once per frame
	void Update()
	{
		if( m_bone == null )
		{
			// ボーン取れてないので動作しない
			return;
		}

		if( m_interval <= 0.0f )
		{
			// 時間指定がないので動作しない
			return;
		}

		// タイマーを進める
		m_timer += Time.deltaTime;

		// 1～0をアングル計算に使う
		float	angleRate = 0.0f;

		// The angle ramps from 0 to m_angle over m_interval, then back over the next m_interval.
		// With interval 1 and m_angle 30, both 0.5 s and 1.5 s give 15 degrees.
		if( m_timer < m_interval )
		{
			// 前半、左回転
			angleRate = m_timer / m_interval;
		}
		else
		{
			// 後半、右回転
			angleRate = ( m_timer - m_interval ) / m_interval;
			if( angleRate >= 1.0f )
			{
				// ループ処理
				angleRate = 1.0f;
				// Resets to zero instead of carrying the overshoot, so each loop drops a fraction
				// of a frame.
				m_timer = 0.0f;
			}
			// 後半なので逆転
			angleRate = 1.0f - angleRate;
		}
		// 計算した値でアングル計算
		float angleDeg = m_angle * angleRate;
		// アングルから回転情報作成
		m_bone.rotation = Quaternion.AngleAxis( angleDeg, Vector3.left );
	}
}
