/*
 * Lock-on camera that sits on the far side of the player from the target, lifted by
 * CameraControl.CameraLookAtCorrect, shifted sideways and aimed at the target. StartCamera needs
 * the Invalid state; it disables the old camera, records its rotation and enters First. StateFirst
 * blends from the old camera over m_changeTime, and then Main tracks directly. NeedExit finding no
 * target, or the player in DOWN_TORNADE, leads through End to Invalid. A change of target in Main
 * restarts the blend from this camera's own pose.
 */
using UnityEngine;


/// <summary>
/// ロックオン用のカメラ.
/// </summary>
public sealed class CameraLockOn : MonoBehaviour
{
	//=========================================================================
	// public変数
	//=========================================================================
	//! 管理のカメラコンポーネント。
	public Camera m_camera;

	//! カメラの初期位置が、右にオフセットされる設定.
	public float m_positionOffsetSide;

	//! 動かせる量.
	public float m_changeTime = 0.5f;			//!< 別のカメラから変わる時の時間.
	/// <summary>
	/// Distance from the player along the direction from the target to the player.
	/// </summary>
	public float m_distance = 20f;				//!< プレイヤーから、カメラまでの距離.
	public float m_angle = 30f;					//!< カメラのアングル。いわゆる736のナイスアングル.

	//! 開始しているかどうか.
	public bool isActive { get { return m_state != State.Invalid;} }
	//! カメラを終了させていいかどうか.
	public bool isEnd { get { return m_state == State.Invalid; } }
	//! 使用しているカメラコンポーネント.
	public Camera attachCamera { get { return m_camera; } }
	/// <summary>
	/// Updated to the target's position during First and Main.
	/// </summary>
	public Vector3 lookAt { get { return m_lookAt; } }
	/// <summary>
	/// Needs m_tracePlayer to be set. Example: m_positionOffsetSide 2 shifts the camera 2 units
	/// along the player's right.
	/// </summary>
	public Vector3 cameraOffset { get { return m_tracePlayer.attachTransform.right * m_positionOffsetSide; } }

	//=========================================================================
	// private変数
	//=========================================================================

	/// <summary>
	/// カメラの状態定義.
	/// </summary>
	private enum State
	{
		First,							//!< 初回.
		Main,							//!< メイン.
		End,							//!< 終了.
		/// <summary>
		/// Set in Start, so a fresh component accepts StartCamera.
		/// </summary>
		Invalid,						//!< 初期化前.
	}

	//=========================================================================
	// private変数
	//=========================================================================

	//! 切り替え元のカメラ.
	private Camera m_oldCamera = null;

	//! 今の状態.
	private State m_state;

	//! 時間計算用.
	private float m_timer;

	// カメラ初期設定用
	//! プレイヤー.
	private PlayerControl m_tracePlayer = null;

	//! カメラ処理情報
	private CameraControl m_cameraControl = null;

	//! 始まった時点での前フレームのロックオンオブジェクト.
	private CameraLockObject m_oldLockObject = null;

	//! カメラが切り替わる時の回転.
	private Quaternion m_firstRotation;

	//! 被写体座標.
	Vector3 m_lookAt;

	/// <summary>
	/// 実行結果.
	/// </summary>
	private enum UpdateEnd
	{
		End,			//!< Update終了条件.
		Once,			//!< 現在のステートを、強制的にもう一度呼ぶ.
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start ()
	{
		// カメラ停止.
		this.m_camera.enabled = false;
		this.m_state = State.Invalid;
		m_oldLockObject = null;
	}

	//! UpdateCameraで利用済みのロックオン対象.
	private CameraLockObject lockOnObject {
		// Read from the player's cameraLock on every access, so it can differ from
		// m_oldLockObject, which StateMain checks.
		get { return m_tracePlayer.cameraLock.cameraTarget; }
	}

	/// <summary>
	/// リアルタイム。
	/// </summary>
	/// <param name="_mainCameraControl"></param>
	/// <param name="_oldCamera"></param>
	/// <param name="_lockOnObject"></param>
	/// <returns></returns>
	public bool StartCamera( CameraControl _mainCameraControl , Camera _oldCamera , CameraLockObject _lockOnObject )
	{
		// ステートの更新が終わってなければ開始しない。
		if( this.m_state != State.Invalid )
			return false;

		// 古いカメラを消す.
		_oldCamera.enabled = false;
		
		// プレイヤー設定.
		m_tracePlayer = _mainCameraControl.tracePlayer;
		
		// カメラを有効化.
		this.m_camera.enabled = true;
		// Needed by GetCameraPosition's CameraLookAtCorrect call.
		this.m_cameraControl = _mainCameraControl;
		// InterpolateImpl blends from this camera's current position on every call, not from a
		// saved copy.
		this.m_oldCamera = _oldCamera;
		this.m_state = State.First;
		this.m_timer = 0f;
		// Kept so StateMain can detect when the player's lock target changes.
		this.m_oldLockObject = _lockOnObject;
		
		// 回転情報取得.
		m_firstRotation = _oldCamera.transform.rotation;
		
		// _lockOnObject and _oldCamera are dereferenced without checks, so neither may be null.
		m_lookAt = _lockOnObject.transform.position;

		// カメラの配置.
		StateFirst ();

		// Only reached after the Invalid guard.
		return true;
	}

