/*
 * A fired rocket fist that flies forward until it reaches y 0 and waits up to 2 s there. It then
 * returns to a point on the boss or, on the final attack, explodes in place. Update runs the
 * Attack, Wait, Back and End states; once per fist, it switches to a timed return toward another
 * point when the boss control reports an interruption. A normal return is paced by the boss's
 * LastRocketPunch_WakeUp motion time. Either return ends by sending PunchObjDisp with the fist's
 * number to the boss and destroying the fist.
 */
using UnityEngine;

public class boss01RocketPunch : BossColliderHit 
{
	private const string MODEL_L_PATH = "Effect/Boss/Boss001/efe_rktpnc_l";
	private const string MODEL_R_PATH = "Effect/Boss/Boss001/efe_rktpnc_r";

	private const string DELETE_EFFECT_PATH = "Effect/Boss/BossCommon/efe_bs_bom";

	private const string IGNORE_MODEL_L = "L_arm_efe";
	private const string IGNORE_MODEL_R = "R_arm_efe";

	public enum MODEL_TYPE
	{
		MODEL_L,
		MODEL_R,
	}

	public MODEL_TYPE m_model_type;

	GameObject m_DeleteEffect;

	private float m_speed = 100.0f;
	private float m_backTime = 1.0f;

	private float m_time;

	private enum AtkState {
		Attack,
		Wait,
		Back,
		End,
	}
	private AtkState m_State;
	private Transform m_NormalBackTransform;
	private Transform m_InterrupedBackTransform;
	private Transform m_backTransform;
	private Transform m_parentTransform;
	private boss01Control m_control;
	private AnimationState m_EndMotion;
	private Vector3 m_FinishPos = Vector3.zero;
	private int m_objNo;
	private bool m_Interrupted;
	private bool m_LastAttack;

	private GameObject m_model;
	private CollectNode m_model_node;

	//----------コンストラクタ----------
	public void Init( WeaponParam _data, Transform _back_transform, Transform _interruped_transform, boss01Control _control, int _obj_no, bool _last )
	{
		//----------アタックヒット初期化----------
		weaponParam = _data;
		
		Hit = true;
		m_time = 0;

		// The speed comes from the weapon data, replacing the 100 default.
		m_speed = _data.bulletSpeed;

		m_NormalBackTransform = _back_transform;
		m_InterrupedBackTransform = _interruped_transform;
		m_backTransform = m_NormalBackTransform;
		m_control = _control;
		if( m_control != null )
		{
			m_parentTransform = m_control.transform;
			boss01Motion motion = m_control.Motion;
			// This motion's playback time paces the uninterrupted return in StateBack.
			m_EndMotion = motion.GetMotionState( (int)boss01Motion.AnimeState.LastRocketPunch_WakeUp );
		}
		m_objNo = _obj_no;
		m_LastAttack = _last;

		Vector3 rot = transform.rotation.eulerAngles;

		// Both fists are pitched 10 degrees; fist 0 turns 5 degrees one way and any other fist 5
		// degrees the other, so a pair spreads apart.
		float rot_offset_y = ( _obj_no == 0 ) ? 5.0f : -5.0f;
		transform.rotation = Quaternion.Euler( rot.x + 10.0f, rot.y + rot_offset_y, rot.z );
	}

	void Awake()
	{
		string model_path = MODEL_L_PATH;
		if( m_model_type == MODEL_TYPE.MODEL_R )
		{
			model_path = MODEL_R_PATH;
		}

		m_model = ResourceLoadUtil.Create( model_path, transform, true );

		m_DeleteEffect = ResourceLoadUtil.Load( DELETE_EFFECT_PATH );
	}

	//----------コールバック関数----------
	void Start () {
		m_State = AtkState.Attack;

		Transform = transform;

		m_model_node = new CollectNode( m_model );
	}
	
