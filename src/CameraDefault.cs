/*
 * Drives an orbit camera around m_traceTarget as a small state machine. Init sets the starting yaw
 * from the player's facing. StartCamera, StartCameraLookAt and MoveLookAt save an old pose and
 * enter First, in which UpdateCameraTransform blends from that pose to the orbit pose over a
 * change time. UpdateCamera runs state handlers until one returns End, then always places the
 * camera. Main turns the orbit from stick input and, after enough idle time, hands over to
 * IdleResetStart and IdleReset, which swing it behind the player. An end request or a non-Main
 * camera type leads through End to Invalid, the only state the Start methods accept.
 */
#define DEBUG_ENABLE
using UnityEngine;


/// <summary>
/// デフォルトカメラコンポーネント.
/// </summary>
public sealed class CameraDefault : MonoBehaviour
{
	//=========================================================================
	// public変数
	//=========================================================================
	public Camera m_camera;				//!< 管理のカメラコンポーネント。
	
	//! 注視オブジェクト.
	public GameObject m_traceTarget;

	//! 動かせる量.
	public float m_changeTime = 0.5f;				//!< 別のカメラから変わる時の時間.
	/// <summary>
	/// Orbit radius: the unit direction built from m_angle is scaled by this in both GetCameraLine
	/// and UpdateCameraTransform.
	/// </summary>
	public float m_distance = 20f;					//!< プレイヤーから、カメラまでの距離.
	/// <summary>
	/// Orbit angles in degrees: x is the pitch about -X, y is the yaw about world up, and z is only
	/// moved by the idle reset lerp. Rotation clamps x to m_rotVerticalMin..m_rotVerticalMax.
	/// </summary>
	public Vector3 m_angle;							//!< カメラのアングル。いわゆる736のナイスアングル。
	/// <summary>
	/// Read only by CameraLookAtCorrect, which adds it to a point's y; UpdateCameraTransform does
	/// not use it.
	/// </summary>
	public float m_cameraOffsetY = 18f;				//!< カメラの位置の高さ調整.
	/// <summary>
	/// StateMain multiplies this by the stick's y value directly, with no deltaTime factor.
	/// </summary>
	public float m_rotSpeedDefaultXSecond = 180f;	//!< x回転のスピード.
	public float m_rotSpeedDefaultY = 180f;			//!< Y回転のスピード.
	/// <summary>
	/// Compared in StateMain against the input's idleTime, and only while the stick is centred.
	/// </summary>
	public float m_idleResetTime = 5f;				//!< 操作しない時から、リセットし始めるまでの時間.
	/// <summary>
	/// Multiplied by m_cameraControl.deltaTime to form the step that StateIdleReset passes to
	/// MathUtil.AngleLerp, e.g. 100 * 0.016 = 1.6 per call.
	/// </summary>
	public float m_idleResetSpeedSecond = 100f;		//!< 一秒間でリセットを行う速度.
	public float m_rotFirstSideAxis = 30f;			//!< 開始時に左右ずれる最大値.
	/// <summary>
	/// Init copies this into m_firstAngle.x, so it becomes the starting pitch before Rotation
	/// clamps it.
	/// </summary>
	public float m_firstAngleVertical = 30f;		//!< 開始時に上下にずれる最大値.

	//! カメラを使っているかどうか.
	public bool isActive { get { return m_state != State.Invalid; } }
	//! カメラを終了させていいかどうか.
	public bool isEnd { get { return m_state == State.Invalid; } }
	//! 使用しているカメラコンポーネント.
	public Camera attachCamera {
		get { return m_camera; }
	}
	//! リセット時カメラの最小位置.
	public float m_rotVerticalMin = 10f;
	//! リセット時カメラの最大位置.
	public float m_rotVerticalMax = 88f;
	/// <summary>
	/// When false, StateMain never enters the idle reset, however long the stick stays idle.
	/// </summary>
	public bool m_cameraResetEnable = true;

	//=========================================================================
	// privte変数
	//=========================================================================

	//! プレイヤー.
	private PlayerControl m_tracePlayer = null;
	//! カメラの操作.
	private CameraControl m_cameraControl = null;

