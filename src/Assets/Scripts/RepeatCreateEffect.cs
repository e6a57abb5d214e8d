/*
 * Spawns the prefab at this object's position every m_RepeatTime seconds. Because the check is
 * strictly below zero and the timer is reset to the full interval, any overshoot is dropped.
 */
using UnityEngine;

public class RepeatCreateEffect : MonoBehaviour
{
	public GameObject	m_Prefab;
	public float 		m_RepeatTime = 1.0f;

	private float		m_timer;
	private Transform	m_Transform;

	// Use this for initialization
	void Start ()
	{
		m_timer = m_RepeatTime;
		m_Transform = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_timer -= Time.deltaTime;

		if( m_timer < 0.0f )
		{
			// The timer is reset even when no prefab is set, so the interval keeps running.
			m_timer = m_RepeatTime;

			if( m_Prefab != null )
			{
				Instantiate( m_Prefab, m_Transform.position, Quaternion.identity );
			}
		}
	}
}
