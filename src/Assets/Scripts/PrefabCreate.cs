/*
 * Instantiates a prefab once, either in Awake when the delay is zero or less, or after m_delay
 * seconds have been counted down in Update. m_createEnd blocks any second creation. The static
 * Create overloads all funnel into the five-argument version, which ResourceLoadUtil also uses.
 */
using UnityEngine;

public sealed class PrefabCreate : MonoBehaviour
{
	public GameObject	m_prefab;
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
		// Immediate creation here sets m_createEnd, so the countdown in Update never starts.
		if( ( m_prefab != null ) && ( m_delay <= 0.0f ) )
		{
			CreateImpl();
		}
	}

	private void CreateImpl()
	{
		// Set before creating, so Update stops counting down whatever Create returns.
		m_createEnd = true;
		m_createObject = PrefabCreate.Create( m_prefab, gameObject.transform, m_SetAttach );
		if( m_setTrasnform )
		{
			Transform _trans = transform;
			// Position already comes from this transform inside Create. This step also copies the
			// local scale and world rotation.
			Transform _myTransform = m_createObject.transform;
			_myTransform.localScale = _trans.localScale;
			_myTransform.rotation = _trans.rotation;
		}
	}

    // Update is called once per frame
    void Update()
	{
		if( ( !m_createEnd ) && ( m_prefab != null ) )
		{
			// m_delay is consumed in place. For example, a delay of 0.5 at a steady 60 fps fires
			// on about the 30th frame.
			m_delay -= Time.deltaTime;
			if( m_delay <= 0.0f )
			{
				CreateImpl();
			}
		}
	}

	public static GameObject Create( GameObject _prefab, Vector3 _pos, Quaternion _rot,
										bool _attach, Transform _attach_base )
	{
		GameObject _create = null;
		if( _prefab != null )
		{
			_create = Instantiate( _prefab, _pos, _rot ) as GameObject;
			
			// The new object is parented only when attaching is requested and a base exists. The
			// as-cast yields null if Instantiate does not return a GameObject.
			if( ( _create != null ) && ( _attach_base != null ) && _attach )
			{
				AttachObject.SetParent( _create.transform, _attach_base );
			}
		}
		return _create;
	}

	/// <summary>
	/// A null base falls back to the world origin with identity rotation and no parent.
	/// </summary>
	public static GameObject Create( GameObject _prefab, Transform _base, bool _attach )
	{
		if( _base != null )
		{
			return Create( _prefab, _base.position, _base.rotation, _attach, _base );
		}
		else
		{
			return Create( _prefab );
		}
	}

	public static GameObject Create( GameObject _prefab, Vector3 _pos ) { return Create( _prefab, _pos, Quaternion.identity, false, null ); }
	public static GameObject Create( GameObject _prefab, Vector3 _pos, Quaternion _rot, bool _attach = false ) { return Create( _prefab, _pos, _rot, _attach, null ); }

	public static GameObject Create( GameObject _prefab )
	{
		return Create( _prefab, Vector3.zero, Quaternion.identity, false, null );
	}
}