	//! カメラの状況.
	public State m_state;
	//! カメラの状況.
	private float m_cameraChangeTime = 0;
	//! 時間.
	private float m_timer = 0;

	//! カメラが切り替わる時の回転.
	private Quaternion m_oldCameraRotation;
	//! カメラが切り替わる時のOffsetポジ.
	private Vector3 m_oldCameraOffset;

	//! 終了フラグ.
	private bool m_endRequest = false;
	//! 初期角度情報.
	private Vector3 m_firstAngle;
	//! 初期角度方向前方.
	private Vector3 m_firstForward;
	//! リセット時の向き.
	private Vector3 m_resetAngle;

	//=========================================================================
	// public定数宣言.
	//=========================================================================

	//! カメラの状態定義.
	public enum State
	{
		/// <summary>
		/// Blend phase: UpdateCameraTransform interpolates from the saved old pose while m_timer
		/// runs up to m_cameraChangeTime.
		/// </summary>
		First,							//!< 初回.
		Main,							//!< メイン.
		IdleResetStart,					//!< 操作していない時間終了、リセット。
		IdleReset,						//!< 操作していない時間終了、リセット。
		/// <summary>
		/// Lasts no frames: StateEnd switches to Invalid in the same UpdateCamera pass.
		/// </summary>
		End,							//!< 終了.
		/// <summary>
		/// isActive is false here, and StartCamera and StartCameraLookAt refuse to start in any
		/// other state.
		/// </summary>
		Invalid,						//!< 終了していないと使えない.
	}

	/// <summary>
	/// State実行結果.
	/// </summary>
	private enum UpdateEnd
	{
		End,			//!< Update終了条件.
		/// <summary>
		/// Makes UpdateCamera's loop dispatch again, so a newly chosen state runs in the same
		/// frame.
		/// </summary>
		Once,			//!< 現在のステートを、強制的にもう一度呼ぶ.
	}

	//=========================================================================
	// 関数.
	//=========================================================================

	/// <summary>
	/// 初期化関数.
	/// </summary>
	/// <param name="_tracePlayer"></param>
	public void Init( PlayerControl _tracePlayer , CameraControl _cameraControl )
	{
		// Must run before UpdateCamera, because StateFirst reads m_cameraControl.deltaTime and
		// UpdateCameraTransform calls its UpdateCameraEffect.
		m_cameraControl = _cameraControl;
		m_tracePlayer = _tracePlayer;

		// Base direction that GetCameraLine and UpdateCameraTransform rotate by m_angle (pitch
		// first, then yaw).
		m_firstForward = Vector3.forward;
		
		// m_firstAngle's y and z are never written, so this assignment also resets yaw to zero
		// before Rotation adds the player's yaw below.
		m_firstAngle.x = m_firstAngleVertical;
		m_angle = m_firstAngle;

		// Target orbit direction opposite the player's forward, so the camera starts behind the
		// player. Vector3.Angle gives only the unsigned 0..180 value.
		Vector3 playerFordVec = -m_tracePlayer.attachTransform.forward;
		float angleY = Vector3.Angle(playerFordVec ,Vector3.forward );
			
		if(playerFordVec != Vector3.forward)
		{
			if(angleY >= 179f)
			{
				angleY = 179f;
			}
			
			// Cross(forward, v).y equals v.x, so the sign follows the side. Example: player facing
			// +X gives v = (-1,0,0), angle 90, cross.y = -1, yaw -90, and rotating forward by -90
			// yields (-1,0,0). Player facing +Z gives angle 180, capped to 179, and cross.y = 0
			// makes it -179.
			Vector3 cross2 = Vector3.Cross(Vector3.forward , playerFordVec);
			if(cross2.y <= 0f)
			{
				angleY = -angleY;
			}
		}
		
		// Rotation adds to m_angle and clamps, so the starting pitch also passes through the
		// vertical limits here.
		Rotation( new Vector3( 0f , angleY , 0f ) );
		
		DebugUtil.LogIxravio( "カメラ初期化 playerforward = "+ m_tracePlayer.attachTransform.forward.ToString() + ", angle = " + angleY.ToString() );
		
		//　一旦この形で対応する（プレイヤーのキャラ座標が取れたら、移動処理内で対応）。
		this.m_traceTarget = _cameraControl.traceObject;
	}

