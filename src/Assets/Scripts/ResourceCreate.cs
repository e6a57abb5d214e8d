/*
 * Works like PrefabCreate, but loads the prefab from a Resources path through ResourceLoadUtil.
 * Creation happens once, either in Awake when the delay is zero or less, or after the delay counts
 * down in Update.
 */
using UnityEngine;

public class ResourceCreate : MonoBehaviour
{
	public string		m_path;
	public bool			m_SetAttach;
	public float		m_delay;
	public bool			m_setTrasnform;

	private	bool		m_createEnd = false;

	private GameObject	m_createObject;

	public GameObject	createObject
	{
		get { return m_createObject; }
	}

	// Awake is called when the script instance is being loaded.
    void Awake()
	{
		// An empty path disables creation, both here and in Update.
		if( ( m_path != string.Empty ) && ( m_delay <= 0.0f ) )
		{
			CreateImpl();
		}
	}

    // Update is called once per frame
    void Update()
	{
		if( ( !m_createEnd ) && ( m_path != string.Empty ) )
		{
			m_delay -= Time.deltaTime;
			if( m_delay <= 0.0f )
			{
				CreateImpl();
			}
		}
	}

	private void CreateImpl()
	{
		// Set first so Update never tries a second load, even if the load produced nothing.
		m_createEnd = true;
		m_createObject = ResourceLoadUtil.Create( m_path, gameObject.transform, m_SetAttach );
		if( m_setTrasnform )
		{
			Transform _trans = transform;
			// Copies this object's scale and world rotation onto the created object.
			Transform _myTransform = m_createObject.transform;
			_myTransform.localScale = _trans.localScale;
			_myTransform.rotation = _trans.rotation;
		}
	}
}
