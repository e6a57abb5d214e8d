/*
 * Chooses and tracks lock-on targets from the stage's lock object list, keeping those of the right
 * type with auto-lock enabled that are active and within range, and picking the one nearest the
 * view direction. StartLock, StartLockTarget and LocalPlayerTargetChange feed a pending temporary
 * target. UpdateLockOn must run every frame to promote it after m_lockTime for the local player,
 * drop targets that became invalid, and refresh the up/down angle. StartLockComm locks by network
 * number, and AddMultiLock appends extra targets after the main one.
 */
using UnityEngine;

/// <summary>
/// ロックオン管理
/// StageStaticに登録されたCameraLockObjectのうち、狙う種類(lockType)で、距離と視野角に入っていて
/// 視野の中心に一番近いものを狙う。
/// ローカルプレイヤーはまず仮ロックし、m_lockTime 経ってから本ロックになる。
/// 通信プレイヤーと敵はすぐにロックする。
/// 溜め攻撃などで複数の対象をロックする（マルチロック）こともある。
/// </summary>
public sealed class PlayerLockOn : MonoBehaviour
{
	private const int LOCK_COLLECTION_ALLOC = 8;

	/// <summary>
	/// 狙う対象の種類
	/// </summary>
	public CameraLockObject.Type m_lockType = CameraLockObject.Type.Enemy;

	/// <summary>
	/// ロックできる距離
	/// </summary>
	public float m_lockDistance = 5000f;

	/// <summary>
	/// ロックできる視野角（視線からの角度）
	/// </summary>
	public float m_lockAngle = 60f;

	/// <summary>
	/// 仮ロックから本ロックになるまでの時間
	/// </summary>
	public float m_lockTime = 0.33f;

	private LockOnOwner			m_owner;
	private PlayerControl		m_player;
	private Camera				m_activeCamera;
	private bool				m_isLocalPlayer;
	private bool				m_isLock;
	private bool				m_attackEnable;
	private CameraLockObject	m_lockObject;
	private CameraLockObject	m_tempLockObject;
	private bool				m_isTempLockObjectAutoSearch;
	private float				m_tempLockTimer;
	private float				m_attackAnimAngle;

	/// <summary>
	/// After LockTarget, index 0 is the main target; multi-lock appends after it, and SearchTarget
	/// skips anything already held here.
	/// </summary>
	private FlexArray<CameraLockObject> m_lockCollection = new FlexArray<CameraLockObject>( LOCK_COLLECTION_ALLOC );

	/// <summary>
	/// ロックオンする側
	/// </summary>
	public LockOnOwner owner
	{
		get	{ return m_owner; }
	}

	/// <summary>
	/// 視野の判定に使うカメラ
	/// </summary>
	public Camera activeCamera
	{
		get	{ return m_activeCamera; }
		set	{ m_activeCamera = value; }
	}

	public bool isLocalPlayer
	{
		get	{ return m_isLocalPlayer; }
		set	{ m_isLocalPlayer = value; }
	}

	/// <summary>
	/// 狙う対象の種類
	/// </summary>
	public CameraLockObject.Type lockType
	{
		get	{ return m_lockType; }
	}

	/// <summary>
	/// ロック中か
	/// </summary>
	public bool isLock
	{
		get	{ return m_isLock; }
	}

	/// <summary>
	/// ロック中で、ロック対象がいるか
	/// </summary>
	public bool IsLock
	{
		get	{ return m_isLock && m_lockObject != null; }
	}

	/// <summary>
	/// ロック対象へ攻撃している最中か
	/// </summary>
	public bool isLockActive
	{
		get	{ return IsLock && m_attackEnable; }
	}

	/// <summary>
	/// 攻撃中か（仮ロックは攻撃中だけ続く）
	/// </summary>
	public bool attackEnable
	{
		get	{ return m_attackEnable; }
		set	{ m_attackEnable = value; }
	}

	/// <summary>
	/// ロック対象
	/// </summary>
	public CameraLockObject lockObject
	{
		get	{ return m_lockObject; }
	}

	/// <summary>
	/// プレイヤーとカメラが向く対象
	/// </summary>
	public CameraLockObject cameraTarget
	{
		get
		{
			if( IsLock )
			{
				return m_lockObject;
			}
			return null;
		}
	}

	/// <summary>
	/// 仮ロック中か
	/// </summary>
	public bool isTempLock
	{
		get	{ return m_tempLockObject != null; }
	}

	/// <summary>
	/// 仮ロックの対象
	/// </summary>
	public CameraLockObject tempLockObject
	{
		get	{ return m_tempLockObject; }
	}