	/// <summary>
	/// 初期化関数.
	/// </summary>
	void Start ()
	{
		//カメラを有効化
		this.m_camera.enabled = true;
		// 初期ステートに移行.
		this.m_state = State.Main;
	}

	/// <summary>
	/// 少し変化しながら起動させれるかどうか.
	/// </summary>
	/// <param name="_oldCamera"></param>
	/// <returns></returns>
	public bool StartCameraSoon( Camera _oldCamera )
	{
		//カメラを有効化
		this.m_camera.enabled = true;
		// Unlike StartCamera, this skips the First blend and the Invalid check and switches at
		// once; _oldCamera must not be null.
		this.m_state = State.Main;
		_oldCamera.enabled = false;

		return true;
	}

	/// <summary>
	/// カメラ有効化関数.
	/// </summary>
	/// <param name="mainCameraControl">Main camera control.</param>
	/// <param name="_oldCamera">Old camera.</param>
	public bool StartCamera( CameraControl _mainCameraControl , Camera _oldCamera )
	{
		// ステートの更新が終わってなければ開始しない。
		if( this.m_state != State.Invalid )
			return false;

		// Needed later by StateIdleResetStart, which reads the player's yaw.
		this.m_tracePlayer = _mainCameraControl.tracePlayer;

		// カメラを有効化.
		this.m_camera.enabled = true;

		// Length of the First blend; StateFirst compares m_timer against it.
		this.m_cameraChangeTime = m_changeTime;

		// コンポーネントは今のままでは使いまわせないので、
		// プロパティから引っ張ってくる
		if( _oldCamera != null )
		{
			// 前のとこのカメラを終了さす.
			_oldCamera.enabled = false;
			// Kept as an offset from the target rather than as a world position, so the blend
			// start follows a moving target.
			this.m_oldCameraRotation = _oldCamera.transform.rotation;
			this.m_oldCameraOffset = _oldCamera.transform.position - m_traceTarget.transform.position;

			// Uses this camera's last placed position, so m_traceTarget must already be set, which
			// Init does.
			Vector3 vec1 = m_camera.transform.position - m_traceTarget.transform.position;
			Vector3 vec2 = _oldCamera.transform.position - m_traceTarget.transform.position;
			// The cross product is taken from the full 3D offsets before their y is zeroed; only
			// its y sign picks the yaw direction.
			Vector3 cross = Vector3.Cross( vec1 , vec2 );

			vec1.y = 0;
			vec2.y = 0;

			// 左右の回る処理 (カメラオフセットベクトルの内外積)
			if( cross != Vector3.zero )
			{
				// Example: flat vec1 (0,0,-1) and vec2 (1,0,0) give angle 90 and cross.y = -1, so
				// yaw changes by -90, which turns the orbit direction (0,0,-1) into (1,0,0), the
				// old camera's side.
				float angle = Vector3.Angle( vec1 , vec2 );
				
				if( cross.y < 0f )
					angle = -angle;
				
				Vector3 rot = new Vector3( 0 , angle , 0 );
				Rotation( rot );
				// Re-places the camera so the pitch step below is measured from the yaw-aligned
				// position.
				UpdateCameraTransform();
			}
			
			
			vec1 = m_camera.transform.position - m_traceTarget.transform.position;
			vec2 = _oldCamera.transform.position - m_traceTarget.transform.position;
			cross = Vector3.Cross( vec1 , vec2 );
			
			// 上下の回転.
			if( cross != Vector3.zero )
			{
				float angle_x = Vector3.Angle( vec1 , vec2 );
				
				// The sign comes from which side of the target's right axis the cross product
				// points.
				if( Vector3.Dot( cross , m_traceTarget.transform.right ) < 0f )
					angle_x = -angle_x;
				
				Vector3 rot2 = new Vector3( angle_x , 0 , 0 );
				Rotation( rot2 );
			}
		}

		// First makes UpdateCameraTransform blend from the old pose saved above.
		m_state = State.First;
		m_timer = 0f;
		
		return true;
	}

