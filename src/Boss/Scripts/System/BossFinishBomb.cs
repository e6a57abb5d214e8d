/*
 * Spawns the boss death explosion effect on creation and plays a death sound, cycling through five
 * consecutive sound IDs.
 */
using UnityEngine;

public class BossFinishBomb : MonoBehaviour {

    private const string EFFECT_PATH = "Effect/Boss/BossCommon/efe_bs_bom";

    private static int m_no = 0;

	void Awake(){
		ResourceLoadUtil.Create( EFFECT_PATH , transform , true );
	}
	// Use this for initialization
	void Start () {
        // 死亡サウンド
        if (SoundManager.instance != null)
        {
			SoundManager.instance.Play3D( SoundID.SE_bossDeath000+m_no , transform.position );
			// The counter is static and shared by all bombs, so successive bombs play
			// SE_bossDeath000 +0 through +4 and then wrap back to +0.
			m_no = ( m_no + 1 ) % 5;
        }
	}
}