	/// <summary>
	/// 仮ロックの対象が自動で探したものか（指定されたものではないか）
	/// </summary>
	public bool isTempLockObjectAutoSearch
	{
		get	{ return m_isTempLockObjectAutoSearch; }
	}

	/// <summary>
	/// ロックしている全対象（先頭はlockObject）
	/// </summary>
	public FlexArray<CameraLockObject> lockCollection
	{
		get	{ return m_lockCollection; }
	}

	/// <summary>
	/// ロックしている対象の数
	/// </summary>
	public int lockCollectionCapacity
	{
		get	{ return m_lockCollection.Length; }
	}

	/// <summary>
	/// ロック対象を見上げる角度（下を向く時は負）
	/// </summary>
	public float attackAnimAngle
	{
		get	{ return m_attackAnimAngle; }
	}

	public void InitOwner( LockOnOwner _owner )
	{
		m_owner = _owner;
	}

	public void InitPlayer( PlayerControl _player )
	{
		m_player = _player;
	}

	/// <summary>
	/// ロックしている対象を取得する（いなければnull）
	/// </summary>
	public CameraLockObject GetLockObject( int _index )
	{
		if( _index < 0 || _index >= m_lockCollection.Length )
		{
			return null;
		}

		return m_lockCollection[ _index ];
	}

	/// <summary>
	/// 視野内の対象を探してロックを始める
	/// </summary>
	public void StartLock()
	{
		// Does nothing while already locked. An existing temporary target is kept; only a missing
		// one is searched for, which resets the timer.
		if( m_isLock )
		{
			return;
		}

		if( m_tempLockObject == null )
		{
			m_tempLockObject				= SearchTarget();
			m_isTempLockObjectAutoSearch	= true;
			m_tempLockTimer					= 0f;
		}

		// Remote players skip the waiting period and lock whatever was found.
		if( !m_isLocalPlayer && m_tempLockObject != null )
		{
			LockTarget( m_tempLockObject );
		}
	}

	/// <summary>
	/// 指定された対象のロックを始める
	/// </summary>
	public void StartLockTarget( CameraLockObject _target )
	{
		if( m_isLock && m_lockObject == _target )
		{
			return;
		}

		// For the local player, a new target only restarts the temporary timer, and the current
		// lock stays until UpdateLockOn promotes the new one. Asking again for the same temporary
		// target keeps its elapsed time.
		if( !m_isLocalPlayer )
		{
			LockTarget( _target );
			return;
		}

		if( m_tempLockObject != _target )
		{
			m_tempLockObject				= _target;
			m_isTempLockObjectAutoSearch	= false;
			m_tempLockTimer					= 0f;
		}
	}

	/// <summary>
	/// 通信で送られてきたターゲット番号の対象をロックする
	/// </summary>
	public void StartLockComm( int _targetNo )
	{
		CameraLockObject target = StageStatic.instance.GetLockObject( _targetNo, m_lockType );
		if( target == null )
		{
			return;
		}

		if( m_isLock && m_lockObject == target )
		{
			return;
		}

		LockTarget( target );
	}

	/// <summary>
	/// まだロックしていない対象を一つ追加でロックする
	/// </summary>
	public void AddMultiLock()
	{
		CameraLockObject target = SearchTarget();
		if( target == null )
		{
			return;
		}

		// With no main target yet, the found one becomes the main lock, which also clears the
		// collection and any temporary target.
		if( m_lockObject == null )
		{
			LockTarget( target );
			return;
		}

		m_lockCollection.PushBack( target );
	}

	/// <summary>
	/// ロックを外す（仮ロックは残る）
	/// </summary>
	public void ExitLock()
	{
		m_isLock		= false;
		m_lockObject	= null;
		m_lockCollection.EraseAll();
	}

	/// <summary>
	/// 仮ロックも含めて全部外す
	/// </summary>
	public void ExitAllLock()
	{
		ExitLock();

		m_tempLockObject	= null;
		m_tempLockTimer		= 0f;
	}

	/// <summary>
	/// ロック中にカメラを動かしてロック対象が画面から外れたら、画面の中心に近い対象に切り替える
	/// </summary>
	public void LocalPlayerTargetChange()
	{
		if( !IsLock || m_activeCamera == null )
		{
			return;
		}

		// WorldToViewportPoint gives 0 to 1 across the screen and a positive z in front of the
		// camera, so a target still on screen keeps the lock.
		Vector3 viewport = m_activeCamera.WorldToViewportPoint( m_lockObject.transform.position );
		if( viewport.z > 0f &&
			viewport.x >= 0f && viewport.x <= 1f &&
			viewport.y >= 0f && viewport.y <= 1f )
		{
			return;
		}

		// The current target sits in lockCollection, so the search returns a different one, and
		// for the local player it first becomes a temporary lock.
		CameraLockObject target = SearchTarget();
		if( target != null )
		{
			StartLockTarget( target );
		}
		else
		{
			ExitLock();
		}
	}

