/*
 * Runs a timed dodge step. The constructor picks the step direction from the move input. It starts
 * the matching start animation, spends action gauge, picks the nearest lock target flagged for
 * after-step locking and spawns boost effects. Update drives a state machine: First accelerates
 * and turns toward the move vector, then TopSpeed holds full speed. From there, Break slows down
 * while turning toward the target, or, when attack was pressed during the step and the weapon can
 * fire at a target, the CancelAttack states turn, fire one shot and wait out the end motion before
 * the action ends.
 */
#define DEBUG_ENABLE
using UnityEngine;

public sealed class PlayerActionStep : PlayerAction
{
	private enum State
	{
		First,
		TopSpeed,
		Break,
		CancelAttackStart,
		CancelAttack,
		CancelAttackAfter,
		End,
	}

	private enum StepDirection
	{
		Right,
		Left,
		Back,
	}

	private enum TaskEnd
	{
		Once,
		End,
	}

	private State m_state;
	private float m_timer;
	private float m_attackTimer;
	private float m_attackEndMotionTimer;
	private Vector2 m_startInput;
	private Vector3 m_moveVectorNormalized;
	private float m_moveSpeed;
	private CameraLockObject m_lookTarget;
	private Vector3 m_lookDirection;
	private Vector3 m_firstDirection;
	private float m_directionRotateAngle;
	private bool m_enableStepCancelAttack;
	private bool m_fireEnd;
	private float m_cancelTimer;
	private StepDirection m_stepDirection;
	private float m_cancelAttackEndMotionTime;
	private float m_cancelAttackEndTimer;
	private float m_cancelAttackRotTimer;

	private const float FIRST_SPEED_RATE = 0.3f;	//!< 初速比率
	private const float FIRST_SPEED_TIME_RATE = 0.25f;	//!< 初速加速にかかる時間の比率
	private const float TOP_SPEED_TIME_RATE = 0.5f;	//!< 最大速度時間にかかる時間の比率
	private const float BREAK_TIME_RATE = 0.25f;	//!< 方向転換時間の比率
	private const float CANCEL_FIRE_ROT_TIME = 0.3f;
	private const float CANCEL_FIRE_TIME = 0.6f;
	private const float CANCEL_ATTACK_TIME = 0.6f;
	private const float CAMERA_CHANGE_TIME = 0.3f;
	private const float STEP_SPEED = 3f;

	private float m_stepSpeed;		//!< ステップスピード
	private float m_firstAccelTime;		//!< 初速加速にかかる時間
	private float m_topSpeedTime;		//!< 最大速度時間にかかる時間
	private float m_breakTime;		//!< 方向転換時間
	private float m_cancelAttackTime;

	private float m_charaRotationTimer;

