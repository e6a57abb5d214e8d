/*
 * Owns four camera components (default follow, lock-on, boss-destroy and effect) and decides each
 * frame which one is active. Input stored by UpdateCamera is handed to the default camera in
 * Update; the lock-on and effect cameras update next, and then CameraTypeControl arbitrates. The
 * boss-destroy camera wins while the stage asks for it. Otherwise a player action can start the
 * effect camera, and a player lock target can start the lock-on camera. When a lock-on or effect
 * camera reports it has ended, control returns to the default camera. Every switch ends the
 * outgoing type before the new type is stored.
 */
using UnityEngine;

/// <summary>
/// シーンごとに吸着するオブジェクト
/// </summary>
public sealed class CameraControl : MonoBehaviour {

	public enum CameraType {
		Main,           // メインカメラ.
		Lock,           // 目標固定.
		BossDestroy,        // ボス撃破時.
		EffectCamera,       // エフェクトのカメラ.
	}

	// カメラ情報.
	public  Camera              m_camera;                   // 生成されるカメラ.
	public CameraDefault m_cameraDefault;               // メインカメラ.
	public CameraLockOn m_cameraLockOn;                 // 目標固定カメラ.
	public CameraBossDestroy m_cameraBossDestroy;
	public EffectCameraControl m_effectCamera;
	public GameObject           m_traceObj;             // トレースすべきオブジェクト.
	public PlayerControl        m_tracePlayer;          // トレースすべきMono.
	public float m_rotSpeedDefaultXSecond = 180;        // 180度すすめる時間.
	public float m_rotSpeedDefaultY = 180;              // 180度すすめる時間.
	public float m_idleResetTime = 5;                   // この時間操作がなければカメラをリセットする.
	public float m_idleResetSpeedSecond = 100.0f;       // この角速度で元に戻る.
	public float m_effectMaxDistance;
	public float m_effectDistance;

	public float m_rotFirstSideAxis = 30;               // 横軸の角度.
	public float m_firstAngleVertical = 30;             // 縦の角度.
	public float m_rotVerticalMin = 10;                 // 上下回転可能角度1.
	public float m_rotVerticalMax = 88;                 // 上下回転可能角度1.
	public bool m_cameraResetEnable = true;

	private Vector3 m_trans;
	private CameraShake m_cameraShake;

	private Vector3 m_camPos;       // カメラの位置.

	public float m_cameraOffsetY = 18;                  // 中央よりとる.
	public float m_distance = 20;

	public Vector3 m_angle;                             // ターゲットからのカメラの角度.
	private Vector3 m_firstAngle;                       // ターゲットからのカメラの開始角度.
	private Vector3 m_firstForward;                     // 最初の前向き.
	private Vector3 m_resetAngle;                       // 戻る際の角度.

	/// <summary>
	/// Set in Start, OnStartStepCamera and SetDefaultCameraLookAt, and at the end of
	/// CameraTypeControl. It selects what activeCamera returns.
	/// </summary>
	private CameraType m_cameraType = CameraType.Main;

	public float	m_resetSpeedMax			= 360f;		// 最大回転速度.

	/// <summary>
	/// One frame's input snapshot. UpdateCamera stores it and Update passes it to the default
	/// camera.
	/// </summary>
	public struct CameraControlInfo {
		// 操作したい情報.
		private Vector2 m_moveVec;
		private float m_idleTime;
		private Vector2 m_lockPosition;
		private bool m_lockRequest;

		public void Clear() {
			m_moveVec = Vector2.zero;
			m_idleTime = 0;
			m_lockPosition = Vector2.zero;
			m_lockRequest = false;
		}

		public void Set( Vector2 _move, float _idleTime, bool _lockRequest, Vector2 _lockPosition ) {
			m_moveVec = _move;
			m_idleTime = _idleTime;
			m_lockPosition = _lockPosition;
			m_lockRequest = _lockRequest;
		}

		public Vector2 move {
			get { return m_moveVec; }
		}

		public float idleTime {
			get { return m_idleTime; }
		}

		public Vector2 lockPosition {
			get { return m_lockPosition; }
		}

		public bool lockRequest {
			get { return m_lockRequest; }
		}
	}

	public PlayerControl tracePlayer {
		get { return m_tracePlayer; }
	}

	public GameObject traceObject {
		get { return m_traceObj; }
	}

	public float deltaTime {
		get { return Time.deltaTime; }
	}

	// カメラ更新情報.
	private CameraControlInfo m_cameraInput;

	private enum State {
		Default,
		IdleStart,
		IdleReset,
	}

	/// <summary>
	/// Only the lock-on camera is switched off here. The type is then forced to Main without
	/// calling OnEndCamera.
	/// </summary>
	public void OnStartStepCamera() {
		switch( m_cameraType ) {
		case CameraType.Lock:
			// 目標カメラを停止する.
			m_cameraLockOn.attachCamera.enabled = false;
			break;
		}

		m_cameraType = CameraType.Main;
	}

	private enum UpdateEnd {
		End,
		Once,
	}

