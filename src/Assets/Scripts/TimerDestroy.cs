using UnityEngine;

public sealed class TimerDestroy : MonoBehaviour
{
	public float m_destroyTime = 0.5f;

	private float m_timer;

	// Update is called once per frame
	void Update()
	{
		m_timer += Time.deltaTime;
		// A zero or negative m_destroyTime destroys the object on its first Update.
		if( m_timer >= m_destroyTime )
		{
			GameObject.Destroy( gameObject );
		}
	}
}
