/*
 * Runs an NPC that, once a player enters its area, turns toward that player, runs after it, stops
 * within a set distance and runs again when the player moves off. A child NpcCharacterCatch relays
 * the area events, and the NPC registers with NpcGoalManager. Each Update first checks whether all
 * goals are cleared, and if so switches to Goal for good. States flow Idle to Rotation to Move,
 * which alternates with Stop, and Move returns to Rotation when the player's angle exceeds
 * m_moveStopAngle. All angles and distances are taken on the horizontal plane.
 */
using UnityEngine;


public sealed class NpcCharacter : MonoBehaviour {

    //------------------------------------------------------------------------------------------
    //	定数
    //------------------------------------------------------------------------------------------
    private const string    ANIMATION_IDLE = "aslt_footwork";
    private const string    ANIMATION_RUN = "aslt_run";
    private const string    ANIMATION_GOAL = "aslt_dead";
    enum    State           //  状態
    {
        Idle,				//  待機
		Rotation,			//  回転補正
        Move,				//  移動
		Stop,				//  停止
		Goal,				//  ゴール
    }
	
	public float	m_rotationBaseAngle;			//	回転ストップを無視する角度
	public float	m_moveStopAngle;				//	移動を停止する角度
	public float	m_rotationSpeed;				//	更新回転速度
	public float	m_rotationSpeedInMove;			//	移動時の回転の補正速度（度）
	public float	m_moveSpeed;					//	移動速度（メートル）
	public float	m_moveLimitDistance;			//	移動する限界距離（メートル）
	public	float	m_moveRestartDistance;			//	移動再開距離（メートル）

	private PlayerControl	m_playerControl;		//	ターゲットプレイヤー
	private Animation m_animation;					//	アニメーション
	private Transform m_transform;					//	トランスフォーム
	private State m_state;							//	状態
	/// <summary>
	/// Records whether the run motion is playing, so CrossFade is called only when the motion
	/// actually changes.
	/// </summary>
	private	bool	m_beforeMoveMotion;				//	移動モーション

    //------------------------------------------------------------------------------------------
	//	プロパティ
	// 
	// isGoal	ゴール判定
    //------------------------------------------------------------------------------------------
	public bool isGoal
	{
		get
		{
			return (m_state == State.Goal);
		}
	}



    // Use this for initialization
    void Start()
    {
		m_transform = gameObject.transform;

		//	判定用の子オブジェクトの設定初期化
		var hit = gameObject.GetComponentInChildren<NpcCharacterCatch>();
		if( hit != null )
		{
			hit.parent = this;
		}


        m_state = State.Idle;
        m_animation = gameObject.GetComponentInChildren<Animation>();
        m_animation.Play(ANIMATION_IDLE);

		NpcGoalManager.instance.AddCharacter(this);
    }

    // Update is called once per frame
    void Update()
    {
		// Goal overrides any active state, and no state leaves Goal, so the NPC stops acting once
		// all goals are reported done.
		if( ( m_state != State.Goal ) &&
			NpcGoalManager.instance.isGoalAll )
		{
			m_state = State.Goal;
			m_animation.CrossFade(ANIMATION_GOAL);
		}
		switch( m_state )
        {
            case State.Idle:		UpdateIdle();		break;
			case State.Rotation:	UpdateRotation();	break;
            case State.Move:		UpdateMove();		break;
			case State.Stop:		UpdateStop();		break;
			case State.Goal:		break;
        }
    }
	//	プレイヤー判定範囲内に入った
	public	void	OnEnterPlayerArea( PlayerControl _player )
	{
		m_playerControl = _player;
	}
	//	ゴール判定範囲内に入った
	public	void OnEnterGoalArea()
	{
		
		if (m_state == State.Goal)
		{
			return;
		}




	}





    void UpdateIdle()
    {
        // m_playerControl is set only through OnEnterPlayerArea, which the catch child calls.
        if( m_playerControl != null )
        {
			m_state = State.Rotation;
        }
    }

	//	回転方向の修正
	void UpdateRotation()
	{
		if (m_playerControl == null)
		{
			m_state = State.Idle;
			return;
		}
		bool needRotation;
		// Turning is limited per frame by speed times frame time; on the first frame the player
		// lies within m_rotationBaseAngle, the NPC starts running.
		RotationCorrect(m_rotationSpeed * Time.deltaTime, out needRotation);
		if (needRotation == false)
		{
			m_state = State.Move;
			m_animation.CrossFade(ANIMATION_RUN);
			m_beforeMoveMotion = true;
		}
	}

