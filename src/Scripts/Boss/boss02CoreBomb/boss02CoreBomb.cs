/*
 * Runs a bomb object through a timed sequence. It shows core and ready effects, then after
 * m_ready_time seconds swaps them for blast effects and activates the attack hit with the first
 * entry of weapon parameter 107. It then widens the hit's sphere collider for m_bomb_time seconds
 * before deactivating it and raising isEnd. BossMoveControl moves it each frame, and Init, if
 * called before Start, sets the launch vector and vertical speed. The object stays until Delete is
 * called.
 */
using UnityEngine;

public class boss02CoreBomb : MonoBehaviour
{
	private const string CORE_BASE_PATH = "Effect/Boss/Boss002/efe_bs002_corebom";
	private const string CORE_READY_EFFECT_PATH = "Effect/Boss/Boss002/efe_bs002_bom_ready";

	private const string CORE_BOMB_EFFECT_PATH = "Effect/Boss/BossCommon/efe_bs_bom";
	private const string CORE_BOMB_EXPLOSION_EFFECT_PATH = "Effect/Boss/Boss002/efe_bs002_bom_exprosion";

	public CharacterController m_CharacterController;
	public BossAttackHit m_attackHit;

	private GameObject m_bomb_core = null;
	private GameObject m_bomb_ready = null;
	private GameObject m_bomb = null;
	private GameObject m_bomb_explosion = null;

	/// <summary>
	/// With these defaults the blast starts 5 s after the first update and lasts 1.5 s, so the
	/// collider radius grows by 1.5 × 100 = 150 over the blast.
	/// </summary>
	public float m_ready_time = 5.0F;
	public float m_bomb_time = 1.5F;

	private BombState		m_state;

	private Transform		m_Transform;
	private GameObject		m_Obj1;
	private GameObject		m_Obj2;
	private float			m_timer;
	private	WeaponParam[]	m_param;
	private BossMoveControl	m_MoveControl;
	private SphereCollider	m_collider;
	private float			m_radiusSpd = 100.0F;
	private bool			m_end = false;

	enum BombState {
		Ready = 0,
		Bomb,
		End
	}

	public bool isEnd{
		get{ return m_end; }
	}
	//--------------------------------------
	void Awake()
	{
		m_bomb_core = ResourceLoadUtil.Load(CORE_BASE_PATH);
		m_bomb_ready = ResourceLoadUtil.Load(CORE_READY_EFFECT_PATH);

		m_bomb = ResourceLoadUtil.Load(CORE_BOMB_EFFECT_PATH);
		m_bomb_explosion = ResourceLoadUtil.Load(CORE_BOMB_EXPLOSION_EFFECT_PATH);
	}
	//--------------------------------------
	void Start()
	{
		m_Transform = this.transform;
		m_param = BossWepParamCollection.instance.GetSimpleParam(107);

		m_Obj1 = PrefabCreate.Create(m_bomb_core,m_Transform.position,Quaternion.identity,true,m_Transform);
		m_Obj2 = PrefabCreate.Create(m_bomb_ready,m_Transform.position,Quaternion.identity,true,m_Transform);

		// Init may already have created the controller with launch values; the vertical part of
		// the move vector is cleared in both cases.
		if (m_MoveControl == null) {
			m_MoveControl = new BossMoveControl(m_CharacterController,m_Transform);
		}
		m_MoveControl.MoveVecY = 0.0F;

		m_attackHit.Deactivate();

		// The attack hit object must carry a SphereCollider, since StateBomb grows this radius
		// every frame.
		m_collider = (SphereCollider)m_attackHit.GetComponent<SphereCollider>();
	}
	//--------------------------------------
	void Update()
	{
		switch(m_state){
		case BombState.Ready:
			StateReady();
			break;
		case BombState.Bomb:
			StateBomb();
			break;
		case BombState.End:
			StateEnd();
			break;
		}

		// UpdateMove may alter MoveVec, so it is saved and restored to keep the launch direction
		// across frames, then zeroed once grounded so horizontal motion stops.
		Vector3 tVec = m_MoveControl.MoveVec;
		m_MoveControl.UpdateMove();
		m_MoveControl.MoveVec = tVec;
		if (m_MoveControl.isGround) {
			m_MoveControl.MoveVec = Vector3.zero;
		}
	}
	//--------------------------------------
	public void Init(Vector3 _moveVec,float _jump_Y)
	{
		m_Transform = this.transform;
		// Only the call that creates the controller applies the launch values; a second call, or
		// one after Start, changes nothing.
		if (m_MoveControl == null) {
			m_MoveControl = new BossMoveControl(m_CharacterController,m_Transform);
			m_MoveControl.MoveVec = _moveVec;
			m_MoveControl.SpeedY = _jump_Y;
		}
	}
	//--------------------------------------
	public void SetChildParam()
	{
		// Slows blast growth to 75 per second; over the default 1.5 s the radius gains 112.5
		// instead of 150.
		m_radiusSpd = 75.0F;
	}
	//--------------------------------------
	public void Delete()
	{
		Destroy(this.gameObject);
	}
	//--------------------------------------
	private void StateReady()
	{
		m_timer += Time.deltaTime;
		if (m_timer > m_ready_time) {
			m_timer = 0.0F;
			Destroy(m_Obj1);
			Destroy(m_Obj2);

			m_Obj1 = PrefabCreate.Create(m_bomb,m_Transform.position,Quaternion.identity,true,m_Transform);
			m_Obj2 = PrefabCreate.Create(m_bomb_explosion,m_Transform.position,Quaternion.identity,true,m_Transform);

			WeaponParam _param = null;
			if (m_param != null && m_param.Length > 0) {
				_param = m_param[0];
			}
			if (m_attackHit != null) {
				m_attackHit.Activate(_param);
			}
			m_state = BombState.Bomb;
		}
	}
	//--------------------------------------
	private void StateBomb()
	{
		m_collider.radius += Time.deltaTime * m_radiusSpd;

		m_timer += Time.deltaTime;
		if (m_timer > m_bomb_time) {
			m_timer = 0.0F;
			// isEnd turns true on the same frame the hit is deactivated, and the End state keeps
			// it set.
			m_end = true;

			m_attackHit.Deactivate();

			m_state = BombState.End;
		}
	}
	//--------------------------------------
	private void StateEnd()
	{
		m_end = true;
	}
}