	/// <summary>
	/// 毎フレームの更新
	/// </summary>
	public void UpdateLockOn( float _deltaTime )
	{
		// いなくなった・遠くなった対象を外す
		if( m_isLock && !IsEnableTarget( m_lockObject ) )
		{
			ExitLock();
		}

		// Iterates backwards so that removing an index does not skip the next element.
		for( int i = m_lockCollection.Length - 1;i >= 0;--i )
		{
			if( !IsEnableTarget( m_lockCollection[ i ] ) )
			{
				m_lockCollection.EraseIndex( i );
			}
		}

		// 仮ロックは自動で探したものなら攻撃をやめた時に外れる
		if( m_tempLockObject != null )
		{
			// A target given through StartLockTarget survives a pause in attacking, while an
			// auto-searched one is dropped as soon as attackEnable is false.
			if( !IsEnableTarget( m_tempLockObject ) ||
				( m_isTempLockObjectAutoSearch && !m_attackEnable ) )
			{
				m_tempLockObject	= null;
				m_tempLockTimer		= 0f;
			}
			else
			{
				m_tempLockTimer += _deltaTime;
				// Example: with m_lockTime 0.33 at 60 frames per second, promotion happens on the
				// 20th frame, when the timer reaches about 0.333.
				if( m_tempLockTimer >= m_lockTime )
				{
					LockTarget( m_tempLockObject );
				}
			}
		}

		UpdateAttackAnimAngle();
	}

	private void LockTarget( CameraLockObject _target )
	{
		m_isLock			= true;
		m_lockObject		= _target;
		m_tempLockObject	= null;
		m_tempLockTimer		= 0f;

		// Replacing the collection drops any multi-lock targets and leaves the new one alone at
		// index 0.
		m_lockCollection.EraseAll();
		m_lockCollection.PushBack( _target );
	}

	private Transform searchTransform
	{
		get
		{
			// Distances and the search origin are measured from the owner if one is set, otherwise
			// from this component's object.
			if( m_owner != null )
			{
				return m_owner.transform;
			}
			return transform;
		}
	}

	private bool IsEnableTarget( CameraLockObject _target )
	{
		// Checks the active flag of the target's own GameObject plus distance; the view angle is
		// left to SearchTarget.
		if( _target == null || !_target.gameObject.active )
		{
			return false;
		}

		float distance = ( _target.transform.position - searchTransform.position ).magnitude;

		return distance <= m_lockDistance;
	}

	/// <summary>
	/// まだロックしていない対象のうち、視野の中心に一番近いものを探す
	/// </summary>
	private CameraLockObject SearchTarget()
	{
		Vector3 origin	= searchTransform.position;
		Vector3 forward	= searchTransform.forward;
		if( m_activeCamera != null )
		{
			// The camera's facing takes priority over the owner's, so the angle test follows where
			// the view points.
			forward = m_activeCamera.transform.forward;
		}

		CameraLockObject	result		= null;
		// Starting at m_lockAngle rejects anything outside the cone. With a 60 degree limit,
		// targets at 40 and 25 degrees yield the 25 degree one, and because of <= the later one in
		// the list wins on equal angles.
		float				minAngle	= m_lockAngle;

		foreach( CameraLockObject target in StageStatic.instance.lockObjCollection )
		{
			if( target == null || target.type != m_lockType || !target.enableAutoLock )
			{
				continue;
			}

			if( !IsEnableTarget( target ) || m_lockCollection.Find( target ) >= 0 )
			{
				continue;
			}

			float angle = Vector3.Angle( forward, target.transform.position - origin );
			if( angle <= minAngle )
			{
				minAngle	= angle;
				result		= target;
			}
		}

		return result;
	}

	private void UpdateAttackAnimAngle()
	{
		m_attackAnimAngle = 0f;

		if( !IsLock || m_player == null )
		{
			return;
		}

		Vector3 toTarget	= m_lockObject.transform.position - m_player.attachTransform.position;
		Vector3 flat		= new Vector3( toTarget.x, 0f, toTarget.z );
		// A target straight above or below has no horizontal direction, so the angle stays 0.
		if( flat == Vector3.zero )
		{
			return;
		}

		float angle = Vector3.Angle( flat, toTarget );

		// Example: toTarget (3, 4, 0) gives flat (3, 0, 0) and about 53.1 degrees; with y = -4 the
		// result is about -53.1.
		m_attackAnimAngle = ( toTarget.y >= 0f ) ? angle : -angle;
	}
}