	//	回転補正処理
	void RotationCorrect(float _rotationAngle,out bool _needRotation)
	{
		float angle;
		_needRotation = NeedRotationCheck(out angle,m_rotationBaseAngle);
		if (!_needRotation)
		{
			return;
		}
		//	回転角度より回る必要がある場合は回転角度で
		if( angle > 0 )
		{
			// Caps the turn so it never passes the player; e.g. with a 5-degree step and 3 degrees
			// left it turns 3, and with -20 left it turns -5.
			_rotationAngle = Mathf.Min(_rotationAngle, angle);
		}
		else
		{
			_rotationAngle = Mathf.Max(-_rotationAngle, angle);
		}


		// Multiplying on the right applies the turn in the NPC's local frame.
		Quaternion q = Quaternion.AngleAxis(_rotationAngle, m_transform.up);
		m_transform.rotation = m_transform.rotation * q;
	}

	//	現在のトランスフォーム内の前方方向から、プレイヤーまでの斜線角度が基準値以上かどうかのチェック
	//	また、その角度も返す
	//	左に回る必要がある場合は _angle に値が入る
	//	右に回る必要がある場合は -_angle に値が入る
	bool NeedRotationCheck(out float _angle,float _limitAngle)
	{
		_angle = 0;
		Vector3 target = m_playerControl.attachTransform.position - m_transform.position;
		//	距離は標高をゼロにして比較
		target.y = 0;
		// With the player straight above or at the same spot there is no horizontal direction, so
		// no turn is requested.
		if (target == Vector3.zero)
		{
			return false;
		}
		// Vector3.Angle is unsigned (0 to 180), so the sign is taken from the cross product below,
		// giving AngleAxis a signed angle that turns forward toward the target.
		_angle = Vector3.Angle(m_transform.forward, target);
		if (_angle <= _limitAngle)
		{
			_angle = 0;
			return false;
		}
		//	外積で回転方向を判定
		if (Vector3.Cross(m_transform.forward, target).y < 0)
		{
			_angle = -_angle;
		}
		return true;

	}

	//	移動
	void UpdateMove()
	{
		//	回転補正
		float angle;
		//	移動制限角度を超えた時は回転に戻る
		if( NeedRotationCheck( out angle,m_moveStopAngle ) )
		{
			m_animation.CrossFade(ANIMATION_IDLE);
			m_state = State.Rotation;
			return;
		}
		//	移動中も少しずつ回転する
		bool needRotation;
		// Unlike m_rotationSpeed, this value is passed without frame time, so it acts as a
		// per-frame step in degrees, still gated by m_rotationBaseAngle.
		RotationCorrect(m_rotationSpeedInMove, out needRotation);

		//	移動
		Vector3 target = m_playerControl.attachTransform.position - m_transform.position;
		target.y = 0.0f;
		if (target == Vector3.zero)
		{
			return;
		}

		float distance = target.magnitude;
		if (distance <= m_moveLimitDistance)
		{
			// Zeroing distance makes this frame's step zero, so the NPC stays put on the frame it
			// switches to Stop.
			distance = 0;
			//	移動限界距離以下になったら停止
			if( m_beforeMoveMotion )
			{
				m_animation.CrossFade(ANIMATION_IDLE);
				m_beforeMoveMotion = false;
			}
			m_state = State.Stop;
		}
		else
		{
			if (!m_beforeMoveMotion)
			{
				m_animation.CrossFade(ANIMATION_RUN);
			}
			m_beforeMoveMotion = true;
		}

		Vector3 vec = m_transform.forward;
		// The step is capped by the remaining distance so it never passes the player's position;
		// e.g. 4 m/s at 0.02 s gives 0.08 m.
		float moveValue = Mathf.Min(distance,m_moveSpeed *Time.deltaTime);
		Vector3 move = vec * moveValue;
		m_transform.position = m_transform.position + move;


	}

	//	移動停止
	void UpdateStop()
	{
		Vector3 target = m_playerControl.attachTransform.position - m_transform.position;
		target.y = 0.0f;
		if (target == Vector3.zero)
		{
			return ;
		}
		float distance = target.magnitude;
		// Restart distance is checked separately from the stop limit, so a restart distance larger
		// than the limit keeps the NPC from flipping between Move and Stop at one boundary.
		if (distance >= m_moveRestartDistance)
		{
			m_state = State.Move;
		}
	}



}
