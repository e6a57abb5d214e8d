/*
 * Drops a cluster of debris from height 400 above a target point, lands it, then fades it and
 * removes it. For each prefab, Init spawns a boss01GarekiObj piece scattered around this object.
 * Update moves the cluster by the stage gravity each frame. On the first frame at or below y 0, it
 * ends the hit, enables every piece's collider through the ActiveCollider message and shakes the
 * camera. Pieces start fading 1.5 s after landing, and the pieces and this object are destroyed
 * after 3 s.
 */
using UnityEngine;

public class boss01Gareki : BossColliderHit
{
	//----------メンバ変数----------
	public GameObject[] m_GarekiObjPrefab;

	private GameObject[] m_GarekiObj;

	private SphereCollider m_Collider;
	private float m_time;

	private bool m_fade;

	//----------プロパティ----------
	public bool isFallEnd
	{
		// Init sets Hit and landing clears it, so this reads true once the cluster has landed.
		get
		{
			return !Hit;
		}
	}
	
	//----------メンバ関数----------
	public void Init( WeaponParam _data, Vector3 _target_pos )
	{
		//----------アタックヒット初期化----------
		weaponParam = _data;

		Hit = true;
		m_time = 0;
		
		Vector3 pos = new Vector3( _target_pos.x, 400, _target_pos.z );
		transform.position = pos;

		m_Collider = gameObject.GetComponent<SphereCollider> ();

		m_GarekiObj = new GameObject[m_GarekiObjPrefab.Length];
		int i = 0;
		foreach (GameObject g in m_GarekiObjPrefab)
		{
			GameObject obj = Instantiate( g, Vector3.zero, Quaternion.identity ) as GameObject;
			
			if( obj == null )
			{
				break;
			}
			
			boss01GarekiObj gareki_obj = obj.GetComponent<boss01GarekiObj>();
			
			if( gareki_obj == null )
			{
				break;
			}

			// Each piece places itself at this object's position plus a random offset inside the
			// collider radius, so the radius sets how widely the pieces spread.
			gareki_obj.Init( this, m_Collider.radius );
			
			m_GarekiObj[i] = obj;
			
			++i;
		}
	}
	
	//----------コールバック関数----------
	private void Start () {
		Transform = transform;
	}

	private void Update () {
		Vector3 position = Transform.position;

		//移動
		Vector3 vec = Vector3.up * Time.deltaTime * StageStatic.instance.gravity;
		Transform.Translate( vec, Space.World );

		if( Transform.position.y <= 0 ) {

			if( Hit ) {
				Hit = false;
				foreach (GameObject g in m_GarekiObj)
				{
					g.SendMessage( "ActiveCollider", null, SendMessageOptions.DontRequireReceiver );
				}

				BossUtil.CameraShake( 1.0f );

			}

			// Counts time since landing; the next step puts the position back to where it was
			// before this frame's move, which holds the cluster just at or above 0.
			m_time += Time.deltaTime;

			//固定
			Transform.position = position;

			// The m_fade flag adds the fade component only once; starting at 1.5 s, the 1.0 s fade
			// ends before the 3.0 s destroy.
			if( m_time > 1.5f && m_fade == false )
			{
				m_fade = true;
				foreach (GameObject g in m_GarekiObj)
				{
					var alpha = g.AddComponent< ChildObjectAlpha_Fade>();
					alpha.m_FadeTime = 1.0f;
				}
			}

			//削除
			if (m_time > 3.0f) 
			{

				if( m_GarekiObj != null )
				{
					foreach (GameObject g in m_GarekiObj)
					{
						Destroy( g );
					}
				}
				Destroy( gameObject );
			}


		} else {
			// Distance is counted only while the cluster is still falling.
			TotalDistance += vec.magnitude;
		}
	}
}