	public PlayerActionStep( PlayerControl _player )
		: base( _player, Type.STEP ){

		enableRotationOverRide = true;
		
		float time = _player.stepTime;

		// The three phase rates add up to 1, so the phases together last stepTime; for stepTime
		// 0.4 they are 0.1, 0.2 and 0.1 seconds.
		m_firstAccelTime = time * FIRST_SPEED_TIME_RATE;
		m_topSpeedTime = time * TOP_SPEED_TIME_RATE;
		m_breakTime = time * BREAK_TIME_RATE;

		// Full step speed covers stepMoveDistance in stepTime, for example 6 / 0.4 = 15 units per
		// second.
		m_stepSpeed = _player.stepMoveDistance / time;

		DebugUtil.LogIxravio( "stepTime = " + time.ToString( "F2" ) + " fristTime = " + m_firstAccelTime );
	
		m_startInput = _player.controlInfo.moveVec;

		m_attackEndMotionTimer = _player.animationControl.GetMotionAllBodyTime( PlayerAnimationControl.AnimationType.StepBackCancelAttackStart );

		//方向ベクトルの初期化。方向は先入力を優先。
		if( m_startInput.x > 0 ) {
			// Left or right is read from the raw input before the forward part is removed; an x of
			// exactly zero counts as Left.
			m_stepDirection = StepDirection.Right;
		} else {
			m_stepDirection = StepDirection.Left;
		}
		
		Vector3 moveDirection = _player.controlInfo.direction;
		Vector3 moveVectorR;
		// Rotating the facing 90 degrees about up gives the player's right-hand vector, so input x
		// maps to sideways motion.
		Quaternion qR = Quaternion.AngleAxis( 90, Vector3.up );
		moveVectorR = qR * moveDirection;

		// A step never moves forward: the forward input is dropped and the rest renormalized, so
		// input (0.6, 0.8) becomes (1, 0).
		if( m_startInput.y > 0f ) {
			m_startInput.y = 0f;
			if( m_startInput != Vector2.zero ) {
				m_startInput = m_startInput.normalized;
			}
		}
		// Neutral or purely forward input leaves a zero vector, which falls back to stepping
		// straight back.
		if( m_startInput == Vector2.zero ) {
			m_moveVectorNormalized = -moveDirection;
			m_moveVectorNormalized = m_moveVectorNormalized.normalized;
		}else{
			m_moveVectorNormalized = ( moveDirection * m_startInput.y + moveVectorR * m_startInput.x ).normalized;
		}

		// Any move vector within 30 degrees of straight back overrides the left/right choice;
		// input (0, -1) gives 0 degrees and a back step, while a 45-degree diagonal stays
		// sideways.
		float angle = Vector3.Angle( -moveDirection, m_moveVectorNormalized );

		if( angle <= 30 ) {
			m_stepDirection = StepDirection.Back;
			DebugUtil.LogIxravio( "バックステップ" );
		}
		
		switch( m_stepDirection ) {
			case StepDirection.Right:
				animationAllBody = PlayerAnimationControl.AnimationType.StepRightStart;
				DebugUtil.LogIxravio( "右ステップ再生" );
				break;
			case StepDirection.Back:
				animationAllBody = PlayerAnimationControl.AnimationType.StepBackStart;
				DebugUtil.LogIxravio( "バックステップ再生" );
				break;
			default:
				animationAllBody = PlayerAnimationControl.AnimationType.StepLeftStart;
				DebugUtil.LogIxravio( "左ステップ再生" );
				break;
		}
		DebugUtil.LogIxravio( "stepMove " + m_moveVectorNormalized.ToString("F2") + " moveInput = " + _player.controlInfo.moveVec.ToString("F2") );

		// Only the cancel-attack movement uses this factor, where it is multiplied by
		// player.moveSpeed.
		m_moveSpeed = STEP_SPEED;

		speedOverRide = true;
		needLockExit = true;

		//消費
		player.overBoost.UseActionGauge( player.stepActionGaugeRate );

		// The lock target is chosen once here and kept for the whole step; null means there is no
		// camera turn and no cancel shot.
		m_lookTarget = SearchNearTarget();

		//エフェクト
		if( player.boostEffectPrefab != null ) {
			StartEffect( player.boostNodeLeft, player.boostEffectPrefab );
			StartEffect( player.boostNodeRight, player.boostEffectPrefab );
		}
	}

