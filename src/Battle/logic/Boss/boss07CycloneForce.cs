/*
 * Spherical trigger that spins one degree per frame about Y and, on every physics step, pushes
 * each "PlayerHit" collider inside it by sending an "ExternalForce" message. The push is strongest
 * at the centre and drops to zero at the radius. Leaving the sphere, or this object being
 * destroyed, sends a zero force so that the last push does not stay applied. The collider last
 * seen inside is kept for that final reset. boss07CycloneObject creates this object and sets
 * m_Force and ColliderRadius on it.
 */
using UnityEngine;

public class boss07CycloneForce : MonoBehaviour  
{
	public float	m_Force		= 0 ;	// コントローラーに掛ける力.

	private Transform		m_Transform ;			// トランスフォーム.
	private SphereCollider	m_SphereCollider ;		// コライダー.
	private bool			m_IsDeleteOrder ;		// 削除要求.
	private bool			m_IsDelete ;			// 削除済み.
	private Collider		m_PlayerCollider ;		// トリガー内のプレイヤー.

	/// <summary>
	/// With no SphereCollider on the object, this property reads 0 and ignores any value written to
	/// it.
	/// </summary>
	public	float	ColliderRadius {
		get{ return ( m_SphereCollider != null ? m_SphereCollider.radius : 0 ) ; }
		set{ if ( m_SphereCollider != null ){ m_SphereCollider.radius = value ; } }
	}

	//==============================================================.
	//	開始時処理.
	//==============================================================.
	void	Awake() {
		m_Transform 		= this.transform ;		// トランスフォームを取得.
		m_SphereCollider	= gameObject.GetComponent<SphereCollider>() ;	// コライダー.

		// Unity still sends trigger messages to a disabled component, which is why each trigger
		// callback below checks the collider again.
		if ( m_SphereCollider == null ){
			// 無かったら機能不全なので処理が動かないようにする.
			this.enabled		= false ;
		}
	}

	//==============================================================.
	//	更新時処理.
	//==============================================================.
	void Update () {

		// 回す.
		m_Transform.Rotate( Vector3.up , 1 ) ;
	}

	//==============================================================.
	//	トリガー判定後抜けた時.
	//==============================================================.
	void OnTriggerExit( Collider _other ){
		
		if ( m_SphereCollider == null ){
			// なかったら弾く.
			return ;
		}

		if ( _other.tag == "PlayerHit" ){

			BossExternalForce	extF = new BossExternalForce() ;
			extF.m_vecForce = Vector3.zero ;

			_other.SendMessage( "ExternalForce" , extF , SendMessageOptions.DontRequireReceiver ) ;	// 外力を掛ける.

			// トリガー内のプレイヤーを解除.
			m_PlayerCollider	= null ;
		}
	}

	//==============================================================.
	//	トリガー判定中.
	//==============================================================.
	void OnTriggerStay( Collider _other ){
		
		if ( m_SphereCollider == null ){
			// なかったら弾く.
			return ;
		}

		// Keeps the division below from running with a zero or negative radius.
		if ( m_SphereCollider.radius <= 0 ){
			// 半径が取れていない.
			return ;
		}

		if ( _other.tag == "PlayerHit" ){
			
			//---------------------------------
			// 外力を計算.
			//---------------------------------
			Vector3		dirPlayer			= m_SphereCollider.center - _other.transform.position ;
			// Worked example: radius 10 and distance 4 give liner 0.4, so the magnitude is m_Force
			// × 0.6. Any distance of 10 or more clamps to 1, which gives a force of 0.
			float		liner				= Mathf.Clamp( dirPlayer.magnitude / m_SphereCollider.radius , 0 , 1 ) ;
			float		magnitude			= m_Force * ( 1 - liner ) ;

			BossExternalForce	extF			= new BossExternalForce() ;
			extF.m_vecForce 	= magnitude * dirPlayer.normalized ;
			
			_other.SendMessage( "ExternalForce" , extF , SendMessageOptions.DontRequireReceiver ) ;	// 外力を掛ける.

			// トリガー内のプレイヤーを記録.
			m_PlayerCollider	= _other ;
		}

	}

	//==============================================================.
	//	自分が破棄されたら.
	//==============================================================.
	void	OnDestroy(){

		// トリガー内にプレイヤーが残っていたら.
		if ( m_PlayerCollider != null ){
			// 途中で削除されても掛けてしまっている外力を取り消す.
			BossExternalForce	extF = new BossExternalForce() ;
			extF.m_vecForce = Vector3.zero ;

			// TornadoEnd destroys this object even while the player stands inside, so this zero
			// vector is the only thing that cancels the last force from OnTriggerStay.
			m_PlayerCollider.SendMessage( "ExternalForce" , extF , SendMessageOptions.DontRequireReceiver ) ;	// 外力を解除.

			m_PlayerCollider	= null ;
		}
	}
}