	void Update () {
		switch( m_State )
		{
		case AtkState.Attack:
			StateAttack();
			break;
		case AtkState.Wait:
			StateWait();
			break;
		case AtkState.Back:
			StateBack();
			break;
		case AtkState.End:
			StateEnd();
			break;
		default:
			break;
		}

		// Runs once per fist and turns the distance already covered into elapsed return time. With
		// 20 units from the finish point to the new target and 5 left, InverseLerp gives 0.75, so
		// m_time becomes 0.75 of m_backTime and the timed return resumes three quarters done. If
		// this happens before Back, StateWait then zeroes m_time and records a fresh m_FinishPos.
		if( m_control != null && 
		    m_control.isRocketPunchInterrupted && 
		    m_Interrupted == false )
		{
			m_Interrupted = true;
			m_backTransform = m_InterrupedBackTransform;
			
			float first_distance = Vector3.Distance( m_FinishPos, m_backTransform.position );
			float now_distance = Vector3.Distance( Transform.position, m_backTransform.position );
			
			float lerp = Mathf.InverseLerp( first_distance, 0.0f, now_distance );
			
			m_time = Mathf.Lerp( 0.0f, m_backTime, lerp );	

		}
			
	}

	private void StateAttack()
	{
		Vector3 position = Transform.position;

		Vector3 vec = Transform.forward * m_speed * Time.deltaTime;
		// Adds a steady sink of 1 unit per second on top of the forward motion.
		vec.y += -1.0f * Time.deltaTime;
		Transform.Translate( vec, Space.World );

		TotalDistance += vec.magnitude;

		// On reaching y 0 the fist stops hitting, undoes this frame's move, and hides every model
		// node except the two arm effect nodes.
		if( Transform.position.y <= 0 ) {

			Hit = false;
			Transform.position = position;
			
			m_State = AtkState.Wait;

			for (int i = 0; i < m_model_node.Length; ++i)
			{
				var node = m_model_node.GetNode( i );
				if( node != null )
				{
					if ((node.name != IGNORE_MODEL_L) &&
					    (node.name != IGNORE_MODEL_R)) {
						node.SetActive( false );
					}
				}
			}
		}
	}

	private void StateWait()
	{
		m_time += Time.deltaTime;
		// An interruption cuts the 2 s wait short.
		if( m_time > 2.0f || m_Interrupted == true )
		{
			m_State = AtkState.Back;
			m_time = 0.0f;

			m_FinishPos = Transform.position;
		}
	}

	private void StateBack()
	{
		// Init sets m_parentTransform only together with m_EndMotion, so passing this guard means
		// Init was given a control.
		if( m_backTransform == null || m_parentTransform == null )
		{
			Destroy( gameObject );
			return;
		}

		//最後のロケットパンチのときは戻ってこない
		if( m_LastAttack )
		{
			if( m_DeleteEffect != null )
			{
				Instantiate( m_DeleteEffect, Transform.position, Quaternion.identity );
			}

			Destroy( gameObject );
			return;
		}

		if( m_Interrupted == false )
		{
			// Progress follows the motion's time over its first 3.6 s rather than frame time, and
			// pauses while that motion is disabled.
			if( m_EndMotion.enabled ) {
				
				float t = Mathf.InverseLerp( 0, 3.6f, m_EndMotion.time );
				
				Transform.position = Vector3.Lerp( m_FinishPos, m_backTransform.position, t );
				
				if( t >= 1.0f ) {
					
					Transform.position = m_backTransform.position;
					m_parentTransform.SendMessage( "PunchObjDisp", m_objNo, SendMessageOptions.DontRequireReceiver );
					Destroy( gameObject );
					m_State = AtkState.End;
				}
			}
		}
		else
		{
			// Timed return over m_backTime: with the 1.0 s value, 0.5 s elapsed puts the fist
			// halfway from m_FinishPos to the target.
			m_time += Time.deltaTime;
			float lerp = Mathf.InverseLerp( 0.0f, m_backTime, m_time );
			Transform.position = Vector3.Lerp( m_FinishPos, m_backTransform.position, lerp );
			
			if( lerp >= 1.0f ) {				
				Transform.position = m_backTransform.position;
				m_parentTransform.SendMessage( "PunchObjDisp", m_objNo, SendMessageOptions.DontRequireReceiver );
				Destroy( gameObject );
				m_State = AtkState.End;
			}
		}
	}

	private void StateEnd()
	{
		// Keeps the fist pinned to its return point.
		Transform.position = m_backTransform.position;
	}
}
