/*
 * A rising floor gimmick run as a state machine. It waits for UpStart, rises to y 0, holds until
 * DownStart or until its life runs out, then falls back to its starting height. While raised, it
 * enables its collider and attack hit and creates a lock object; lowering turns these off. Hits
 * arrive through ApplyDamage, which lowers Life when not in the lobby, but in the lobby only
 * counts the hits for Damage to collect.
 */
using UnityEngine;

public class boss01MapGimmick : MonoBehaviour 
{
	private const string MODEL_PATH = "Model/Boss/Boss001/map001_moveflor";
	public GameObject m_ColliderObject;

	public float m_upSpeed = 120.0f;
	public float m_downSpeed = 150.0f;

	public BossCreateLockObj m_LockCreateObject;

	public int m_MaxLife = 5;

	public Transform m_gimmickDropPos;

	public boss01MapGimmick m_nextGimmick;
	public boss01MapGimmick m_backGimmick;

	public BossAttackHit m_attackHit;

	private Transform m_Transform;
	private State m_state;

	private float m_initY;

	private bool m_gimmick_end = true;

	private GameObject m_lockObject;

	private int m_no;

	private int m_Life;

	private bool m_upRequest;
	private bool m_downRequest;

	private WeaponParam[] m_param;

	private float m_addSpd;

	private OnlineBehaviour m_onlineBehaviour;

	private int m_damage;

	enum State
	{
		Wait,
		Up,
		Stop,
		Down,
		Delete,
	}

	public Transform GimmickDropPos {
		get {
			return m_gimmickDropPos;
		}
	}
	public boss01MapGimmick NextGimmick {
		get {
			return m_nextGimmick;
		}
	}
	public boss01MapGimmick BackGimmick {
		get {
			return m_backGimmick;
		}
	}

	public bool isEnd
	{
		get { return m_gimmick_end; }
	}

	public int No
	{
		get { return m_no; }
		set { m_no = value; }
	}

	public int Life
	{
		get { return m_Life; }
		set { m_Life = value; }
	}

	/// <summary>
	/// Reading returns the hits counted since the last read and resets that count to zero.
	/// </summary>
	public int Damage
	{
		get {
			int tmp_h = m_damage;
			m_damage = 0;
			return tmp_h;
		}
	}

	private bool ColliderActive
	{
		set {
			if( m_ColliderObject != null )
			{
				m_ColliderObject.SetActive( value );
			}
		}
	}

	void Awake()
	{
		m_Transform = transform;
		ResourceLoadUtil.Create( MODEL_PATH, m_Transform, true );

	}

	void Start()
	{
		m_Life = m_MaxLife;

		// The resting height that StateDown returns to.
		m_initY = m_Transform.position.y;

		ColliderActive = false;

		GameObject obj = GameObject.Find( "COMMObject" );
		if (obj != null) { 
			m_onlineBehaviour = obj.GetComponent<OnlineBehaviour>(); 
		}

		if( m_attackHit != null )
		{
			m_attackHit.Deactivate();
		}

		// Only the first entry is used, when the attack hit is activated on rising.
		m_param = BossWepParamCollection.instance.GetSimpleParam( 101 );
	}

	void Update()
	{
		switch( m_state )
		{
		case State.Wait:
			StateWait();
			break;
		case State.Up:
			StateUp();
			break;
		case State.Stop:
			StateStop();
			break;
		case State.Down:
			StateDown();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// The two requests exclude each other, so the latest call wins.
	/// </summary>
	public void UpStart()
	{
		m_upRequest = true;
		m_downRequest = false;
	}

	public void DownStart()
	{
		m_downRequest = true;
		m_upRequest = false;
	}

	private void ChangeState( State _state )
	{
		m_state = _state;
	}

	private void StateWait()
	{
		// The sound ID is offset by No, so gimmick 2 plays the ID two past SE_BS001_GIM_UP;
		// lowering plays the same offset sound.
		if( m_upRequest )
		{
			// ギミック上昇音再生
			SoundManager.instance.Play3D( (SoundID)SoundID.SE_BS001_GIM_UP + No, m_Transform.position );

			m_Life = m_MaxLife;
			ColliderActive = true;
			m_gimmick_end = false;

			WeaponParam param = null;
			if( m_param != null && m_param.Length > 0 )
			{
				param = m_param[0];
			}
			
			if( m_attackHit != null )
			{
				m_attackHit.Activate( param );
			}
			ChangeState( State.Up );
		}
		
	}

	private void StateUp()
	{
		Vector3 vec = Vector3.up * m_upSpeed * Time.deltaTime;

		// Tests the height before this frame's step, so the frame that crosses 0 still moves the
		// floor and the next frame snaps it back to 0. Clearing both requests here drops any
		// DownStart that arrived while rising.
		if( m_Transform.position.y > 0 ) {
			m_upRequest = false;
			m_downRequest = false;
			m_Transform.position = new Vector3( m_Transform.position.x, 0.0f, m_Transform.position.z );

			vec.y = 0.0f;
			
			if( m_LockCreateObject != null )
			{
				m_LockCreateObject.Create( false, false );
			}

			ChangeState( State.Stop );
		}

		m_Transform.Translate( vec, Space.World );
	}

	private void StateStop()
	{
		// ApplyDamage can push Life below zero, hence the <= 0 test.
		if( m_Life <= 0 )
		{
			DownStart();
		}

		if( m_downRequest )
		{

			// ギミック下降音再生
			SoundManager.instance.Play3D( (SoundID)SoundID.SE_BS001_GIM_UP + No, m_Transform.position );

			ColliderActive = false;
			m_gimmick_end = true;
			m_addSpd = 0.0f;

			if( m_attackHit != null )
			{
				m_attackHit.Deactivate();
			}
			if( m_LockCreateObject != null )
			{
				m_LockCreateObject.Delete();
			}
			Destroy( m_lockObject );

			ChangeState( State.Down );
		}
	}

	private void StateDown()
	{
		// m_addSpd builds up gravity as a velocity. The clamp keeps it between -m_downSpeed and 0,
		// so with the default 150 the floor never falls faster than 150 units per second and never
		// moves up.
		m_addSpd += StageStatic.instance.gravity * Time.deltaTime;

		float spd = Mathf.Clamp( m_addSpd, -m_downSpeed, 0.0f ); 

		Vector3 vec = Vector3.up * spd * Time.deltaTime;		
		m_Transform.Translate( vec, Space.World );

		// Snaps the floor to its resting height and clears the requests, which discards any
		// UpStart received during the fall.
		if( m_Transform.position.y < m_initY ) { 
			
			m_upRequest = false;
			m_downRequest = false;
			m_Transform.position = new Vector3( m_Transform.position.x, m_initY, m_Transform.position.z );
			
			ChangeState( State.Wait );
		}
	}

	private void ApplyDamage( ShotHitInfo _shotInfo )
	{
		// In the lobby, hits are only tallied for the Damage property; otherwise they reduce Life,
		// which StateStop checks.
		if( BossUtil.isLobby( m_onlineBehaviour ) )
		{
			m_damage++;
		}
		else
		{
			m_Life--;
		}
	}

	/// <summary>
	/// Editor marker: draws a red sphere of radius 3 at the drop position while the object is
	/// selected.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		if( m_gimmickDropPos != null )
		{
			Gizmos.color = Color.red;
			Gizmos.DrawSphere( m_gimmickDropPos.position, 3.0f );
		}
	}
}
