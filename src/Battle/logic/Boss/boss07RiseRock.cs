/*
 * Damage object that starts at _pos and waits out _delayTime. It then spirals around the world
 * origin while climbing. Hit turns off after 2 s of movement or once y reaches 200, and the object
 * destroys itself in that same frame.
 */
using UnityEngine;

public class boss07RiseRock : BossColliderHit
{
	const float	DESTROY_POSITION_Y = 200.0f ;

	float		m_DelayTime;
	float		m_DeleteTime;

	//==============================================================.
	//	初期化.
	//==============================================================.
	public void Init( WeaponParam _data, Vector3 _pos , float _delayTime ){
		weaponParam	= _data ;	// 武器パラーメータ.
		Hit			= true ;	// 当たる.

		transform.position = _pos ;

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

		m_DeleteTime += Time.deltaTime ;
		if ( m_DeleteTime >= 2.0f  &&  Hit == true ){
			Hit = false ;
		}

		Vector3		vecTargetPoint	= Vector3.zero ;
		
		// LookAt runs first, so Transform.right below is sideways to the origin. Each second the
		// rock then moves 150 units around the origin, 80 units toward it and 60 units up.
		Transform.LookAt( vecTargetPoint ) ;
		Vector3		vec = Vector3.up * Time.deltaTime * 60.0f ;

		Vector3		subVec = ( vecTargetPoint - Transform.position ).normalized ;	//　基準点(原点)方向へのベクトル.
		subVec = subVec * 80.0f *Time.deltaTime;		// 徐々に原点方向へ向くように.
		Vector3		forwardVec = Transform.right * 150.0f * Time.deltaTime;	// 右方向に移動.

		vec += subVec;
		vec += forwardVec;

		Transform.Translate( vec , Space.World ) ;
		
		if ( Transform.position.y >= DESTROY_POSITION_Y && Hit == true ){
			// 一定の高さいったら消す.
			Hit = false ;
		}

		if ( Hit == false ){
			// オブジェクト削除.
			GameObject.Destroy( this.gameObject ) ;
		}

	}
}
