/*
 * Turns this object to face the main camera every frame, and does nothing while there is no main
 * camera.
 */
using UnityEngine;

/// <summary>
/// 視点で回転するオブジェクト
/// </summary>
public class BillBoardObject : MonoBehaviour {
	public bool m_yRotation = false;
	Transform m_transform;
	Quaternion m_base;
	
	void Start () {
		m_transform = this.gameObject.transform;

		m_base = Quaternion.FromToRotation( new Vector3( 0, 0, 1 ), new Vector3( 0, 1, 0 ) ) * Quaternion.AngleAxis( -180, new Vector3( 1, 0, 0 ) ) * Quaternion.AngleAxis( 180, new Vector3( 0, 1, 0 ) );
	}

	// Update is called once per frame
	void Update () {
		Camera _camera = Camera.mainCamera;
		if ( _camera == null ) {
			return;
		}
		
		if(m_yRotation) {
			// With m_yRotation the object turns only about world Y. The camera offset is flattened
			// onto the XZ plane, and its angle from +Z becomes the yaw.
			Vector3 _toEyeLocal = _camera.transform.position - m_transform.position;
			
			Vector3 _target = new Vector3( 0, 0, 1 );
			
			_toEyeLocal.y = 0;
			
			// 法線化
			_toEyeLocal = _toEyeLocal.normalized;
			
			// 2.回転軸を求める
			Vector3 up = Vector3.Cross( _target, _toEyeLocal );
			
			// 2.回転角度を求める
			float _cosTheta = Vector3.Angle( _target, _toEyeLocal );
			
			// 3.右ねじ回り以外の回転について補正する
			if ( up.y < 0 ) {
				// Vector3.Angle is unsigned, from 0 to 180 degrees, so the sign of the cross
				// product's y picks the side: a camera at +X gives cross (0,1,0) and +90, and a
				// camera at -X gives (0,-1,0) and -90.
				_cosTheta = -_cosTheta;
			}
			
			m_transform.rotation = Quaternion.AngleAxis( _cosTheta, Vector3.up );
		}
		else {
			// カメラに対するベクトル
			Vector3 _toEyeLocal = (_camera.transform.position - m_transform.position).normalized;
			
			// 四分解で回転
			m_transform.rotation = Quaternion.LookRotation( _camera.transform.up, _toEyeLocal ) * m_base;
		}
	}
}
