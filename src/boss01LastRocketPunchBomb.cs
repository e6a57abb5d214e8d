/*
 * Attaches the shared boss explosion effect under this object when it wakes.
 */
using UnityEngine;

public class boss01LastRocketPunchBomb : MonoBehaviour 
{
	private const string EFFECT_PATH = "Effect/Boss/BossCommon/efe_bs_bom";

	void Awake()
	{
		ResourceLoadUtil.Create( EFFECT_PATH, transform, true );
	}
}
