/*
 * On Awake, creates the shared smoke effect resource with this object's transform.
 */
using UnityEngine;

public class boss02WalkSmokeEffect : MonoBehaviour
{
	private const string EFFECT_PATH = "Effect/Boss/BossCommon/efe_bs_smoke_b02";

	void Awake()
	{
		ResourceLoadUtil.Create(EFFECT_PATH,this.transform,true);
	}
}