	/// <summary>
	/// 自分のどこかからのポジションを向いて、移動してみる.
	/// </summary>
	/// <param name="_lookAt"></param>
	/// <param name="_rotateTime"></param>
	public void MoveLookAt( Vector3 _lookAt , float _rotateTime )
	{
		// 初めてのカメラ移動なので、自分を最初に有効化する.
		this.m_camera.enabled = true;
		// Uses the caller's time instead of m_changeTime, with no state guard, and blends from
		// this camera's own current pose.
		this.m_cameraChangeTime = _rotateTime;

		// 古い回転情報.
		this.m_oldCameraRotation = m_camera.transform.rotation;
		
		// 古い位置情報.
		this.m_oldCameraOffset = m_camera.transform.position - m_traceTarget.transform.position;

		// 頭の上から見る.
		Vector3 vecCamera = GetCameraLine();

		// 注視点を求める.
		Vector3 vecLook = _lookAt - m_traceTarget.transform.position;
		// The full 3D look vector is kept for the pitch step after both vectors are flattened for
		// the yaw step.
		Vector3 backupVecLook = vecLook;
		// GetCameraLine points from the camera toward the target, so the yaw step lines that
		// direction up with target-to-lookAt, which puts the camera behind the target facing the
		// point.
		vecCamera.y = 0f;
		vecLook.y = 0f;

		// 正面だった場合はナイスアングルはエンジンがやってくれる。
		// カメララインだけ変更すればやってくれるはずだ herpa?
		if( vecCamera == vecLook ) return;

		float angle;
		Vector3 cross = Vector3.Cross( vecCamera , vecLook );

		// Pitch restarts from zero; Rotation will raise it to at least m_rotVerticalMin.
		m_angle.x = 0f;

		// 左右回転.
		if( cross != Vector3.zero )
		{
			angle = Vector3.Angle( vecCamera , vecLook );
			
			if( cross.y < 0f )
				angle = -angle;
			
			Vector3 rot = new Vector3( 0 , angle , 0 );
			Rotation(rot);
			UpdateCameraTransform();
		}
		
		
		// 上下回転.
		vecCamera = GetCameraLine();
		vecLook = backupVecLook;
		vecCamera = vecCamera.normalized;
		vecLook = vecLook.normalized;
		// The difference of the unit vectors' y values is clamped to [-1,1] so Asin stays defined.
		// Example: vecCamera.y = 0.5 and vecLook.y = 0 gives Asin(0.5), which is 30 degrees of
		// pitch.
		float angle_x = Mathf.Asin( Mathf.Clamp( vecCamera.y - vecLook.y , -1f , 1f ) );
		Rotation( new Vector3( angle_x * Mathf.Rad2Deg , 0 , 0 ));

		// Enters First so the saved pose is blended toward the new orbit pose over _rotateTime.
		m_state = State.First;
		m_timer = 0f;

		UpdateCameraTransform();
	}