	/// <summary>
	/// Attaches a new prefab instance to the node with zero local offset and rotation, so it
	/// follows that node.
	/// </summary>
	private void StartEffect(Transform _parent, UnityEngine.Object _prefab) {
		GameObject obj = UnityEngine.Object.Instantiate( _prefab ) as GameObject;
		obj.transform.parent = _parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Squared distances keep the same ordering as real distances without a square root; the result
	/// is null when no object qualifies.
	/// </summary>
	private CameraLockObject SearchNearTarget(){
		
		Vector3 playerPos = player.attachTransform.position;
		float nearDistance = float.MaxValue;
		CameraLockObject target = null;
		foreach( CameraLockObject lockObj in StageStatic.instance.lockObjCollection ) {

			if( lockObj == null ) {
				continue;
			}
			if( !lockObj.stepAfterLockTarget ) {
				continue;
			}
			if( lockObj.attachTransform == null ) {
				continue;
			}

			Vector3 targetPos = lockObj.attachTransform.position;
			float distance = ( targetPos - playerPos ).sqrMagnitude;

			if( distance < nearDistance ) {
				nearDistance = distance;
				target = lockObj;
			}
		}

		return target;
	}

	public override void Update()
	{
		// The timer advances before a state runs, so each handler sees the time including this
		// frame.
		m_timer += player.deltaTime;

		TaskEnd loop = TaskEnd.Once;
		
		// This call is made with 0.1 on every Update, for as long as the step lasts.
		player.StartNoHitTime( 0.1f );

		// A handler returns Once to let the next state run in the same frame, and End to stop
		// until the next Update.
		while( loop == TaskEnd.Once ) {
			switch( m_state ) {				
				case State.First:
					loop = UpdateFirst();
					break;
				case State.TopSpeed:
					loop = UpdateTopSpeed();
					break;
				case State.Break:
					loop = UpdateBreak();
					break;
				case State.CancelAttackStart:
					loop = UpdateCancelAttackStart();
					break;
				case State.CancelAttack:
					loop = UpdateCancelAttack();
					break;
				case State.CancelAttackAfter:
					loop = UpdateCancelAttackAfter();
					break;
				case State.End:
					SetEnd();
					loop = TaskEnd.End;
					break;
				default:
					loop = TaskEnd.End;
					break;
			}
		}
	}

	private TaskEnd UpdateFirst() {

		// t is the fraction of the acceleration phase that has passed.
		float t = m_timer / m_firstAccelTime;
		if( player.controlInfo.attackTrig2 ) {
			// An attack press during the step is latched here and checked when TopSpeed ends.
			m_enableStepCancelAttack = true;
		}
		
		// The cross product gives the turning axis. It is zero when the two vectors are parallel
		// or opposite, for example in a back step, and up is used instead.
		Vector3 playerVertical = Vector3.Cross( player.direction, m_moveVectorNormalized );

		if( t < 1f ) {
			if( playerVertical == Vector3.zero ) {
				playerVertical = player.attachTransform.up;
			}

			float rotTime = m_firstAccelTime;

			// This rate turns a full 180 degrees within the phase; with 0.1 s and a 0.016 s frame
			// it allows 28.8 degrees per frame. The clamp keeps the turn from passing the move
			// vector.
			float angleSpeed = 180f / rotTime;
			float angle = Vector3.Angle( player.direction, m_moveVectorNormalized );
			float during = angleSpeed * player.deltaTime;

			during = Mathf.Clamp( during, 0, angle );
			if( during > 0 ) {
				Quaternion q = Quaternion.AngleAxis( during, playerVertical );

				Vector3 direction = q * player.direction;
				direction.y = 0;

				overRideDirection = direction.normalized;
			}
		}

		if( t >= 1f ) {
			t = 1f;

			m_state = State.TopSpeed;
			// The timer restarts at zero, so time past the phase boundary is dropped on this
			// transition.
			m_timer = 0;

			//方向設定
			speed = m_moveVectorNormalized * m_stepSpeed;
			overRideDirection = m_moveVectorNormalized;

			if( m_lookTarget != null && player.cameraControl != null ) {
				//カメラを向きたい方向へ向ける
				CameraDefault cameraDef = player.cameraControl.cameraDefault;
				cameraDef.MoveLookAt( m_lookTarget.attachTransform.position, CAMERA_CHANGE_TIME );
				DebugUtil.LogIxravio( "ステップ後のカメラ向き調整" );
			}

			animationAllBody = PlayerAnimationControl.AnimationType.StepLoop;

			if( m_lookTarget != null ) {
				m_firstDirection = player.direction;
				m_firstDirection.y = 0;
			}

			// Returning Once makes TopSpeed run in the same frame.
			return TaskEnd.Once;
		} else {
			// Speed ramps linearly from 30% to 100% of step speed; at t = 0.5 it is 0.3 + 0.7 ×
			// 0.5 = 0.65.
			float SPEED_RATE = ( FIRST_SPEED_RATE + ( 1.0f - FIRST_SPEED_RATE ) * t );
			speed = m_moveVectorNormalized * m_stepSpeed * SPEED_RATE;
		}


		return TaskEnd.End;
	}

	private TaskEnd UpdateTopSpeed() {

		if( player.controlInfo.attackTrig2 ) {
			m_enableStepCancelAttack = true;
		}

		//方向
		if( m_lookTarget != null && player.cameraControl != null ) {
			CalcLookDirection();

			CameraDefault cameraDef = player.cameraControl.cameraDefault;
			cameraDef.MoveLookAt( m_lookTarget.attachTransform.position, CAMERA_CHANGE_TIME );
		}

		m_charaRotationTimer += player.deltaTime;
		float rate = m_charaRotationTimer / CAMERA_CHANGE_TIME;
		if( rate >= 1 ) {
			rate = 1;
		}

		//射撃キャンセルできるかどうか
		PlayerWeapon activeWeapon = player.weaponManager.activeWeapon;
		PlayerWeaponSingle singleWeapon = null;

		if( activeWeapon != null ) {
			singleWeapon = activeWeapon.GetWeaponSingle( WeaponData.ActionType.ACT2 );
		}
		bool enableStepCancel = false;
		// A cancel shot needs an ACT2 weapon that can fire and is not a trap, a lock target, and
		// an attack press latched during the step.
		if( singleWeapon != null 
			&& m_lookTarget != null
			&& m_enableStepCancelAttack 
			&& !singleWeapon.isTrapWeapon
			&& singleWeapon.canFire ) {
			enableStepCancel = true;
		}

		if( m_timer >= m_topSpeedTime ) {//トップギアから
			// This refreshes the signed turn angle that Break and CancelAttack use in
			// BreakRotation.
			CalcLookDirection();

			if(enableStepCancel){
				m_state = State.CancelAttackStart;
			}else{
				// Subtracting carries the overshoot into Break; a timer of 0.21 with a 0.2 phase
				// starts Break at 0.01.
				m_timer -= m_topSpeedTime;
				m_state = State.Break;
								
				switch( m_stepDirection ) {
					case StepDirection.Right:
						animationAllBody = PlayerAnimationControl.AnimationType.StepRightEnd;
						break;
					case StepDirection.Back:
						animationAllBody = PlayerAnimationControl.AnimationType.StepBackEnd;
						break;
					case StepDirection.Left:
						animationAllBody = PlayerAnimationControl.AnimationType.StepLeftEnd;
						break;
				}
			}

			return TaskEnd.Once;
		} else {
			return TaskEnd.End;
		}
	}

	private void CalcLookDirection() {
		if( m_lookTarget == null ) {
			return;
		}

		// The flattened vector to the target gives the facing to turn to. A target straight above
		// or at the player gives zero, so the current facing is used and the turn angle is 0.
		Vector3 look = m_lookTarget.attachTransform.position - player.attachTransform.position;
		look.y = 0;
		if( look != Vector3.zero ) {
			m_lookDirection = look;
			m_lookDirection.y = 0;
			m_lookDirection = m_lookDirection.normalized;

			m_directionRotateAngle = Vector3.Angle( m_moveVectorNormalized, m_lookDirection );
			// A positive cross y means the target is clockwise from the move vector seen from
			// above, which matches the positive rotation of AngleAxis about up, so
			// BreakRotation(1) lands on the look direction.
			if( Vector3.Cross( m_moveVectorNormalized, m_lookDirection ).y < 0 ) {
				m_directionRotateAngle = -m_directionRotateAngle;
			}
		} else {
			m_lookDirection = player.direction;
			m_lookDirection.y = 0;
			m_lookDirection = m_lookDirection.normalized;
			m_directionRotateAngle = 0f;
		}
	}

	private void BreakRotation( float _t ) {

		// This interpolates the facing from the move vector toward the target by _t; a 60-degree
		// turn at _t = 0.5 faces 30 degrees around.
		float angle = m_directionRotateAngle * _t;

		Quaternion angleAxis = Quaternion.AngleAxis( angle, Vector3.up );
		Vector3 dir = angleAxis * m_moveVectorNormalized;

		enableRotationOverRide = true;
		overRideDirection = dir;
	}

	private TaskEnd UpdateBreak() {

		CalcLookDirection();
		enableRotationOverRide = true;

		overRideDirection = m_lookDirection;

		// Clamping keeps the turn and the slowdown from going past their end values when the timer
		// overshoots.
		float t = m_timer / m_breakTime;
		t = Mathf.Clamp( t, 0f, 1f );
		BreakRotation( t );

		if( t >= 1f ) {
			t = 1f;

			// The step ends with a small drift toward the target. Because End is returned, SetEnd
			// runs through the End state on the next Update.
			speed = m_lookDirection * 0.1f;

			m_state = State.End;
			return TaskEnd.End;
		} else {
			// Speed falls linearly from full to zero over the break phase; at t = 0.25 it is 75%.
			speed = m_moveVectorNormalized * m_stepSpeed * ( 1f - t );
		}

		return TaskEnd.End;
	}

	/// <summary>
	/// Only sets up the cancel animation and resets the turn timer; returning End starts
	/// CancelAttack on the next frame.
	/// </summary>
	private TaskEnd UpdateCancelAttackStart() {
		m_state = State.CancelAttack;

		m_cancelAttackRotTimer = 0f;

		switch( m_stepDirection ) {
			case StepDirection.Right:
				animationAllBody = PlayerAnimationControl.AnimationType.StepRightCancelAttackStart;
				break;
			case StepDirection.Back:
				animationAllBody = PlayerAnimationControl.AnimationType.StepBackCancelAttackStart;
				break;
			default:
				animationAllBody = PlayerAnimationControl.AnimationType.StepLeftCancelAttackStart;
				break;
		}

		DebugUtil.LogIxravio( "キャンセル射撃" );

		return TaskEnd.End;
	}

	private TaskEnd UpdateCancelAttack() {

		m_attackEndMotionTimer -= player.deltaTime;

		m_cancelTimer += player.deltaTime;
		m_attackTimer += player.deltaTime;

		m_cancelAttackRotTimer += player.deltaTime;

		float t = m_timer / m_breakTime;
		// The body turns toward the target over 0.3 s, before the shot at 0.6 s.
		float rotT = ( m_cancelAttackRotTimer / CANCEL_FIRE_ROT_TIME );
		rotT = Mathf.Clamp( rotT, 0f, 1f );

		//だんだん振り戻る	
		BreakRotation( rotT );

		t = Mathf.Clamp( t, 0f, 1f );

		// m_fireEnd keeps this to a single shot, and the length of the end motion is recorded for
		// CancelAttackAfter.
		if( m_attackTimer >= CANCEL_ATTACK_TIME && !m_fireEnd ) {//射撃

			m_fireEnd = true;
			Fire();
			player.OnStep();

			switch( m_stepDirection ) {
				case StepDirection.Right:
					animationAllBody = PlayerAnimationControl.AnimationType.StepRightCancelAttackEnd;
					break;
				case StepDirection.Back:
					animationAllBody = PlayerAnimationControl.AnimationType.StepBackCancelAttackEnd;
					break;
				default:
					animationAllBody = PlayerAnimationControl.AnimationType.StepLeftCancelAttackEnd;
					break;
			}

			m_cancelAttackEndMotionTime = player.animationControl.GetMotionAllBodyTime( animationAllBody );
		}

		// Both timers start at zero and both limits are 0.6 s, so this branch is taken in the same
		// frame as the shot.
		if( m_cancelTimer >= CANCEL_FIRE_TIME && m_fireEnd ) {
			m_state = State.CancelAttackAfter;
			return TaskEnd.Once;
		} else {

			speed = m_moveVectorNormalized * player.moveSpeed * m_moveSpeed * ( 1f - t );
		
		}

		return TaskEnd.End;
	}

	private TaskEnd UpdateCancelAttackAfter() {
		
		m_cancelAttackEndTimer += player.deltaTime;
		
		// SetEnd is called directly here, not through the End state.
		if( m_cancelAttackEndTimer >= m_cancelAttackEndMotionTime ) {
			SetEnd();
			return TaskEnd.End;
		}

		return TaskEnd.End;
	}

	/// <summary>
	/// Returns without firing when there is no active weapon, no ACT2 weapon, or it cannot fire.
	/// The shot goes from the weapon's fire point along the player's forward axis, at the lock
	/// target.
	/// </summary>
	private void Fire()
	{
		PlayerWeapon currentWeapon = player.weaponManager.activeWeapon;
		if( currentWeapon == null ) {
			return;
		}

		PlayerWeaponSingle single = currentWeapon.GetWeaponSingle( WeaponData.ActionType.ACT2 );

		if( single == null ) {
			return;
		}

		if( !single.canFire ) {
			return;
		}

		single.FireBullet( single.playerWeapon.firePoint.position, player.attachTransform.forward, m_lookTarget );
	}

	/// <summary>
	/// A step has no start condition, so it always begins.
	/// </summary>
	public override bool Start()
	{
		return true;
	}

	public override void DownBreak() {
		SetEnd();
	}
}
