/*
 * Places a shadow model on the ground under a target. Each frame it casts a ray straight down onto
 * layer 14 and widens the shadow with height. Awake loads the model as a child. Init or Start
 * calls Setup, which picks the target (m_parent, or this object itself) and records the base
 * scale. The shadow destroys itself once its target is gone.
 */
using UnityEngine;

/**
 * Shadow.cs
 */

public class Shadow : MonoBehaviour
{
	private const int		SHADOW_LAYER	= 1 << 14;
	private const string	MODEL_PATH = "Model/Boss/BossCommon/boss_sdw";

	public GameObject	m_parent;
	public float		m_shadowMaxDistance = 1000.0f;
	public Vector3		m_shadowScale		= new Vector3( 1.0f, 1.0f, 1.0f );
	public float		m_shadowOffsetY;

	private	Transform	m_attachTransform;
	private	Vector3		m_src_scale			= Vector3.zero;

	public void Init( GameObject _parent,
					  float _shadowOffsetY, float _shadowMaxDistance, Vector3 _scale )
	{
		m_parent			= _parent;
		m_shadowOffsetY		= _shadowOffsetY;
		m_shadowMaxDistance = _shadowMaxDistance;
		m_shadowScale		= _scale;
		Setup();
	}

	void Awake()
	{
		transform.position = new Vector3( 0, -5, 0 );
		// attach is true, so the model is parented to this object and follows it.
		ResourceLoadUtil.Create( MODEL_PATH, transform, true );
	}

	void Start()
	{
		Setup();
	}

	void Update()
	{
		// Unity's overloaded null check also treats a destroyed Transform as null, so the shadow
		// removes itself after its target is destroyed.
		if( m_attachTransform == null )
		{
			GameObject.Destroy( gameObject );
			return;
		}

		Vector3 	_pos = m_attachTransform.position;
		Vector3		_ray = - Vector3.up;
		RaycastHit	_hitInfo = new RaycastHit();

		// SHADOW_LAYER is already a bitmask (1 << 14), the same bit as UnityLayer.HIT_MASK_MAP.
		// When nothing is hit, position and scale keep their last values.
		bool _isHit = Physics.Raycast( _pos, _ray, out _hitInfo, m_shadowMaxDistance, SHADOW_LAYER );

		if( _isHit )
		{
			Vector3	_shadowPos = _hitInfo.point;
			_shadowPos.y += m_shadowOffsetY;

			transform.position = _shadowPos;
			// Converts height into a rate from 0 to 1 that moves the x and z scale from the base
			// scale toward 1. With base 2, a maximum of 1000 and a distance of 250, the rate is
			// 0.25 and the x scale is 1.75.
			float _rate = Mathf.InverseLerp( 0, m_shadowMaxDistance, Vector3.Distance( _pos, _shadowPos ) );

			float _x = Mathf.Lerp( m_src_scale.x, 1.0f, _rate );
			float _z = Mathf.Lerp( m_src_scale.z, 1.0f, _rate );

			transform.localScale = new Vector3( _x, m_src_scale.y, _z );
		}
	}

	//--------------------------------------------//
	private void Setup()
	{
		if( m_parent != null )
		{
			m_attachTransform = m_parent.transform;
		}
		else
		{
			m_attachTransform = transform;
		}

		transform.localScale = m_shadowScale;
		// Captured after scaling, so Update interpolates from m_shadowScale itself.
		m_src_scale = transform.localScale;
	}
}