	/// <summary>
	/// カメラを、view座標に向かせる .
	/// </summary>
	/// <returns></returns>
	public bool StartCameraLookAt( CameraControl _mainCameraControl , Camera _oldCamera , Vector3 _lookAt , Vector3 _cameraPosOffset )
	{
		// ステートの更新が終わってなければ開始しない。
		if( this.m_state != State.Invalid )
			return false;

		// Returns false before touching any state when there is no camera to blend from.
		if( _oldCamera == null )
			return false;

		this.m_cameraChangeTime = m_changeTime;
		
		// カメラを有効化.
		this.m_camera.enabled = true;
		
		// 前のとこのカメラを終了さす.
		_oldCamera.enabled = false;

		// 古い回転情報.
		this.m_oldCameraRotation = _oldCamera.transform.rotation;
		
		// 古い位置情報.
		this.m_oldCameraOffset = _oldCamera.transform.position - m_traceTarget.transform.position;

		// 左右回転と上下の回転で求める
		Vector3 vecCamera = this.m_traceTarget.transform.position - m_camera.transform.position;
		// _cameraPosOffset is removed from the look point before measuring from the target, so the
		// direction is computed as if the camera sat shifted by that offset.
		Vector3 vecLook = _lookAt - _cameraPosOffset - m_traceTarget.transform.position;
		Vector3 backupVecLook = vecLook;
		vecCamera.y = 0;
		vecLook.y = 0;

		float angle;
		Vector3 cross = Vector3.Cross( vecCamera , vecLook );
		
		m_angle.x = 0f;
		
		// 左右回転.
		if( cross != Vector3.zero )
		{
			angle = Vector3.Angle( vecCamera , vecLook );
			
			if( cross.y < 0f )
				angle = -angle;
			
			Vector3 rot = new Vector3( 0 , angle , 0 );
			Rotation(rot);
			UpdateCameraTransform();
		}
		
		
		// Measured again after the yaw step, because UpdateCameraTransform has moved the camera;
		// this vector points from the camera to the target.
		vecCamera = this.m_traceTarget.transform.position - m_camera.transform.position;
		vecLook = backupVecLook;
		vecCamera = vecCamera.normalized;
		vecLook = vecLook.normalized;
		float angle_x = Mathf.Asin( Mathf.Clamp( vecCamera.y - vecLook.y , -1f , 1f ) );
		Rotation( new Vector3( angle_x * Mathf.Rad2Deg , 0 , 0 ));

		// 状態を更新.
		this.m_state = State.First;
		this.m_timer = 0f;

		// ポジションを更新.
		UpdateCameraTransform();
		
		// Only reached past both guards; true means the First blend has begun.
		return true;
	}

	/// <summary>
	/// カメラ終了依頼.
	/// </summary>
	public void EndCamera()
	{
		// Only sets a flag; the First, Main and reset handlers consume it on the next UpdateCamera
		// and move to End.
		m_endRequest = true;
	}

	/// <summary>
	/// カメラを更新させる.
	/// </summary>
	/// <param name="_input"></param>
	public void UpdateCamera( CameraControl.CameraControlInfo _input )
	{
		// Starting at Once guarantees at least one handler per call. Example: Main with an end
		// request returns Once into End, and StateEnd sets Invalid and returns End, so one call
		// goes from Main to Invalid.
		UpdateEnd loop = UpdateEnd.Once;
		while( loop == UpdateEnd.Once ){
			switch(m_state)
			{
				case State.First:
					loop = StateFirst( _input );
					break;
				case State.Main:
					loop = StateMain( _input );
					break;
				case State.IdleResetStart:
					loop = StateIdleResetStart( _input );
					break;
				case State.IdleReset:
					loop = StateIdleReset( _input );
					break;
				case State.End:
					loop = StateEnd( _input );
					break;
				default:
					// Invalid lands here and stops the loop, but the camera is still placed below.
					loop = UpdateEnd.End;
					break;
			}
		}

		// Runs after every pass, in all states, including the blend in First.
		UpdateCameraTransform();
	}

	/// <summary>
	/// カメラの見る位置を修正する.
	/// </summary>
	/// <param name="_pos"></param>
	/// <returns></returns>
	public Vector3 CameraLookAtCorrect( Vector3 _pos )
	{
		// _pos is a struct parameter, so the caller's vector is unchanged; only the returned copy
		// is raised.
		_pos.y += m_cameraOffsetY;
		return _pos;
	}

	/// <summary>
	/// // カメラライン取得.
	/// </summary>
	/// <returns></returns>
	private Vector3 GetCameraLine()
	{
		// ライン引き.
		// 頭の上から見る.
		Quaternion q1 = Quaternion.AngleAxis( m_angle.y , new Vector3( 0 , 1 , 0 ) );
		// Rotating forward about -X by a positive angle tilts it upward, so the 10..88 pitch range
		// keeps the camera above the target. Example: x = 30 and distance 20 give a height of 10
		// above it.
		Quaternion q2 = Quaternion.AngleAxis( m_angle.x , new Vector3( -1 , 0 , 0 ) );
		
		// q2 is applied first, so the pitch is taken before the yaw.
		Vector3 rot = q1 * q2 *  m_firstForward;
		rot = rot.normalized;
		
		// アングル.
		return -rot * m_distance;
	}

