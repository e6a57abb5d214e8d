/*
 * Spawns smoke at height 0 at fixed intervals while the boss plays a walking clip or one of its
 * wait and attack clips, each list with its own timer and prefab. Init must be called with the
 * boss's Animation before anything spawns. While the run clip plays, each puff also plays a sound
 * at the boss.
 */
using UnityEngine;

public class boss02WalkSmoke : MonoBehaviour
{
	private const string WAIT_EFFECT_PATH = "Effect/Boss/BossCommon/efe_bs_smoke_b03";

	public GameObject m_walkSmokePrefab;

	public float m_walkEffectInterval = 2.5F;
	public float m_waitEffectInterval = 2.5F;

	private Animation m_animation;
	private GameObject m_waitSmokePrefab;

	AnimationState[] m_walkAnimeState;
	private float m_walkTimer;

	AnimationState[] m_waitAnimeState;
	private float m_waitTimer;

	private Transform m_Transform;

	public void Init(Animation _animation)
	{
		m_animation = _animation;
		if (m_animation != null) {
			// Clips are looked up by name; a name missing from the Animation gives null, which
			// isAnimationEnable skips.
			m_walkAnimeState = new AnimationState[2];
			m_walkAnimeState[0] = m_animation["bs002_ftw_under"];
			m_walkAnimeState[1] = m_animation["bs002_wrk"];
			
			m_waitAnimeState = new AnimationState[7];
			m_waitAnimeState[0] = m_animation["bs002_ftw"];
			m_waitAnimeState[1] = m_animation["bs002_set_cld"];
			m_waitAnimeState[2] = m_animation["bs002_finish_st"];
			m_waitAnimeState[3] = m_animation["bs002_atk_beam_lp"];
			m_waitAnimeState[4] = m_animation["bs002_atk_gatling_st"];
			m_waitAnimeState[5] = m_animation["bs002_atk_gatling_lp"];
			m_waitAnimeState[6] = m_animation["bs002_atk_gatling_end"];
		}
	}

	void Awake()
	{
		m_waitSmokePrefab = ResourceLoadUtil.Load(WAIT_EFFECT_PATH);
	}

	void Start()
	{
		m_Transform = this.transform;

		// The walk timer starts full, so the first walk puff waits one interval. The wait timer
		// starts at 0, so a wait puff appears on the first active frame.
		m_walkTimer = m_walkEffectInterval;
		m_waitTimer = 0.0F;
	}

	void Update()
	{
		if (m_animation != null) {
			// 歩いているか

			if (isAnimationEnable(m_walkAnimeState)) {
				m_walkTimer -= Time.deltaTime;
				if (m_walkTimer < 0.0F) {
					m_walkTimer = m_walkEffectInterval;

					CreateEffect(m_walkSmokePrefab);		
				}
			}

			if (isAnimationEnable(m_waitAnimeState)) {
				m_waitTimer -= Time.deltaTime;
				if (m_waitTimer < 0.0F) {
					m_waitTimer = m_waitEffectInterval;

					CreateEffect(m_waitSmokePrefab);
				}
			}
		}
	}
	//------------------------------------
	private bool isAnimationEnable(AnimationState[] _anime_array)
	{
		bool tenable = false;
		if (_anime_array != null) {
			foreach(AnimationState i in _anime_array) {
				if (i != null && i.enabled) {
					tenable = true;
					break;
				}
			}
		}
		return(tenable);
	}

	//------------------------------------
	private void CreateEffect(GameObject _prefab)
	{
		Vector3 tpos = m_Transform.position;
		// The y coordinate is forced to 0, so the smoke appears at height 0 rather than at the
		// boss's height.
		tpos.y = 0.0F;
		Instantiate(_prefab,tpos,Quaternion.identity);
		// This checks the run clip for either kind of puff.
		if (m_walkAnimeState[1].enabled) {
			SoundManager.instance.Play3D(SoundID.SE_BS002_TUNNEL_S,m_Transform.position);
		}
	}
}