	//! 終了させてよいかどうか.
	public void EndCamera(){}
	//! 即終了関数.
	public void ExitCamera(){}

	/// <summary>
	/// カメラの更新.
	/// </summary>
	public void UpdateCamera()
	{
		// 終了してたら
		if( m_tracePlayer == null )
			return;

		// Same dispatch loop as the default camera; here only StateMain's restart returns Once.
		UpdateEnd loop = UpdateEnd.Once;
		while( loop == UpdateEnd.Once ){
			switch(m_state)
			{
				case State.First:
					loop = StateFirst();
					break;
				case State.Main:
					loop = StateMain();
					break;
				case State.End:
					loop = StateEnd();
					break;
				default:
					loop = UpdateEnd.End;
					break;
			}
		}
	}

	private void InterpolateImpl(float _t , bool _isFirst )
	{
		Vector3 pos = new Vector3();
		Vector3 look = new Vector3();
		GetCameraPosition( out pos , out look );

		if( _isFirst == false )
			_t = 1f - _t;

		// Example: t = 0.25 takes 25% of the new position and 75% of the old camera's position.
		// When _isFirst is false the weights are reversed first.
		pos = ( pos * _t ) + ( m_oldCamera.transform.position * (1f - _t ) );

		// カメラの位置更新.
		m_camera.transform.position = pos;
		// 注視点の更新.
		m_camera.transform.LookAt( look );
		
		// 回転の補完.
		m_camera.transform.rotation = Quaternion.Slerp( m_firstRotation , m_camera.transform.rotation ,_t );
	}
	
	/// <summary>
	/// 開始ステート.
	/// </summary>
	/// <returns></returns>
	private UpdateEnd StateFirst()
	{
		// The exit check comes before the timer, so a lost target ends the blend at once.
		if( NeedExit() )
		{
			m_state = State.End;
			return UpdateEnd.End;
		}
		
		// Uses the global Time.deltaTime, not a CameraControl time.
		m_timer += Time.deltaTime;

		// 補完率
		float t = m_timer / (float)m_changeTime;
		
		// On completion the camera is not placed this frame; Main places it on the next call.
		if( m_timer >= m_changeTime )
		{
			// 時間が来たので補完は終了状態にする.
			t = 1f;
			m_timer = 0f;
			m_state = State.Main;
			return UpdateEnd.End;
		}

		InterpolateImpl( t , true );

		if( lockOnObject != null )
			m_lookAt = lockOnObject.transform.position;

		return UpdateEnd.End;
	}
	

	/// <summary>
	/// その場でロックオンをやめる処理.
	/// </summary>
	/// <returns></returns>
	private bool NeedExit()
	{
		if( m_tracePlayer.cameraLock.cameraTarget == null || lockOnObject == null )
			return true;

		// A player in this action type drops the lock even when a target exists.
		if( m_tracePlayer.IsActionType( PlayerAction.Type.DOWN_TORNADE ) )
			return true;

		return false;
	}

	/// <summary>
	/// カメラの視線と、注視点を取得する.
	/// </summary>
	/// <param name="_position"></param>
	/// <param name="_lookAt"></param>
	private void GetCameraPosition( out Vector3 _position , out Vector3 _lookAt )
	{
		// カメラの位置を求める.
		Vector3 playerPos = m_tracePlayer.transform.position;
		// Direction from the target to the player, so the camera ends up beyond the player.
		// Example: target at the origin, player at (0,0,10) and distance 20 give (0,0,30) before
		// correction. If the player and target share a position, the offset is zero.
		Vector3 positionOffset = playerPos - lockOnObject.transform.transform.position;
		positionOffset = positionOffset.normalized;
		// プレイヤーの座標から、オフセット座標を求める.
		Vector3 pos = playerPos + positionOffset * m_distance;
		
		_position = m_cameraControl.CameraLookAtCorrect( pos );
		_position = _position + cameraOffset;
		_lookAt = lockOnObject.transform.position;
	}

	/// <summary>
	/// メインのカメラ制御.
	/// </summary>
	/// <returns></returns>
	private UpdateEnd StateMain()
	{
		if( NeedExit() )
		{
			m_state = State.End;
			return UpdateEnd.End;
		}

		// ロックオンオブジェクトが変わった.
		if( lockOnObject != m_oldLockObject ) {
			
			// Forcing Invalid passes StartCamera's guard. Passing m_camera as the old camera
			// disables and then re-enables the same camera, and the blend starts from its current
			// pose.
			m_state = State.Invalid;
			StartCamera( m_cameraControl , m_camera , lockOnObject );
			
			// Once makes the loop call StateFirst again in this same pass, after StartCamera's own
			// call.
			return UpdateEnd.Once;
		}
		
		// プレイヤー情報取得.
		Vector3 pos ;
		Vector3 look;
		GetCameraPosition( out pos , out look );

		// カメラの位置更新.
		m_camera.transform.position = pos;
		// 注視点の更新.
		m_camera.transform.LookAt( look );

		if( lockOnObject != null )
			m_lookAt = lockOnObject.transform.position;

		return UpdateEnd.End;
	}

	/// <summary>
	/// 終了ステート.
	/// </summary>
	/// <returns></returns>
	private UpdateEnd StateEnd()
	{
		// Invalid stops UpdateCamera's loop and lets StartCamera run again.
		m_state = State.Invalid;
		return UpdateEnd.End;
	}
}
