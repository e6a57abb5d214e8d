/*
 * Drives a second camera that takes over from a given camera, follows a target sideways while
 * looking at it, and stops following once the traced player reports it is grounded. Awake must run
 * before StartCamera, because StartCamera writes through the cached camera transform. StartCamera
 * copies the old camera's pose, swaps which camera is enabled and sets the state to Main. The
 * caller then drives UpdateCamera each frame and polls isEnd to learn when following has stopped.
 */
using UnityEngine;

public sealed class EffectCameraControl : MonoBehaviour {

    private Camera			m_camera;				// アタッチするカメラ
    private GameObject		m_traceTarget;			// トレース対象オブジェクト
    private Transform		m_targetTransform;		// ターゲットのトランスフォーム	
	
	// State		ステート
	private	enum	State
	{
		Idle,							 //	待機
		Main,							 //	演出中
	}

	private State m_state;							//	動作ステート
	private Transform m_cameraTransform;			//	カメラのトランスフォーム
	private Vector3 m_targetPosOld;					//	1フレーム前のターゲット座標
	private PlayerControl m_tracePlayer;

	//	カメラ起動処理
	public	bool	StartCamera(CameraControl _cameraControl,Camera _oldCamera )
	{
		m_state = State.Main;					//	動作ステート初期化

		// 元のカメラから初期化
		//	トレース対象の初期化
		m_traceTarget = _cameraControl.traceObject;
		m_targetTransform = m_traceTarget.transform;                  //  トレース対象のトランスフォーム
		m_tracePlayer = _cameraControl.tracePlayer;

		m_cameraTransform.position = _oldCamera.transform.position;
		m_cameraTransform.rotation = _oldCamera.transform.rotation;
		DebugUtil.LogIxravio("演出カメラ起動");

		// Seeds the previous target position so the first UpdateMain frame gets a zero delta
		// instead of a jump.
		m_targetPosOld = m_targetTransform.position;

		m_camera.enabled = true;
		_oldCamera.enabled = false;

		return	true;
	}

	//	アタッチ中のカメラを返す
	public	Camera	attachCamera{ get{ return m_camera;} }

	public bool isEnd
	{
		get
		{
			return m_state == State.Idle;
		}
	}

	// Awake is called when the script instance is being loaded.
	void Awake () {
	    m_camera = transform.FindChild("Camera").GetComponent<Camera>();	//	アタッチするカメラ
		m_camera.enabled = false;
		m_cameraTransform = m_camera.transform;
	}

	void Start()
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	//	カメラ時間後処理
	//	※全オブジェクトの動作終了後に動くカメラ動作処理
	public	void	UpdateCamera()
	{
		switch( m_state )
		{
			case State.Idle:		UpdateIdle();	break;
			case State.Main:		UpdateMain();	break;
		}
	}

	//	待機
	void	UpdateIdle()
	{

	}
	
	//	メイン処理
	void	UpdateMain()
	{

		// Only the target's horizontal motion since last frame is added, so the camera keeps its
		// own height; e.g. a target move of (1,3,0) moves the camera by (1,0,0).
		Vector3 add = m_targetTransform.position - m_targetPosOld;
		add.y = 0.0f;
		m_cameraTransform.position = m_cameraTransform.position + add;
		m_cameraTransform.LookAt(m_targetTransform.position);
		m_targetPosOld = m_targetTransform.position;
		// Going Idle makes isEnd true; this camera is left enabled here.
		if (m_tracePlayer.isGround2 == true)
		{
			m_state = State.Idle;
		}	

	}
}
