/*
 * Damage object that Init places at the world origin with Hit on; after six seconds of summed
 * frame time it turns Hit off and destroys its own GameObject.
 */
using UnityEngine;

public class boss07CycloneBlow : BossColliderHit {
	
	private float	m_InnerTimer ; // 内部計測用タイマー.

	//==============================================================.
	//	初期化.
	//==============================================================.
	public void Init( WeaponParam _data ){
		weaponParam	= _data ;	// 武器パラーメータ.
		Hit			= true ;	// 当たる.

		transform.position = Vector3.zero ;
	}

	//==============================================================.
	//	開始.
	//==============================================================.
	void Start(){
		// トランスフォーム設定.
		Transform = transform ;
	}

	//==============================================================.
	//	更新.
	//==============================================================.
	void	Update () {

		m_InnerTimer += Time.deltaTime ;
		// Testing Hit as well as the timer makes the destroy branch run only once, because the
		// object lives on until the end of the frame in which Destroy is called.
		if ( m_InnerTimer >= 6.0f  &&  Hit == true  ){
			// 時間切れ時.
			Hit = false ;

			// オブジェクト削除.
			GameObject.Destroy( this.gameObject ) ;

		}

	}
}
