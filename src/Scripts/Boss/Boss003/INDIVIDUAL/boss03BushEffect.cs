/*
 * Spawns the grass effect prefab at this object's transform about once per second while it
 * overlaps something tagged BushEffect. The overlap is reported by its own trigger callbacks or by
 * BushEffectStart/BushEffectEnd messages. Entering primes the timer so the first effect appears
 * almost at once, and exiting stops further spawns.
 */
using UnityEngine;

public class boss03BushEffect : MonoBehaviour
{
	private const string BUSH_EFF_TAG = "BushEffect";
	private const float EFFECT_INTERVAL = 1.00f;
	
	//--パラメータ--
	/// <summary>
	/// 草エフェクトのプレハブ
	/// </summary>
	public GameObject m_EffectPrefab = null;
	
	private Transform m_Transform;
	
	private bool m_effectFlg = false;	//	エフェクト発生中フラグ
	/// <summary>
	/// エフェクト発生管理用
	/// </summary>
	private float m_timer = 0f;
	
	/// <summary>
	/// スタート
	/// </summary>
	void Start()
	{
		m_Transform = transform;
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		if( m_effectFlg == true )
		{
			// タイマー加算
			m_timer += Time.deltaTime;
			// エフェクト発生タイミングが来たら
			if( m_timer > EFFECT_INTERVAL )
			{
				// タイマーをリセット
				m_timer = 0;
				// エフェクトの発生
				PrefabCreate.Create( m_EffectPrefab, m_Transform, false );
			}
		}
	}
	
	/// <summary>
	/// 入ったときの判定
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == BUSH_EFF_TAG)
		{
			BushEffectStart();
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if (other.tag == BUSH_EFF_TAG)
		{
			BushEffectEnd();
		}
	}
	
	private void BushEffectStart()
	{
		m_effectFlg = true;
		// Because the check is strictly greater than, the next Update tips it over: 1.00 + 0.016 >
		// 1.00, so an effect spawns on the first frame after entry.
		m_timer = EFFECT_INTERVAL;	// 入った瞬間にエフェクト発生
	}
	
	private void BushEffectEnd()
	{
		m_effectFlg = false;
	}
}