	/// <summary>
	/// Set once the boss camera has started and once it has finished. Nothing in this class clears
	/// them, so the boss camera runs at most once per instance.
	/// </summary>
	private bool m_bossCameraWakeupEnd;
	private bool m_bossCameraEnd;

	public CameraType cameraType {
		get { return m_cameraType; }
	}

	/// <summary>
	/// CameraTypeControl captures this before switching, so a starting camera can disable the one
	/// it replaces.
	/// </summary>
	public Camera activeCamera {
		get {
			switch( m_cameraType ) {
			case CameraType.Main:
				return m_cameraDefault.attachCamera;
			case CameraType.Lock:
				return m_cameraLockOn.attachCamera;
			case CameraType.BossDestroy:
				return m_cameraBossDestroy.attachCamera;
			case CameraType.EffectCamera:
				return m_effectCamera.attachCamera;
			}

			return null;
		}
	}

	public CameraDefault cameraDefault {
		get { return m_cameraDefault; }
	}

	private void Start() {
		m_cameraType = CameraType.Main;

		// Returning early also skips the CameraDefault init and the shake lookup, so every shake
		// call then does nothing.
		if( m_traceObj == null ) {
			DebugUtil.LogIxravio( "TraceObjが未設定\n" );
			return;
		}

		// カメラ初期位置には外積が入っていて、徐々に追従したいので、.
		var cameraViewDirection			= m_camPos;
		var playerDirection				= -m_traceObj.transform.forward;

		var cross						= Vector3.Cross( playerDirection, cameraViewDirection );

		if ( cross						!= Vector3.zero ){
			cross						= cross.normalized;
		}

		// 指定位置計算.
		var forward						= playerDirection;
		forward.y						= 0;

		m_firstAngle.x					= m_firstAngleVertical;
		m_angle							= m_firstAngle;
		// Yaw points opposite the target's facing: a local yaw of 30 gives 210. The pitch comes
		// from m_firstAngleVertical.
		m_angle.y						= m_traceObj.transform.localRotation.eulerAngles.y + 180;

		m_cameraDefault.Init( m_tracePlayer, this );

		m_cameraShake					= GetComponentInChildren<CameraShake>();
		if( m_cameraShake == null ) {
			DebugUtil.LogError( "CameraShake Not Found" );
		}
	}

	private void Awake() {
		m_angle     = new Vector3( 0f, 0f, 0f );
		m_camPos    = m_trans.normalized;

		m_effectDistance = 0;
	}

	public void SetDefaultCameraLookAt( Vector3 _lookAt, float _rotateTime ) {
		// OnEndCamera only acts for Main and Lock. The default camera then turns toward _lookAt
		// over _rotateTime.
		OnEndCamera(cameraType);
		m_cameraDefault.MoveLookAt( _lookAt, _rotateTime );
		m_cameraType = CameraType.Main;
	}

	// ターゲットを後方へリセットする.
	public void ResetTargetBack() {
		m_angle = m_firstAngle;
		// Uses the same back-facing yaw rule as Start, so m_traceObj must be set.
		m_angle.y = m_traceObj.transform.localRotation.eulerAngles.y + 180;

		UpdateCameraTransform();
	}

	public void UpdateCamera( CameraControlInfo _input ) {
		// Only stores the input. It takes effect in the next Update.
		m_cameraInput = _input;
	}

	private void Update() {
		m_cameraLockOn.UpdateCamera();
		m_cameraDefault.UpdateCamera( m_cameraInput );
		m_effectCamera.UpdateCamera();
		// Runs after the sub-camera updates, so it acts on the state those calls leave this frame.
		CameraTypeControl();
	}

	/// <summary>
	/// ボスカメラが必要かどうか.
	/// </summary>
	/// <returns><c>true</c>必要<c>false</c>必要ない</returns>
	private bool NeedBossDestroyCamera() {
		// True only while the stage requests a boss camera and the boss camera has not yet
		// completed.
		if( m_bossCameraEnd ) {
			return false;
		}

		if( StageStatic.instance.bossDeadCameraNeed ) {
			return true;
		}

		return false;
	}

	public bool m_debugNeedDefCamera;

