/*
 * Falling damage object. Init places it at height 400 over the target's x and z. Once _delayTime
 * has counted down, it moves along world up by StageStatic gravity per second, so it falls only
 * when that value is negative, and at a constant speed: at −200 it takes 2 s from 400 to the
 * ground. On reaching y ≤ 0 it shakes the camera and destroys itself.
 */
using UnityEngine;

public class boss07FallRock : BossColliderHit {
	float m_DelayTime;
	
	//==============================================================.
	//	初期化.
	//==============================================================.
	public void Init( WeaponParam _data, Vector3 _target_pos , float _delayTime ){
		weaponParam	= _data ;	// 武器パラーメータ.
		Hit			= true ;	// 当たる.
		
		Vector3 pos = new Vector3( _target_pos.x , 400.0f , _target_pos.z ) ;
		transform.position = pos ;

		m_DelayTime = _delayTime;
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
	void Update () {

		m_DelayTime -= Time.deltaTime;
		if( m_DelayTime > 0.0f ){
			return;
		}

		// 落下.
		Vector3 pos = Vector3.up * Time.deltaTime * StageStatic.instance.gravity;
		Transform.Translate( pos , Space.World ) ;

		// Testing Hit as well keeps the camera shake and Destroy to a single run before the object
		// is removed.
		if ( Transform.position.y <= 0 && Hit == true ){
			Hit = false ;
			BossUtil.CameraShake(1.0f);
			
			// オブジェクト削除.
			GameObject.Destroy( this.gameObject ) ;
		}

	}
}