	/// <summary>
	/// Puts the camera on the orbit sphere around m_traceTarget, floors its height, aims it at the
	/// target, blends it during First, then passes it to m_cameraControl.UpdateCameraEffect.
	/// </summary>
	private void UpdateCameraTransform()
	{
		// カメラの位置を求める.
		Quaternion q1 = Quaternion.AngleAxis( m_angle.y , new Vector3( 0 , 1 , 0 ) );
		Quaternion q2 = Quaternion.AngleAxis( m_angle.x , new Vector3( -1 , 0 , 0 ) );
		
		Vector3 rot = q1 * q2 *  m_firstForward;
		rot = rot.normalized;
		
		// トレースオブジェクトから、指定の位置までの直線上になるように、座標を求める.
		Vector3 pos = m_traceTarget.transform.position + rot * m_distance;
		
		// カメラが「ある程度」下回るなら、値を変更する.
		float posOver = 5f;	// 	カメラがこの値を下回る
		// The floor is the absolute world height 5, not a height relative to the target.
		if( pos.y < posOver )
		{
			// 座標修正.
			pos.y = posOver;
		}
		
		// 座標更新.
		m_camera.transform.position = pos;
		
		// 注視点更新.
		Vector3 look = m_traceTarget.transform.position;
		// LookAt gives the orbit rotation that the First blend below moves toward.
		m_camera.transform.LookAt( look );
		
		// カメラ切り替え時は、ポジと角度を徐々に変更する.
		if( m_state == State.First )
		{
			// 補完率算出.
			float t = m_timer / m_cameraChangeTime;
			
			// 位置を求める.
			Vector3 pos1 = m_traceTarget.transform.position + m_oldCameraOffset;
			// t = m_timer / m_cameraChangeTime. Example: 0.25 / 0.5 = 0.5, halfway between the old
			// pose and the orbit pose. Slerp and Lerp clamp t to 0..1.
			m_camera.transform.rotation = Quaternion.Slerp( m_oldCameraRotation , m_camera.transform.rotation , t );
			m_camera.transform.position = Vector3.Lerp( pos1 , m_camera.transform.position , t );
		}

		// カメラのエフェクト適応.
		m_cameraControl.UpdateCameraEffect( m_camera.transform );
	}
	
	/// <summary>
	/// 角度指定の時は、ごくわずかの時間、差分角度を求める.
	/// </summary>
	/// <param name="_input"></param>
	/// <returns></returns>
	private UpdateEnd StateFirst( CameraControl.CameraControlInfo _input )
	{
		// Once the time is reached the state becomes Main, and the placement in the same frame
		// then uses the full orbit pose with no blend.
		m_timer += m_cameraControl.deltaTime;
		
		if( m_timer >= m_cameraChangeTime ) {
			m_timer = 0f;
			m_state = State.Main;
		}

		// Checked after the switch to Main, so an end request still wins in the frame the blend
		// finishes.
		if( m_endRequest ) {
			m_endRequest = false;
			m_state = State.End;
			return UpdateEnd.Once;
		}
		
		// Returns End, so First uses up exactly one timer step per UpdateCamera call.
		return UpdateEnd.End;
	}

	/// <summary>
	/// メインのカメラ制御.
	/// </summary>
	/// <param name="_input"></param>
	/// <returns></returns>
	private UpdateEnd StateMain( CameraControl.CameraControlInfo _input )
	{
		// カメラがデフォルトじゃなくなるときにステートを変更する.
		if( (m_cameraControl.cameraType) != CameraControl.CameraType.Main )
		{
			// Leaving the Main camera type is handled as an end request, taken just below.
			m_endRequest = true;
		}

		if( m_endRequest ) {
			m_endRequest = false;
			m_state = State.End;
			return UpdateEnd.Once;
		}

		if( _input.move == Vector2.zero )
		{
			// The idle reset needs a centred stick, enough idle time and m_cameraResetEnable, all
			// at once.
			if( _input.idleTime >= m_idleResetTime && m_cameraResetEnable)
			{
				m_state = State.IdleResetStart;
				return UpdateEnd.Once;
			}
		}

		// Stick y drives pitch and stick x drives yaw, both inverted. Example: move (0.5, 0) with
		// a speed of 180 adds -90 to yaw in this call.
		Vector3 rotLocal = new Vector3( -_input.move.y * m_rotSpeedDefaultXSecond , -_input.move.x * m_rotSpeedDefaultY , 0f );
		Rotation( rotLocal );

		return UpdateEnd.End;
	}