	/// <summary>
	/// 他カメラ割り込み制御
	/// </summary>
	private void CameraTypeControl() {
		// The old type and camera are captured first. The candidate type is committed at the end
		// only if it changed.
		CameraType oldCameraType = m_cameraType;
		Camera old = activeCamera;

		CameraType cameraType = oldCameraType;

		// ボスカメラ.
		if( NeedBossDestroyCamera() ) {
			if( m_bossCameraWakeupEnd == false ) {
				if( oldCameraType != CameraType.BossDestroy ) {
					// If no enemy target exists, StartCamera fails and the wakeup flag stays
					// false, so the start is retried next frame.
					if( m_cameraBossDestroy.StartCamera( this, old ) ) {
						cameraType = CameraType.BossDestroy;
						DebugUtil.LogIxravio( "ボスカメラ起動" );
						m_bossCameraWakeupEnd = true;
					}
				}
			} else {
				if( oldCameraType == CameraType.BossDestroy ) {
					// ボスカメラが必要な場合かつ、ボスカメラが現在稼働している方.
					if( m_cameraBossDestroy.isEnd ) {
						// ボスカメラが終わった.

						// カメラ終了.
						m_cameraDefault.StartCameraSoon( old );
						cameraType = CameraType.Main;
						m_bossCameraEnd = true;
					}
				}
			}
		} else {
			if( m_tracePlayer.IsActionType( PlayerAction.Type.DOWN_TORNADE ) ) {
				if( oldCameraType != CameraType.EffectCamera ) {
					// The effect camera starts only during this player action, when not already
					// active and while isGround2 is false.
					if( m_tracePlayer.isGround2 == false ) {
						if( m_effectCamera.StartCamera( this, old ) ) {
							cameraType = CameraType.EffectCamera;
						}
					}
				}
			} else {
				if( m_tracePlayer.cameraLock.cameraTarget != null ) {
					// This call does not check the current type, so StartCamera is called every
					// frame while a target exists.
					if( m_cameraLockOn.StartCamera( this, old, m_tracePlayer.cameraLock.cameraTarget ) ) {
						cameraType = CameraType.Lock;
					}
				}
			}
		}

		// エフェクトカメラや目標カメラなどの場合、追従カメラを戻す必要があるかどうか.
		bool needBackCamera = false;
		// m_cameraType still holds the old type here, because the new one is stored only at the
		// end.
		switch( m_cameraType ) {
		case CameraType.Lock:
			// 目標カメラが終了した場合. デフォルトカメラへ戻る.
			if( m_cameraLockOn.isEnd ) {
				needBackCamera = true;
			}
			break;
		case CameraType.EffectCamera:
			if( m_effectCamera.isEnd ) {
				needBackCamera = true;
			}
			break;
		}

		m_debugNeedDefCamera = needBackCamera;
		if( needBackCamera ) {
			Vector3 pos = new Vector3();
			Vector3 angle = new Vector3();

			bool check = false;

			if( oldCameraType == CameraType.Lock ) {
				// Only the lock-on path supplies a look-at point and offset. The other cases leave
				// both vectors zero and do not use them.
				pos = m_cameraLockOn.lookAt;
				angle = m_cameraLockOn.cameraOffset;
			}

			switch( oldCameraType ) {
			case CameraType.Lock:
				// 入力操作による方向から近くなる方から追尾カメラ終了.
				check = m_cameraDefault.StartCameraLookAt( this, old, pos, angle );
				break;
			case CameraType.BossDestroy:
				// 即戻る.
				check = m_cameraDefault.StartCameraSoon( old );
				break;
			default:
				// 目標カメラが終了した場合. デフォルトカメラへ戻る.
				check = m_cameraDefault.StartCamera( this, old );
				break;
			}

			// 親カメラ起動に成功しているようであれば終了.
			if ( check == true ){
				// The lock-on camera is disabled on any successful return, whichever type ended.
				m_cameraLockOn.attachCamera.enabled	= false;
				cameraType							= CameraType.Main;
			}
		}
		
		if ( oldCameraType != cameraType ){
			// The outgoing type gets its end handling before the new type is stored.
			OnEndCamera( oldCameraType );
			m_cameraType						= cameraType;
		}
	}

	/// <summary>
	/// カメラの終了処理.
	/// </summary>
	/// <param name="_type">終了しようとしているカメラタイプ</param>
	private void OnEndCamera( CameraType _type ) {
		// Only Main and Lock have end handling. BossDestroy and EffectCamera pass through.
		switch ( _type ){
		case CameraType.Main:
			m_cameraDefault.EndCamera();
			break;
		case CameraType.Lock:
			m_cameraLockOn.EndCamera();
			break;
		}
	}

	private void LateUpdate() {
	}

	public void UpdateCameraEffect( Transform _transform ) {
		// カメラ揺れ処理S.
		if( m_cameraShake != null ) {
			Vector3 right = _transform.right;
			Vector3 up = _transform.up;

			// Offsets along the transform's own axes. With right (1,0,0), up (0,1,0) and shake
			// amounts 0.5 and -0.2, the camera moves by (0.5,-0.2,0).
			_transform.position += ( right * m_cameraShake.right ) + ( up * m_cameraShake.up );
		}
		// カメラ揺れ処理E.
	}

	private void UpdateCameraTransform() {
	}

	/// <summary>
	/// カメラの注視点を補正する.
	/// </summary>
	/// <returns></returns>
	/// <param name="_pos">_pos.</param>
	public Vector3 CameraLookAtCorrect( Vector3 _pos ) {
		// Raises the look-at point: with the default offset of 18, (0,0,0) becomes (0,18,0). The
		// caller's vector is a copy and is not changed.
		_pos.y += m_cameraOffsetY;
		return _pos;
	}

	/// <summary>
	/// カメラのショック.
	/// </summary>
	/// <param name="_time">_time.</param>
	public void ShakeDefault( float _time ) {
		// Shake requests are dropped when Start found no CameraShake in the children.
		if( m_cameraShake != null ){
			m_cameraShake.ShakeDefault( _time );
		}
	}

	public void Shake( float _time, float _size ) {
		if( m_cameraShake != null ) {
			m_cameraShake.Shake( _time, _size );
		}
	}
}
