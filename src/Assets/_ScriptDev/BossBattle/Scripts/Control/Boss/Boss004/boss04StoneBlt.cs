/*
 * A falling rock bullet. Init places it 400 units above the target's XZ position and sets Hit.
 * Each frame it moves by the stage gravity, adding the step length to TotalDistance while it is
 * above ground. On reaching y of 0 or below, it clears Hit once, shakes the camera and holds its
 * position. Three seconds later it destroys itself and its shadow. isFallEnd becomes true after
 * landing.
 */
using UnityEngine;

public class boss04StoneBlt : BossColliderHit
{
	public GameObject m_BossShadowPrefab;
	
	private const string MODEL_PATH = "Effect/Boss/Boss007/efe_bs007_rock01";

	private Shadow m_shadow_obj;
	
	private GameObject m_StoneObj;
	
	private float m_time;
	
	private bool m_fade;

	public bool isFallEnd
	{
		get{ return !Hit; }
	}
	
	public void Init( WeaponParam _data, Vector3 _target_pos )
	{
		weaponParam = _data;
		Hit = true;
		m_time = 0.0f;
		
		Vector3 pos = new Vector3(_target_pos.x, 400f, _target_pos.z); 
		
		transform.position = pos;
	}
	
	void Start()
	{
		Transform = transform;
		
		m_StoneObj = ResourceLoadUtil.Create( MODEL_PATH, transform, true );
		m_StoneObj.transform.localScale = new Vector3(5,5,5);
		
		if( m_BossShadowPrefab != null )
		{
			GameObject shadow_obj = Object.Instantiate(m_BossShadowPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			if( shadow_obj != null )
			{
				m_shadow_obj = shadow_obj.GetComponent<Shadow>();
				if( m_shadow_obj != null )
				{
					m_shadow_obj.Init( gameObject, 2f, 500f, new Vector3(1.5f,1.0f,1.5f) );
				}
			}
		}
	}

	void Update()
	{
		Vector3 pos = Transform.position;
		// The motion is Vector3.up times gravity, so the rock falls only while the stage gravity
		// is negative.
		Vector3 move = Vector3.up * Time.deltaTime * StageStatic.instance.gravity;
		
		Transform.Translate( move, Space.World );
		
		if( Transform.position.y <= 0.0f )
		{
			if( Hit == true )
			{
				Hit = false;
				BossUtil.CameraShake( 0.3f );
			}
			
			m_time += Time.deltaTime;
			
			// The position is restored to its value before this frame's move, so after landing the
			// rock stays at its last height instead of sinking further.
			Transform.position = pos;
			if( m_time > 3f )
			{
				Destroy( gameObject );
				if( m_shadow_obj != null )
				{
					Destroy( m_shadow_obj.gameObject );
				}
			}
		}else
		{
			TotalDistance += move.magnitude;
		}
	}
}