	/// <summary>
	/// カメラリセット開始.
	/// </summary>
	/// <param name="_input"></param>
	/// <returns></returns>
	private UpdateEnd StateIdleResetStart( CameraControl.CameraControlInfo _input )
	{
		if( m_endRequest )
		{
			m_endRequest = false;
			m_state = State.End;
			return UpdateEnd.Once;
		}

		// かならず後ろ向きにする.
		m_resetAngle = transform.localRotation.eulerAngles;
		// Player yaw plus 180 turns the orbit direction opposite the player's forward, putting the
		// camera behind the player. The x and z values come from this object's own local rotation.
		m_resetAngle.y = m_tracePlayer.transform.localRotation.eulerAngles.y + 180f;
		// After MathUtil.AngleClamp, an exact -180 is rewritten as 180 so that this direction has
		// one value in both angles before they are lerped.
		m_resetAngle = MathUtil.AngleClamp( m_resetAngle );
		if( m_resetAngle.y == -180f ) m_resetAngle.y = 180f;

		// m_angle gets the same normalisation, so both sides of the lerp use matching values.
		m_angle = MathUtil.AngleClamp( m_angle );
		if( m_angle.y == -180f ) m_angle.y = 180f;

		// Returns End, so the first reset step happens on the next call.
		m_state = State.IdleReset;
		return UpdateEnd.End;
	}

	/// <summary>
	/// ふらふらカメラモードのステート.
	/// </summary>
	/// <param name="_input"></param>
	/// <returns></returns>
	private UpdateEnd StateIdleReset( CameraControl.CameraControlInfo _input )
	{
		// 動いてたら、動かしてた状態に戻す.
		if( m_endRequest )
		{
			m_endRequest = false;
			m_state = State.End;
			return UpdateEnd.Once;
		}

		Vector3 rotLocal = m_resetAngle;
		// These writes bypass Rotation, so the pitch limits are not applied while the reset runs.
		m_angle.x = MathUtil.AngleLerp( m_angle.x , rotLocal.x , m_idleResetSpeedSecond * m_cameraControl.deltaTime );
		m_angle.y = MathUtil.AngleLerp( m_angle.y , rotLocal.y , m_idleResetSpeedSecond * m_cameraControl.deltaTime );
		m_angle.z = MathUtil.AngleLerp( m_angle.z , rotLocal.z , m_idleResetSpeedSecond * m_cameraControl.deltaTime );
		
		// 動いてたら、動かしてた状態に戻す.
		if( _input.move != Vector2.zero )
		{
			// Any stick movement goes back to Main in the same frame, so the input turns the
			// camera at once.
			m_state = State.Main;
			return UpdateEnd.Once;
		}
		
		return UpdateEnd.End;
	}

	/// <summary>
	/// 終了ステート.
	/// </summary>
	/// <param name="_input"></param>
	/// <returns></returns>
	private UpdateEnd StateEnd( CameraControl.CameraControlInfo _input )
	{
		// Invalid is what lets StartCamera or StartCameraLookAt run again.
		m_state = State.Invalid;
		return UpdateEnd.End;
	}

	/// <summary>
	/// //カメラ角度調整関数.
	/// </summary>
	/// <param name="_angle">angle vector.</param>
	private void Rotation( Vector3 _angle )
	{
		// Additive, then clamped. Example: a pitch of 80 plus 20 becomes 100 and is clamped to 88;
		// afterwards all components go through MathUtil.AngleClamp.
		m_angle += _angle;
		
		// クリップ処理.
		m_angle.x = Mathf.Clamp( m_angle.x , m_rotVerticalMin, m_rotVerticalMax );
		m_angle = MathUtil.AngleClamp( m_angle );
	}
}
