/*
 * Plays a one-shot camera sequence after a boss is destroyed. StartCamera picks an enemy lock
 * object as the target, instantiates an animated prefab and hands rendering from the previous
 * camera to this object's child camera. Each Update then reads the animated object's position as
 * an offset, turns it by the target's yaw, and places the camera at target plus offset, looking at
 * the target. When the animation stops, isEnd is set and the stage is notified; CameraControl
 * polls isEnd to return to its default camera.
 */
using UnityEngine;

/// <summary>
/// ボス撃墜時のカメラ.
/// </summary>
public sealed class CameraBossDestroy : MonoBehaviour {
	/// <summary>
	/// StartCamera instantiates this and casts it to GameObject, so it must be a GameObject prefab
	/// that carries an Animation component.
	/// </summary>
	public Object m_moveObject;
	private Camera m_camera;

	public GameObject m_targetObject;

	private GameObject m_cameraAnimation;
	private Animation m_anim;

	private bool m_isEnd;

	public Camera attachCamera {
		get { return m_camera; }
	}

	public bool isEnd {
		get { return m_isEnd; }
	}

	/// <summary>
	/// ターゲットとなるオブジェクトを取得する.
	/// </summary>
	/// <returns>The target.</returns>
	private GameObject GetTarget() {
		// The first pass prefers an enemy flagged stepAfterLockTarget. The second pass falls back
		// to the first enemy found. The result is null when the collection holds no enemy.
		foreach( CameraLockObject lockObject in StageStatic.instance.lockObjCollection ) {
			if( lockObject.type != CameraLockObject.Type.Enemy ) {
				continue;
			}

			if( lockObject.stepAfterLockTarget == true ) {
				return lockObject.gameObject;
			}
		}

		foreach( CameraLockObject lockObject in StageStatic.instance.lockObjCollection ) {
			if( lockObject.type != CameraLockObject.Type.Enemy ) {
				continue;
			}

			// ここへ来たのはボスが一匹の場合しかない.
			return lockObject.gameObject;
		}

		return null;
	}

	/// <summary>
	/// カメラ挙動開始.
	/// </summary>
	/// <param name="_mainCameraControl"></param>
	/// <param name="_oldCamera"></param>
	/// <returns>成功していたらゲームを終了させてください</returns>
	public bool StartCamera( CameraControl _mainCameraControl, Camera _oldCamera ) {
		// ターゲットとなるオブジェクトを取得.
		m_targetObject = GetTarget();
		if( m_targetObject == null ) {
			DebugUtil.LogWarning( "ボスが見つからないようです" );
			return false;
		}

		// カメラ開始位置、初回向きを計算する.
		m_cameraAnimation = Instantiate( m_moveObject ) as GameObject;
		m_anim = m_cameraAnimation.GetComponent<Animation>();

		// カメラのアクティブ状態を入れ替える.
		_oldCamera.enabled = false;
		m_camera.enabled = true;

		return true;
	}

	private void Awake() {
		// Needs a child named Camera. It starts disabled so that it renders only after StartCamera
		// swaps it in.
		m_camera = transform.FindChild( "Camera" ).GetComponent<Camera>();
		m_camera.enabled = false;
	}

	private void Start() {
	}

	private void Update() {
		// Stays idle until StartCamera has found a target.
		if( m_targetObject == null ) {
			return;
		}

		if( m_anim.isPlaying == false ) {
			m_isEnd = true;
			StageStatic.instance.OnBossDestroyCameraEnd();
		}

		Vector3 cameraPosition = m_cameraAnimation.transform.position;

		Vector3 forward = m_targetObject.transform.forward;
		Vector3 standby = Vector3.forward;

		// 2Dの回転にしてしまう.
		forward.y = 0;
		forward = forward.normalized;
		
		float angle = 0;
		
		// The signed yaw comes from world forward. For a target facing (-1,0,0), Angle gives 90
		// and the cross product's y is -1, so the angle becomes -90.
		angle = Vector3.Angle( standby, forward );
		
		Vector3 cross = Vector3.Cross( standby, forward );
		if ( cross.y < 0 ){
			angle = -angle;
		}

		Quaternion rotRot = Quaternion.AngleAxis( angle, Vector3.up );

		// Turns the animated offset with the boss. At angle 90, offset (0,0,-10) becomes
		// (-10,0,0), which is still behind a boss facing (1,0,0).
		cameraPosition = rotRot * cameraPosition;

		m_camera.transform.position = m_targetObject.transform.position + cameraPosition;
		m_camera.transform.LookAt( m_targetObject.transform.position );
	}
}
