/*
 * Moves an assigned transform back and forth along m_speed, reversing every m_interval seconds;
 * with the defaults it goes up 10 units per second for 5 s (50 units), then down for 5 s.
 */
using UnityEngine;


//--------------------------------------------------------------------------
//	ダミーターゲット移動（上下運動）
//--------------------------------------------------------------------------
public sealed class EnemyDummyTargetMove : MonoBehaviour {

    public  Transform m_transform;
    float   m_timer;
    float   m_vec;

    public  Vector3 m_speed = new Vector3(0.0f, 10.0f, 0.0f);
    public  float m_interval = 5.0f;

	void Start () {

        m_timer = 0.0f;
        m_vec = 1.0f;
	}

    void Update()
    {

        m_timer += Time.deltaTime;
        if( m_timer >= m_interval )
        {
            m_vec = -m_vec;
            m_timer = 0.0f;
        }

        
        // The timer keeps running without a transform, so direction flips stay on schedule.
        if (m_transform != null )
            m_transform.position += ( m_speed * m_vec ) * Time.deltaTime;


    }
}
